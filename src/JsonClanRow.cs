using System;

/// <summary>
/// One clan as the server lists it.
/// </summary>
[Serializable]
public class JsonClanRow
{
	public int clan_id;
	public string name;
	public string message;
	public int min_level;
	public int member_count;
	public int max_member;
	public int mark;
	public long raid_damage;
}
