/*
 * Chooses what the wheel's three-character LED display should show from the shared telemetry and
 * the active DisplayLedProfile. Tick checks game, telemetry, wheel and profile state, then
 * EvalThreeDigitCommando asks one getter per telemetry value for a candidate command and folds the
 * candidates through GetPrioCommand. Items at PRIO_0 become the constant command, and the rest
 * compete for a single short-lived message. Both results go to the IDisplayLEDWorker, which
 * handles timing and device output. The profile is swapped and read as deep copies under
 * _SyncMutex, and handlers registered through SyncRevLedProperty are told about each new profile.
 */
using System;
using System.Linq;
using static GameControlService.GameControlMain;

namespace GameControlService.Features
{
    /// <summary>
    /// Runs on whatever thread calls Tick; the game, telemetry and wheel flags and the _SyncMutex
    /// it uses are defined outside this class.
    /// </summary>
    public class FeatureControllerDisplayLED : FeatureControllerBase
    {
        // Multithreading issue: I'm note sure all instances work in a single thread
        // so I use a mutex and a property and accessor for data synchronisation
        private DisplayLedProfile _DisplayLedProfile = new DisplayLedProfile();

        // on cars without device telemetry report no unit infos (e.g. KPH)
        private GameControlDll.FS_ITM_PARAM_UNIT _UnitSpeed = GameControlDll.FS_ITM_PARAM_UNIT.SPEED_KPH;
        /// <summary>
        /// Until UpdateUnits runs, speed, temperature and volume stay on these metric defaults; the
        /// getters below read only the speed and volume units.
        /// </summary>
        private GameControlDll.FS_ITM_PARAM_UNIT _UnitTemperature = GameControlDll.FS_ITM_PARAM_UNIT.TEMP_C;
        private GameControlDll.FS_ITM_PARAM_UNIT _UnitVolume = GameControlDll.FS_ITM_PARAM_UNIT.VOLUME_LITER;

        private IDisplayLEDWorker _DisplayLedWorker;
        private PropertiesChangedHandler PropertyChanged;
        /// <summary>
        /// Fuel level last put on the display by the event-driven fuel item; because it starts at
        /// 0, a tank that reads exactly 0.0 is not announced until the level moves.
        /// </summary>
        private float _fLastShowFuel = 0;

        /// <summary>
        /// The worker receives the results of every Tick and owns all timing and device output.
        /// </summary>
        public FeatureControllerDisplayLED(IDisplayLEDWorker DisplayLedWorker)
        {
            _DisplayLedWorker = DisplayLedWorker;
        }

        public DisplayLedProfile DisplayLedProfile
        {
            // Returns a deep copy, so callers can edit the result without touching the profile
            // that Tick is using.
            get => _DisplayLedProfile.DeepCopy();
            set
            {
                _SyncMutex.WaitOne();
                // Storing a copy separates the stored profile from the caller's object, and the
                // mutex keeps the swap from interleaving with SyncRevLedProperty's snapshot and
                // subscription.
                _DisplayLedProfile = value.DeepCopy();
                _SyncMutex.ReleaseMutex();

                // Handlers run after the mutex is released and receive the caller's instance
                // rather than the stored copy.
                if (PropertyChanged != null)
                {
                    PropertyChanged(value);
                }
            }
        }

        public delegate void PropertiesChangedHandler(DisplayLedProfile SenderProp);

        /// <summary>
        /// Each call rebuilds both commands from the current telemetry and profile and hands them
        /// to the worker, which decides what actually appears and for how long.
        /// </summary>
        public void Tick(double deltaTime, double AbsTime)
        {
            // The display is blanked unless the game and telemetry are running, telemetry exists,
            // the game does not report IsInGame as false, the wheel is present and the profile is
            // enabled; a game without the IsInGame field counts as in game.
            if (!_IsGameRunning || !_IsTelemetryRunning || _TelemetryData == null || (_TelemetryData.HasIsInGame && !_TelemetryData.IsInGame) || !_IsWheelArrived || !_DisplayLedProfile.IsEnabled)
            {
                // Blanking sends an empty command and clears the constant; the worker's priority
                // check ignores a PRIO_OFF command, so a pending message still runs out on its own
                // duration while the constant stops at once.
                _DisplayLedWorker.SetThreeDigitCommand(new ThreeDigitCommando());
                _DisplayLedWorker.SetConstantCommand(null);
                return;
            }

            // Stays null unless some item in the profile is at PRIO_0, which tells the worker
            // there is no constant to fall back on.
            ThreeDigitCommando ConstantCommando = null;
            ThreeDigitCommando CurrentCommando = EvalThreeDigitCommando(_DisplayLedProfile, _TelemetryData, ref ConstantCommando);

            _DisplayLedWorker.SetConstantCommand(ConstantCommando);
            _DisplayLedWorker.SetThreeDigitCommand(CurrentCommando);
        }

