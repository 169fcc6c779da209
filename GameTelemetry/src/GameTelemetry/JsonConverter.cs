/*
 * Maps telemetry objects to and from JSON using Newtonsoft.Json. GTDataJsonParser builds
 * serializer settings around a GTDataContractResolver. The resolver gives every property of a
 * known type a "not set" default value and attaches GTBoolToBoolConverter to GTBoolValue
 * properties. On writing, values equal to their not-set default are left out; on reading, loosely
 * written flags become True, False or NOT_AVAIABLE.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using GameControlService.Features;

namespace GameTelemetry
{
    public class GTBoolToBoolConverter : JsonConverter
    {        
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(GTBoolValue);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A missing or null token gives null here and falls to the default branch. Matching
            // ignores case and surrounding spaces, so a JSON boolean true, the number 1 or " Yes "
            // all give True.
            switch (reader.Value?.ToString().ToLower().Trim())
            {
                case "true":
                case "yes":     
                case "1":
                case "y":    
                    return GTBoolValue.True;

                case "false":
                case "no":
                case "0":
                case "n":
                    return GTBoolValue.False;

                // Any other text, such as "2" or "maybe", is read as unknown rather than rejected.
                default:
                  return GTBoolValue.NOT_AVAIABLE;
            }
        }

        public override bool CanWrite => true;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Values are written as the strings "True" and "False", which ReadJson accepts back.
            // NOT_AVAIABLE writes nothing here; TelemetryData2Json leaves such properties out
            // before this point because they equal the resolver's default.
            GTBoolValue _value = (GTBoolValue)value;

            if (_value == GTBoolValue.True)
            {
                writer.WriteValue("True");
                return;
            }
            else if(_value == GTBoolValue.False)
            {
                writer.WriteValue("False");
                return;
            }
        }
}

    public class GTDataContractResolver : DefaultContractResolver
    {
        static GTDataContractResolver Instance = new GTDataContractResolver();

        public static GTDataContractResolver Get()
        {
            return Instance;
        }

        /// <summary>
        /// Gives the value that means "not set" for each supported type. Any other type gets null,
        /// which keeps the default the base resolver already assigned to that property.
        /// </summary>
        private object GetDefaultValue(Type t)
        {
            if(t == typeof(GTBoolValue))
            {
                return GTBoolValue.NOT_AVAIABLE;
            }            
            else if(t == typeof(int))
            {
                return int.MinValue;
            }
            else if(t == typeof(float))
            {
                return float.NaN;
            }
            else if (t == typeof(double))
            {
                return double.NaN;
            }
            else if (t == typeof(string))
            {
                return string.Empty;
            }
            return null;                     
        }

        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            IList<JsonProperty> properties = base.CreateProperties(type, memberSerialization);

            foreach (JsonProperty property in properties)
            {
                var DefaultValue = GetDefaultValue(property.PropertyType);
                if(DefaultValue != null)
                    property.DefaultValue = DefaultValue;

                if (property.PropertyType == typeof(GTBoolValue))
                {
                    property.Converter = new GTBoolToBoolConverter();
                }
            }

            return properties;
        }
    }

    public class GTDataJsonParser
    {
        public static GTData TelemetryDataFromJson(string Json)
        {            
            JsonSerializerSettings setting = new JsonSerializerSettings();
            // The two Serializable flags make the resolver use public members instead of
            // ISerializable or field-based handling. No DefaultValueHandling is set for reading,
            // so the not-set defaults only affect writing.
            setting.ContractResolver =  new GTDataContractResolver() { IgnoreSerializableInterface = true, IgnoreSerializableAttribute =true };
            return JsonConvert.DeserializeObject<GTData>(Json,setting);            
        }

        public static string TelemetryData2Json(GTData Data)
        {
            JsonSerializerSettings setting = new JsonSerializerSettings();
            setting.ContractResolver = new GTDataContractResolver() { IgnoreSerializableInterface = true, IgnoreSerializableAttribute = true };
            setting.DefaultValueHandling = DefaultValueHandling.Ignore;
            return JsonConvert.SerializeObject(Data, setting);
        }
    }

}
