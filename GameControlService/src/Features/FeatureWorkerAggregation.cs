/*
 * Holds one worker per hardware output, binds each to a device adapter, drives them all on each
 * tick and stops them. Construct must run first, because it creates the workers and subscribes the
 * ITM worker to the dispatcher's page events. DeviceAdapterSet then binds the devices, Work
 * advances every worker with the same times, and Stop turns them off. Alongside the aggregate are
 * a legacy button-LED profile with a deep copy, a step that rewrites a stored XML profile to
 * version 4.3, converters between bool and GTBoolValue, and a telemetry snapshot whose fields all
 * start at "not supplied" sentinels.
 */
using System;
using System.Collections.Generic;

using LogHelper;

namespace GameControlService.Features
{
    /// <summary>
    /// The worker fields are filled by Construct, not by a constructor, so every other member and
    /// property finds them null until Construct has been called.
    /// </summary>
    public class FeatureWorkerAggregation
    {
        /// <summary>
        /// Each call creates a fresh set of workers and adds another pair of handlers to
        /// sdkEventHandler. Handlers attached to an earlier ITM worker stay subscribed, because
        /// nothing here detaches them.
        /// </summary>
        public virtual void Construct(DeviceEventDispatcherThread sdkEventHandler)
        {
            // create the workers
            _DiplayLed = new ThreeDigitWorker();
            _FlagLed = new FeatureWorkerLed();
            _RevLedBase = new FeatureWorkerLed();
            _RevLedWheel = new FeatureWorkerLed();
            _ITM = new FeatureWorkerITM();
            _VibrationWorkerWheel = new VibrationWorker();
            _VibrationWorkerPedal = new VibrationWorker();
            _FFBWorker = new FFBWorker();
            _ButtonLedWorker = new Features.Feature_ButtonLed.FeatureWorkerButtonLed();
            _ITMMobileWorker = new ITMMobileWorker();

            // The two page-change events reach the ITM worker through the dispatcher's delegates
            // rather than through Work, so the ITM worker gets them between ticks as well as
            // during them.
            sdkEventHandler.UpdateUiItm += new DelegateSdkItmEventDataArrival(_ITM.EventItmPageChangedCallback);
            sdkEventHandler.UpdateUiAnalysisPage += new DelegateSdkEventDataArrival(_ITM.EventItmAnalysisPageChangedCallback);
        }

        /// <summary>
        /// Every worker is rebound in one pass, each to the adapter with the matching role in the
        /// aggregation. A worker keeps running through a rebind; only the adapter it writes to
        /// changes.
        /// </summary>
        public void DeviceAdapterSet(DeviceAdapterAggregation DeviceAdapterCollection)
        {
            // Bind devices to the workers
            _DiplayLed.DeviceSet(DeviceAdapterCollection.DisplayLed);
            _FlagLed.DeviceSet(DeviceAdapterCollection.FlagLed);
            _RevLedBase.DeviceSet(DeviceAdapterCollection.RevLedBase);
            _RevLedWheel.DeviceSet(DeviceAdapterCollection.RevLedWheel);
            _ITM.DeviceSet(DeviceAdapterCollection.ITM);
            _VibrationWorkerPedal.DeviceSet(DeviceAdapterCollection.VibrationPedal);
            _VibrationWorkerWheel.DeviceSet(DeviceAdapterCollection.VibrationWheel);
            _FFBWorker.DeviceSet(DeviceAdapterCollection.FFB);
            _ButtonLedWorker.DeviceSet(DeviceAdapterCollection.ButtonLed);

        }

        /// <summary>
        /// USB Setting for the device adapter
        /// </summary>
        public void DeviceAdapterSetUsb(DeviceAdapterAggregation DeviceAdapterCollection)
        {
            // Only the pedal vibration worker is rebound here. All other workers keep whatever
            // adapter the last DeviceAdapterSet or SetPedal gave them.
            _VibrationWorkerPedal.DeviceSet(DeviceAdapterCollection.VibrationPedal);
        }


