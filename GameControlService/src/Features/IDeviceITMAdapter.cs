/*
 * Declares the device adapter for ITM pages and subscriptions. It covers registering page and
 * analysis-page callbacks, sending parameter lists, setting and reading pages, acquiring
 * subscribed data, and checking which display families the device has. Both callback types come
 * from Interfaces.cs.
 */
using System;
using System.Collections.Generic;
using static GameControlService.GameControlDll;

namespace GameControlService.Features
{
    public interface IDeviceITMAdapter
    {
        bool IsAvaiable();

        bool RegisterITMPageChangedCallback(DelegeateITMPageChanged ITMPageCallback);

        bool RegisterITMAnalysisChangedCallback(DelegateITMAnalysisPageChanged ITMPageCallback);

        bool ITMParameterSet(List<ITMParameterItem> ITMParameter, Boolean SubmitUnits);

        bool ITMAnalysisPageSet(int Page);
        int ITMAnalysisPageGet();

        bool AquireITMSubscribedData();
        ITM_SUBSCRIBED_DATA SubscribedDataGet();

        bool ItmPageSet(int Device, int Page);
        void StopSetBaseStartup();

        int DeterminePageFromData(int Device);
        bool Enable(Boolean Enable);

        /// <summary>
        /// One Has check per display family; the five match the names in ItmDisplay and
        /// ITM.ITM_DEVICE.
        /// </summary>
        bool HasBaseITM();
        bool HasBMEITM();
        bool HasBentleyITM();
        bool HasGtswxITM();
        bool HasFormV3ITM();

        void StopPageSetThread();
        void UnsubscribeCallbacks();

        bool EnableITMScreen(bool Enable);
    }
}
