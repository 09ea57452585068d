/*
 * Reads JSON booleans by turning a node's text into a string through TemporaryString and parsing
 * it with bool.TryParse. The child variant adds key lookup, and the Get variant adds a fallback
 * value.
 */
using TriLibCore.Utils.JsonParser;

public static class JsonValueExtensions
{
    public static bool TryGetValueAsBool(this JsonValue value, out bool outValue, TriLibCore.Gltf.TemporaryString temporaryString, bool defaultValue = false)
    {
        return bool.TryParse(temporaryString.GetString(value), out outValue);
    }

    public static bool TryGetChildValueAsBool(this JsonValue value, long fieldName, out bool outValue, TriLibCore.Gltf.TemporaryString temporaryString, bool defaultValue = false)
    {
        var child = value.GetChildWithKey(fieldName);
        // A missing child skips parsing, sets outValue to defaultValue and returns false.
        if (!child.Valid)
        {
            outValue = defaultValue;
            return false;
        }
        return TryGetValueAsBool(child, out outValue, temporaryString, defaultValue);
    }

    public static bool GetChildValueAsBool(this JsonValue value, long fieldName, TriLibCore.Gltf.TemporaryString temporaryString, bool defaultValue = false)
    {
        // Falls back to defaultValue both when the key is absent and when the text isn't a
        // parsable boolean.
        if (TryGetChildValueAsBool(value, fieldName, out var result, temporaryString, defaultValue))
        {
            return result;
        }
        return defaultValue;
    }
}
