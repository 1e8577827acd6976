// Working replacement for FullSerializer, handing the reflection work on to Newtonsoft.Json: fsJsonParser reads
// JSON text into fsData (whole numbers become Int64, numbers with a point or exponent Double; dates stay strings).
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using Newtonsoft.Json;

namespace FullSerializer
{
    public static class fsJsonParser
    {
        /// <summary>
        /// Throws on text that is not one complete JSON value.
        /// </summary>
        public static fsData Parse(string input)
        {
            fsData data;
            Parse(input, out data).AssertSuccess();
            return data;
        }

        public static fsResult Parse(string input, out fsData data)
        {
            data = null;
            if (string.IsNullOrEmpty(input))
            {
                return fsResult.Fail("No input");
            }

            try
            {
                using (var reader = new JsonTextReader(new StringReader(input)))
                {
                    reader.DateParseHandling = DateParseHandling.None;
                    reader.FloatParseHandling = FloatParseHandling.Double;
                    if (!ReadToken(reader))
                    {
                        return fsResult.Fail("No JSON value in the input");
                    }
                    data = ReadValue(reader);
                    if (ReadToken(reader))
                    {
                        data = null;
                        return fsResult.Fail("Unexpected content after the JSON value at line " + reader.LineNumber);
                    }
                }
                return fsResult.Success;
            }
            catch (JsonException e)
            {
                data = null;
                return fsResult.Fail(e.Message);
            }
        }

        private static bool ReadToken(JsonReader reader)
        {
            while (reader.Read())
            {
                if (reader.TokenType != JsonToken.Comment)
                {
                    return true;
                }
            }
            return false;
        }

        private static fsData ReadValue(JsonReader reader)
        {
            switch (reader.TokenType)
            {
                case JsonToken.StartObject:
                {
                    var dict = new Dictionary<string, fsData>(StringComparer.Ordinal);
                    while (ReadToken(reader) && reader.TokenType != JsonToken.EndObject)
                    {
                        var key = (string)reader.Value;
                        if (!ReadToken(reader))
                        {
                            throw new JsonReaderException("Missing value for key " + key);
                        }
                        dict[key] = ReadValue(reader);
                    }
                    return new fsData(dict);
                }
                case JsonToken.StartArray:
                {
                    var list = new List<fsData>();
                    while (ReadToken(reader) && reader.TokenType != JsonToken.EndArray)
                    {
                        list.Add(ReadValue(reader));
                    }
                    return new fsData(list);
                }
                case JsonToken.Integer:
                    if (reader.Value is BigInteger)
                    {
                        return new fsData((double)(BigInteger)reader.Value);
                    }
                    return new fsData(Convert.ToInt64(reader.Value));
                case JsonToken.Float:
                    return new fsData(Convert.ToDouble(reader.Value, System.Globalization.CultureInfo.InvariantCulture));
                case JsonToken.String:
                    return new fsData((string)reader.Value);
                case JsonToken.Boolean:
                    return new fsData((bool)reader.Value);
                case JsonToken.Null:
                case JsonToken.Undefined:
                    return new fsData();
                default:
                    throw new JsonReaderException("Unexpected token " + reader.TokenType + " at line " + ((IJsonLineInfo)reader).LineNumber);
            }
        }
    }
}
