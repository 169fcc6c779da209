/*
 * Holds a set of on/off flags keyed by three-digit codes, plus a few position values, as a
 * bindable model derived from BaseSteeringModel. Each flag property serializes under its code as
 * the JSON key ("001", "101" to "108", "201" to "216"), which gives one flag in the 0 group, eight
 * in the 1 group and sixteen in the 2 group. Setters store the value and call OnPropertyChanged
 * only when it changes, passing the backing field's name such as "_pth105" rather than the
 * property name. pthGrid, jsXpos, jsYpos and JoystickGUIPosition are excluded from JSON and exist
 * only in memory.
 */
using System.Text.Json.Serialization;

namespace DalviDex.Model
{
    /// <summary>
    /// Twenty-five flags are serialized. A key missing from the input leaves its flag false,
    /// because System.Text.Json skips properties absent from the input and a bool defaults to
    /// false.
    /// </summary>
    public class JoyStickModel : BaseSteeringModel
    {
        /// <summary>
        /// In-memory flag only. JsonIgnore means it is neither written nor read, so it stays false
        /// in a deserialized instance.
        /// </summary>
        bool _pthGrid;
        [JsonIgnore]
        public bool pthGrid { 
            get { return _pthGrid; } 
            set { 
                // Writing the current value again does nothing and raises no notification.
                if (_pthGrid != value) 
                { 
                    _pthGrid = value; 
                    OnPropertyChanged("_pthGrid");
                } 
            }
        }
        private bool _pth001;
        /// <summary>
        /// The key is the JSON string "001", which keeps the leading zero; other code matching it
        /// has to compare text, not a number.
        /// </summary>
        [JsonPropertyName("001")]
        public bool pth001
        {
            get { return _pth001; }
            set
            {
                if (_pth001 != value)
                {
                    _pth001 = value;
                    OnPropertyChanged("_pth001");
                }
            }
        }
        /// <summary>
        /// Keys of the 1 group run from "101" to "108" with no gaps, and each property name repeats
        /// its key after the "pth" prefix.
        /// </summary>
        private bool _pth101;
        [JsonPropertyName("101")]
        public bool pth101
        {
            get { return _pth101; }
            set
            {
                if (_pth101 != value)
                {
                    _pth101 = value;
                    // Listeners receive "_pth101", the field name, not "pth101".
                    OnPropertyChanged("_pth101");
                }
            }
        }
        private bool _pth102;
        [JsonPropertyName("102")]
        public bool pth102
        {
            get { return _pth102; }
            set
            {
                if (_pth102 != value)
                {
                    _pth102 = value;
                    OnPropertyChanged("_pth102");
                }
            }
        }
        private bool _pth103;
        [JsonPropertyName("103")]
        public bool pth103
        {
            get { return _pth103; }
            set
            {
                if (_pth103 != value)
                {
                    _pth103 = value;
                    OnPropertyChanged("_pth103");
                }
            }
        }
        private bool _pth104;
        [JsonPropertyName("104")]
        public bool pth104
        {
            get { return _pth104; }
            set
            {
                if (_pth104 != value)
                {
                    _pth104 = value;
                    OnPropertyChanged("_pth104");
                }
            }
        }
        /// <summary>
        /// The key attributes are System.Text.Json ones; Newtonsoft.Json does not read them and
        /// would use the property name, such as "pth105", instead.
        /// </summary>
        private bool _pth105;
        [JsonPropertyName("105")]
        public bool pth105
        {
            get { return _pth105; }
            set
            {
                if (_pth105 != value)
                {
                    _pth105 = value;
                    OnPropertyChanged("_pth105");
                }
            }
        }
        private bool _pth106;
        [JsonPropertyName("106")]
        public bool pth106
        {
            get { return _pth106; }
            set
            {
                if (_pth106 != value)
                {
                    _pth106 = value;
                    OnPropertyChanged("_pth106");
                }
            }
        }
        private bool _pth107;
        [JsonPropertyName("107")]
        public bool pth107
        {
            get { return _pth107; }
            set
            {
                if (_pth107 != value)
                {
                    _pth107 = value;
                    OnPropertyChanged("_pth107");
                }
            }
        }
        private bool _pth108;
        [JsonPropertyName("108")]
        public bool pth108
        {
            get { return _pth108; }
            set
            {
                if (_pth108 != value)
                {
                    _pth108 = value;
                    OnPropertyChanged("_pth108");
                }
            }
        }
        /// <summary>
        /// The 2 group spans "201" to "216", sixteen flags with the same shape as the 1 group.
        /// </summary>
        private bool _pth201;
        [JsonPropertyName("201")]
        public bool pth201
        {
            get { return _pth201; }
            set
            {
                if (_pth201 != value)
                {
                    _pth201 = value;
                    OnPropertyChanged("_pth201");
                }
            }
        }
        private bool _pth202;
        [JsonPropertyName("202")]
        public bool pth202
        {
            get { return _pth202; }
            set
            {
                if (_pth202 != value)
                {
                    _pth202 = value;
                    OnPropertyChanged("_pth202");
                }
            }
        }
        private bool _pth203;
        [JsonPropertyName("203")]
        public bool pth203
        {
            get { return _pth203; }
            set
            {
                if (_pth203 != value)
                {
                    _pth203 = value;
                    OnPropertyChanged("_pth203");
                }
            }
        }
        private bool _pth204;
        [JsonPropertyName("204")]
        public bool pth204
        {
            get { return _pth204; }
            set
            {
                if (_pth204 != value)
                {
                    _pth204 = value;
                    OnPropertyChanged("_pth204");
                }
            }
        }
        private bool _pth205;
        [JsonPropertyName("205")]
        public bool pth205
        {
            get { return _pth205; }
            set
            {
                if (_pth205 != value)
                {
                    _pth205 = value;
                    OnPropertyChanged("_pth205");
                }
            }
        }
        private bool _pth206;
        [JsonPropertyName("206")]
        public bool pth206
        {
            get { return _pth206; }
            set
            {
                if (_pth206 != value)
                {
                    _pth206 = value;
                    OnPropertyChanged("_pth206");
                }
            }
        }
        private bool _pth207;
        [JsonPropertyName("207")]
        public bool pth207
        {
            get { return _pth207; }
            set
            {
                if (_pth207 != value)
                {
                    _pth207 = value;
                    OnPropertyChanged("_pth207");
                }
            }
        }
        private bool _pth208;
        [JsonPropertyName("208")]
        public bool pth208
        {
            get { return _pth208; }
            set
            {
                if (_pth208 != value)
                {
                    _pth208 = value;
                    OnPropertyChanged("_pth208");
                }
            }
        }
        private bool _pth209;
        [JsonPropertyName("209")]
        public bool pth209
        {
            get { return _pth209; }
            set
            {
                if (_pth209 != value)
                {
                    _pth209 = value;
                    OnPropertyChanged("_pth209");
                }
            }
        }
        private bool _pth210;
        [JsonPropertyName("210")]
        public bool pth210
        {
            get { return _pth210; }
            set
            {
                if (_pth210 != value)
                {
                    _pth210 = value;
                    OnPropertyChanged("_pth210");
                }
            }
        }
        private bool _pth211;
        [JsonPropertyName("211")]
        public bool pth211
        {
            get { return _pth211; }
            set
            {
                if (_pth211 != value)
                {
                    _pth211 = value;
                    OnPropertyChanged("_pth211");
                }
            }
        }
        private bool _pth212;
        [JsonPropertyName("212")]
        public bool pth212
        {
            get { return _pth212; }
            set
            {
                if (_pth212 != value)
                {
                    _pth212 = value;
                    OnPropertyChanged("_pth212");
                }
            }
        }
        private bool _pth213;
        [JsonPropertyName("213")]
        public bool pth213
        {
            get { return _pth213; }
            set
            {
                if (_pth213 != value)
                {
                    _pth213 = value;
                    OnPropertyChanged("_pth213");
                }
            }
        }
        private bool _pth214;
        [JsonPropertyName("214")]
        public bool pth214
        {
            get { return _pth214; }
            set
            {
                if (_pth214 != value)
                {
                    _pth214 = value;
                    OnPropertyChanged("_pth214");
                }
            }
        }
        private bool _pth215;
        [JsonPropertyName("215")]
        public bool pth215
        {
            get { return _pth215; }
            set
            {
                if (_pth215 != value)
                {
                    _pth215 = value;
                    OnPropertyChanged("_pth215");
                }
            }
        }
        /// <summary>
        /// Last flag of the 2 group. Adding a flag needs a new field, a property and a unique key
        /// in the same form.
        /// </summary>
        private bool _pth216;
        [JsonPropertyName("216")]
        public bool pth216
        {
            get { return _pth216; }
            set
            {
                if (_pth216 != value)
                {
                    _pth216 = value;
                    OnPropertyChanged("_pth216");
                }
            }
        }
        /// <summary>
        /// Plain auto-properties. Unlike the flags, they have no equality guard and raise no change
        /// notification, and JsonIgnore keeps them out of JSON.
        /// </summary>
        [JsonIgnore]
        public int jsXpos { get; set; }
        /// <summary>
        /// Same as jsXpos: no notification and not serialized.
        /// </summary>
        [JsonIgnore]
        public int jsYpos { get; set; }

        /// <summary>
        /// Backing field for JoystickGUIPosition; the setter passes "_joystickGUIPosition" to
        /// OnPropertyChanged, the same convention as the flags.
        /// </summary>
        int _joystickGUIPosition;
        [JsonIgnore]
        public int JoystickGUIPosition {
            get {
                return _joystickGUIPosition;
            }
            set {
                // Only a changed value is stored and notified; there is no range check, so any int
                // is accepted.
                if (_joystickGUIPosition != value)
                {
                    _joystickGUIPosition = value;
                    OnPropertyChanged("_joystickGUIPosition");
                }
            }
        }
    }
}