        /// <summary>
        /// One tick: every worker gets the same AbsTime and DeltaTime, in this fixed order. Each
        /// call sits in its own PerfProbe.Measure scope, so each measurement covers exactly one
        /// worker, and the using block closes it even when the worker throws. An exception from one
        /// worker propagates out of Work, and the workers after it are skipped for that tick.
        /// </summary>
        public void Work(double AbsTime, double DeltaTime)
        {
            using (PerfProbe.Measure("Work.DisplayLed")) _DiplayLed.Work(AbsTime, DeltaTime);
            using (PerfProbe.Measure("Work.FlagLed")) _FlagLed.Work(AbsTime, DeltaTime);
            using (PerfProbe.Measure("Work.ITM")) _ITM.Work(AbsTime, DeltaTime);
            using (PerfProbe.Measure("Work.RevLedBase")) _RevLedBase.Work(AbsTime, DeltaTime);
            using (PerfProbe.Measure("Work.RevLedWheel")) _RevLedWheel.Work(AbsTime, DeltaTime);
            using (PerfProbe.Measure("Work.VibrationPedal")) _VibrationWorkerPedal.Work(AbsTime, DeltaTime);
            using (PerfProbe.Measure("Work.VibrationWheel")) _VibrationWorkerWheel.Work(AbsTime, DeltaTime);
            using (PerfProbe.Measure("Work.FFB")) _FFBWorker.Work(AbsTime, DeltaTime);
            using (PerfProbe.Measure("Work.ButtonLed")) _ButtonLedWorker.Work(AbsTime, DeltaTime);
        }

        // switch content === turn off all connected devices
        public void Stop()
        {
            // The workers are stopped one after another. If any Stop call throws, the ones after
            // it in this list are not reached.
            _DiplayLed.Stop();
            _FlagLed.Stop();
            _ITM.Stop();
            _RevLedBase.Stop();
            _RevLedWheel.Stop();
            _VibrationWorkerPedal.Stop();
            _VibrationWorkerWheel.Stop();
            _FFBWorker.Stop();
            _ButtonLedWorker.Stop();
        }

        /// <summary>
        /// This goes through DeviceAdapterSet and never calls Stop, so the workers stay constructed
        /// and are rebound to the adapters of a default-constructed aggregation.
        /// </summary>
        public void RemoveDevice()
        {
            // Replacing all devices with NoDevice
            // disonnect all devices
            this.DeviceAdapterSet(new DeviceAdapterAggregation());
        }

        /// <summary>
        /// This has the same effect as DeviceAdapterSetUsb, but it takes the adapter directly
        /// instead of reading it from an aggregation.
        /// </summary>
        public void SetPedal(IDeviceAdapterVibration VibrationDeviceAdapter)
        {
            // bind pedal to pedal worker
            _VibrationWorkerPedal.DeviceSet(VibrationDeviceAdapter);
        }

        /// <summary>
        /// These properties hand out the live worker instances, not copies. Calls made through them
        /// act on the same objects that Work and Stop drive, and the properties return null before
        /// Construct.
        /// </summary>
        public IDisplayLEDWorker BCWorkerDisplayLed { get { return _DiplayLed; } }
        public ILEDWorker BCWorkerFlagLed { get { return _FlagLed; } }
        public ILEDWorker BCWorkerRevLedBase { get { return _RevLedBase; } }
        public ILEDWorker BCWorkerRevLedWheel { get { return _RevLedWheel; } }
        public IITMWorker BCWorkerITM { get { return _ITM; } }
        public IVibrationWorker BCWorkerVibrationPedal { get { return _VibrationWorkerPedal; } }
        public IVibrationWorker BCWorkerVibrationWheel { get { return _VibrationWorkerWheel; } }
        public IFFBWorker BCWorkerFFB { get { return _FFBWorker; } }
        public IITMMobileWorker BCWorkerITMMobile { get { return this._ITMMobileWorker; } }
        public Features.Feature_ButtonLed.FeatureWorkerButtonLed BCWorkerButtonLed { get { return this._ButtonLedWorker; } }

