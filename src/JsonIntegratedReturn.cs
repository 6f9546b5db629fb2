using System;

/// <summary>
/// Common server answer; every number but resultCode starts at -1 so an absent key is left alone.
/// </summary>
[Serializable]
public class JsonIntegratedReturn
{
	public int resultCode;
	public string error;
	public long REMAIN_COIN = -1;
	public int REMAIN_CASH = -1;
	public long REMAIN_EXP = -1;
	public int REMAIN_MASKTOKEN = -1;
	public int story_rank = -1;
	public int challenge_rank = -1;
	public int max_deck_index = -1;
}
