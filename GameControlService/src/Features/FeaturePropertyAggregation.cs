/*
 * Keeps one of each per-game wheel feature profile: display LED, flag LED, ITM, tuning menu, base
 * and wheel rev LED, vibration, dynamic FFB and button LED. Profiles come in through the
 * constructor or the write-only Set properties and go out through the read-only Get properties,
 * and both kinds of property pass them through DeepCopy. The Has properties report which slots
 * hold a profile. Callers check them before reading, because an empty slot's Get property yields
 * null.
 */
using GameControlService.Features;
using GameControlService.Features.Feature_ButtonLed;
using GameControlService.Features.Feature_FlagLed;

namespace GameControlService.Features
{
    public class FeaturePropertyAggregation
    {
        private DisplayLedProfile _DisplayLed;

        private FlagLedsProfile _FlagLed;
 
        private ITMProfile _ITMProfile;

        private FeaturePropertyTuningMenu _TuningMenu;

        /// <summary>
        /// Base and wheel rev LED profiles share one type and are kept in separate slots.
        /// </summary>
        private RevLedProfile _RevLedBase;

        private RevLedProfile _RevLedWheel;

        private VibrationProfile _VibrationProfile;

        private FeaturePropertyDynamicFFB _DynamicFFB;

        private FPButtonLedProfile _ButtonLed;

        #region Constructor
        /// <summary>
        /// Every argument is optional, so a feature that is not passed starts as null. The
        /// references are stored as passed, without DeepCopy, so the caller's later changes to
        /// those objects are what the Get properties copy from.
        /// </summary>
        public FeaturePropertyAggregation(DisplayLedProfile displayLedProfile = null
            , FlagLedsProfile flagLedProfie = null
            , ITMProfile itmProfile = null
            , FeaturePropertyTuningMenu tuningMenuProfile = null
            , RevLedProfile revledBaseProfile = null
            , RevLedProfile revledWheel = null
            , VibrationProfile vibration = null)
        {
            _DisplayLed = displayLedProfile;

            _FlagLed = flagLedProfie;

            _ITMProfile = itmProfile;

            _TuningMenu = tuningMenuProfile;

            _RevLedBase = revledBaseProfile;

            _RevLedWheel = revledWheel;

            _VibrationProfile = vibration;

            // Dynamic FFB and button LED have no constructor parameter and are filled only through
            // DynamicFFBCopySet and ButtonLedProfileCopySet.
            _DynamicFFB = null;

            _ButtonLed = null;
        }
        #endregion

        #region Property Get

        /// <summary>
        /// Each Get property returns null for an empty slot, through the ?. operator, and otherwise
        /// the result of DeepCopy on the stored profile, never the stored reference itself.
        /// </summary>
        public DisplayLedProfile DisplayLedCopyGet
        {
            get
            {
                return _DisplayLed?.DeepCopy();
            }
        }

        public FlagLedsProfile FlagLedCopyGet
        {
            get
            {
                return _FlagLed?.DeepCopy();
            }
        }

        public ITMProfile ITMProfileCopyGet
        {
            get
            {
               return _ITMProfile?.DeepCopy();
            }
        }

        public FeaturePropertyTuningMenu TuningMenuCopyGet
        {
            get
            {
                return _TuningMenu?.DeepCopy();
            }
        }

        public RevLedProfile RevLedBaseCopyGet
        {
            get
            {
                return _RevLedBase?.DeepCopy();
            }
        }

        public RevLedProfile RevLedWheelCopyGet
        {
            get
            {
              
                return _RevLedWheel?.DeepCopy();
            }
        }

        public FeaturePropertyDynamicFFB DynamicFFBCopyGet
        {
            get { return _DynamicFFB?.DeepCopy(); }
        }

        public FPButtonLedProfile ButtonLedProfileCopyGet
        {
            get { return _ButtonLed?.DeepCopy(); }
        }


        #endregion

        #region Property Set
        /// <summary>
        /// Set properties are write-only and store the DeepCopy of the value. This one calls
        /// DeepCopy directly, so the value must not be null.
        /// </summary>
        public DisplayLedProfile DisplayLedCopySet
        {
            set
            {
                _DisplayLed = value.DeepCopy();
            }
        }

        public FlagLedsProfile FlagLedCopySet
        {
            set
            {
                // Only this setter accepts null: the ?. makes a null value clear the flag LED
                // slot, after which HasFlagLed returns false.
                _FlagLed = value?.DeepCopy();
            }
        }
        public ITMProfile ITMProfileCopySet
        {
            set
            {
                _ITMProfile = value.DeepCopy();

            }
        }

        public FeaturePropertyTuningMenu TuningMenuCopySet
        {
            set
            {
                _TuningMenu = value.DeepCopy();
            }
        }

        public RevLedProfile RevLedBaseCopySet
        {
            set
            {
                _RevLedBase = value.DeepCopy();
            }
        }

        public RevLedProfile RevLedWheelCopySet
        {
            set
            {
                _RevLedWheel = value.DeepCopy();
            }
        }
        /// <summary>
        /// The vibration getter sits among the setters but behaves like the other Get properties.
        /// </summary>
        public VibrationProfile VibrationCopyGet
        {
            get
            {
               return _VibrationProfile?.DeepCopy();
            }
        }

        public VibrationProfile VibrationCopySet
        {
            set
            {
                _VibrationProfile = value.DeepCopy();
            }
        }

        public FeaturePropertyDynamicFFB DynamicFFBCopySet
        {
            set { _DynamicFFB = value.DeepCopy(); }
        }

        public FPButtonLedProfile ButtonLedProfileCopySet
        {
            set
            {
                _ButtonLed = value.DeepCopy();
            }
        }
        #endregion
        #region Helpers

        /// <summary>
        /// Each Has property is true exactly when its slot holds a profile. Read it before a Get
        /// property to tell an absent feature apart from a null result.
        /// </summary>
        public bool HasDisplayLed
        {
            get
            {
                return !(_DisplayLed==null);
            }
        }

        public bool HasFlagLed
        {
            get
            {
                 return !(_FlagLed == null);
            }
        }

        public bool HasItmProfile
        {
            get
            {
                return !(_ITMProfile == null);

            }
        }

        public bool HasTuningMenu
        {
            get 
            { 
                return !(_TuningMenu == null);
            }
        }

        public bool HasRevLedBase
        {
            get
            {
              return !(_RevLedBase == null);
            }
        }

        public bool HasRevLedWheel
        {
            get
            {
             return !(_RevLedWheel == null);
            }
        }

        public bool HasVibration
        {
             get { return !(_VibrationProfile == null); }
        }

        public bool HasDynamicFFB
        {
            get { return !(_DynamicFFB == null); }
        }

        public bool HasButtonLed
        {
            get { return !(_ButtonLed == null); }
        }
        #endregion
    }
}