        private IDisplayLEDWorker _DiplayLed;
        private ILEDWorker _FlagLed;
        private ILEDWorker _RevLedBase;
        private ILEDWorker _RevLedWheel;
        private IITMWorker _ITM;
        private IVibrationWorker _VibrationWorkerWheel;
        private IVibrationWorker _VibrationWorkerPedal;
        private IFFBWorker _FFBWorker;
        private IITMMobileWorker _ITMMobileWorker;
        private Features.Feature_ButtonLed.FeatureWorkerButtonLed _ButtonLedWorker;
    }

    /// <summary>
    /// Variant 1, formally used battery porfile for WDRC
    /// Contains raw led settings for WDRC
    /// Contains button led settings shared between Buttonbox and WDRC
    /// </summary>
    public class FPButtonLedProfileVariant1 : ProfileBase, IDeepCopy<FPButtonLedProfileVariant1>
    {
        /// <summary>
        /// The four scalar fields are copied by assignment. ButtonLeds is the only member that is
        /// passed through BCUtility.DeepCopy instead of being assigned. Fields inherited from
        /// ProfileBase are not touched by this method.
        /// </summary>
        public FPButtonLedProfileVariant1 DeepCopy()
        {
            FPButtonLedProfileVariant1 Return = new FPButtonLedProfileVariant1();

            Return.MinRawRevLed = this.MinRawRevLed;
            Return.MaxRawRevLed = this.MaxRawRevLed;

            Return.RawModeEnabled = this.RawModeEnabled;

            Return.Enabled = this.Enabled;

            Return.ButtonLeds = BCUtility.DeepCopy<Features.Feature_ButtonLed.FPButtonLed>(this.ButtonLeds, null);

            return Return;
        }

        /// <summary>
        /// A new instance starts at 1000 and 20000, so its minimum is below its maximum until
        /// someone assigns other values.
        /// </summary>
        public uint MinRawRevLed = 1000;
        public uint MaxRawRevLed = 20000;
        public bool RawModeEnabled = false;

        // Enable/Disable - Button led profile
        public bool Enabled = false;

        /// <summary>
        /// The list starts empty rather than null, so a new profile can be enumerated and returns
        /// zero button LEDs.
        /// </summary>
        public List<Features.Feature_ButtonLed.FPButtonLed> ButtonLeds = new List<Features.Feature_ButtonLed.FPButtonLed>();
    }

