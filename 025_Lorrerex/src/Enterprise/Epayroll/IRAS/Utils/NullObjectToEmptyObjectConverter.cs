using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Utils
{
    public sealed class NullObjectToEmptyObjectConverter : JsonConverter<object>
    {
        /// <summary>
        /// HandleNull must be true, or the serializer writes null itself and Write never sees a
        /// null to turn into {}.
        /// </summary>
        public override bool HandleNull => true;

        public override object? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Keep default behavior when reading
            if (reader.TokenType == JsonTokenType.Null)
            {
                return null;
            }

            using var doc = JsonDocument.ParseValue(ref reader);
            return doc.RootElement.Clone();
        }

        /// <summary>
        /// Null becomes {}; a JsonElement is written unchanged; anything else is serialized as its
        /// runtime type, not as object, so this converter is not picked up again.
        /// </summary>
        public override void Write(Utf8JsonWriter writer, object? value, JsonSerializerOptions options)
        {
            // If C# value is null => write {}
            if (value is null)
            {
                writer.WriteStartObject();
                writer.WriteEndObject();
                return;
            }

            // If it’s already a JsonElement (e.g., from JsonDocument), write it as-is
            if (value is JsonElement je)
            {
                je.WriteTo(writer);
                return;
            }

            // Otherwise, serialize the runtime object type normally
            JsonSerializer.Serialize(writer, value, value.GetType(), options);
        }
    }


}
