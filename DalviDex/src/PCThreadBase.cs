/*
 * Runs a subclass's Run override on its own thread. Start creates the thread and passes it this
 * object; ThreadFunction registers the thread with PerfProbe under the derived type's name and
 * then calls Run.
 */
namespace DalviDex
{
    using System.Threading;
    using LogHelper;

    public class PCThreadBase
    {
        private Thread m_Thread;
        /// <summary>
        /// Volatile so that a request set on another thread is seen by the Run loop. Start resets
        /// it before each run.
        /// </summary>
        protected volatile bool m_IsExitRequested;

        public PCThreadBase()
        {
        }

        public bool Start()
        {
            this.m_Thread = new Thread(ThreadFunction);

            if (null == this.m_Thread)
            {
                return false;
            }
            this.m_IsExitRequested = false;
            this.m_Thread.Start(this);

            return true;
        }
        protected virtual void Run() { }

        public bool IsRunning()
        {
            return (null != this.m_Thread) && (this.m_Thread.IsAlive);
        }
        /// <summary>
        /// Returns true when no thread was ever started. The default of -1 waits with no timeout.
        /// </summary>
        public bool Wait(int WaitTime = -1)
        {
            if (null == this.m_Thread)
            {
                return true;
            }

            return this.m_Thread.Join(WaitTime);
        }
        private static void ThreadFunction(object? lpvParam)
        {

            PCThreadBase? clsThread = (PCThreadBase?)lpvParam;
            PerfProbe.RegisterCurrentThread(clsThread.GetType().Name);
            clsThread.Run();
        }
    }
}