        // Event handlers
        public void UpdateUnits(SPEED_UNIT UnitSpeed, VOLUME_UNIT UnitVolume, TEMPERATURE_UNIT UnitTemperature)
        {
            // Anything other than miles_h means kph, anything other than liter means gallon, and
            // anything other than celsius means Fahrenheit.
            _UnitSpeed = (SPEED_UNIT.miles_h == UnitSpeed) ? GameControlDll.FS_ITM_PARAM_UNIT.SPEED_MPH : GameControlDll.FS_ITM_PARAM_UNIT.SPEED_KPH;
            _UnitVolume = (VOLUME_UNIT.LITER == UnitVolume) ? GameControlDll.FS_ITM_PARAM_UNIT.VOLUME_LITER : GameControlDll.FS_ITM_PARAM_UNIT.VOLUME_GALLON;
            _UnitTemperature = (TEMPERATURE_UNIT.Celcius == UnitTemperature) ? GameControlDll.FS_ITM_PARAM_UNIT.TEMP_C : GameControlDll.FS_ITM_PARAM_UNIT.TEMP_F;
        }

        /// <summary>
        /// Each getter returns either an empty PRIO_OFF command or a candidate; the fold keeps the
        /// single best non-constant candidate as the return value and routes PRIO_0 candidates into
        /// ConstantCmd.
        /// </summary>
        public ThreeDigitCommando EvalThreeDigitCommando(DisplayLedProfile Profile, GTDataInfo TelemetryObj, ref ThreeDigitCommando ConstantCmd)
        {
            ThreeDigitCommando BestCmd = new ThreeDigitCommando();

            //  f1 2023 crashes with telemetry data this doing this calcs, workaround exit processing in this case
            if (_TelemetryData.Major == 16 && _TelemetryData.Minor == 0)
            {
                // Returning here leaves ConstantCmd as the caller passed it, which is null from
                // Tick, so the display shows nothing for this game id.
                return BestCmd;
            }

            // Evaluation order matters: on equal priority the earlier item keeps the slot, so
            // speed beats brake bias. Because each PRIO_0 result overwrites ConstantCmd, the last
            // constant item in this list is the one shown constantly. With the default profile,
            // speed is constant and gear at PRIO_1 competes for the message slot.
            BestCmd = GetPrioCommand(BestCmd, GetSpeedCmd(Profile, TelemetryObj), ref ConstantCmd);

            BestCmd = GetPrioCommand(BestCmd, GetGearCmd(Profile, TelemetryObj), ref ConstantCmd);

            BestCmd = GetPrioCommand(BestCmd, GetAbsGraphicsCmd(Profile, TelemetryObj), ref ConstantCmd);
            BestCmd = GetPrioCommand(BestCmd, GetTCGraphicsCmd(Profile, TelemetryObj), ref ConstantCmd);
            BestCmd = GetPrioCommand(BestCmd, GetEngineMapCmd(Profile, TelemetryObj), ref ConstantCmd);
            BestCmd = GetPrioCommand(BestCmd, GetRpmCmd(Profile, TelemetryObj), ref ConstantCmd);
            BestCmd = GetPrioCommand(BestCmd, GetFuelCmd(Profile, TelemetryObj), ref ConstantCmd);

            BestCmd = GetPrioCommand(BestCmd, GetIsAbsInActionCmd(Profile, TelemetryObj), ref ConstantCmd);

            BestCmd = GetPrioCommand(BestCmd, GetIsDRSAllowedCmd(Profile, TelemetryObj), ref ConstantCmd);
            BestCmd = GetPrioCommand(BestCmd, GetIsPitLimiterOnCmd(Profile, TelemetryObj), ref ConstantCmd);
            BestCmd = GetPrioCommand(BestCmd, GetIsInPitCmd(Profile, TelemetryObj), ref ConstantCmd);

            BestCmd = GetPrioCommand(BestCmd, GetIsTCInActionCmd(Profile, TelemetryObj), ref ConstantCmd);

            BestCmd = GetPrioCommand(BestCmd, GetLapNumberCmd(Profile, TelemetryObj), ref ConstantCmd);
            BestCmd = GetPrioCommand(BestCmd, GetPositionCmd(Profile, TelemetryObj), ref ConstantCmd);
            BestCmd = GetPrioCommand(BestCmd, GetSectorCmd(Profile, TelemetryObj), ref ConstantCmd);

            BestCmd = GetPrioCommand(BestCmd, GetErsCmd(Profile, TelemetryObj), ref ConstantCmd);
            BestCmd = GetPrioCommand(BestCmd, GetBriakBiasCmd(Profile, TelemetryObj), ref ConstantCmd);

            return BestCmd;
        }

