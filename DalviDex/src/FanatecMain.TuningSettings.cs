/*
 * Reads the wheel base's tuning menu through SDK devices held in static fields and turns it into
 * one entry: either simplified (standard) or advanced, each with value ranges and UI flags.
 * PublishUpdatedTuningSettings builds that entry and publishes the max torque. It then attaches
 * calibration data, stores the result in the shared static fields and hands it to
 * PublishTuningSettingModel, which sends it to the mobile event or the general change event.
 * PopulateWheelBaseData builds the same kind of model and returns it instead, taking calibration
 * from the stored device model. All state is static, so every instance reads and overwrites the
 * same devices and settings.
 */
using AutoMapper;
using LogHelper;
using Newtonsoft.Json;
using System;
using DalviDex.Model;
using JalnerioSdkDll;
using static JalnerioSdkDll.JalnerioSdkLibAdapter;

namespace DalviDex
{
    public partial class JalnerioMain : IDisposable
    {
        /// <summary>
        /// Shared device model. BaseTypeID is read from its DeviceData when publishing, and
        /// BaseWheelData is both replaced with each published model and used as the source of
        /// calibration and the fallback result in PopulateWheelBaseData.
        /// </summary>
        /// <summary>
        /// Wheel base device. When it, its Sdk or its tuning menu is null,
        /// PublishUpdatedTuningSettings returns without publishing anything.
        /// </summary>
        public static FSDevice m_deviceWheelBase;
        /// <summary>
        /// USB pedals device. Null makes PopulateUSBPedalsTuningSettingsData return an empty
        /// setting without raising an event.
        /// </summary>
        public static FSDevice m_deviceUsbPedals;
        /// <summary>
        /// Last tuning model built. Both PublishUpdatedTuningSettings and PopulateWheelBaseData
        /// overwrite it, so it holds whichever of them ran last.
        /// </summary>
        public static BaseWheelModel currentTunningSettings;
        /// <summary>
        /// Order matters here. The tuning entry is built first, then max torque is published once
        /// with false, then calibration is read and attached. After that the model is stored and
        /// published, and max torque is published again with the caller's publishToMobile flag. Any
        /// exception is logged and swallowed, so callers get no signal of failure.
        /// </summary>
        public void PublishUpdatedTuningSettings(bool publishToMobile = false)
        {
            try
            {
                // Created before the null check, so an early return discards it and leaves the
                // static fields and listeners untouched.
                BaseWheelModel baseWheelModel = new BaseWheelModel();
                if (m_deviceWheelBase == null || m_deviceWheelBase.Sdk == null || m_deviceWheelBase.Sdk.WheelTuningMenu == null)
                {
                    return;                    
                }

                // Only the exact value 1 selects simplified mode. Any other value, such as 0 or 2,
                // builds the advanced entry instead.
                baseWheelModel.SimplifiedMode = m_deviceWheelBase.Sdk.WheelTuningMenu.SimplifiedMode == 1 ? true : false;
                if (baseWheelModel.SimplifiedMode)
                {
                    var stdTune = new StandardTuningSettingsModel();
                    stdTune.UserIndex = m_deviceWheelBase.Sdk.WheelTuningMenu.UserSetupIndex;
                    // SEN is capped at the device's SteeringWheelSenAuto value but not raised to
                    // SENMin. For example, SEN 1080 with auto 900 gives 900, while SEN 540 with
                    // auto 900 stays 540.
                    stdTune.SEN = m_deviceWheelBase.Sdk.WheelTuningMenu.SEN > m_deviceWheelBase.Sdk.WheelTuningMenu.SteeringWheelSenAuto ? m_deviceWheelBase.Sdk.WheelTuningMenu.SteeringWheelSenAuto : m_deviceWheelBase.Sdk.WheelTuningMenu.SEN;
                    // The maximum offered is the same auto value used for the cap above, so SEN
                    // never exceeds SenMax.
                    stdTune.SenMax = m_deviceWheelBase.Sdk.WheelTuningMenu.SteeringWheelSenAuto;
                    stdTune.SenMin = m_deviceWheelBase.Sdk.WheelTuningMenu.SENMin;
                    // The threshold compares the auto value, not SEN. An auto value of 1080 gives
                    // 10, while 1100 gives 90.
                    stdTune.SENTickerFrequency = m_deviceWheelBase.Sdk.WheelTuningMenu.SteeringWheelSenAuto > 1090 ? 90 : 10;
                    if (m_deviceWheelBase.Sdk.UIElementsProperties != null)
                        stdTune.IsSENEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsSENEnabled;
                    // Visibility of SEN follows whether the base has a tuning menu at all, not a
                    // UIElementsProperties flag.
                    stdTune.IsSENVisible = m_deviceWheelBase.Sdk.HasWheelBaseTuningMenu;
                    stdTune.FFB = m_deviceWheelBase.Sdk.WheelTuningMenu.FFB;
                    stdTune.FFBMin = m_deviceWheelBase.Sdk.WheelTuningMenu.FFBMin;
                    if (m_deviceWheelBase.Sdk.UIElementsProperties != null)
                        stdTune.IsFFBEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsFFBEnabled;
                    stdTune.NDP = m_deviceWheelBase.Sdk.WheelTuningMenu.NDP;
                    stdTune.NDPMin = m_deviceWheelBase.Sdk.WheelTuningMenu.NDPMin;
                    if (m_deviceWheelBase.Sdk.UIElementsProperties != null)
                    {
                        stdTune.IsNDPEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsNDPEnabled;
                        stdTune.IsNDPVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsNDPVisible;
                    }
                    stdTune.FUL = m_deviceWheelBase.Sdk.WheelTuningMenu.FUL;
                    stdTune.DRIMax = m_deviceWheelBase.Sdk.WheelTuningMenu.DRIMax;
                    stdTune.DRI = m_deviceWheelBase.Sdk.WheelTuningMenu.DRI;
                    // These six flags are copied only when UIElementsProperties exists. Otherwise
                    // they keep whatever defaults the model gives them.
                    if (m_deviceWheelBase != null && m_deviceWheelBase.Sdk != null && m_deviceWheelBase.Sdk.UIElementsProperties != null)
                    {
                        stdTune.IsDRIEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsDRIEnabled;
                        stdTune.IsDRIVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsDRIVisible;
                        stdTune.IsFFSEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsFFSEnabled;
                        stdTune.IsFFSVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsFFSVisible;
                        stdTune.IsFULEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsFULEnabled;
                        stdTune.IsFULVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsFULVisible;
                    }

                    //Default Static data
                    stdTune.FFBTickerFrequency = 1;
                    stdTune.IsFFBVisible = true;
                    stdTune.NDPMax = 100;
                    stdTune.NDPTickerFrequency = 1;
                    stdTune.FULMin = 0;
                    stdTune.FULMax = 100;
                    stdTune.FULTickerFrequency = 1;
                    stdTune.DRITickerFrequency = 1;
                    stdTune.FFBMax = 100;
                    stdTune.DRIMin = -5;

                    // Only the standard list gets an entry in this branch, and the advanced list
                    // is left as the model created it. Both lists are passed on when publishing.
                    baseWheelModel.StandardTuningSettings.Add(stdTune);
                }
                else
                {
                    if (m_deviceWheelBase == null && m_deviceWheelBase.Sdk == null)
                    {
                        return;
                    }
                    else
                    {
                        // The advanced entry carries every setting the standard one does plus ROT,
                        // BIL and the remaining effect values. ROT and BIL are set here but not in
                        // PopulateWheelBaseData's advanced entry, so a change to one builder
                        // should be checked against the other.
                        var adTune = new AdvancedTuningSettingsModel();
                        adTune.UserIndex = m_deviceWheelBase.Sdk.WheelTuningMenu.UserSetupIndex;
                        // Same SEN cap as the simplified branch. SEN is never reported above
                        // SteeringWheelSenAuto.
                        adTune.SEN = m_deviceWheelBase.Sdk.WheelTuningMenu.SEN > m_deviceWheelBase.Sdk.WheelTuningMenu.SteeringWheelSenAuto ? m_deviceWheelBase.Sdk.WheelTuningMenu.SteeringWheelSenAuto : m_deviceWheelBase.Sdk.WheelTuningMenu.SEN;
                        adTune.SenMax = m_deviceWheelBase.Sdk.WheelTuningMenu.SteeringWheelSenAuto;
                        adTune.SenMin = m_deviceWheelBase.Sdk.WheelTuningMenu.SENMin;
                        // Same rule as the simplified branch: an auto value above 1090 gives 90,
                        // otherwise 10.
                        adTune.SENTickerFrequency = m_deviceWheelBase.Sdk.WheelTuningMenu.SteeringWheelSenAuto > 1090 ? 90 : 10;
                        adTune.ROT = m_deviceWheelBase.Sdk.WheelTuningMenu.ROT;
                        adTune.BIL = m_deviceWheelBase.Sdk.WheelTuningMenu.BIL;
                        adTune.FFB = m_deviceWheelBase.Sdk.WheelTuningMenu.FFB;
                        adTune.FFBMin = m_deviceWheelBase.Sdk.WheelTuningMenu.FFBMin;
                        adTune.FFBTickerFrequency = 1;
                        adTune.FFBMax = 100;
                        adTune.FUL = m_deviceWheelBase.Sdk.WheelTuningMenu.FUL;
                        adTune.FULMin = 0;
                        adTune.FULMax = 100;
                        adTune.FULTickerFrequency = 1;
                        adTune.IsFFBVisible = true;
                        adTune.DPRMin = 0;
                        // DPR, FOR and SPR use 0 to 120 with a step value of 10, FEI uses 0 to 100
                        // with 10, and INT uses 0 to 20 with 1. These constants are repeated in
                        // PopulateWheelBaseData and must be kept in step.
                        adTune.DPRMax = 120;
                        adTune.DPRTickerFrequency = 10;
                        adTune.FEIMin = 0;
                        adTune.FEIMax = 100;
                        adTune.FEITickerFrequency = 10;
                        adTune.FORMin = 0;
                        adTune.FORMax = 120;
                        adTune.FORTickerFrequency = 10;
						adTune.INTMin = 0;
						adTune.INTMax = 20;
						adTune.INTTickerFrequency = 1;
						adTune.NINMin = 0;
						adTune.NINMax = 100;
						adTune.NINTickerFrequency = 1;
						adTune.NDPMax = 100;
                        adTune.NDPTickerFrequency = 1;
                        adTune.SPRMin = 0;
                        adTune.SPRMax = 120;
                        adTune.SPRTickerFrequency = 10;
                        adTune.NFRMin = 0;
                        adTune.NFRMax = 100;
                        adTune.NFRTickerFrequency = 1;
                        adTune.DRIMin = -5;
                        adTune.DRITickerFrequency = 1;
                        adTune.BRFMin = 0;
                        adTune.BRFMax = 100;
                        adTune.BRFTickerFrequency = 1;
                        adTune.CPCMin = 0;
                        adTune.CPCMax = 100;
                        adTune.CPCTickerFrequency = 1;
                        adTune.BPCMin = 0;
                        adTune.BPCMax = 100;
                        adTune.BPCTickerFrequency = 1;
                        adTune.TPCMin = 0;
                        adTune.TPCMax = 100;
                        adTune.TPCTickerFrequency = 1;
                        // Current values come from the tuning menu as it stands. Unlike
                        // PopulateWheelBaseData, this method does not call TMDataGet first.
                        adTune.FEI = m_deviceWheelBase.Sdk.WheelTuningMenu.FEI;
                        adTune.NDP = m_deviceWheelBase.Sdk.WheelTuningMenu.NDP;
                        adTune.DPR = m_deviceWheelBase.Sdk.WheelTuningMenu.DPR;
                        adTune.FFS = m_deviceWheelBase.Sdk.WheelTuningMenu.FFS;
                        adTune.FFSUI = m_deviceWheelBase.Sdk.WheelTuningMenu.FFSUI;
                        adTune.FOR = m_deviceWheelBase.Sdk.WheelTuningMenu.FOR;
                        adTune.INT = m_deviceWheelBase.Sdk.WheelTuningMenu.INT;
                        adTune.NIN = m_deviceWheelBase.Sdk.WheelTuningMenu.NIN;
                        adTune.NDPMin = m_deviceWheelBase.Sdk.WheelTuningMenu.NDPMin;
                        adTune.SPR = m_deviceWheelBase.Sdk.WheelTuningMenu.SPR;
                        adTune.NFR = m_deviceWheelBase.Sdk.WheelTuningMenu.NFR;
                        adTune.DRI = m_deviceWheelBase.Sdk.WheelTuningMenu.DRI;
                        adTune.DRIMax = m_deviceWheelBase.Sdk.WheelTuningMenu.DRIMax;
                        adTune.HasWheelBaseTuningMenu = m_deviceWheelBase.Sdk.HasWheelBaseTuningMenu;
                        adTune.BRF = m_deviceWheelBase.Sdk.WheelTuningMenu.BRF;
                        adTune.CPC = m_deviceWheelBase.Sdk.WheelTuningMenu.CPC;
                        adTune.BPC = m_deviceWheelBase.Sdk.WheelTuningMenu.BPC;
                        adTune.TPC = m_deviceWheelBase.Sdk.WheelTuningMenu.TPC;
                        // The whole set of UI flags is copied only when UIElementsProperties
                        // exists. Without it, every Is…Enabled and Is…Visible value keeps its
                        // model default.
                        if (m_deviceWheelBase != null && m_deviceWheelBase.Sdk != null && m_deviceWheelBase.Sdk.UIElementsProperties!=null)
                        {
                            adTune.IsDRIEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsDRIEnabled;
                            adTune.IsDRIVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsDRIVisible;
                            adTune.IsSENEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsSENEnabled;
                            // As in the simplified branch, SEN visibility is taken from
                            // HasWheelBaseTuningMenu.
                            adTune.IsSENVisible = m_deviceWheelBase.Sdk.HasWheelBaseTuningMenu;
                            adTune.IsNFRVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsNFRVisible;
                            adTune.IsFFBEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsFFBEnabled;
                            adTune.IsFULEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsFULEnabled;
                            adTune.IsFULVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsFULVisible;
                            adTune.IsNDPEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsNDPEnabled;
                            adTune.IsNDPVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsNDPVisible;
                            adTune.IsNINVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsNINVisible;
                            adTune.IsNINEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsNINEnabled;
                            adTune.IsTestBaseRevLedVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsTestBaseRevLedVisible;
                            adTune.IsCalMotorSensorVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsCalMotorSensorVisible;
                            adTune.IsMaxTorqueVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsMaxTorqueVisible;
                            adTune.IsFFSVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsFFSVisible;
                            adTune.IsFFSEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsFFSEnabled;
                            adTune.IsNFREnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsNFREnabled;
                            adTune.IsINTEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsINTEnabled;
                            adTune.IsINTVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsINTVisible;
                            adTune.IsFEIEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsFEIEnabled;
                            adTune.IsFEIVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsFEIVisible;
                            adTune.IsFOREnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsFOREnabled;
                            adTune.IsFORVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsFORVisible;
                            adTune.IsSPREnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsSPREnabled;
                            adTune.IsSPRVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsSPRVisible;
                            adTune.IsDPREnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsDPREnabled;
                            adTune.IsDPRVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsDPRVisible;
                        }                        
                        // Only the advanced list is filled in this branch.
                        baseWheelModel.AdvancedTuningSettings.Add(adTune);
                    }
                }

                //MAX TORQUE
                var tMax = new MaxTorqueModel();
                // Read after either branch, from the same Sdk instance the tuning values came
                // from.
                tMax.CurrentMaxTorque = m_deviceWheelBase.Sdk.CurrentMaxTorque;
                tMax.IsHighTorqueMode = IsHighTorqueMode();
                // The first max torque publish always passes false, so it happens even when the
                // rest of the method later fails, for example when jalnerioDeviceModel is null.
                this.PublishMaxTorqueModel(tMax, false);

                //CALIBRATIONS
                var success = false;
                // The calibration result is attached to the model whatever value success ends up
                // with.
                var calMotorSensor = this.GetCalibrationAngle(m_deviceWheelBase, ref success, false);

                // Stored before CalibrationSettings is assigned on the next line.
                currentTunningSettings = baseWheelModel;
                baseWheelModel.CalibrationSettings = calMotorSensor;
                jalnerioDeviceModel.BaseWheelData = baseWheelModel;
                // BaseTypeID requires jalnerioDeviceModel and its DeviceData to be set. If either
                // is missing, the exception lands in the catch below after the model was already
                // stored in jalnerioDeviceModel or failed there.
                this.PublishTuningSettingModel(baseWheelModel, jalnerioDeviceModel.DeviceData.BaseTypeID, publishToMobile);
                // Second max torque publish, this time following publishToMobile, so it goes out
                // after the tuning settings.
                this.PublishMaxTorqueModel(tMax, publishToMobile);
            }
            catch (Exception e)
            {
                // The log entry holds the full exception text followed by the inner exception, and
                // the error goes no further.
                LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: PublishUpdatedTuningSettings :" + e.ToString() + e.InnerException, true);
            }
        }

