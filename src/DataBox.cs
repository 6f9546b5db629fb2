/*
 * Static table of box types loaded from tab-separated text, plus per-level coin and exp tables and
 * grade labels. Load must run first, since it also loads the sprites each row needs, and
 * LoadCoinAndExpArray must run before rewardCoin or rewardExp. Instances are read-only rows
 * fetched by list position through GetAt. Helpers turn levels and grades into prices, reward
 * amounts and display text.
 */
using System.Text;
using System.Collections.Generic;
using System;
using UnityEngine;
public class DataBox
{
	public enum RewardType { MASK, PET, RUNE, NONE }

	public readonly RewardType rewardType;

	public readonly int index;

	public readonly string name;

	// 시간 비용
	public readonly int needTime;
	public readonly int rewardCash;
	// 토큰 보상
	public readonly int rewardToken;

	public readonly Sprite sprite;

	/// <summary>
	/// Multiplier applied to the per-level coin and exp rewards.
	/// </summary>
	public readonly int mul;

	// 나올 확률
	public readonly float rate;

	// 등급 범위
	public readonly int minRewardGrade;
	public readonly int maxRewardGrade;

	// 판매가 범위
	public readonly int minPriceCash;
	public readonly int maxPriceCash;

	// 등급이 나올 비율
	public readonly float[] gradeRate;

	/// <summary>
	/// Grades 0 to 4 index both arrays, so labels and colors run from B in gray up to Z in red.
	/// </summary>
	private static readonly string[] _gradeText = { "B", "A", "S", "S+", "Z" };
	private static readonly Color[] _gradeColor = { Color.gray, Color.yellow, Color.green, Color.magenta, Color.red };

	private static long[] _exp;
	private static long[] _coin;

	private static Sprite[] _sprites;

	private static List<DataBox> _list;

	private DataBox(string row)
	{
		// Column layout: 0 index, 1 name, 2 reward type written as a RewardType name, 3 rate, 4
		// cash, 5 token, 6 multiplier, 7 time, 8 and 9 price range, 10 and 11 grade range, then
		// one rate per grade from column 12 on.
		string[] cols = row.Split('\t');
		index = int.Parse(cols[0]);
		name = cols[1];
		rewardType = (RewardType)Enum.Parse(typeof(RewardType), cols[2]);
		rate = float.Parse(cols[3]);
		rewardCash = int.Parse(cols[4]);
		rewardToken = int.Parse(cols[5]);
		mul = int.Parse(cols[6]);
		needTime = int.Parse(cols[7]);
		minPriceCash = int.Parse(cols[8]);
		maxPriceCash = int.Parse(cols[9]);
		minRewardGrade = int.Parse(cols[10]);
		maxRewardGrade = int.Parse(cols[11]);
		// E.g. grades 1 to 3 need three rates, read from columns 12, 13 and 14.
		gradeRate = new float[maxRewardGrade - minRewardGrade + 1];
		for (int i = 0; i < gradeRate.Length; i++)
			gradeRate[i] = float.Parse(cols[i + 12]);
		// The sprite is chosen by the row's index column, while GetAt uses the row's position in
		// the list.
		sprite = _sprites[index];
	}

	public static DataBox GetAt(int index)
	{
		return _list[index];
	}

	public static int Count
	{
		get { return _list.Count; }
	}

	public int price
	{
		get
		{
			// Interpolates between the two prices using BestLevel as a percent: with min 100, max
			// 300 and level 50, the price is 100 + 200 * 0.5 = 200.
			return (int)(minPriceCash + (maxPriceCash - minPriceCash) * DataChallenge.BestLevel * 0.01f);
		}
	}


	public string gradeRangeStr
	{
		get
		{
			// A single grade shows one label. Otherwise the text is a range, such as "B ~ S" for
			// grades 0 to 2.
			if (minRewardGrade == maxRewardGrade)
				return GradeText(minRewardGrade);
			return GradeText(minRewardGrade) + " ~ " + GradeText(maxRewardGrade);
		}
	}
	public string hasAddValueStr
	{
		get
		{
			return minRewardGrade.ToString();
		}
	}

	public long rewardCoin(int challengeLevel)
	{
		// challengeLevel indexes the table directly, so it must be below the count loaded in
		// LoadCoinAndExpArray.
		return _coin[challengeLevel] * mul;
	}

