/*
 * A small JSON tree built on System.Text.Json. JSON.Parse reads text with JsonDocument, and
 * FromElement copies it into object, array, string, number, bool and null nodes, so nothing keeps
 * the document once parsing ends. Reading is lenient: a missing key, an out-of-range index or any
 * index on a leaf gives a JSONLazyCreator, and numeric reads fall back to 0. ToString writes the
 * tree back as compact JSON.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace SimpleJSON
{
	public abstract class JSONNode
	{
		public abstract JSONNodeType Tag { get; }

		public virtual JSONNode this[string aKey] { get { return new JSONLazyCreator(); } }

		public virtual JSONNode this[int aIndex] { get { return new JSONLazyCreator(); } }

		public virtual int Count { get { return 0; } }

		public virtual string Value { get { return ""; } }

		/// <summary>
		/// Truncates toward zero through AsDouble, so "3.9" gives 3 and "-3.9" gives -3.
		/// </summary>
		public virtual int AsInt { get { return (int)AsDouble; } }

		public virtual float AsFloat { get { return (float)AsDouble; } }

		public virtual double AsDouble
		{
			get
			{
				double v;
				// Parsing uses the invariant culture, so "1.5" reads as 1.5 on every locale; text
				// that is not a number, including "", gives 0.
				return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0;
			}
		}

		public virtual bool AsBool
		{
			get
			{
				bool v;
				// "true" or "false" parses in any case; any other non-empty text counts as true,
				// so "0" is true and only "" is false.
				return bool.TryParse(Value, out v) ? v : !string.IsNullOrEmpty(Value);
			}
		}

		public virtual JSONArray AsArray { get { return this as JSONArray; } }

		public virtual JSONObject AsObject { get { return this as JSONObject; } }

		public virtual void Add(string aKey, JSONNode aItem) { }

		public virtual void Add(JSONNode aItem) { Add(null, aItem); }

		public override string ToString()
		{
			var sb = new StringBuilder();
			WriteToStringBuilder(sb);
			return sb.ToString();
		}

		internal abstract void WriteToStringBuilder(StringBuilder aSB);

		internal static void WriteString(StringBuilder aSB, string aText)
		{
			aSB.Append(JsonSerializer.Serialize(aText));
		}

		public static implicit operator JSONNode(string s) { return s == null ? null : new JSONString(s); }

		/// <summary>
		/// Gives Value: a string's text, a number's invariant round-trip text, "true" or "false"
		/// for a bool, and "" for null or missing nodes.
		/// </summary>
		public static implicit operator string(JSONNode d) { return ReferenceEquals(d, null) ? null : d.Value; }

		public static implicit operator JSONNode(double n) { return new JSONNumber(n); }

		public static implicit operator JSONNode(float n) { return new JSONNumber(n); }

		public static implicit operator JSONNode(int n) { return new JSONNumber(n); }

		public static implicit operator JSONNode(bool b) { return new JSONBool(b); }

		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(a, b))
				return true;
			// JSONNull, the missing-node placeholder and a null reference all count as null, so
			// node["absent"] == null is true even though an object comes back.
			bool aIsNull = a is JSONNull || ReferenceEquals(a, null) || a is JSONLazyCreator;
			bool bIsNull = b is JSONNull || ReferenceEquals(b, null) || b is JSONLazyCreator;
			if (aIsNull && bIsNull)
				return true;
			// Otherwise equality is by reference, so two nodes with the same content differ, and
			// comparing a node with a string is false.
			return !aIsNull && a.Equals(b);
		}

		public static bool operator !=(JSONNode a, object b) { return !(a == b); }

		public override bool Equals(object obj) { return ReferenceEquals(this, obj); }

		public override int GetHashCode() { return base.GetHashCode(); }

		internal static JSONNode FromElement(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var obj = new JSONObject();
					foreach (var p in e.EnumerateObject())
						obj.Add(p.Name, FromElement(p.Value));
					return obj;
				case JsonValueKind.Array:
					var arr = new JSONArray();
					foreach (var item in e.EnumerateArray())
						arr.Add(FromElement(item));
					return arr;
				case JsonValueKind.String:
					return new JSONString(e.GetString());
				case JsonValueKind.Number:
					// Every number is read as a double, so integers above 2^53 lose precision:
					// 9007199254740993 becomes 9007199254740992.
					return new JSONNumber(e.GetDouble());
				case JsonValueKind.True:
				case JsonValueKind.False:
					return new JSONBool(e.GetBoolean());
				default:
					return new JSONNull();
			}
		}
	}

	public class JSONArray : JSONNode, IEnumerable<JSONNode>
	{
		private List<JSONNode> m_List = new List<JSONNode>();

		public override JSONNodeType Tag { get { return JSONNodeType.Array; } }

		public override JSONNode this[int aIndex]
		{
			// A negative or too-large index gives a placeholder instead of throwing.
			get { return aIndex < 0 || aIndex >= m_List.Count ? new JSONLazyCreator() : m_List[aIndex]; }
		}

		public override int Count { get { return m_List.Count; } }

		public override void Add(string aKey, JSONNode aItem) { m_List.Add(aItem ?? new JSONNull()); }

		public IEnumerator<JSONNode> GetEnumerator() { return m_List.GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		internal override void WriteToStringBuilder(StringBuilder aSB)
		{
			aSB.Append('[');
			for (int i = 0; i < m_List.Count; i++)
			{
				if (i > 0)
					aSB.Append(',');
				m_List[i].WriteToStringBuilder(aSB);
			}
			aSB.Append(']');
		}
	}

	public class JSONObject : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
	{
		private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();

		public override JSONNodeType Tag { get { return JSONNodeType.Object; } }

		public override JSONNode this[string aKey]
		{
			get
			{
				JSONNode node;
				return m_Dict.TryGetValue(aKey, out node) ? node : new JSONLazyCreator();
			}
		}

		public override void Add(string aKey, JSONNode aItem)
		{
			// Assignment by key means a repeated key replaces the earlier value, so FromElement
			// keeps the last of duplicate keys in a document.
			m_Dict[aKey] = aItem ?? new JSONNull();
		}

		public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() { return m_Dict.GetEnumerator(); }

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		internal override void WriteToStringBuilder(StringBuilder aSB)
		{
			aSB.Append('{');
			bool first = true;
			foreach (var kv in m_Dict)
			{
				if (!first)
					aSB.Append(',');
				first = false;
				WriteString(aSB, kv.Key);
				aSB.Append(':');
				kv.Value.WriteToStringBuilder(aSB);
			}
			aSB.Append('}');
		}
	}

	public class JSONString : JSONNode
	{
		private string m_Data;

		public JSONString(string aData) { m_Data = aData; }

		public override JSONNodeType Tag { get { return JSONNodeType.String; } }

		public override string Value { get { return m_Data; } }

		internal override void WriteToStringBuilder(StringBuilder aSB) { WriteString(aSB, m_Data); }
	}

	public class JSONNumber : JSONNode
	{
		private double m_Data;

		public JSONNumber(double aData) { m_Data = aData; }

		public override JSONNodeType Tag { get { return JSONNodeType.Number; } }

		/// <summary>
		/// The "R" format keeps enough digits to read back the same double: 0.1 stays "0.1", and
		/// 1e21 prints "1E+21".
		/// </summary>
		public override string Value { get { return m_Data.ToString("R", CultureInfo.InvariantCulture); } }

		public override double AsDouble { get { return m_Data; } }

		internal override void WriteToStringBuilder(StringBuilder aSB) { aSB.Append(Value); }
	}

	public class JSONBool : JSONNode
	{
		private bool m_Data;

		public JSONBool(bool aData) { m_Data = aData; }

		public override JSONNodeType Tag { get { return JSONNodeType.Boolean; } }

		public override string Value { get { return m_Data ? "true" : "false"; } }

		public override bool AsBool { get { return m_Data; } }

		internal override void WriteToStringBuilder(StringBuilder aSB) { aSB.Append(Value); }
	}

	public class JSONNull : JSONNode
	{
		public override JSONNodeType Tag { get { return JSONNodeType.NullValue; } }

		internal override void WriteToStringBuilder(StringBuilder aSB) { aSB.Append("null"); }
	}

	/// <summary>
	/// What a missing key or index answers: it compares equal to null, yet still reads as 0, "" or an empty array.
	/// </summary>
	internal class JSONLazyCreator : JSONNode
	{
		public override JSONNodeType Tag { get { return JSONNodeType.None; } }

		/// <summary>
		/// A fresh empty array on every call, so foreach over a missing key runs zero times and
		/// nothing added to it is kept.
		/// </summary>
		public override JSONArray AsArray { get { return new JSONArray(); } }

		public override JSONObject AsObject { get { return new JSONObject(); } }

		internal override void WriteToStringBuilder(StringBuilder aSB) { aSB.Append("null"); }
	}

	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			// The document is disposed only after FromElement has copied the whole tree; invalid
			// JSON makes JsonDocument.Parse throw a JsonException.
			using (var doc = JsonDocument.Parse(aJSON))
			{
				return JSONNode.FromElement(doc.RootElement);
			}
		}
	}
}