        /// <summary>
        /// Folds one candidate into the running best; FirstCmd is never PRIO_0 here, because
        /// constant candidates are diverted before they can be returned.
        /// </summary>
        public ThreeDigitCommando GetPrioCommand(ThreeDigitCommando FirstCmd, ThreeDigitCommando SecondCmd, ref ThreeDigitCommando ConstantCmd)
        {
            if (LED_PRIORITY_LEVEL.PRIO_0 == SecondCmd.Prio)
            {
                // A constant candidate never competes for the message slot; it only replaces
                // whatever constant an earlier item set.
                ConstantCmd = SecondCmd;
                return FirstCmd;
            }

            // First is unset
            if (LED_PRIORITY_LEVEL.PRIO_OFF == FirstCmd.Prio)
            {
                return SecondCmd;
            }

            // Second is unset
            if (LED_PRIORITY_LEVEL.PRIO_OFF == SecondCmd.Prio)
            {
                return FirstCmd;
            }

            // The smaller enum value wins and a tie keeps FirstCmd, so PRIO_1 gear set against a
            // later PRIO_1 item keeps gear.
            if (FirstCmd.Prio <= SecondCmd.Prio)
            {
                return FirstCmd;
            }

            return SecondCmd;
        }

        /// <summary>
        /// PRIO_0 marks an item to be shown permanently, so the getters use this check to send
        /// their command on every call instead of only when the value changes.
        /// </summary>
        public bool IsConstant(DisplayLedItem Item)
        {
            return LED_PRIORITY_LEVEL.PRIO_0 == Item.Prio;
        }

        /// <summary>
        /// Status getters return a fixed text on every call while the telemetry flag is set and an
        /// empty command once it clears; the text appears only if it wins the fold.
        /// </summary>
        public ThreeDigitCommando GetIsAbsInActionCmd(DisplayLedProfile Profile, GTDataInfo Telemetry)
        {
            if (Telemetry.HasIsAbsActive && Telemetry.IsAbsActive)
            {
                return new ThreeDigitCommando("[A]", false, 500, Profile.IsAbsInAction.Prio);
            }

            return new ThreeDigitCommando();
        }

        public ThreeDigitCommando GetIsDRSAllowedCmd(DisplayLedProfile Profile, GTDataInfo Telemetry)
        {
            if (Telemetry.HasIsDrsAllowed && Telemetry.IsDrsAllowed)
            {
                return new ThreeDigitCommando("DRS", false, 1000, Profile.IsDrsAllowed.Prio);
            }

            return new ThreeDigitCommando();
        }

        public ThreeDigitCommando GetIsPitLimiterOnCmd(DisplayLedProfile Profile, GTDataInfo Telemetry)
        {
            if (Telemetry.HasIsPitLimiterOn && Telemetry.IsPitLimiterOn)
            {
                return new ThreeDigitCommando("[P]", false, 1000, Profile.IsPitLimiterOn.Prio);
            }

            return new ThreeDigitCommando();
        }

        public ThreeDigitCommando GetIsInPitCmd(DisplayLedProfile Profile, GTDataInfo Telemetry)
        {
            if (Telemetry.HasIsInPit && Telemetry.IsInPit)
            {
                return new ThreeDigitCommando("]P[", false, 1000, Profile.IsInPitLedDisplay.Prio);
            }

            return new ThreeDigitCommando();
        }

        public ThreeDigitCommando GetIsTCInActionCmd(DisplayLedProfile Profile, GTDataInfo Telemetry)
        {
            if (Telemetry.IsTcActive)
            {
                return new ThreeDigitCommando("[T]", false, 500, Profile.IsTcInAction.Prio);
            }

            return new ThreeDigitCommando();
        }

