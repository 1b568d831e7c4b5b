// Replacement for the SimpleJSON library, written from its callers in src/OGFacebook.cs; parsing is handed on to System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	// A node wraps a System.Text.Json node. A missing key or a JSON null wraps nothing:
	// such a node compares equal to null (as in the real SimpleJSON), its indexer gives
	// another such node, its string is null, AsInt 0, AsBool false and AsArray empty.
	public class JSONNode
	{
		protected readonly JsonNode m_value;

		internal JSONNode(JsonNode value)
		{
			m_value = value;
		}

		// Parses JSON text; null or empty text gives a missing node. Invalid JSON throws JsonException.
		public static JSONNode Parse(string text)
		{
			if (string.IsNullOrEmpty(text))
				return new JSONNode(null);
			return Wrap(JsonNode.Parse(text));
		}

		internal static JSONNode Wrap(JsonNode value)
		{
			if (value is JsonArray)
				return new JSONArray((JsonArray)value);
			return new JSONNode(value);
		}

		public JSONNode this[string key]
		{
			get
			{
				JsonObject obj = m_value as JsonObject;
				JsonNode child;
				if (obj == null || key == null || !obj.TryGetPropertyValue(key, out child))
					return new JSONNode(null);
				return Wrap(child);
			}
		}

		// Strings give their text, numbers and bools their JSON text, objects and arrays their JSON, missing null.
		public static implicit operator string(JSONNode node)
		{
			if (IsMissing(node))
				return null;
			if (node.m_value.GetValueKind() == JsonValueKind.String)
				return node.m_value.GetValue<string>();
			return node.m_value.ToJsonString();
		}

		public int AsInt
		{
			get
			{
				if (IsMissing(this))
					return 0;
				JsonValueKind kind = m_value.GetValueKind();
				if (kind == JsonValueKind.Number)
					return (int)m_value.GetValue<double>();
				double d;
				if (kind == JsonValueKind.String && double.TryParse(m_value.GetValue<string>(), NumberStyles.Float, CultureInfo.InvariantCulture, out d))
					return (int)d;
				return 0;
			}
		}

		// True for JSON true or the string "true" (any case).
		public bool AsBool
		{
			get
			{
				if (IsMissing(this))
					return false;
				JsonValueKind kind = m_value.GetValueKind();
				if (kind == JsonValueKind.True)
					return true;
				bool b;
				return kind == JsonValueKind.String && bool.TryParse(m_value.GetValue<string>(), out b) && b;
			}
		}

		// The array itself, or an empty array for anything else.
		public virtual JSONArray AsArray
		{
			get { return new JSONArray(new JsonArray()); }
		}

		public override string ToString()
		{
			return m_value == null ? "null" : m_value.ToJsonString();
		}

		static bool IsMissing(object o)
		{
			return ReferenceEquals(o, null) || (o is JSONNode && ((JSONNode)o).m_value == null);
		}

		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(a, b))
				return true;
			bool aMissing = IsMissing(a);
			bool bMissing = IsMissing(b);
			if (aMissing || bMissing)
				return aMissing && bMissing;
			return a.Equals(b);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			if (IsMissing(obj))
				return m_value == null;
			JSONNode other = obj as JSONNode;
			return other != null && m_value != null && m_value.ToJsonString() == other.m_value.ToJsonString();
		}

		public override int GetHashCode()
		{
			return m_value == null ? 0 : m_value.ToJsonString().GetHashCode();
		}
	}

	public class JSONArray : JSONNode, IEnumerable<JSONNode>
	{
		internal JSONArray(JsonArray value) : base(value)
		{
		}

		public int Count
		{
			get { return ((JsonArray)m_value).Count; }
		}

		public override JSONArray AsArray
		{
			get { return this; }
		}

		public IEnumerator<JSONNode> GetEnumerator()
		{
			foreach (JsonNode item in (JsonArray)m_value)
				yield return Wrap(item);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
