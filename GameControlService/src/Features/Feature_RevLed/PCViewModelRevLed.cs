/*
 * Keeps one rev-LED profile in view-model form: the wheel copy or the base copy, chosen once by
 * the constructor argument, and exposes it to the view through binding objects, slider properties
 * and commands. Every user edit follows the same path: deep-copy `_RevLedProfile`, change the
 * copy, and hand it to the profile handler through `SetProfile`. New profiles come back only
 * through `UpdateViewFromSettings`, which the constructor registers with the handler. That method
 * replaces `_RevLedProfile` and refreshes the bindings while `_IsViewModelUpdating` is set, so the
 * change handlers don't write the refresh back. `m_Gear` chooses which gear profile the sliders
 * and colour strips edit. Device and game events update the shared tab singleton and the supported
 * and enabled state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace GameControlService.Features.Feature_RevLed
{
    /// <summary>
    /// One instance serves one profile slot. `IsBase` is fixed at construction, so the wheel and
    /// the base each need their own instance, and the two share the `PCUiUserControlTabLed`
    /// singleton.
    /// </summary>
    public class PCViewModelRevLed : INotifyPropertyChanged
    {
        /// <summary>
        /// Both game ids stay -1 until `EventGameDetected` stores them. `IsSupportedByGame`
        /// compares them, and `EventGameRemoved` passes whatever was stored last back into
        /// `SetGameId`.
        /// </summary>
        private int _MajorGameId = -1;
        private int _MinorGameId = -1;

        /// <summary>
        /// Set once by the constructor. It supplies profiles through `FeaturePropertyGet` and the
        /// registered callback, and it receives every change through `FeaturePropertySet`.
        /// </summary>
        private IVelvalioProfileHandler  _FanalabProfileHandler;
        /// <summary>
        /// Replaced on each successful `UpdateViewFromSettings`, and null until the first one. Only
        /// `EventGameDetected` and `EventGameRemoved` check for null; the other members dereference
        /// it directly, so they need a profile to be loaded first.
        /// </summary>
        public RevLedProfile            _RevLedProfile;
        /// <summary>
        /// The gear profile that the sliders and colour bindings read and write. It is chosen by
        /// `GetGearProfileOrDefault` during a refresh or by `PrivateChangeGear` on a gear step, and
        /// setters change it in place before storing it.
        /// </summary>
        private RevLedGearProfile       _RevLedGearProfile;
        private bool                    _IsSupported = true;
        /// <summary>
        /// While true, the view-change handlers return at once. It is set only around the binding
        /// refresh in `UpdateViewFromSettings`.
        /// </summary>
        private bool                    _IsViewModelUpdating = false;
        /// <summary>
        /// Set from the attached rim in `EventWheelArrived` and reset to true by
        /// `EventWheelRemoved`. The public setter writes the same field.
        /// </summary>
        private bool _IsBrightnessSupported = true;
        public bool IsBrightnessSupported { get => _IsBrightnessSupported; set => _IsBrightnessSupported = value; }
        private PCUiUserControlTabLed _PCUiUserControlTabLed = PCUiUserControlTabLed.Instance;

        /// <summary>
        /// Always holds exactly three rows once `CreateTelemetryList` has run: index 0 pit lane, 1
        /// pit limiter, 2 flash. `UpdateTelemetryListFromSettings` depends on those indices.
        /// </summary>
        private ObservableCollection<PCLedRevAndFlagControlBindingValue>    m_TelemetryDataList = new ObservableCollection<PCLedRevAndFlagControlBindingValue>();

        /// <summary>
        /// Signed gear number: 0 is neutral, or the single default profile when per-gear mode is
        /// off. Negative values are reverse gears and positive values are forward gears. The gear
        /// buttons keep it between -1 and 8.
        /// </summary>
        private int             m_Gear = 0;
        public  int             m_MinGear = 0;

        /// <summary>
        /// These backing strings are rebuilt by `UpdateGearStringsFromSettings` and the gear
        /// handlers. `GetGearFromGearString` parses `m_GearString` back into a number, so its
        /// format matters.
        /// </summary>
        public string           m_GearString        = "";
        public string           m_MinGearString     = "N";
        public string           m_MaxGearString     = "N";

		/// <summary>
		/// Both colour bindings are loaded from the same strip by `UpdateRPMViewFromSetting`.
		/// `PrivateGearPropertyViewNotify` reads back only the binding that belongs to the active
		/// mode, percentage or raw.
		/// </summary>
		private PCLedRevAndFlagControlBindingValue  m_RevLedPercentageControlBindingValue = new PCLedRevAndFlagControlBindingValue();
		private PCLedRevAndFlagControlBindingValue  m_RevLedRawControlBindingValue = new PCLedRevAndFlagControlBindingValue();
        /// <summary>
        /// Toggle bindings for raw mode, enable, brightness, supported and per-gear mode. Their
        /// commands and handlers are attached in `CreateTelemetryList`.
        /// </summary>
        private ControlBindingValue m_RevLedRawEnableControlBindingValue = new ControlBindingValue();
        private ControlBindingValue m_RevLedEnableControlBindingValue = new ControlBindingValue();
        private ControlBindingValue m_RevLedBrightnessControlBindingValue = new ControlBindingValue();
        private ControlBindingValue m_RevLedSupportedControlBindingValue = new ControlBindingValue();
        private ControlBindingValue m_RevLedPerGearEnableControlBindingValue = new ControlBindingValue();

        /// <summary>
        /// Each command is created on first access by its property and reused after that.
        /// </summary>
        private ICommand        m_ButtonGearUpClicked;
        private ICommand        m_ButtonGearDownClicked;
        private ICommand        m_ButtonHighestGearDeletetClicked;
        private ICommand        m_ButtonLowestGearDeletetClicked;
        private ICommand        m_CommandTelemetryListDefault;
        private ICommand        m_CommandRPMDefault;

        /// <summary>
        /// Selects which copy `SetProfile` writes and which slot `UpdateViewFromSettings` reads. It
        /// is assigned only in the constructor.
        /// </summary>
        private bool IsBase = false;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Passing null, as many callers do, makes WPF refresh every property bound to this object,
        /// including all the slider getters.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Only the base or wheel rev-LED copy is filled in. All seven constructor arguments stay
        /// null, so the handler gets a single rev-LED value per call. The view sees the stored
        /// result only when `UpdateViewFromSettings` next runs.
        /// </summary>
        public void SetProfile(RevLedProfile Profile)
        {
            FeaturePropertyAggregation FeatureSetter = new FeaturePropertyAggregation(null, null, null, null, null, null, null); // do not change mapping
            if (IsBase)
            {
                FeatureSetter.RevLedBaseCopySet = Profile;
            }
            else
            {
                FeatureSetter.RevLedWheelCopySet = Profile;
            }
            _FanalabProfileHandler.FeaturePropertySet(FeatureSetter);
        }
        /// <summary>
        /// Builds the same profile that `DefaultProfil` returns, with the RPM part first and then
        /// the telemetry part, and stores it in the active slot. This replaces every gear profile
        /// and colour.
        /// </summary>
        public void Reset()
        {
            RevLedProfile Default = new RevLedProfile();
            Default.IsEnabled = true;
            PCBehaviorRPMDefault(Default);
            TelmetryListDefault(Default);
            SetProfile(Default);
        }

        /// <summary>
        /// Returns without changing anything when the handler has no profile for this slot, so the
        /// previous profile and bindings stay. The gear is clamped before the gear profile is
        /// looked up, and that profile must be known before the RPM view and the slider getters can
        /// read it.
        /// </summary>
        public void UpdateViewFromSettings (FeaturePropertyAggregation Profiles)
        {
            if (IsBase)
            {
                if (!Profiles.HasRevLedBase)
                    return;
                _RevLedProfile = Profiles.RevLedBaseCopyGet;
            }
            else
            {
                if (!Profiles.HasRevLedWheel)
                    return;
                _RevLedProfile = Profiles.RevLedWheelCopyGet;
            }
            // The binding values below change while this flag is true. The handlers
            // `PrivateGearPropertyViewNotify`, `PrivateBrightnessPropertyViewNotivy` and
            // `PrivateRevLedPropViewHasChanged` then return early instead of storing half-loaded
            // values.
            _IsViewModelUpdating = true;

            _IsSupported = true;
            m_RevLedEnableControlBindingValue.BoolValue = _RevLedProfile.IsEnabled;
            m_RevLedSupportedControlBindingValue.BoolValue = _RevLedProfile.IsSupported;

            m_RevLedBrightnessControlBindingValue.IntValue = _RevLedProfile.Brightness;

            // Keeps the previous gear selection across reloads where possible. For example, in
            // per-gear mode with 3 forward and 1 backward gears, `m_Gear` 5 becomes 2 and -3
            // becomes -1; with per-gear mode off it always becomes 0.
            m_Gear = FitGear2Range(_RevLedProfile, m_Gear);
            // Passed by ref because the lookup can reset `m_Gear` to 0 when the gear has no
            // profile. The gear strings built a few lines later then match the profile actually
            // shown.
            _RevLedGearProfile = GetGearProfileOrDefault(_RevLedProfile, ref m_Gear);

            UpdateRawEnableFromSetting(_RevLedProfile);
            UpdateGearEnableFromSetting(_RevLedProfile);
            UpdateRPMViewFromSetting(_RevLedProfile, _RevLedGearProfile);
            UpdateTelemetryListFromSettings(_RevLedProfile);
            UpdateGearStringsFromSettings(_RevLedProfile);
            // Raised only after every binding and string has been rebuilt, so the view reads a
            // consistent state in a single pass.
            NotifyPropertyChanged(null);
            _IsViewModelUpdating = false;
        }

        private void RevLedsTelemetryDataListIsExpanded()
        {
        }


        private void RevLedsIsExpanded()
        {
        }

        /// <summary>
        /// Clamps a gear to the profile's gear counts. With `BackwardGearsCount` 1, -2 returns -1.
        /// With `ForwardGearsCount` 3, both 3 and 4 return 2. When per-gear mode
        /// is off the result is always 0.
        /// </summary>
        private int FitGear2Range(RevLedProfile Profile, int CurrentGear)
        {
            if (!Profile.IsPerGearMode)
                return 0;
            if (CurrentGear < 0 && CurrentGear < -Profile.BackwardGearsCount)                               // -Gear is 1 based so use <
                return -Profile.BackwardGearsCount;                                                         // - to get neg CurrentGear
            if (CurrentGear > 0 && CurrentGear >= Profile.ForwardGearsCount)
                return Profile.ForwardGearsCount - 1;
            return CurrentGear;
        }
        /// <summary>
        /// The second argument is true when per-gear mode is off, which asks for the default slot.
        /// A null result falls back to `RevLedGearDefault` and sets the caller's gear to 0 through
        /// the ref parameter.
        /// </summary>
        private RevLedGearProfile GetGearProfileOrDefault(RevLedProfile Profile, ref int CurrentGear)
        {
            RevLedGearProfile GetGearProfile = Profile.RPMGearProfileGet(CurrentGear, !Profile.IsPerGearMode);
            if (GetGearProfile == null)
            {
                GetGearProfile      = Profile.RevLedGearDefault;                        /// DEFAULT PROFIL
                CurrentGear         = 0;                                                // faul save // gears lost
            }
            return GetGearProfile;
        }
        /// <summary>
        /// `BoolValue` mirrors `IsInRawMode`. The label text is the same in both branches.
        /// </summary>
        private void UpdateRawEnableFromSetting(RevLedProfile Profile)
        {
            if (Profile.IsInRawMode)
            {
                m_RevLedRawEnableControlBindingValue.BoolValue = true;
                m_RevLedRawEnableControlBindingValue.Label = "LED Value Mode";
            }
            else
            {
                m_RevLedRawEnableControlBindingValue.BoolValue = false;
                m_RevLedRawEnableControlBindingValue.Label = "LED Value Mode";
            }
        }
        /// <summary>
        /// The strip comes from the active mode: `ColorRaw` in raw mode, otherwise
        /// `ColorPerecentage`. Both bindings are then loaded with it, so the two bindings always
        /// show the same strip right after this call.
        /// </summary>
        private void UpdateRPMViewFromSetting(RevLedProfile Profile, RevLedGearProfile GearProfile)
        {
            LedColorStrip ColorStrip = null;
            if (Profile.IsInRawMode)
            {
                ColorStrip = GearProfile.ColorRaw;
            }
            else
            {
                ColorStrip = GearProfile.ColorPerecentage;
            }

            PCViewModelRevLEDModelConverter.ColorStripSet(m_RevLedPercentageControlBindingValue, ColorStrip);
            PCViewModelRevLEDModelConverter.ColorStripSet(RevLedRawControlBindingValue, ColorStrip);
        }

        /// <summary>
        /// Rows are addressed by index here, but written back by label in
        /// `PrivateCreateModelFromViewModel`. The labels set here must therefore stay equal to the
        /// strings compared there, or edits to a row are no longer stored.
        /// </summary>
        private void UpdateTelemetryListFromSettings(RevLedProfile Profile)
        {
            PCLedRevAndFlagControlBindingValue dataTelemetryPitLane = m_TelemetryDataList[0];
            PCViewModelRevLEDModelConverter.ColorStripSet(dataTelemetryPitLane, Profile.PitLaneColorStrip);
            dataTelemetryPitLane.IsDisabled = !Profile.IsPitLaneEnabled;
            dataTelemetryPitLane.IsOnTelemetryList = true;
            dataTelemetryPitLane.IsTelemetryAvailable = true;
            dataTelemetryPitLane.HasRevLedInterval = true;
            dataTelemetryPitLane.Interval = Profile.PitLaneInterval;
            dataTelemetryPitLane.Label  = "Pitlane";

            PCLedRevAndFlagControlBindingValue dataTelemetryPitLimiter = m_TelemetryDataList[1];
            PCViewModelRevLEDModelConverter.ColorStripSet(dataTelemetryPitLimiter, Profile.PitLimiterColorStrip);
            dataTelemetryPitLimiter.IsDisabled = !Profile.IsPitLimiterEnabled;
            dataTelemetryPitLimiter.IsOnTelemetryList = true;
            dataTelemetryPitLimiter.IsTelemetryAvailable = true;
            dataTelemetryPitLimiter.HasRevLedInterval = true;
            dataTelemetryPitLimiter.Interval = Profile.PitLimiterInterval;
            dataTelemetryPitLimiter.Label = "Pit Limiter";

            // The flash row has no interval control: `HasRevLedInterval` is false here, and the
            // write-back stores no interval for it.
            PCLedRevAndFlagControlBindingValue dataTelemetryFlash = m_TelemetryDataList[2];
            PCViewModelRevLEDModelConverter.ColorStripSet(dataTelemetryFlash, Profile.FlashColorStrip);
            dataTelemetryFlash.IsDisabled = !Profile.IsFlashEnabled;
            dataTelemetryFlash.IsOnTelemetryList = true;
            dataTelemetryFlash.IsTelemetryAvailable = true;
            dataTelemetryFlash.HasRevLedInterval = false;
            dataTelemetryFlash.Label = "RPM Flash";
        }
        private void UpdateGearStringsFromSettings(RevLedProfile Profile)
        {
            // `MinGear` and `MaxGear` are gear counts, not gear numbers; the two helpers turn them
            // into labels.
            PrivateUpdateMinGearString (Profile.BackwardGearsCount);
            PrivateUpdateMaxGearString (Profile.ForwardGearsCount);
            PrivateUpdateGearString(Profile);
        }
        private void UpdateGearEnableFromSetting(RevLedProfile profile)
        {
            if (profile.IsPerGearMode)
            {
                m_RevLedPerGearEnableControlBindingValue.BoolValue = true;
                m_RevLedPerGearEnableControlBindingValue.Label = "Gear Mode";
            }
            else
            {
                m_RevLedPerGearEnableControlBindingValue.BoolValue = false;
                m_RevLedPerGearEnableControlBindingValue.Label = "Gear Mode";
            }
        }
        /// <summary>
        /// Only in raw mode, this widens the stored UI slider range so that it covers the gear's
        /// raw thresholds with 250 to spare; it never narrows the range. For example, `MinRPMUI`
        /// 1000 with lowest threshold 800 becomes 550, and `MaxRPMUI` 8000 with highest threshold
        /// 8200 becomes 8450. At most one copy is made and stored.
        /// </summary>
        private void UpdateRPMSliderRange(RevLedProfile Profile, RevLedGearProfile GearProfile)
        {
            if (GearProfile == null)
                return;
            if (!Profile.IsInRawMode)
                return;
            int NewMin = GearProfile.MinRPMRawThreshold();
            int NewMax = GearProfile.MaxRPMRawThreshold();

            RevLedProfile  NewProfile = null;
            if (Profile.MinRPMUI > NewMin)
            {                                                   
                NewProfile = Profile.DeepCopy();
                // A minimum of 250 or less maps to 0, so the unsigned subtraction below never goes
                // negative. For example, 251 gives 1.
                if (NewMin <= 250)
                    NewProfile.MinRPMUI = 0;
                else
                    NewProfile.MinRPMUI = (uint)NewMin - 250;
            }
            if (Profile.MaxRPMUI < NewMax)
            {                                                   
                if (NewProfile == null)
                    NewProfile = Profile.DeepCopy();
                NewProfile.MaxRPMUI = (uint)NewMax + 250;
            }
            if (NewProfile != null)
                SetProfile(NewProfile);
        }

        /// <summary>
        /// Builds the label that `GetGearFromGearString` parses back. With per-gear mode off it is
        /// "Default"; otherwise 0 gives "N", -1 gives "R", -2 gives "R2", and 3 gives "3".
        /// </summary>
        private void PrivateUpdateGearString(RevLedProfile Profile)
        {
            if (!Profile.IsPerGearMode)
            {
                GearString = "Default";
                return;
            }
            if (m_Gear == 0)
            {
                GearString = "N";
            }
            else if (m_Gear < 0)
            {
                GearString = "R" + (m_Gear < -1 ? Math.Abs(m_Gear).ToString() : "");
            }
            else
                GearString = Math.Abs(m_Gear).ToString();
        }
        /// <summary>
        /// The argument is the backward gear count. 0 gives "N", 1 gives "R", and 2 gives "R2".
        /// </summary>
        private void PrivateUpdateMinGearString(int MinGear)
        {
            if (MinGear == 0)
                MinGearString = "N";
            else
                MinGearString = "R" + (MinGear > 1 ? Math.Abs(MinGear).ToString() : "");
        }
        /// <summary>
        /// The argument is the forward gear count, shown as the count minus one. A count of 1 gives
        /// "N" and a count of 3 gives "2"; a count of 0 gives "1" because of `Math.Abs`.
        /// </summary>
        private void PrivateUpdateMaxGearString(int MaxGear)
        {
            if (MaxGear - 1 == 0)
                MaxGearString = "N";
            else
            {
                int Num = Math.Abs(MaxGear-1);
                MaxGearString = Num.ToString();
            }
        }



        /// <summary>
        /// A list assigned through the setter doesn't get the handlers and commands that
        /// `CreateTelemetryList` attaches. It must also hold at least three rows, because
        /// `UpdateTelemetryListFromSettings` indexes rows 0 to 2.
        /// </summary>
        public ObservableCollection<PCLedRevAndFlagControlBindingValue> TelemetryData
        {
            get { return m_TelemetryDataList; }
            set { m_TelemetryDataList = value; }
        }

        /// <summary>
        /// The toggle commands flip the value held in the stored profile instead of reading the
        /// binding. Repeated clicks before a refresh therefore all flip the same stored value.
        /// </summary>
        private void PrivateRevLedBaseRawEnabledCheckedCommand()
        {
            RevLedProfile RevLedSettings = _RevLedProfile.DeepCopy();
            RevLedSettings.IsInRawMode = !RevLedSettings.IsInRawMode;
            SetProfile(RevLedSettings);
        }
        private void PrivateRevLedEnableCheckedCommand()
        {
            RevLedProfile RevLedSettings = _RevLedProfile.DeepCopy();
            RevLedSettings.IsEnabled = !RevLedSettings.IsEnabled;
            SetProfile(RevLedSettings);
        }
        /// <summary>
        /// When a profile with no forward gears is switched, the value that
        /// `CreateDefaultGearProfile` returns (null) is appended, so the forward list has one entry
        /// before the profile is stored.
        /// </summary>
        private void PrivateRevLedPerGearEnableCheckedCommand()
        {
            RevLedProfile RevLedSettings = _RevLedProfile.DeepCopy();
            RevLedSettings.IsPerGearMode = !RevLedSettings.IsPerGearMode;
            if (RevLedSettings.ForwardGearsCount == 0)
                RevLedSettings.RevLedGearsForward.Add(CreateDefaultGearProfile());
            SetProfile(RevLedSettings);
        }
        /// <summary>
        /// Runs for any property change on either colour binding; the sender is not used. The
        /// active mode's binding is read back into `_RevLedGearProfile` in place, and that profile
        /// is stored at `m_Gear`, or in the default slot when per-gear mode is off.
        /// </summary>
        private void PrivateGearPropertyViewNotify(object sender, PropertyChangedEventArgs e)
        {
            if (_IsViewModelUpdating)
            {
                return;
            }
            RevLedProfile RevLedSettings = _RevLedProfile.DeepCopy();
            if (RevLedSettings.IsInRawMode)
            {
                LedColorStrip wheelRevLed = PCViewModelRevLEDModelConverter.ColorStripGet2(m_RevLedRawControlBindingValue);
                _RevLedGearProfile.ColorRaw = wheelRevLed;
            }
            else
            {
                LedColorStrip wheelRevLed = PCViewModelRevLEDModelConverter.ColorStripGet2(m_RevLedPercentageControlBindingValue);
                _RevLedGearProfile.ColorPerecentage = wheelRevLed;
            }
            RevLedSettings.RPMGearProfileSetOrAppend(_RevLedGearProfile, m_Gear, !_RevLedProfile.IsPerGearMode);
            SetProfile(RevLedSettings);
        }
        /// <summary>
        /// Copies the profile-level brightness from the brightness binding. This is separate from
        /// the per-gear `SliderValueBrightness`.
        /// </summary>
        private void PrivateBrightnessPropertyViewNotivy(object sender, PropertyChangedEventArgs e)
        {
            if (_IsViewModelUpdating)
            {
                return;
            }
            RevLedProfile RevLedSettings = _RevLedProfile.DeepCopy();
            RevLedSettings.Brightness = m_RevLedBrightnessControlBindingValue.IntValue;
            SetProfile(RevLedSettings);
        }
        /// <summary>
        /// Restores pit lane and pit limiter colours, enables both with interval 0, and sets
        /// brightness to 100. The flash row is left unchanged. Afterwards the telemetry list in the
        /// tab is expanded.
        /// </summary>
        private void PrivateCommandRevLedDefault(object param)
        {
            RevLedProfile RevLedSettings = _RevLedProfile.DeepCopy();
            RevLedSettings.PitLaneColorStrip            = PCViewModelRevLed.WheelIsInPitRevLedDefault();
            RevLedSettings.IsPitLimiterEnabled                   = true;
            RevLedSettings.PitLimiterInterval                  = 0;
            RevLedSettings.PitLimiterColorStrip          = PCViewModelRevLed.WheelIsPitLimiterOnDefault();
            RevLedSettings.IsPitLaneEnabled                     = true;
            RevLedSettings.PitLaneInterval                    = 0;
            RevLedSettings.Brightness = 100;                                     // max
            SetProfile(RevLedSettings);
            _PCUiUserControlTabLed.RevLedsTelemetryDataListIsExpanded = true;
        }

        /// <summary>
        /// Stores the given gear profile at `m_Gear`, or in the default slot when per-gear mode is
        /// off. Every slider setter uses this after changing `_RevLedGearProfile`.
        /// </summary>
        private void PrivateSetPropertiesGear(RevLedGearProfile revLedGearProperty)
        {
            RevLedProfile RevLedSettings = _RevLedProfile.DeepCopy();
            RevLedSettings.RPMGearProfileSetOrAppend(revLedGearProperty, m_Gear, !_RevLedProfile.IsPerGearMode);
            SetProfile(RevLedSettings);
        }
        /// <summary>
        /// `m_Gear` is updated before either branch, so the strings and sliders follow the new
        /// gear. If that gear has no profile yet, the view shows `RevLedGearDefault` and a copy of
        /// the profile is stored with it placed at that gear, so the next lookup finds it. For
        /// example, stepping from 2 to 3 with only three forward entries appends the default
        /// profile as gear 3.
        /// </summary>
        private void PrivateChangeGear(int Gear)
        {
            RevLedGearProfile GearProfile = _RevLedProfile.RPMGearProfileGet(Gear, !_RevLedProfile.IsPerGearMode);
            m_Gear = Gear;
            if (GearProfile == null)
            {
                RevLedProfile  RevLedSettings    = _RevLedProfile.DeepCopy();

                _RevLedGearProfile  = _RevLedProfile.RevLedGearDefault;
                UpdateRPMViewFromSetting(_RevLedProfile, _RevLedGearProfile);

                RevLedSettings.RPMGearProfileSetOrAppend(_RevLedProfile.RevLedGearDefault, Gear, !_RevLedProfile.IsPerGearMode);
                SetProfile(RevLedSettings);
            }
            else
            {
                _RevLedGearProfile = GearProfile;
                UpdateRPMViewFromSetting(_RevLedProfile, _RevLedGearProfile);
            }
        }
        /// <summary>
        /// Resets only the RPM part (gears, thresholds, modes, UI range, flash) and keeps the pit
        /// settings. Afterwards the RPM section in the tab is expanded.
        /// </summary>
        private void PrivateCommandRPMDefault(object param)
        {
            RevLedProfile RevLedSettings = _RevLedProfile.DeepCopy();
            PCBehaviorRPMDefault(RevLedSettings);
            SetProfile(RevLedSettings);

            _PCUiUserControlTabLed.RevLedsIsExpanded = true;
        }

        /// <summary>
        /// Gear up is allowed up to 8. At 7 it is true and the step goes to 8; at 8 it is false.
        /// </summary>
        public bool IsHigherAvaiable
        {
            get
            {
                return m_Gear < 8;
            }
        }
        /// <summary>
        /// `-m_Gear &lt; 1` holds while `m_Gear` is 0 or more. From 0 the step down goes to -1; at
        /// -1 the result is 1 &lt; 1, so it is false and -1 is the lowest gear reachable.
        /// </summary>
        public bool IsLowerAvaiable
        {
            get
            {
                return -m_Gear < 1;
            }
        }
        /// <summary>
        /// The highest forward gear can't be deleted while it is the only one. The delete handler
        /// checks the same count.
        /// </summary>
        public bool IsHigherDeleteAvaiable
        {
            get
            {
                return !(_RevLedProfile.ForwardGearsCount == 1);
            }
        }
        public bool IsLowerDeleteAvaiable
        {
            get
            {
                return !(_RevLedProfile.BackwardGearsCount == 1);
            }
        }

        /// <summary>
        /// The binding setters call these helpers to store the binding's current value in a fresh
        /// copy of the profile.
        /// </summary>
        private void ChangeSettingsRawEnable()
        {
            RevLedProfile RevLedSettings = _RevLedProfile.DeepCopy();
            RevLedSettings.IsInRawMode = m_RevLedRawEnableControlBindingValue.BoolValue;
            SetProfile(RevLedSettings);
        }
        private void ChangeSettingsRevLedEnable()
        {
            RevLedProfile RevLedSettings = _RevLedProfile.DeepCopy();
            RevLedSettings.IsEnabled = m_RevLedEnableControlBindingValue.BoolValue;
            SetProfile(RevLedSettings);
        }
        private void ChangeSettingsBrightness()
        {
            RevLedProfile RevLedSettings = _RevLedProfile.DeepCopy();
            RevLedSettings.Brightness = m_RevLedBrightnessControlBindingValue.IntValue;
            SetProfile(RevLedSettings);
        }
        private void ChangeSettingsGearEnable()
        {
            RevLedProfile RevLedSettings = _RevLedProfile.DeepCopy();
            RevLedSettings.IsPerGearMode = m_RevLedPerGearEnableControlBindingValue.BoolValue;
            SetProfile(RevLedSettings);
        }
        public string GearString    { get { return m_GearString; } set { m_GearString = value; } }


        /// <summary>
        /// This is the number of backward gears, not a signed gear number.
        /// </summary>
        public int  MinGear         { get { return _RevLedProfile.BackwardGearsCount; } }

        public int  MaxGear         { get { return _RevLedProfile.ForwardGearsCount; } }

        public string MinGearString { get { return m_MinGearString; } set { m_MinGearString = value; } }
        public string MaxGearString { get { return m_MaxGearString; } set { m_MaxGearString = value; } }

    /// <summary>
    /// `CanExecute` is always true here. Whether a step is allowed is decided by the `Is…Avaiable`
    /// properties and by the guards inside the handlers.
    /// </summary>
    public ICommand CommanButtonGearUpClicked
        {
            get
            {
                if (m_ButtonGearUpClicked == null)
                {
                    m_ButtonGearUpClicked = new PCUiCommandRelay(
                        param => this.PrivateCommandButtonGearUpClicked(param),
                        param => true
                        );
                }

                return m_ButtonGearUpClicked;
            }
        }
        public ICommand CommanButtonGearDownClicked
        {
            get
            {
                if (m_ButtonGearDownClicked == null)
                {
                    m_ButtonGearDownClicked = new PCUiCommandRelay(
                        param => this.PrivateCommandButtonGearDownClicked(param),
                        param => true
                        );
                }

                return m_ButtonGearDownClicked;
            }
        }

        public ICommand CommandButtonHighestGearDeleteClicked
        {
            get
            {
                if (m_ButtonHighestGearDeletetClicked == null)
                {
                    m_ButtonHighestGearDeletetClicked = new PCUiCommandRelay(
                        param => this.PrivateCommandButtonHighestGearDeleteClicked(param),
                        param => true
                        );
                }

                return m_ButtonHighestGearDeletetClicked;
            }
        }
        public ICommand CommandButtonLowestGearDeleteClicked
        {
            get
            {
                if (m_ButtonLowestGearDeletetClicked == null)
                {
                    m_ButtonLowestGearDeletetClicked = new PCUiCommandRelay(
                        param => this.PrivateCommandButtonLowestGearDeleteClicked(param),
                        param => true
                        );
                }

                return m_ButtonLowestGearDeletetClicked;
            }
        }

        /// <summary>
        /// Refuses to delete the last remaining forward gear. The copy loses its last forward gear,
        /// and if the displayed gear equals the new count the selection moves one lower. For
        /// example, with four forward gears and "3" shown, the count becomes 3 and the selection
        /// moves to 2. `PrivateChangeGear` runs before `SetProfile`, so it still looks gears up in
        /// the profile from before the removal.
        /// </summary>
        private void PrivateCommandButtonHighestGearDeleteClicked(object param)
        {
            if (MaxGear == 1)
                return;
            RevLedProfile RevLedSettings = _RevLedProfile.DeepCopy();
            RevLedSettings.GearForwardRemoveLast();
            if (IsLowerAvaiable && (GetGearFromGearString() == RevLedSettings.ForwardGearsCount))             
            {
                var NewGear = RevLedSettings.ForwardGearsCount - 1;
                PrivateChangeGear(NewGear);
                PrivateUpdateGearString(_RevLedProfile);
            }
            SetProfile(RevLedSettings);
            NotifyPropertyChanged(null);
        }
        /// <summary>
        /// Does nothing when there are no backward gears. Otherwise it removes the last backward
        /// gear from the copy. If `IsHigherAvaiable` holds and the selected gear was the removed
        /// one, `PrivateChangeGear` is called with the new lowest reverse gear (or neutral) before
        /// the copy is stored.
        /// </summary>
        private void PrivateCommandButtonLowestGearDeleteClicked(object param)
        {
            if (MinGear == 0)
                return;
            RevLedProfile RevLedSettings = _RevLedProfile.DeepCopy();
            RevLedSettings.GearBackwardRemoveLast();
            if (IsHigherAvaiable && (m_Gear < -RevLedSettings.BackwardGearsCount))
            {
                var NewGear =  -RevLedSettings.BackwardGearsCount;
                PrivateChangeGear(NewGear);
                PrivateUpdateGearString(_RevLedProfile);
            }
            SetProfile(RevLedSettings);
            NotifyPropertyChanged(null);
        }

        /// <summary>
        /// Returns the magnitude of the displayed gear: "N" gives 0, "R" gives 1, "R2" gives 2, and
        /// "3" gives 3, so reverse gears come back as positive numbers. Any other text that is
        /// not a number, such as "Default", gives 0.
        /// </summary>
        private int GetGearFromGearString()
        {
            int ret = 0;
            if (GearString.Contains("N"))
                return ret;
            else if (GearString.Contains("R") && GearString.Length == 1)
                return 1;
            else if (GearString.Contains("R") && GearString.Length > 1)
                return Convert.ToInt32(GearString.Substring(1));
            else
                return int.TryParse(GearString, out ret) ? ret : 0;
        }
        /// <summary>
        /// The gear string must be rebuilt before the full notify so that the view reads the new
        /// label together with the new gear's slider values.
        /// </summary>
        private void PrivateCommandButtonGearDownClicked(object param)
        {
            if (IsLowerAvaiable)
            {
                var NewGear = m_Gear-1;
                PrivateChangeGear(NewGear);
                PrivateUpdateGearString(_RevLedProfile);
                NotifyPropertyChanged(null);
            }
        }
        private void PrivateCommandButtonGearUpClicked(object param)
        {
            if (IsHigherAvaiable)
            {
                var NewGear = m_Gear + 1;
                PrivateChangeGear(NewGear);
                PrivateUpdateGearString(_RevLedProfile);
                NotifyPropertyChanged(null);
            }
        }
        public PCLedRevAndFlagControlBindingValue RevLedPercentageControlBindingValue
        {
            get { return m_RevLedPercentageControlBindingValue; }
            set { m_RevLedPercentageControlBindingValue = value; }
        }
        /// <summary>
        /// The nine percentage sliders map to indices 0 to 8 of `RPMPercentageThreshold` in the
        /// current gear profile. Each setter changes that profile in place and stores it only when
        /// the value really differs, so a binding that writes back an unchanged value stores
        /// nothing.
        /// </summary>
        public double SliderValuePrecentage1
        {
            get
            {
                return _RevLedGearProfile.RPMPercentageThreshold[0];
            }
            set
            {
                if (value != _RevLedGearProfile.RPMPercentageThreshold[0])
                {
                    _RevLedGearProfile.RPMPercentageThreshold[0] = value;
                    PrivateSetPropertiesGear(_RevLedGearProfile);
                }
            }
        }
        public double SliderValuePrecentage2
        {
            get
            {
                return _RevLedGearProfile.RPMPercentageThreshold[1];
            }
            set
            {
                if ( value != _RevLedGearProfile.RPMPercentageThreshold[1])
                {
                    _RevLedGearProfile.RPMPercentageThreshold[1] = value;
                    PrivateSetPropertiesGear(_RevLedGearProfile);
                }
            }
        }
        public double SliderValuePrecentage3
        {
            get
            {
                return _RevLedGearProfile.RPMPercentageThreshold[2];
            }
            set
            {
                if (value != _RevLedGearProfile.RPMPercentageThreshold[2])
                {
                    _RevLedGearProfile.RPMPercentageThreshold[2] = value;
                    PrivateSetPropertiesGear(_RevLedGearProfile);
                }
            }
        }
        public double SliderValuePrecentage4
        {
            get
            {
                return _RevLedGearProfile.RPMPercentageThreshold[3];
            }
            set
            {
                if ( value != _RevLedGearProfile.RPMPercentageThreshold[3])
                {
                    _RevLedGearProfile.RPMPercentageThreshold[3] = value;
                    PrivateSetPropertiesGear(_RevLedGearProfile);
                }
            }
        }
        public double SliderValuePrecentage5
        {
            get
            {
                return _RevLedGearProfile.RPMPercentageThreshold[4];
            }
            set
            {
                if (value != _RevLedGearProfile.RPMPercentageThreshold[4])
                {
                    _RevLedGearProfile.RPMPercentageThreshold[4] = value;
                    PrivateSetPropertiesGear(_RevLedGearProfile);
                }
            }
        }
        public double SliderValuePrecentage6
        {
            get
            {
                return _RevLedGearProfile.RPMPercentageThreshold[5];
            }
            set
            {
                if (value != _RevLedGearProfile.RPMPercentageThreshold[5])
                {
                    _RevLedGearProfile.RPMPercentageThreshold[5] = value;
                    PrivateSetPropertiesGear(_RevLedGearProfile);
                }
            }
        }
        public double SliderValuePrecentage7
        {
            get
            {
                return _RevLedGearProfile.RPMPercentageThreshold[6];
            }
            set
            {
                if (value != _RevLedGearProfile.RPMPercentageThreshold[6])
                {
                    _RevLedGearProfile.RPMPercentageThreshold[6] = value;
                    PrivateSetPropertiesGear(_RevLedGearProfile);
                }
            }
        }
        public double SliderValuePrecentage8
        {
            get
            {
                return _RevLedGearProfile.RPMPercentageThreshold[7];
            }
            set
            {
                if (value != _RevLedGearProfile.RPMPercentageThreshold[7])
                {
                    _RevLedGearProfile.RPMPercentageThreshold[7] = value;
                    PrivateSetPropertiesGear(_RevLedGearProfile);
                }
            }
        }
        public double SliderValuePrecentage9
        {
            get
            {
                return _RevLedGearProfile.RPMPercentageThreshold[8];
            }
            set
            {
                if (value != _RevLedGearProfile.RPMPercentageThreshold[8])
                {
                    _RevLedGearProfile.RPMPercentageThreshold[8] = value;
                    PrivateSetPropertiesGear(_RevLedGearProfile);
                }
            }
        }
        /// <summary>
        /// The flash threshold works the same way but lives in its own field of the gear profile,
        /// outside the threshold list.
        /// </summary>
        public double SliderValuePrecentageFlash
        {
            get
            {
                return _RevLedGearProfile.RPMFlashPercentageThreshold;
            }
            set
            {
                if (value != _RevLedGearProfile.RPMFlashPercentageThreshold)
                {
                    _RevLedGearProfile.RPMFlashPercentageThreshold = value;
                    PrivateSetPropertiesGear(_RevLedGearProfile);
                }
            }
        }


        public PCLedRevAndFlagControlBindingValue RevLedRawControlBindingValue
        {
            get { return m_RevLedRawControlBindingValue; }
            set { m_RevLedRawControlBindingValue = value; }
        }

        /// <summary>
        /// The raw UI range belongs to the whole profile, not to a gear, and `UpdateRPMSliderRange`
        /// also widens it. The setter casts to uint, so only non-negative values are meaningful.
        /// </summary>
        public int RevLedRawMin
        {
            get
            {
                return (int)_RevLedProfile.MinRPMUI;
            }
            set
            {
                var val = _RevLedGearProfile.MinRPMRawThreshold();
                if (_RevLedProfile.MinRPMUI != value)
                {
                    RevLedProfile Profile = _RevLedProfile.DeepCopy();
                    Profile.MinRPMUI = (uint)value;
                    SetProfile(Profile);
                }
            }
        }
        public int RevLedRawMax
        {
            get
            {
                return (int)_RevLedProfile.MaxRPMUI;
            }
            set
            {
                int val = _RevLedGearProfile.MaxRPMRawThreshold();
                if (_RevLedProfile.MaxRPMUI != value)
                {
                    RevLedProfile Profile = _RevLedProfile.DeepCopy();
                    Profile.MaxRPMUI = (uint) value;
                    SetProfile(Profile);
                }
            }
        }

        /// <summary>
        /// The nine raw sliders map to indices 0 to 8 of `RPMRawThreshold`. The default list holds
        /// ten values, so its last entry has no slider.
        /// </summary>
        public int SliderValueRaw1
        {
            get
            {
                return _RevLedGearProfile.RPMRawThreshold[0];
            }
            set
            {
                if (_RevLedGearProfile.RPMRawThreshold[0] != value)
                {
                    _RevLedGearProfile.RPMRawThreshold[0] = value;
                    PrivateSetPropertiesGear(_RevLedGearProfile);
                }
            }
        }
        public int SliderValueRaw2
        {
            get
            {
                return _RevLedGearProfile.RPMRawThreshold[1];
            }
            set
            {
                if (_RevLedGearProfile.RPMRawThreshold[1] != value)
                {
                    _RevLedGearProfile.RPMRawThreshold[1] = value;
                    PrivateSetPropertiesGear(_RevLedGearProfile);
                }
            }
        }
        public int SliderValueRaw3
        {
            get
            {
                return _RevLedGearProfile.RPMRawThreshold[2];
            }
            set
            {
                if (_RevLedGearProfile.RPMRawThreshold[2] != value)
                {
                    _RevLedGearProfile.RPMRawThreshold[2] = value;
                    PrivateSetPropertiesGear(_RevLedGearProfile);
                }
            }
        }
        public int SliderValueRaw4
        {
            get
            {
                return _RevLedGearProfile.RPMRawThreshold[3];
            }
            set
            {
                if (_RevLedGearProfile.RPMRawThreshold[3] != value)
                {
                    _RevLedGearProfile.RPMRawThreshold[3] = value;
                    PrivateSetPropertiesGear(_RevLedGearProfile);
                }
            }
        }
        public int SliderValueRaw5
        {
            get
            {
                return _RevLedGearProfile.RPMRawThreshold[4];
            }
            set
            {
                if (_RevLedGearProfile.RPMRawThreshold[4] != value)
                {
                    _RevLedGearProfile.RPMRawThreshold[4] = value;
                    PrivateSetPropertiesGear(_RevLedGearProfile);
                }
            }
        }
        public int SliderValueRaw6
        {
            get
            {
                return _RevLedGearProfile.RPMRawThreshold[5];
            }
            set
            {
                if (_RevLedGearProfile.RPMRawThreshold[5] != value)
                {
                    _RevLedGearProfile.RPMRawThreshold[5] = value;
                    PrivateSetPropertiesGear(_RevLedGearProfile);
                }
            }
        }
        public int SliderValueRaw7
        {
            get
            {
                return _RevLedGearProfile.RPMRawThreshold[6];
            }
            set
            {
                if (_RevLedGearProfile.RPMRawThreshold[6] != value)
                {
                    _RevLedGearProfile.RPMRawThreshold[6] = value;
                    PrivateSetPropertiesGear(_RevLedGearProfile);
                }
            }
        }
        public int SliderValueRaw8
        {
            get
            {
                return _RevLedGearProfile.RPMRawThreshold[7];
            }
            set
            {
                if (_RevLedGearProfile.RPMRawThreshold[7] != value)
                {
                    _RevLedGearProfile.RPMRawThreshold[7] = value;
                    PrivateSetPropertiesGear(_RevLedGearProfile);
                }
            }
        }
        public int SliderValueRaw9
        {
            get
            {
                return _RevLedGearProfile.RPMRawThreshold[8];
            }
            set
            {
                if (_RevLedGearProfile.RPMRawThreshold[8] != value)
                {
                    _RevLedGearProfile.RPMRawThreshold[8] = value;
                    PrivateSetPropertiesGear(_RevLedGearProfile);
                }
            }
        }
        public int SliderValueFlash
        {
            get
            {
                return _RevLedGearProfile.RPMFlashRawThreshold;
            }
            set
            {
                if (_RevLedGearProfile.RPMFlashRawThreshold != value)
                {
                    _RevLedGearProfile.RPMFlashRawThreshold = value;
                    PrivateSetPropertiesGear(_RevLedGearProfile);
                }
            }
        }
        /// <summary>
        /// Raw and percentage modes keep separate flash periods; each mode's slider edits only its
        /// own field.
        /// </summary>
        public uint SliderValueFlashPeriodRaw
        {
            get
            {
                return _RevLedGearProfile.PeriodFlashRaw;
            }
            set
            {
                if (_RevLedGearProfile.PeriodFlashRaw != value)
                {
                    _RevLedGearProfile.PeriodFlashRaw = value;
                    PrivateSetPropertiesGear(_RevLedGearProfile);
                }
            }
        }
        public uint SliderValueFlashPeriodPercentage
        {
            get
            {
                return _RevLedGearProfile.PeriodFlashPercentage;
            }
            set
            {
                if (_RevLedGearProfile.PeriodFlashPercentage != value)
                {
                    _RevLedGearProfile.PeriodFlashPercentage = value;
                    PrivateSetPropertiesGear(_RevLedGearProfile);
                }
            }
        }
        /// <summary>
        /// Per-gear brightness, stored through `PrivateSetPropertiesGear`. This is separate from
        /// the profile-level `Brightness` behind `RevLedBrightnessControlBindingValue`.
        /// </summary>
        public int SliderValueBrightness
        {
            get
            {
                return _RevLedGearProfile.Brightness;
            }
            set
            {
                if (_RevLedGearProfile.Brightness != value)
                {
                    _RevLedGearProfile.Brightness = value;
                    PrivateSetPropertiesGear(_RevLedGearProfile);
                }
            }
        }




        /// <summary>
        /// Despite its name, this command runs `PrivateCommandRevLedDefault`, which resets the pit
        /// lane and pit limiter rows.
        /// </summary>
        public ICommand CommandTelemetryListDefault
        {
            get
            {
                if (m_CommandTelemetryListDefault == null)
                {
                    m_CommandTelemetryListDefault = new PCUiCommandRelay(
                        param => this.PrivateCommandRevLedDefault(param),
                        param => true
                        );
                }

                return m_CommandTelemetryListDefault;
            }
        }
        public ICommand CommandRPMDefault
        {
            get
            {
                if (m_CommandRPMDefault == null)
                {
                    m_CommandRPMDefault = new PCUiCommandRelay(
                        param => this.PrivateCommandRPMDefault(param),
                        param => true
                        );
                }

                return m_CommandRPMDefault;
            }
        }



        /// <summary>
        /// A rim LED interface takes precedence: only then are the rim type flags and brightness
        /// support updated. With only a base LED interface, just the base flag is set; with
        /// neither, no flag changes.
        /// </summary>
        public void EventWheelArrived(ZalmevanDeviceWheel DeviceWheel, bool IsRevLedSteeringWheel)
        {
            if (IntPtr.Zero != DeviceWheel.LedRevsInterface)
            {
                var wheel = PCUiUserControlTabLed.Instance;
                wheel.SteeringWheelType             = DeviceWheel.Properties.SteeringWheelType;
                wheel.DeviceWheelRimRevLedSingle    = PCUtilDevice.IsSteeringWheelRevLedSingle(DeviceWheel.Properties.SteeringWheelType);
                // True only for two specific rim types; every other rim type leaves this flag
                // false.
                wheel.DeviceWheelRimRevLedThree     = ((DeviceWheel.Properties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.DDRGT) ||(DeviceWheel.Properties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.ARCEE));
                wheel.DeviceWheelRimSupportsBacklightButtons = DeviceWheel.Properties.IsLedButtonCapable;
                wheel.DeviceWheelRimIsRForm         = DeviceWheel.Properties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSWRFORMV2;
                wheel.DeviceWheelRimIsESports       = DeviceWheel.Properties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSWRFORM;
                wheel.DeviceWheelRimIsESportsV2     = DeviceWheel.Properties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.CSSWF1ESV2;
                wheel.DeviceWheelRimIsBentley       = DeviceWheel.Properties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.BENTLEY;
                wheel.DeviceWheelRimIsGTSWX         = DeviceWheel.Properties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.GTSWX;
                wheel.DeviceWheelRimIsBMWM4GT3      = DeviceWheel.Properties.SteeringWheelType == GameControlDll.STEERINGWHEEL_TYPE.PSWBMW;
                wheel.DeviceWheelRimHasPBME         = DeviceWheel.Properties.IsWheelRimButtonModuleEnduranceConnected;
                wheel.DeviceWheelRimHasPBMR         = DeviceWheel.Properties.IsWheelRimButtonModuleRallyConnected;
                wheel.DeviceWheelHasRevLeds         = DeviceWheel.Properties.IsRevLedSupported;
                wheel.DeviceWheelBaseHasRevLeds     = DeviceWheel.Properties.IsRevLedBaseSupported;
                // Read later through `IsBrightnessSupported`, and decided by the rim type and the
                // module connected to the rim.
                _IsBrightnessSupported              = GetIsBrightnessSupported(DeviceWheel);
            }
            else if (IntPtr.Zero != DeviceWheel.LedRevsBaseInterface)
            {
                var wheel = PCUiUserControlTabLed.Instance;
                wheel.DeviceWheelBaseHasRevLeds     = DeviceWheel.Properties.IsRevLedBaseSupported;
            }
            
            RevLedsTelemetryDataListIsExpanded();
            RevLedsIsExpanded();
        }
        /// <summary>
        /// Clears the device flags on the shared tab and restores brightness support to true. The
        /// profile itself is not changed.
        /// </summary>
        public void EventWheelRemoved()
        {
            PCUiUserControlTabLed.Instance.DeviceSteeringWheelPresent          = false;
            PCUiUserControlTabLed.Instance.DeviceSteeringWheelOrWheelBaseSupportsRevLed = false;
            PCUiUserControlTabLed.Instance.DeviceWheelRimRevLedSingle = false;
            PCUiUserControlTabLed.Instance.DeviceWheelRimHasPBME                    = false;
            PCUiUserControlTabLed.Instance.DeviceWheelRimHasPBMR                    = false;
            PCUiUserControlTabLed.Instance.DeviceWheelRimIsRForm                    = false;
            PCUiUserControlTabLed.Instance.DeviceWheelRimIsESports                  = false;
            PCUiUserControlTabLed.Instance.DeviceWheelRimIsESportsV2                = false;
            PCUiUserControlTabLed.Instance.DeviceWheelRimIsBentley                  = false;
            PCUiUserControlTabLed.Instance.DeviceWheelHasRevLeds                    = false;
            PCUiUserControlTabLed.Instance.DeviceWheelBaseHasRevLeds = false;
            PCUiUserControlTabLed.Instance.DeviceWheelRimIsGTSWX                    = false;
            _IsBrightnessSupported = true;
        }
        /// <summary>
        /// The ids are stored first because `IsSupportedByGame` reads them. Until a profile has
        /// been loaded nothing else happens, so a game detected earlier is only remembered.
        /// </summary>
        public void EventGameDetected(int MajorId, int MinorId, short GameSupportType)
        {
            _MajorGameId = MajorId;
            _MinorGameId = MinorId;
            if (_RevLedProfile != null)
            {
                // `IsSupportedByGame` writes into `_RevLedProfile` and stores it before
                // `SetGameId` and the reload below run.
                _IsSupported = IsSupportedByGame();
                _RevLedProfile.SetGameId(MajorId, MinorId);

                // Update
                UpdateViewFromSettings(_FanalabProfileHandler.FeaturePropertyGet());
                _PCUiUserControlTabLed.RefreshDockPanels(MajorId, MinorId);
                _PCUiUserControlTabLed.GameSupportType = GameSupportType;
            }
        }
        /// <summary>
        /// Two specific id pairs switch the LEDs off: the loaded profile itself (not a copy) is
        /// marked disabled and unsupported, tagged with the game ids, and stored. Any other game
        /// marks it supported and stores it.
        /// </summary>
        private bool IsSupportedByGame()
        {
            // 16 = WRC, 17 = Dakar
            if (_MajorGameId == 16 && _MinorGameId == 0)
            {
                _RevLedProfile.IsEnabled      = false;
                _RevLedProfile.IsSupported    = false;
                _RevLedProfile.GameMajorId    = _MajorGameId;
                _RevLedProfile.GameMinorId    = _MinorGameId;
                RevLedSupportedControlBindingValue.BoolValue   = false;
                RevLedEnableControlBindingValue.BoolValue      = false;
                SetProfile(_RevLedProfile);
                return false;
            }
            else if (_MajorGameId == 17 && _MinorGameId == 0)
            {
                _RevLedProfile.IsEnabled = false;
                _RevLedProfile.IsSupported = false;
                _RevLedProfile.GameMajorId = _MajorGameId;
                _RevLedProfile.GameMinorId = _MinorGameId;
                RevLedSupportedControlBindingValue.BoolValue = false;
                RevLedEnableControlBindingValue.BoolValue = false;
                SetProfile(_RevLedProfile);
                return false;
            }
            _RevLedProfile.IsSupported = true;
            RevLedSupportedControlBindingValue.BoolValue = false;
            RevLedEnableControlBindingValue.BoolValue = false;
            SetProfile(_RevLedProfile);
            _IsSupported = true;
            return true;
        }
        /// <summary>
        /// A connected endurance button module always allows brightness. Otherwise the listed
        /// numeric rim type values disable it, and every other type allows it.
        /// </summary>
        private bool GetIsBrightnessSupported(ZalmevanDeviceWheel DeviceWheel)
        {
            if (DeviceWheel.Properties.IsWheelRimButtonModuleEnduranceConnected)
                return true;
            int WheelType = (int)DeviceWheel.Properties.SteeringWheelType;
            if ((WheelType >= 2 && WheelType <= 9) ||
                (WheelType >= 11 && WheelType <= 18) ||
                WheelType == 20 ||
                WheelType == 23 ||
                WheelType == 24 ||
                WheelType == 27 ||
                WheelType == 902)
                return false;
            return true;
        }

        /// <summary>
        /// If the profile is still marked supported, it is re-enabled in place and stored, and then
        /// it is tagged with the last detected game ids. The view then reloads from the handler.
        /// </summary>
        public void EventGameRemoved()
        {
            try
            {
                if (_RevLedProfile == null)
                    return;
                if (_RevLedProfile.IsSupported)
                {
                    _RevLedProfile.IsEnabled = true;
                    _RevLedProfile.IsSupported = true;
                    RevLedSupportedControlBindingValue.BoolValue = true;
                    RevLedEnableControlBindingValue.BoolValue = true;
                }
                SetProfile(_RevLedProfile);
                _RevLedProfile.SetGameId(_MajorGameId, _MinorGameId);

                // Update
                UpdateViewFromSettings(_FanalabProfileHandler.FeaturePropertyGet());
            }
            catch (Exception ex)
            {
            }
        }
        
        /// <summary>
        /// Runs for changes on any telemetry row. Each change rebuilds the whole profile from every
        /// row and the current colour binding, and stores it.
        /// </summary>
        private void PrivateRevLedPropViewHasChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_IsViewModelUpdating)
            {
                return;
            }
            RevLedProfile RevLedSettings = PrivateCreateModelFromViewModel();
            SetProfile(RevLedSettings);
        }
        /// <summary>
        /// Telemetry rows are matched by label, not by index, and the flash row writes no interval.
        /// The current gear's colour strip is also captured from the active mode's binding, so a
        /// change to a telemetry row stores the gear colours too.
        /// </summary>
        private RevLedProfile PrivateCreateModelFromViewModel()
        {
            RevLedProfile RevLedSettings = _RevLedProfile.DeepCopy();

            foreach (var dataRecord in m_TelemetryDataList)
            {
                LedColorStrip wheelRevLed = PCViewModelRevLEDModelConverter.ColorStripGet2(dataRecord);
                bool wheelRevLedIsOn = !dataRecord.IsDisabled;
                if (dataRecord.Label == "Pitlane")
                {
                    RevLedSettings.PitLaneColorStrip = wheelRevLed;
                    RevLedSettings.IsPitLaneEnabled = wheelRevLedIsOn;
                    RevLedSettings.PitLaneInterval = dataRecord.Interval;
                }
                if (dataRecord.Label == "Pit Limiter")
                {
                    RevLedSettings.PitLimiterColorStrip = wheelRevLed;
                    RevLedSettings.IsPitLimiterEnabled = wheelRevLedIsOn;
                    RevLedSettings.PitLimiterInterval = dataRecord.Interval;
                }
                if (dataRecord.Label == "RPM Flash")
                {
                    RevLedSettings.FlashColorStrip = wheelRevLed;
                    RevLedSettings.IsFlashEnabled = wheelRevLedIsOn;
                }
            }

            if (RevLedSettings.IsInRawMode)
            {
                LedColorStrip wheelRevLed = PCViewModelRevLEDModelConverter.ColorStripGet2(m_RevLedRawControlBindingValue);
                _RevLedGearProfile.ColorRaw = wheelRevLed;
            }
            else
            {
                LedColorStrip wheelRevLed = PCViewModelRevLEDModelConverter.ColorStripGet2(m_RevLedPercentageControlBindingValue);
                _RevLedGearProfile.ColorPerecentage = wheelRevLed;
            }
            RevLedSettings.RPMGearProfileSetOrAppend(_RevLedGearProfile, m_Gear, !_RevLedProfile.IsPerGearMode);
            return RevLedSettings;
        }
        /// <summary>
        /// Closes every colour palette and then widens the raw slider range around the current
        /// gear's thresholds.
        /// </summary>
        public void OnPreviewMouseDown()
        {
            PrivateClosePalletes();
            UpdateRPMSliderRange(_RevLedProfile, _RevLedGearProfile);
        }
        /// <summary>
        /// Each colour binding has twelve palette slots (0 to 11) for the strip and twelve for the
        /// flash, in both the percentage and the raw binding.
        /// </summary>
        private void PrivateClosePalletes()
        {
            RevLedPercentageControlBindingValue.IsPaletteOpen0 = false;
            RevLedPercentageControlBindingValue.IsPaletteOpen1 = false;
            RevLedPercentageControlBindingValue.IsPaletteOpen2 = false;
            RevLedPercentageControlBindingValue.IsPaletteOpen3 = false;
            RevLedPercentageControlBindingValue.IsPaletteOpen4 = false;
            RevLedPercentageControlBindingValue.IsPaletteOpen5 = false;
            RevLedPercentageControlBindingValue.IsPaletteOpen6 = false;
            RevLedPercentageControlBindingValue.IsPaletteOpen7 = false;
            RevLedPercentageControlBindingValue.IsPaletteOpen8 = false;
            RevLedPercentageControlBindingValue.IsPaletteOpen9 = false;
            RevLedPercentageControlBindingValue.IsPaletteOpen10 = false;
            RevLedPercentageControlBindingValue.IsPaletteOpen11 = false;
            RevLedRawControlBindingValue.IsPaletteOpen0 = false;
            RevLedRawControlBindingValue.IsPaletteOpen1 = false;
            RevLedRawControlBindingValue.IsPaletteOpen2 = false;
            RevLedRawControlBindingValue.IsPaletteOpen3 = false;
            RevLedRawControlBindingValue.IsPaletteOpen4 = false;
            RevLedRawControlBindingValue.IsPaletteOpen5 = false;
            RevLedRawControlBindingValue.IsPaletteOpen6 = false;
            RevLedRawControlBindingValue.IsPaletteOpen7 = false;
            RevLedRawControlBindingValue.IsPaletteOpen8 = false;
            RevLedRawControlBindingValue.IsPaletteOpen9 = false;
            RevLedRawControlBindingValue.IsPaletteOpen10 = false;
            RevLedRawControlBindingValue.IsPaletteOpen11 = false;
            RevLedPercentageControlBindingValue.IsPaletteFlashOpen0 = false;
            RevLedPercentageControlBindingValue.IsPaletteFlashOpen1 = false;
            RevLedPercentageControlBindingValue.IsPaletteFlashOpen2 = false;
            RevLedPercentageControlBindingValue.IsPaletteFlashOpen3 = false;
            RevLedPercentageControlBindingValue.IsPaletteFlashOpen4 = false;
            RevLedPercentageControlBindingValue.IsPaletteFlashOpen5 = false;
            RevLedPercentageControlBindingValue.IsPaletteFlashOpen6 = false;
            RevLedPercentageControlBindingValue.IsPaletteFlashOpen7 = false;
            RevLedPercentageControlBindingValue.IsPaletteFlashOpen8 = false;
            RevLedPercentageControlBindingValue.IsPaletteFlashOpen9 = false;
            RevLedPercentageControlBindingValue.IsPaletteFlashOpen10 = false;
            RevLedPercentageControlBindingValue.IsPaletteFlashOpen11 = false;
            RevLedRawControlBindingValue.IsPaletteFlashOpen0 = false;
            RevLedRawControlBindingValue.IsPaletteFlashOpen1 = false;
            RevLedRawControlBindingValue.IsPaletteFlashOpen2 = false;
            RevLedRawControlBindingValue.IsPaletteFlashOpen3 = false;
            RevLedRawControlBindingValue.IsPaletteFlashOpen4 = false;
            RevLedRawControlBindingValue.IsPaletteFlashOpen5 = false;
            RevLedRawControlBindingValue.IsPaletteFlashOpen6 = false;
            RevLedRawControlBindingValue.IsPaletteFlashOpen7 = false;
            RevLedRawControlBindingValue.IsPaletteFlashOpen8 = false;
            RevLedRawControlBindingValue.IsPaletteFlashOpen9 = false;
            RevLedRawControlBindingValue.IsPaletteFlashOpen10 = false;
            RevLedRawControlBindingValue.IsPaletteFlashOpen11 = false;
        }

        /// <summary>
        /// The incoming object is never stored; the held binding stays the one wired in
        /// `CreateTelemetryList`. When the two `BoolValue`s differ, the profile is written through
        /// `ChangeSettingsRawEnable`.
        /// </summary>
        public ControlBindingValue RevLedRawEnableControlBindingValue
        {
            get { return m_RevLedRawEnableControlBindingValue; }
            set
            {
                if (value.BoolValue != m_RevLedRawEnableControlBindingValue.BoolValue)
                {
                    ChangeSettingsRawEnable();
                }
            }
        }
        public ControlBindingValue RevLedEnableControlBindingValue
        {
            get { return m_RevLedEnableControlBindingValue; }
            set
            {
                if (value.BoolValue != m_RevLedEnableControlBindingValue.BoolValue)
                {
                    ChangeSettingsRevLedEnable();
                }
            }
        }
        public ControlBindingValue RevLedBrightnessControlBindingValue
        {
            get { return m_RevLedBrightnessControlBindingValue; }
            set
            {
                if (value.IntValue != m_RevLedBrightnessControlBindingValue.IntValue)
                {
                    ChangeSettingsBrightness();
                }
            }
        }
        /// <summary>
        /// A change to the supported binding is handled as an enable change through
        /// `ChangeSettingsRevLedEnable`.
        /// </summary>
        public ControlBindingValue RevLedSupportedControlBindingValue
        {
            get { return m_RevLedSupportedControlBindingValue; }
            set
            {
                if (value.BoolValue != m_RevLedSupportedControlBindingValue.BoolValue)
                {
                    ChangeSettingsRevLedEnable();
                }
            }
        }
        public ControlBindingValue RevLedPerGearEnableControlBindingValue
        {
            get { return m_RevLedPerGearEnableControlBindingValue; }
            set
            {
                if (value.BoolValue != m_RevLedPerGearEnableControlBindingValue.BoolValue)
                {
                    ChangeSettingsGearEnable();
                }
            }
        }





        /// <summary>
        /// The callback is registered and the three telemetry rows are built before any refresh,
        /// because `UpdateViewFromSettings` indexes those rows. Only the base instance loads
        /// immediately; the wheel instance waits for the first callback.
        /// </summary>
        public PCViewModelRevLed(IVelvalioProfileHandler profileHandler, bool _IsBase)
        {
            IsBase = _IsBase;
            _FanalabProfileHandler = profileHandler;
            _FanalabProfileHandler.RegisterPropertyChanged(UpdateViewFromSettings);
            CreateTelemetryList();
            if (IsBase)
            {
                UpdateViewFromSettings(_FanalabProfileHandler.FeaturePropertyGet());
            }
        }

        /****************** TELEMETRY *********************/
        private void CreateTelemetryList()
        {
            // When three rows already exist, the method returns before any handler is attached
            // again.
            if (m_TelemetryDataList.Count == 3)
                return;
            m_TelemetryDataList.Clear();
            foreach (var state in Enumerable.Range(0, 3))
            {
                var dataRecord = new PCLedRevAndFlagControlBindingValue();
                dataRecord.IsDisabled = true;
                m_TelemetryDataList.Add(dataRecord);
            }
            // Every row reports its edits to `PrivateRevLedPropViewHasChanged`. The rows start
            // disabled until the first refresh fills them.
            foreach (var dataRecord in m_TelemetryDataList)
            {
                dataRecord.PropertyChanged += PrivateRevLedPropViewHasChanged;
                dataRecord.SetCommand();
            }
            m_RevLedPercentageControlBindingValue.PropertyChanged += PrivateGearPropertyViewNotify;
            m_RevLedPercentageControlBindingValue.SetCommand();
            m_RevLedRawControlBindingValue.PropertyChanged += PrivateGearPropertyViewNotify;
            m_RevLedRawControlBindingValue.SetCommand();
            m_RevLedBrightnessControlBindingValue.PropertyChanged += PrivateBrightnessPropertyViewNotivy;
            // The toggle bindings run commands that flip the stored profile, so a click doesn't
            // depend on the binding's own value.
            m_RevLedRawEnableControlBindingValue.Command = new PCUiCommandRelay(
                        param => this.PrivateRevLedBaseRawEnabledCheckedCommand()
                        );
            m_RevLedEnableControlBindingValue.Command = new PCUiCommandRelay(
                        param => this.PrivateRevLedEnableCheckedCommand()
                        );
            m_RevLedPerGearEnableControlBindingValue.Command = new PCUiCommandRelay(
                        param => this.PrivateRevLedPerGearEnableCheckedCommand()
                        );
            m_RevLedBrightnessControlBindingValue.PropertyChanged += PrivateBrightnessPropertyViewNotivy;
        }
        
        /************************* DEFAULTS ***************************/
        public RevLedGearProfile CreateDefaultGearProfile()
        {
            return null;                                    // NULL for full init
        }
        /// <summary>
        /// Nine LED positions: the two at each end get the value held in G, and the middle five get
        /// the value held in T.
        /// </summary>
        public static LedColorStrip WheelIsInPitRevLedDefault()
        {
            int G = 1;
            int T = 0;
            return LedColorStrip.Create(G, G, T, T, T, T, T, G, G);
        }
        /// <summary>
        /// All nine positions get the same value, W.
        /// </summary>
        public static LedColorStrip WheelRevLedFlashSetting()
        {
            int W = 1;
            return LedColorStrip.Create(W, W, W, W, W, W, W, W, W);
        }
        /// <summary>
        /// Same layout as the pit-lane strip, with R at the two positions on each end and T in the
        /// middle five.
        /// </summary>
        public static LedColorStrip WheelIsPitLimiterOnDefault()
        {
            int R = 3;
            int T = 0;
            return LedColorStrip.Create(R, R, T, T, T, T, T, R, R);
        }

        /// <summary>
        /// Nine positions, three per value: Y, then G, then R.
        /// </summary>
        public static LedColorStrip WheelRpmRangeSetting()
        {
            int G = 1;
            int R = 3;
            int Y = 4;
            return LedColorStrip.Create(Y, Y, Y, G, G, G, R, R, R);
        }
        /// <summary>
        /// Each call returns new objects and lists, so profiles never share them. The percentage
        /// thresholds step from 80 to 96 by 2, nine values for the nine sliders. The raw list steps
        /// from 6500 to 8100 by 200 and then adds 8200, which is also the raw flash threshold.
        /// </summary>
        public static RevLedGearProfile GearProfileDefault()
        {
            return new RevLedGearProfile()
            {
                ColorRaw                = WheelRpmRangeSetting(),      // as is default
                ColorPerecentage        = WheelRpmRangeSetting(),      // as is default
                RPMPercentageThreshold  = new List<double>(){ 80.0, 82, 84, 86, 88, 90, 92, 94, 96 },
                RPMRawThreshold         = new List<int>(){ 6500, 6700, 6900, 7100, 7300, 7500, 7700, 7900, 8100, 8200},
                RPMFlashRawThreshold    = 8200,
                RPMFlashPercentageThreshold = 99,
                PeriodFlashPercentage      = 200,
                PeriodFlashRaw             = 200,
                Brightness                 = 100 // max
            };
        }
        /// <summary>
        /// Leaves one default forward gear, no backward gears, percentage mode and per-gear mode
        /// off, so the gear label shows "Default". It also sets the UI range to 1000–20000 and
        /// turns the flash on with the same value on all nine positions.
        /// </summary>
        public static void PCBehaviorRPMDefault (RevLedProfile Profile)
        {
            Profile.RevLedGearDefault       = GearProfileDefault();
            Profile.RevLedGearsForward      = new List<RevLedGearProfile>() { GearProfileDefault() };
            Profile.RevLedGearsBackward     = new List<RevLedGearProfile>();
            Profile.IsInRawMode             = false;
            Profile.IsPerGearMode           = false;
            Profile.MaxRPMUI                = 20000;
            Profile.MinRPMUI                = 1000;
            Profile.FlashColorStrip         = PCViewModelRevLed.WheelRevLedFlashSetting();
            Profile.IsFlashEnabled          = true;
            Profile.Brightness               = 100; // max
       }
        /// <summary>
        /// Covers the pit lane and pit limiter settings, and also sets raw mode off and brightness
        /// to 100, which overlaps with `PCBehaviorRPMDefault`. Applying both in either order gives
        /// the same result for those fields.
        /// </summary>
        public static void TelmetryListDefault(RevLedProfile Profile)
        {
            Profile.IsInRawMode = false;
            Profile.IsPitLaneEnabled                = true;
            Profile.IsPitLimiterEnabled             = true;
            Profile.PitLaneInterval                 = 0;
            Profile.PitLimiterInterval              = 0;
            Profile.PitLaneColorStrip               = PCViewModelRevLed.WheelIsInPitRevLedDefault();
            Profile.PitLimiterColorStrip            = PCViewModelRevLed.WheelIsPitLimiterOnDefault();
            Profile.Brightness = 100; // max
        }
        /// <summary>
        /// Builds the same profile as `Reset` without storing it.
        /// </summary>
        public static RevLedProfile DefaultProfil()
        {
            RevLedProfile Profile = new RevLedProfile() { IsEnabled = true };
            PCBehaviorRPMDefault(Profile);
            TelmetryListDefault(Profile);
            return Profile;
        }
    }
}
