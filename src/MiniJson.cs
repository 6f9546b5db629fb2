using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// Reads a JSON object into a dictionary: numbers keep their JSON text, strings their plain value.
/// </summary>
public class MiniJson
{
	public static object Deserialize(string json)
	{
		if (string.IsNullOrEmpty(json)) { return null; }
		var dic = new Dictionary<string, object>();
		using (JsonDocument doc = JsonDocument.Parse(json))
		{
			foreach (JsonProperty p in doc.RootElement.EnumerateObject())
			{
				switch (p.Value.ValueKind)
				{
					case JsonValueKind.String: dic[p.Name] = p.Value.GetString(); break;
					case JsonValueKind.Number: dic[p.Name] = p.Value.GetRawText(); break;
					default: dic[p.Name] = p.Value.Clone(); break;
				}
			}
		}
		return dic;
	}
}
