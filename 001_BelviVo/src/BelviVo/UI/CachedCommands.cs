namespace BelviVo.UI
{
    /// <summary>
    /// The actions that command handlers hand on: the refresh after an export.
    /// </summary>
    internal sealed class CachedCommands
    {
        public static readonly CachedCommands Default = new CachedCommands();

        /// <summary>
        /// The views and the command states follow the current selection again.
        /// </summary>
        public void InitializeAsync()
        {
            QvxApp.CommandManager.UpdateCommandStates(QvxApp.CommandManager.Selection);
        }
    }
}
