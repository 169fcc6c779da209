/*
 * Declares the callback delegates for SDK events, ITM pages, unit changes and property changes,
 * plus the display LED worker contract.
 */
using System;

namespace GameControlService.Features
{
    /// <summary>
    /// Both SDK arrival delegates return bool; the ITM variant adds a 16-bit device id.
    /// </summary>
    public delegate bool DelegateSdkEventDataArrival();
    public delegate bool DelegateSdkItmEventDataArrival(UInt16 DeviceId);

    public delegate void DelegeateITMPageChanged(UInt16 Device);
    public delegate void DelegateITMAnalysisPageChanged();

    public delegate void DelegateEventUnitChanged();
    public delegate void PropertiesChangedDelegate(FeaturePropertyAggregation ChangedPropertys);

    public interface IDisplayLEDWorker : IBehaviorWorker
    {
        void SetThreeDigitCommand(ThreeDigitCommando DigitCommando);
        void SetConstantCommand(ThreeDigitCommando DigitCommando);
        void DeviceSet(IDisplayLedAdapter Adapter);
    }
}
