/*
 * Mirrors a wheel device's live input into a shared SteeringWheelModel and sends hardware test
 * commands to it. SteeringWheelDeviceChange is the per-update entry point. It first applies
 * releases that are now due, then reads, in order: rotaries, joystick, toggle switches, thumb
 * encoders, plain buttons, hat D-pad and paddles. Each reader compares DeviceStateData with
 * DeviceStateDataPrev and copies the new value across, so each edge is handled once. A press adds
 * an entry or sets a flag at once. A release only records a deadline HighlightHoldMs ahead, and
 * ProcessPendingHighlightOffs applies it on a later call.
 */
using DalviDex.Model;
using JalnerioSdkDll;
using LogHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using static JalnerioSdkDll.JalnerioSdkLibAdapter;

namespace DalviDex
{
    /// <summary>
    /// All members are static, so the highlight deadlines, cached paddle values, joystick position,
    /// radius and AutoEncSet flags form one set for the whole process. That set is shared by every
    /// device and model passed into these methods.
    /// </summary>
    public class SteeringWheelAdapter
    {
        /// <summary>
        /// Last value computed for the left paddle slider. UpdateGuiPaddles compares each newly
        /// computed value with it and writes the model only when they differ. The same field serves
        /// ACP modes 1 to 4, so after a mode change the first comparison is against a value
        /// produced by the previous mode's formula.
        /// </summary>
        public static double sldAnalogPaddleLeft = 0.0;
        /// <summary>
        /// Right-hand counterpart of sldAnalogPaddleLeft, used the same way and likewise shared
        /// across all ACP modes.
        /// </summary>
        public static double sldAnalogPaddleRight = 0.0;
        /// <summary>
        /// One-shot guards. ClearRotaryInputs clears the rotary visibilities only while AutoEncSet
        /// is false, then sets it. AutoEncSet1 to 3 make each UpdateGuiMpsNAutoEnc clear its own
        /// arrow pair on the first call and read the encoder buttons from the next call on. The
        /// const-pulse methods set AutoEncSet1 to 3 back to false, so returning to auto-encoder
        /// mode starts with one cleared frame.
        /// </summary>
        static bool AutoEncSet = false;
        static bool AutoEncSet1 = false;
        static bool AutoEncSet2 = false;
        static bool AutoEncSet3 = false;
        static bool AutoEncSet4 = false;
        static bool ConstPulseSet = false;
        /// <summary>
        /// Radius of the last joystick position seen, null until the first call. Whenever the new
        /// radius differs from it, the centre flag pth001 is cleared before the zones are evaluated
        /// again.
        /// </summary>
        static double? CurrentRadius = null;
        private static readonly object lockobj = new object();
        /// <summary>
        /// Joystick position on a 0 to 255 scale, with 127 as centre. It is kept between calls
        /// because an axis is recomputed only when its raw value changed, so an unchanged axis
        /// keeps its last position.
        /// </summary>
        static int xPos = 127;
        static int yPos = 127;

        /// <summary>
        /// Dauerhaft „Highlight“-Effekt an einem Button-Index; wird erst nach Ablauf des Ticks entfernt (UI-Thread, in
        /// <see cref="ProcessPendingHighlightOffs"/>). Ersetzt <see cref="Thread.Sleep"/> in
        /// <see cref="UpdateGuiWheelButtons"/> / <see cref="UpdateGuiThumbEncoder"/> / <see cref="UpdateGuiToggleSwitch"/> /
        /// <see cref="UpdateGuiDPad(int, FSDevice, SteeringWheelModel)"/> (bewusster Ablauf: nach 15 ms wieder frei).
        /// </summary>
        public const int HighlightHoldMs = 15;

        /// <summary>
        /// Deferred removals for ButtonModel entries: the key is the button index and the value is
        /// the Environment.TickCount64 millisecond tick from which the entry may be removed. Each
        /// index holds one deadline, and a second release before processing overwrites it. A new
        /// press through AddButton, or through the plain-button path, deletes the deadline so a
        /// held button is not removed.
        /// </summary>
        private static readonly Dictionary<int, long> _pendingButtonOff = new Dictionary<int, long>();
        /// <summary>
        /// Same scheme for visibility flags instead of list entries. The keys are the indices
        /// ApplyFlagOff knows (4, 5, 22, 23, 62, 63, 86, 87), and a due key runs ApplyFlagOff
        /// instead of removing list entries.
        /// </summary>
        private static readonly Dictionary<int, long> _pendingFlagOff = new Dictionary<int, long>();

        /// <summary>
        /// Fills the shared wheel model from the SDK's capability and tuning data and returns it.
        /// With a null device or SDK nothing is changed and the model comes back as it was. The
        /// same instance is returned on every call, so callers hold live state, not a snapshot.
        /// </summary>
        public static SteeringWheelModel PopulateSteeringWheelData(FSDevice m_device)
        {
            // Always the singleton held by JalnerioDeviceInstanceCreator. UpdateGuiPaddles also
            // writes through this singleton, so its slider values land in this same object.
            SteeringWheelModel model = JalnerioDeviceInstanceCreator.Instance.SteeringWheel;

            if (m_device != null && m_device.Sdk != null)
            {
                // TMDataGet is called before any WheelTuningMenu property is read below. Without a
                // tuning menu the null-conditional skips the call and makes the simplified flag
                // false, because a null compared with 1 is false.
                m_device.Sdk.WheelTuningMenu?.TMDataGet();
                model.steeringWheelBaseData.IsSimplifiedMode = m_device.Sdk.WheelTuningMenu?.SimplifiedMode == 1;
                model.steeringWheelBaseData.IsCombinedPedalsEnabled = m_device.Sdk.IsCombinedPedalsEnabled;
                model.steeringWheelBaseData.ThrottleMax = m_device.Sdk.IsCombinedPedalsEnabled ? 32745 : 65535;
                model.steeringWheelBaseData.BrakeMax = m_device.Sdk.IsCombinedPedalsEnabled ? 32745 : 65535;
                model.steeringWheelBaseData.SteeringWheelModuleType = m_device.Sdk.SteeringWheelModuleType;

                // Typ-Konstante (CSL-DD …) plus Hardware-Variante explizit im Datenmodell
                model.steeringWheelBaseData.SteeringWheelType = m_device.Sdk.SteeringWheelType;
                // GetSteeringWheelTypeName returns the enum member name, or null when the number
                // has no member. Name and variant are written to both steeringWheelBaseData and
                // stateData so the two parts of the model agree.
                model.steeringWheelBaseData.SteeringWheelTypeId = GetSteeringWheelTypeName(m_device.Sdk.SteeringWheelType);
                model.steeringWheelBaseData.SteeringWheelHWVariant = GetSteeringWheelHWVariantName(
                    m_device.Sdk.SteeringWheelType,
                    m_device.Sdk.SteeringWheelHWVariant);
                model.stateData.SteeringWheelType = m_device.Sdk.SteeringWheelType;
                model.stateData.SteeringWheelTypeId = GetSteeringWheelTypeName(m_device.Sdk.SteeringWheelType);
                model.stateData.SteeringWheelHWVariant = GetSteeringWheelHWVariantName(
                    m_device.Sdk.SteeringWheelType,
                    m_device.Sdk.SteeringWheelHWVariant);
                model.stateData.DeviceFamilySteeringWheel = m_device.DeviceFamilySteeringWheel;

                model.steeringWheelBaseData.IsWheelRimXboxCompatible = m_device.Sdk.IsWheelRimXboxCompatible;
                model.steeringWheelBaseData.HasWheelRimAdvancePaddleModule = m_device.Sdk.HasWheelRimAdvancePaddleModule;
                model.steeringWheelBaseData.IsWheelRimConnected = m_device.Sdk.IsWheelRimConnected;
                model.steeringWheelBaseData.IsConnected = m_device.Sdk.IsWheelRimConnected;
                model.steeringWheelBaseData.DeviceFamilySteeringWheel = m_device.DeviceFamilySteeringWheel;
                model.steeringWheelBaseData.HasWheelRimAnalogJoystick = m_device.Sdk.HasWheelRimAnalogJoystick;
                model.steeringWheelBaseData.HasWheelRim3Rotaries = m_device.Sdk.HasWheelRim3Rotaries;
                model.steeringWheelBaseData.HasWheelRim4Rotaries = m_device.Sdk.HasWheelRim4Rotaries;
                model.steeringWheelBaseData.HasWheelRimEncoderOnlyRotaries = m_device.Sdk.HasWheelRimEncoderOnlyRotaries;
                model.steeringWheelBaseData.IsWheelRimButtonModuleConnected = m_device.Sdk.IsWheelRimButtonModuleConnected;
                // When the SDK has no UIElementsProperties object, this whole group of flags is
                // skipped and the model keeps its previous values for them.
                if (m_device.Sdk.UIElementsProperties != null)
                {
                    model.steeringWheelBaseData.IsRotaryPositionBarVisible =
                        m_device.Sdk.UIElementsProperties.IsRotaryPositionBarVisible;
                    model.steeringWheelBaseData.IsRotary3PositionBarVisible =
                        m_device.Sdk.UIElementsProperties.IsRotary3PositionBarVisible;
                    model.steeringWheelBaseData.IsRotary4PositionBarVisible =
                        m_device.Sdk.UIElementsProperties.IsRotary4PositionBarVisible;
                    model.steeringWheelBaseData.MPSVisibility0 = m_device.Sdk.UIElementsProperties.MPSVisibility0;
                    model.steeringWheelBaseData.MPSVisibility1 = m_device.Sdk.UIElementsProperties.MPSVisibility1;
                    model.steeringWheelBaseData.MPSVisibility2 = m_device.Sdk.UIElementsProperties.MPSVisibility2;
                    model.steeringWheelBaseData.IsTestSevenSegmentDisplayVisible =
                        m_device.Sdk.UIElementsProperties.IsTestSevenSegmentDisplayVisible;
                    model.steeringWheelBaseData.IsTestOledDisplayVisible =
                        m_device.Sdk.UIElementsProperties.IsTestOledDisplayVisible;
                    model.steeringWheelBaseData.IsTestRimRevLedVisible =
                        m_device.Sdk.UIElementsProperties.IsTestRimRevLedVisible;
                    model.steeringWheelBaseData.IsTestRimButtonLedVisible =
                        m_device.Sdk.UIElementsProperties.IsTestRimButtonLedVisible;
                    model.steeringWheelBaseData.IsTestRimRumbleEnabled =
                        m_device.Sdk.UIElementsProperties.IsTestRimRumbleEnabled;
                    model.steeringWheelBaseData.IsTestRimRumbleVisible =
                        m_device.Sdk.UIElementsProperties.IsTestRimRumbleVisible;
                }

                model.steeringWheelBaseData.HasWheelRimRevStripe = m_device.Sdk.HasWheelRimRevStripe;
                model.steeringWheelBaseData.HasWheelRimVideo = m_device.Sdk.HasWheelRimVideo;
                model.steeringWheelBaseData.IsSteeringWheelRevStripeEnabled = m_device.Sdk.IsSteeringWheelRevStripeEnabled;
                model.steeringWheelBaseData.HasWbTestCommands = m_device.Sdk.HasWbTestCommands;
                model.steeringWheelBaseData.HasWheelRimButtonLed = m_device.Sdk.HasWheelRimButtonLed;
                model.steeringWheelBaseData.HasMetalQuickReleaseAdapter = m_device.Sdk.HasMetalQuickReleaseAdapter;
                model.steeringWheelBaseData.HasPlasticQuickReleaseAdapter = m_device.Sdk.HasPlasticQuickReleaseAdapter;

                // Im Simplified-Modus wird das StandardACP befüllt, sonst das AdvancedACP.
                dynamic acp = model.steeringWheelBaseData.AdvancedACP = new AdvancedACP();
                if (m_device.Sdk.WheelTuningMenu != null && m_device.Sdk.WheelTuningMenu.IsSimplifiedMode)
                {
                    // In simplified mode acp now points at a fresh StandardACP, so every write
                    // below lands there instead of in AdvancedACP.
                    acp = model.steeringWheelBaseData.StandardACP = new StandardACP();
                }
                // Without a tuning menu the new ACP object keeps its default UserIndex, MPS, SHO,
                // ACP, BIL and ROT values, because both tuning-menu blocks are skipped.
                if (m_device.Sdk.WheelTuningMenu != null)
                {
                    acp.UserIndex = m_device.Sdk.WheelTuningMenu.UserSetupIndex;
                }

                if (m_device.Sdk.UIElementsProperties != null)
                {
                    acp.IsMPSVisible = m_device.Sdk.UIElementsProperties.IsMPSVisible;
                    acp.IsMPSEnabled = m_device.Sdk.UIElementsProperties.IsMPSEnabled;
                    acp.IsSHOVisible = m_device.Sdk.UIElementsProperties.IsSHOVisible;
                    acp.IsSHOEnabled = m_device.Sdk.UIElementsProperties.IsSHOEnabled;
                    acp.IsSHOSliderVisible = m_device.Sdk.UIElementsProperties.IsSHOSliderVisible;
                    acp.IsSHOSliderEnabled = m_device.Sdk.UIElementsProperties.IsSHOSliderEnabled;
                    acp.IsSHOToggleVisible = m_device.Sdk.UIElementsProperties.IsSHOToggleVisible;
                    acp.IsSHOToggleEnabled = m_device.Sdk.UIElementsProperties.IsSHOToggleEnabled;
                    acp.IsACPSteeringWheelVisible = m_device.Sdk.UIElementsProperties.IsACPSteeringWheelVisible;
                    acp.IsACPSteeringWheelEnabled = m_device.Sdk.UIElementsProperties.IsACPSteeringWheelEnabled;
                    acp.IsCBPVisible = m_device.Sdk.UIElementsProperties.IsCBPVisible;
                }

                if (m_device.Sdk.WheelTuningMenu != null)
                {
                    acp.MPS = m_device.Sdk.WheelTuningMenu.MPS;
                    acp.SHO = m_device.Sdk.WheelTuningMenu.SHO;
                    acp.ACP = m_device.Sdk.WheelTuningMenu.ACP;
                    acp.BIL = m_device.Sdk.WheelTuningMenu.BIL;
                    acp.ROT = m_device.Sdk.WheelTuningMenu.ROT;
                }

                // GetCBP runs immediately before CBP is copied, so the value stored is the one
                // read after that call; reordering the two lines would change which value lands in
                // the model.
                m_device.Sdk.GetCBP();
                acp.CBP = m_device.Sdk.CBP;
                acp.HasWheelRimMultiPositionSwitch = m_device.Sdk.HasWheelRimMultiPositionSwitch;

                // acp already references the object stored in the chosen property, so this
                // assignment leaves that same instance in place.
                if (m_device.Sdk.WheelTuningMenu != null && m_device.Sdk.WheelTuningMenu.IsSimplifiedMode)
                {
                    model.steeringWheelBaseData.StandardACP = acp;
                }
                else
                {
                    model.steeringWheelBaseData.AdvancedACP = acp;
                }
            }

            return model;
        }

