/*
 * Runs the abstract KcmQ check on a started task; zW8 waits a bounded time and yields false when
 * the check is false or unfinished.
 */
using System.Threading.Tasks;

namespace mp
{
    public abstract class Ef0<TImage> : nnu<TImage>
    {
        protected abstract bool KcmQ(TImage image);
        private int timeout = 500;
        public int LWn()
        {
            return timeout;
        }

        public void HWY(int value)
        {
            timeout = value;
        }

        public Task<bool> zWD(TImage image)
        {
            Task<bool> task = new Task<bool>(() => KcmQ(image));
            task.Start();
            return task;
        }

        public bool zW8(TImage image)
        {
            Task<bool> task = zWD(image);
            // The wait lasts LWn milliseconds; on timeout the task keeps running and its result is
            // dropped.
            task.Wait(LWn());
            return task.IsCompleted && task.Result;
        }

    }
}
