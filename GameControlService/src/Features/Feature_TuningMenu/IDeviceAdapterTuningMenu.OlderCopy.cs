/*
 * Declares what a device adapter offers for tuning-menu work: an availability check, registration
 * of a native event handle and a data-arrival delegate, request methods that return success flags,
 * and typed getters and setters for the menu data and torque values.
 */
using System;
using System.Text.Json;
using DalviDex;
using GameControlService.Helpers;

namespace GameControlService.Features.Feature_TuningMenu
{
    public interface IDeviceAdapterTuningMenu
    {
        bool IsAvaiable();
        /// <summary>
        /// Takes a native event handle as an IntPtr, and the bool result reports the outcome.
        /// </summary>
        bool DeviceSettingsChangedEventSubscribe(IntPtr hEvent);
        bool RegisterTuningMenuDelegate(DelegateTuningMenuDataArrived TMCallback);
        bool AquireTMData();
        bool AquireCBP();
        bool AquireFFS();
        void SetCBP(int CBP);
        bool AquireTorqueMode();
        bool AquireMaximumTorque();
        void SetupPageSet(int Page);
        void DataReset();
        bool ToogleSimpleModeToogle();
        int TorqueModeGet();
        double MaximumTorqueGet();
        void RemoveWheel();
        FeaturePropertyTuningMenu TuningMenuDataGet();
        bool TuningMenuDataSet(FeaturePropertyTuningMenu TuningMenu);
        bool IsAutoSetupAvailable();
    }
}