        /// <summary>
        /// Bei Encoder-only-Rotaries oder MPS=AUTO/ENCODER werden die Encoder-Buttons der Rotaries gelesen.
        /// </summary>
        static internal bool ShouldReadAutoEncoder(bool hasEncoderOnlyRotaries, int mps)
        {
            // Example: a rim with encoder-only rotaries takes this path whatever MPS says.
            // Otherwise only MODE_AUTO or MODE_ENCODER select it, and MODE_CONSTANT or MODE_PULSE
            // do not.
            return hasEncoderOnlyRotaries
                   || mps == FS_MPS_FUNCTION.MODE_AUTO
                   || mps == FS_MPS_FUNCTION.MODE_ENCODER;
        }

        /// <summary>
        /// Bei MPS=CONSTANT/PULSE oder fehlendem MPS-Encoder am Rim (nicht bei Encoder-only-Rotaries) werden die
        /// Positions-Buttons der Rotaries gelesen.
        /// </summary>
        static internal bool ShouldReadConstPulse(bool hasEncoderOnlyRotaries, int mps, bool isWheelRimMpsEncMissing)
        {
            // Encoder-only rotaries exclude this path even when the MPS encoder is reported
            // missing. For any other rim, MODE_AUTO together with a missing MPS encoder makes both
            // this method and ShouldReadAutoEncoder return true.
            if (hasEncoderOnlyRotaries) return false;
            return mps == FS_MPS_FUNCTION.MODE_CONSTANT
                   || mps == FS_MPS_FUNCTION.MODE_PULSE
                   || isWheelRimMpsEncMissing;
        }

        /// <summary>
        /// Per-update entry point that turns the current input snapshot into model changes. The
        /// device and its Sdk must be non-null. With a rim attached, WheelTuningMenu must be
        /// non-null too, because MPS is read from it without a check.
        /// </summary>
        public static void SteeringWheelDeviceChange(FSDevice m_device, SteeringWheelModel model)
        {
            // Due offs are applied before new input is read, so a release recorded at least
            // HighlightHoldMs ago disappears in this update. Example: a release at tick 1000 is
            // due at 1015. A call at 1010 keeps the entry, and a call at 1020 removes it.
            ProcessPendingHighlightOffs(model);

            // Ohne aufgestecktes Wheelrim werden nur die Tasten über UpdateGuiWheelButtons ausgewertet.
            if (m_device.Sdk.IsWheelRimConnected)
            {
                bool hasEncoderOnlyRotaries = m_device.Sdk.HasWheelRimEncoderOnlyRotaries;
                if (ShouldReadAutoEncoder(hasEncoderOnlyRotaries,
                        m_device.Sdk.WheelTuningMenu.MPS))
                {
                    // AutoEncSet is cleared just before ClearRotaryInputs, so in auto-encoder mode
                    // the Rot1 to Rot3 visibilities are reset on every call. The per-rotary
                    // methods then set them again from the encoder buttons held right now.
                    AutoEncSet = false;
                    ClearRotaryInputs(m_device, model);
                    UpdateGuiMps1AutoEnc(m_device, model);
                    UpdateGuiMps2AutoEnc(m_device, model);
                    UpdateGuiMps3AutoEnc(m_device, model);
                    UpdateGuiMps4AutoEnc(m_device, model);
                }

                // This block runs after the auto-encoder block, and both can be true in one call.
                // In that case the const-pulse methods run last: they hide the Rot1 to Rot3 arrows
                // and reset AutoEncSet1 to 3, so the next auto-encoder pass takes its reset branch
                // again.
                if (ShouldReadConstPulse(hasEncoderOnlyRotaries,
                        m_device.Sdk.WheelTuningMenu.MPS,
                        m_device.Sdk.IsWheelRimMPSEncMissing))
                {
                    ClearRotaryInputs(m_device, model);
                    UpdateGuiMps1ConstPulse(m_device, model);
                    UpdateGuiMps2ConstPulse(m_device, model);
                    UpdateGuiMps3ConstPulse(m_device, model);
                }

                UpdateGuiJoystickCartesian(m_device, model);
                // Order matters. The toggle-switch and thumb-encoder readers copy their indices
                // into DeviceStateDataPrev, so UpdateGuiWheelButtons, which runs after them, sees
                // no change there and does not handle those indices a second time.
                UpdateGuiToggleSwitch(m_device, model);
                UpdateGuiThumbEncoder(m_device, model);
                UpdateGuiWheelButtons(m_device, model);
                UpdateGuiDPad(m_device, model);
                UpdateGuiPaddles(m_device, model);
            }
            else
            {
                // In this branch rotaries, joystick, paddles, toggles, thumb encoders and the hat
                // are not read, so their parts of the model keep whatever they last showed.
                UpdateGuiWheelButtons(m_device, model);
            }
        }

        /// <summary>
        /// Adds a highlight entry and cancels any pending removal for the index, so a release
        /// followed by a new press within HighlightHoldMs keeps the entry. Without this, the old
        /// deadline would wipe the new press. Entries are not de-duplicated: repeated presses can
        /// add several entries with one index, and the later removal deletes all of them.
        /// </summary>
        private static void AddButton(string direction, string style, int index, SteeringWheelModel model)
        {
            _pendingButtonOff.Remove(index);
            ButtonModel button = new ButtonModel
            {
                Direction = direction,
                buttonStyle = style,
                buttonIndex = index
            };
            model.stateData.Buttons.Add(button);
            // Kein Thread.Sleep, damit der WPF-/Load-Thread nicht 15ms blockiert; Entfernen in ProcessPendingHighlightOffs.
        }

        /// <summary>
        /// Handles one D-pad index passed in by the plain-button scan. A release only schedules
        /// removal; a press adds an arrow whose direction comes from the lists below. From 92 the
        /// lists repeat in steps of four as right, left, down, up, so 100 is right and 103 is up;
        /// 10 and 11 are right and left. An index in none of the lists adds nothing.
        /// </summary>
        public static void UpdateGuiDPad(int index, FSDevice m_device, SteeringWheelModel model)
        {
            if (false == m_device.DeviceStateData.buttonState[index])
            {
                DeferButtonOff(index);
                return;
            }

            #region DPAD Right, Index 10, 92, 96, 100, 104
            if (10 == index
                || 92 == index
                || 96 == index
                || 100 == index
                || 104 == index)
            {
                AddButton("Right", "Arrow", index, model);
            }
            #endregion

            #region DPAD Left, Index 11, 93, 97, 101, 105
            if (11 == index
                || 93 == index
                || 97 == index
                || 101 == index
                || 105 == index)
            {
                AddButton("Left", "Arrow", index, model);
            }
            #endregion

            #region DPAD Down, Index 94, 98, 102, 106
            if (94 == index
                || 98 == index
                || 102 == index
                || 106 == index)
            {
                AddButton("Down", "Arrow", index, model);
            }
            #endregion

            #region DPAD Up, Index 95, 99, 103, 107
            if (95 == index
                || 99 == index
                || 103 == index
                || 107 == index)
            {
                AddButton("Up", "Arrow", index, model);
            }
            #endregion
        }

