// Stands in for the MiniJSON parser shipped with the ads plug-in; the parsing is handed on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Advertisements.MiniJSON {
	public static class Json {
		// Objects become Dictionary<string, object>, arrays List<object>, numbers long or double.
		public static object Deserialize(string json) {
			using (JsonDocument document = JsonDocument.Parse(json)) {
				return ToObject(document.RootElement);
			}
		}

		static object ToObject(JsonElement element) {
			switch (element.ValueKind) {
			case JsonValueKind.Object:
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (JsonProperty property in element.EnumerateObject()) {
					dict[property.Name] = ToObject(property.Value);
				}
				return dict;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement item in element.EnumerateArray()) {
					list.Add(ToObject(item));
				}
				return list;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				long number;
				return element.TryGetInt64(out number) ? (object)number : element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}
	}
}
