/*
 * Drives the wheel's built-in display from telemetry: each tick it either sends a blanking command
 * or a command holding one item per subscribed parameter, then picks pages from value changes and
 * limits in the profile. The connected-device bitmask is re-read on every tick and page event, and
 * it decides which wheel-specific page logic runs: the base unit plus at most one other wheel. The
 * profile is swapped under the shared _SyncMutex and handed out only as deep copies, and
 * subscribers are told after each swap. Game, telemetry and wheel events re-check whether the
 * screen must be blanked or the pages restored.
 */
using static GameControlService.GameControlDll;

using LogHelper;

using Newtonsoft.Json;

using System;
using System.Linq;
using System.Threading;

using static GameControlService.Features.FeatureControllerITM;

namespace GameControlService.Features
{
    public class FeatureControllerITM : FeatureControllerBase
    {
        #region enums

        private enum ITM_DEVICE
        {
            BASE = 1,
            BME = 2,
            BENTLEY = 4,
            GTSWX = 5,
            FORMV3 = 0x06,
        } // ITM_DEVICE


        private enum LEGACY_PAGE
        {
            BASE = 6,
            BME = 6,
            BENTLEY = 255,
            GTSWX = 0x06,
            FORMV3 = 0x06,
        } // LEGACY_PAGE

        #endregion

        #region Members

        /// <summary>
        /// Device worker that every display command goes through; set once in the constructor.
        /// </summary>
        private IITMWorker _ITMWorker;
        /// <summary>
        /// Active profile, replaced only through the ITMProfile setter; starts as a default profile
        /// so Tick can read IsEnabled before any profile is stored.
        /// </summary>
        private ITMProfile _ITMProfile = new ITMProfile();

        /// <summary>
        /// Connection flags, rewritten on every call to GetConnectedItm and read right after it by
        /// Tick and PrivateSetPageOnEvent.
        /// </summary>
        private bool HasBaseItm;
        private bool HasBmeItm;
        private bool HasBentleyItm;
        private bool HasGtswxItm;
        private bool HasFormV3Itm;

        /// <summary>
        /// Units sent with speed, temperature, volume and percentage items; they start as km/h, °C,
        /// litres and percent, and UpdateUnits changes all but the percentage one.
        /// </summary>
        private GameControlDll.FS_ITM_PARAM_UNIT _UnitSpeed = GameControlDll.FS_ITM_PARAM_UNIT.SPEED_KPH;
        private GameControlDll.FS_ITM_PARAM_UNIT _UnitTemperature = GameControlDll.FS_ITM_PARAM_UNIT.TEMP_C;
        private GameControlDll.FS_ITM_PARAM_UNIT _UnitVolume = GameControlDll.FS_ITM_PARAM_UNIT.VOLUME_LITER;
        private GameControlDll.FS_ITM_PARAM_UNIT _UnitPercentage = GameControlDll.FS_ITM_PARAM_UNIT.OTHERS_PERCENT;

        public delegate void PropertiesChangedHandler(ITMProfile SenderProp);
        /// <summary>
        /// Handlers added by SyncProperty and called by the ITMProfile setter with the newly stored
        /// profile.
        /// </summary>
        private PropertiesChangedHandler PropertyChanged;
        /// <summary>
        /// Starts true, so the first tick that finds live data logs the switch to live values,
        /// while a first tick that needs blanking logs nothing.
        /// </summary>
        private bool _WasClear = true;

        /// <summary>
        /// When true, PocessProfileLoaded stores the profile without pushing any page to the wheel.
        /// </summary>
        public bool SuppressPageApply { get; set; }

        #endregion Members

        #region CTor

        /// <summary>
        /// Hooks CheckForClearScreen to the worker's subscription event, so the display is blanked
        /// again as soon as a new parameter subscription arrives while no race is live. It also
        /// passes the worker's display-test hold handlers to DisplayTestHandover.
        /// </summary>
        public FeatureControllerITM(IITMWorker Worker)
        {
            this._ITMWorker = Worker;
            _ITMWorker.SubscriptionAcquired += CheckForClearScreen;
            DisplayTestHandover.HandlerSet(_ITMWorker.DisplayTestHold);
            DisplayTestHandover.KeepHandlerSet(_ITMWorker.DisplayKeepHold);
        }

        /// <summary>
        /// Both members only forward to the worker.
        /// </summary>
        public ItmState State { get { return _ITMWorker.State; } }
        public void PageChosenByApp(Int32 Device) { _ITMWorker.PageChosenByApp(Device); }

        #endregion CTor

        #region Property
        /// <summary>
        /// Get or set the prface for ITM from library
        /// </summary>
        public ITMProfile ITMProfile
        {
            // Returns a deep copy, so callers can edit what they get without changing the active
            // profile.
            get
            {
                return _ITMProfile.DeepCopy();
            }
            // Stores a deep copy under the mutex and notifies subscribers only after releasing it.
            // Handlers receive the caller's own object, not the stored copy.
            set
            {
                _SyncMutex.WaitOne();
                _ITMProfile = value.DeepCopy();
                _SyncMutex.ReleaseMutex();
                if (PropertyChanged != null) { PropertyChanged(value); }
            }
        }
        /// <summary>
        /// Copying the profile and adding the handler happen under the same mutex as the setter's
        /// swap. A concurrent set therefore either runs before the copy, or swaps afterwards and
        /// then notifies the new handler, so no update is missed; at worst an update is reported
        /// twice.
        /// </summary>
        public void SyncProperty(ref ITMProfile CurrentProperty, PropertiesChangedHandler PropertyHandler)
        {
            _SyncMutex.WaitOne();
            CurrentProperty = _ITMProfile.DeepCopy();
            PropertyChanged += PropertyHandler;
            _SyncMutex.ReleaseMutex();
        }