	public long rewardExp(int challengeLevel)
	{
		return _exp[challengeLevel] * mul;
	}

	public static string GradeText(int grade)
	{
		return _gradeText[grade];
	}

	public static Color GradeColor(int grade)
	{
		return _gradeColor[grade];
	}

	/// <summary>
	/// Returns stat ranges for the level as text blocks in slots 0 and 1. Slot 0 holds damage, crit
	/// damage and crit rate. Slot 1 holds move speed, coin rate and exp rate. Ideographic spaces
	/// and tabs pad the labels so the values line up.
	/// </summary>
	public static string[] newInfoByLevel(int level)
	{

		string[] retStr = new string[4];


		StringBuilder strBuilder = new StringBuilder(150);
		strBuilder.Append(LocalizeManager.instance.GetString(26));
		strBuilder.Append("\u3000\u3000\u3000\u3000\u3000\t" + "x" + DataMask.MinDamageByChallengeLevel(level).ToString("N2") +
							" ~ " + "x" + DataMask.MaxDamageByChallengeLevel(level).ToString("N2"));
		strBuilder.AppendLine();
		strBuilder.Append(LocalizeManager.instance.GetString(29));
		strBuilder.Append("\u3000\t" + "x" + (DataMask.MinCriDamageChallengeLevel(level)).ToString("N2") +
							" ~ " + "x" + DataMask.MaxCriDamageByChallengeLevel(level).ToString("N2"));
		strBuilder.AppendLine();
		strBuilder.Append(LocalizeManager.instance.GetString(28));
		strBuilder.Append("\u3000\u3000\t" + "+" + DataMask.MinCriRateChallengeLevel(level).ToString("P1") +
							" ~ " + "+" + DataMask.MaxCriRateByChallengeLevel(level).ToString("P1"));
		retStr[0] = strBuilder.ToString();


		strBuilder = new StringBuilder(150);
		strBuilder.Append(LocalizeManager.instance.GetString(43));
		strBuilder.Append("\u3000\u3000\t" + "x" + DataMask.MinMoveSpeedChallengeLevel(level).ToString("N2") +
							" ~ " + "x" + DataMask.MaxMoveSpeedByChallengeLevel(level).ToString("N2"));
		strBuilder.AppendLine();
		strBuilder.Append(LocalizeManager.instance.GetString(30));
		strBuilder.Append("\u3000\u3000\t" + "x" + DataMask.MinCoinRateChallengeLevel(level).ToString("N2") +
							" ~ " + "x" + DataMask.MaxCoinRateByChallengeLevel(level).ToString("N2"));
		strBuilder.AppendLine();
		strBuilder.Append(String.Format("{0:8}", LocalizeManager.instance.GetString(42)));
		strBuilder.Append("\u3000\t" + "x" + DataMask.MinExpRateChallengeLevel(level).ToString("N2") +
							" ~ " + "x" + DataMask.MaxExpRateByChallengeLevel(level).ToString("N2"));
		retStr[1] = strBuilder.ToString();




		return retStr;
	}

	public static void LoadCoinAndExpArray(string text)
	{
		// The first row gives the level count. Each following row holds exp then coin, separated
		// by a tab, so row i fills level i - 1.
		string[] rows = text.Split('\n');
		string[] cols;
		int maxLevel = int.Parse(rows[0]);
		_exp = new long[maxLevel];
		_coin = new long[maxLevel];
		for (int i = 1; i <= maxLevel; i++)
		{
			cols = rows[i].Split('\t');
			_exp[i - 1] = long.Parse(cols[0]);
			_coin[i - 1] = long.Parse(cols[1]);
		}
	}

	public static void Load(string text)
	{
		string[] rows = text.Split('\n');

		_list = new List<DataBox>();
		// Sprites load before the rows because each row's constructor indexes into them.
		_sprites = Resources.LoadAll<Sprite>("Sprite/box_pack");

		for (int i = 0; i < rows.Length; i++)
		{
			// Rows shorter than two characters, such as a trailing blank line or a lone carriage
			// return, are skipped.
			if (rows[i].Length < 2)
				continue;
			_list.Add(new DataBox(rows[i]));
		}
	}
}