        /// <summary>
        /// Fuel is read in liters and converted to the chosen volume unit only at the end; the F
        /// prefix leaves two characters for the value.
        /// </summary>
        public ThreeDigitCommando GetFuelCmd(DisplayLedProfile Profile, GTDataInfo Telemetry)
        {
            VOLUME_UNIT Unit = (_UnitVolume == GameControlDll.FS_ITM_PARAM_UNIT.VOLUME_LITER) ? VOLUME_UNIT.LITER : VOLUME_UNIT.GALLONS;

            bool IsAlwaysShow = Profile.Fuel_I.Prio == LED_PRIORITY_LEVEL.PRIO_0;
            bool IsShow = false;
            float fFuel = (Telemetry.HasFuelInLiters_F) ? Telemetry.FuelInLiters_F : 0;
            int iFuel = 0;

            // Without a fuel reading no candidate is made, even when the item is constant.
            if (!Telemetry.HasFuelInLiters_F)
            {
                return new ThreeDigitCommando();
            }

            // In event mode a value is shown only when the level sits on a whole number and
            // differs from the last shown one: 30.0 after 31.0 is shown, 30.4 is not, and 30.0
            // again is not.
            if (!IsAlwaysShow)
            {
                bool bTolerance = Math.Abs(fFuel - _fLastShowFuel) >= 0.01f; // value change
                bool bRounded = fFuel - (int)fFuel == 0; // hide insignificant changes
                if (bTolerance && bRounded)
                {
                    iFuel = (int)Math.Round(fFuel);
                    IsShow = true;
                    // Only shown values update the memory, so skipped fractional readings do not
                    // suppress the next whole-number one.
                    _fLastShowFuel = fFuel;
                }
            }
            else
            {
                // Constant mode truncates, so 30.9 liters counts as 30.
                iFuel = (int)fFuel;
            }

            // Is allowed and event triggered
            if (IsShow || IsAlwaysShow)
            {
                // The converted value goes through float ToString and the preamble constructor,
                // which keeps its first two characters: a converted 45 gives F45, 7 gives F07, and
                // 120 shows as F12.
                float fValue = VolumeUnitConverter.ValueFromLiter(iFuel, Unit);
                return new ThreeDigitCommando('F', fValue.ToString(), false, 1500, Profile.Fuel_I.Prio);
            }

            return new ThreeDigitCommando();
        }

        /// <summary>
        /// Gear is shown only when the telemetry gear string has at least two characters, and then
        /// only when the item is constant or the gear just changed; brackets around the gear mean
        /// RPM has passed the shift threshold.
        /// </summary>
        public ThreeDigitCommando GetGearCmd(DisplayLedProfile Profile, GTDataInfo Telemetry)
        {
            int iGear = 0;
            string sGear = "";
            if (Telemetry.HasiGear)
            {
                iGear = Telemetry.iGear;
                sGear = Telemetry.sGear;
            }

            // shift bracket calc
            float fMaxRpm = 0;
            if (Telemetry.HasMaxRPM)
            {
                fMaxRpm = Telemetry.MaxRPM;
            }

            float fRpm = 0;
            if (Telemetry.HasRPM)
            {
                fRpm = Telemetry.RPM;
            }

            // In per-gear mode the threshold comes from the gear's own entry, falling back to
            // GearDefault when the gear has none; otherwise GearDefault applies to every gear.
            ShiftBracketsGearItem Item = Profile.ShiftBracketsItem.GearDefault;
            if (Profile.ShiftBracketsItem.IsPerGearMode)
            {
                Item = Profile.ShiftBracketsItem.GetGearOrDefaultProperty(iGear);
            }

            if (sGear.Count() > 1)
            {
                if (IsConstant(Profile.Gear) || Telemetry.HasIGearChanged)
                {
                    // Only the second character of sGear is displayed, centred between spaces or
                    // between square brackets.
                    ThreeDigitCommando SolidCmd = new ThreeDigitCommando(" " + sGear[1] + " ", false, 1250, Profile.Gear.Prio);
                    ThreeDigitCommando SquareCmd = new ThreeDigitCommando("[" + sGear[1] + "]", false, 1250, Profile.Gear.Prio);

                    // Raw mode compares RPM directly with FlashRaw, which is 8200 by default.
                    if (Profile.ShiftBracketsItem.IsRawEnabled && fRpm > Item.FlashRaw)
                    {
                        return SquareCmd;
                    }

                    // Percentage mode compares against that share of MaxRPM: 99 percent of 9000
                    // gives 8910, so 8950 RPM shows brackets. With no MaxRPM reported the
                    // threshold is 0, and any positive RPM brackets the gear.
                    if (!Profile.ShiftBracketsItem.IsRawEnabled && fRpm > ((Item.FlashPercentage * fMaxRpm) / 100))
                    {
                        return SquareCmd;
                    }

                    return SolidCmd;
                }
            }

            return new ThreeDigitCommando();
        }

        public ThreeDigitCommando GetTCGraphicsCmd(DisplayLedProfile Profile, GTDataInfo Telemetry)
        {
            // A missing TC value is treated as 0 rather than skipped, so a constant TC item still
            // shows T00.
            int iTc = (Telemetry.HasTcValue) ? Telemetry.TcValue : 0;

            if (IsConstant(Profile.TCGraphics) || Telemetry.HasTCValueChanged)
            {
                return new ThreeDigitCommando('T', iTc.ToString(), false, 3000, Profile.TCGraphics.Prio);
            }

            return new ThreeDigitCommando();
        }