    /// <summary>
    /// Holds the migration step that moves a stored profile file to version 4.3; it returns the new
    /// version string so the next step can be chosen.
    /// </summary>
    public static class PWSProfile
    {
        /// <summary>
        /// Updating profile from 4.2 to 4.3
        /// Including updates in structure of ButtonLedProfileV1
        /// </summary>
        /// <param name="File"></param>
        private static string UpdateFrom4_2To4_3(string File)
        {
            // Target version?
            string TargetVersion = "4.3";

            // All edits are made on the in-memory XDocument, and the file is written only by the
            // single XDoc.Save at the end. So an exception thrown while loading, parsing or
            // migrating leaves the file on disk as it was. Note that RemoveAttributes clears every
            // attribute on the root, not only the version.
            try
            {
                /// --- Get Data for all subsequent modifications ---

                // Load file
                var XDoc = System.Xml.Linq.XDocument.Load(File);

                /// --- Convert data to new file ---
                /// convert -> Save -> call next pipeline interim

                // Get root
                var XPWSProfile = XDoc.Root;

                // delete existing attributes
                XPWSProfile.RemoveAttributes();

                // set new attribute
                XPWSProfile.SetAttributeValue("Version", TargetVersion);

                // Section: Migrate Button Led Profile
                //              Needs to be readable even after migrating HW settings
                //  Found in <ButtonLedProfile>

                Dictionary<string, System.Xml.Linq.XElement> SubNodes;

                // The ButtonLedProfile element is read as JSON in the Variant1 layout. When the
                // parser returns null, the migration block is skipped and the version attribute is
                // the only change that gets saved.
                FPButtonLedProfileVariant1 ButtonLedProfile = FeaturePropertyUtilJsonParser.ButtonLedFromJsonVariant1(PCBehaviorXMLUtility.GetJsonElement(XPWSProfile, "ButtonLedProfile"));

                if (ButtonLedProfile != null)
                {
                    // Delete existing property node: Used to store old settings
                    SubNodes = LegacyPropertyXMLHelper.Childrens2Dict(XPWSProfile);
                    // The legacy node is removed before the migrated profile is saved, so the old
                    // Variant1 JSON is not left under the root next to the new data. GetNode can
                    // return null, which the next line guards.
                    var PropertyNode = LegacyPropertyXMLHelper.GetNode(SubNodes, "ButtonLedProfile");
                    if(PropertyNode != null) PropertyNode.Remove();

                    // SetFromVariant1 fills a new-format profile from the parsed legacy object,
                    // and the legacy object is not written back anywhere.
                    Features.Feature_ButtonLed.FPButtonLedProfile BtnProfileMigrated = new Features.Feature_ButtonLed.FPButtonLedProfile();
                    BtnProfileMigrated.SetFromVariant1(ButtonLedProfile); // Migrate legacy data

                    // The XML utility is pointed at the same root element that is being migrated,
                    // so ButtonLedProfileSave writes into XDoc in memory, and the result reaches
                    // disk only at XDoc.Save.
                    FeaturePropertyUtilXML XMLUtilLocal = new  FeaturePropertyUtilXML();
                    XMLUtilLocal.SetXMLRoot(XPWSProfile);
                    XMLUtilLocal.ButtonLedProfileSave(BtnProfileMigrated); // Save migrate dta to new element
                }


                /// --- Saving data back to file ---

                XDoc.Save(File);

            }
            catch (Exception) { return "0"; } // Migration failed! Invalid: Retry with 0

            // On success the caller gets "4.3". Any exception, including a failed load or save, is
            // caught above and turned into "0".
            return TargetVersion;
        }
    }

    /// <summary>
    /// GTBoolValue has True, False and Undefined, while bool has only two states. These converters
    /// never produce Undefined.
    /// </summary>
    public class GTBoolValueUtil
    {
        /// <summary>
        /// Only True maps to true, so both False and Undefined come back as false. For example, a
        /// GTData field the game never set reads as false here.
        /// </summary>
        public static bool ToBool(GTBoolValue Value)
        {
            if (Value == GTBoolValue.True) return true;

            return false;
        }

        public static GTBoolValue ToGTBool(bool Value)
        {
            if (Value == true) return GTBoolValue.True;

            return GTBoolValue.False;
        }

        /// <summary>
        /// Any nonzero byte counts as true: 0 gives False, while 1 and 255 both give True.
        /// </summary>
        public static GTBoolValue ToGTBool(byte Value)
        {
            if (Value != 0) return GTBoolValue.True;

            return GTBoolValue.False;
        }

        /// <summary>
        /// Negative values are nonzero too, so -1 gives True just as 1 does. Only 0 gives False.
        /// </summary>
        public static GTBoolValue ToGTBool(sbyte Value)
        {
            if (Value != 0) return GTBoolValue.True;

            return GTBoolValue.False;
        }
    }

    /// <summary>
    /// Every field starts at a sentinel: Undefined, int.MinValue, NaN or an empty string. This lets
    /// readers tell a value that was never filled from a real 0 or false. A NaN sentinel must be
    /// tested with float.IsNaN or double.IsNaN, because NaN == NaN is false.
    /// </summary>
    public class GTData
    {
        public GTBoolValue IsInGame = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsGamePaused = GTBoolValue.NOT_AVAIABLE;

        public GTBoolValue GarageStall = GTBoolValue.NOT_AVAIABLE;

        public GTBoolValue ManualBoost = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue ManualNoBoost = GTBoolValue.NOT_AVAIABLE;

        public GTBoolValue PushToPass = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue PushToPassStatus = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsP2PActive = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsP2PAvailable = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsTcActive = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsTcCutActive = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsAbsActive = GTBoolValue.NOT_AVAIABLE;


        public GTBoolValue HasAbs = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue HasTc = GTBoolValue.NOT_AVAIABLE;

