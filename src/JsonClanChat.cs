using System;

/// <summary>
/// One clan chat line.
/// </summary>
[Serializable]
public class JsonClanChat
{
	public int chat_id;
	public string nickname;
	public string message;
	public float damage;
}
