/*
 * Binds the timed check base to rnS images, leaving KcmQ abstract.
 */
namespace mp
{
    public abstract class OfF : Ef0<rnS>
    {

    }
}
