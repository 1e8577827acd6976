// Working replacement for FullSerializer, handing the reflection work on to Newtonsoft.Json: the kinds of JSON value.
namespace FullSerializer
{
    public enum fsDataType
    {
        Array,
        Object,
        Double,
        Int64,
        Boolean,
        String,
        Null
    }
}