        /// <summary>
        /// Decodes the worker's device bitmask into the flags. Zero or a negative value leaves
        /// every flag false. Example: 9 (1 | 8) sets HasBaseItm and HasBentleyItm only.
        /// </summary>
        private void GetConnectedItm()
        {
            Int32 connected = _ITMWorker.ConnectedItmDevice();
            HasBaseItm = false;
            HasBmeItm = false;
            HasBentleyItm = false;
            HasGtswxItm = false;
            HasFormV3Itm = false;

            if (0 < connected)
            {
                HasBaseItm = ((connected & 1) != 0) ? true : false;
                HasBmeItm = ((connected & 2) != 0) ? true : false;
                HasBentleyItm = ((connected & 8) != 0) ? true : false;
                HasGtswxItm = ((connected & 16) != 0) ? true : false;
                HasFormV3Itm = ((connected & 32) != 0) ? true : false;
            }
        }

        #endregion Property

        #region Interfaces

        /// <summary>
        /// Per-frame entry point. It does nothing while the profile is disabled, so in that state
        /// Tick never sends a blanking or live command; the disabled screen is set once by
        /// PrivateSetPageOnEvent.
        /// </summary>
        public void Tick(Double deltaTime, Double AbsTime)
        {
            if (!_ITMProfile.IsEnabled)
                return;

            GetConnectedItm();
            SetFavouriteParams(); // ITM base might have rebooted internally and favourite pages are gone. set again when available

            Boolean clear = NeedClearScreen();
            // Logs only on a switch between blank and live, not on every tick.
            if (clear != _WasClear)
            {
                _WasClear = clear;
                var data = _ITMWorker.GetSubscribtionData();
                int paramCount = data?.ParamInfo?.Length ?? 0;
                LOGGER.Trace(LOG_LEVEL.ALWAYS,
                    $"ITM | {(clear ? "clear screen" : "live values")}" +
                    $" | game {_IsGameRunning}, telemetry {_IsTelemetryRunning}" +
                    $", IsInGame {(_TelemetryData != null && _TelemetryData.HasIsInGame ? _TelemetryData.IsInGame.ToString() : "n/a")}" +
                    $", subscribed {paramCount}");
            }
            // NeedClearScreen returns true whenever _TelemetryData is null, so on this branch the
            // telemetry is non-null for EvaluateCommand and the page methods that dereference it.
            if(!clear)
            {
                ITMParameterCommando cmd = EvaluateCommand(_TelemetryData);

                _ITMWorker.SetParameterCommand(cmd);

                // Page logic runs for the base unit first, then for at most one other wheel in the
                // order BME, Bentley, GTSWX, FormV3. Without a base unit the same order picks
                // exactly one wheel.
                if (HasBaseItm)
                {
                    TickBaseItm(deltaTime, AbsTime);
                    if(HasBmeItm)
                    {
                        TickBmeItm(deltaTime, AbsTime);
                    }
                    else if (HasBentleyItm)
                    {
                        TickBentleyItm(deltaTime, AbsTime);
                    }
                    else if(HasGtswxItm)
                    {
                        TickGtswxItm(deltaTime, AbsTime);
                    }
                    else if(HasFormV3Itm)
                    {
                        TickFormV3Itm(deltaTime, AbsTime);
                    }
                }
                else if (HasBmeItm)
                {
                    TickBmeItm(deltaTime, AbsTime);
                }
                else if (HasBentleyItm)
                {
                    TickBentleyItm(deltaTime, AbsTime);
                }
                else if (HasGtswxItm)
                {
                    TickGtswxItm(deltaTime, AbsTime);
                }
                else if (HasFormV3Itm)
                {
                    TickFormV3Itm(deltaTime, AbsTime);
                }
            }
            else
            {
                ITMParameterCommando cmd = GetClearScreenCommando();
                _ITMWorker.SetParameterCommand(cmd);
            }
        }

        /// <summary>
        /// Value-change pages go to the base unit only when no analysis page is chosen
        /// (PageAnalysisIDX below 1). The limit page is checked on its own and is skipped when it
        /// equals a value-change page that was sent. Example: with an analysis page set, ret 3 and
        /// retThreshold 3 send page 3, while ret 3 and retThreshold 5 send page 5.
        /// </summary>
        public void TickBaseItm(Double deltaTime, Double AbsTime)
        {
            Int32 ret = DetectPageChangeValue(_ITMProfile.BaseProfile, _TelemetryData);
            if (0 < ret && _ITMProfile.BaseProfile.PageAnalysisIDX < 1)
            {
                _ITMWorker.SetPage(1, ret, 1, true);
            }
            Int32 retThreshold = DetectPageChangeThreshold(_ITMProfile.BaseProfile, _TelemetryData);
            if (0 < retThreshold && (retThreshold != ret || 0 < _ITMProfile.BaseProfile.PageAnalysisIDX))
            {
                _ITMWorker.SetPage(1, retThreshold, 1, true);
            }
        }

        /// <summary>
        /// Same two-step scheme as the base unit but with no analysis-page condition. When both
        /// fire with different pages, the limit page is sent second.
        /// </summary>
        public void TickBmeItm(Double deltaTime, Double AbsTime)
        {
            Int32 ret = DetectPageChangeValue(_ITMProfile.BmeProfile, _TelemetryData);
            if (0 < ret)
            {
                _ITMWorker.SetPage(3, ret, 3, true);
            }
            Int32 retThreshold = DetectPageChangeThreshold(_ITMProfile.BmeProfile, _TelemetryData);
            if (0 < retThreshold && retThreshold != ret)
            {
                _ITMWorker.SetPage(3, retThreshold, 3, true);
            }
        }
        /// <summary>
        /// Uses the Bentley-specific detectors, whose results are indices from the Bentley page
        /// set.
        /// </summary>
        public void TickBentleyItm(Double deltaTime, Double AbsTime)
        {
            Int32 ret = DetectPageChangeValueBentley(_ITMProfile.BentleyProfile, _TelemetryData);
            if (0 < ret)
            {
                _ITMWorker.SetPage(4, ret, 4, true);
            }

            Int32 retThreshold = DetectPageChangeThresholdBentley(_ITMProfile.BentleyProfile, _TelemetryData);
            if (0 < retThreshold && retThreshold != ret)
            {
                _ITMWorker.SetPage(4, retThreshold, 4, true);
            }
        }
        /// <summary>
        /// Same detectors as the base unit and BME, but sent with the GTSWX first and third
        /// arguments (3 and 5). PrivateSetPageOnEvent uses the same pair to restore this wheel's
        /// page.
        /// </summary>
        public void TickGtswxItm(Double deltaTime, Double AbsTime)
        {
            Int32 ret = DetectPageChangeValue(_ITMProfile.GtswxProfile, _TelemetryData);
            if (0 < ret)
            {
                _ITMWorker.SetPage(3, ret, 5, true);
            }
            Int32 retThreshold = DetectPageChangeThreshold(_ITMProfile.GtswxProfile, _TelemetryData);
            if (0 < retThreshold && retThreshold != ret)
            {
                _ITMWorker.SetPage(3, retThreshold, 5, true);
            }
        }