        public ThreeDigitCommando GetAbsGraphicsCmd(DisplayLedProfile Profile, GTDataInfo Telemetry)
        {
            // Like the other numeric getters below, this returns nothing when the game does not
            // report the value; otherwise it shows the value on change or constantly, as a letter
            // prefix plus two value characters.
            int iAbs = (Telemetry.HasAbsValue) ? Telemetry.AbsValue : 0;

            if (!Telemetry.HasAbsValue)
            {
                return new ThreeDigitCommando();
            }

            if (IsConstant(Profile.ABSGraphics) || Telemetry.HasAbsValueChanged)
            {
                return new ThreeDigitCommando('A', iAbs.ToString(), false, 3000, Profile.ABSGraphics.Prio);
            }

            return new ThreeDigitCommando();
        }

        public ThreeDigitCommando GetEngineMapCmd(DisplayLedProfile Profile, GTDataInfo Telemetry)
        {
            int iEngineMap = (Telemetry.HasEngineMap) ? Telemetry.EngineMap : 0;

            if (!Telemetry.HasEngineMap)
            {
                return new ThreeDigitCommando();
            }

            if (IsConstant(Profile.EngineMap) || Telemetry.HasEngineMapChanged)
            {
                return new ThreeDigitCommando('E', iEngineMap.ToString(), false, 3000, Profile.EngineMap.Prio);
            }

            return new ThreeDigitCommando();
        }

        public ThreeDigitCommando GetLapNumberCmd(DisplayLedProfile Profile, GTDataInfo Telemetry)
        {
            int iLapNumber = (Telemetry.HasLapNumber) ? Telemetry.LapNumber : 0;

            if (!Telemetry.HasLapNumber)
            {
                return new ThreeDigitCommando();
            }

            if (IsConstant(Profile.LapNumber) || Telemetry.HasLapNumberChanged)
            {
                return new ThreeDigitCommando('L', iLapNumber.ToString(), false, 3000, Profile.LapNumber.Prio);
            }

            return new ThreeDigitCommando();
        }

        public ThreeDigitCommando GetPositionCmd(DisplayLedProfile Profile, GTDataInfo Telemetry)
        {
            int iPosition = (Telemetry.HasPosition) ? Telemetry.Position : 0;

            if (!Telemetry.HasPosition)
            {
                return new ThreeDigitCommando();
            }

            if (IsConstant(Profile.Position) || Telemetry.HasPositionChanged)
            {
                // Positions of 100 or more keep only their first two digits, so 123 shows as P12.
                return new ThreeDigitCommando('P', iPosition.ToString(), false, 1400, Profile.Position.Prio);
            }

            return new ThreeDigitCommando();
        }

        public ThreeDigitCommando GetRpmCmd(DisplayLedProfile Profile, GTDataInfo Telemetry)
        {
            // RPM uses the plain constructor, so values of four or more digits show their leading
            // three (8450 becomes 845), and its 25 ms lifetime makes each reading expire almost at
            // once in the worker.
            int iRpm = (Telemetry.HasRPM) ? Telemetry.RPM : 0;

            if (IsConstant(Profile.iRPM) || Telemetry.HasRPMChanged)
            {
                return new ThreeDigitCommando(iRpm.ToString(), false, 25, Profile.iRPM.Prio);
            }

            return new ThreeDigitCommando();
        }

        public ThreeDigitCommando GetSpeedCmd(DisplayLedProfile Profile, GTDataInfo Telemetry)
        {
            SPEED_UNIT Unit = (_UnitSpeed == GameControlDll.FS_ITM_PARAM_UNIT.SPEED_KPH) ? SPEED_UNIT.km_h : SPEED_UNIT.miles_h;

            // Speed is taken in km/h, truncated to an int, converted to the chosen unit and
            // truncated again; a converted 123.7 shows as 123 and 5 as 005.
            int iKmh = (Telemetry.HasSpeedInKMH) ? (int)Telemetry.SpeedInKMH : 0;

            if (IsConstant(Profile.Speed) || Telemetry.HasSpeedInKMHChanged)
            {
                float fSpeed = SpeedUnitConverter.ValueFromKmh(iKmh, Unit);
                return new ThreeDigitCommando(((int)fSpeed).ToString(), false, 25, Profile.Speed.Prio);
            }

            return new ThreeDigitCommando();
        }

