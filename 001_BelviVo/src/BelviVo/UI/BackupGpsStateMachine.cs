using System;
using System.Runtime.CompilerServices;

namespace BelviVo.UI
{
    /// <summary>
    /// The async body of a command handler of CommandManager: the GPS device's files downloaded into the default database (backup of the device).
    /// </summary>
    internal struct BackupGpsStateMachine : IAsyncStateMachine
    {
        public AsyncVoidMethodBuilder builder;
        public CommandManager owner;
        public int state;
        private TaskAwaiter awaiter;

        public void MoveNext()
        {
            try
            {
                if (state != 0)
                {
                    awaiter = Import.ImportDialogs.DownloadFile(owner.Selection).GetAwaiter();
                    if (!awaiter.IsCompleted)
                    {
                        state = 0;
                        builder.AwaitUnsafeOnCompleted(ref awaiter, ref this);
                        return;
                    }
                }
                state = -2;
                awaiter.GetResult();
            }
            catch (Exception ex)
            {
                state = -2;
                builder.SetException(ex);
                return;
            }
            builder.SetResult();
        }

        public void SetStateMachine(IAsyncStateMachine stateMachine)
        {
            builder.SetStateMachine(stateMachine);
        }
    }
}
