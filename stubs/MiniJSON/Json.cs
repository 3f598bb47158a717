// Stand-in for MiniJSON (the small JSON reader used with Unity), which is not here: it hands the
// text to System.Text.Json and gives back MiniJSON's shapes: Dictionary<string, object> for
// objects, List<object> for arrays, string, long, double, bool and null.
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		/// <summary>
		/// Null when the text is not JSON.
		/// </summary>
		public static object Deserialize(string json)
		{
			if (json == null) { return null; }
			try
			{
				using (JsonDocument tDocument = JsonDocument.Parse(json)) { return Convert(tDocument.RootElement); }
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object Convert(JsonElement anElement)
		{
			switch (anElement.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> tObject = new Dictionary<string, object>();
					foreach (JsonProperty tProperty in anElement.EnumerateObject()) { tObject[tProperty.Name] = Convert(tProperty.Value); }
					return tObject;
				case JsonValueKind.Array:
					List<object> tArray = new List<object>();
					foreach (JsonElement tItem in anElement.EnumerateArray()) { tArray.Add(Convert(tItem)); }
					return tArray;
				case JsonValueKind.String:
					return anElement.GetString();
				case JsonValueKind.Number:
					long tWhole;
					if (anElement.TryGetInt64(out tWhole)) { return tWhole; }
					return anElement.GetDouble();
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
