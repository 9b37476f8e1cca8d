// Stand-in for SimpleJSON: a JSON value read by System.Text.Json; a missing key or index reads as an empty node.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
	public class JSONNode
	{
		static readonly JsonDocumentOptions options = new JsonDocumentOptions
		{
			AllowTrailingCommas = true,
			CommentHandling = JsonCommentHandling.Skip,
		};

		// An empty node (nothing there) has no value.
		readonly bool mHasValue;
		readonly JsonElement mValue;

		JSONNode()
		{
		}

		JSONNode(JsonElement value)
		{
			mValue = value;
			mHasValue = true;
		}

		/// <summary>
		/// Reads the JSON text. Text that is not JSON throws, as a bad save file should.
		/// </summary>
		public static JSONNode Parse(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json, options))
			{
				return new JSONNode(doc.RootElement.Clone());
			}
		}

		/// <summary>
		/// The member of an object by name; an empty node if there is none.
		/// </summary>
		public JSONNode this[string key]
		{
			get
			{
				JsonElement child;
				if (mHasValue && mValue.ValueKind == JsonValueKind.Object && key != null && mValue.TryGetProperty(key, out child))
					return new JSONNode(child);
				return new JSONNode();
			}
		}

		/// <summary>
		/// The entry of an array by position; an empty node past either end.
		/// </summary>
		public JSONNode this[int index]
		{
			get
			{
				if (mHasValue && mValue.ValueKind == JsonValueKind.Array && index >= 0 && index < mValue.GetArrayLength())
					return new JSONNode(mValue[index]);
				return new JSONNode();
			}
		}

		// The value as a number (a number, or a string holding one); 0 otherwise or when not there.
		double ReadNumber()
		{
			if (!mHasValue) return 0.0;
			double d;
			if (mValue.ValueKind == JsonValueKind.Number && mValue.TryGetDouble(out d)) return d;
			if (mValue.ValueKind == JsonValueKind.String &&
				double.TryParse(mValue.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
			return 0.0;
		}

		public int AsInt
		{
			get
			{
				if (mHasValue && mValue.ValueKind == JsonValueKind.Number)
				{
					int i;
					if (mValue.TryGetInt32(out i)) return i;
				}
				return (int)ReadNumber();
			}
		}

		public float AsFloat
		{
			get { return (float)ReadNumber(); }
		}

		/// <summary>
		/// The node as JSON text; an empty node gives an empty string.
		/// </summary>
		public override string ToString()
		{
			return mHasValue ? mValue.GetRawText() : "";
		}
	}
}