        public GTBoolValue IsDrsAllowed = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsDrsActive = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsInPit = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsInPitLane = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsPitLimiterOn = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsInPitLedDisplay = GTBoolValue.NOT_AVAIABLE;
        /// <summary>
        /// IsNew is a plain bool defaulting to false, the only flag here with no Undefined state,
        /// so "never set" and "false" look the same for it.
        /// </summary>
        public bool IsNew = false;
        public GTBoolValue IsFlagRed = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsFlagYellow = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsFlagBlue = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsFlagBlack = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsFlagGreen = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsFlagWhite = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsFlagCheckered = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsFlagOrange = GTBoolValue.NOT_AVAIABLE;

        public GTBoolValue IsGlobalFlagRed = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsGlobalFlagYellow = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsGlobalFlagYellow1 = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsGlobalFlagYellow2 = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsGlobalFlagYellow3 = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsGlobalFlagBlue = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsGlobalFlagGreen = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsGlobalFlagWhite = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsGlobalFlagChequered = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsGlobalFlagOrange = GTBoolValue.NOT_AVAIABLE;

        public GTBoolValue IsRainLights = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsFlashinglights = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsLightsOn = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsDirectionLightsLeft = GTBoolValue.NOT_AVAIABLE;
        public GTBoolValue IsDirectionLightsRight = GTBoolValue.NOT_AVAIABLE;

        /// <summary>
        /// int.MinValue marks an unset integer. Comparisons such as RPM &gt; 0 or LapNumber &gt;= 1
        /// are false for it, but arithmetic on it can overflow; for example, int.MinValue - 1 wraps
        /// to int.MaxValue.
        /// </summary>
        public int Major = int.MinValue;
        public int Minor = int.MinValue;
        public int GamePhase = int.MinValue;
        public int FrameID = int.MinValue;
        public int UnderPlayerControl = int.MinValue;

        /// <summary>
        /// NaN marks an unset float, and any sum or product that includes it is NaN. For example, a
        /// ratio of Throttle to anything stays NaN until Throttle is filled.
        /// </summary>
        public float Throttle = float.NaN;
        public float Brake = float.NaN;
        public float Clutch = float.NaN;

        public float SteeringWheelAngle = float.NaN;
        public float SteeringWheelTorque = float.NaN;
        public float SteeringWheelTorque_ST = float.NaN; // nm, speed dependent
        public float SpeedInKMH = float.NaN;
        public float VelocityX = float.NaN;
        public float VelocityY = float.NaN;
        public float VelocityZ = float.NaN;

        public int FuelInPercentage_I = int.MinValue;
        public int FuelInLiters_I = int.MinValue;
        public int FuelMaxInLiters_I = int.MinValue;
        public float FuelInPercentage_F = float.NaN;
        public float FuelInLiters_F = float.NaN;
        public float FuelMaxInLiters_F = float.NaN;
        public float FuelPerLap = float.NaN;
        public float FuelUsed = float.NaN;

        public int RPM = int.MinValue;
        public int MaxRPM = int.MinValue;
        public int EngineMap = int.MinValue;
        public int ErsPowerLevel = int.MinValue;

        public int PushToPassCount = int.MinValue;

        public int iGear = int.MinValue;

        public float TyreTemperatureFrontLeftInCelsius = float.NaN;
        public float TyreTemperatureFrontRightInCelsius = float.NaN;
        public float TyreTemperatureRearLeftInCelsius = float.NaN;
        public float TyreTemperatureRearRightInCelsius = float.NaN;

        public float TyrePressureFrontLeftInPSI = float.NaN;
        public float TyrePressureFrontRightInPSI = float.NaN;
        public float TyrePressureRearLeftInPSI = float.NaN;
        public float TyrePressureRearRightInPSI = float.NaN;

        /// <summary>
        /// The brake-bias integers and the float BrakeBias start unset independently, so each one
        /// has to be checked on its own.
        /// </summary>
        public int TcValue = int.MinValue;
        public int TcCutValue = int.MinValue;
        public int AbsValue = int.MinValue;
        public float BrakeBias = float.NaN;
        public int BrakeBiasWhole = int.MinValue;
        public int BrakeBiasDecimal = int.MinValue;
        public int BrakeBiasOffset = int.MinValue;