        /// <summary>
        /// FormV3 pages use the pair 3 and 6, matching PrivateSetPageOnEvent.
        /// </summary>
        public void TickFormV3Itm(Double deltaTime, Double AbsTime)
        {
            Int32 ret = DetectPageChangeValue(_ITMProfile.FormV3Profile, _TelemetryData);
            if (0 < ret)
            {
                _ITMWorker.SetPage(3, ret, 6, true);
            }
            Int32 retThreshold = DetectPageChangeThreshold(_ITMProfile.FormV3Profile, _TelemetryData);
            if (0 < retThreshold && retThreshold != ret)
            {
                _ITMWorker.SetPage(3, retThreshold, 6, true);
            }
        }

        /// <summary>
        /// Sends every device's favourite page and display duration in one call, even for devices
        /// not connected. Only the base unit and BME also send an analysis page index.
        /// </summary>
        public void SetFavouriteParams()
        {
            _ITMWorker.SetFavPageParameter(_ITMProfile.IsEnabled,
                                            _ITMProfile.BaseProfile.PageFavIDX, _ITMProfile.BaseProfile.PageAnalysisIDX, _ITMProfile.BaseProfile.DisplayDurationInMs,
                                            _ITMProfile.BmeProfile.PageFavIDX, _ITMProfile.BmeProfile.PageAnalysisIDX, _ITMProfile.BmeProfile.DisplayDurationInMs,
                                            _ITMProfile.BentleyProfile.PageFavIDX, _ITMProfile.BentleyProfile.DisplayDurationInMs,
                                            _ITMProfile.GtswxProfile.PageFavIDX, _ITMProfile.GtswxProfile.DisplayDurationInMs,
                                            _ITMProfile.FormV3Profile.PageFavIDX,_ITMProfile.FormV3Profile.DisplayDurationInMs);
        }

        /// <summary>
        /// Builds one item per subscribed parameter, in subscription order. Without a subscription
        /// it returns an empty command. It must only be called with non-null telemetry, because
        /// GetParameterItem reads Data without a null check.
        /// </summary>
        public ITMParameterCommando EvaluateCommand(GTDataInfo Data)
        {
            ITMParameterCommando cmd = new ITMParameterCommando(true);

            ITM_SUBSCRIBED_DATA param = _ITMWorker.GetSubscribtionData();
            if (param == null)
            {
                return cmd;
            }

            for (int i = 0; i < param.ParamInfo.Length; i++)
            {
                ITMParameterItem item = GetParameterItem(param.ParamInfo[i].IdParam, Data);
                if (item != null)
                {
                    cmd.AddParamter(item);
                }
            }
            return cmd;
        }

        /// <summary>
        /// The screen is blanked when any of these holds: no game, no telemetry, no telemetry
        /// object, a game that reports it is not in a race, no wheel, or a disabled profile.
        /// IsInGame counts only when the game reports that flag at all.
        /// </summary>
        private Boolean NeedClearScreen()
        {
            Boolean clear = !_IsGameRunning;
            clear |= !_IsTelemetryRunning;
            if (_TelemetryData != null)
            {
                if (_TelemetryData.HasIsInGame)
                    clear |= !_TelemetryData.IsInGame;
            }
            else
                clear = true;
            clear |= !_IsWheelArrived;
            clear |= !_ITMProfile.IsEnabled;

            return clear;
        }

        /// <summary>
        /// Pushes a blanking command right away from events instead of waiting for the next tick.
        /// It does nothing for a disabled profile, so that profile's last screen stays untouched.
        /// </summary>
        public void CheckForClearScreen()
        {
            if (NeedClearScreen() && _ITMProfile.IsEnabled)
            {
                ITMParameterCommando cmd = GetClearScreenCommando();
                _ITMWorker.SetParameterCommand(cmd);
            }
        }

        /// <summary>
        /// Sends zero items only for IDs greater than NONE and at most RESERVED_1008, compared by
        /// enum value. Subscribed IDs outside that range get no item in the blanking command.
        /// </summary>
        private ITMParameterCommando GetClearScreenCommando()
        {
            ITMParameterCommando cmd = new ITMParameterCommando(true);

            ITM_SUBSCRIBED_DATA param = _ITMWorker.GetSubscribtionData();
            if (param == null)
            {
                return cmd;
            }

            for (int i = 0; i < param.ParamInfo.Length; i++)
            {
                if (param.ParamInfo[i].IdParam != FS_ITM_PARAM_ID.NONE && param.ParamInfo[i].IdParam <= FS_ITM_PARAM_ID.RESERVED_1008)
                {
                    ITMParameterItem item = GetEmptyParameter(param.ParamInfo[i].IdParam);
                    if (item != null)
                    {
                        cmd.AddParamter(item);
                    }
                }
            }
            return cmd;
        }

        /// <summary>
        /// Always returns a new zero-valued item. LAP, POSITION and FUEL carry the total-style unit
        /// slots their live items use, and every other ID uses DEFAULT in both unit slots.
        /// </summary>
        private ITMParameterItem GetEmptyParameter(FS_ITM_PARAM_ID ID)
        {
            ITMParameterItem res = null;

            if (FS_ITM_PARAM_ID.LAP == ID)
            {
                res = new ITMParameterItem(ID, 0, FS_ITM_PARAM_UNIT.DEFAULT, 0, FS_ITM_PARAM_UNIT.TOTAL_LAP);
            }
            else if (FS_ITM_PARAM_ID.POSITION == ID)
            {
                res = new ITMParameterItem(ID, 0, FS_ITM_PARAM_UNIT.TOTAL_POSITION, 0, FS_ITM_PARAM_UNIT.TOTAL_POSITION);
            }
            else if (FS_ITM_PARAM_ID.FUEL == ID)
            {
                res = new ITMParameterItem(ID, 0, FS_ITM_PARAM_UNIT.VOLUME_LITER, 0, FS_ITM_PARAM_UNIT.TOTAL_CLASS);
            }
            else
            {
                res = new ITMParameterItem(ID, 0, FS_ITM_PARAM_UNIT.DEFAULT, 0, FS_ITM_PARAM_UNIT.DEFAULT);
            }
            return res;
        }