        /// <summary>
        /// Blockierende Verzögerung um <see cref="HighlightHoldMs"/>.
        /// </summary>
        public static void ThreadSleep()
        {
            // Blocks the calling thread for HighlightHoldMs milliseconds. The thread handles
            // nothing else during that time, unlike the tick deadlines used by DeferButtonOff and
            // DeferFlagOff.
            Thread.Sleep(HighlightHoldMs);
        }

        /// <summary>
        /// True while any deferred off is recorded, whether or not its deadline has passed. It
        /// stays true until ProcessPendingHighlightOffs has run after the last deadline.
        /// </summary>
        public static bool HasPendingHighlightOffs => _pendingButtonOff.Count > 0 || _pendingFlagOff.Count > 0;

        /// <summary>
        /// Drops all deadlines without applying them. Entries already in the Buttons list stay
        /// there, and flags already set stay true until something else clears them.
        /// </summary>
        public static void ClearPendingHighlightOffs()
        {
            _pendingButtonOff.Clear();
            _pendingFlagOff.Clear();
        }

        private static void DeferButtonOff(int index)
        {
            // The deadline is the current 64-bit tick plus HighlightHoldMs. TickCount64 does not
            // wrap in practice, so the comparison against now stays valid. Writing through the
            // indexer replaces any earlier deadline for the same index.
            _pendingButtonOff[index] = Environment.TickCount64 + HighlightHoldMs;
        }

        private static void DeferFlagOff(int index)
        {
            _pendingFlagOff[index] = Environment.TickCount64 + HighlightHoldMs;
        }

        /// <summary>Setzt die zum Index gehörende Sichtbarkeit zurück (verzögertes Aus).</summary>
        private static void ApplyFlagOff(int index, SteeringWheelModel model)
        {
            // Maps an index back to the flag UpdateGuiWheelButtons set for it. 22 and 86 share the
            // left encoder flag, and 23 and 87 share the right one. An index with no case changes
            // nothing.
            switch (index)
            {
                case 4: model.stateData.ShifterUpVisibility = false; return;
                case 5: model.stateData.ShifterDownVisibility = false; return;
                case 22:
                case 86:
                    model.stateData.EncoderLeftVisibility = false; return;
                case 23:
                case 87:
                    model.stateData.EncoderRightVisibility = false; return;
                case 62: model.stateData.EncoderBtnRightRotationLeft = false; return;
                case 63: model.stateData.EncoderBtnRightRotationRight = false; return;
            }
        }

        /// <summary>
        /// Zu jeder GUI-Aktualisierung aufrufen: führt die fälligen verzögerten Offs (15 ms) aus
        /// (Button entfernen bzw. Flag zurücksetzen) — UI-Thread, kein Sleep.
        /// </summary>
        public static void ProcessPendingHighlightOffs(SteeringWheelModel model)
        {
            // Returns early both when nothing is pending and when the model has no stateData. In
            // the second case the deadlines stay recorded and are applied by a later call that has
            // a model.
            if (model?.stateData == null || (_pendingButtonOff.Count == 0 && _pendingFlagOff.Count == 0))
            {
                return;
            }

            long now = Environment.TickCount64;
            if (_pendingButtonOff.Count > 0)
            {
                // Due keys are collected first and removed afterwards, because removing from a
                // Dictionary while enumerating it throws InvalidOperationException. The list is
                // created only once a key is due, so an update with nothing due allocates nothing.
                List<int> due = null;
                foreach (var kv in _pendingButtonOff)
                {
                    if (now < kv.Value)
                    {
                        continue;
                    }

                    (due ?? (due = new List<int>())).Add(kv.Key);
                }

                if (due != null)
                {
                    foreach (var btn in due)
                    {
                        _pendingButtonOff.Remove(btn);
                        // Each removed index sets the global Settings.IsSteeringPropertyChanged
                        // flag. RemoveAll deletes every entry with that index, including
                        // duplicates and entries added by the hat, toggle and thumb-encoder paths.
                        Settings.IsSteeringPropertyChanged = true;
                        model.stateData.Buttons.RemoveAll(b => b.buttonIndex == btn);
                    }
                }
            }

            if (_pendingFlagOff.Count > 0)
            {
                List<int> need = null;
                foreach (var kv in _pendingFlagOff)
                {
                    // Same deadline test as for buttons, written the other way round: a key is due
                    // once now has reached its value. For example, deadline 1015 is due at now
                    // 1015.
                    if (now >= kv.Value)
                    {
                        (need ?? (need = new List<int>())).Add(kv.Key);
                    }
                }

                if (need != null)
                {
                    foreach (var idx in need)
                    {
                        _pendingFlagOff.Remove(idx);
                        // The key is removed before ApplyFlagOff runs, so each recorded release
                        // clears its flag at most once.
                        ApplyFlagOff(idx, model);
                    }
                }
            }
        }

        /// <summary>
        /// Setz die DPAD Button via HAT Funktion im SDK
        /// Es wird immer nur eine der 4 Richtung von der Hardware übermittelt
        /// </summary>
        /// <param name="m_device">FSDevice</param>
        /// <param name="model">UI Modell</param>
        public static void UpdateGuiDPad(FSDevice m_device, SteeringWheelModel model)
        {
            if (null == m_device)
            {
                return;
            }

            // Hat values become button indices by adding an offset: 80 normally and 101 on
            // PSWBENT. For example, hat value 0 becomes index 80, or 101 on PSWBENT. Adding and
            // removing must use the same offset, which is why it is computed once here.
            int offset = 80;
            if (FS_WHEEL_SWTYPE.PSWBENT == m_device.Sdk.SteeringWheelType)
            {
                offset = 101;
            }


            // das SDK unterstützt keine 8-Wege Richtungen— HAT darf nur einen der 4 Signale der HID Daten haben
            int FSHat = m_device.DeviceStateData.lHat[0];
            // These returns happen before DeviceStateDataPrev.lHat is updated. The previous
            // direction's entry therefore stays, and the next straight value is compared against
            // that earlier direction.
            if (DIRECTION.NORTH_EAST == FSHat
                || DIRECTION.NORTH_WEST == FSHat
                || DIRECTION.SOUTH_EAST == FSHat
                || DIRECTION.SOUTH_WEST == FSHat) return;

            // Only a change of hat value does anything. A change to a new direction removes the
            // previous direction's entry at once rather than deferring it, so moving between
            // directions shows one arrow. A return to 8 only schedules removal of the last
            // direction after HighlightHoldMs.
            if (m_device.DeviceStateDataPrev.lHat[0] != FSHat)
            {
                if (8 != FSHat)
                {
                    if (model.stateData != null && model.stateData.Buttons.Any())
                    {
                        model.stateData.Buttons.RemoveAll(item =>
                            item.buttonIndex == m_device.DeviceStateDataPrev.lHat[0] + offset);
                    }
                    AddButton(GuiDPadIconDirection(FSHat), "Arrow", FSHat + offset, model);
                }
                else
                {
                    DeferButtonOff(m_device.DeviceStateDataPrev.lHat[0] + offset);
                }

                if (m_device.Sdk != null)
                {
                    // On these three types without a button module, a second arrow is added at hat
                    // value plus 87 (0 gives 87) beside the offset-based one. A new direction
                    // removes the previous one at once; on return to 8, its removal is scheduled
                    // using the last direction.
                    if (FS_WHEEL_SWTYPE.CSWRUH == m_device.Sdk.SteeringWheelType
                        || FS_WHEEL_SWTYPE.CSWRUHX == m_device.Sdk.SteeringWheelType
                        || FS_WHEEL_SWTYPE.CSUHV2 == m_device.Sdk.SteeringWheelType)
                    {
                        if (!m_device.Sdk.IsWheelRimButtonModuleConnected)
                        {
                            if (8 != FSHat)
                            {
                                if (8 != m_device.DeviceStateDataPrev.lHat[0])
                                {
                                    model.stateData.Buttons.RemoveAll(item =>
                                        item.buttonIndex == m_device.DeviceStateDataPrev.lHat[0] + 87);
                                }
                                AddButton(GuiDPadIconDirection(FSHat), "Arrow", FSHat + 87, model);
                            }
                            else
                            {
                                DeferButtonOff(m_device.DeviceStateDataPrev.lHat[0] + 87);
                            }
                        }
                    }
                }

                // The new value is stored last, so every step above still reads the previous
                // direction from DeviceStateDataPrev.
                m_device.DeviceStateDataPrev.lHat[0] = FSHat;
            }
        }

        public static string GetSteeringWheelTypeName(uint typeId)
        {
            // Enum.GetName returns null when typeId matches no member of ENUM_FS_WHEEL_SWTYPE, so
            // callers of this method can receive null.
            return Enum.GetName(typeof(CONST.ENUM_FS_WHEEL_SWTYPE), typeId);
        }

        /// <summary>
        /// Klartext der Hardware-Variante (FS_WHEEL_SW_VARIANT).
        /// ID 0 bleibt undefiniert; sonst typ-spezifisch aufgelöst.
        /// </summary>
        public static string GetSteeringWheelHWVariantName(uint typeId, uint variantId)
        {
            // Variant 0 is answered before the type is checked. A non-zero variant is named only
            // for CSSWFORMV3; any other type, or an unmatched CSSWFORMV3 variant, yields the
            // UNKNOWN string.
            if (variantId == 0) return "FS_WHEEL_SW_VARIANT_UNDEFINED";

            if (FS_WHEEL_SWTYPE.CSSWFORMV3 == typeId)
            {
                if (FS_WHEEL_SW_VARIANT.CSSWFORMV3_ORIG == variantId) return "FS_WHEEL_SW_VARIANT_CSSWFORMV3_ORIG";
                if (FS_WHEEL_SW_VARIANT.CSSWFORMV3_REDBULL == variantId) return "FS_WHEEL_SW_VARIANT_CSSWFORMV3_REDBULL";
                if (FS_WHEEL_SW_VARIANT.CSSWFORMV3_KOBAYASHI == variantId) return "FS_WHEEL_SW_VARIANT_CSSWFORMV3_KOBAYASHI";
            }

            return "FS_WHEEL_SW_VARIANT_UNKNOWN";
        }

