/*
 * Stand-in for the GameSparks SDK's data types (GSData, GSObject, GSRequestData, GSEnumerable); the SDK is
 * not here. A GSData wraps a dictionary. Values keep what was put in and are converted on get; data that
 * came over the wire (answers of GSServer) went through JSON, so its numbers are doubles, its objects
 * Dictionary<string, object> and its arrays List<object>, as the callers unbox them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GameSparks.Core {

	[JsonConverter(typeof(GSDataJson))]
	public class GSData {
		internal Dictionary<string, object> data;

		public GSData() : this(new Dictionary<string, object>()) {
		}

		public GSData(Dictionary<string, object> data) {
			this.data = data;
		}

		public string JSON { get { return JsonSerializer.Serialize(data); } }

		public bool ContainsKey(string name) {
			return data.ContainsKey(name);
		}

		object Get(string name) {
			object v;
			data.TryGetValue(name, out v);
			return v;
		}

		public string GetString(string name) {
			return Get(name) as string;
		}

		public int? GetInt(string name) {
			object v = Get(name);
			return v == null ? (int?)null : Convert.ToInt32(v);
		}

		public long? GetNumber(string name) {
			object v = Get(name);
			return v == null ? (long?)null : Convert.ToInt64(v);
		}

		public GSData GetObject(string name) {
			Dictionary<string, object> v = Get(name) as Dictionary<string, object>;
			return v == null ? null : new GSData(v);
		}

		public List<object> GetObjectList(string name) {
			return Get(name) as List<object>;
		}

		// JSON text to plain values: objects, arrays, doubles, strings, bools, null
		internal static object Parse(JsonElement e) {
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				Dictionary<string, object> d = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) {
					d[p.Name] = Parse(p.Value);
				}
				return d;
			case JsonValueKind.Array:
				List<object> l = new List<object>();
				foreach (JsonElement x in e.EnumerateArray()) {
					l.Add(Parse(x));
				}
				return l;
			case JsonValueKind.Number: return e.GetDouble();
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			}
			return null;
		}

		internal static Dictionary<string, object> Parse(string json) {
			return (Dictionary<string, object>)Parse(JsonDocument.Parse(json).RootElement);
		}
	}

	class GSDataJson : JsonConverter<GSData> {
		public override bool CanConvert(Type type) {
			return typeof(GSData).IsAssignableFrom(type);
		}

		public override GSData Read(ref Utf8JsonReader reader, Type type, JsonSerializerOptions options) {
			return new GSData((Dictionary<string, object>)GSData.Parse(JsonElement.ParseValue(ref reader)));
		}

		public override void Write(Utf8JsonWriter writer, GSData value, JsonSerializerOptions options) {
			JsonSerializer.Serialize(writer, value.data, options);
		}
	}

	[JsonConverter(typeof(GSDataJson))]
	public class GSObject : GSData {
		public GSObject(Dictionary<string, object> data) : base(data) {
		}
	}

	[JsonConverter(typeof(GSDataJson))]
	public class GSRequestData : GSData {
		public GSRequestData() {
		}

		public GSRequestData(string json) : base(Parse(json)) {
		}

		public GSRequestData Add(string name, object value) {
			data[name] = value;
			return this;
		}

		public GSRequestData AddString(string name, string value) { return Add(name, value); }
		public GSRequestData AddNumber(string name, long value) { return Add(name, value); }
		public GSRequestData AddBoolean(string name, bool value) { return Add(name, value); }
		public GSRequestData AddObject(string name, GSData value) { return Add(name, value); }
		public GSRequestData AddStringList(string name, List<string> value) { return Add(name, value); }
		public GSRequestData AddObjectList(string name, List<GSData> value) { return Add(name, value); }
	}

	/// <summary>A list of answered objects (dictionaries) seen as typed wrappers; a missing list is empty.</summary>
	public class GSEnumerable<T> : IEnumerable<T> {
		List<object> _data;
		Func<GSData, T> _make;

		public GSEnumerable(List<object> data, Func<GSData, T> make) {
			_data = data;
			_make = make;
		}

		public IEnumerator<T> GetEnumerator() {
			if (_data != null) {
				foreach (object o in _data) {
					yield return _make(new GSData((Dictionary<string, object>)o));
				}
			}
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
