/*
 * Keeps a button-LED profile, held by a profile handler, and a keyed container of UI binding
 * values in step both ways, and turns the stored profile into colour commands for the worker that
 * drives the wheel. Profile changes arrive through PropertyChangedHandler and are written into the
 * container. Container edits raise PropertyChanged, are converted back into a profile and stored
 * through SetPropertys, while _ViewUpdateDepth stops the first direction from triggering the
 * second. Wheel and game events set the flags that gate the colour-sending handlers, and
 * ResetColors and m_Copied make those handlers return early while defaults are applied and once
 * after a copy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GameControlService.Features.Feature_RevLed;
using GameControlService.Features.GameTelemetry;

namespace GameControlService.Features.Feature_ButtonLed
{
    /// <summary>
    /// Instances hold no colour data of their own. Within this class every read of the button-LED
    /// profile goes through _ProfileHandler.FeaturePropertyGet and every write goes through
    /// SetPropertys. The handler's copy is therefore the one the wheel commands are built from, and
    /// the binding container is the UI-side mirror that is filled from it and read back into it.
    /// </summary>
    public class PCViewModelButtonLed
    {
        /// <summary>
        /// Shared tab instance. Its rim capability flags are written in EventWheelArrived and read
        /// by PrivateLedBacklightButtonsRGBDefault to pick a default table, and its game flags are
        /// written by the game events. The binding-value containers are not reached through this
        /// field but through the PCUiUserControlTabLed type itself.
        /// </summary>
        PCUiUserControlTabLed m_PCUiUserControlTabLed = PCUiUserControlTabLed.Instance;

        private bool m_IsRevLedSteeringWheel = true;

        /// <summary>
        /// True while a game is detected. Uninitialize resends the constant colours only when this
        /// is set, and EventGameRemoved clears it only after calling Uninitialize, so the resend on
        /// game removal still happens.
        /// </summary>
        private bool m_IsGameDetected = false;
        /// <summary>
        /// Gate for every handler that takes a boxed button number. It is set only in
        /// EventWheelArrived, after a wheel with a non-zero LedButtonInterface is seen, and cleared
        /// in EventWheelRemoved before anything else runs there.
        /// </summary>
        private bool m_IsWheelArrived = false;

        /// <summary>
        /// Set to true when EventWheelArrived receives a null wheel, before that method returns
        /// without touching any other state.
        /// </summary>
        bool m_SkipTelemetry = false; //Used to prevent null reference if wheel not initialized at boot time

        private int[] m_ColorArray = { GameControlDll.FS_LED_COLOR.OFF,
                                       GameControlDll.FS_LED_COLOR.RED,
                                       GameControlDll.FS_LED_COLOR.GREEN,
                                       GameControlDll.FS_LED_COLOR.BLUE,
                                       GameControlDll.FS_LED_COLOR.YELLOW,
                                       GameControlDll.FS_LED_COLOR.CYAN,
                                       GameControlDll.FS_LED_COLOR.MAGENTA,
                                       GameControlDll.FS_LED_COLOR.WHITE};

        /// <summary>
        /// Receives every colour command. PrivateDataSet and PrivateDataSetNormal pass it a
        /// FeatureCommandButtonLed wrapping the constant colours, while the telemetry and RPM
        /// handlers pass it the colour array they built directly.
        /// </summary>
        FeatureWorkerButtonLed _ButtonLedWorker;

        /// <summary>
        /// True only while PrivateLedBacklightButtonsRGBDefault runs. Every handler that takes a
        /// boxed button number checks it and returns without sending, so none of them drives the
        /// wheel while the defaults are being rewritten into the view and the profile.
        /// </summary>
        bool ResetColors = false;
        /// <summary>
        /// One-shot suppression flag. A brightness or RPM copy sets it; the next call of a RevLed
        /// or telemetry handler finds it set, clears it and returns without sending. The call after
        /// that sends normally. The constant-colour handler does not look at it.
        /// </summary>
        bool m_Copied = false;
        /// <summary>
        /// Source and sink of the button-LED profile. FeaturePropertyGet returns an aggregation
        /// whose HasButtonLed must be checked before ButtonLedProfileCopyGet is used, which is why
        /// nearly every method here starts with that test.
        /// </summary>
        IVelvalioProfileHandler _ProfileHandler;

        /// <summary>
        /// Nesting depth of UpdateViewFromSettings. While it is above zero, change notifications
        /// from the binding container come from a profile being pushed into the view rather than
        /// from a UI edit, and OnPropertyChangedViewModel does not feed them back into the profile.
        /// </summary>
        private int _ViewUpdateDepth;

        /// <summary>
        /// Both subscriptions are made here, so they exist before any profile change or UI edit can
        /// arrive. The UI subscription covers only the binding values present in the container at
        /// this moment; entries added to it later raise no events into this instance.
        /// </summary>
        public PCViewModelButtonLed(IVelvalioProfileHandler profileHandler, FeatureWorkerButtonLed featureWorkerButtonLed)
        {
            _ProfileHandler = profileHandler;

            _ButtonLedWorker = featureWorkerButtonLed;

            // Profile-handler notifications arrive in PropertyChangedHandler, which mirrors the
            // stored profile into the binding container.
            _ProfileHandler.RegisterPropertyChanged(this.PropertyChangedHandler);

            RegisterForUIChanges();
        }

        /// <summary>
        /// Called by the profile handler for changes to any feature. Aggregations without
        /// button-LED data are ignored, so changes to other features leave the button view
        /// untouched.
        /// </summary>
        public void PropertyChangedHandler(FeaturePropertyAggregation Propertys)
        {
            if (Propertys.HasButtonLed)
            {
                UpdateViewFromSettings(Propertys.ButtonLedProfileCopyGet);
            }
        }

        /// <summary>
        /// Runs for any single binding value change. The whole container is converted into a
        /// profile, not just the changed field, and the result is stored. Any exception from
        /// reading, converting or storing is swallowed, which leaves the stored profile as it was.
        /// </summary>
        private void OnPropertyChangedViewModel(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Depth 0 means the change came from the UI. During UpdateViewFromSettings the
                // depth is 1 or more and the write-back is skipped; otherwise storing the profile
                // could notify PropertyChangedHandler, which would push it into the view again and
                // start another round.
                if (ShouldFeedViewModelBackIntoProfile(_ViewUpdateDepth))
                {
                    // Starts from the stored profile, which the converter then fills from the
                    // binding container through the ref parameter before it is stored.
                    FPButtonLedProfile buttonLedProfile = _ProfileHandler.FeaturePropertyGet().ButtonLedProfileCopyGet;
                    PCViewModelButtonLedConverter.GetButtonLedProfileFromContainer(PCUiUserControlTabLed.ItemSettingsBacklightButtons, ref buttonLedProfile);
                    SetPropertys(buttonLedProfile);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Attaches OnPropertyChangedViewModel to the PropertyChanged event of every binding value.
        /// It is called once from the constructor; a second call would attach the handler a second
        /// time, and each UI edit would then be converted and stored twice.
        /// </summary>
        private void RegisterForUIChanges()
        {
            foreach (KeyValuePair<string, ControlBindingValue> item in PCUiUserControlTabLed.ItemSettingsBacklightButtons)
            {
                item.Value.PropertyChanged += OnPropertyChangedViewModel;
            }
        }

        /// <summary>
        /// Wraps the profile in an aggregation whose seven constructor arguments are all null and
        /// whose only filled slot is the button-LED profile, then hands it to the profile handler.
        /// Every profile change made in this class is stored through here.
        /// </summary>
        public void SetPropertys(FPButtonLedProfile Profile)
        {
            FeaturePropertyAggregation propertys = new FeaturePropertyAggregation(null, null, null, null, null, null, null);
            propertys.ButtonLedProfileCopySet = Profile;
            _ProfileHandler.FeaturePropertySet(propertys);
        }

        /// <summary>
        /// Replaces the stored profile with one built from twelve default FPButtonLed entries in
        /// the variant-one layout. Nothing is sent to the worker here; the wheel only changes when
        /// a later handler sends colours.
        /// </summary>
        public void Reset()
        {
            FPButtonLedProfileVariant1 variant = new FPButtonLedProfileVariant1();
            // One entry for each button number 1 to 12 that the handlers use, since they index the
            // LED list with buttonNr - 1; indices 0 to 11 are filled.
            for (int i = 0; i < 12; i++)
            {
                variant.ButtonLeds.Add(new FPButtonLed());
            }
            FPButtonLedProfile profile = new FPButtonLedProfile();
            profile.SetFromVariant1(variant);
            SetPropertys(profile);
        }

        /// <summary>
        /// Pure depth test with no instance state: depth 0 gives true and the UI edit is stored,
        /// any positive depth gives false and it is dropped.
        /// </summary>
        internal static bool ShouldFeedViewModelBackIntoProfile(int viewUpdateDepth)
        {
            return viewUpdateDepth == 0;
        }

        /// <summary>
        /// Pushes a profile into the binding container. Setting values there raises PropertyChanged
        /// on the bindings, which lands in OnPropertyChangedViewModel while the depth is raised, so
        /// those notifications are not written back. A converter failure is swallowed and the view
        /// keeps whatever values were set before it.
        /// </summary>
        private void UpdateViewFromSettings(FPButtonLedProfile Profile)
        {
            // Incremented before the try and decremented in finally, so the depth returns to its
            // previous value even when the converter throws. A nested call adds one more level and
            // removes it again, so depth never goes below zero here.
            _ViewUpdateDepth++;
            try
            {
                PCViewModelButtonLedConverter.SetButtonLedProfileToContainer(PCUiUserControlTabLed.ItemSettingsBacklightButtons, Profile);
            }
            catch (Exception)
            {
            }
            finally
            {
                _ViewUpdateDepth--;
            }
        }

        private void PrivateDataSetRevLedFlash(object param)
        {


            // Returns without sending when no wheel has arrived or while
            // PrivateLedBacklightButtonsRGBDefault is running.
            if (!m_IsWheelArrived || ResetColors) return;

            int buttonNr = 999;

            buttonNr = Convert.ToInt32(param);



            PrivateDataSetRevLed(buttonNr);
        }


        /// <summary>
        /// Entry point for a boxed 1-based button number that sends the RPM colour for that button.
        /// Any early return also clears m_Copied, so a pending copy suppression is used up even
        /// when the wheel is absent or defaults are running.
        /// </summary>
        private void PrivateDataSetRevLed(object param)
        {
            if (!m_IsWheelArrived || ResetColors|| m_Copied)
            {
                m_Copied = false;
                return;
            }

            int buttonNr = 999;

            // Convert.ToInt32 accepts a boxed number or a numeric string; a non-numeric string
            // throws FormatException, which is not caught here.
            buttonNr = Convert.ToInt32(param);


            // buttonNr is an int, so overload resolution calls the int version, which builds and
            // sends the colour array.
            PrivateDataSetRevLed(buttonNr);
        }

        /// <summary>
        /// Sends every button's constant colour to the worker in one command. The profile is read
        /// fresh from the handler on each call, so it reflects the latest SetPropertys; with no
        /// button-LED data nothing is sent.
        /// </summary>
        public void PrivateDataSet()
        {
           
            FeaturePropertyAggregation driveData = _ProfileHandler.FeaturePropertyGet();

            if (driveData.HasButtonLed)
            {
                var o = driveData.ButtonLedProfileCopyGet.GetConstantColor();
                _ButtonLedWorker.SetLedState(new FeatureCommandButtonLed(o, true));
            }

        }

        /// <summary>
        /// Same guard as the RevLed handlers but without m_Copied, so a copy does not suppress a
        /// constant-colour send.
        /// </summary>
        private void PrivateDataSetConstant(object param)
        {
            if (!m_IsWheelArrived || ResetColors) return;

            int ButtonNr = 999;

            ButtonNr = Convert.ToInt32(param);
            // The button number is passed on, but PrivateDataSetNormal sends the constant colours
            // of all buttons regardless of it.
            PrivateDataSetNormal(ButtonNr);
        }

        /// <summary>
        /// Maps a 0-based LED index through a fixed permutation of 0 to 11. For example 0 gives 9,
        /// 3 gives 6, 8 gives 0 and 11 gives 1. A value outside 0 to 11 falls through every branch
        /// and is returned unchanged, so 12 returns 12 and -1 returns -1.
        /// </summary>
        private int ReindexPmbr(int LedIndex)
        {
            if (LedIndex == 0)
            {
                LedIndex = 9;
            }
            else if (LedIndex == 1)
            {
                LedIndex = 5;
            }
            else if (LedIndex == 2)
            {
                LedIndex = 7;
            }
            else if (LedIndex == 3)
            {
                LedIndex = 6;
            }
            else if (LedIndex == 4)
            {
                LedIndex = 10;
            }
            else if (LedIndex == 5)
            {
                LedIndex = 4;
            }
            else if (LedIndex == 6)
            {
                LedIndex = 2;
            }
            else if (LedIndex == 7)
            {
                LedIndex = 3;
            }
            else if (LedIndex == 8)
            {
                LedIndex = 0;
            }
            else if (LedIndex == 9)
            {
                LedIndex = 8;
            }
            else if (LedIndex == 10)
            {
                LedIndex = 11;
            }
            else if (LedIndex == 11)
            {
                LedIndex = 1;
            }

            return LedIndex;

        }

        /// <summary>
        /// Sends the same constant-colour command as PrivateDataSet. ButtonNr is not read, so a
        /// caller may pass any value, as PrivateLedBacklightButtonsRGBDefault does with 0.
        /// </summary>
        public void PrivateDataSetNormal(int ButtonNr)
        {

            
            FeaturePropertyAggregation driveData = _ProfileHandler.FeaturePropertyGet();

            if (driveData.HasButtonLed)
            {
                var o = driveData.ButtonLedProfileCopyGet.GetConstantColor();
                _ButtonLedWorker.SetLedState(new FeatureCommandButtonLed(o, true));
            }
        }

        /// <summary>
        /// Priority-1 telemetry entry point for a boxed 1-based button number. Like the RevLed
        /// handler, any early return also clears m_Copied.
        /// </summary>
        private void PrivateDataSetTelemetry1(object param)
        {
            
            if (!m_IsWheelArrived || ResetColors || m_Copied) {
                m_Copied = false;
                return;
            }

            int buttonNr = 999;

            buttonNr = Convert.ToInt32(param);

            PrivateDataSetTelemetry(buttonNr, 1);
        }

        /// <summary>
        /// Priority-2 variant, identical to the priority-1 handler apart from the priority passed
        /// on.
        /// </summary>
        private void PrivateDataSetTelemetry2(object param)
        {
            if (!m_IsWheelArrived || ResetColors || m_Copied) {
                m_Copied = false;
                return;
            }
            int buttonNr = 999;

            buttonNr = Convert.ToInt32(param);

            PrivateDataSetTelemetry(buttonNr, 2);
        }

        /// <summary>
        /// Priority-3 variant, identical to the other two apart from the priority passed on.
        /// </summary>
        private void PrivateDataSetTelemetry3(object param)
        {
            if (!m_IsWheelArrived || ResetColors || m_Copied) {
                m_Copied = false;
                return;
            }

            int buttonNr = 999;

            buttonNr = Convert.ToInt32(param);

            PrivateDataSetTelemetry(buttonNr, 3);
        }

        /// <summary>
        /// Builds a full colour array from the constant colours and overrides one 1-based slot with
        /// a telemetry colour, so the other buttons keep their constant colour while the chosen one
        /// shows the telemetry colour.
        /// </summary>
        public void PrivateDataSetTelemetry(int buttonNr, int prio)
        {

           
            FeaturePropertyAggregation driveData = _ProfileHandler.FeaturePropertyGet();

            if (driveData.HasButtonLed)
            {
                var cfg = driveData.ButtonLedProfileCopyGet;


                // Rejects button numbers above the LED count and logs instead of sending. Example:
                // a profile with 4 LEDs and buttonNr 5 gives 4 < 5, so nothing is sent; buttonNr 4
                // passes and uses index 3.
                if (cfg.GetCurrentButtonLeds().Count < buttonNr)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Model ViewModel mismatch in Set Telemetry Failed to reflect Changes in the UI");
                    return;
                }

                var d = cfg.GetCurrentButtonLeds()[buttonNr - 1];

                // Starts from the constant colour of every button; only the slot at buttonNr - 1
                // is replaced below.
                var retColors = cfg.GetConstantColor();
                // prio 1 takes LowPrio, 2 takes MedPrio and 3 takes HighPrio. Any other value
                // replaces no slot, so the array sent holds only the constant colours.
                if (prio == 1)
                {
                    retColors[buttonNr-1] = d.Telemetry.LowPrio.LedColor;
                }
                if (prio == 2)
                {
                    retColors[buttonNr-1] = d.Telemetry.MedPrio.LedColor;
                }
                if (prio == 3)
                {
                    retColors[buttonNr-1] = d.Telemetry.HighPrio.LedColor;
                }

                // The array goes to the worker directly, not wrapped in a FeatureCommandButtonLed
                // as in PrivateDataSet.
                _ButtonLedWorker.SetLedState(retColors);
            }
        }

        public void Initialize(PCGameTelemetryDataJsonShared TelemetryDataJsonShared)
        {
            PrivateLedBacklightButtonsRevLedModeDisable();
        }

        /// <summary>
        /// Resends the constant colours only while a game is detected; with no game it does
        /// nothing.
        /// </summary>
        public void Uninitialize()
        {
            if (m_IsGameDetected)
                PrivateDataSet();
        }


        /// <summary>
        /// Handles a wheel arrival. A null wheel only sets m_SkipTelemetry. A wheel whose
        /// LedButtonInterface is IntPtr.Zero is skipped entirely, so m_IsWheelArrived and the tab's
        /// capability flags keep their previous values.
        /// </summary>
        public void EventWheelArrived(ZalmevanDeviceWheel DeviceWheel)
        {

            if (DeviceWheel == null)
            {
                m_SkipTelemetry = true;
                return;
            }

            if (IntPtr.Zero != DeviceWheel.LedButtonInterface)
            {
                try
                {
                    // Capability flags are copied onto the shared tab before m_IsWheelArrived is
                    // set. DeviceWheelRimHasPBMR, set here, is one of the flags
                    // PrivateLedBacklightButtonsRGBDefault uses to choose the rim default table.
                    m_PCUiUserControlTabLed.DeviceWheelRimSupportsBacklightButtons = DeviceWheel.Properties.IsLedButtonCapable;
                    m_PCUiUserControlTabLed.DeviceWheelBaseSupportsRGBLeds = DeviceWheel.Properties.IsBaseRGBCapable;

                    m_PCUiUserControlTabLed.DeviceWheelRimHasPBMR = DeviceWheel.Properties.IsWheelRimButtonModuleRallyConnected;
                    m_PCUiUserControlTabLed.DeviceWheelRimHasPBME = DeviceWheel.Properties.IsWheelRimButtonModuleEnduranceConnected;

                    // Set before the profile work below, so any gated handler that runs from here
                    // on sees the wheel as present.
                    m_IsWheelArrived = true;

                    // With no button-LED profile stored yet, the defaults for the detected rim are
                    // written into a new profile; with applyToDevice false they are stored but not
                    // sent to the wheel.
                    if (!_ProfileHandler.FeaturePropertyGet().HasButtonLed)
                    {
                        PrivateLedBacklightButtonsRGBDefault(false);
                    }
                    else
                    {
                        FPButtonLedProfile buttonLedProfile = _ProfileHandler.FeaturePropertyGet().ButtonLedProfileCopyGet;

                        // DeviceWheelRimHasPBMR is checked first, so it wins over
                        // SteeringWheelType; a wheel that matches neither check gets the third
                        // tag.
                        if (m_PCUiUserControlTabLed.DeviceWheelRimHasPBMR)
                            buttonLedProfile.LastUsed = "BMR";
                        else if (DeviceWheel.Properties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.PSWBMW)
                            buttonLedProfile.LastUsed = "BMW";
                        else
                            buttonLedProfile.LastUsed = "GTSWX";

                        // Stores the tagged profile first; PrivateDataSet then rereads it from the
                        // handler and sends its constant colours to the wheel.
                        SetPropertys(buttonLedProfile);

                        //set the current Wheel configuration
                        PrivateDataSet();

                    }

                }
                catch (Exception ex)
                {
                    // Any exception from reading capabilities, applying defaults or storing is
                    // logged and not rethrown. Flags already set before the throw keep their new
                    // values, so m_IsWheelArrived may be true even if the profile step failed.
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "EventWheelArrived failed " + ex.Message.ToString());
                }
            }

        }


        /// <summary>
        /// Clears the arrival flag first, so the gated handlers stop sending, and clears the rim
        /// support flag on the tab. Uninitialize then resends the constant colours only if a game
        /// is still detected.
        /// </summary>
        public void EventWheelRemoved()
        {

            m_IsWheelArrived = false;
            m_PCUiUserControlTabLed.DeviceWheelRimSupportsBacklightButtons = false;

            Uninitialize();
        }



        private void PrivateLedBacklightButtonsEnabledChecked()
        {
            bool value = PCUiUserControlTabLed.ItemSettingsBacklightButtons["LED_BACKLIGHT_BUTTONS_ENABLED"].BoolValue;
        }

        /// <summary>
        /// Builds the constant-colour array and replaces one 1-based slot with that button's RPM
        /// colour, leaving every other button at its constant colour, then sends the array.
        /// </summary>
        public void PrivateDataSetRevLed(int buttonNr)
        {

            
             FeaturePropertyAggregation driveData = _ProfileHandler.FeaturePropertyGet();

            if (driveData.HasButtonLed)
            {
                var cfg = driveData.ButtonLedProfileCopyGet;

                var retColors = cfg.GetConstantColor();

                // Example: 12 LEDs and buttonNr 12 passes and writes index 11; buttonNr 13 gives
                // 13 > 12, so it logs and returns. The array is built before this check but is
                // sent only when the check passes.
                if (buttonNr > cfg.GetCurrentButtonLeds().Count)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "In PrivateDataSetRevLed ButtonLeds mismatch in Viewmodel/Model");
                    return;
                }

                  
                retColors[buttonNr - 1] = cfg.GetCurrentButtonLeds()[buttonNr - 1].RPM.Color;
                
                _ButtonLedWorker.SetLedState(retColors);
                
            }
        }

        /// <summary>
        /// Mirrors the button tab's RPM_RAW_ENABLED value into REV_LED_RAW_ENABLED on the rev-LED
        /// tab, so both tabs hold the same raw-RPM setting.
        /// </summary>
        private void PrivateRPMRawEnabledChecked()
        {
            bool value = PCUiUserControlTabLed.ItemSettingsBacklightButtons["RPM_RAW_ENABLED"].BoolValue;

            PCUiUserControlTabLed.ItemSettingsRevLed["REV_LED_RAW_ENABLED"].BoolValue = value;
        }

        /// <summary>
        /// Writes default values, not current values, into the live binding container for the rim
        /// chosen by the first check in PrivateLedBacklightButtonsRGBDefault. Marked telemetry and
        /// RevLed defaults of buttons 1 to 12 are zeroed, then each button's Normal colour and
        /// brightness default is set. Two palettes exist, chosen by the mode flag on
        /// PCUiUserControlTabMainMenu.Instance.
        /// </summary>
        private void PrivateLedBacklightButtonsRGBDefaultBMWM4GT3()
        {
            // The clone is only read, for the XmlAttribute checks; every DefaultValue write below
            // goes to the live container.
            PCLedControlBindingValueContainer itemSettingsBacklighButtons_Default = (PCLedControlBindingValueContainer)PCUiUserControlTabLed.ItemSettingsBacklightButtons.Clone();

            if(!PCUiUserControlTabMainMenu.Instance.MomoMode)
            {
                // Covers buttons 1 to 12. Each key is the word Button, the button number and a
                // suffix, so i = 7 gives keys such as Button7_RedTelemetry2.
                for (int i = 1; i < 13; i++)
                {
                            string itemSettingsBacklighButtons_RedNormal = "Button" + i.ToString() + "_RedNormal";
            string itemSettingsBacklighButtons_GreenNormal = "Button" + i.ToString() + "_GreenNormal";
            string itemSettingsBacklighButtons_BlueNormal = "Button" + i.ToString() + "_BlueNormal";
            string itemSettingsBacklighButtons_BrightnessNormal = "Button" + i.ToString() + "_BrightnessNormal";

            string itemSettingsBacklighButtons_RedTelemetry1 = "Button" + i.ToString() + "_RedTelemetry1";
            string itemSettingsBacklighButtons_GreenTelemetry1 = "Button" + i.ToString() + "_GreenTelemetry1";
            string itemSettingsBacklighButtons_BlueTelemetry1 = "Button" + i.ToString() + "_BlueTelemetry1";
            string itemSettingsBacklighButtons_BrightnessTelemetry1 = "Button" + i.ToString() + "_BrightnessTelemetry1";

            string itemSettingsBacklighButtons_RedTelemetry2 = "Button" + i.ToString() + "_RedTelemetry2";
            string itemSettingsBacklighButtons_GreenTelemetry2 = "Button" + i.ToString() + "_GreenTelemetry2";
            string itemSettingsBacklighButtons_BlueTelemetry2 = "Button" + i.ToString() + "_BlueTelemetry2";
            string itemSettingsBacklighButtons_BrightnessTelemetry2 = "Button" + i.ToString() + "_BrightnessTelemetry2";

            string itemSettingsBacklighButtons_RedTelemetry3 = "Button" + i.ToString() + "_RedTelemetry3";
            string itemSettingsBacklighButtons_GreenTelemetry3 = "Button" + i.ToString() + "_GreenTelemetry3";
            string itemSettingsBacklighButtons_BlueTelemetry3 = "Button" + i.ToString() + "_BlueTelemetry3";
            string itemSettingsBacklighButtons_BrightnessTelemetry3 = "Button" + i.ToString() + "_BrightnessTelemetry3";

            string itemSettingsBacklighButtons_RedRevLed = "Button" + i.ToString() + "_RedRevLed";
            string itemSettingsBacklighButtons_GreenRevLed = "Button" + i.ToString() + "_GreenRevLed";
            string itemSettingsBacklighButtons_BlueRevLed = "Button" + i.ToString() + "_BlueRevLed";
            string itemSettingsBacklighButtons_BrightnessRevLed = "Button" + i.ToString() + "_BrightnessRevLed";

            string itemSettingsBacklighButtons_RedRevLedFlash = "Button" + i.ToString() + "_RedRevLedFlash";
            string itemSettingsBacklighButtons_GreenRevLedFlash = "Button" + i.ToString() + "_GreenRevLedFlash";
            string itemSettingsBacklighButtons_BlueRevLedFlash = "Button" + i.ToString() + "_BlueRevLedFlash";
            string itemSettingsBacklighButtons_BrightnessRevLedFlash = "Button" + i.ToString() + "_BrightnessRevLedFlash";



                    // When the tested XmlAttribute carries the Telemetry1 marker, all four
                    // channels of that section, red, green, blue and brightness, get a default of
                    // 0.
                    if (itemSettingsBacklighButtons_Default[itemSettingsBacklighButtons_RedTelemetry1].XmlAttribute.Contains("Telemetry1"))
                    {
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedTelemetry1].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenTelemetry1].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueTelemetry1].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessTelemetry1].DefaultValue = 0;
                    }

                    // Same zeroing for the four Telemetry2 channels when the tested attribute
                    // carries the Telemetry2 marker.
                    if (itemSettingsBacklighButtons_Default[itemSettingsBacklighButtons_RedTelemetry2].XmlAttribute.Contains("Telemetry2"))
                    {
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedTelemetry2].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenTelemetry2].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueTelemetry2].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessTelemetry2].DefaultValue = 0;
                    }

                    // Same zeroing for the four Telemetry3 channels when the tested attribute
                    // carries the Telemetry3 marker.
                    if (itemSettingsBacklighButtons_Default[itemSettingsBacklighButtons_RedTelemetry3].XmlAttribute.Contains("Telemetry3"))
                    {
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedTelemetry3].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenTelemetry3].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueTelemetry3].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessTelemetry3].DefaultValue = 0;
                    }

                    // RevLed defaults are zeroed only when the RevLed Red binding is marked
                    // RPMRaw; all four RevLed channels are then set to 0.
                    if (itemSettingsBacklighButtons_Default[itemSettingsBacklighButtons_RedRevLed].XmlAttribute.Contains("RPMRaw"))
                    {
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedRevLed].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenRevLed].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueRevLed].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessRevLed].DefaultValue = 0;
                    }
                }

                // Standard palette. Colour channels here take values from 0 to 15 and every
                // button's brightness default is 12; button 1 gets 15, 15, 15.
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button1_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button1_GreenNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button1_BlueNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button1_BrightnessNormal"].DefaultValue = 12;


                // Button 2 gets red 11, green 15, blue 0; button 3 gets red 15 with green and blue
                // 0.
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button2_RedNormal"].DefaultValue = 11;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button2_GreenNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button2_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button2_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button3_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button3_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button3_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button3_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button4_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button4_GreenNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button4_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button4_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button5_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button5_GreenNormal"].DefaultValue = 11;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button5_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button5_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button6_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button6_GreenNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button6_BlueNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button6_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button7_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button7_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button7_BlueNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button7_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button8_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button8_GreenNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button8_BlueNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button8_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button9_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button9_GreenNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button9_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button9_BrightnessNormal"].DefaultValue = 12;

                // Button 10 is the only button here with three equal non-zero channels below 15:
                // 4, 4, 4.
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button10_RedNormal"].DefaultValue = 4;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button10_GreenNormal"].DefaultValue = 4;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button10_BlueNormal"].DefaultValue = 4;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button10_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button11_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button11_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button11_BlueNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button11_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button12_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button12_GreenNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button12_BlueNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button12_BrightnessNormal"].DefaultValue = 12;
            }
            else
            {
                // Alternate palette for the main-menu mode flag. The zeroing pass over buttons 1
                // to 12 is the same as in the standard branch; only the Normal values set
                // afterwards differ.
                for (int i = 1; i < 13; i++)
                {
                    
                            string itemSettingsBacklighButtons_RedNormal = "Button" + i.ToString() + "_RedNormal";
            string itemSettingsBacklighButtons_GreenNormal = "Button" + i.ToString() + "_GreenNormal";
            string itemSettingsBacklighButtons_BlueNormal = "Button" + i.ToString() + "_BlueNormal";
            string itemSettingsBacklighButtons_BrightnessNormal = "Button" + i.ToString() + "_BrightnessNormal";

            string itemSettingsBacklighButtons_RedTelemetry1 = "Button" + i.ToString() + "_RedTelemetry1";
            string itemSettingsBacklighButtons_GreenTelemetry1 = "Button" + i.ToString() + "_GreenTelemetry1";
            string itemSettingsBacklighButtons_BlueTelemetry1 = "Button" + i.ToString() + "_BlueTelemetry1";
            string itemSettingsBacklighButtons_BrightnessTelemetry1 = "Button" + i.ToString() + "_BrightnessTelemetry1";

            string itemSettingsBacklighButtons_RedTelemetry2 = "Button" + i.ToString() + "_RedTelemetry2";
            string itemSettingsBacklighButtons_GreenTelemetry2 = "Button" + i.ToString() + "_GreenTelemetry2";
            string itemSettingsBacklighButtons_BlueTelemetry2 = "Button" + i.ToString() + "_BlueTelemetry2";
            string itemSettingsBacklighButtons_BrightnessTelemetry2 = "Button" + i.ToString() + "_BrightnessTelemetry2";

            string itemSettingsBacklighButtons_RedTelemetry3 = "Button" + i.ToString() + "_RedTelemetry3";
            string itemSettingsBacklighButtons_GreenTelemetry3 = "Button" + i.ToString() + "_GreenTelemetry3";
            string itemSettingsBacklighButtons_BlueTelemetry3 = "Button" + i.ToString() + "_BlueTelemetry3";
            string itemSettingsBacklighButtons_BrightnessTelemetry3 = "Button" + i.ToString() + "_BrightnessTelemetry3";

            string itemSettingsBacklighButtons_RedRevLed = "Button" + i.ToString() + "_RedRevLed";
            string itemSettingsBacklighButtons_GreenRevLed = "Button" + i.ToString() + "_GreenRevLed";
            string itemSettingsBacklighButtons_BlueRevLed = "Button" + i.ToString() + "_BlueRevLed";
            string itemSettingsBacklighButtons_BrightnessRevLed = "Button" + i.ToString() + "_BrightnessRevLed";

            string itemSettingsBacklighButtons_RedRevLedFlash = "Button" + i.ToString() + "_RedRevLedFlash";
            string itemSettingsBacklighButtons_GreenRevLedFlash = "Button" + i.ToString() + "_GreenRevLedFlash";
            string itemSettingsBacklighButtons_BlueRevLedFlash = "Button" + i.ToString() + "_BlueRevLedFlash";
            string itemSettingsBacklighButtons_BrightnessRevLedFlash = "Button" + i.ToString() + "_BrightnessRevLedFlash";

                    if (itemSettingsBacklighButtons_Default[itemSettingsBacklighButtons_RedTelemetry1].XmlAttribute.Contains("Telemetry1"))
                    {
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedTelemetry1].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenTelemetry1].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueTelemetry1].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessTelemetry1].DefaultValue = 0;
                    }

                    if (itemSettingsBacklighButtons_Default[itemSettingsBacklighButtons_RedTelemetry2].XmlAttribute.Contains("Telemetry2"))
                    {
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedTelemetry2].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenTelemetry2].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueTelemetry2].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessTelemetry2].DefaultValue = 0;
                    }

                    if (itemSettingsBacklighButtons_Default[itemSettingsBacklighButtons_RedTelemetry3].XmlAttribute.Contains("Telemetry3"))
                    {
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedTelemetry3].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenTelemetry3].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueTelemetry3].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessTelemetry3].DefaultValue = 0;
                    }

                    if (itemSettingsBacklighButtons_Default[itemSettingsBacklighButtons_RedRevLed].XmlAttribute.Contains("RPMRaw"))
                    {
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedRevLed].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenRevLed].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueRevLed].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessRevLed].DefaultValue = 0;
                    }
                }

                // Button 1 becomes red 0, green 15, blue 0 in this palette; brightness stays 12
                // for every button.
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button1_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button1_GreenNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button1_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button1_BrightnessNormal"].DefaultValue = 12;


                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button2_RedNormal"].DefaultValue = 8;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button2_GreenNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button2_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button2_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button3_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button3_GreenNormal"].DefaultValue = 11;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button3_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button3_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button4_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button4_GreenNormal"].DefaultValue = 4;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button4_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button4_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button5_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button5_GreenNormal"].DefaultValue = 2;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button5_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button5_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button6_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button6_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button6_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button6_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button7_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button7_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button7_BlueNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button7_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button8_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button8_GreenNormal"].DefaultValue = 8;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button8_BlueNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button8_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button9_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button9_GreenNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button9_BlueNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button9_BrightnessNormal"].DefaultValue = 12;

                // Button 10 gets red 5, green 0, blue 15; button 12 gets red 15, green 0, blue 5.
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button10_RedNormal"].DefaultValue = 5;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button10_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button10_BlueNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button10_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button11_RedNormal"].DefaultValue = 13;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button11_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button11_BlueNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button11_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button12_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button12_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button12_BlueNormal"].DefaultValue = 5;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button12_BrightnessNormal"].DefaultValue = 12;
            }
        }

        /// <summary>
        /// Same structure as the previous default method, for the rim flagged by
        /// DeviceWheelRimHasPBMR: zero the marked telemetry and RevLed defaults of all twelve
        /// buttons, then set each button's Normal colour and brightness default, using one of two
        /// palettes chosen by the main-menu mode flag.
        /// </summary>
        private void PrivateLedBacklightButtonsRGBDefaultBMR()
        {
            // As before, the clone is only read for the marker checks and the live container
            // receives the DefaultValue writes.
            PCLedControlBindingValueContainer itemSettingsBacklighButtons_Default = (PCLedControlBindingValueContainer)PCUiUserControlTabLed.ItemSettingsBacklightButtons.Clone();

            if(!PCUiUserControlTabMainMenu.Instance.MomoMode)
            {
                
                // Buttons 1 to 12, the same key scheme and the same marker tests as in the other
                // default methods.
                for (int i = 1; i < 13; i++)
                {
                            string itemSettingsBacklighButtons_RedNormal = "Button" + i.ToString() + "_RedNormal";
            string itemSettingsBacklighButtons_GreenNormal = "Button" + i.ToString() + "_GreenNormal";
            string itemSettingsBacklighButtons_BlueNormal = "Button" + i.ToString() + "_BlueNormal";
            string itemSettingsBacklighButtons_BrightnessNormal = "Button" + i.ToString() + "_BrightnessNormal";

            string itemSettingsBacklighButtons_RedTelemetry1 = "Button" + i.ToString() + "_RedTelemetry1";
            string itemSettingsBacklighButtons_GreenTelemetry1 = "Button" + i.ToString() + "_GreenTelemetry1";
            string itemSettingsBacklighButtons_BlueTelemetry1 = "Button" + i.ToString() + "_BlueTelemetry1";
            string itemSettingsBacklighButtons_BrightnessTelemetry1 = "Button" + i.ToString() + "_BrightnessTelemetry1";

            string itemSettingsBacklighButtons_RedTelemetry2 = "Button" + i.ToString() + "_RedTelemetry2";
            string itemSettingsBacklighButtons_GreenTelemetry2 = "Button" + i.ToString() + "_GreenTelemetry2";
            string itemSettingsBacklighButtons_BlueTelemetry2 = "Button" + i.ToString() + "_BlueTelemetry2";
            string itemSettingsBacklighButtons_BrightnessTelemetry2 = "Button" + i.ToString() + "_BrightnessTelemetry2";

            string itemSettingsBacklighButtons_RedTelemetry3 = "Button" + i.ToString() + "_RedTelemetry3";
            string itemSettingsBacklighButtons_GreenTelemetry3 = "Button" + i.ToString() + "_GreenTelemetry3";
            string itemSettingsBacklighButtons_BlueTelemetry3 = "Button" + i.ToString() + "_BlueTelemetry3";
            string itemSettingsBacklighButtons_BrightnessTelemetry3 = "Button" + i.ToString() + "_BrightnessTelemetry3";

            string itemSettingsBacklighButtons_RedRevLed = "Button" + i.ToString() + "_RedRevLed";
            string itemSettingsBacklighButtons_GreenRevLed = "Button" + i.ToString() + "_GreenRevLed";
            string itemSettingsBacklighButtons_BlueRevLed = "Button" + i.ToString() + "_BlueRevLed";
            string itemSettingsBacklighButtons_BrightnessRevLed = "Button" + i.ToString() + "_BrightnessRevLed";

            string itemSettingsBacklighButtons_RedRevLedFlash = "Button" + i.ToString() + "_RedRevLedFlash";
            string itemSettingsBacklighButtons_GreenRevLedFlash = "Button" + i.ToString() + "_GreenRevLedFlash";
            string itemSettingsBacklighButtons_BlueRevLedFlash = "Button" + i.ToString() + "_BlueRevLedFlash";
            string itemSettingsBacklighButtons_BrightnessRevLedFlash = "Button" + i.ToString() + "_BrightnessRevLedFlash";


                    if (itemSettingsBacklighButtons_Default[itemSettingsBacklighButtons_RedTelemetry1].XmlAttribute.Contains("Telemetry1"))
                    {
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedTelemetry1].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenTelemetry1].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueTelemetry1].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessTelemetry1].DefaultValue = 0;
                    }

                    if (itemSettingsBacklighButtons_Default[itemSettingsBacklighButtons_RedTelemetry2].XmlAttribute.Contains("Telemetry2"))
                    {
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedTelemetry2].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenTelemetry2].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueTelemetry2].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessTelemetry2].DefaultValue = 0;
                    }

                    if (itemSettingsBacklighButtons_Default[itemSettingsBacklighButtons_RedTelemetry3].XmlAttribute.Contains("Telemetry3"))
                    {
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedTelemetry3].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenTelemetry3].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueTelemetry3].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessTelemetry3].DefaultValue = 0;
                    }

                    if (itemSettingsBacklighButtons_Default[itemSettingsBacklighButtons_RedRevLed].XmlAttribute.Contains("RPMRaw"))
                    {
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedRevLed].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenRevLed].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueRevLed].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessRevLed].DefaultValue = 0;
                    }
                }
                // Standard palette: buttons 1 and 2 both get red 0, green 15, blue 15, and every
                // button's brightness is 12.
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button1_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button1_GreenNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button1_BlueNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button1_BrightnessNormal"].DefaultValue = 12;


                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button2_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button2_GreenNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button2_BlueNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button2_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button3_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button3_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button3_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button3_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button4_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button4_GreenNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button4_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button4_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button5_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button5_GreenNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button5_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button5_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button6_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button6_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button6_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button6_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button7_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button7_GreenNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button7_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button7_BrightnessNormal"].DefaultValue = 12;

                // Button 8 gets red 15, green 0, blue 15; button 11 gets 15, 15, 15 and button 12
                // gets 15, 15, 0.
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button8_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button8_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button8_BlueNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button8_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button9_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button9_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button9_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button9_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button10_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button10_GreenNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button10_BlueNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button10_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button11_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button11_GreenNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button11_BlueNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button11_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button12_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button12_GreenNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button12_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button12_BrightnessNormal"].DefaultValue = 12;
            }
            else
            {
                // Alternate palette branch; the zeroing loop again covers buttons 1 to 12 before
                // the Normal values are set.
                for (int i = 1; i < 13; i++)
                {
                            string itemSettingsBacklighButtons_RedNormal = "Button" + i.ToString() + "_RedNormal";
            string itemSettingsBacklighButtons_GreenNormal = "Button" + i.ToString() + "_GreenNormal";
            string itemSettingsBacklighButtons_BlueNormal = "Button" + i.ToString() + "_BlueNormal";
            string itemSettingsBacklighButtons_BrightnessNormal = "Button" + i.ToString() + "_BrightnessNormal";

            string itemSettingsBacklighButtons_RedTelemetry1 = "Button" + i.ToString() + "_RedTelemetry1";
            string itemSettingsBacklighButtons_GreenTelemetry1 = "Button" + i.ToString() + "_GreenTelemetry1";
            string itemSettingsBacklighButtons_BlueTelemetry1 = "Button" + i.ToString() + "_BlueTelemetry1";
            string itemSettingsBacklighButtons_BrightnessTelemetry1 = "Button" + i.ToString() + "_BrightnessTelemetry1";

            string itemSettingsBacklighButtons_RedTelemetry2 = "Button" + i.ToString() + "_RedTelemetry2";
            string itemSettingsBacklighButtons_GreenTelemetry2 = "Button" + i.ToString() + "_GreenTelemetry2";
            string itemSettingsBacklighButtons_BlueTelemetry2 = "Button" + i.ToString() + "_BlueTelemetry2";
            string itemSettingsBacklighButtons_BrightnessTelemetry2 = "Button" + i.ToString() + "_BrightnessTelemetry2";

            string itemSettingsBacklighButtons_RedTelemetry3 = "Button" + i.ToString() + "_RedTelemetry3";
            string itemSettingsBacklighButtons_GreenTelemetry3 = "Button" + i.ToString() + "_GreenTelemetry3";
            string itemSettingsBacklighButtons_BlueTelemetry3 = "Button" + i.ToString() + "_BlueTelemetry3";
            string itemSettingsBacklighButtons_BrightnessTelemetry3 = "Button" + i.ToString() + "_BrightnessTelemetry3";

            string itemSettingsBacklighButtons_RedRevLed = "Button" + i.ToString() + "_RedRevLed";
            string itemSettingsBacklighButtons_GreenRevLed = "Button" + i.ToString() + "_GreenRevLed";
            string itemSettingsBacklighButtons_BlueRevLed = "Button" + i.ToString() + "_BlueRevLed";
            string itemSettingsBacklighButtons_BrightnessRevLed = "Button" + i.ToString() + "_BrightnessRevLed";

            string itemSettingsBacklighButtons_RedRevLedFlash = "Button" + i.ToString() + "_RedRevLedFlash";
            string itemSettingsBacklighButtons_GreenRevLedFlash = "Button" + i.ToString() + "_GreenRevLedFlash";
            string itemSettingsBacklighButtons_BlueRevLedFlash = "Button" + i.ToString() + "_BlueRevLedFlash";
            string itemSettingsBacklighButtons_BrightnessRevLedFlash = "Button" + i.ToString() + "_BrightnessRevLedFlash";

                    if (itemSettingsBacklighButtons_Default[itemSettingsBacklighButtons_RedTelemetry1].XmlAttribute.Contains("Telemetry1"))
                    {
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedTelemetry1].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenTelemetry1].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueTelemetry1].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessTelemetry1].DefaultValue = 0;
                    }

                    if (itemSettingsBacklighButtons_Default[itemSettingsBacklighButtons_RedTelemetry2].XmlAttribute.Contains("Telemetry2"))
                    {
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedTelemetry2].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenTelemetry2].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueTelemetry2].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessTelemetry2].DefaultValue = 0;
                    }

                    if (itemSettingsBacklighButtons_Default[itemSettingsBacklighButtons_RedTelemetry3].XmlAttribute.Contains("Telemetry3"))
                    {
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedTelemetry3].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenTelemetry3].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueTelemetry3].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessTelemetry3].DefaultValue = 0;
                    }

                    if (itemSettingsBacklighButtons_Default[itemSettingsBacklighButtons_RedRevLed].XmlAttribute.Contains("RPMRaw"))
                    {
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedRevLed].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenRevLed].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueRevLed].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessRevLed].DefaultValue = 0;
                    }
                }
                // Button 1 becomes red 0, green 0, blue 15 and button 2 red 0, green 7, blue 15,
                // each with brightness 12.
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button1_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button1_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button1_BlueNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button1_BrightnessNormal"].DefaultValue = 12;


                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button2_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button2_GreenNormal"].DefaultValue = 7;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button2_BlueNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button2_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button3_RedNormal"].DefaultValue = 5;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button3_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button3_BlueNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button3_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button4_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button4_GreenNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button4_BlueNormal"].DefaultValue = 9;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button4_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button5_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button5_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button5_BlueNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button5_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button6_RedNormal"].DefaultValue = 9;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button6_GreenNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button6_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button6_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button7_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button7_GreenNormal"].DefaultValue = 4;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button7_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button7_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button8_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button8_GreenNormal"].DefaultValue = 3;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button8_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button8_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button9_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button9_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button9_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button9_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button10_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button10_GreenNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button10_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button10_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button11_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button11_GreenNormal"].DefaultValue = 5;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button11_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button11_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button12_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button12_GreenNormal"].DefaultValue = 7;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button12_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button12_BrightnessNormal"].DefaultValue = 12;
            }
        }

        /// <summary>
        /// Defaults for the rim flagged by DeviceWheelRimIsGTSWX. Its zeroing loops cover only
        /// buttons 1 to 4, so the telemetry and RevLed defaults of buttons 5 to 12 keep whatever
        /// values they had; their Normal defaults, brightness included, are all set to 0.
        /// </summary>
        private void PrivateLedBacklightButtonsRGBDefaultGTSWX()
        {
            PCLedControlBindingValueContainer itemSettingsBacklighButtons_Default = (PCLedControlBindingValueContainer)PCUiUserControlTabLed.ItemSettingsBacklightButtons.Clone();
            if(!PCUiUserControlTabMainMenu.Instance.MomoMode)
            {
                // i runs from 1 to 4 only, unlike the twelve-button loops of the other rim
                // methods.
                for (int i = 1; i < 5; i++)
                {
                    string itemSettingsBacklighButtons_RedNormal = "Button" + i.ToString() + "_RedNormal";
                    string itemSettingsBacklighButtons_GreenNormal = "Button" + i.ToString() + "_GreenNormal";
                    string itemSettingsBacklighButtons_BlueNormal = "Button" + i.ToString() + "_BlueNormal";
                    string itemSettingsBacklighButtons_BrightnessNormal = "Button" + i.ToString() + "_BrightnessNormal";

                    string itemSettingsBacklighButtons_RedTelemetry1 = "Button" + i.ToString() + "_RedTelemetry1";
                    string itemSettingsBacklighButtons_GreenTelemetry1 = "Button" + i.ToString() + "_GreenTelemetry1";
                    string itemSettingsBacklighButtons_BlueTelemetry1 = "Button" + i.ToString() + "_BlueTelemetry1";
                    string itemSettingsBacklighButtons_BrightnessTelemetry1 = "Button" + i.ToString() + "_BrightnessTelemetry1";

                    string itemSettingsBacklighButtons_RedTelemetry2 = "Button" + i.ToString() + "_RedTelemetry2";
                    string itemSettingsBacklighButtons_GreenTelemetry2 = "Button" + i.ToString() + "_GreenTelemetry2";
                    string itemSettingsBacklighButtons_BlueTelemetry2 = "Button" + i.ToString() + "_BlueTelemetry2";
                    string itemSettingsBacklighButtons_BrightnessTelemetry2 = "Button" + i.ToString() + "_BrightnessTelemetry2";

                    string itemSettingsBacklighButtons_RedTelemetry3 = "Button" + i.ToString() + "_RedTelemetry3";
                    string itemSettingsBacklighButtons_GreenTelemetry3 = "Button" + i.ToString() + "_GreenTelemetry3";
                    string itemSettingsBacklighButtons_BlueTelemetry3 = "Button" + i.ToString() + "_BlueTelemetry3";
                    string itemSettingsBacklighButtons_BrightnessTelemetry3 = "Button" + i.ToString() + "_BrightnessTelemetry3";

                    string itemSettingsBacklighButtons_RedRevLed = "Button" + i.ToString() + "_RedRevLed";
                    string itemSettingsBacklighButtons_GreenRevLed = "Button" + i.ToString() + "_GreenRevLed";
                    string itemSettingsBacklighButtons_BlueRevLed = "Button" + i.ToString() + "_BlueRevLed";
                    string itemSettingsBacklighButtons_BrightnessRevLed = "Button" + i.ToString() + "_BrightnessRevLed";

                    string itemSettingsBacklighButtons_RedRevLedFlash = "Button" + i.ToString() + "_RedRevLedFlash";
                    string itemSettingsBacklighButtons_GreenRevLedFlash = "Button" + i.ToString() + "_GreenRevLedFlash";
                    string itemSettingsBacklighButtons_BlueRevLedFlash = "Button" + i.ToString() + "_BlueRevLedFlash";
                    string itemSettingsBacklighButtons_BrightnessRevLedFlash = "Button" + i.ToString() + "_BrightnessRevLedFlash";

                    if (itemSettingsBacklighButtons_Default[itemSettingsBacklighButtons_RedTelemetry1].XmlAttribute.Contains("Telemetry1"))
                    {
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedTelemetry1].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenTelemetry1].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueTelemetry1].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessTelemetry1].DefaultValue = 0;
                    }

                    if (itemSettingsBacklighButtons_Default[itemSettingsBacklighButtons_RedTelemetry2].XmlAttribute.Contains("Telemetry2"))
                    {
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedTelemetry2].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenTelemetry2].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueTelemetry2].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessTelemetry2].DefaultValue = 0;
                    }

                    if (itemSettingsBacklighButtons_Default[itemSettingsBacklighButtons_RedTelemetry3].XmlAttribute.Contains("Telemetry3"))
                    {
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedTelemetry3].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenTelemetry3].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueTelemetry3].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessTelemetry3].DefaultValue = 0;
                    }

                    if (itemSettingsBacklighButtons_Default[itemSettingsBacklighButtons_RedRevLed].XmlAttribute.Contains("RPMRaw"))
                    {
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedRevLed].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenRevLed].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueRevLed].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessRevLed].DefaultValue = 0;
                    }
                }
                // Standard palette: buttons 1 to 4 get 15, 15, 15 with brightness 12; buttons 5 to
                // 12 get 0 on every channel and brightness 0.
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button1_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button1_GreenNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button1_BlueNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button1_BrightnessNormal"].DefaultValue = 12;


                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button2_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button2_GreenNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button2_BlueNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button2_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button3_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button3_GreenNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button3_BlueNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button3_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button4_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button4_GreenNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button4_BlueNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button4_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button5_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button5_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button5_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button5_BrightnessNormal"].DefaultValue = 0;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button6_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button6_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button6_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button6_BrightnessNormal"].DefaultValue = 0;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button7_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button7_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button7_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button7_BrightnessNormal"].DefaultValue = 0;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button8_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button8_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button8_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button8_BrightnessNormal"].DefaultValue = 0;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button9_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button9_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button9_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button9_BrightnessNormal"].DefaultValue = 0;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button10_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button10_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button10_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button10_BrightnessNormal"].DefaultValue = 0;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button11_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button11_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button11_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button11_BrightnessNormal"].DefaultValue = 0;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button12_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button12_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button12_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button12_BrightnessNormal"].DefaultValue = 0;
            }
            else
            {
                // Alternate palette branch; its zeroing loop also covers only buttons 1 to 4.
                for (int i = 1; i < 5; i++)
                {
                            string itemSettingsBacklighButtons_RedNormal = "Button" + i.ToString() + "_RedNormal";
            string itemSettingsBacklighButtons_GreenNormal = "Button" + i.ToString() + "_GreenNormal";
            string itemSettingsBacklighButtons_BlueNormal = "Button" + i.ToString() + "_BlueNormal";
            string itemSettingsBacklighButtons_BrightnessNormal = "Button" + i.ToString() + "_BrightnessNormal";

            string itemSettingsBacklighButtons_RedTelemetry1 = "Button" + i.ToString() + "_RedTelemetry1";
            string itemSettingsBacklighButtons_GreenTelemetry1 = "Button" + i.ToString() + "_GreenTelemetry1";
            string itemSettingsBacklighButtons_BlueTelemetry1 = "Button" + i.ToString() + "_BlueTelemetry1";
            string itemSettingsBacklighButtons_BrightnessTelemetry1 = "Button" + i.ToString() + "_BrightnessTelemetry1";

            string itemSettingsBacklighButtons_RedTelemetry2 = "Button" + i.ToString() + "_RedTelemetry2";
            string itemSettingsBacklighButtons_GreenTelemetry2 = "Button" + i.ToString() + "_GreenTelemetry2";
            string itemSettingsBacklighButtons_BlueTelemetry2 = "Button" + i.ToString() + "_BlueTelemetry2";
            string itemSettingsBacklighButtons_BrightnessTelemetry2 = "Button" + i.ToString() + "_BrightnessTelemetry2";

            string itemSettingsBacklighButtons_RedTelemetry3 = "Button" + i.ToString() + "_RedTelemetry3";
            string itemSettingsBacklighButtons_GreenTelemetry3 = "Button" + i.ToString() + "_GreenTelemetry3";
            string itemSettingsBacklighButtons_BlueTelemetry3 = "Button" + i.ToString() + "_BlueTelemetry3";
            string itemSettingsBacklighButtons_BrightnessTelemetry3 = "Button" + i.ToString() + "_BrightnessTelemetry3";

            string itemSettingsBacklighButtons_RedRevLed = "Button" + i.ToString() + "_RedRevLed";
            string itemSettingsBacklighButtons_GreenRevLed = "Button" + i.ToString() + "_GreenRevLed";
            string itemSettingsBacklighButtons_BlueRevLed = "Button" + i.ToString() + "_BlueRevLed";
            string itemSettingsBacklighButtons_BrightnessRevLed = "Button" + i.ToString() + "_BrightnessRevLed";

            string itemSettingsBacklighButtons_RedRevLedFlash = "Button" + i.ToString() + "_RedRevLedFlash";
            string itemSettingsBacklighButtons_GreenRevLedFlash = "Button" + i.ToString() + "_GreenRevLedFlash";
            string itemSettingsBacklighButtons_BlueRevLedFlash = "Button" + i.ToString() + "_BlueRevLedFlash";
            string itemSettingsBacklighButtons_BrightnessRevLedFlash = "Button" + i.ToString() + "_BrightnessRevLedFlash";

                    if (itemSettingsBacklighButtons_Default[itemSettingsBacklighButtons_RedTelemetry1].XmlAttribute.Contains("Telemetry1"))
                    {
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedTelemetry1].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenTelemetry1].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueTelemetry1].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessTelemetry1].DefaultValue = 0;
                    }

                    if (itemSettingsBacklighButtons_Default[itemSettingsBacklighButtons_RedTelemetry2].XmlAttribute.Contains("Telemetry2"))
                    {
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedTelemetry2].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenTelemetry2].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueTelemetry2].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessTelemetry2].DefaultValue = 0;
                    }

                    if (itemSettingsBacklighButtons_Default[itemSettingsBacklighButtons_RedTelemetry3].XmlAttribute.Contains("Telemetry3"))
                    {
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedTelemetry3].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenTelemetry3].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueTelemetry3].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessTelemetry3].DefaultValue = 0;
                    }

                    if (itemSettingsBacklighButtons_Default[itemSettingsBacklighButtons_RedRevLed].XmlAttribute.Contains("RPMRaw"))
                    {
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedRevLed].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenRevLed].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueRevLed].DefaultValue = 0;
                        PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessRevLed].DefaultValue = 0;
                    }
                }
                // Button 1 becomes red 15, green 5, blue 0; buttons 2 to 4 each get their own
                // colour at brightness 12, while buttons 5 to 12 stay at 0 on every channel and
                // brightness.
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button1_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button1_GreenNormal"].DefaultValue = 5;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button1_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button1_BrightnessNormal"].DefaultValue = 12;


                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button2_RedNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button2_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button2_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button2_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button3_RedNormal"].DefaultValue = 5;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button3_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button3_BlueNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button3_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button4_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button4_GreenNormal"].DefaultValue = 15;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button4_BlueNormal"].DefaultValue = 5;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button4_BrightnessNormal"].DefaultValue = 12;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button5_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button5_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button5_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button5_BrightnessNormal"].DefaultValue = 0;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button6_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button6_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button6_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button6_BrightnessNormal"].DefaultValue = 0;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button7_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button7_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button7_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button7_BrightnessNormal"].DefaultValue = 0;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button8_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button8_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button8_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button8_BrightnessNormal"].DefaultValue = 0;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button9_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button9_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button9_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button9_BrightnessNormal"].DefaultValue = 0;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button10_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button10_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button10_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button10_BrightnessNormal"].DefaultValue = 0;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button11_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button11_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button11_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button11_BrightnessNormal"].DefaultValue = 0;

                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button12_RedNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button12_GreenNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button12_BlueNormal"].DefaultValue = 0;
                PCUiUserControlTabLed.ItemSettingsBacklightButtons["Button12_BrightnessNormal"].DefaultValue = 0;
            }
        }

        /// <summary>
        /// Resets the button LEDs to defaults: picks the rim's default table, copies the defaults
        /// into a clone of the container, converts the clone into the stored profile, stores it
        /// and, unless applyToDevice is false, sends the constant colours. If no rim flag is set,
        /// no rim table runs and the DefaultValue entries already in the container are used.
        /// </summary>
        public void PrivateLedBacklightButtonsRGBDefault(Boolean applyToDevice = true) 
        {
            

            // Checks run in this order, so a rim with several flags set gets only the first
            // matching table.
            if (m_PCUiUserControlTabLed.DeviceWheelRimIsBMWM4GT3)
            {
                PrivateLedBacklightButtonsRGBDefaultBMWM4GT3();
            }
            else if (m_PCUiUserControlTabLed.DeviceWheelRimHasPBMR)
            {
                PrivateLedBacklightButtonsRGBDefaultBMR();
            }
            else if (m_PCUiUserControlTabLed.DeviceWheelRimIsGTSWX)
            {
                PrivateLedBacklightButtonsRGBDefaultGTSWX();
            }

            // Set before any view or profile change, so the gated handlers return throughout the
            // reset; it is cleared at the end of this method.
            ResetColors = true;
            try
            {
           
            // Values are edited on the clone and reach the stored profile through the converter
            // below.
            PCLedControlBindingValueContainer theView = (PCLedControlBindingValueContainer)PCUiUserControlTabLed.ItemSettingsBacklightButtons.Clone();
            
            // Buttons 1 to 12 for every rim, including the one whose default method covered only
            // buttons 1 to 4.
            for (int i = 1; i < 13; i++)
            {
                string itemSettingsBacklighButtons_RedNormal = "Button" + i.ToString() + "_RedNormal";
                string itemSettingsBacklighButtons_GreenNormal = "Button" + i.ToString() + "_GreenNormal";
                string itemSettingsBacklighButtons_BlueNormal = "Button" + i.ToString() + "_BlueNormal";
                string itemSettingsBacklighButtons_BrightnessNormal = "Button" + i.ToString() + "_BrightnessNormal";

                string itemSettingsBacklighButtons_RedTelemetry1 = "Button" + i.ToString() + "_RedTelemetry1";
                string itemSettingsBacklighButtons_GreenTelemetry1 = "Button" + i.ToString() + "_GreenTelemetry1";
                string itemSettingsBacklighButtons_BlueTelemetry1 = "Button" + i.ToString() + "_BlueTelemetry1";
                string itemSettingsBacklighButtons_BrightnessTelemetry1 = "Button" + i.ToString() + "_BrightnessTelemetry1";

                string itemSettingsBacklighButtons_RedTelemetry2 = "Button" + i.ToString() + "_RedTelemetry2";
                string itemSettingsBacklighButtons_GreenTelemetry2 = "Button" + i.ToString() + "_GreenTelemetry2";
                string itemSettingsBacklighButtons_BlueTelemetry2 = "Button" + i.ToString() + "_BlueTelemetry2";
                string itemSettingsBacklighButtons_BrightnessTelemetry2 = "Button" + i.ToString() + "_BrightnessTelemetry2";

                string itemSettingsBacklighButtons_RedTelemetry3 = "Button" + i.ToString() + "_RedTelemetry3";
                string itemSettingsBacklighButtons_GreenTelemetry3 = "Button" + i.ToString() + "_GreenTelemetry3";
                string itemSettingsBacklighButtons_BlueTelemetry3 = "Button" + i.ToString() + "_BlueTelemetry3";
                string itemSettingsBacklighButtons_BrightnessTelemetry3 = "Button" + i.ToString() + "_BrightnessTelemetry3";

                string itemSettingsBacklighButtons_RedRevLed = "Button" + i.ToString() + "_RedRevLed";
                string itemSettingsBacklighButtons_GreenRevLed = "Button" + i.ToString() + "_GreenRevLed";
                string itemSettingsBacklighButtons_BlueRevLed = "Button" + i.ToString() + "_BlueRevLed";
                string itemSettingsBacklighButtons_BrightnessRevLed = "Button" + i.ToString() + "_BrightnessRevLed";

                string itemSettingsBacklighButtons_RedRevLedFlash = "Button" + i.ToString() + "_RedRevLedFlash";
                string itemSettingsBacklighButtons_GreenRevLedFlash = "Button" + i.ToString() + "_GreenRevLedFlash";
                string itemSettingsBacklighButtons_BlueRevLedFlash = "Button" + i.ToString() + "_BlueRevLedFlash";
                string itemSettingsBacklighButtons_BrightnessRevLedFlash = "Button" + i.ToString() + "_BrightnessRevLedFlash";

                // For each section whose Red binding carries its marker, XmlAttributeValue is
                // zeroed and IntValue takes the DefaultValue from the live container, so the clone
                // ends up holding the rim defaults set above.
                if(theView[itemSettingsBacklighButtons_RedTelemetry1].XmlAttribute.Contains("Telemetry1"))
                {
                    theView[itemSettingsBacklighButtons_RedTelemetry1].XmlAttributeValue= 0;
                    theView[itemSettingsBacklighButtons_GreenTelemetry1].XmlAttributeValue = 0;
                    theView[itemSettingsBacklighButtons_BlueTelemetry1].XmlAttributeValue = 0;
                    theView[itemSettingsBacklighButtons_BrightnessTelemetry1].XmlAttributeValue = 0;

                    theView[itemSettingsBacklighButtons_RedTelemetry1].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedTelemetry1].DefaultValue;
                    theView[itemSettingsBacklighButtons_GreenTelemetry1].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenTelemetry1].DefaultValue;
                    theView[itemSettingsBacklighButtons_BlueTelemetry1].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueTelemetry1].DefaultValue;
                    theView[itemSettingsBacklighButtons_BrightnessTelemetry1].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessTelemetry1].DefaultValue;
                }

                // Same reset for the Telemetry2 section, tested on its own Red key.
                if (theView[itemSettingsBacklighButtons_RedTelemetry2].XmlAttribute.Contains("Telemetry2"))
                {
                    theView[itemSettingsBacklighButtons_RedTelemetry2].XmlAttributeValue = 0;
                    theView[itemSettingsBacklighButtons_GreenTelemetry2].XmlAttributeValue = 0;
                    theView[itemSettingsBacklighButtons_BlueTelemetry2].XmlAttributeValue = 0;
                    theView[itemSettingsBacklighButtons_BrightnessTelemetry2].XmlAttributeValue = 0;

                    theView[itemSettingsBacklighButtons_RedTelemetry2].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedTelemetry2].DefaultValue;
                    theView[itemSettingsBacklighButtons_GreenTelemetry2].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenTelemetry2].DefaultValue;
                    theView[itemSettingsBacklighButtons_BlueTelemetry2].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueTelemetry2].DefaultValue;
                    theView[itemSettingsBacklighButtons_BrightnessTelemetry2].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessTelemetry2].DefaultValue;
                }

                // Same reset for the Telemetry3 section, tested on its own Red key.
                if (theView[itemSettingsBacklighButtons_RedTelemetry3].XmlAttribute.Contains("Telemetry3"))
                {
                    theView[itemSettingsBacklighButtons_RedTelemetry3].XmlAttributeValue = 0;
                    theView[itemSettingsBacklighButtons_GreenTelemetry3].XmlAttributeValue = 0;
                    theView[itemSettingsBacklighButtons_BlueTelemetry3].XmlAttributeValue = 0;
                    theView[itemSettingsBacklighButtons_BrightnessTelemetry3].XmlAttributeValue = 0;

                    theView[itemSettingsBacklighButtons_RedTelemetry3].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedTelemetry3].DefaultValue;
                    theView[itemSettingsBacklighButtons_GreenTelemetry3].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenTelemetry3].DefaultValue;
                    theView[itemSettingsBacklighButtons_BlueTelemetry3].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueTelemetry3].DefaultValue;
                    theView[itemSettingsBacklighButtons_BrightnessTelemetry3].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessTelemetry3].DefaultValue;
                }

                // RevLed section: reset only when its Red binding is marked RPMRaw, with all four
                // channels taking their defaults.
                if (theView[itemSettingsBacklighButtons_RedRevLed].XmlAttribute.Contains("RPMRaw"))
                {
                    theView[itemSettingsBacklighButtons_RedRevLed].XmlAttributeValue = 0;
                    theView[itemSettingsBacklighButtons_GreenRevLed].XmlAttributeValue = 0;
                    theView[itemSettingsBacklighButtons_BlueRevLed].XmlAttributeValue = 0;
                    theView[itemSettingsBacklighButtons_BrightnessRevLed].XmlAttributeValue = 0;

                    theView[itemSettingsBacklighButtons_RedRevLed].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedRevLed].DefaultValue;
                    theView[itemSettingsBacklighButtons_GreenRevLed].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenRevLed].DefaultValue;
                    theView[itemSettingsBacklighButtons_BlueRevLed].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueRevLed].DefaultValue;
                    theView[itemSettingsBacklighButtons_BrightnessRevLed].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessRevLed].DefaultValue;

                    theView[itemSettingsBacklighButtons_GreenRevLed].XmlAttributeValue = 0;
                    theView[itemSettingsBacklighButtons_BlueRevLed].XmlAttributeValue = 0;
                }

                // Normal colour and brightness are reset for every button unconditionally, with no
                // marker check.
                theView[itemSettingsBacklighButtons_RedNormal].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_RedNormal].DefaultValue;
                theView[itemSettingsBacklighButtons_GreenNormal].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_GreenNormal].DefaultValue;
                theView[itemSettingsBacklighButtons_BlueNormal].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BlueNormal].DefaultValue;
                theView[itemSettingsBacklighButtons_BrightnessNormal].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons[itemSettingsBacklighButtons_BrightnessNormal].DefaultValue;
            }

            // RPM thresholds: buttons 1 to 6 and 7 to 12 get the same ladder, 5600, then 6000 and
            // 200 more for each following button up to 6800. Button 3 and button 9 both get 6200.
            theView["Button1_RedRevLed"].RevLedValue = 5600;
            theView["Button2_RedRevLed"].RevLedValue = 6000;
            theView["Button3_RedRevLed"].RevLedValue = 6200;
            theView["Button4_RedRevLed"].RevLedValue = 6400;
            theView["Button5_RedRevLed"].RevLedValue = 6600;
            theView["Button6_RedRevLed"].RevLedValue = 6800;

            theView["Button7_RedRevLed"].RevLedValue = 5600;
            theView["Button8_RedRevLed"].RevLedValue = 6000;
            theView["Button9_RedRevLed"].RevLedValue = 6200;
            theView["Button10_RedRevLed"].RevLedValue = 6400;
            theView["Button11_RedRevLed"].RevLedValue = 6600;
            theView["Button12_RedRevLed"].RevLedValue = 6800;

            // Raw RPM sliders, flash sliders and both enable flags are reset from the DefaultValue
            // entries of the live container.
            theView["RPM_SLIDER_RAW_RPM_MAX"].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons["RPM_SLIDER_RAW_RPM_MAX"].DefaultValue;
            theView["RPM_SLIDER_RAW_RPM_MIN"].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons["RPM_SLIDER_RAW_RPM_MIN"].DefaultValue;
            theView["RPM_SLIDER_FLASH"].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons["RPM_SLIDER_FLASH"].DefaultValue;
            theView["RPM_SLIDER_RAW_FLASH"].IntValue = (int)PCUiUserControlTabLed.ItemSettingsBacklightButtons["RPM_SLIDER_RAW_FLASH"].DefaultValue;

            theView["RPM_ENABLED"].BoolValue = (bool)PCUiUserControlTabLed.ItemSettingsBacklightButtons["RPM_ENABLED"].DefaultValue;
            theView["RPM_RAW_ENABLED"].BoolValue = (bool)PCUiUserControlTabLed.ItemSettingsBacklightButtons["RPM_RAW_ENABLED"].DefaultValue;


            // Starts from the stored profile; the converter overwrites it from the clone through
            // the ref parameter.
            FPButtonLedProfile buttonLed = _ProfileHandler.FeaturePropertyGet().ButtonLedProfileCopyGet;

            PCViewModelButtonLedConverter.GetButtonLedProfileFromContainer(theView, ref buttonLed);

            // Storing the profile may notify PropertyChangedHandler, which then pushes the new
            // values into the live container.
            SetPropertys(buttonLed);

            // With applyToDevice false, as passed when a wheel arrives without a stored profile,
            // the defaults are stored but not sent; the 0 is not read by PrivateDataSetNormal.
            if (applyToDevice)
                PrivateDataSetNormal(0);

            }
            finally
            {
            // Cleared after storing and sending, or when a step throws, so the gated handlers
            // stay blocked through both steps.
            ResetColors = false;
            }
        }

        /// <summary>
        /// Applies one brightness to every colour slot of every LED, namely the three telemetry
        /// priorities, the constant colour and the RPM colour, then stores the profile. Nothing is
        /// sent to the wheel here.
        /// </summary>
        private void PrivateLedBacklightButtonsCopyBrightnessToAll(object param)
        {
            // A direct unboxing cast: param must be a boxed int, unlike the other handlers that
            // use Convert.ToInt32; a boxed long or a string throws InvalidCastException. In the
            // default unchecked context a negative value wraps when cast to uint below, so -1
            // becomes 4294967295.
            int Brightness = (int)param;
            FeaturePropertyAggregation driveData = _ProfileHandler.FeaturePropertyGet();

            if (driveData.HasButtonLed)
            {
                FPButtonLedProfile theView = driveData.ButtonLedProfileCopyGet;
                for (int i = 0; i < theView.GetCurrentButtonLeds().Count; i++)

                {
                    var d = theView.GetCurrentButtonLeds()[i];

                    d.Telemetry.LowPrio.LedColor.Brigthness = (uint)Brightness;
                    d.Telemetry.MedPrio.LedColor.Brigthness = (uint)Brightness;    
                    d.Telemetry.HighPrio.LedColor.Brigthness = (uint)Brightness;
                    d.ConstantColor.Brigthness = (uint)Brightness;
                    d.RPM.Color.Brigthness = (uint)Brightness;
                }
                SetPropertys(theView);
            }
            // Set even when no profile exists, so the next RevLed or telemetry handler call is
            // consumed without sending.
            m_Copied = true;
        }

        /// <summary>
        /// Constant-colour copy handlers: the source button is fixed in each method and the
        /// destination comes from the boxed parameter; both are 1-based.
        /// </summary>
        private void PrivateLedBacklightButtonsCopyColor1(object param)
        {
            int source = 1;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopy(source, destination);
        }

        private void PrivateLedBacklightButtonsCopyColor2(object param)
        {
            int source = 2;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopy(source, destination);
        }

        private void PrivateLedBacklightButtonsCopyColor3(object param)
        {
            int source = 3;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopy(source, destination);
        }

        private void PrivateLedBacklightButtonsCopyColor4(object param)
        {
            int source = 4;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopy(source, destination);
        }

        private void PrivateLedBacklightButtonsCopyColor5(object param)
        {
            int source = 5;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopy(source, destination);
        }

        private void PrivateLedBacklightButtonsCopyColor6(object param)
        {
            int source = 6;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopy(source, destination);
        }

        private void PrivateLedBacklightButtonsCopyColor7(object param)
        {
            int source = 7;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopy(source, destination);
        }

        private void PrivateLedBacklightButtonsCopyColor8(object param)
        {
            int source = 8;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopy(source, destination);
        }

        private void PrivateLedBacklightButtonsCopyColor9(object param)
        {
            int source = 9;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopy(source, destination);
        }

        private void PrivateLedBacklightButtonsCopyColor10(object param)
        {
            int source = 10;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopy(source, destination);
        }

        private void PrivateLedBacklightButtonsCopyColor11(object param)
        {
            int source = 11;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopy(source, destination);
        }

        /// <summary>
        /// Last of the twelve constant-colour wrappers; source 12 needs a profile with at least 12
        /// LEDs, otherwise the copy logs and changes nothing.
        /// </summary>
        private void PrivateLedBacklightButtonsCopyColor12(object param)
        {
            int source = 12;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopy(source, destination);
        }


        /// <summary>
        /// Telemetry-1 copy wrappers for sources 1 to 12; telemetry 1 copies the HighPrio slot in
        /// PrivateLedBacklightButtonsCopyTelemetry.
        /// </summary>
        private void PrivateLedBacklightButtonsCopyColor1Telemetry1(object param)
        {
            int source = 1;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 1);
        }

        private void PrivateLedBacklightButtonsCopyColor2Telemetry1(object param)
        {
            int source = 2;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 1);
        }

        private void PrivateLedBacklightButtonsCopyColor3Telemetry1(object param)
        {
            int source = 3;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 1);
        }

        private void PrivateLedBacklightButtonsCopyColor4Telemetry1(object param)
        {
            int source = 4;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 1);
        }

        private void PrivateLedBacklightButtonsCopyColor5Telemetry1(object param)
        {
            int source = 5;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 1);
        }

        private void PrivateLedBacklightButtonsCopyColor6Telemetry1(object param)
        {
            int source = 6;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 1);
        }

        private void PrivateLedBacklightButtonsCopyColor7Telemetry1(object param)
        {
            int source = 7;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 1);
        }

        private void PrivateLedBacklightButtonsCopyColor8Telemetry1(object param)
        {
            int source = 8;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 1);
        }

        private void PrivateLedBacklightButtonsCopyColor9Telemetry1(object param)
        {
            int source = 9;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 1);
        }

        private void PrivateLedBacklightButtonsCopyColor10Telemetry1(object param)
        {
            int source = 10;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 1);
        }

        private void PrivateLedBacklightButtonsCopyColor11Telemetry1(object param)
        {
            int source = 11;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 1);
        }

        private void PrivateLedBacklightButtonsCopyColor12Telemetry1(object param)
        {
            int source = 12;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 1);

        }

        /// <summary>
        /// Telemetry-2 copy wrappers for sources 1 to 12; these copy the MedPrio slot.
        /// </summary>
        private void PrivateLedBacklightButtonsCopyColor1Telemetry2(object param)
        {
            int source = 1;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 2);
        }

        private void PrivateLedBacklightButtonsCopyColor2Telemetry2(object param)
        {
            int source = 2;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 2);
        }

        private void PrivateLedBacklightButtonsCopyColor3Telemetry2(object param)
        {
            int source = 3;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 2);
        }

        private void PrivateLedBacklightButtonsCopyColor4Telemetry2(object param)
        {
            int source = 4;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 2);
        }

        private void PrivateLedBacklightButtonsCopyColor5Telemetry2(object param)
        {
            int source = 5;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 2);
        }

        private void PrivateLedBacklightButtonsCopyColor6Telemetry2(object param)
        {
            int source = 6;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 2);
        }

        private void PrivateLedBacklightButtonsCopyColor7Telemetry2(object param)
        {
            int source = 7;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 2);
        }

        private void PrivateLedBacklightButtonsCopyColor8Telemetry2(object param)
        {
            int source = 8;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 2);
        }

        private void PrivateLedBacklightButtonsCopyColor9Telemetry2(object param)
        {
            int source = 9;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 2);
        }

        private void PrivateLedBacklightButtonsCopyColor10Telemetry2(object param)
        {
            int source = 10;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 2);
        }

        private void PrivateLedBacklightButtonsCopyColor11Telemetry2(object param)
        {
            int source = 11;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 2);
        }

        private void PrivateLedBacklightButtonsCopyColor12Telemetry2(object param)
        {
            int source = 12;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 2);

        }



        /// <summary>
        /// Telemetry-3 copy wrappers for sources 1 to 12; these copy the LowPrio slot.
        /// </summary>
        private void PrivateLedBacklightButtonsCopyColor1Telemetry3(object param)
        {
            int source = 1;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 3);
        }

        private void PrivateLedBacklightButtonsCopyColor2Telemetry3(object param)
        {
            int source = 2;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 3);
        }

        private void PrivateLedBacklightButtonsCopyColor3Telemetry3(object param)
        {
            int source = 3;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 3);
        }

        private void PrivateLedBacklightButtonsCopyColor4Telemetry3(object param)
        {
            int source = 4;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 3);
        }

        private void PrivateLedBacklightButtonsCopyColor5Telemetry3(object param)
        {
            int source = 5;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 3);
        }

        private void PrivateLedBacklightButtonsCopyColor6Telemetry3(object param)
        {
            int source = 6;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 3);
        }

        private void PrivateLedBacklightButtonsCopyColor7Telemetry3(object param)
        {
            int source = 7;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 3);
        }

        private void PrivateLedBacklightButtonsCopyColor8Telemetry3(object param)
        {
            int source = 8;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 3);
        }

        private void PrivateLedBacklightButtonsCopyColor9Telemetry3(object param)
        {
            int source = 9;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 3);
        }

        private void PrivateLedBacklightButtonsCopyColor10Telemetry3(object param)
        {
            int source = 10;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 3);
        }

        private void PrivateLedBacklightButtonsCopyColor11Telemetry3(object param)
        {
            int source = 11;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 3);
        }

        private void PrivateLedBacklightButtonsCopyColor12Telemetry3(object param)
        {
            int source = 12;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyTelemetry(source, destination, 3);
        }

        /// <summary>
        /// RevLED copy wrappers for sources 1 to 12. Besides the RPM colour they copy both
        /// thresholds and the mode flag, and the copy sets m_Copied.
        /// </summary>
        private void PrivateLedBacklightButtonsCopyColor1RevLEDs(object param)
        {
            int source = 1;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyRevLEDs(source, destination);
        }

        private void PrivateLedBacklightButtonsCopyColor2RevLEDs(object param)
        {
            int source = 2;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyRevLEDs(source, destination);
        }

        private void PrivateLedBacklightButtonsCopyColor3RevLEDs(object param)
        {
            int source = 3;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyRevLEDs(source, destination);
        }

        private void PrivateLedBacklightButtonsCopyColor4RevLEDs(object param)
        {
            int source = 4;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyRevLEDs(source, destination);
        }

        private void PrivateLedBacklightButtonsCopyColor5RevLEDs(object param)
        {
            int source = 5;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyRevLEDs(source, destination);
        }

        private void PrivateLedBacklightButtonsCopyColor6RevLEDs(object param)
        {
            int source = 6;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyRevLEDs(source, destination);
        }

        private void PrivateLedBacklightButtonsCopyColor7RevLEDs(object param)
        {
            int source = 7;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyRevLEDs(source, destination);
        }

        private void PrivateLedBacklightButtonsCopyColor8RevLEDs(object param)
        {
            int source = 8;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyRevLEDs(source, destination);
        }

        private void PrivateLedBacklightButtonsCopyColor9RevLEDs(object param)
        {
            int source = 9;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyRevLEDs(source, destination);
        }

        private void PrivateLedBacklightButtonsCopyColor10RevLEDs(object param)
        {
            int source = 10;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyRevLEDs(source, destination);
        }

        private void PrivateLedBacklightButtonsCopyColor11RevLEDs(object param)
        {
            int source = 11;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyRevLEDs(source, destination);
        }

        private void PrivateLedBacklightButtonsCopyColor12RevLEDs(object param)
        {
            int source = 12;
            int destination = Convert.ToInt32(param);

            PrivateLedBacklightButtonsCopyRevLEDs(source, destination);

        }



        /// <summary>
        /// Copies only the constant colour from one 1-based button to another, stores the profile
        /// and sends all constant colours. Telemetry and RPM settings of the destination are left
        /// unchanged.
        /// </summary>
        private void PrivateLedBacklightButtonsCopy(int source, int destination)
        {

            
             FeaturePropertyAggregation driveData = _ProfileHandler.FeaturePropertyGet();

            if (driveData.HasButtonLed)
            {
                var cfg = driveData.ButtonLedProfileCopyGet;

                // Count <= index means the index is out of range. Example: 4 LEDs and destination
                // 5 gives 4 <= 4, so the copy is logged and skipped; destination 4 gives 4 <= 3,
                // which is false, and the copy proceeds.
                if (cfg.GetCurrentButtonLeds().Count <= source - 1 || cfg.GetCurrentButtonLeds().Count <= destination-1)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Model ViewModel mismatch in Backlight Buttons Failed to Copy ButtonLed");
                    return;
                }

                var buttonLedSource = cfg.GetCurrentButtonLeds()[source-1];

                cfg.GetConstantColor();

                // The destination receives the result of DeepCopy on the source colour rather than
                // the source object itself.
                cfg.GetCurrentButtonLeds()[destination-1].ConstantColor = buttonLedSource.ConstantColor.DeepCopy();

                // Stored before sending, because PrivateDataSet rereads the profile from the
                // handler and sends what is stored at that moment.
                SetPropertys(cfg);

                PrivateDataSet();
            }

        }

        /// <summary>
        /// Telemetry 3 low prio
        /// Telemetry 2 medium prio
        /// Telemetry first high prio
        /// </summary>
        private void PrivateLedBacklightButtonsCopyTelemetry(int source, int destination, int telemetry) 
        {

           
             // Uses the same range check and the same store-then-send order as the constant-colour
             // copy. Only the chosen priority slot of the destination is replaced; a telemetry
             // value other than 1, 2 or 3 replaces nothing but still stores and resends.
             FeaturePropertyAggregation driveData = _ProfileHandler.FeaturePropertyGet();

            if (driveData.HasButtonLed)
            {
                var cfg = driveData.ButtonLedProfileCopyGet;

                if (cfg.GetCurrentButtonLeds().Count <= source - 1 || cfg.GetCurrentButtonLeds().Count <= destination - 1)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Model ViewModel mismatch in Backlight Buttons Failed to Copy ButtonLed");
                    return;
                }

                var buttonLedSource = cfg.GetCurrentButtonLeds()[source-1];

                cfg.GetConstantColor();

                if (telemetry == 3)
                {
                    cfg.GetCurrentButtonLeds()[destination-1].Telemetry.LowPrio = buttonLedSource.Telemetry.LowPrio.DeepCopy();
                }
                else if (telemetry == 2)
                {
                    cfg.GetCurrentButtonLeds()[destination-1].Telemetry.MedPrio = buttonLedSource.Telemetry.MedPrio.DeepCopy();
                }
                else if (telemetry == 1)
                {
                    cfg.GetCurrentButtonLeds()[destination-1].Telemetry.HighPrio = buttonLedSource.Telemetry.HighPrio.DeepCopy();
                }


                SetPropertys(cfg);

                PrivateDataSet();
            }

        }

        /// <summary>
        /// Copies a button's RPM settings: the colour through DeepCopy, the raw and percentage
        /// thresholds and the RevLed mode flag, then stores the profile and resends the constant
        /// colours.
        /// </summary>
        private void PrivateLedBacklightButtonsCopyRevLEDs(int source, int destination)
        {

            
            FeaturePropertyAggregation driveData = _ProfileHandler.FeaturePropertyGet();

            if (driveData.HasButtonLed)
            {
                var cfg = driveData.ButtonLedProfileCopyGet;

                if (cfg.GetCurrentButtonLeds().Count <= source - 1 || cfg.GetCurrentButtonLeds().Count <= destination - 1)
                {
                    LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "Model ViewModel mismatch in Backlight Buttons Failed to Copy ButtonLed");
                    return;
                }

                var buttonLedSource = cfg.GetCurrentButtonLeds()[source - 1];

                cfg.GetConstantColor();

                // All four RPM fields are taken from the same source entry, so the destination's
                // colour, thresholds and mode always match the source after the copy.
                cfg.GetCurrentButtonLeds()[destination - 1].RPM.Color = buttonLedSource.RPM.Color.DeepCopy();
                cfg.GetCurrentButtonLeds()[destination - 1].RPM.RawThreshhold = buttonLedSource.RPM.RawThreshhold;
                cfg.GetCurrentButtonLeds()[destination - 1].RPM.PrecentageThreshhold = buttonLedSource.RPM.PrecentageThreshhold;
                cfg.GetCurrentButtonLeds()[destination - 1].RPM.RevLedModeEnabled = buttonLedSource.RPM.RevLedModeEnabled; 

                SetPropertys(cfg);

                PrivateDataSet();
            }

            // Reached after a successful copy and also when no profile exists, but not after the
            // range check returns. Once set, the next RevLed or telemetry handler call is
            // suppressed.
            m_Copied = true;


        }

        void PrivateLedBacklightButtonsRevLedModeDisable()
        {

        }



        /// <summary>
        /// GameSupportType is stored on the tab first. The value 3 clears the game and
        /// live-telemetry flags; every other value sets both.
        /// </summary>
        public void EventGameDetected(short GameSupportType)
        {


            m_PCUiUserControlTabLed.GameSupportType = GameSupportType;

            if (GameSupportType == 3)
            {
                m_IsGameDetected = false;
                m_PCUiUserControlTabLed.IsTelemetryLive = false;
            }
            else
            {
                m_IsGameDetected = true;
                m_PCUiUserControlTabLed.IsTelemetryLive = true;
            }
        }


        /// <summary>
        /// Sets both flags without a support type, so the tab keeps whatever GameSupportType it
        /// had.
        /// </summary>
        public void EventGameDetected()
        {
            m_IsGameDetected = true;

            m_PCUiUserControlTabLed.IsTelemetryLive = true;

        }

        /// <summary>
        /// Uninitialize runs while m_IsGameDetected is still true, so the constant colours are
        /// resent before the flags are cleared; clearing the flag first would skip that resend.
        /// </summary>
        public void EventGameRemoved()
        {
            Uninitialize();
            m_IsGameDetected = false;

            m_PCUiUserControlTabLed.IsTelemetryLive = false;
        }

        public void EventTelemetryDataReady()
        { }

        public void EventTelemetryDataStopped()
        { }




    }
}
