/*
 * Lets derived classes run their Run override in the background: Start creates a dedicated thread
 * whose entry point queues Run onto a thread-pool task, and IsRunning and Wait report on and join
 * that dedicated thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace GameControlService.Features
{
    public class PCThreadBase
    {
        Thread m_Thread = null;

        /// <summary>
        /// Volatile so a loop in another thread reads the latest written value instead of a cached
        /// one; this class itself never sets or reads it.
        /// </summary>
        protected volatile bool m_IsExitRequested = false;

        public PCThreadBase()
        {

        }

        /// <summary>
        /// Each call replaces m_Thread with a new thread, so IsRunning and Wait then see only the
        /// latest one; the instance is passed as the start parameter.
        /// </summary>
        public bool Start()
        {
            m_Thread = new Thread(ThreadFunction);
            if (m_Thread == null)
            {
                return false;
            }

            m_Thread.Start(this);
            return true;
        }

        // Implement by the derived class
        // Called once on a worker task, can do what he wants
        protected virtual void Run()
        {
            // Do nothing

        }

        // Indicate if the thread has been started and not finished yet
        public bool IsRunning()
        {
            return (m_Thread != null && m_Thread.IsAlive);
        }

        // Wait for the end of the thread, maximum "WaitTime" milliseconds (-1 = No timeout)
        public bool Wait(int WaitTime = -1)
        {
            if (m_Thread == null)
                return true; // Already dead!!

            return m_Thread.Join(WaitTime);
        }



        /// <summary>
        /// Static so it can serve as the entry point for any instance; it casts the parameter back
        /// to the object Start passed and returns once the task is queued, without awaiting it.
        /// </summary>
        private static void ThreadFunction(Object lpvParam)
        {

            Task.Run(() =>
            {
                ((PCThreadBase)lpvParam).Run();
            });
        }
    }
}
