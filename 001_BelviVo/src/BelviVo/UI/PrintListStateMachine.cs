using System;
using System.Runtime.CompilerServices;

namespace BelviVo.UI
{
    /// <summary>
    /// The async body of a command handler of CommandManager: the selection's list printed.
    /// </summary>
    internal struct PrintListStateMachine : IAsyncStateMachine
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
                    awaiter = Export.Export.RunSelectionAsync(owner.Selection).GetAwaiter();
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