        /// <summary>
        /// Publish the current wheel base tuning settings
        /// </summary>
        /// <param name="baseWheel"></param>
        private void PublishTuningSettingModel(BaseWheelModel baseWheel, string BaseTypeID, bool publishToMobile = false)
        {
            // Copies only the mode, base type and the two setting lists. Calibration data on the
            // model is not part of what listeners receive.
            try
            {
                var tuningSettingModel = new TuningSettingModel();
                tuningSettingModel.SimplifiedMode = baseWheel.SimplifiedMode;
                tuningSettingModel.BaseTypeID = BaseTypeID;
                tuningSettingModel.StandardTuningSettings = baseWheel.StandardTuningSettings;
                tuningSettingModel.AdvancedTuningSettings = baseWheel.AdvancedTuningSettings;                

                // The two paths are exclusive. A mobile publish never raises the general tuning
                // change event, and a non-mobile publish never reaches the mobile event.
                if (publishToMobile)
                {
                    // The handler is copied to a local before the null check, so a subscriber
                    // leaving between the check and the call cannot cause a null invocation.
                    var mobileHandler = MobileTuningsSettingsChangedEvent;
                    // With no mobile subscriber, nothing is sent and nothing is logged.
                    if (mobileHandler != null)
                    {
                        mobileHandler.Invoke(this, tuningSettingModel);
                        LogHelper.LogHelper.Instance.LogAsync($"DalviDex: Tuning Settings Mobile Event Updated Published..", false);
                    }
                }
                else
                {
                    PublishTuningChangeEvent(tuningSettingModel);
                }
            }
            catch (Exception e)
            {
                // Failures in a listener or in building the model are logged here and not
                // rethrown.
                LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: PublishTuningSettingModel: " + e.ToString() + e.InnerException, true);
            }
        }

