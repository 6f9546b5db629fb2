using System;

/// <summary>
/// A player as the server shows it (user/get.php and clan member rows).
/// </summary>
[Serializable]
public class JsonMember
{
	public int resultCode;
	public int mb_no;
	public string nickname;
	public int level;
	public int story_rank;
	public int challenge_rank;
	public string clan_name;
}
