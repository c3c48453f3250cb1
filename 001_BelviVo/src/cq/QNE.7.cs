/*
 * Declares two nested callback delegate types inside the partial class QNE.
 */
namespace cq
{
    public partial class QNE
    {
        /// <summary>
        /// Callbacks receive one bool and return nothing.
        /// </summary>
        internal delegate void BusyChangedHandler(bool busy);

        internal delegate void CompletionHandler();
    }
}