        #endregion Interfaces

        #region Override

        /// <summary>
        /// Each handler runs the base call first, so the clear-screen check reads whatever state
        /// that call has just updated.
        /// </summary>
        public override void GameDetected()
        {
            base.GameDetected();
            CheckForClearScreen();
        }
        public override void GameRemoved()
        {
            base.GameRemoved();
            CheckForClearScreen();
        }
        /// <summary>
        /// Only the base call runs here; the next Tick sees the new data and switches from blank to
        /// live.
        /// </summary>
        public override void TelemetryDataReady(GTDataInfo pCGameTelemetry)
        {
            base.TelemetryDataReady(pCGameTelemetry);
        }
        public override void TelemetryDataStopped()
        {
            base.TelemetryDataStopped();
            CheckForClearScreen();
        }
        /// <summary>
        /// A newly attached wheel gets its favourite parameters and pages applied right away.
        /// </summary>
        public override void WheelArrived()
        {
            base.WheelArrived();
            PrivateSetPageOnEvent();
        }
        /// <summary>
        /// No display command is sent here; with the wheel gone, NeedClearScreen reports a blank
        /// screen from then on.
        /// </summary>
        public override void WheelRemoved()
        {
            base.WheelRemoved();
        }
        #endregion Override

        #region IPageOnEvent

        /// <summary>
        /// Receives a notification after the profile has been fully stored (values committed).
        /// </summary>
        public void PocessProfileLoaded()
        {
            // The profile is already stored when this runs, so suppression skips only the page
            // commands.
            if (SuppressPageApply)
            {
                LOGGER.Trace(LOG_LEVEL.ITM, "ITM profile stored without applying pages");
                return;
            }
            PrivateSetPageOnEvent();
        }

        /// <summary>
        /// Re-reads the connected devices and favourite parameters, then either restores the normal
        /// pages or sets a fixed final screen, depending on IsEnabled. It blocks the calling thread
        /// for 200 ms after each analysis-page command.
        /// </summary>
        private void PrivateSetPageOnEvent()
        {
            GetConnectedItm();
            SetFavouriteParams();
            if (_ITMProfile.IsEnabled)
            {
                // The base page (1, 1) is restored even when no base unit is connected. The extra
                // wheels follow in the same order and with the same argument pairs that Tick uses.
                _ITMWorker.SetPageRestore(1, 1);
                if (0 < _ITMProfile.BaseProfile.PageAnalysisIDX)
                {
                    Int32 analysisPgIndex = _ITMProfile.BaseProfile.PageAnalysisIDX > 0 ? _ITMProfile.BaseProfile.PageAnalysisIDX : (Int32)ITM_PAGE_ANALYSE_IDX.ACCELERATION;
                    _ITMWorker.SetAnalysisPage(analysisPgIndex);
                    System.Threading.Thread.Sleep(200);
                }

                if (HasBmeItm)
                {
                    _ITMWorker.SetPageRestore(3, 3);
                }
                else if (HasBentleyItm)
                {
                    _ITMWorker.SetPageRestore(4, 4);
                }
                else if (HasGtswxItm)
                {
                    _ITMWorker.SetPageRestore(3, 5);
                }
                else if (HasFormV3Itm)
                {
                    _ITMWorker.SetPageRestore(3, 6);
                }
            }
            else
            {
                // if disabled we keep the current "analysis page" untouched and send the last screen period for all ITMs 
                // afterwards no periodic updates should be sent to the device.

                _ITMWorker.SetAnalysisPage(_ITMProfile.BaseProfile.PageAnalysisIDX); // keep selection for after global disable
                // Same 200 ms pause after the analysis-page command as on the enabled path, before
                // the wheel page is set.
                System.Threading.Thread.Sleep(200);

                // Each connected wheel gets a fixed page. BME, GTSWX and FormV3 share the CO2
                // index from the BME page set, and Bentley uses INFORMATION.
                if (HasBmeItm)
                {
                    _ITMWorker.SetPage(3, (Int32)ITM_BME_PAGE_IDX.CO2, 3, true);
                }
                else if (HasBentleyItm)
                {
                    _ITMWorker.SetPage(4, (Int32)ITM_BENTLEY_PAGE_IDX.INFORMATION, 4, true);
                }
                else if (HasGtswxItm)
                {
                    _ITMWorker.SetPage(3, (Int32)ITM_BME_PAGE_IDX.CO2, 5, true);
                }
                else if (HasFormV3Itm)
                {
                    _ITMWorker.SetPage(3, (Int32)ITM_BME_PAGE_IDX.CO2, 6, true);
                }
            }
        }

        #endregion IPageOnEvent

        /// <summary>
        /// Any speed unit other than miles_h maps to km/h. Volume other than Liter maps to gallons,
        /// and temperature other than Celcius maps to Fahrenheit. The percentage unit is never
        /// changed here.
        /// </summary>
        public void UpdateUnits(SPEED_UNIT SpeedUnit, VOLUME_UNIT VolumeUnit, TEMPERATURE_UNIT TemperatureUnit)
        {
            _UnitSpeed = (SpeedUnit == SPEED_UNIT.miles_h) ? FS_ITM_PARAM_UNIT.SPEED_MILES : FS_ITM_PARAM_UNIT.SPEED_KPH;
            _UnitVolume = (VolumeUnit == VOLUME_UNIT.LITER) ? FS_ITM_PARAM_UNIT.VOLUME_LITER : FS_ITM_PARAM_UNIT.VOLUME_GAL;
            _UnitTemperature = (TemperatureUnit == TEMPERATURE_UNIT.Celcius) ? FS_ITM_PARAM_UNIT.TEMP_C : FS_ITM_PARAM_UNIT.TEMP_F;
        }


