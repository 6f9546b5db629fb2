using System;
using System.Collections.Generic;

/// <summary>
/// Answer of clan/join.list.php and rank/clan.php.
/// </summary>
[Serializable]
public class JsonClanList
{
	public int resultCode;
	public string error;
	public List<JsonClanRow> clans = new List<JsonClanRow>();
}
