/*
 * Describes one selectable item of the three-digit LED display: its telemetry key, hint,
 * availability and four priority flags, with its priority level held in IntValue. The full
 * constructor takes IntValue from the current user's registry under the ThreeDigit subkey, and
 * uses the default level when no value is stored there. A UI command passes the chosen level as an
 * integer to PrivateIconSet. For the none and manual levels, PrivateIconSet first adjusts the
 * other items in the tab's shared ItemSettingsDisplayLed collection. Clone and the copy
 * constructor duplicate an item, and Find looks one up by key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameControlService.Features;
using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;
using Newtonsoft.Json.Linq;

namespace GameControlService
{
    public class PCLedDisplayControlBindingValue : ControlBindingValue
    {
        public string[] RequiredTelemetry { get; set; }
        private String m_Key;
        public String Key
        {
            get { return m_Key; }
            // Raises the change notification on every assignment, even when the value is
            // unchanged, unlike the priority flags below.
            set { m_Key = value; OnPropertyChanged("Key"); }
        }
        private String m_Hint;
        public String Hint
        { 
            get { return m_Hint; } 
            set { m_Hint = value; OnPropertyChanged("Hint"); }
        }
        private bool m_IsTelemetryAvailable;
        public bool IsTelemetryAvailable
        { 
            get { return m_IsTelemetryAvailable; } 
            set { m_IsTelemetryAvailable = value; OnPropertyChanged("IsTelemetryAvailable"); }
        }
        private bool m_IsPrio0Enabled;
        public bool IsPrio0Enabled
        {
            get { return m_IsPrio0Enabled; }
            set 
            {
                // This setter and the other three priority setters notify only when the flag
                // actually changes, so assigning the same value again stays silent.
                if (this.IsPrio0Enabled != value)
                {
                    m_IsPrio0Enabled = value;
                    OnPropertyChanged("IsPrio0Enabled");
                }  
            }
        }

        private bool m_IsPrio1Enabled;
        public bool IsPrio1Enabled
        {
            get { return m_IsPrio1Enabled; }
            set 
            {
                if (this.IsPrio1Enabled != value)
                {
                    m_IsPrio1Enabled = value;
                    OnPropertyChanged("IsPrio1Enabled");
                }
            }
        }

        private bool m_IsPrio2Enabled;
        public bool IsPrio2Enabled
        {
            get { return m_IsPrio2Enabled; }
            set 
            {
                if (m_IsPrio2Enabled != value)
                {
                    m_IsPrio2Enabled = value;
                    OnPropertyChanged("IsPrio2Enabled");
                }
            }
        }

        private bool m_IsPrio3Enabled;
        public bool IsPrio3Enabled
        {
            get { return m_IsPrio3Enabled; }
            set 
            {
                if (m_IsPrio3Enabled != value)
                {
                    m_IsPrio3Enabled = value;
                    OnPropertyChanged("IsPrio3Enabled");
                }
            }
        }

        public PCLedDisplayControlBindingValue()
        {
        }

        /// <summary>
        /// Constructor if PCLedDisplayControlBindingValue should be copied from an other ControlBindingValue. This constructor will fill all values of an other control binding value into this ControlBindingValue. This will prevent from memory overload on referenced objects.
        /// </summary>
        /// This constructor is verified.
        public PCLedDisplayControlBindingValue(PCLedDisplayControlBindingValue Copy) : base(Copy)
        {
            // Only the array reference is copied, so the copy and its source share one
            // RequiredTelemetry array.
            RequiredTelemetry = Copy.RequiredTelemetry;
            Key = Copy.Key;
            Hint = Copy.Hint;
            IsTelemetryAvailable = Copy.IsTelemetryAvailable;
            // The priority fields start false here, so only flags that are true in the source
            // raise a notification.
            IsPrio0Enabled = Copy.IsPrio0Enabled;
            IsPrio1Enabled = Copy.IsPrio1Enabled;
            IsPrio2Enabled = Copy.IsPrio2Enabled;
            IsPrio3Enabled = Copy.IsPrio3Enabled;
        }

        /// <summary>
        /// Basic constructor of the control binding base class. 
        /// </summary>
        /// This constructor is verified.
        public PCLedDisplayControlBindingValue(
            LED_PRIORITY_LEVEL defaultPrioLevel,
            string key,
            string label,
            string hint,
            bool isTelemetryAvailable,
            bool isPrio0Enabled,
            bool isPrio1Enabled,
            bool isPrio2Enabled,   
            bool isPrio3Enabled,
            string[] requiredTelemetry,
            int order) 
            : base(
                  (int)defaultPrioLevel,
                  typeof(int),
                  key,
                  "ThreeDigitLed",
                  label,
                  CBVDisplayType.LED_DISPLAY,
                  "SOFTWARE\\Welmenia\\FanatecService\\Led\\ThreeDigit",
                  key,
                  null,
                  0)
        {
            this.IsPrio0Enabled = isPrio0Enabled;
            this.IsPrio1Enabled = isPrio1Enabled;
            this.IsPrio2Enabled = isPrio2Enabled;
            this.IsPrio3Enabled = isPrio3Enabled;
            this.Key = key;
            this.Order = order;
            this.Label = label;
            this.Hint = hint;
            this.RequiredTelemetry = requiredTelemetry;
            this.IsTelemetryAvailable = isTelemetryAvailable;
            int level = 0;
            // On a successful read, level holds the stored priority; otherwise the helper creates
            // the registry entry and returns false.
            if (this.PrivateRegistryPropertyGet("SOFTWARE\\Welmenia\\FanatecService\\Led\\ThreeDigit", Key, ref level))
            {
                this.IntValue = level;
            }
            else
            {
                // Otherwise overwrite with default prio level
                this.IntValue = (int)defaultPrioLevel; 
            }
            // The command parameter arrives as an object and is converted to int; a null parameter
            // becomes 0, and a non-numeric string throws.
            this.Command = new PCUiCommandRelay(param =>this.PrivateIconSet(Convert.ToInt32(param)));
        }

        /// <summary>
        /// Mandatory implementation of IClone<>. This functions returns explixit a copy ofthe calling instance. Normally this function will calls its private copy constructor.
        /// </summary>
        /// This function is verified
        /// <returns> the cloned instance </returns>
        public override object Clone()
        {
            // Delegates to the copy constructor, so the clone shares RequiredTelemetry with this
            // instance.
            return new PCLedDisplayControlBindingValue(this);
        }

        /// <summary>
        /// Find a control binding value according a provided ID.
        /// </summary>
        /// This function is verified.
        /// <param name="Id">control binding value ID to find</param>
        /// <param name="Collection">collection to look up</param>
        /// <returns>control binding value if found, in other cases null</returns>
        static public PCLedDisplayControlBindingValue Find(String Id, PCLedControlBindingValueContainer Collection)
        {
            // Linear scan over the container's pairs where the first key equal to Id wins; its
            // value is cast directly, so a matching entry of another ControlBindingValue type
            // throws InvalidCastException instead of returning null.
            foreach (KeyValuePair<String, ControlBindingValue> pair in Collection)
            {
                if (Id == pair.Key)
                {
                    return (PCLedDisplayControlBindingValue)pair.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Applies a level chosen through Command; only the none and manual levels touch other
        /// items before this item's own value is stored.
        /// </summary>
        private void PrivateIconSet(int level)
        {
            if (level == (int)LED_PRIORITY_LEVEL.PRIO_OFF || level == (int)LED_PRIORITY_LEVEL.PRIO_0 )
            {
                // On each change either OFF or MANUAL, the other current list items must be modified accordingly
                foreach (ControlBindingValue cbv in Features.Feature_RevLed.PCUiUserControlTabLed.ItemSettingsDisplayLed.Values)
                {
                    PCLedDisplayControlBindingValue value = cbv as PCLedDisplayControlBindingValue;
                    if (value != null)
                    {
                        // Every item sharing this key receives exactly the chosen none or manual
                        // level.
                        if (this.Key == value.Key)
                        {
                            value.IntValue = (level == (int)LED_PRIORITY_LEVEL.PRIO_OFF) ? (int)LED_PRIORITY_LEVEL.PRIO_OFF : (int)LED_PRIORITY_LEVEL.PRIO_0;
                        }
                        else
                        {
                            // Any other item changes only when both the chosen level and its
                            // current value are 0, and it is then moved to 4; for example,
                            // choosing level 0 moves an item at 0 to 4, while an item at 2 keeps
                            // 2.
                            if (value.IntValue == 0 && level == 0)
                                value.IntValue = 4;
                        }
                    }
                }
            }
            // Runs for every level, so this item's value is set even when the item is not in the
            // shared collection.
            this.IntValue = level;
        }

        private bool PrivateRegistryPropertyGet(String LedSubkey, String Property, ref int Value)
        {
            // Returns true only when the current-user read succeeds; if it fails, the entry is
            // created from the Value passed in and false is returned.
            if (!PCUtilRegistry.GetRegistryValueCurrentUser(LedSubkey, Property, ref Value))
            {
                PCUtilRegistry.CreateRegistryValueCurrentUser(LedSubkey, Property, Value);
                return false;
            }
            return true;
        }


    }
}