        /// <summary>
        /// Maps one subscribed ID to an item built from telemetry. Data missing behind a Has flag,
        /// a value out of range, or an ID with no branch falls through to GetEmptyParameter, so
        /// every ID still yields a zero item. Data must not be null.
        /// </summary>
        public ITMParameterItem GetParameterItem(FS_ITM_PARAM_ID ID, GTDataInfo Data)
        {
            // The stored device units are turned back into converter units on every call, so an
            // UpdateUnits call takes effect from the next item built.
            SPEED_UNIT UnitSpeed = (_UnitSpeed == FS_ITM_PARAM_UNIT.SPEED_KPH) ? SPEED_UNIT.km_h : SPEED_UNIT.miles_h;
            VOLUME_UNIT UnitVolume = (_UnitVolume == FS_ITM_PARAM_UNIT.VOLUME_LITER) ? VOLUME_UNIT.LITER : VOLUME_UNIT.GALLONS;
            TEMPERATURE_UNIT UnitTemperature = (_UnitTemperature == FS_ITM_PARAM_UNIT.TEMP_C) ? TEMPERATURE_UNIT.Celcius : TEMPERATURE_UNIT.Fahrenheit;

            FS_ITM_PARAM_UNIT Unit = FS_ITM_PARAM_UNIT.DEFAULT;
            Int32 parMax01 = 0;

            if (ID == FS_ITM_PARAM_ID.GEAR)
            {
                // Gears from -1 upward are sent as they are; anything lower gives the zero item.
                if (Data.HasiGear && -1 <= Data.iGear)
                {
                    return new ITMParameterItem(ID, Data.iGear,
                                                FS_ITM_PARAM_UNIT.DEFAULT, 0, FS_ITM_PARAM_UNIT.DEFAULT);
                }
            }
            else if (ID == FS_ITM_PARAM_ID.SPEED)
            {
                if (Data.HasSpeedInKMH && 0 <= Data.SpeedInKMH)
                {
                    // The converted speed is cut to an integer, not rounded, so 99.9 km/h is sent
                    // as 99.
                    Int32 res = (Int32)SpeedUnitConverter.ValueFromKmh(Data.SpeedInKMH, UnitSpeed);
                    return new ITMParameterItem(ID, res,
                                                _UnitSpeed, 0, FS_ITM_PARAM_UNIT.DEFAULT);
                }
            }
            else if (ID == FS_ITM_PARAM_ID.RPM)
            {
                if (Data.HasRPM && 0 <= Data.RPM)
                {
                    return new ITMParameterItem(ID, Data.RPM,
                                                FS_ITM_PARAM_UNIT.DEFAULT, 0, FS_ITM_PARAM_UNIT.DEFAULT);
                }
            }
            else if (ID == FS_ITM_PARAM_ID.RPM_MAX)
            {
                if (Data.HasMaxRPM && 0 <= Data.MaxRPM)
                {
                    return new ITMParameterItem(ID, Data.MaxRPM,
                                                FS_ITM_PARAM_UNIT.DEFAULT, 0, FS_ITM_PARAM_UNIT.DEFAULT);
                }
            }
            else if (ID == FS_ITM_PARAM_ID.LAP)
            {
                if (Data.HasLapNumber && 0 <= Data.LapNumber)
                {
                    // The lap total is attached only when the game reports it; otherwise the max
                    // stays 0, while the unit slot is TOTAL_LAP either way.
                    if (Data.HasLapTotal && 0 <= Data.LapTotal)
                    {
                        parMax01 = Data.LapTotal;
                    }
                    return new ITMParameterItem(ID, Data.LapNumber,
                                                Unit, parMax01, FS_ITM_PARAM_UNIT.TOTAL_LAP);
                }
            }
            else if (ID == FS_ITM_PARAM_ID.POSITION)
            {
                if (Data.HasPosition && 0 <= Data.Position)
                {
                    // Without a car count, the position is sent with unit DEFAULT and max 0
                    // instead of TOTAL_POSITION.
                    if (Data.HasCountCar && 0 <= Data.CountCar)
                    {
                        Unit = FS_ITM_PARAM_UNIT.TOTAL_POSITION;
                        parMax01 = Data.CountCar;
                    }
                    return new ITMParameterItem(ID, Data.Position,
                                                Unit, parMax01, FS_ITM_PARAM_UNIT.DEFAULT);
                }
            }
            else if(ID == FS_ITM_PARAM_ID.LAP_TIME)
            {
                if(Data.HasTimeLapCurrent)
                {
                    // Negative lap times are clamped to 0.
                    Single val = Math.Max(Data.TimeLapCurrent, 0.0f);
                    return new ITMParameterItem(ID, val, Unit, 0, FS_ITM_PARAM_UNIT.DEFAULT);
                }
            }
            else if (ID == FS_ITM_PARAM_ID.LAST_LAP_TIME)
            {
                if (Data.HasTimeLapLast)
                {
                    Single val = Math.Max(Data.TimeLapLast, 0.0f);
                    return new ITMParameterItem(ID, val, Unit, 0, FS_ITM_PARAM_UNIT.DEFAULT);
                }
            }
            else if (ID == FS_ITM_PARAM_ID.FUEL)
            {
                // The tank size comes from the float maximum first, and from the integer maximum
                // only when the float one is missing or truncates to 0. Example: a float max of 0,
                // or none, with an integer max of 60 L gives max 60 and TOTAL_CLASS. With no
                // usable maximum, the item uses DEFAULT and max 0.
                if (Data.HasFuelInLiters_F)
                {
                    if (Data.HasFuelMaxInLiters_F)
                    {
                        parMax01 = (Int32)VolumeUnitConverter.ValueFromLiter(Data.FuelMaxInLiters_F, UnitVolume);
                    }
                    if (0 == parMax01 && Data.HasFuelMaxInLiters_I)
                    {
                        parMax01 = (Int32)VolumeUnitConverter.ValueFromLiter(Data.FuelMaxInLiters_I, UnitVolume);
                    }

                    Single fuel = VolumeUnitConverter.ValueFromLiter(Data.FuelInLiters_F, UnitVolume);
                    if (0 != parMax01)
                    {
                        return new ITMParameterItem(ID, fuel,
                                                    _UnitVolume, parMax01, FS_ITM_PARAM_UNIT.TOTAL_CLASS);
                    }
                    else
                    {
                        return new ITMParameterItem(ID, fuel,
                                                    _UnitVolume, 0, FS_ITM_PARAM_UNIT.DEFAULT);
                    }
                }
                else if (Data.HasFuelInPercentage_F)
                { 
                    parMax01 = 100;

                    Single fuel = Data.FuelInPercentage_F;
                    return new ITMParameterItem(ID, fuel,
                                                _UnitPercentage, parMax01, FS_ITM_PARAM_UNIT.TOTAL_CLASS);
                }
            }
            else if (ID == FS_ITM_PARAM_ID.ERS_LEVEL)
            {
                if (Data.HasErsPowerLevel)
                {
                    return new ITMParameterItem(ID, Data.ErsPowerLevel,
                                                FS_ITM_PARAM_UNIT.DEFAULT, 0, FS_ITM_PARAM_UNIT.DEFAULT);
                }
            }
            else if (ID == FS_ITM_PARAM_ID.DRS_ZONE)
            {
                if (Data.HasIsDrsAllowed)
                {
                    // Booleans are sent as 1 or 0.
                    return new ITMParameterItem(ID, Data.IsDrsAllowed ? 1 : 0,
                                                FS_ITM_PARAM_UNIT.DEFAULT, 0, FS_ITM_PARAM_UNIT.DEFAULT);
                }
            }
            else if (ID == FS_ITM_PARAM_ID.DRS_ACTIVE)
            {
                if (Data.HasIsDrsActive)
                {
                    return new ITMParameterItem(ID, Data.IsDrsActive ? 1 : 0,
                                                FS_ITM_PARAM_UNIT.DEFAULT, 0, FS_ITM_PARAM_UNIT.DEFAULT);
                }
            }
            else if (ID == FS_ITM_PARAM_ID.DELTA_OWN_BEST)
            {
                if (Data.HasDeltaLapTime)
                {
                    return new ITMParameterItem(ID, Data.DeltaLapTime,
                                                FS_ITM_PARAM_UNIT.DEFAULT, 0, FS_ITM_PARAM_UNIT.DEFAULT);
                }
            }
            else if (ID == FS_ITM_PARAM_ID.OIL_TEMP)
            {
                // Oil temperatures below 0 °C give the zero item. The tyre temperatures below have
                // no range check.
                if (Data.HasOilTemperatureInCelsius && 0 <=  Data.OilTemperatureInCelsius)
                {
                    Int32 res = (Int32)TemperatureUnitConverter.ValueFromClecius(Data.OilTemperatureInCelsius, UnitTemperature);
                    return new ITMParameterItem(ID, res,
                                                _UnitTemperature, 0, FS_ITM_PARAM_UNIT.DEFAULT);
                }
            }
            else if (ID == FS_ITM_PARAM_ID.TC_SETTING)
            {
                if (Data.HasTcValue)
                {
                    // Negative TC and ABS settings are clamped to 0.
                    Int32 res = Data.TcValue > 0 ? Data.TcValue : 0;
                    return new ITMParameterItem(ID, res,
                                                FS_ITM_PARAM_UNIT.DEFAULT, 0, FS_ITM_PARAM_UNIT.DEFAULT);
                }
            }
            else if (ID == FS_ITM_PARAM_ID.ABS_SETTING)
            {
                if (Data.HasAbsValue)
                {
                    Int32 res = Data.AbsValue > 0 ? Data.AbsValue : 0;
                    return new ITMParameterItem(ID, res,
                                                FS_ITM_PARAM_UNIT.DEFAULT, 0, FS_ITM_PARAM_UNIT.DEFAULT);
                }
            }
            else if (ID == FS_ITM_PARAM_ID.ENGINE_MAPPING)
            {
                if (Data.HasEngineMap)
                {
                    return new ITMParameterItem(ID, Data.EngineMap,
                                                FS_ITM_PARAM_UNIT.DEFAULT, 0, FS_ITM_PARAM_UNIT.DEFAULT);
                }
            }
            else if (ID == FS_ITM_PARAM_ID.BRAKE_BIAS)
            {
                // The sign is checked on BrakeBias, but the value is rebuilt as whole plus decimal
                // / 10. dig2 is whatever the float keeps beyond the first decimal digit. If it is
                // positive, 0.01 is added. Example: whole 56 and decimal 5 give exactly 56.5, so
                // dig2 is 0 and 56.5 is sent.
                if (Data.HasBrakeBias && 0 <= Data.BrakeBias)
                {
                    Int32 whole = Data.BrakeBiasWhole;
                    Int32 decimalPart = Data.BrakeBiasDecimal;
                    Single value = (Single)whole + ((Single)decimalPart / 10.0f);
                    Single dig2 = ((value - (Int32)value) * 10.0f) - (Int32)((value - (Int32)value) * 10.0f);
                    if (0.0f < dig2)
                    {
                        value += 0.01f;
                    }
                    return new ITMParameterItem(ID, value,
                                                FS_ITM_PARAM_UNIT.DEFAULT, 0, FS_ITM_PARAM_UNIT.DEFAULT);
                }
            }
            else if (ID == FS_ITM_PARAM_ID.LAST_LAP_TIME)
            {
                if (Data.HasTimeLapLast)
                {
                    Single val = Math.Max(Data.TimeLapLast, 0.0f);
                    return new ITMParameterItem(ID, val, FS_ITM_PARAM_UNIT.DEFAULT, 0, FS_ITM_PARAM_UNIT.DEFAULT);
                }
            }
            else if (ID == FS_ITM_PARAM_ID.BEST_LAP_TIME)
            {
                if (Data.HasTimeLapBest)
                {
                    Single val = Math.Max(Data.TimeLapBest, 0.0f);
                    return new ITMParameterItem(ID, val, FS_ITM_PARAM_UNIT.DEFAULT, 0, FS_ITM_PARAM_UNIT.DEFAULT);
                }
            }
            else if (ID == FS_ITM_PARAM_ID.CAR_AHEAD)
            {
                if (Data.HasTimeCarAhead)
                {
                    return new ITMParameterItem(ID, Data.TimeCarAhead, FS_ITM_PARAM_UNIT.DEFAULT, 0, FS_ITM_PARAM_UNIT.DEFAULT);
                }
            }
            else if (ID == FS_ITM_PARAM_ID.CAR_BEHIND)
            {
                if (Data.HasTimeCarBehind)
                {
                    return new ITMParameterItem(ID, Data.TimeCarBehind, FS_ITM_PARAM_UNIT.DEFAULT, 0, FS_ITM_PARAM_UNIT.DEFAULT);
                }
            }
            else if (ID == FS_ITM_PARAM_ID.TYRE_FL_C_TEMP)
            {
                if (Data.HasTyreTemperatureFrontLeftInCelsius)
                {
                    Int32 res = (Int32)TemperatureUnitConverter.ValueFromClecius(Data.TyreTemperatureFrontLeftInCelsius, UnitTemperature);
                    return new ITMParameterItem(ID, res,
                                                _UnitTemperature, 0, FS_ITM_PARAM_UNIT.DEFAULT);
                }
            }
            else if (ID == FS_ITM_PARAM_ID.TYRE_FR_C_TEMP)
            {
                if (Data.HasTyreTemperatureFrontRightInCelsius)
                {
                    Int32 res = (Int32)TemperatureUnitConverter.ValueFromClecius(Data.TyreTemperatureFrontRightInCelsius, UnitTemperature);
                    return new ITMParameterItem(ID, res,
                                                _UnitTemperature, 0, FS_ITM_PARAM_UNIT.DEFAULT);
                }
            }
            else if (ID == FS_ITM_PARAM_ID.TYRE_RL_C_TEMP)
            {
                if (Data.HasTyreTemperatureRearLeftInCelsius)
                {
                    Int32 res = (Int32)TemperatureUnitConverter.ValueFromClecius(Data.TyreTemperatureRearLeftInCelsius, UnitTemperature);
                    return new ITMParameterItem(ID, res,
                                                _UnitTemperature, 0, FS_ITM_PARAM_UNIT.DEFAULT);
                }
            }
            else if (ID == FS_ITM_PARAM_ID.TYRE_RR_C_TEMP)
            {
                if (Data.HasTyreTemperatureRearRightInCelsius)
                {
                    Int32 res = (Int32)TemperatureUnitConverter.ValueFromClecius(Data.TyreTemperatureRearRightInCelsius, UnitTemperature);
                    return new ITMParameterItem(ID, res,
                                                _UnitTemperature, 0, FS_ITM_PARAM_UNIT.DEFAULT);
                }
            }

            return GetEmptyParameter(ID);
        }