        /// <summary>
        /// Turns a direction code into the ENUM_DIRECTION member name of the matching DIRECTION
        /// constant; the result is used as the arrow's Direction text. NORTH is tested against the
        /// literal 0. Any unmatched value, such as the -1 the thumb-encoder path keeps when no case
        /// applies, gives an empty string.
        /// </summary>
        public static string GuiDPadIconDirection(int direction)
        {
            if (0 == direction)
            {
                return Enum.GetName(typeof(ENUM_DIRECTION), DIRECTION.NORTH);
            }
            else if (DIRECTION.EAST == direction)
            {
                return Enum.GetName(typeof(ENUM_DIRECTION), DIRECTION.EAST);
            }
            else if (DIRECTION.SOUTH == direction)
            {
                return Enum.GetName(typeof(ENUM_DIRECTION), DIRECTION.SOUTH);
            }
            else if (DIRECTION.WEST == direction)
            {
                return Enum.GetName(typeof(ENUM_DIRECTION), DIRECTION.WEST);
            }
            else if (DIRECTION.NORTH_WEST == direction)
            {
                return Enum.GetName(typeof(ENUM_DIRECTION), DIRECTION.NORTH_WEST);
            }
            else if (DIRECTION.NORTH_EAST == direction)
            {
                return Enum.GetName(typeof(ENUM_DIRECTION), DIRECTION.NORTH_EAST);
            }
            else if (DIRECTION.SOUTH_WEST == direction)
            {
                return Enum.GetName(typeof(ENUM_DIRECTION), DIRECTION.SOUTH_WEST);
            }
            else if (DIRECTION.SOUTH_EAST == direction)
            {
                return Enum.GetName(typeof(ENUM_DIRECTION), DIRECTION.SOUTH_EAST);
            }
            else if (DIRECTION.NORTH_WEST_WEST == direction)
            {
                return Enum.GetName(typeof(ENUM_DIRECTION), DIRECTION.NORTH_WEST_WEST);
            }
            else if (DIRECTION.NORTH_EAST_EAST == direction)
            {
                return Enum.GetName(typeof(ENUM_DIRECTION), DIRECTION.NORTH_EAST_EAST);
            }
            else if (DIRECTION.SOUTH_WEST_WEST == direction)
            {
                return Enum.GetName(typeof(ENUM_DIRECTION), DIRECTION.SOUTH_WEST_WEST);
            }
            else if (DIRECTION.SOUTH_EAST_EAST == direction)
            {
                return Enum.GetName(typeof(ENUM_DIRECTION), DIRECTION.SOUTH_EAST_EAST);
            }

            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Handles only the thumb-encoder indices 20, 26, 34 and 35, plus 94, 95, 106 and 107 on
        /// CSSWPVGT. Only there does the loop limit rise to 107 so that the higher indices are
        /// reached; with the default limit of 35 the filter leaves just the first four.
        /// </summary>
        private static void UpdateGuiThumbEncoder(FSDevice m_device, SteeringWheelModel model)
        {
            if (null == m_device)
            {
                return;
            }

            if (!m_device.Sdk.HasWheelRimThumbEncoders)
            {
                return;
            }

            int maxUIIndex = 35;
            if (m_device.Sdk.SteeringWheelType == FS_WHEEL_SWTYPE.CSSWPVGT)
            {
                maxUIIndex = 107;
            }

            for (int idx = 20; idx <= maxUIIndex; idx++)
            {
                if (!(20 == idx || 26 == idx || 35 == idx
                    || 34 == idx || 94 == idx || 95 == idx || 106 == idx || 107 == idx))
                    continue; // nur die Thumb-Encoder-Indizes

                // Edge detection: the previous state is copied as soon as a change is seen. This
                // also hides the change from UpdateGuiWheelButtons later in the same update, so
                // these indices are handled only here.
                if (m_device.DeviceStateDataPrev.buttonState[idx] != m_device.DeviceStateData.buttonState[idx])
                {
                    m_device.DeviceStateDataPrev.buttonState[idx] = m_device.DeviceStateData.buttonState[idx];

                    // Each wheel type maps the index to a direction code for GuiDPadIconDirection.
                    // A type or index with no case keeps -1, which gives an empty direction text,
                    // yet a press still adds the entry.
                    int buttonDirection = -1;

                    if (m_device.Sdk.SteeringWheelType == FS_WHEEL_SWTYPE.CSWRFORMV2 ||
                        m_device.Sdk.SteeringWheelType == FS_WHEEL_SWTYPE.CSSWFORMV3)
                    {
                        if (20 == idx)
                        {
                            buttonDirection = 7;
                        }
                        else if (26 == idx)
                        {
                            buttonDirection = 5;
                        }
                        else if (34 == idx)
                        {
                            buttonDirection = 3;
                        }
                        else if (35 == idx)
                        {
                            buttonDirection = 1;
                        }
                    }
                    else if (m_device.Sdk.SteeringWheelType == FS_WHEEL_SWTYPE.PSWBENT)
                    {
                        if (20 == idx)
                        {
                            buttonDirection = 0;
                        }
                        else if (26 == idx)
                        {
                            buttonDirection = 4;
                        }
                        else if (34 == idx)
                        {
                            buttonDirection = 4;
                        }
                        else if (35 == idx)
                        {
                            buttonDirection = 0;
                        }
                    }
                    else if (m_device.Sdk.SteeringWheelType == FS_WHEEL_SWTYPE.PSWBMW)
                    {
                        if (20 == idx)
                        {
                            buttonDirection = 11;
                        }
                        else if (26 == idx)
                        {
                            buttonDirection = 10;
                        }
                        else if (34 == idx)
                        {
                            buttonDirection = 9;
                        }
                        else if (35 == idx)
                        {
                            buttonDirection = 8;
                        }
                    }
                    else if (m_device.Sdk.SteeringWheelType == FS_WHEEL_SWTYPE.CSSWPVGT)
                    {
                        // PV GT
                        if (20 == idx || 107 == idx)
                        {
                            buttonDirection = DIRECTION.NORTH_EAST;
                        }
                        else if (26 == idx || 106 == idx)
                        {
                            buttonDirection = DIRECTION.SOUTH_EAST;
                        }
                        else if (34 == idx || 94 == idx)
                        {
                            buttonDirection = DIRECTION.SOUTH_WEST;
                        }
                        else if (35 == idx || 95 == idx)
                        {
                            buttonDirection = DIRECTION.NORTH_WEST;
                        }
                    }

                    // A press adds the arrow immediately. A release only schedules its removal, so
                    // the arrow stays visible for at least HighlightHoldMs after letting go.
                    if (true == m_device.DeviceStateData.buttonState[idx])
                    {
                        AddButton(GuiDPadIconDirection(buttonDirection), "Arrow",
                            idx, model);
                    }
                    else
                    {
                        DeferButtonOff(idx);
                    }
                }
            }
        }

        private static void UpdateGuiToggleSwitch(FSDevice m_device, SteeringWheelModel model)
        {
            if (null == m_device)
            {
                return;
            }

            if (!m_device.Sdk.HasWheelRimToggleSwitch)
            {
                return;
            }

            // Indices 30 to 33 are the toggle positions: 30 and 31 get direction code 4, and 32
            // and 33 get code 0, which GuiDPadIconDirection names NORTH. Their previous state is
            // updated here, so the later plain-button scan sees no change for them.
            for (int index = 30; index <= 33; index++)
            {
                if (m_device.DeviceStateDataPrev.buttonState[index] != m_device.DeviceStateData.buttonState[index])
                {
                    m_device.DeviceStateDataPrev.buttonState[index] = m_device.DeviceStateData.buttonState[index];
                    if (m_device.DeviceStateData.buttonState[index])
                    {
                        AddButton(GuiDPadIconDirection(30 == index || 31 == index ? 4 : 0),
                            "Arrow", index, model);
                    }
                    else
                    {
                        DeferButtonOff(index);
                    }
                }
            }
        }

        private static void UpdateGuiJoystickCartesian(FSDevice m_device, SteeringWheelModel model)
        {
            if (null == m_device)
            {
                return;
            }

            // JoystickGUIPosition is copied before the capability check, so it is refreshed even
            // for rims without an analog joystick.
            model.stateData.JoyStickModel.JoystickGUIPosition = m_device.Sdk.UIElementsProperties.JoystickGUIPosition;

            if (!m_device.Sdk.HasWheelRimAnalogJoystick)
            {
                return;
            }

            model.stateData.JoyStickModel.JoystickGUIPosition = m_device.Sdk.UIElementsProperties.JoystickGUIPosition;

            // Raw X maps to xPos on a 0 to 255 scale. Raw 0 means centred (127). Raw 1 to 127
            // gives 128 minus raw: 1 gives 127, 64 gives 64, 127 gives 1. Raw 128 and above gives
            // 382 minus raw: 128 gives 254, 200 gives 182, 255 gives 127. A negative raw value
            // matches no branch and leaves xPos as it was. Raw 64 ends as X = 64 - 127 = -63
            // below.
            if (m_device.DeviceStateDataPrev.lAxisRx != m_device.DeviceStateData.lAxisRx)
            {
                if (m_device.DeviceStateData.lAxisRx == 0)
                {
                    xPos = 127;
                }
                else if (m_device.DeviceStateData.lAxisRx > 0 && m_device.DeviceStateData.lAxisRx < 128)
                {
                    xPos = 255 - (m_device.DeviceStateData.lAxisRx + 127);
                }
                else if (m_device.DeviceStateData.lAxisRx >= 128)
                {
                    xPos = 255 - (m_device.DeviceStateData.lAxisRx - 127);
                }
                m_device.DeviceStateDataPrev.lAxisRx = m_device.DeviceStateData.lAxisRx;
            }

            // Y uses the same mapping as X. Prev is written only inside the change check, so an
            // unchanged axis skips the arithmetic and keeps its last yPos.
            if (m_device.DeviceStateDataPrev.lAxisRy != m_device.DeviceStateData.lAxisRy)
            {
                if (m_device.DeviceStateData.lAxisRy == 0)
                {
                    yPos = 127;
                }
                else if (m_device.DeviceStateData.lAxisRy > 0 && m_device.DeviceStateData.lAxisRy < 128)
                {
                    yPos = 255 - (m_device.DeviceStateData.lAxisRy + 127);
                }
                else if (m_device.DeviceStateData.lAxisRy >= 128)
                {
                    yPos = 255 - (m_device.DeviceStateData.lAxisRy - 127);
                }
                m_device.DeviceStateDataPrev.lAxisRy = m_device.DeviceStateData.lAxisRy;
            }
            // Shifting by 127 puts the centre at the origin. Since xPos and yPos lie between 1 and
            // 254, X and Y range from -126 to 127. Radius and angle then come from ToPolarCoord.
            CartesianCoord _cartesianCoord = new CartesianCoord();
            _cartesianCoord.X = xPos - 127;
            _cartesianCoord.Y = yPos - 127;

            PolarCoord _polarCoord = _cartesianCoord.ToPolarCoord();
            model.stateData.JoyStickModel.pthGrid = true;

            // Any change of radius clears pth001 before the zone tests, so moving out of the
            // centre turns it off. If the radius did not change, pth001 keeps its previous value.
            if (CurrentRadius == null || CurrentRadius != _polarCoord.Radius)
            {
                CurrentRadius = _polarCoord.Radius;
                model.stateData.JoyStickModel.pth001 = false;
            }

            // Three zones by radius. Inside CIRCLES.CENTER only pth001 is set, and the ring flags
            // stay as they were. Between CENTER and CIRCLE1 the eight inner flags are evaluated
            // and the outer ring is cleared. Beyond CIRCLE1 the sixteen outer flags are evaluated
            // and the inner ring is cleared. A radius exactly equal to CENTER or CIRCLE1 matches
            // no branch and changes no ring flag.
            if (_polarCoord.Radius < CIRCLES.CENTER)
            {
                model.stateData.JoyStickModel.pth001 = true;
            }
            else if (_polarCoord.Radius > CIRCLES.CENTER && _polarCoord.Radius < CIRCLES.CIRCLE1)
            {
                // Each inner segment flag is true when Angle lies strictly between SEGMENTxx[1]
                // and SEGMENTxx[0], and false otherwise, so every flag of this ring is rewritten
                // on every call in this zone.
                if (_polarCoord.Angle < SEGMENTS_CIRCLE1.SEGMENT01[0] && _polarCoord.Angle > SEGMENTS_CIRCLE1.SEGMENT01[1])
                {
                    model.stateData.JoyStickModel.pth101 = true;
                }
                else
                {
                    model.stateData.JoyStickModel.pth101 = false;
                }

                if (_polarCoord.Angle < SEGMENTS_CIRCLE1.SEGMENT02[0] && _polarCoord.Angle > SEGMENTS_CIRCLE1.SEGMENT02[1])
                {
                    model.stateData.JoyStickModel.pth102 = true;
                }
                else
                {
                    model.stateData.JoyStickModel.pth102 = false;
                }

                // Segment 03 joins its two tests with OR, accepting an angle below its first bound
                // or above its second. The other inner segments need both tests to pass.
                if (_polarCoord.Angle < SEGMENTS_CIRCLE1.SEGMENT03[0] || _polarCoord.Angle > SEGMENTS_CIRCLE1.SEGMENT03[1])
                {
                    model.stateData.JoyStickModel.pth103 = true;
                }
                else
                {
                    model.stateData.JoyStickModel.pth103 = false;
                }

                if (_polarCoord.Angle < SEGMENTS_CIRCLE1.SEGMENT04[0] && _polarCoord.Angle > SEGMENTS_CIRCLE1.SEGMENT04[1])
                {
                    model.stateData.JoyStickModel.pth104 = true;
                }
                else
                {
                    model.stateData.JoyStickModel.pth104 = false;
                }

                if (_polarCoord.Angle < SEGMENTS_CIRCLE1.SEGMENT05[0] && _polarCoord.Angle > SEGMENTS_CIRCLE1.SEGMENT05[1])
                {
                    model.stateData.JoyStickModel.pth105 = true;
                }
                else
                {
                    model.stateData.JoyStickModel.pth105 = false;
                }

                if (_polarCoord.Angle < SEGMENTS_CIRCLE1.SEGMENT06[0] && _polarCoord.Angle > SEGMENTS_CIRCLE1.SEGMENT06[1])
                {
                    model.stateData.JoyStickModel.pth106 = true;
                }
                else
                {
                    model.stateData.JoyStickModel.pth106 = false;
                }

                if (_polarCoord.Angle < SEGMENTS_CIRCLE1.SEGMENT07[0] && _polarCoord.Angle > SEGMENTS_CIRCLE1.SEGMENT07[1])
                {
                    model.stateData.JoyStickModel.pth107 = true;
                }
                else
                {
                    model.stateData.JoyStickModel.pth107 = false;
                }

                if (_polarCoord.Angle < SEGMENTS_CIRCLE1.SEGMENT08[0] && _polarCoord.Angle > SEGMENTS_CIRCLE1.SEGMENT08[1])
                {
                    model.stateData.JoyStickModel.pth108 = true;
                }
                else
                {
                    model.stateData.JoyStickModel.pth108 = false;
                }

                // The inner ring is active, so all sixteen outer flags are cleared by passing 2.
                ResetJoyStickPress(model, 2);
            }
            else if (_polarCoord.Radius > CIRCLES.CIRCLE1)
            {
                if (_polarCoord.Angle < SEGMENTS_CIRCLE2.SEGMENT01[0] && _polarCoord.Angle > SEGMENTS_CIRCLE2.SEGMENT01[1])
                {
                    model.stateData.JoyStickModel.pth201 = true;
                }
                else
                {
                    model.stateData.JoyStickModel.pth201 = false;
                }

                if (_polarCoord.Angle < SEGMENTS_CIRCLE2.SEGMENT02[0] && _polarCoord.Angle > SEGMENTS_CIRCLE2.SEGMENT02[1])
                {
                    model.stateData.JoyStickModel.pth202 = true;
                }
                else
                {
                    model.stateData.JoyStickModel.pth202 = false;
                }

                if (_polarCoord.Angle < SEGMENTS_CIRCLE2.SEGMENT03[0] && _polarCoord.Angle > SEGMENTS_CIRCLE2.SEGMENT03[1])
                {
                    model.stateData.JoyStickModel.pth203 = true;
                }
                else
                {
                    model.stateData.JoyStickModel.pth203 = false;
                }

                if (_polarCoord.Angle < SEGMENTS_CIRCLE2.SEGMENT04[0] && _polarCoord.Angle > SEGMENTS_CIRCLE2.SEGMENT04[1])
                {
                    model.stateData.JoyStickModel.pth204 = true;
                }
                else
                {
                    model.stateData.JoyStickModel.pth204 = false;
                }

                // Like segment 03 of the inner ring, outer segment 05 joins its tests with OR,
                // accepting angles below the first bound or above the second.
                if (_polarCoord.Angle < SEGMENTS_CIRCLE2.SEGMENT05[0] || _polarCoord.Angle > SEGMENTS_CIRCLE2.SEGMENT05[1])
                {
                    model.stateData.JoyStickModel.pth205 = true;
                }
                else
                {
                    model.stateData.JoyStickModel.pth205 = false;
                }

                if (_polarCoord.Angle < SEGMENTS_CIRCLE2.SEGMENT06[0] && _polarCoord.Angle > SEGMENTS_CIRCLE2.SEGMENT06[1])
                {
                    model.stateData.JoyStickModel.pth206 = true;
                }
                else
                {
                    model.stateData.JoyStickModel.pth206 = false;
                }

                if (_polarCoord.Angle < SEGMENTS_CIRCLE2.SEGMENT07[0] && _polarCoord.Angle > SEGMENTS_CIRCLE2.SEGMENT07[1])
                {
                    model.stateData.JoyStickModel.pth207 = true;
                }
                else
                {
                    model.stateData.JoyStickModel.pth207 = false;
                }

                if (_polarCoord.Angle < SEGMENTS_CIRCLE2.SEGMENT08[0] && _polarCoord.Angle > SEGMENTS_CIRCLE2.SEGMENT08[1])
                {
                    model.stateData.JoyStickModel.pth208 = true;
                }
                else
                {
                    model.stateData.JoyStickModel.pth208 = false;
                }

                if (_polarCoord.Angle < SEGMENTS_CIRCLE2.SEGMENT09[0] && _polarCoord.Angle > SEGMENTS_CIRCLE2.SEGMENT09[1])
                {
                    model.stateData.JoyStickModel.pth209 = true;
                }
                else
                {
                    model.stateData.JoyStickModel.pth209 = false;
                }

                if (_polarCoord.Angle < SEGMENTS_CIRCLE2.SEGMENT10[0] && _polarCoord.Angle > SEGMENTS_CIRCLE2.SEGMENT10[1])
                {
                    model.stateData.JoyStickModel.pth210 = true;
                }
                else
                {
                    model.stateData.JoyStickModel.pth210 = false;
                }

                if (_polarCoord.Angle < SEGMENTS_CIRCLE2.SEGMENT11[0] && _polarCoord.Angle > SEGMENTS_CIRCLE2.SEGMENT11[1])
                {
                    model.stateData.JoyStickModel.pth211 = true;
                }
                else
                {
                    model.stateData.JoyStickModel.pth211 = false;
                }

                if (_polarCoord.Angle < SEGMENTS_CIRCLE2.SEGMENT12[0] && _polarCoord.Angle > SEGMENTS_CIRCLE2.SEGMENT12[1])
                {
                    model.stateData.JoyStickModel.pth212 = true;
                }
                else
                {
                    model.stateData.JoyStickModel.pth212 = false;
                }

                if (_polarCoord.Angle < SEGMENTS_CIRCLE2.SEGMENT13[0] && _polarCoord.Angle > SEGMENTS_CIRCLE2.SEGMENT13[1])
                {
                    model.stateData.JoyStickModel.pth213 = true;
                }
                else
                {
                    model.stateData.JoyStickModel.pth213 = false;
                }

                if (_polarCoord.Angle < SEGMENTS_CIRCLE2.SEGMENT14[0] && _polarCoord.Angle > SEGMENTS_CIRCLE2.SEGMENT14[1])
                {
                    model.stateData.JoyStickModel.pth214 = true;
                }
                else
                {
                    model.stateData.JoyStickModel.pth214 = false;
                }

                if (_polarCoord.Angle < SEGMENTS_CIRCLE2.SEGMENT15[0] && _polarCoord.Angle > SEGMENTS_CIRCLE2.SEGMENT15[1])
                {
                    model.stateData.JoyStickModel.pth215 = true;
                }
                else
                {
                    model.stateData.JoyStickModel.pth215 = false;
                }

                if (_polarCoord.Angle < SEGMENTS_CIRCLE2.SEGMENT16[0] && _polarCoord.Angle > SEGMENTS_CIRCLE2.SEGMENT16[1])
                {
                    model.stateData.JoyStickModel.pth216 = true;
                }
                else
                {
                    model.stateData.JoyStickModel.pth216 = false;
                }

                // The outer ring is active, so the eight inner flags are cleared by passing 1.
                ResetJoyStickPress(model, 1);
            }
        }

        /// <summary>
        /// Circle 1 clears the eight inner flags and circle 2 the sixteen outer ones; any other
        /// value clears nothing. pth001 is never touched here.
        /// </summary>
        private static void ResetJoyStickPress(SteeringWheelModel model, int circle)
        {
            if (circle == 1)
            {
                model.stateData.JoyStickModel.pth101 = false;
                model.stateData.JoyStickModel.pth102 = false;
                model.stateData.JoyStickModel.pth103 = false;
                model.stateData.JoyStickModel.pth104 = false;
                model.stateData.JoyStickModel.pth105 = false;
                model.stateData.JoyStickModel.pth106 = false;
                model.stateData.JoyStickModel.pth107 = false;
                model.stateData.JoyStickModel.pth108 = false;
            }

            if (circle == 2)
            {
                model.stateData.JoyStickModel.pth201 = false;
                model.stateData.JoyStickModel.pth202 = false;
                model.stateData.JoyStickModel.pth203 = false;
                model.stateData.JoyStickModel.pth204 = false;
                model.stateData.JoyStickModel.pth205 = false;
                model.stateData.JoyStickModel.pth206 = false;
                model.stateData.JoyStickModel.pth207 = false;
                model.stateData.JoyStickModel.pth208 = false;
                model.stateData.JoyStickModel.pth209 = false;
                model.stateData.JoyStickModel.pth210 = false;
                model.stateData.JoyStickModel.pth211 = false;
                model.stateData.JoyStickModel.pth212 = false;
                model.stateData.JoyStickModel.pth213 = false;
                model.stateData.JoyStickModel.pth214 = false;
                model.stateData.JoyStickModel.pth215 = false;
                model.stateData.JoyStickModel.pth216 = false;
            }
        }

        /// <summary>
        /// Auto-encoder view of rotary 2. On the first call after a reset it hides both arrows and
        /// arms AutoEncSet2. After that, button 49 drives the left arrow and 48 the right,
        /// following the held state directly with no deferred off. Nothing happens without a tuning
        /// menu.
        /// </summary>
        private static void UpdateGuiMps2AutoEnc(FSDevice m_device, SteeringWheelModel model)
        {
            if (m_device.Sdk.WheelTuningMenu != null)
            {
                if (!AutoEncSet2)
                {
                    model.stateData.MpsAutoEnc.Rot2RightVisible = model.stateData.MpsAutoEnc.Rot2LeftVisible = false;
                    AutoEncSet2 = true;
                }
                else
                {
                    model.stateData.MpsAutoEnc.Rot2LeftVisible = (m_device.DeviceStateData.buttonState[49]) ? true : false;
                    model.stateData.MpsAutoEnc.Rot2RightVisible = (m_device.DeviceStateData.buttonState[48]) ? true : false;
                }
            }
        }

        private static void UpdateGuiMps3AutoEnc(FSDevice m_device, SteeringWheelModel model)
        {
            // The early return for CSSWPVGT leaves the Rot3 flags as ClearRotaryInputs set them.
            // On other types, button 65 drives the left arrow and 64 the right.
            if (FS_WHEEL_SWTYPE.CSSWPVGT == m_device.Sdk.SteeringWheelType) return; // kein Rotary 3 beim CSSWPVGT
            if (m_device.Sdk.WheelTuningMenu != null)
            {
                if (!AutoEncSet3)
                {
                    model.stateData.MpsAutoEnc.Rot3RightVisible = model.stateData.MpsAutoEnc.Rot3LeftVisible = false;
                    AutoEncSet3 = true;
                }
                else

                {
                    int buttonRight = 64;
                    int buttonLeft = 65;

                    model.stateData.MpsAutoEnc.Rot3LeftVisible = (m_device.DeviceStateData.buttonState[buttonLeft]) ? true : false;
                    model.stateData.MpsAutoEnc.Rot3RightVisible = (m_device.DeviceStateData.buttonState[buttonRight]) ? true : false;

                }
            }
        }

        private static void UpdateGuiMps4AutoEnc(FSDevice m_device, SteeringWheelModel model)
        {
            // Rotary 4 is read only on PSWBENT and has no one-shot reset: on every call button 77
            // drives the left arrow and 76 the right. ClearRotaryInputs does not reset the Rot4
            // flags, so on other types they keep their values.
            if (FS_WHEEL_SWTYPE.PSWBENT == m_device.Sdk.SteeringWheelType)
            {
                int buttonRight = 76;
                int buttonLeft = 77;

                model.stateData.MpsAutoEnc.Rot4LeftVisible = (m_device.DeviceStateData.buttonState[buttonLeft]) ? true : false;
                model.stateData.MpsAutoEnc.Rot4RightVisible = (m_device.DeviceStateData.buttonState[buttonRight]) ? true : false;
            }
        }

        /// <summary>
        /// Setzt die Rotary-Sichtbarkeiten einmalig zurück (gesteuert über AutoEncSet).
        /// </summary>
        private static void ClearRotaryInputs(FSDevice m_device, SteeringWheelModel model)
        {
            if (null == m_device)
            {
                return;
            }

            // The Rot4 flags are not part of this reset. The guard allows one clear per
            // false-to-true cycle of AutoEncSet, and SteeringWheelDeviceChange sets it false
            // before each call in auto-encoder mode.
            if (!AutoEncSet)
            {
                model.stateData.MpsAutoEnc.Rot1LeftVisible = false;
                model.stateData.MpsAutoEnc.Rot1RightVisible = false;
                model.stateData.MpsAutoEnc.Rot2LeftVisible = false;
                model.stateData.MpsAutoEnc.Rot2RightVisible = false;
                model.stateData.MpsAutoEnc.Rot3RightVisible = false;
                model.stateData.MpsAutoEnc.Rot3LeftVisible = false;
                AutoEncSet = true;
            }
        }

        /// <summary>
        /// Position view of rotary 1. The arrows are hidden and the encoder one-shot re-armed, then
        /// buttons 36 to 47 are scanned as twelve positions, with pos = rot - 35 giving 1 for 36
        /// and 12 for 47. With a button module the range is 0 to 11 and position 12 shows as 0;
        /// without one it stays 1 to 12. If several buttons are held the highest wins; if none is
        /// held, Rot1 and its range keep their previous values.
        /// </summary>
        private static void UpdateGuiMps1ConstPulse(FSDevice m_device, SteeringWheelModel model)
        {
            if (null != m_device.Sdk.WheelTuningMenu)
            {
                AutoEncSet1 = false;
                model.stateData.MpsAutoEnc.Rot1LeftVisible = false;
                model.stateData.MpsAutoEnc.Rot1RightVisible = false;
                for (int rot = 36; rot <= 47; rot++)
                {
                    if (m_device.DeviceStateData.buttonState[rot])
                    {
                        int pos = rot - 35;

                        if (m_device.Sdk.IsWheelRimButtonModuleConnected)
                        {
                            model.stateData.MpsAutoEnc.Rot1Min = 0;
                            model.stateData.MpsAutoEnc.Rot1Max = 11;
                            if (12 == pos)
                            {
                                pos = 0;
                            }

                            model.stateData.MpsAutoEnc.Rot1 = pos;
                        }
                        else
                        {
                            model.stateData.MpsAutoEnc.Rot1Min = 1;
                            model.stateData.MpsAutoEnc.Rot1Max = 12;
                            model.stateData.MpsAutoEnc.Rot1 = pos;
                        }
                    }
                }
            }
        }

        private static void UpdateGuiMps2ConstPulse(FSDevice m_device, SteeringWheelModel model)
        {
            if (null != m_device.Sdk.WheelTuningMenu)
            {
                AutoEncSet2 = false;
                model.stateData.MpsAutoEnc.Rot2LeftVisible = false;
                model.stateData.MpsAutoEnc.Rot2RightVisible = false;

                // The button blocks for rotaries 2 and 3 swap with the module type: 48–59 feed
                // rotary 2 and 64–75 feed rotary 3 by default, and the other way round with PBMR.
                // pos = rot - (buttonStart - 1) maps the first button to 1 and the last to 12; for
                // example, 53 with start 48 gives 6.
                int buttonStart = 48; //CSUH
                int buttonEnd = 59;   //CSUH

                if (FS_WHEEL_SW_MODULETYPE.PBMR == m_device.Sdk.SteeringWheelModuleType)
                {
                    buttonStart = 64;
                    buttonEnd = 75;
                }

                for (int rot = buttonStart; rot <= buttonEnd; rot++)
                {
                    if (m_device.DeviceStateData.buttonState[rot])
                    {
                        int pos = rot - (buttonStart - 1);

                        if (m_device.Sdk.IsWheelRimButtonModuleConnected)
                        {
                            model.stateData.MpsAutoEnc.Rot2Min = 0;
                            model.stateData.MpsAutoEnc.Rot2Max = 11;
                            if (12 == pos)
                            {
                                pos = 0;
                            }

                            model.stateData.MpsAutoEnc.Rot2 = pos;
                        }
                        else
                        {
                            model.stateData.MpsAutoEnc.Rot2Min = 1;
                            model.stateData.MpsAutoEnc.Rot2Max = 12;
                            model.stateData.MpsAutoEnc.Rot2 = pos;
                        }
                    }
                }
            }
        }

        private static void UpdateGuiMps3ConstPulse(FSDevice m_device, SteeringWheelModel model)
        {
            if (null != m_device.Sdk.WheelTuningMenu)
            {
                AutoEncSet3 = false;
                model.stateData.MpsAutoEnc.Rot3LeftVisible = false;
                model.stateData.MpsAutoEnc.Rot3RightVisible = false;

                // Mirrors rotary 2's assignment, so with either module type rotary 2 and rotary 3
                // read different blocks of twelve buttons.
                int buttonStart = 64; //CSUH
                int buttonEnd = 75;   //CSUH

                if (FS_WHEEL_SW_MODULETYPE.PBMR == m_device.Sdk.SteeringWheelModuleType)
                {
                    buttonStart = 48;
                    buttonEnd = 59;
                }

                for (int rot = buttonStart; rot <= buttonEnd; rot++)
                {
                    if (m_device.DeviceStateData.buttonState[rot])
                    {
                        int pos = rot - (buttonStart - 1);

                        if (m_device.Sdk.IsWheelRimButtonModuleConnected)
                        {
                            model.stateData.MpsAutoEnc.Rot3Min = 0;
                            model.stateData.MpsAutoEnc.Rot3Max = 11;
                            if (12 == pos)
                            {
                                pos = 0;
                            }

                            model.stateData.MpsAutoEnc.Rot3 = pos;
                        }
                        else
                        {
                            model.stateData.MpsAutoEnc.Rot3Min = 1;
                            model.stateData.MpsAutoEnc.Rot3Max = 12;
                            model.stateData.MpsAutoEnc.Rot3 = pos;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Auto-encoder view of rotary 1, with the same one-shot scheme as rotary 2: button 37
        /// drives the left arrow and 36 the right once AutoEncSet1 is armed.
        /// </summary>
        private static void UpdateGuiMps1AutoEnc(FSDevice m_device, SteeringWheelModel model)
        {
            if (m_device.Sdk.WheelTuningMenu != null)
            {
                if (!AutoEncSet1)
                {
                    model.stateData.MpsAutoEnc.Rot1RightVisible = model.stateData.MpsAutoEnc.Rot1LeftVisible = false;
                    AutoEncSet1 = true;
                }
                else
                {
                    model.stateData.MpsAutoEnc.Rot1LeftVisible = (m_device.DeviceStateData.buttonState[37]) ? true : false;
                    model.stateData.MpsAutoEnc.Rot1RightVisible = (m_device.DeviceStateData.buttonState[36]) ? true : false;
                }
            }
        }

        /// <summary>
        /// Sends the one hardware test named by testType; an unknown name does nothing. Because
        /// wheelResync is a using declaration, the wheel output interfaces stay suspended from its
        /// first line until the method returns, after the selected test call has completed,
        /// including when no case matches.
        /// </summary>
        public static void SteeringWheelFunctionTest(string testType, FSDevice m_device)
        {
            using var wheelResync = LogHelper.WheelOutputInterfaces.SuspendForDeviceTest();
            switch (testType)
            {
                case "btnTest7Segment":
                    // Display tests also hold DisplayTestHandover for the duration of the send,
                    // and the using block releases it even if the send throws.
                    using (DisplayTestHandover.Borrow())
                    {
                        FSUtilCpl.TestCmdLed7SegmentSend(m_device.Sdk.InterfaceCmdWheelSevenSegmentLedDisplay);
                    }
                    break;
                case "btnTestOLed":
                    using (DisplayTestHandover.Borrow())
                    {
                        // PBME modules, GTSWX and CSSWFORMV3 get the seven-segment command for the
                        // OLED test as well. All other types use TestOled with the main wheel
                        // interface and the wheel type.
                        if (FS_WHEEL_SW_MODULETYPE.PBME == m_device.Sdk.SteeringWheelModuleType
                            || FS_WHEEL_SWTYPE.GTSWX == m_device.Sdk.SteeringWheelType
                            || FS_WHEEL_SWTYPE.CSSWFORMV3 == m_device.Sdk.SteeringWheelType)
                        {
                            FSUtilCpl.TestCmdLed7SegmentSend(m_device.Sdk.InterfaceCmdWheelSevenSegmentLedDisplay);
                        }
                        else
                        {
                            FSUtilCpl.TestOled(m_device.Sdk.InterfaceCmdWheel,
                                m_device.Sdk.SteeringWheelType);
                        }
                    }
                    break;
                case "btnTestRimRevLEDs":
                    // Rims with both rev LEDs and LED flags get the combined flag-and-rev test.
                    // Otherwise PBME modules get the BME test on the rim rev and flag interfaces,
                    // and all others the plain rev test on the rim and base rev interfaces.
                    if (m_device.Sdk.HasWheelRimRevLeds && true == m_device.Sdk.HasWheelRimLedFlag)
                    {
                        FSUtilCpl.TestCmdLedFlagLedRevSend(
                            m_device.Sdk.SteeringWheelType,
                            m_device.Sdk.InterfaceCmdWheelLedRevsRim,
                            m_device.Sdk.InterfaceCmdWheelLedRevsBase,
                            m_device.Sdk.InterfaceCmdWheelLedFlags);
                    }
                    else
                    {
                        if (FS_WHEEL_SW_MODULETYPE.PBME == m_device.Sdk.SteeringWheelModuleType)
                        {
                            FSUtilCpl.TestBMELeds(m_device.Sdk.InterfaceCmdWheelLedRevsRim,
                                m_device.Sdk.InterfaceCmdWheelLedFlags);
                        }
                        else
                        {
                            FSUtilCpl.TestCmdLedRevSend(m_device.Sdk.InterfaceCmdWheelLedRevsRim,
                                m_device.Sdk.InterfaceCmdWheelLedRevsBase);
                        }
                    }
                    break;
                case "btnTestRimButtonLED":
                    FSUtilCpl.TestButtonLeds(m_device.Sdk.SteeringWheelType, m_device.Sdk.InterfaceCmdWheelLedButtons);
                    break;
                case "btnTestRimRevStripe":
                    FSUtilCpl.TestCmdLedStripeSend(m_device.Sdk.InterfaceCmdWheelLedRevsRim,
                        m_device.Sdk.InterfaceCmdWheelLedRevsBase);
                    break;
                case "btnTestBaseRevLEDs":
                    FSUtilCpl.TestCmdBaseLedRevSend(m_device.Sdk.InterfaceCmdWheelLedRevsBase);
                    break;
                case "btnTestFFB":
                    FSUtilCpl.TestCmdForceFeedbackSend(m_device.Sdk.InterfaceCmdWheel,
                        m_device.Sdk.InterfaceCmdWheelForceFeedback);
                    break;
                case "btnTestRumbleWheel":
                    FSUtilCpl.TestCmdVibrationSend(m_device.Sdk.InterfaceCmdWheelMotor);
                    break;
                case "btnDefaultRgbLedColor":
                    FSUtilCpl.ButtonLedsFactoryDefaultSet(m_device.Sdk.InterfaceCmdWheelLedButtons);
                    break;

                default:
                    break;
            }

            return;
        }

        /// <summary>
        /// Updates the paddle sliders on the shared singleton model rather than the model argument.
        /// It acts only for rims with the advanced paddle module or a 4-position ACP switch. The
        /// SDK's ACP value, 1 to 4, selects which axes feed the sliders and how they are inverted;
        /// any other value changes nothing.
        /// </summary>
        private static void UpdateGuiPaddles(FSDevice m_device, SteeringWheelModel model)
        {
            if (null != m_device)
            {
                TorroroDeviceModel deviceModel = JalnerioDeviceInstanceCreator.Instance;
                if (m_device.Sdk.HasWheelRimAdvancePaddleModule || UtilDevice.Has4PosAcpSwitch(m_device.Sdk.SteeringWheelType))
                {
                    // Default raw sources: Z and Rz for the shifter paddles, Y and Slider for the
                    // analog paddles, Rx and Ry for the joystick.
                    double paddleShifterLeft = m_device.DeviceStateData.lAxisZ;
                    double paddleShifterRight = m_device.DeviceStateData.lAxisRz;
                    double analogPaddleLeft = m_device.DeviceStateData.lAxisY;
                    double analogPaddleRight = m_device.DeviceStateData.Slider;
                    double joystickPosX = m_device.DeviceStateData.lAxisRx;
                    double joystickPosY = m_device.DeviceStateData.lAxisRy;

                    // With combined pedals the Y axis is split around 32767. For example, lAxisY
                    // 32767 gives paddleShifterLeft 65534 and paddleShifterRight 0, and the analog
                    // paddles move to Rz and Slider.
                    if (m_device.Sdk.IsCombinedPedalsEnabled)
                    {
                        paddleShifterLeft = m_device.DeviceStateData.lAxisY + 32767;
                        paddleShifterRight = m_device.DeviceStateData.lAxisY - 32767;
                        analogPaddleLeft = m_device.DeviceStateData.lAxisRz;
                        analogPaddleRight = m_device.DeviceStateData.Slider;
                    }

                    // ACP 1: both clutch points come from 65535 minus the left analog value. For
                    // example, raw 15535 gives 50000 on both sides.
                    if (1 == m_device.Sdk.ACP)
                    {
                        //Clutch
                        if (sldAnalogPaddleLeft != (UInt16.MaxValue - analogPaddleLeft))
                        {
                            deviceModel.SteeringWheel.stateData.ClutchBytePointLeft =
                            sldAnalogPaddleLeft = (UInt16.MaxValue - analogPaddleLeft);
                        }

                        if (sldAnalogPaddleRight != UInt16.MaxValue - analogPaddleLeft) // Is wie oben Left, nur nach rechts geschrieben
                        {
                            deviceModel.SteeringWheel.stateData.ClutchBytePointRight =
                            sldAnalogPaddleRight = (UInt16.MaxValue - analogPaddleLeft);
                        }
                    }

                    // ACP 2: the left handbrake is 65535 minus the left analog paddle, and the
                    // right handbrake is 255 minus Slider, so Slider 55 gives 200. Each model
                    // property is written only when the new value differs from what it already
                    // holds.
                    if (2 == m_device.Sdk.ACP)
                    {
                        //AnalogPaddleShifterLeft
                        if (sldAnalogPaddleLeft != (UInt16.MaxValue - analogPaddleLeft))
                        {
                            sldAnalogPaddleLeft = (UInt16.MaxValue - analogPaddleLeft);
                            if (deviceModel.SteeringWheel.stateData.HandbrakeLeft != sldAnalogPaddleLeft)
                            {
                                deviceModel.SteeringWheel.stateData.HandbrakeLeft = sldAnalogPaddleLeft;
                            }
                        }

                        //AnalogPaddleShifterRight
                        if (sldAnalogPaddleRight != (255 - analogPaddleRight))
                        {
                            sldAnalogPaddleRight = (255 - analogPaddleRight);
                            if (deviceModel.SteeringWheel.stateData.HandbrakeRight != sldAnalogPaddleRight)
                            {
                                deviceModel.SteeringWheel.stateData.HandbrakeRight = sldAnalogPaddleRight;
                            }
                        }
                    }

                    // ACP 3 without combined pedals: brake is 65535 minus Rz and throttle is 65535
                    // minus Z. With combined pedals, brake takes lAxisY - 32767 without inversion
                    // and throttle takes 65535 - (lAxisY + 32767). For example, lAxisY 32767 gives
                    // brake 0 and throttle 1.
                    if (3 == m_device.Sdk.ACP)
                    {
                        //BrakeSingle
                        if (!m_device.Sdk.IsCombinedPedalsEnabled)
                        {
                            if (sldAnalogPaddleLeft != UInt16.MaxValue - paddleShifterRight)
                            {
                                sldAnalogPaddleLeft = (UInt16.MaxValue - paddleShifterRight);
                                if (deviceModel.SteeringWheel.stateData.BrakeThrottleLeft != sldAnalogPaddleLeft)
                                {
                                    deviceModel.SteeringWheel.stateData.BrakeThrottleLeft = sldAnalogPaddleLeft;
                                }
                            }

                            //ThrottleSingle
                            if (sldAnalogPaddleRight != UInt16.MaxValue - paddleShifterLeft)
                            {
                                sldAnalogPaddleRight = UInt16.MaxValue - paddleShifterLeft;
                                if (deviceModel.SteeringWheel.stateData.BrakeThrottleRight != sldAnalogPaddleRight)
                                {
                                    deviceModel.SteeringWheel.stateData.BrakeThrottleRight = sldAnalogPaddleRight;
                                }
                            }
                        }
                        else
                        {
                            // BrakeCombined
                            if (sldAnalogPaddleLeft != paddleShifterRight)
                            {
                                sldAnalogPaddleLeft = paddleShifterRight;
                                if (deviceModel.SteeringWheel.stateData.BrakeThrottleLeft != sldAnalogPaddleLeft)
                                {
                                    deviceModel.SteeringWheel.stateData.BrakeThrottleLeft = sldAnalogPaddleLeft;
                                }
                            }

                            //ThrottleCombined
                            if (sldAnalogPaddleRight != UInt16.MaxValue - paddleShifterLeft)
                            {
                                sldAnalogPaddleRight = UInt16.MaxValue - paddleShifterLeft;
                                if (deviceModel.SteeringWheel.stateData.BrakeThrottleRight != sldAnalogPaddleRight)
                                {
                                    deviceModel.SteeringWheel.stateData.BrakeThrottleRight = sldAnalogPaddleRight;
                                }
                            }
                        }
                    }

                    // ACP 4 maps the joystick axes onto the sliders. Raw below 128 gives 127 minus
                    // raw (27 gives 100, 0 gives 127); raw 128 and above gives 382 minus raw (200
                    // gives 182, 128 gives 254). A computed 254 is written to the model as 255,
                    // while sldAnalogPaddleLeft keeps 254.
                    if (4 == m_device.Sdk.ACP)
                    {
                        //AnalogJoysticLeft
                        if (sldAnalogPaddleLeft != (byte.MaxValue - joystickPosX))
                        {
                            if (m_device.DeviceStateData.lAxisRx < 128)
                            {
                                sldAnalogPaddleLeft = 127 - joystickPosX;
                                if (deviceModel.SteeringWheel.stateData.AnalogPaddleLeft != sldAnalogPaddleLeft)
                                {
                                    deviceModel.SteeringWheel.stateData.AnalogPaddleLeft =
                                        (254 == sldAnalogPaddleLeft) ? byte.MaxValue : sldAnalogPaddleLeft;
                                }
                            }
                            else
                            {
                                sldAnalogPaddleLeft = (byte.MaxValue - joystickPosX) + 127;
                                if (deviceModel.SteeringWheel.stateData.AnalogPaddleLeft != sldAnalogPaddleLeft)
                                {
                                    deviceModel.SteeringWheel.stateData.AnalogPaddleLeft =
                                        (254 == sldAnalogPaddleLeft) ? byte.MaxValue : sldAnalogPaddleLeft;
                                }
                            }
                        }

                        //AnalogJoysticRight
                        if (sldAnalogPaddleRight != (byte.MaxValue - joystickPosY))
                        {
                            // Ry feeds the right slider with the same mapping. For example, raw 0
                            // and raw 255 both give 127, and raw 127 gives 0.
                            if (m_device.DeviceStateData.lAxisRy < 128)
                            {
                                sldAnalogPaddleRight = 127 - joystickPosY;
                                if (deviceModel.SteeringWheel.stateData.AnalogPaddleRight != sldAnalogPaddleRight)
                                {
                                    deviceModel.SteeringWheel.stateData.AnalogPaddleRight =
                                        (254 == sldAnalogPaddleRight) ? byte.MaxValue : sldAnalogPaddleRight;
                                }
                            }
                            else
                            {
                                sldAnalogPaddleRight = (byte.MaxValue - joystickPosY) + 127;
                                if (deviceModel.SteeringWheel.stateData.AnalogPaddleRight != sldAnalogPaddleRight)
                                {
                                    deviceModel.SteeringWheel.stateData.AnalogPaddleRight =
                                        (254 == sldAnalogPaddleRight) ? byte.MaxValue : sldAnalogPaddleRight;
                                }
                            }
                        }
                    }
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Scans button indices and handles each changed index once, copying its new state into
        /// DeviceStateDataPrev first. Shifters and thumb-encoder buttons set visibility flags,
        /// D-pad indices go to the per-index UpdateGuiDPad, and all other indices become Highlight
        /// entries.
        /// </summary>
        private static void UpdateGuiWheelButtons(FSDevice m_device, SteeringWheelModel model)
        {
            if (null == m_device)
            {
                return;
            }

            int buttonIndexMax = FSUtilCpl.MaxButtonIndexGet(m_device.Sdk.SteeringWheelType,
                m_device.Sdk.SteeringWheelModuleType);

            // The limit from MaxButtonIndexGet is exclusive, so indices at or above it are never
            // examined in this scan.
            for (int index = 0; index < buttonIndexMax; index++)
            {
                #region UI Rim Buttons
                if (m_device.DeviceStateDataPrev.buttonState[index] != m_device.DeviceStateData.buttonState[index])
                {
                    m_device.DeviceStateDataPrev.buttonState[index] = m_device.DeviceStateData.buttonState[index];

                    // A change in one of these ranges ends the whole scan with return, not just
                    // this index. Its previous state was already copied, so the next call passes
                    // it and reaches the higher indices.
                    if ((index >= 12 && index <= 19)   // CSL DPAD button Ranges, die als Buttons interpretiert weden
                        || (28 == index || 29 == index)// DD-Pro DPAD-Buttons
                        || (index >= 36 && index < 60) // als Buttons interpretierte Rotery Ranges
                        || (index >= 64 && index <= 77) // als Buttons interpretierte Rotery Ranges für den PVGTE HeadLights
                        || (index > 107))
                    {
                        return;
                    }

                    // On CSSWPVGT these headlight indices also end the whole scan, the same way as
                    // the ranges above.
                    if (m_device.Sdk.SteeringWheelType == FS_WHEEL_SWTYPE.CSSWPVGT)
                    {
                        if (index == 94 || index == 95 || index == 106 || index == 107  // DPAD Buttons fuer Headlights an den Paddles
                            || index == 20 || index == 26 || index == 34 || index == 35) // Paddles für Headlights
                        {
                            return;
                        }
                    }

                    // DeviceStateDataPrev now holds the new state. A press cancels any pending off
                    // and shows the flag at once; a release lets ApplyFlagOff clear it after
                    // HighlightHoldMs.
                    if (4 == index) // ShifterUp
                    {
                        if (m_device.DeviceStateDataPrev.buttonState[index])
                        {
                            _pendingFlagOff.Remove(index);
                            model.stateData.ShifterUpVisibility = true;
                        }
                        else
                        {
                            DeferFlagOff(index);
                        }
                    }
                    else if (5 == index) // ShifterDown
                    {
                        if (m_device.DeviceStateDataPrev.buttonState[index])
                        {
                            _pendingFlagOff.Remove(index);
                            model.stateData.ShifterDownVisibility = true;
                        }
                        else
                        {
                            DeferFlagOff(index);
                        }
                    }


                    #region Thumbencoder

                    else if (22 == index || 62 == index || 86 == index) // THUMB ENCODER LEFT
                    {
                        // v is the new state. Index 62 shares this branch but drives its own flag,
                        // and ApplyFlagOff later clears the flag matching the released index.
                        bool v = m_device.DeviceStateDataPrev.buttonState[index];
                        if (v)
                        {
                            _pendingFlagOff.Remove(index);
                        }
                        else
                        {
                            DeferFlagOff(index);
                        }

                        if ((22 == index || 86 == index) && v)
                        {
                            model.stateData.EncoderLeftVisibility = true;
                        }

                        if (62 == index && v)
                        {
                            model.stateData.EncoderBtnRightRotationLeft = true; // Rechte Daumenwippe links gedrückt.
                        }
                    }
                    else if (23 == index || 63 == index || 87 == index) // THUMB ENCODER RIGHT
                    {
                        bool v = m_device.DeviceStateDataPrev.buttonState[index];
                        if (v)
                        {
                            _pendingFlagOff.Remove(index);
                        }
                        else
                        {
                            DeferFlagOff(index);
                        }


                        if ((23 == index || 87 == index) && v)
                        {
                            model.stateData.EncoderRightVisibility = true;
                        }

                        if (63 == index && v)
                        {
                            model.stateData.EncoderBtnRightRotationRight = true; // Rechte Daumenwippe rechts gedrückt.
                        }
                    }

                    #endregion
                    else if (index > 91 && index < 108
                             || (FS_WHEEL_SW_MODULETYPE.PBMR == m_device.Sdk.SteeringWheelModuleType &&
                                 (10 == index || 11 == index || 98 == index || 99 == index)))
                    {
                        //DPAD Buttons (Index 92–107)
                        //Bei PBM-R DPAD liegt es auch in index 10 und 11
                        UpdateGuiDPad(index, m_device, model);
                    }
                    else if (FS_WHEEL_SWTYPE.PSWBENT == m_device.Sdk.SteeringWheelType
                             && (10 == index || 11 == index))
                    {
                        //DPAD Buttons in PSW_BENT Lenkrad
                        UpdateGuiDPad(index, m_device, model);
                    }
                    else
                    {
                        // A plain press adds the entry and ends the scan with break, so at most
                        // one new plain press is shown per call and higher indices wait for the
                        // next call. With no rim connected, the press is not shown and the scan
                        // also ends. A release schedules removal and the scan continues.
                        if (true == m_device.DeviceStateData.buttonState[index])
                        {
                            if (false == m_device.Sdk.IsWheelRimConnected)
                            {
                                break;
                            }

                            _pendingButtonOff.Remove(index);
                            ButtonModel button = new ButtonModel { buttonIndex = index, buttonStyle = "Highlight" };
                            model.stateData.Buttons.Add(button);
                            break;
                        }
                        else
                        {
                            DeferButtonOff(index);
                        }
                    }


                    // CSWRUH/CSWRUHX/CSUHV2 ohne Button-Modul: Index 0–11 zusätzlich als Index +94 hervorheben.
                    if (FS_WHEEL_SWTYPE.CSWRUH == m_device.Sdk.SteeringWheelType || FS_WHEEL_SWTYPE.CSWRUHX == m_device.Sdk.SteeringWheelType || FS_WHEEL_SWTYPE.CSUHV2 == m_device.Sdk.SteeringWheelType)
                    {
                        // A plain-button press has already left the loop through break above, so
                        // this block sees presses only for indices that took another branch, such
                        // as the shifters 4 and 5.
                        if (!m_device.Sdk.IsWheelRimButtonModuleConnected && index <= 11)
                        {
                            if (true == m_device.DeviceStateData.buttonState[index])
                            {
                                if (m_device.Sdk.IsWheelRimConnected)
                                {
                                    AddButton(null, "Highlight", index + 94, model);
                                }
                            }
                            else
                            {
                                DeferButtonOff(index + 94);
                            }
                        }
                    }

                    #endregion
                }
            }
        }

        /// <summary>
        /// Reuses the button scan to drive the force-feedback pedal test. It returns null when
        /// there is no device or index 5 did not change, and the new state of index 5 when it did.
        /// It returns false when a changed index in the skipped ranges ends the scan, even if index
        /// 5 was recorded earlier in the same pass.
        /// </summary>
        public static bool? GetFullForceTestPedalUpdate(FSDevice m_device)
        {
            bool? FFBpedal = null;
            if (null == m_device)
            {
                return null;
            }
            int buttonIndexMax = FSUtilCpl.MaxButtonIndexGet(m_device.Sdk.SteeringWheelType,
                m_device.Sdk.SteeringWheelModuleType);

            for (int index = 0; index < buttonIndexMax; index++)
            {
                #region UI Rim Buttons
                // Shares DeviceStateDataPrev with UpdateGuiWheelButtons. Whichever runs first
                // consumes an edge, and the other sees no change for that index in the same
                // update.
                if (m_device.DeviceStateDataPrev.buttonState[index] != m_device.DeviceStateData.buttonState[index])
                {
                    m_device.DeviceStateDataPrev.buttonState[index] = m_device.DeviceStateData.buttonState[index];

                    if ((index >= 12 && index <= 19)   // CSL DPAD button Ranges, die als Buttons interpretiert weden
                        || (28 == index || 29 == index)// DD-Pro DPAD-Buttons
                        || (index >= 36 && index < 60) // als Buttons interpretierte Rotery Ranges
                        || (index >= 64 && index <= 77) // als Buttons interpretierte Rotery Ranges für den PVGTE HeadLights
                        || (index > 107))
                    {
                        return false;
                    }

                    if (5 == index) // ShifterDown
                    {
                        FFBpedal = m_device.DeviceStateDataPrev.buttonState[index];
                        // Effects play only while the shift-down paddle is held and AppWindowState
                        // is exactly "AppOpened". A release, or a press while the window is in any
                        // other state, stops them.
                        if (FFBpedal.Value && JalnerioMain.AppWindowState == "AppOpened")
                        {
                            m_device.Sdk.ForceFeedbackTest.PlayEffects();
                        }
                        else
                        {
                            m_device.Sdk.ForceFeedbackTest.StopEffects();
                        }
                    }
                }
                #endregion
            }
            return FFBpedal;
        }


    }
}
