// Stand-in for Prime31's MiniJSON: JSON to Hashtable/ArrayList/double/string/bool/null and back,
// parsed and escaped by System.Text.Json.
using System.Collections;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class MiniJSON
{
	static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

	// Null when the text is not valid JSON.
	public static object jsonDecode(string json)
	{
		if (json == null) return null;
		try
		{
			using (JsonDocument document = JsonDocument.Parse(json))
				return Convert(document.RootElement);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	// Null when the value holds something other than dictionaries, lists, strings, numbers, bools and nulls.
	public static string jsonEncode(object json)
	{
		StringBuilder builder = new StringBuilder();
		return Encode(json, builder) ? builder.ToString() : null;
	}

	static object Convert(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty property in element.EnumerateObject())
					table[property.Name] = Convert(property.Value);
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in element.EnumerateArray())
					list.Add(Convert(item));
				return list;
			case JsonValueKind.String: return element.GetString();
			case JsonValueKind.Number: return element.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}

	static bool Encode(object value, StringBuilder builder)
	{
		switch (value)
		{
			case null: builder.Append("null"); return true;
			case bool b: builder.Append(b ? "true" : "false"); return true;
			case string or char:
				builder.Append(JsonSerializer.Serialize(value.ToString(), s_options));
				return true;
			case sbyte or byte or short or ushort or int or uint or long or ulong or decimal:
			case float f when float.IsFinite(f):
			case double d when double.IsFinite(d):
				builder.Append(JsonSerializer.Serialize(value, value.GetType(), s_options));
				return true;
			case IDictionary dictionary:
				builder.Append('{');
				bool first = true;
				foreach (DictionaryEntry entry in dictionary)
				{
					if (!first) builder.Append(',');
					first = false;
					builder.Append(JsonSerializer.Serialize(entry.Key.ToString(), s_options)).Append(':');
					if (!Encode(entry.Value, builder)) return false;
				}
				builder.Append('}');
				return true;
			case IList list:
				builder.Append('[');
				for (int i = 0; i < list.Count; i++)
				{
					if (i > 0) builder.Append(',');
					if (!Encode(list[i], builder)) return false;
				}
				builder.Append(']');
				return true;
			default: return false;
		}
	}
}