        #region Page change

        /// <summary>
        /// Later checks overwrite earlier ones, so the priority is best lap (4), then setting
        /// changes (3), then DRS (2), then lap or position (1). Example: a lap change and a TC
        /// change in the same tick give 3. 0 means no change.
        /// </summary>
        private Int32 DetectPageChangeValue(ITMBaseProfile profile, GTDataInfo gtData)
        {
            Int32 ret = 0;

            if ((profile.ShowLapChange && gtData.HasLapNumberChanged) ||
                (profile.ShowPositionChange && gtData.HasPositionChanged))
            {
                ret = 1;
            }

            if ((profile.ShowDRSZoneChange && gtData.HasIsDrsAllowedChanged) ||
                (profile.ShowDRSActive && gtData.HasIsDrsActiveChanged))
            {
                ret = 2;
            }

            if ((profile.ShowTCSettingChange && gtData.HasTCValueChanged) ||
                (profile.ShowABSSettingChange && gtData.HasAbsValueChanged) ||
                (profile.ShowEngineMappingChange && gtData.HasEngineMapChanged) ||
                (profile.ShowBrakeBiasChange && gtData.HasBrakeBiasChanged))
            {
                ret = 3;
            }

            if (profile.ShowBestLapTimeChange && gtData.HasTimeLapBestChanged)
            {
                ret = 4;
            }

            return ret;
        }

