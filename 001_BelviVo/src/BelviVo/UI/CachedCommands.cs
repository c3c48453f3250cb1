namespace BelviVo.UI
{
    /// <summary>
    /// The actions that command handlers hand on: the refresh after an export, and the undo of a
    /// change whose route could not be calculated.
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

        /// <summary>
        /// Takes back the change whose route could not be calculated.
        /// </summary>
        public void UndoFromCommand()
        {
            QvxApp.UndoManager.UndoCommand.Execute();
        }

        /// <summary>
        /// Takes back the last change, whose route calculation gave no usable result.
        /// </summary>
        public void UndoLastChange()
        {
            QvxApp.UndoManager.UndoCommand.Execute();
        }
    }
}
