/*
 * Holds the visibility flags and numeric state for four rotary encoders as a bindable model
 * derived from BaseSteeringModel, serialized with short System.Text.Json keys. Every setter
 * compares first, and only stores the value and calls OnPropertyChanged when the value really
 * changes, so assigning the same value twice raises nothing. The name passed with each
 * notification is the property name (for example "Rot1Max").
 * Encoders 1 to 4 all have left and right visibility and an
 * AutoEncSet flag, but only encoders 1 to 3 have min, max and value numbers.
 */
using System.Text.Json.Serialization;

namespace DalviDex.Model
{
    public class MpsAutoEnc : BaseSteeringModel
    {
        /// <summary>
        /// Serialized under the key "r1lv"; the other visibility flags use the same r, encoder
        /// number, l or r, v pattern.
        /// </summary>
        [JsonPropertyName("r1lv")]
        public bool Rot1LeftVisible
        {
            get { return _rot1LeftVisible; }
            set
            {
                // Without this guard every write, even of an unchanged value, would call
                // OnPropertyChanged.
                if (_rot1LeftVisible != value)
                {
                    _rot1LeftVisible = value;
                    OnPropertyChanged(nameof(Rot1LeftVisible));
                }
            }
        }

        /// <summary>
        /// Backing fields for the properties around them. The setters notify with the property
        /// names through nameof, so renaming a field does not change the notifications.
        /// </summary>
        bool _rot1LeftVisible;
        bool _rot1RightVisible;
        bool _autoEncSet1;
        bool _rot2LeftVisible;
        bool _rot2RightVisible;
        bool _autoEncSet2;
        bool _rot3LeftVisible;
        bool _rot3RightVisible;
        bool _autoEncSet3;
        bool _rot4LeftVisible;
        bool _rot4RightVisible;
        bool _autoEncSet4;
        /// <summary>
        /// Min, max and value fields exist only for encoders 1 to 3; encoder 4 has no numeric state
        /// in this model.
        /// </summary>
        int _rot1Min;
        int _rot1Max;
        int _rot1;
        int _rot2Min;
        int _rot2Max;
        int _rot2;
        int _rot3Min;
        int _rot3Max;
        int _rot3;

        [JsonPropertyName("r1rv")]
        public bool Rot1RightVisible
        {
            get { return _rot1RightVisible; }
            set
            {
                if (_rot1RightVisible != value)
                {
                    _rot1RightVisible = value;
                    OnPropertyChanged(nameof(Rot1RightVisible));
                }
            }
        }
        /// <summary>
        /// Excluded from JSON, so the AutoEncSet flags live only in memory and are false in any
        /// instance built by System.Text.Json deserialization.
        /// </summary>
        [JsonIgnore]
        public bool AutoEncSet1
        {
            get { return _autoEncSet1; }
            set {
                if (_autoEncSet1 != value)
                {
                    _autoEncSet1 = value;
                    OnPropertyChanged(nameof(AutoEncSet1));
                }
            }
        }
        [JsonPropertyName("r2lv")]
        public bool Rot2LeftVisible
        {
            get { return _rot2LeftVisible; }
            set
            {
                if (_rot2LeftVisible != value)
                {
                    _rot2LeftVisible = value;
                    OnPropertyChanged(nameof(Rot2LeftVisible));
                }
            }
        }

        [JsonPropertyName("r2rv")]
        public bool Rot2RightVisible
        {
            get { return _rot2RightVisible; }
            set
            {
                if (_rot2RightVisible != value)
                {
                    _rot2RightVisible = value;
                    OnPropertyChanged(nameof(Rot2RightVisible));
                }
            }
        }
        [JsonIgnore]
        public bool AutoEncSet2
        {
            get { return _autoEncSet2; }
            set {
                if (_autoEncSet2 != value)
                {
                    _autoEncSet2 = value;
                    OnPropertyChanged(nameof(AutoEncSet2));
                }
            }
        }
        [JsonPropertyName("r3lv")]
        public bool Rot3LeftVisible
        {
            get { return _rot3LeftVisible; }
            set
            {
                if (_rot3LeftVisible != value)
                {
                    _rot3LeftVisible = value;
                    OnPropertyChanged(nameof(Rot3LeftVisible));
                }
            }
        }

