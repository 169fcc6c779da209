/*
 * Holds one button's index, style, direction and name as a bindable model derived from
 * BaseSteeringModel. Only buttonIndex is serialized; the three strings are marked JsonIgnore.
 * Setters store the value and call OnPropertyChanged only on a real change, passing the exact
 * property name.
 */
using static System.Collections.Specialized.BitVector32;
using System.Text.Json.Serialization;

namespace DalviDex.Model
{
    public class ButtonModel : BaseSteeringModel
    {

        int _buttonIndex;
        /// <summary>
        /// There is no attribute here, so System.Text.Json writes it under "buttonIndex" unless the
        /// serializer options apply a naming policy.
        /// </summary>
        public int buttonIndex
        {
            get
            {
                return _buttonIndex;
            }
            set
            {
                if (_buttonIndex != value)
                {
                    _buttonIndex = value;
                    OnPropertyChanged(nameof(buttonIndex));
                }
            }
        }

        string _buttonStyle;
        [JsonIgnore]
        public string buttonStyle
        {
            get
            {
                return _buttonStyle;
            }
            set
            {
                // String != is an ordinal comparison, so a change from null to "" counts as a
                // change and raises a notification.
                if (_buttonStyle != value)
                {
                    _buttonStyle = value;
                    OnPropertyChanged(nameof(buttonStyle));
                }
            }
        }
        string _direction;
        [JsonIgnore] 
        public string Direction
        {
            get
            {
                return _direction;
            }
            set
            {
                if (_direction != value)
                {
                    _direction = value;
                    OnPropertyChanged("Direction");
                }
            }
        }

        string _buttonName;
        [JsonIgnore] 
        public string buttonName
        {
            get
            {
                return _buttonName;
            }
            set
            {
                if (_buttonName != value)
                {
                    _buttonName = value;
                    OnPropertyChanged(nameof(buttonName));
                }
            }
        }
    }

}