        public ThreeDigitCommando GetSectorCmd(DisplayLedProfile Profile, GTDataInfo Telemetry)
        {
            int iSector = (Telemetry.HasSector) ? Telemetry.Sector : 0;

            if (!Telemetry.HasSector)
            {
                return new ThreeDigitCommando();
            }

            if (IsConstant(Profile.Sector) || Telemetry.HasSectorChanged)
            {
                return new ThreeDigitCommando('S', iSector.ToString(), false, 1400, Profile.Sector.Prio);
            }

            return new ThreeDigitCommando();
        }

        public ThreeDigitCommando GetErsCmd(DisplayLedProfile Profile, GTDataInfo Telemetry)
        {
            int iErs = (Telemetry.HasErsPowerLevel) ? Telemetry.ErsPowerLevel : 0;

            if (!Telemetry.HasErsPowerLevel)
            {
                return new ThreeDigitCommando();
            }

            if (IsConstant(Profile.iERS) || Telemetry.HasErsPowerLevelChanged)
            {
                return new ThreeDigitCommando('E', iErs.ToString(), false, 1500, Profile.iERS.Prio);
            }

            return new ThreeDigitCommando();
        }

        public ThreeDigitCommando GetBriakBiasCmd(DisplayLedProfile Profile, GTDataInfo Telemetry)
        {
            // Brake bias is truncated to an int before display, so 56.8 shows as B56.
            int iBrakeBias = (Telemetry.HasBrakeBias) ? (int)Telemetry.BrakeBias : 0;

            if (!Telemetry.HasBrakeBias)
            {
                return new ThreeDigitCommando();
            }

            if (IsConstant(Profile.iBrakeBias) || Telemetry.HasBrakeBiasChanged)
            {
                return new ThreeDigitCommando('B', iBrakeBias.ToString(), false, 1500, Profile.iBrakeBias.Prio);
            }

            return new ThreeDigitCommando();
        }

        // ---------------------------------------------------------------------------------------------

        public void SyncRevLedProperty(ref DisplayLedProfile CurrentProperty, PropertiesChangedHandler PropertyHandler)
        {
            // Taking the snapshot and subscribing under the same mutex as the setter's swap means
            // a profile change either lands in the snapshot or is announced to the new handler
            // afterwards, and is never lost between the two.
            _SyncMutex.WaitOne();

            CurrentProperty = _DisplayLedProfile.DeepCopy();
            PropertyChanged += PropertyHandler;

            _SyncMutex.ReleaseMutex();
        }
    }

    // ---------------------------------------------------------------------------------------------

    public class DisplayLedItem : IDeepCopy<DisplayLedItem>
    {
        /// <summary>
        /// Newtonsoft writes the priority as its enum name rather than a number; a new item
        /// defaults to PRIO_OFF and is not shown.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public LED_PRIORITY_LEVEL Prio { get; set; } = LED_PRIORITY_LEVEL.PRIO_OFF;

        public DisplayLedItem DeepCopy()
        {
            return new DisplayLedItem
            {
                Prio = this.Prio
            };
        }
    }

    // ---------------------------------------------------------------------------------------------

    public class ShiftBracketsGearItem : IDeepCopy<ShiftBracketsGearItem>
    {
        // for % mode
        public double FlashPercentage = 99;

        // for raw mode
        public uint FlashRaw = 8200;

        /// <summary>
        /// Shift-bracket settings: one default threshold plus optional per-gear lists, with forward
        /// gears indexed from 0 and reverse gears stored so that gear -1 is entry 0 of
        /// GearsBackward.
        /// </summary>
        public class DisplayLedShiftBrackets : IDeepCopy<DisplayLedShiftBrackets>
        {
            /// <summary>
            /// IsRawEnabled chooses FlashRaw over FlashPercentage; IsPerGearMode makes GetGearCmd
            /// look up the current gear's entry.
            /// </summary>
            public bool IsRawEnabled = false;
            public bool IsPerGearMode = false;

            /// <summary>
            /// Every field must be listed here, or profile copies will revert it to its default.
            /// </summary>
            public DisplayLedShiftBrackets DeepCopy()
            {
                return new DisplayLedShiftBrackets
                {
                    MinRPMUI = this.MinRPMUI,
                    MaxRPMUI = this.MaxRPMUI,
                    GearsForward = BCUtility.DeepCopy(this.GearsForward),
                    GearDefault = BCUtility.DeepCopy(this.GearDefault),
                    GearsBackward = BCUtility.DeepCopy(this.GearsBackward),
                    IsPerGearMode = this.IsPerGearMode,
                    IsRawEnabled = this.IsRawEnabled,
                };
            }

