// Working replacement for FullSerializer, handing the reflection work on to Newtonsoft.Json: fsSerializer turns
// objects into fsData and back. Saved members follow FullSerializer's rules (see fsContractResolver); an object
// whose runtime type differs from its declared type (a ClotheData in a List<SmallObjectData>) carries a leading
// "$type" with the type's full name, and loads back as that type; enums are saved by name.
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace FullSerializer
{
    public class fsSerializer
    {
        private readonly JsonSerializer _json;

        public fsSerializer()
        {
            var settings = new JsonSerializerSettings
            {
                ContractResolver = new fsContractResolver(),
                SerializationBinder = new fsTypeBinder(),
                TypeNameHandling = TypeNameHandling.Auto,
                MetadataPropertyHandling = MetadataPropertyHandling.ReadAhead,
                ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                DateParseHandling = DateParseHandling.None,
                FloatParseHandling = FloatParseHandling.Double,
                Culture = CultureInfo.InvariantCulture
            };
            settings.Converters.Add(new StringEnumConverter());
            _json = JsonSerializer.Create(settings);
        }

        public fsResult TrySerialize(Type storageType, object instance, out fsData data)
        {
            try
            {
                using (var writer = new JTokenWriter())
                {
                    // Newtonsoft.Json throws on a reference loop by default, so a cyclic object
                    // graph ends in the failure result below, whereas FullSerializer writes such
                    // graphs with $id and $ref entries.
                    _json.Serialize(writer, instance, storageType);
                    data = FromToken(writer.Token);
                }
                return fsResult.Success;
            }
            catch (Exception e)
            {
                data = null;
                return fsResult.Fail("Serializing " + storageType + " failed: " + e.Message);
            }
        }

        /// <summary>
        /// Fills <paramref name="result"/> when it already holds an object of a reference type; otherwise creates
        /// the object (of the "$type" named in the data when there is one).
        /// </summary>
        public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
        {
            if (data == null)
            {
                return fsResult.Fail("No data to deserialize into " + storageType);
            }

            try
            {
                var token = ToToken(data);
                using (var reader = token.CreateReader())
                {
                    if (result != null && !result.GetType().IsValueType && token.Type == JTokenType.Object
                        && ((JObject)token)["$type"] == null)
                    {
                        _json.Populate(reader, result);
                    }
                    else
                    {
                        result = _json.Deserialize(reader, storageType);
                    }
                }
                return fsResult.Success;
            }
            catch (Exception e)
            {
                return fsResult.Fail("Deserializing " + storageType + " failed: " + e.Message);
            }
        }

        private static fsData FromToken(JToken token)
        {
            if (token == null)
            {
                return new fsData();
            }

            switch (token.Type)
            {
                case JTokenType.Object:
                {
                    var dict = new Dictionary<string, fsData>(StringComparer.Ordinal);
                    foreach (var property in ((JObject)token).Properties())
                    {
                        dict[property.Name] = FromToken(property.Value);
                    }
                    return new fsData(dict);
                }
                case JTokenType.Array:
                {
                    var list = new List<fsData>();
                    foreach (var item in (JArray)token)
                    {
                        list.Add(FromToken(item));
                    }
                    return new fsData(list);
                }
                case JTokenType.Integer:
                {
                    var value = ((JValue)token).Value;
                    if (value is System.Numerics.BigInteger || value is ulong)
                    {
                        return new fsData(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                    }
                    return new fsData(Convert.ToInt64(value, CultureInfo.InvariantCulture));
                }
                case JTokenType.Float:
                {
                    var value = ((JValue)token).Value;
                    // A float is widened through its shortest text, so 0.1f is saved as 0.1 and reads back as 0.1f.
                    if (value is float)
                    {
                        return new fsData(double.Parse(((float)value).ToString("R", CultureInfo.InvariantCulture),
                            CultureInfo.InvariantCulture));
                    }
                    return new fsData(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                }
                case JTokenType.Boolean:
                    return new fsData((bool)((JValue)token).Value);
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return new fsData();
                case JTokenType.Date:
                {
                    var value = ((JValue)token).Value;
                    if (value is DateTime)
                    {
                        return new fsData(((DateTime)value).ToString("o", CultureInfo.InvariantCulture));
                    }
                    return new fsData(((DateTimeOffset)value).ToString("o", CultureInfo.InvariantCulture));
                }
                case JTokenType.Bytes:
                    return new fsData(Convert.ToBase64String((byte[])((JValue)token).Value));
                default:
                    return new fsData(Convert.ToString(((JValue)token).Value, CultureInfo.InvariantCulture));
            }
        }

        private static JToken ToToken(fsData data)
        {
            switch (data.Type)
            {
                case fsDataType.Object:
                {
                    var obj = new JObject();
                    foreach (var pair in data.AsDictionary)
                    {
                        obj.Add(pair.Key, ToToken(pair.Value ?? new fsData()));
                    }
                    return obj;
                }
                case fsDataType.Array:
                {
                    var array = new JArray();
                    foreach (var item in data.AsList)
                    {
                        array.Add(ToToken(item ?? new fsData()));
                    }
                    return array;
                }
                case fsDataType.Double:
                    return new JValue(data.AsDouble);
                case fsDataType.Int64:
                    return new JValue(data.AsInt64);
                case fsDataType.Boolean:
                    return new JValue(data.AsBool);
                case fsDataType.String:
                    return new JValue(data.AsString);
                default:
                    return JValue.CreateNull();
            }
        }
    }
}
