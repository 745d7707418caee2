/*
 * Json.NET converter that only writes: it emits float values as raw JSON numbers with one or two
 * decimals and refuses to read.
 */
using Newtonsoft.Json;
using System;

namespace SynchroStudioCore.Common
{
#pragma warning disable CA1812  // Avoid uninstantiated internal classes
    /// <summary>
    /// Convert float to a string with one or two decimals
    /// </summary>
    public class FloatFormatConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(float);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // The format "0.0#" keeps one decimal and adds a second only if nonzero after
            // rounding: 3f gives 3.0, 2.456f gives 2.46. The text is written raw, so its separator
            // comes from the current culture.
            writer.WriteRawValue(string.Format("{0:0.0#}", value));
        }

        /// <summary>
        /// With CanRead false, Json.NET does not call ReadJson when deserializing.
        /// </summary>
        public override bool CanRead { get { return false; } }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
#pragma warning restore CA1812
}