            /// <summary>
            /// Returns true when either list was longer than its limit; each call removes at most
            /// one entry per list, so a caller that needs the limit reached must repeat the call
            /// until it returns false.
            /// </summary>
            public bool GearList2Border(int MaxForwardGears, int MaxBackwardGears)
            {
                bool bResult = false;

                if (GearsForward.Count > MaxForwardGears)
                {
                    bResult = true;
                    GearsForward.RemoveAt(GearsForward.Count - 1);
                }
                if (GearsBackward.Count > MaxBackwardGears)
                {
                    GearsBackward.RemoveAt(GearsBackward.Count - 1);
                    bResult = true;
                }

                return bResult;
            }

            /// <summary>
            /// A non-negative gear writes GearsForward[Gear] and a negative one writes
            /// GearsBackward[-Gear-1]; an index past the end appends instead, so gear 5 on a
            /// two-entry list lands at index 2.
            /// </summary>
            public void RPMGearProfileSetOrAppend(ShiftBracketsGearItem GearProfil, int Gear, bool Default)
            {
                if (Default)
                {
                    GearDefault = GearProfil;
                }
                else
                {
                    int iGear = 0;
                    if (Gear >= 0)
                    {
                        iGear = Gear;
                        if (iGear < GearsForward.Count)
                        {
                            GearsForward[iGear] = GearProfil;
                        }
                        else
                        {
                            GearsForward.Add(GearProfil);
                        }
                    }
                    else
                    {
                        iGear = (-Gear) - 1;
                        if (iGear < GearsBackward.Count)
                        {
                            GearsBackward[iGear] = GearProfil;
                        }
                        else
                        {
                            GearsBackward.Add(GearProfil);
                        }
                    }
                }
            }

            // tries to return the gear property otherwise returns the default
            public ShiftBracketsGearItem GetGearOrDefaultProperty(int Gear)
            {
                // Gear 3 maps to GearsForward[3] and gear -1 falls through to GearsBackward[0]. A
                // forward gear past the list gives a negative index below and ends at GearDefault:
                // gear 5 with four entries yields index -6.
                if (Gear >= 0 && Gear < GearsForward.Count)
                {
                    return GearsForward[Gear];
                }

                int iGear = (-Gear) - 1;
                if (iGear >= 0 && iGear < GearsBackward.Count)
                {
                    return GearsBackward[iGear];
                }

                return GearDefault;
            }

            public bool IsGearAvaiable(int Gear)
            {
                return ClampGear(Gear) == Gear;
            }

            /// <summary>
            /// Positive gears are capped at the last forward index and reverse gears at
            /// -GearsBackward.Count, so gear 6 with four forward entries becomes 3 and gear -3 with
            /// two reverse entries becomes -2; gear 0 is returned unchanged.
            /// </summary>
            public int ClampGear(int CurrentGear)
            {
                if (CurrentGear > 0)
                {
                    if (CurrentGear >= GearsForward.Count)
                    {
                        return GearsForward.Count - 1;
                    }
                    return CurrentGear;
                }

                if ((-CurrentGear) > GearsBackward.Count)
                {
                    return -GearsBackward.Count;
                }

                return CurrentGear;
            }

            public bool GearForwardRemoveLast()
            {
                if (GearsForward.Count <= 0)
                {
                    return false;
                }
                GearsForward.RemoveAt(GearsForward.Count - 1);
                return true;
            }

            public bool GearBackwardRemoveLast()
            {
                if (GearsBackward.Count <= 0)
                {
                    return false;
                }
                GearsBackward.RemoveAt(GearsBackward.Count - 1);
                return true;
            }

            public int ForwardGearsCount()
            {
                return GearsForward.Count;
            }

            public int BackwardGearsCount()
            {
                return GearsBackward.Count;
            }

            /// <summary>
            /// The new entry is the same object as the last one, or GearDefault when the list is
            /// empty, so edits to one show in the other until it is replaced.
            /// </summary>
            public void AddForwardGearProperty()
            {
                if (GearsForward.Count > 0)
                {
                    GearsForward.Add(GearsForward[GearsForward.Count() - 1]);
                }
                else
                {
                    GearsForward.Add(GearDefault);
                }
            }

            public void AddBackwardGearProperty()
            {
                if (GearsBackward.Count > 0)
                {
                    GearsBackward.Add(GearsBackward[GearsBackward.Count() - 1]);
                }
                else
                {
                    GearsBackward.Add(GearDefault);
                }
            }

            /// <summary>
            /// GearDefault serves every gear outside per-gear mode and any gear without its own
            /// entry.
            /// </summary>
            public ShiftBracketsGearItem GearDefault = new ShiftBracketsGearItem();

            public System.Collections.Generic.List<ShiftBracketsGearItem> GearsForward = new System.Collections.Generic.List<ShiftBracketsGearItem>();
            public System.Collections.Generic.List<ShiftBracketsGearItem> GearsBackward = new System.Collections.Generic.List<ShiftBracketsGearItem>();
            public uint MinRPMUI = 1000;
            public uint MaxRPMUI = 20000;
        }