        /// <summary>
        /// Uses the Bentley page set and ignores DRS, TC, ABS and engine-map changes. Priority is
        /// best lap (ANALYTICS), then brake bias (ENGINEERING), then lap or position (MAIN).
        /// </summary>
        private Int32 DetectPageChangeValueBentley(ITMBaseProfile profile, GTDataInfo gtData)
        {
            Int32 ret = 0;

            if ((profile.ShowLapChange && gtData.HasLapNumberChanged) ||
                (profile.ShowPositionChange && gtData.HasPositionChanged))
            {
                ret = (Int32)ITM_BENTLEY_PAGE_IDX.MAIN;
            }

            if (profile.ShowBrakeBiasChange && gtData.HasBrakeBiasChanged)
            {
                ret = (Int32)ITM_BENTLEY_PAGE_IDX.ENGINEERING;
            }

            if (profile.ShowBestLapTimeChange && gtData.HasTimeLapBestChanged)
            {
                ret = (Int32)ITM_BENTLEY_PAGE_IDX.ANALYTICS;
            }

            return ret;
        }

        /// <summary>
        /// Every check needs the value's Changed flag as well, so a value that stays past its limit
        /// triggers only on ticks where it changed. Fuel is compared in litres and oil and tyres in
        /// Celsius, whatever the display units. Later checks win: fuel or ERS low gives 2, oil high
        /// gives 3, any tyre out of range gives 5. Example: fuel below its limit plus a front-left
        /// tyre above its upper limit gives 5.
        /// </summary>
        private Int32 DetectPageChangeThreshold(ITMBaseProfile profile, GTDataInfo gtData)
        {
            TEMPERATURE_UNIT unit = TEMPERATURE_UNIT.Celcius;
            Int32 ret = 0;

            if (profile.ShowLimitFuel &&
                gtData.HasFuelInLitersChanged_F &&
                gtData.FuelInLiters_F < profile.ShowFuelThresholdInL)
            {
                ret = 2;
            }

            if (profile.ShowLimitERS &&
                gtData.HasErsPowerLevelChanged && 
                gtData.ErsPowerLevel < profile.ShowLimitERSPercentage)
            {
                ret = 2;
            }

            if (profile.ShowLimitUpperOilTemp &&
                gtData.HasOilTemperatureInCelsiusChanged &&
                gtData.OilTemperatureInCelsius > TemperatureUnitConverter.ValueFromClecius(profile.ShowLimitUpperOilThreshold, unit))
            {
                ret = 3;
            }

            if (profile.ShowLimitUpperFLTireTemp &&
                gtData.HasTyreTemperatureFrontLeftInCelsiusChanged &&
                gtData.TyreTemperatureFrontLeftInCelsius > profile.ShowLimitUpperFLTireTempThreshold)
            {
                ret = 5;
            }

            if (profile.ShowLimitUpperFRTireTemp &&
                gtData.HasTyreTemperatureFrontRightInCelsiusChanged &&
                gtData.TyreTemperatureFrontRightInCelsius > profile.ShowLimitUpperFRTireTempThreshold)
            {
                ret = 5;
            }

            if (profile.ShowLimitUpperRLTireTemp &&
                gtData.HasTyreTemperatureRearLeftInCelsiusChanged &&
                gtData.TyreTemperatureRearLeftInCelsius > profile.ShowLimitUpperRLTireTempThreshold)
            {
                ret = 5;
            }

            if (profile.ShowLimitUpperRRTireTemp &&
                gtData.HasTyreTemperatureRearRightInCelsiusChanged &&
                gtData.TyreTemperatureRearRightInCelsius > profile.ShowLimitUpperRRTireTempThreshold)
            {
                ret = 5;
            }

            if (profile.ShowLimitLowerFLTireTemp &&
                gtData.HasTyreTemperatureFrontLeftInCelsiusChanged &&
                gtData.TyreTemperatureFrontLeftInCelsius < profile.ShowLimitLowerFLTireTempThreshold)
            {
                ret = 5;
            }

            if (profile.ShowLimitLowerFRTireTemp &&
                gtData.HasTyreTemperatureFrontRightInCelsiusChanged &&
                gtData.TyreTemperatureFrontRightInCelsius < profile.ShowLimitLowerFRTireTempThreshold)
            {
                ret = 5;
            }

            if (profile.ShowLimitLowerRLTireTemp &&
                gtData.HasTyreTemperatureRearLeftInCelsiusChanged &&
                gtData.TyreTemperatureRearLeftInCelsius < profile.ShowLimitLowerRLTireTempThreshold)
            {
                ret = 5;
            }

            if (profile.ShowLimitLowerRRTireTemp &&
                gtData.HasTyreTemperatureRearRightInCelsiusChanged &&
                gtData.TyreTemperatureRearRightInCelsius < profile.ShowLimitLowerRRTireTempThreshold)
            {
                ret = 5;
            }

            return ret;
        }

