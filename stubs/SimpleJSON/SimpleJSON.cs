/*
 * Stands in for SimpleJSON, the small JSON reader. System.Text.Json does the parsing; a JSONNode
 * wraps one element. A missing key or a JSON null reads as null, and numbers and flags also read
 * from strings, as the native replies may quote them.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON {

	public static class JSON {
		public static JSONNode Parse(string text) {
			return new JSONNode(JsonSerializer.Deserialize<JsonElement>(text));
		}
	}

	public class JSONNode {
		JsonElement _element;

		public JSONNode(JsonElement element) {
			_element = element;
		}

		public JSONNode this[string key] {
			get {
				JsonElement found;
				if (_element.ValueKind == JsonValueKind.Object && _element.TryGetProperty(key, out found) && found.ValueKind != JsonValueKind.Null) {
					return new JSONNode(found);
				}
				return null;
			}
		}

		public string Value {
			get { return _element.ValueKind == JsonValueKind.String ? _element.GetString() : _element.GetRawText(); }
		}

		public int AsInt {
			get { int v; int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out v); return v; }
		}

		public float AsFloat {
			get { float v; float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v); return v; }
		}

		public List<JSONNode> AsArray {
			get {
				List<JSONNode> items = new List<JSONNode>();
				foreach (JsonElement e in _element.EnumerateArray()) {
					items.Add(new JSONNode(e));
				}
				return items;
			}
		}

		public static implicit operator string(JSONNode node) {
			return node == null ? null : node.Value;
		}
	}
}