        public float BrakeTemperatureFrontLeftInCelsius = float.NaN;
        public float BrakeTemperatureFrontRightInCelsius = float.NaN;
        public float BrakeTemperatureRearLeftInCelsius = float.NaN;
        public float BrakeTemperatureRearRightInCelsius = float.NaN;

        public int LapNumber = int.MinValue;
        public int LapTotal = int.MinValue;
        public int Sector = int.MinValue;
        public int Position = int.MinValue;
        public int CountCar = int.MinValue;

        public float WaterTemperatureInCelsius = float.NaN;
        public float OilTemperatureInCelsius = float.NaN;

        public double SuspensionTravelFrontLeft = double.NaN;
        public double SuspensionTravelFrontRight = double.NaN;
        public double SuspensionTravelRearLeft = double.NaN;
        public double SuspensionTravelRearRight = double.NaN;

        /// <summary>
        /// The Delta and Previous suspension fields start as NaN like the others. A difference
        /// taken while a Previous value is still NaN comes out as NaN rather than 0.
        /// </summary>
        public double SuspensionTravelDeltaFrontLeft = double.NaN;
        public double SuspensionTravelDeltaFrontRight = double.NaN;
        public double SuspensionTravelDeltaRearLeft = double.NaN;
        public double SuspensionTravelDeltaRearRight = double.NaN;

        public double SuspensionTravelPreviousFrontLeft = double.NaN;
        public double SuspensionTravelPreviousFrontRight = double.NaN;
        public double SuspensionTravelPreviousRearLeft = double.NaN;
        public double SuspensionTravelPreviousRearRight = double.NaN;

        public double WheelAngularSpeedFrontLeft = double.NaN; // rad/s
        public double WheelAngularSpeedFrontRight = double.NaN; // rad/s
        public double WheelAngularSpeedRearLeft = double.NaN; // rad/s
        public double WheelAngularSpeedRearRight = double.NaN; // rad/s

        public double WheelSlipFrontLeft = double.NaN;
        public double WheelSlipFrontRight = double.NaN;
        public double WheelSlipRearLeft = double.NaN;
        public double WheelSlipRearRight = double.NaN;

        public double WheelSlipAngleFrontLeft = double.NaN;
        public double WheelSlipAngleFrontRight = double.NaN;
        public double WheelSlipAngleRearLeft = double.NaN;
        public double WheelSlipAngleRearRight = double.NaN;

        public float WheelSpinThreshold = float.NaN;
        public float WheelLockThreshold = float.NaN;

        public float TimeLapCurrent = float.NaN;
        public float TimeLapLast = float.NaN;
        public float TimeLapBest = float.NaN;
        public float DeltaLapTime = float.NaN;
        public float EstimatedLapTime = float.NaN;
        public float SplitTime = float.NaN;

        public float TimeCarAhead = float.NaN;
        public float TimeCarBehind = float.NaN;
        public float TimeLeft = float.NaN;

        /// <summary>
        /// The gaps start at int.MinValue, which is below any real gap, so a check such as
        /// iGapAhead &gt;= 0 treats an unset gap as missing rather than as zero.
        /// </summary>
        public int iGapAhead = int.MinValue;
        public int iGapBehind = int.MinValue;

        public int PLayerCarId = int.MinValue;

        public string CarId = string.Empty;
        public string CarIdLong = string.Empty;

        public int GameMode = int.MinValue;

        public int NetworkGame = int.MinValue;

        public float SessionType = float.NaN;

        public float Steering = float.NaN;

        /// <summary>
        /// The index fields use int.MinValue as "unset", so a check such as index &gt;= 0 rejects
        /// them before they can be used to index into anything.
        /// </summary>
        public int FlagIndex = int.MinValue;

        public int WiperLevel = int.MinValue;

        public int MainDisplayIndex = int.MinValue;
        public int SecondaryDisplayIndex = int.MinValue;
    }
}