        /// <summary>
        /// Builds the tuning model for callers that need it returned. Calibration is not read here
        /// but copied from jalnerioDeviceModel.BaseWheelData. On any exception it returns the last
        /// stored BaseWheelData instead of a partial model. m_deviceWheelBase and its Sdk must be
        /// set, since they are dereferenced before any check.
        /// </summary>
        private BaseWheelModel PopulateWheelBaseData()
        {

            try
            {
                var baseWheel = new BaseWheelModel();
                // Without a tuning menu, the new model comes back with no entry in either list and
                // no calibration attached. currentTunningSettings is not updated in that case.
                if (m_deviceWheelBase.Sdk.WheelTuningMenu == null)
                {
                    return baseWheel;
                }

                // Runs before the tuning menu is read. The calibration assigned further down is
                // taken from jalnerioDeviceModel.BaseWheelData.
                this.PopulateDeviceCalibrations();
                // Called before any tuning-menu field is read below, so it must stay ahead of the
                // two initializers.
                m_deviceWheelBase.Sdk.WheelTuningMenu.TMDataGet();
                
                // As in PublishUpdatedTuningSettings, only the value 1 means simplified.
                baseWheel.SimplifiedMode = m_deviceWheelBase.Sdk.WheelTuningMenu.SimplifiedMode == 1 ? true : false;
                if (baseWheel.SimplifiedMode)
                {
                    // The entry is built in one initializer, so if any read in it throws (for
                    // example a null UIElementsProperties), nothing is added. The method then
                    // returns the stored BaseWheelData from the catch.
                    baseWheel.StandardTuningSettings.Add(new StandardTuningSettingsModel
                    {
                        UserIndex = m_deviceWheelBase.Sdk.WheelTuningMenu.UserSetupIndex,
                        SEN = m_deviceWheelBase.Sdk.WheelTuningMenu.SEN > m_deviceWheelBase.Sdk.WheelTuningMenu.SteeringWheelSenAuto ? m_deviceWheelBase.Sdk.WheelTuningMenu.SteeringWheelSenAuto : m_deviceWheelBase.Sdk.WheelTuningMenu.SEN,
                        SenMax = m_deviceWheelBase.Sdk.WheelTuningMenu.SteeringWheelSenAuto,
                        SenMin = m_deviceWheelBase.Sdk.WheelTuningMenu.SENMin,
                        SENTickerFrequency = m_deviceWheelBase.Sdk.WheelTuningMenu.SteeringWheelSenAuto > 1090 ? 90 : 10,
                        IsSENEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsSENEnabled,
                        IsSENVisible = m_deviceWheelBase.Sdk.HasWheelBaseTuningMenu,
                        FFB = m_deviceWheelBase.Sdk.WheelTuningMenu.FFB,
                        FFBMin = m_deviceWheelBase.Sdk.WheelTuningMenu.FFBMin,
                        FFBMax = 100,
                        FFBTickerFrequency = 1,
                        IsFFBEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsFFBEnabled,
                        IsFFBVisible = true,
                        NDP = m_deviceWheelBase.Sdk.WheelTuningMenu.NDP,
                        NDPMin = m_deviceWheelBase.Sdk.WheelTuningMenu.NDPMin,
                        NDPMax = 100,
                        NDPTickerFrequency = 1,
                        IsNDPEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsNDPEnabled,
                        IsNDPVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsNDPVisible,
                        FUL = m_deviceWheelBase.Sdk.WheelTuningMenu.FUL,
                        FULMin = 0,
                        FULMax = 100,
                        FULTickerFrequency = 1,
                        IsFULEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsFULEnabled,
                        IsFULVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsFULVisible,
                        DRI = m_deviceWheelBase.Sdk.WheelTuningMenu.DRI,
                        IsDRIEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsDRIEnabled,
                        IsDRIVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsDRIVisible,
                        DRITickerFrequency = 1,
                        DRIMax = m_deviceWheelBase.Sdk.WheelTuningMenu.DRIMax,
                        DRIMin = -5,
                        IsFFSEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsFFSEnabled,
                        IsFFSVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsFFSVisible

                    });
                }
                else
                {
                    // Unlike PublishUpdatedTuningSettings, the UI flags here are read without
                    // checking UIElementsProperties. A null there sends the method to its catch
                    // path instead of leaving defaults.
                    baseWheel.AdvancedTuningSettings.Add(new AdvancedTuningSettingsModel
                    {
                        UserIndex = m_deviceWheelBase.Sdk.WheelTuningMenu.UserSetupIndex,
                        SEN = m_deviceWheelBase.Sdk.WheelTuningMenu.SEN > m_deviceWheelBase.Sdk.WheelTuningMenu.SteeringWheelSenAuto ? m_deviceWheelBase.Sdk.WheelTuningMenu.SteeringWheelSenAuto : m_deviceWheelBase.Sdk.WheelTuningMenu.SEN,
                        SenMax = m_deviceWheelBase.Sdk.WheelTuningMenu.SteeringWheelSenAuto,
                        SenMin = m_deviceWheelBase.Sdk.WheelTuningMenu.SENMin,
                        SENTickerFrequency = m_deviceWheelBase.Sdk.WheelTuningMenu.SteeringWheelSenAuto > 1090 ? 90 : 10,
                        FUL = m_deviceWheelBase.Sdk.WheelTuningMenu.FUL,
                        FULMin = 0,
                        FULMax = 100,
                        FULTickerFrequency = 1,
                        FFB = m_deviceWheelBase.Sdk.WheelTuningMenu.FFB,
                        FFBTickerFrequency = 1,
                        FFBMax = 100,
                        FFBMin = m_deviceWheelBase.Sdk.WheelTuningMenu.FFBMin,
                        IsFFBVisible = true,
                        NDP = m_deviceWheelBase.Sdk.WheelTuningMenu.NDP,
                        DPR = m_deviceWheelBase.Sdk.WheelTuningMenu.DPR,
                        DPRMin = 0,
                        DPRMax = 120,
                        DPRTickerFrequency = 10,
                        FEI = m_deviceWheelBase.Sdk.WheelTuningMenu.FEI,
                        FEIMin = 0,
                        FEIMax = 100,
                        FEITickerFrequency = 10,
                        FFS = m_deviceWheelBase.Sdk.WheelTuningMenu.FFS,
                        FFSUI = m_deviceWheelBase.Sdk.WheelTuningMenu.FFSUI,
                        FOR = m_deviceWheelBase.Sdk.WheelTuningMenu.FOR,
						FORMin = 0,
						FORMax = 120,
						FORTickerFrequency = 10,
						INT = m_deviceWheelBase.Sdk.WheelTuningMenu.INT,
						INTMin = 0,
						INTMax = 20,
						INTTickerFrequency = 1,
						NIN = m_deviceWheelBase.Sdk.WheelTuningMenu.NIN,
						NINMin = 0,
						NINMax = 100,
						NINTickerFrequency = 1,
						NDPMin = m_deviceWheelBase.Sdk.WheelTuningMenu.NDPMin,
                        NDPMax = 100,
                        NDPTickerFrequency = 1,
                        SPR = m_deviceWheelBase.Sdk.WheelTuningMenu.SPR,
                        SPRMin = 0,
                        SPRMax = 120,
                        SPRTickerFrequency = 10,
                        NFR = m_deviceWheelBase.Sdk.WheelTuningMenu.NFR,
                        NFRMin = 0,
                        NFRMax = 100,
                        NFRTickerFrequency = 1,
                        DRI = m_deviceWheelBase.Sdk.WheelTuningMenu.DRI,
                        IsDRIEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsDRIEnabled,
                        IsDRIVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsDRIVisible,
                        DRIMax = m_deviceWheelBase.Sdk.WheelTuningMenu.DRIMax,
                        DRIMin = -5,
                        DRITickerFrequency = 1,
                        BRF = m_deviceWheelBase.Sdk.WheelTuningMenu.BRF,
                        BRFMin = 0,
                        BRFMax = 100,
                        BRFTickerFrequency = 1,
                        CPC = m_deviceWheelBase.Sdk.WheelTuningMenu.CPC,
                        CPCMin = 0,
                        CPCMax = 100,
                        CPCTickerFrequency = 1,
                        BPC = m_deviceWheelBase.Sdk.WheelTuningMenu.BPC,
                        BPCMin = 0,
                        BPCMax = 100,
                        BPCTickerFrequency = 1,
                        TPC = m_deviceWheelBase.Sdk.WheelTuningMenu.TPC,
                        TPCMin = 0,
                        TPCMax = 100,
                        TPCTickerFrequency = 1,

                        HasWheelBaseTuningMenu = m_deviceWheelBase.Sdk.HasWheelBaseTuningMenu,
                        IsSENEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsSENEnabled,
                        IsSENVisible = m_deviceWheelBase.Sdk.HasWheelBaseTuningMenu,
                        IsNFRVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsNFRVisible,
                        IsFFBEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsFFBEnabled,
                        IsFULEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsFULEnabled,
                        IsFULVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsFULVisible,
                        IsNDPEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsNDPEnabled,
                        IsNDPVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsNDPVisible,
                        IsNINVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsNINVisible,
                        IsNINEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsNINEnabled,
                        IsTestBaseRevLedVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsTestBaseRevLedVisible,
                        IsCalMotorSensorVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsCalMotorSensorVisible,
                        IsMaxTorqueVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsMaxTorqueVisible,
                        IsFFSVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsFFSVisible,
                        IsFFSEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsFFSEnabled,
                        IsNFREnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsNFREnabled,
                        IsINTEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsINTEnabled,
                        IsINTVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsINTVisible,
                        IsFEIEnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsFEIEnabled,
                        IsFEIVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsFEIVisible,
                        IsFOREnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsFOREnabled,
                        IsFORVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsFORVisible,
                        IsSPREnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsSPREnabled,
                        IsSPRVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsSPRVisible,
                        IsDPREnabled = m_deviceWheelBase.Sdk.UIElementsProperties.IsDPREnabled,
                        IsDPRVisible = m_deviceWheelBase.Sdk.UIElementsProperties.IsDPRVisible


                    });
                }

                // Calibration is reused from the stored device model, not read from the device
                // here. A null jalnerioDeviceModel at this point leads to the catch path.
                baseWheel.CalibrationSettings = jalnerioDeviceModel.BaseWheelData.CalibrationSettings;

                // The returned model also becomes the shared current settings, replacing whatever
                // PublishUpdatedTuningSettings stored.
                currentTunningSettings = baseWheel;
                return baseWheel;
            }
            catch (Exception e)
            {
                LogHelper.LogHelper.Instance.LogAsync("JalnerioMain: PopulateWheelBaseData :" + e.ToString() + e.InnerException, true);

                // Fallback is the last model stored by PublishUpdatedTuningSettings. That can be
                // older than the device state, or different in mode.
                return jalnerioDeviceModel.BaseWheelData;
            }
        }

