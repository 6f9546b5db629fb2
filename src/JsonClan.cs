using System;
using System.Collections.Generic;

/// <summary>
/// Answer of clan/get.php: the player's clan, its members and the chat lines after prev_chat_id.
/// </summary>
[Serializable]
public class JsonClan
{
	public int resultCode;
	public string error;
	public JsonClanRow clan;
	public List<JsonMember> members = new List<JsonMember>();
	public List<JsonClanChat> chats = new List<JsonClanChat>();
	public int clan_position;
	public float coin_plus;
	public float exp_plus;
}
