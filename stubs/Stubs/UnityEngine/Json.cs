// Stand-in for the Unity engine: JsonUtility, reading and writing the serialized fields of objects as JSON.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	// The fields written are the engine's serialized ones: public or [SerializeField], not static,
	// readonly or [NonSerialized], of a serializable type (primitives, strings, enums as ints, the
	// engine's structs, [Serializable] classes and structs, arrays and List<T> of those). Object
	// references are written as {"instanceID": n} and left untouched when read.
	public static class JsonUtility
	{
		private const int MaxDepth = 10;

		public static string ToJson(object obj) { return ToJson(obj, false); }

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return string.Empty;
			Type type = obj.GetType();
			if (type.IsPrimitive || type.IsEnum || obj is string || obj is IList) return "{}";
			using (MemoryStream stream = new MemoryStream())
			{
				JsonWriterOptions options = new JsonWriterOptions
				{
					Indented = prettyPrint,
					IndentSize = 4,
					Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
				};
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
				{
					WriteFields(writer, obj, 0);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		public static T FromJson<T>(string json)
		{
			object result = FromJson(json, typeof(T));
			return result == null ? default(T) : (T)result;
		}

		// A ScriptableObject type is created with ScriptableObject.CreateInstance; other engine
		// objects cannot be created from JSON. Invalid JSON throws ArgumentException.
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			if (type == null) throw new ArgumentNullException(nameof(type));
			JsonObject root = Parse(json);
			object target;
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				// Unity's FromJson rejects every UnityEngine.Object type, ScriptableObject
				// included, with an ArgumentException. This stub instead makes a new instance and
				// fills its fields from the JSON.
				target = ScriptableObject.CreateInstance(type);
			}
			else if (typeof(Object).IsAssignableFrom(type))
			{
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
			}
			else
			{
				target = Cloner.CreateInstanceOf(type);
			}
			ReadFields(root, target, 0);
			return target;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			if (string.IsNullOrEmpty(json)) return;
			if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
			ReadFields(Parse(json), objectToOverwrite, 0);
		}

		private static JsonObject Parse(string json)
		{
			JsonNode node;
			try
			{
				node = JsonNode.Parse(json);
			}
			catch (JsonException e)
			{
				throw new ArgumentException("JSON parse error: " + e.Message, e);
			}
			if (!(node is JsonObject obj)) throw new ArgumentException("JSON must represent an object type.");
			return obj;
		}

		private static IEnumerable<FieldInfo> FieldsOf(Type type)
		{
			if (type == typeof(LayerMask) || type == typeof(Keyframe)) return Cloner.SerializedFields(type);
			if (Cloner.IsEngineStruct(type))
			{
				return type.GetFields(BindingFlags.Instance | BindingFlags.Public);
			}
			return Cloner.SerializedFields(type);
		}

		private static void WriteFields(Utf8JsonWriter writer, object obj, int depth)
		{
			writer.WriteStartObject();
			if (obj is Rect r)
			{
				WriteFloat(writer, "x", r.x);
				WriteFloat(writer, "y", r.y);
				WriteFloat(writer, "width", r.width);
				WriteFloat(writer, "height", r.height);
			}
			else if (obj is Bounds b)
			{
				writer.WritePropertyName("m_Center");
				WriteValue(writer, b.center, typeof(Vector3), depth + 1);
				writer.WritePropertyName("m_Extent");
				WriteValue(writer, b.extents, typeof(Vector3), depth + 1);
			}
			else
			{
				foreach (FieldInfo f in FieldsOf(obj.GetType()))
				{
					writer.WritePropertyName(f.Name);
					WriteValue(writer, f.GetValue(obj), f.FieldType, depth + 1);
				}
			}
			writer.WriteEndObject();
		}

		private static void WriteFloat(Utf8JsonWriter writer, string name, float value)
		{
			writer.WritePropertyName(name);
			WriteNumber(writer, value.ToString("R", CultureInfo.InvariantCulture));
		}

		private static void WriteNumber(Utf8JsonWriter writer, string text)
		{
			bool valid = text.IndexOfAny(new[] { 'N', 'I', 'n', 'i' }) < 0;
			if (valid && text.IndexOfAny(new[] { '.', 'E', 'e' }) < 0) text += ".0";
			writer.WriteRawValue(text, !valid);
		}

		private static void WriteValue(Utf8JsonWriter writer, object value, Type declared, int depth)
		{
			Type type = value?.GetType() ?? declared;
			if (typeof(Object).IsAssignableFrom(declared))
			{
				writer.WriteStartObject();
				writer.WriteNumber("instanceID", value is Object o && o != null ? o.GetInstanceID() : 0);
				writer.WriteEndObject();
				return;
			}
			if (declared == typeof(string))
			{
				writer.WriteStringValue((string)value ?? string.Empty);
				return;
			}
			if (declared.IsEnum)
			{
				writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
				return;
			}
			switch (value)
			{
				case bool v: writer.WriteBooleanValue(v); return;
				case float v: WriteNumber(writer, v.ToString("R", CultureInfo.InvariantCulture)); return;
				case double v: WriteNumber(writer, v.ToString("R", CultureInfo.InvariantCulture)); return;
				case char v: writer.WriteNumberValue(v); return;
				case ulong v: writer.WriteNumberValue(v); return;
			}
			if (declared.IsPrimitive)
			{
				writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
				return;
			}
			if (declared.IsArray || (declared.IsGenericType && declared.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type element = declared.IsArray ? declared.GetElementType() : declared.GetGenericArguments()[0];
				writer.WriteStartArray();
				if (value != null && depth <= MaxDepth)
				{
					foreach (object item in (IEnumerable)value)
					{
						WriteValue(writer, item, element, depth + 1);
					}
				}
				writer.WriteEndArray();
				return;
			}
			if (value == null)
			{
				value = depth <= MaxDepth ? Cloner.CreateInstanceOf(declared) : null;
				if (value == null)
				{
					writer.WriteStartObject();
					writer.WriteEndObject();
					return;
				}
			}
			if (depth > MaxDepth)
			{
				writer.WriteStartObject();
				writer.WriteEndObject();
				return;
			}
			WriteFields(writer, value, depth);
		}

		private static void ReadFields(JsonObject json, object target, int depth)
		{
			if (target is Rect || target is Bounds) return;
			foreach (FieldInfo f in FieldsOf(target.GetType()))
			{
				if (!json.TryGetPropertyValue(f.Name, out JsonNode node)) continue;
				object current = f.GetValue(target);
				if (TryRead(node, f.FieldType, current, depth + 1, out object value)) f.SetValue(target, value);
			}
		}

		private static bool TryRead(JsonNode node, Type type, object current, int depth, out object value)
		{
			value = current;
			if (typeof(Object).IsAssignableFrom(type)) return false;
			if (node == null)
			{
				if (type.IsValueType) return false;
				value = null;
				return true;
			}
			JsonValueKind kind = node.GetValueKind();
			if (type == typeof(string))
			{
				if (kind != JsonValueKind.String) return false;
				value = node.GetValue<string>();
				return true;
			}
			if (type == typeof(bool))
			{
				if (kind != JsonValueKind.True && kind != JsonValueKind.False) return false;
				value = kind == JsonValueKind.True;
				return true;
			}
			if (type.IsEnum)
			{
				if (kind == JsonValueKind.Number)
				{
					value = Enum.ToObject(type, (long)node.GetValue<double>());
					return true;
				}
				if (kind == JsonValueKind.String && Enum.TryParse(type, node.GetValue<string>(), true, out object parsed))
				{
					value = parsed;
					return true;
				}
				return false;
			}
			if (type.IsPrimitive)
			{
				if (kind != JsonValueKind.Number) return false;
				double d = node.GetValue<double>();
				if (type == typeof(float)) value = (float)d;
				else if (type == typeof(double)) value = d;
				else if (type == typeof(char)) value = (char)(int)d;
				else value = Convert.ChangeType(Math.Truncate(d), type, CultureInfo.InvariantCulture);
				return true;
			}
			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				if (!(node is JsonArray array)) return false;
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
				foreach (JsonNode item in array)
				{
					object elementDefault = element.IsValueType ? Activator.CreateInstance(element) : null;
					TryRead(item, element, elementDefault, depth + 1, out object read);
					items.Add(read);
				}
				if (type.IsArray)
				{
					Array result = Array.CreateInstance(element, items.Count);
					items.CopyTo(result, 0);
					value = result;
				}
				else
				{
					value = items;
				}
				return true;
			}
			if (!(node is JsonObject obj) || depth > MaxDepth) return false;
			if (type == typeof(Rect))
			{
				Rect r = current is Rect cr ? cr : default(Rect);
				r.x = ReadFloat(obj, "x", r.x);
				r.y = ReadFloat(obj, "y", r.y);
				r.width = ReadFloat(obj, "width", r.width);
				r.height = ReadFloat(obj, "height", r.height);
				value = r;
				return true;
			}
			if (type == typeof(Bounds))
			{
				Bounds b = current is Bounds cb ? cb : default(Bounds);
				if (obj.TryGetPropertyValue("m_Center", out JsonNode c) && TryRead(c, typeof(Vector3), b.center, depth + 1, out object center)) b.center = (Vector3)center;
				if (obj.TryGetPropertyValue("m_Extent", out JsonNode e) && TryRead(e, typeof(Vector3), b.extents, depth + 1, out object extents)) b.extents = (Vector3)extents;
				value = b;
				return true;
			}
			if (!Cloner.IsSerializableType(type)) return false;
			object instance = current ?? Cloner.CreateInstanceOf(type);
			ReadFields(obj, instance, depth);
			value = instance;
			return true;
		}

		private static float ReadFloat(JsonObject obj, string name, float fallback)
		{
			if (obj.TryGetPropertyValue(name, out JsonNode node) && node != null && node.GetValueKind() == JsonValueKind.Number)
			{
				return (float)node.GetValue<double>();
			}
			return fallback;
		}
	}
}