        /// <summary>
        /// All steering wheel reading is done by SteeringWheelAdapter; this only forwards the
        /// device.
        /// </summary>
        private SteeringWheelModel PopulateSteeringWheelData(FSDevice mdevice)
        {
            return SteeringWheelAdapter.PopulateSteeringWheelData(mdevice);
        }

        /// <summary>
        /// Forwards the device and steering wheel id to MouseEmulationAdapter and returns its model
        /// unchanged.
        /// </summary>
        private MouseEmulationModel PopulateMouseEmulationData(
    FSDevice mdevice,
    string steeringWheelId)
        {
            return MouseEmulationAdapter.PopulateSteeringWheelMouseData(mdevice, steeringWheelId);
        }

        /// <summary>
        /// Populate USB pedals data
        /// </summary>
        /// <returns></returns>
        public PedalsTuningSetting PopulateUSBPedalsTuningSettingsData()
        {
            // The static field is read once into a local, so the rest of the method works on one
            // device even if the field is reassigned meanwhile.
            FSDevice pedals = m_deviceUsbPedals;
            var retTuneSettings = new PedalsTuningSetting();

            if (pedals == null)
                return retTuneSettings;

            // Podium pedals are skipped. Callers get an empty setting and no event is raised for
            // them.
            if (pedals.Sdk.PedalsType != FS_PEDALSTYPE.PODIUMPEDALS)
            {
                // Only BRF is filled, from the pedal's UsbBrf value. The other pedal settings keep
                // their defaults.
                retTuneSettings.BRF = pedals.Sdk.UsbBrf;

                //Publish pedals Tunning Setting Change With Events
                PublishPedalsTuningSettingsChangeEvent(retTuneSettings);
            }
            // Returned whether or not an event was raised, so callers cannot tell from the result
            // alone which path ran.
            return retTuneSettings;
        }
    }

}
