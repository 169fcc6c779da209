/*
 * One bindable setting value as the view models, the converters and the profile preview use it:
 * a value of one declared Type (bool, int, double, long or string) kept in the matching typed
 * property, its default, a label and display order, the XML parent/key it is saved under, an
 * optional registry location and command, and a change notification for every value set.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Input;

namespace GameControlService.Features
{
    public enum CBVDisplayType
    {
        NONE, NULL, TOGGLE, REGULAR, PERCENTAGE, PER_GEAR, RPM_VALUE, RPM_PERCENTAGE, RPM_INTERVAL, SEC,
        Nm, LITERS, CELSIUS, SETUPIDX, LED_DISPLAY, LED_REVANDFLAG, LED_BACKLIGHTBUTTONS, TM_AP, TM_BIL, TM_BLI, TM_BPC, TM_BRF,
        TM_CPC, TM_DPR, TM_DRI, TM_FF, TM_FFS, TM_FOR, TM_FUL, TM_INT, TM_MPS, TM_ROT, TM_SEN, TM_SHO, TM_SPR, TM_TPC
    }

    public class ControlBindingValue : INotifyPropertyChanged
    {
        protected bool m_IsClone;

        private bool m_BoolValue;
        private int m_IntValue;
        private double m_DoubleValue;
        private long m_LongValue;
        private string m_StringValue;
        private float m_RevLedValue;
        private string m_Label;
        private int m_XmlAttributeValue;

        public event PropertyChangedEventHandler PropertyChanged;

        public Type Type { get; set; } = typeof(int);
        public object DefaultValue { get; set; }
        public int Order { get; set; }
        public CBVDisplayType DisplayType { get; set; }
        public string XmlKey { get; set; }
        public string XmlParentNodeName { get; set; }
        public string XmlAttribute { get; set; }
        public string RegistrySubkey { get; set; }
        public string RegistryName { get; set; }
        public ICommand Command { get; set; }
        public ICommand ColorChanged { get; set; }

        // A label is display text, not part of a profile: the view models store the whole profile
        // on every change notification, so setting a label raises none.
        public string Label { get => m_Label; set { m_Label = value; } }
        public bool BoolValue { get => m_BoolValue; set { m_BoolValue = value; OnPropertyChanged("BoolValue"); } }
        public int IntValue { get => m_IntValue; set { m_IntValue = value; OnPropertyChanged("IntValue"); } }
        public double DoubleValue { get => m_DoubleValue; set { m_DoubleValue = value; OnPropertyChanged("DoubleValue"); } }
        public long LongValue { get => m_LongValue; set { m_LongValue = value; OnPropertyChanged("LongValue"); } }
        public string StringValue { get => m_StringValue; set { m_StringValue = value; OnPropertyChanged("StringValue"); } }
        public float RevLedValue { get => m_RevLedValue; set { m_RevLedValue = value; OnPropertyChanged("RevLedValue"); } }
        public int XmlAttributeValue { get => m_XmlAttributeValue; set { m_XmlAttributeValue = value; OnPropertyChanged("XmlAttributeValue"); } }

        public ControlBindingValue()
        {
        }

        public ControlBindingValue(ControlBindingValue Copy)
        {
            Type = Copy.Type;
            DefaultValue = Copy.DefaultValue;
            Order = Copy.Order;
            DisplayType = Copy.DisplayType;
            XmlKey = Copy.XmlKey;
            XmlParentNodeName = Copy.XmlParentNodeName;
            XmlAttribute = Copy.XmlAttribute;
            RegistrySubkey = Copy.RegistrySubkey;
            RegistryName = Copy.RegistryName;
            Command = Copy.Command;
            ColorChanged = Copy.ColorChanged;
            m_Label = Copy.m_Label;
            SetValueFromControlBinding(Copy);
        }

        public ControlBindingValue(object value, Type type, string xmlKey, string xmlParentNodeName, string label)
            : this(value, type, xmlKey, xmlParentNodeName, label, CBVDisplayType.NONE, "", "", null, 0)
        {
        }

        public ControlBindingValue(object value, Type type, string label, CBVDisplayType displayType, int order)
            : this(value, type, null, null, label, displayType, "", "", null, order)
        {
        }

        public ControlBindingValue(object value, Type type, string xmlKey, string xmlParentNodeName, string label, CBVDisplayType displayType, string registrySubkey)
            : this(value, type, xmlKey, xmlParentNodeName, label, displayType, registrySubkey, "", null, 0)
        {
        }

        public ControlBindingValue(object value, Type type, string xmlKey, string xmlParentNodeName, string label, CBVDisplayType displayType)
            : this(value, type, xmlKey, xmlParentNodeName, label, displayType, "", "", null, 0)
        {
        }

        public ControlBindingValue(object value, Type type, string xmlKey, string xmlParentNodeName, string label, CBVDisplayType displayType, int order)
            : this(value, type, xmlKey, xmlParentNodeName, label, displayType, "", "", null, order)
        {
        }

        public ControlBindingValue(object value, Type type, string xmlKey, string xmlParentNodeName, string label, CBVDisplayType displayType,
            string registrySubkey, string registryName, PCUiCommandRelay command, int order)
        {
            Type = type;
            DefaultValue = value;
            XmlKey = xmlKey;
            XmlParentNodeName = xmlParentNodeName;
            m_Label = label;
            DisplayType = displayType;
            RegistrySubkey = registrySubkey;
            RegistryName = registryName;
            Command = command;
            Order = order;
            PrivateValueSet(value);
        }

        public virtual object Clone()
        {
            return new ControlBindingValue(this) { m_IsClone = true };
        }

        protected void OnPropertyChanged(string Name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(Name));
        }

        /// <summary>Sets the typed value back to the default given at construction.</summary>
        public void DefaultValueApply()
        {
            PrivateValueSet(DefaultValue);
        }

        /// <summary>Makes the present value, boxed as its declared Type, the default DefaultValueApply restores.</summary>
        public void CurrentValueAsDefault()
        {
            DefaultValue = PrivateValueGet();
        }

        public string GetValueAsString()
        {
            return PrivateToString(PrivateValueGet());
        }

        public string GetDefaultValueAsString()
        {
            return PrivateToString(PrivateConvert(DefaultValue));
        }

        /// <summary>
        /// Parses text written by GetValueAsString (invariant culture) into the typed value; text
        /// that does not parse as the value's type gives the default.
        /// </summary>
        public void SetValueFromString(string Value)
        {
            try
            {
                PrivateValueSet(Value);
            }
            catch (Exception Ex) when (Ex is FormatException || Ex is InvalidCastException || Ex is OverflowException)
            {
                LogHelper.LOGGER.Trace(LogHelper.LOG_LEVEL.ERROR, "ControlBindingValue::SetValueFromString | " + XmlKey + " '" + Value + "' " + Ex.Message);
                DefaultValueApply();
            }
        }

        /// <summary>Takes over the value of another binding value of the same kind.</summary>
        public void SetValueFromControlBinding(ControlBindingValue Value)
        {
            if (Value == null)
            {
                return;
            }
            BoolValue = Value.BoolValue;
            IntValue = Value.IntValue;
            DoubleValue = Value.DoubleValue;
            LongValue = Value.LongValue;
            StringValue = Value.StringValue;
            RevLedValue = Value.RevLedValue;
            XmlAttributeValue = Value.XmlAttributeValue;
        }

        private object PrivateValueGet()
        {
            if (Type == typeof(bool)) return BoolValue;
            if (Type == typeof(double)) return DoubleValue;
            if (Type == typeof(long)) return LongValue;
            if (Type == typeof(string)) return StringValue;
            return IntValue;
        }

        private object PrivateConvert(object value)
        {
            if (value == null)
            {
                return Type == typeof(string) ? null : Activator.CreateInstance(Type ?? typeof(int));
            }
            if (Type == typeof(string))
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            if (value is string Text && Type == typeof(bool))
            {
                return bool.Parse(Text.Trim());
            }
            return Convert.ChangeType(value, Type ?? typeof(int), CultureInfo.InvariantCulture);
        }

        private void PrivateValueSet(object value)
        {
            object Converted = PrivateConvert(value);
            if (Type == typeof(bool)) BoolValue = (bool)Converted;
            else if (Type == typeof(double)) DoubleValue = (double)Converted;
            else if (Type == typeof(long)) LongValue = (long)Converted;
            else if (Type == typeof(string)) StringValue = (string)Converted;
            else IntValue = (int)Converted;
        }

        private static string PrivateToString(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
