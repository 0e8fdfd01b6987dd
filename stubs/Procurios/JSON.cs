// Stand-in for Procurios' JSON codec: System.Text.Json does the parsing and writing; objects are Hashtables, arrays ArrayLists, numbers floats.
using System.Collections;
using System.IO;
using System.Text;
using System.Text.Json;

namespace Procurios.Public
{
	public class JSON
	{
		// Null if the text is not JSON.
		public static object JsonDecode(string json)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json)) return Convert(doc.RootElement);
			}
			catch (JsonException) { return null; }
		}

		public static string JsonEncode(object value)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream)) Write(writer, value);
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Hashtable table = new Hashtable();
					foreach (JsonProperty p in e.EnumerateObject()) table[p.Name] = Convert(p.Value);
					return table;
				case JsonValueKind.Array:
					ArrayList list = new ArrayList();
					foreach (JsonElement item in e.EnumerateArray()) list.Add(Convert(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				// Numbers come back as float, not Procurios' double, so 16777217 reads back as
				// 16777216.
				case JsonValueKind.Number: return (float)e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		static void Write(Utf8JsonWriter w, object value)
		{
			switch (value)
			{
				case null: w.WriteNullValue(); break;
				case string s: w.WriteStringValue(s); break;
				case bool b: w.WriteBooleanValue(b); break;
				case int i: w.WriteNumberValue(i); break;
				case long l: w.WriteNumberValue(l); break;
				case float f: w.WriteNumberValue(f); break;
				case double d: w.WriteNumberValue(d); break;
				case IDictionary dict:
					w.WriteStartObject();
					foreach (DictionaryEntry entry in dict) { w.WritePropertyName(entry.Key.ToString()); Write(w, entry.Value); }
					w.WriteEndObject();
					break;
				case IList items:
					w.WriteStartArray();
					foreach (object item in items) Write(w, item);
					w.WriteEndArray();
					break;
				// Any other type is written as its ToString() text, where Procurios' JsonEncode
				// returns null for the whole call.
				default: w.WriteStringValue(value.ToString()); break;
			}
		}
	}
}