        /// <summary>
        /// Copies both thresholds, the only instance state of this type.
        /// </summary>
        public ShiftBracketsGearItem DeepCopy()
        {
            return new ShiftBracketsGearItem
            {
                FlashPercentage = this.FlashPercentage,
                FlashRaw = this.FlashRaw,
            };
        }
    }

    // ---------------------------------------------------------------------------------------------

    public class DisplayLedProfile : ProfileBase, IDeepCopy<DisplayLedProfile>
    {
        /// <summary>
        /// Each item's Prio decides whether that telemetry value is shown constantly, shown on
        /// change at a given rank, or not shown at all; the getters in FeatureControllerDisplayLED
        /// read these fields by name.
        /// </summary>
        public DisplayLedItem Speed = new DisplayLedItem();
        public DisplayLedItem iRPM = new DisplayLedItem();
        public DisplayLedItem Fuel_I = new DisplayLedItem();
        public DisplayLedItem Gear = new DisplayLedItem();
        public DisplayLedItem TCGraphics = new DisplayLedItem();
        public DisplayLedItem IsTcInAction = new DisplayLedItem();
        public DisplayLedItem ABSGraphics = new DisplayLedItem();
        public DisplayLedItem IsAbsInAction = new DisplayLedItem();
        public DisplayLedItem EngineMap = new DisplayLedItem();
        public DisplayLedItem IsDrsAllowed = new DisplayLedItem();
        public DisplayLedItem IsPitLimiterOn = new DisplayLedItem();
        public DisplayLedItem IsInPitLedDisplay = new DisplayLedItem();
        public DisplayLedItem LapNumber = new DisplayLedItem();
        public DisplayLedItem Position = new DisplayLedItem();
        public DisplayLedItem Sector = new DisplayLedItem();
        public DisplayLedItem iERS = new DisplayLedItem();
        public DisplayLedItem iBrakeBias = new DisplayLedItem();
        public ShiftBracketsGearItem.DisplayLedShiftBrackets ShiftBracketsItem = new ShiftBracketsGearItem.DisplayLedShiftBrackets();
        public bool IsEnabled = true;
        public bool IsSupported = false;
        public bool TelemetryDataListIsExpanded = true;

        /// <summary>
        /// New profiles show speed constantly and gear at PRIO_1; every other item starts at
        /// PRIO_OFF.
        /// </summary>
        public DisplayLedProfile()
        {
            Speed.Prio = LED_PRIORITY_LEVEL.PRIO_0;
            Gear.Prio = LED_PRIORITY_LEVEL.PRIO_1;
        }

        /// <summary>
        /// Every field, including GameMajorId and GameMinorId from ProfileBase, must appear here,
        /// because the property getter and setter both go through this copy.
        /// </summary>
        public DisplayLedProfile DeepCopy()
        {
            return new DisplayLedProfile
            {
                GameMajorId = this.GameMajorId,
                GameMinorId = this.GameMinorId,
                Speed = BCUtility.DeepCopy(this.Speed),
                iRPM = BCUtility.DeepCopy(this.iRPM),
                Fuel_I = BCUtility.DeepCopy(this.Fuel_I),
                Gear = BCUtility.DeepCopy(this.Gear),
                TCGraphics = BCUtility.DeepCopy(this.TCGraphics),
                IsTcInAction = BCUtility.DeepCopy(this.IsTcInAction),
                ABSGraphics = BCUtility.DeepCopy(this.ABSGraphics),
                IsAbsInAction = BCUtility.DeepCopy(this.IsAbsInAction),
                EngineMap = BCUtility.DeepCopy(this.EngineMap),
                IsDrsAllowed = BCUtility.DeepCopy(this.IsDrsAllowed),
                IsPitLimiterOn = BCUtility.DeepCopy(this.IsPitLimiterOn),
                IsInPitLedDisplay = BCUtility.DeepCopy(this.IsInPitLedDisplay),
                LapNumber = BCUtility.DeepCopy(this.LapNumber),
                Position = BCUtility.DeepCopy(this.Position),
                Sector = BCUtility.DeepCopy(this.Sector),
                iERS = BCUtility.DeepCopy(this.iERS),
                iBrakeBias = BCUtility.DeepCopy(this.iBrakeBias),
                ShiftBracketsItem = BCUtility.DeepCopy(this.ShiftBracketsItem),
                IsEnabled = this.IsEnabled,
                IsSupported = this.IsSupported,
                TelemetryDataListIsExpanded = this.TelemetryDataListIsExpanded,
            };
        }
    }
}