        [JsonPropertyName("r3rv")]
        public bool Rot3RightVisible
        {
            get { return _rot3RightVisible; }
            set
            {
                if (_rot3RightVisible != value)
                {
                    _rot3RightVisible = value;
                    OnPropertyChanged(nameof(Rot3RightVisible));
                }
            }
        }
        [JsonIgnore]
        public bool AutoEncSet3
        {
            get { return _autoEncSet3; }
            set {
                if (_autoEncSet3 != value)
                {
                    _autoEncSet3 = value;
                    OnPropertyChanged(nameof(AutoEncSet3));
                }
            }
        }
        /// <summary>
        /// Encoder 4 visibility flags are serialized ("r4lv", "r4rv") even though encoder 4 has no
        /// value or range properties.
        /// </summary>
        [JsonPropertyName("r4lv")]
        public bool Rot4LeftVisible
        {
            get { return _rot4LeftVisible; }
            set
            {
                if (_rot4LeftVisible != value)
                {
                    _rot4LeftVisible = value;
                    OnPropertyChanged(nameof(Rot4LeftVisible));
                }
            }
        }

        [JsonPropertyName("r4rv")]
        public bool Rot4RightVisible
        {
            get { return _rot4RightVisible; }
            set
            {
                if (_rot4RightVisible != value)
                {
                    _rot4RightVisible = value;
                    OnPropertyChanged(nameof(Rot4RightVisible));
                }
            }
        }
        [JsonIgnore]
        public bool AutoEncSet4
        {
            get { return _autoEncSet4; }
            set {
                if (_autoEncSet4 != value)
                {
                    _autoEncSet4 = value;
                    OnPropertyChanged(nameof(AutoEncSet4));
                }
            }
        }
        /// <summary>
        /// Rot1Min is ignored by the serializer, while Rot1Max ("r1m") and Rot1 ("r1") are written.
        /// A deserialized model therefore has Rot1Min at 0, whatever it was when saved.
        /// </summary>
        [JsonIgnore]
        public int Rot1Min
        {
            get { return _rot1Min; }
            set {
                if (_rot1Min != value)
                {
                    _rot1Min = value;
                    OnPropertyChanged(nameof(Rot1Min));
                }
            }
        }
        /// <summary>
        /// Key "r1m"; together with "r2m" and "r3m", the maxima are the only range data that
        /// reaches JSON.
        /// </summary>
        [JsonPropertyName("r1m")]
        public int Rot1Max
        {
            get { return _rot1Max; }
            set
            {
                if (_rot1Max != value)
                {
                    _rot1Max = value;
                    OnPropertyChanged(nameof(Rot1Max));
                }
            }
        }
        /// <summary>
        /// Stored as given, with no check against Rot1Min or Rot1Max, so a value outside that range
        /// is kept and notified like any other.
        /// </summary>
        [JsonPropertyName("r1")]
        public int Rot1
        {
            get { return _rot1; }
            set
            {
                if (_rot1 != value)
                {
                    _rot1 = value;
                    OnPropertyChanged(nameof(Rot1));
                }
            }
        }
        /// <summary>
        /// Follows the same pattern as Rot1Min: it is ignored by JSON and is 0 after
        /// deserialization.
        /// </summary>
        [JsonIgnore]
        public int Rot2Min
        {
            get { return _rot2Min; }
            set {
                if (_rot2Min != value)
                {
                    _rot2Min = value;
                    OnPropertyChanged(nameof(Rot2Min));
                }
            }
        }
        [JsonPropertyName("r2m")]
        public int Rot2Max
        {
            get { return _rot2Max; }
            set
            {
                if (_rot2Max != value)
                {
                    _rot2Max = value;
                    OnPropertyChanged(nameof(Rot2Max));
                }
            }
        }
        [JsonPropertyName("r2")]
        public int Rot2
        {
            get { return _rot2; }
            set
            {
                if (_rot2 != value)
                {
                    _rot2 = value;
                    OnPropertyChanged(nameof(Rot2));
                }
            }
        }
        [JsonIgnore]
        public int Rot3Min
        {
            get { return _rot3Min; }
            set {
                if (_rot3Min != value)
                {
                    _rot3Min = value;
                    OnPropertyChanged(nameof(Rot3Min));
                }
            }
        }
        [JsonPropertyName("r3m")]
        public int Rot3Max
        {
            get { return _rot3Max; }
            set
            {
                if (_rot3Max != value)
                {
                    _rot3Max = value;
                    OnPropertyChanged(nameof(Rot3Max));
                }
            }
        }
        [JsonPropertyName("r3")]
        public int Rot3
        {
            get { return _rot3; }
            set
            {
                if (_rot3 != value)
                {
                    _rot3 = value;
                    OnPropertyChanged(nameof(Rot3));
                }
            }
        }
    }
}