        /// <summary>
        /// Same Changed-flag rule as DetectPageChangeThreshold but with no oil check. Fuel or ERS
        /// low gives 2, and any tyre outside its limits overrides that with 4.
        /// </summary>
        private Int32 DetectPageChangeThresholdBentley(ITMBaseProfile profile, GTDataInfo gtData)
        {
            Int32 ret = 0;

            if (profile.ShowLimitFuel &&
                gtData.HasFuelInLitersChanged_F &&
                gtData.FuelInLiters_F < profile.ShowFuelThresholdInL)
            {
                ret = 2;
            }

            if (profile.ShowLimitERS &&
                gtData.HasErsPowerLevelChanged &&
                gtData.ErsPowerLevel < profile.ShowLimitERSPercentage)
            {
                ret = 2;
            }

            if (profile.ShowLimitUpperFLTireTemp &&
                gtData.HasTyreTemperatureFrontLeftInCelsiusChanged &&
                gtData.TyreTemperatureFrontLeftInCelsius > profile.ShowLimitUpperFLTireTempThreshold)
            {
                ret = 4;
            }

            if (profile.ShowLimitUpperFRTireTemp &&
                gtData.HasTyreTemperatureFrontRightInCelsiusChanged &&
                gtData.TyreTemperatureFrontRightInCelsius > profile.ShowLimitUpperFRTireTempThreshold)
            {
                ret = 4;
            }

            if (profile.ShowLimitUpperRLTireTemp &&
                gtData.HasTyreTemperatureRearLeftInCelsiusChanged &&
                gtData.TyreTemperatureRearLeftInCelsius > profile.ShowLimitUpperRLTireTempThreshold)
            {
                ret = 4;
            }

            if (profile.ShowLimitUpperRRTireTemp &&
                gtData.HasTyreTemperatureRearRightInCelsiusChanged &&
                gtData.TyreTemperatureRearRightInCelsius > profile.ShowLimitUpperRRTireTempThreshold)
            {
                ret = 4;
            }

            if (profile.ShowLimitLowerFLTireTemp &&
                gtData.HasTyreTemperatureFrontLeftInCelsiusChanged &&
                gtData.TyreTemperatureFrontLeftInCelsius < profile.ShowLimitLowerFLTireTempThreshold)
            {
                ret = 4;
            }

            if (profile.ShowLimitLowerFRTireTemp &&
                gtData.HasTyreTemperatureFrontRightInCelsiusChanged &&
                gtData.TyreTemperatureFrontRightInCelsius < profile.ShowLimitLowerFRTireTempThreshold)
            {
                ret = 4;
            }

            if (profile.ShowLimitLowerRLTireTemp &&
                gtData.HasTyreTemperatureRearLeftInCelsiusChanged &&
                gtData.TyreTemperatureRearLeftInCelsius < profile.ShowLimitLowerRLTireTempThreshold)
            {
                ret = 4;
            }

            if (profile.ShowLimitLowerRRTireTemp &&
                gtData.HasTyreTemperatureRearRightInCelsiusChanged &&
                gtData.TyreTemperatureRearRightInCelsius < profile.ShowLimitLowerRRTireTempThreshold)
            {
                ret = 4;
            }

            return ret;
        }

        #endregion Page change
    }
}
