/*
 * Holds the parts that drive wheel displays: an adapter that does nothing, a per-item delay
 * record, and a background thread that pushes page changes. SetPage can be called from any thread
 * and only records the newest page per device. Holding the same lock, the thread's Run loop sends
 * every queued entry through GameControlDll.ItmPageSet, with a 100 ms pause between entries. After
 * each pass some device ids are dropped from the queue. Once StopSetBaseStartup has been called
 * the whole queue is cleared after each pass, and RequestExit ends the loop.
 */
using System;
using System.Collections.Generic;
using GameControlService.Features.Feature_ITMMobile;

namespace GameControlService.Features
{

    /// <summary>
    /// Every query here answers false, -1 or null, and every stop or unsubscribe call does nothing.
    /// </summary>
    public class NoITMDeviceAdapter : IDeviceITMAdapter
    {
        public bool AquireITMSubscribedData()
        {
            return false;
        }

        public bool ITMAnalysisPageSet(int Page)
        {
            return false;
        }

        public int ITMAnalysisPageGet()
        {
            return -1;
        }

        public bool ITMParameterSet(List<ITMParameterItem> ITMParameter, bool SubmitUnits)
        {
            return false;
        }

        public void StopPageSetThread()
        {
        }

        public void StopSetBaseStartup()
        {
        }

        public void UnsubscribeCallbacks()
        {
        }

        public bool EnableITMScreen(bool Enable)
        {
            return false;
        }

        public bool Enable(bool Enable)
        {
            return false;
        }

        public bool IsAvaiable()
        {
            return false;
        }

        public int DeterminePageFromData(int Device)
        {
            return -1;
        }

        public bool ItmPageSet(int Device, int Page)
        {
            return false;
        }

        public bool RegisterITMPageChangedCallback(DelegeateITMPageChanged ITMPageCallback)
        {
            return false;
        }

        public GameControlDll.ITM_SUBSCRIBED_DATA SubscribedDataGet()
        {
            return null;
        }

        public bool HasBaseITM()
        {
            return false;
        }

        public bool HasBMEITM()
        {
            return false;
        }

        public bool HasBentleyITM()
        {
            return false;
        }

        public bool HasGtswxITM()
        {
            return false;
        }
        public bool HasFormV3ITM()
        {
            return false;
        }

        public bool RegisterITMAnalysisChangedCallback(DelegateITMAnalysisPageChanged ITMPageCallback)
        {
            return false;
        }
    }

    public class ITMParameterGuardItem
    {
        public DateTime LastExecutionTime;

        public int DelayInMs;

        /// <summary>
        /// LastExecutionTime starts at DateTime.MinValue, so on the first check the time since the
        /// last execution is larger than any DelayInMs.
        /// </summary>
        public ITMParameterGuardItem(int delayInMs)
        {
            this.LastExecutionTime = DateTime.MinValue;
            this.DelayInMs = delayInMs;
        }
    }

    public class ITMSetPageThread : PCThreadBase
    {
        private IntPtr _hInterface;

        private bool _fStopSetBaseStartup;

        /// <summary>
        /// Maps a device id to its requested page, so each device has at most one pending page, the
        /// newest one.
        /// </summary>
        private Dictionary<int, int> _PagesQueue = new Dictionary<int, int>();

        public ITMSetPageThread(IntPtr hInterface)
        {
            this._hInterface = hInterface;
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "ITM Interface: " + this._hInterface.ToString());
        }

        /// <summary>
        /// Sets the flag that the Run loop checks before each pass, then calls Wait(-1); a pass
        /// already in progress finishes its sends first.
        /// </summary>
        public void RequestExit()
        {
            this.m_IsExitRequested = true;
            this.Wait(-1);
        }

        /// <summary>
        /// Blocks while a Run pass holds the lock, including its 100 ms pauses, and always returns
        /// true. For example, SetPage(3, 2) followed by SetPage(3, 5) before the thread runs leaves
        /// only page 5 queued for device 3.
        /// </summary>
        public bool SetPage(int Device, int Page)
        {
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, ">> SetPage()");
            lock (this._PagesQueue)
            {
                if (this._PagesQueue.ContainsKey(Device))
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "   Replace page for device: " + Device.ToString() + " page: " + Page.ToString());
                    this._PagesQueue[Device] = Page;
                }
                else
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "   Add page for device: " + Device.ToString() + " page: " + Page.ToString());
                    this._PagesQueue.Add(Device, Page);
                }
            }
            LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ITM, "<< SetPageStart()");
            return true;
        }

        public void StopSetBaseStartup()
        {
            this._fStopSetBaseStartup = true;
        }

        /// <summary>
        /// Polls every 10 ms while the queue is empty or the interface handle is zero; the continue
        /// after a pass skips that sleep, so entries that remain are sent again right away.
        /// </summary>
        protected override void Run()
        {
            LogHelper.PerfProbe.RegisterCurrentThread("ITM page queue");
            while (!this.m_IsExitRequested)
            {
                lock (this._PagesQueue)
                {
                    if (this._hInterface != IntPtr.Zero && this._PagesQueue.Count != 0)
                    {
                        foreach (KeyValuePair<int, int> keyValuePair in this._PagesQueue)
                        {
                            // A failed send is only logged; the removal rules below treat that
                            // entry the same as a successful one.
                            if (!GameControlDll.ItmPageSet(this._hInterface, keyValuePair.Key, keyValuePair.Value))
                            {
                                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Failed Set ITM Page");
                            }
                            // This pause runs with the lock held, so SetPage waits through it.
                            System.Threading.Thread.Sleep(100);
                        }
                        if (this._fStopSetBaseStartup)
                        {
                            this._PagesQueue.Clear();
                        }
                        else
                        {
                            // Entries for any other id, such as BASEID, stay queued and are sent
                            // again on every pass until StopSetBaseStartup is called. For example,
                            // a queue of {1:5, 4:2} sends both, removes device 4, and then sends
                            // page 5 to device 1 again on each pass.
                            if (this._PagesQueue.ContainsKey(ITMCONST.BMEID))
                            {
                                this._PagesQueue.Remove(ITMCONST.BMEID);
                            }
                            if (this._PagesQueue.ContainsKey(ITMCONST.BENTLEYID))
                            {
                                this._PagesQueue.Remove(ITMCONST.BENTLEYID);
                            }
                            if (this._PagesQueue.ContainsKey(ITMCONST.GTSWXID))
                            {
                                this._PagesQueue.Remove(ITMCONST.GTSWXID);
                            }
                            if (this._PagesQueue.ContainsKey(ITMCONST.FORMV3ID))
                            {
                                this._PagesQueue.Remove(ITMCONST.FORMV3ID);
                            }
                        }
                        continue;
                    }
                    System.Threading.Thread.Sleep(10);
                }
            }
        }
    }
}
