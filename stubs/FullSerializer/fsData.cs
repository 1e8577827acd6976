// Working replacement for FullSerializer, handing the reflection work on to Newtonsoft.Json: fsData is one JSON
// value (dictionary, list, string, double, long, bool or null).
using System;
using System.Collections.Generic;

namespace FullSerializer
{
    public sealed class fsData
    {
        private readonly object _value;

        public fsData()
        {
            _value = null;
        }

        public fsData(bool boolean)
        {
            _value = boolean;
        }

        public fsData(double f)
        {
            _value = f;
        }

        public fsData(long i)
        {
            _value = i;
        }

        public fsData(string str)
        {
            _value = str;
        }

        public fsData(Dictionary<string, fsData> dict)
        {
            _value = dict;
        }

        public fsData(List<fsData> list)
        {
            _value = list;
        }

        public fsDataType Type
        {
            get
            {
                if (_value == null) return fsDataType.Null;
                if (_value is double) return fsDataType.Double;
                if (_value is long) return fsDataType.Int64;
                if (_value is bool) return fsDataType.Boolean;
                if (_value is string) return fsDataType.String;
                if (_value is Dictionary<string, fsData>) return fsDataType.Object;
                return fsDataType.Array;
            }
        }

        /// <summary>
        /// A whole number stored as a double (written "5.0") is read as a double too.
        /// </summary>
        public double AsDouble
        {
            get
            {
                if (_value is long) return (long)_value;
                return Cast<double>();
            }
        }

        /// <summary>
        /// A double is truncated to a long, so "5.0" reads as 5.
        /// </summary>
        public long AsInt64
        {
            get
            {
                if (_value is double) return (long)(double)_value;
                return Cast<long>();
            }
        }

        public bool AsBool { get { return Cast<bool>(); } }
        public string AsString { get { return Cast<string>(); } }
        public Dictionary<string, fsData> AsDictionary { get { return Cast<Dictionary<string, fsData>>(); } }
        public List<fsData> AsList { get { return Cast<List<fsData>>(); } }

        private T Cast<T>()
        {
            if (_value is T)
            {
                return (T)_value;
            }
            throw new InvalidCastException("Unable to cast <" + this + "> (with type = " + Type + ") to type " + typeof(T));
        }

        public override string ToString()
        {
            return fsJsonPrinter.CompressedJson(this);
        }
    }
}
