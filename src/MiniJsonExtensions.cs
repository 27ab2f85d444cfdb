using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Convenience methods for converting between JSON strings and collections
/// using the MiniJSON library.
/// </summary>
public static class MiniJsonExtensions
{
    /// <summary>
    /// Convenience method to allow you to call toJson directly on a Hashtable. Returns the Hashtable as a
    /// JSON formatted string.
    /// </summary>
    public static string toJson(this Hashtable obj)
    {
        return MiniJSON.jsonEncode(obj);
    }

    /// <summary>
    /// Convenience method to allow you to call toJson directly on a Dictionary. Returns the Dictionary as a
    /// JSON formatted string. Note that no type metadata is included!
    /// </summary>
    public static string toJson(this Dictionary<string, string> obj)
    {
        return MiniJSON.jsonEncode(obj);
    }

    /// <summary>
    /// Convenience method to convert a json string directly into an ArrayList representation
    /// </summary>
    public static ArrayList arrayListFromJson(this string json)
    {
        // Yields null when the JSON is valid but its top level is not an array, so callers cannot
        // tell that case from a failed parse.
        return MiniJSON.jsonDecode(json) as ArrayList;
    }

    /// <summary>
    /// Convenience method to convert a json string directly into a Hashtable representation
    /// </summary>
    public static Hashtable hashtableFromJson(this string json)
    {
        // Yields null when the top level is not an object, as with the array variant; check the
        // result before use.
        return MiniJSON.jsonDecode(json) as Hashtable;
    }
}
