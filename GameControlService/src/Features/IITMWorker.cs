/*
 * Declares the ITM worker, which extends IBehaviorWorker with setters for pages, analysis pages,
 * favorite pages and parameters. It also reads the subscribed data and the connected ITM device,
 * exposes an ItmState property, and raises an event without arguments. Two calls return
 * IDisposable holds.
 */
using System;
using static GameControlService.GameControlDll;

namespace GameControlService.Features
{
    public interface IITMWorker : IBehaviorWorker
    {
        void SetParameterCommand(ITMParameterCommando Commando);

        public ITM_SUBSCRIBED_DATA GetSubscribtionData();

        public int ConnectedItmDevice();

        public ItmState State { get; }

        /// <summary>
        /// SstartTimer is optional and defaults to true, so callers that omit it get true.
        /// </summary>
        public void SetPage(int Device, int Page, int ItmDevice, Boolean SstartTimer = true);

        public void SetPageRestore(int Device, int ItmDevice);

        public IDisposable DisplayTestHold();

        public void SetAnalysisPage(int Page);

        public void SetFavPageParameter(bool isITMEnabled, int FavPageBase, int AnalysisPageBase, int FavPageDurationInMs, int FavPageBme, int AnalysisPageBme, int FavPageBmeDurationInMs,
                                        int FavPageBentley, int FavPageBentleyDuration, int FavPageGtswx, int FavPageGtswxDuration, 
                                        int FavPageFormV3, int FavPageFormV3Duration);

        public Boolean EventItmPageChangedCallback(UInt16 DeviceId);

        public Boolean EventItmAnalysisPageChangedCallback();

        void DeviceSet(IDeviceITMAdapter adapter);

        event Action SubscriptionAcquired;

        void PageChosenByApp(int Device);

        IDisposable DisplayKeepHold();
    }
}
