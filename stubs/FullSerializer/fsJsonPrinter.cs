// Working replacement for FullSerializer, handing the reflection work on to Newtonsoft.Json: fsJsonPrinter writes
// fsData as indented or compact JSON (a double always keeps its point, so it reads back as a double).
using System.IO;
using Newtonsoft.Json;

namespace FullSerializer
{
    public static class fsJsonPrinter
    {
        public static string PrettyJson(fsData data)
        {
            return Print(data, Formatting.Indented);
        }

        public static string CompressedJson(fsData data)
        {
            return Print(data, Formatting.None);
        }

        private static string Print(fsData data, Formatting formatting)
        {
            var text = new StringWriter(System.Globalization.CultureInfo.InvariantCulture);
            using (var writer = new JsonTextWriter(text))
            {
                writer.Formatting = formatting;
                writer.Indentation = 4;
                Write(writer, data ?? new fsData());
            }
            return text.ToString();
        }

        private static void Write(JsonWriter writer, fsData data)
        {
            switch (data.Type)
            {
                case fsDataType.Object:
                    writer.WriteStartObject();
                    foreach (var pair in data.AsDictionary)
                    {
                        writer.WritePropertyName(pair.Key);
                        Write(writer, pair.Value ?? new fsData());
                    }
                    writer.WriteEndObject();
                    break;
                case fsDataType.Array:
                    writer.WriteStartArray();
                    foreach (var item in data.AsList)
                    {
                        Write(writer, item ?? new fsData());
                    }
                    writer.WriteEndArray();
                    break;
                case fsDataType.Double:
                    writer.WriteValue(data.AsDouble);
                    break;
                case fsDataType.Int64:
                    writer.WriteValue(data.AsInt64);
                    break;
                case fsDataType.Boolean:
                    writer.WriteValue(data.AsBool);
                    break;
                case fsDataType.String:
                    writer.WriteValue(data.AsString);
                    break;
                default:
                    writer.WriteNull();
                    break;
            }
        }
    }
}
