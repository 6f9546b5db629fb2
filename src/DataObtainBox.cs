/*
 * Models the player's five box slots plus boxes that open immediately. A slot box stores its slot
 * number in order and a deadline in boxDeadlines, measured against
 * TimeCheckManager.realtimeSinceStartup. An order of -1 marks a box outside the slots, created by
 * AddByFree or AddByCash, which opens at once. LoadMember fills the slots from saved text and must
 * run before anything reads them. Add rolls a new box into the first empty slot and starts its
 * timer, while SaveData and ToString write the format LoadMember reads back. State, remaining time
 * and skip cost are recomputed from the deadline on every read.
 */
using System.Text;
using UnityEngine;
public class DataObtainBox
{
    public int order = -1;
    public int index = -1;
    public int ChallengeLevel = -1;
    /// <summary>
    /// Only the parameterless constructor leaves this true; the other constructor sets it from its
    /// argument.
    /// </summary>
    public readonly bool IsFree = true;

    private static DataObtainBox[] _array = new DataObtainBox[5];
    private static int[] boxDeadlines = { -1, -1, -1, -1, -1 };

    private DataObtainBox(int order, int boxId, int level, bool isFree = false)
    {
        this.order = order;
        index = boxId;
        ChallengeLevel = level;
        IsFree = isFree;
    }
    private DataObtainBox()
    {
        // order is still -1 at this point, so Remove only resets the fields, producing an empty
        // slot.
        Remove();
    }

    public static void SetBoxRemainSecond(int order, int seconds)
    {
        // Stored as an absolute deadline, e.g. 3600 seconds with the clock at 1000 gives 4600.
        boxDeadlines[order] = seconds + TimeCheckManager.realtimeSinceStartup;
    }

    public DataBox Data
    {
        get
        {
            if (isEmpty)
                return null;
            return DataBox.GetAt(index);
        }
    }

    public bool isImmediatelyOpen
    {
        get
        {
            return order == -1;
        }
    }

    public bool isEmpty
    {
        get
        {
            return index == -1;
        }
    }

    public int needTime
    {
        get
        {
            // Immediate boxes need no wait; slot boxes use the needTime of their box type.
            if (isImmediatelyOpen) return 0;
            return this.Data.needTime;
        }
    }
    public int RemainTime
    {
        get
        {
            if (isImmediatelyOpen)
                return 0;
            // This goes negative once the deadline passes. A slot whose deadline is still -1 also
            // reads as negative.
            return boxDeadlines[order] - TimeCheckManager.realtimeSinceStartup;
        }
    }
    public static int isCanAddIndex
    {
        get
        {
            // Returns the first empty slot, or -1 when all five hold boxes. Every slot must be
            // non-null, so LoadMember has to have filled all five.
            int result = -1;
            for (int i = 0; i < 5; i++)
            {
                if (GetAt(i).isEmpty)
                {
                    result = i;
                    break;
                }
            }
            return result;
        }
    }
    public static string InfoByLevel(int boxId, int level)
    {
        DataBox data = DataBox.GetAt(boxId);
        
        // Builds a rich-text block: the level and two headers, then the stat ranges in gray, then
        // a red line that formats the box's grade range into localized string 41.
        StringBuilder strBuilder = new StringBuilder();

        strBuilder.Append("[ " + LocalizeManager.instance.GetString(37)+ " Lv.");
        strBuilder.Append(level);
        strBuilder.Append(" ], [ " + LocalizeManager.instance.GetString(38) + " ], [ " + LocalizeManager.instance.GetString(39) + " ]");
        strBuilder.AppendLine();


        strBuilder.Append("<color=#777>");
        strBuilder.Append("+");
        strBuilder.AppendLine();
        strBuilder.Append("{ [" + LocalizeManager.instance.GetString(26) + " x");
        strBuilder.Append(DataMask.MinDamageByChallengeLevel(level).ToString("N2"));
        strBuilder.Append(" ~ ");
        strBuilder.Append(DataMask.MaxDamageByChallengeLevel(level).ToString("N2"));
        strBuilder.Append("], ");

        strBuilder.Append("[" + LocalizeManager.instance.GetString(29) + " x");
        strBuilder.Append(DataMask.MinCriDamageChallengeLevel(level).ToString("N2"));
        strBuilder.Append(" ~ ");
        strBuilder.Append(DataMask.MaxCriDamageByChallengeLevel(level).ToString("N2"));
        strBuilder.Append("], ");
        strBuilder.AppendLine();
        strBuilder.Append("[" + LocalizeManager.instance.GetString(28) + " ");
        strBuilder.Append(DataMask.MinCriRateChallengeLevel(level).ToString("P1"));
        strBuilder.Append(" ~ ");
        strBuilder.Append(DataMask.MaxCriRateByChallengeLevel(level).ToString("P1"));
        strBuilder.Append("], ");
        strBuilder.Append("[" + LocalizeManager.instance.GetString(30) + " x");
        strBuilder.Append(DataMask.MinCoinRateChallengeLevel(level).ToString("N2"));
        strBuilder.Append(" ~ ");
        strBuilder.Append(DataMask.MaxCoinRateByChallengeLevel(level).ToString("N2"));
        strBuilder.Append("], ");
        strBuilder.AppendLine();
        strBuilder.Append("[" + LocalizeManager.instance.GetString(42) + " x");
        strBuilder.Append(DataMask.MinExpRateChallengeLevel(level).ToString("N2"));
        strBuilder.Append(" ~ ");
        strBuilder.Append(DataMask.MaxExpRateByChallengeLevel(level).ToString("N2"));
        strBuilder.Append("], ");
        strBuilder.Append("[" + LocalizeManager.instance.GetString(43) + " x");
        strBuilder.Append(DataMask.MinMoveSpeedChallengeLevel(level).ToString("N2"));
        strBuilder.Append(" ~ ");
        strBuilder.Append(DataMask.MaxMoveSpeedByChallengeLevel(level).ToString("N2"));
        strBuilder.Append("] }");
        strBuilder.AppendLine();
        strBuilder.Append("</color>");
        strBuilder.Append("<color=#da3610> " + LocalizeManager.instance.GetString(40) );
        strBuilder.Append(string.Format(LocalizeManager.instance.GetString(41), data.gradeRangeStr) + "</color>" );
        return strBuilder.ToString();
    }

    public void Remove()
    {
		// Only slot boxes have a deadline to clear.
		if (order != -1)
		{
			boxDeadlines[order] = -1;

		}
        order = -1;
        index = -1;
        ChallengeLevel = -1;
    }

    /// <summary>
    /// Refreshes the slot's UI first, then reports to the networking manager that this slot has
    /// started opening.
    /// </summary>
    public void OpenStart(ObtainBox box)
    {
        box.UpdateState();
        NetworkingManager.Instance.BoxStart(order);
    }

    public BoxState State
    {
        get
        {
            // A running deadline means OPENING. An expired or unset deadline means OPENED.
            if (this.index == -1)
                return BoxState.EMPTY;
            if (RemainTime > 0)
                return BoxState.OPENING;
            return BoxState.OPENED;
        }
    }

    /// <summary>
    /// Writes one "index,level" line per box, the row format that LoadMember parses.
    /// </summary>
    public override string ToString()
    {
        StringBuilder strBuilder = new StringBuilder();
        strBuilder.Append(index);
        strBuilder.Append(",");
        strBuilder.Append(ChallengeLevel);
        strBuilder.AppendLine();
        return strBuilder.ToString();
    }

    public static DataObtainBox AddByFree(int boxId, int challengeLevel = -1)
    {
        if (challengeLevel == -1)
            return new DataObtainBox(-1, boxId, DataChallenge.BestLevel, true);
        return new DataObtainBox(-1, boxId, challengeLevel, true);
    }

    public static DataObtainBox AddByCash(int boxId)
    {
        return new DataObtainBox(-1, boxId, DataChallenge.BestLevel, false);
    }

    public static DataObtainBox Add(int challengeLevel)
    {
        int next = isCanAddIndex;
        int boxId = 0;
        if (next == -1)
        {
            return null;
        }
       
        // Box rates act as cumulative thresholds scanned from the last box down: the first rate at
        // or above the roll wins, and box 0 is the fallback. E.g. with rates 1.0, 0.3 and 0.05, a
        // roll of 0.2 skips box 2 and picks box 1, while a roll of 0.02 picks box 2.
        float rand = Random.Range(0f, 1f);
        for (int i = DataBox.Count - 1; i >= 0; i--)
        {
            if (rand <= DataBox.GetAt(i).rate)
            {
                boxId = i;
                break;
            }
        }
        _array[next] = new DataObtainBox(next, boxId, challengeLevel, false);
        // The timer starts at creation and lasts the box type's needTime.
        SetBoxRemainSecond(next, _array[next].needTime);
        return _array[next];
    }

    public int GetRandomGrade()
    {
        // Uses the same descending threshold scan over the grade rates. Returns minRewardGrade
        // plus the winning position, or -1 when the roll is above every rate.
        float rand = Random.Range(0f, 1f);
        for (int i = this.Data.gradeRate.Length - 1; i >= 0; i--)
        {
            if (rand <= this.Data.gradeRate[i])
                return this.Data.minRewardGrade + i;
        }
        return -1;
    }

    public static DataObtainBox GetAt(int order)
    {
        return _array[order];
    }

    public static string SaveData
    {
        get
        {
            StringBuilder strBuilder = new StringBuilder();
            for (int i = 0; i < 5; i++)
            {
                // Any slot that was never loaded makes the whole save empty, which LoadMember
                // turns back into five empty slots.
                if (GetAt(i) == null)
                    return string.Empty;
                strBuilder.Append(GetAt(i).ToString());
            }
            return strBuilder.ToString();
        }
    }

    public int PriceForCash
    {
        get
        {
            // Only paid immediate boxes cost cash. The price is interpolated using BuyBoxLevel as
            // a percent.
            if (isImmediatelyOpen && !IsFree)
                return (int)(Data.minPriceCash + (Data.maxPriceCash - Data.minPriceCash) * DataChallenge.BuyBoxLevel * 0.01f);
            return 0;
        }
    }
    public int RewardToken
    {
        get
        {
            return this.Data.rewardToken;
        }
    }
    public int RewardCash
    {
        get
        {
            return this.Data.rewardCash;
        }
    }
    public long RewardCoin
    {
        get
        {
            return Data.rewardCoin(ChallengeLevel);
        }
    }
    public long RewardExp
    {
        get
        {
            return Data.rewardExp(ChallengeLevel);
        }
    }
    public int OpenNeedCash
    {
        get
        {
            if (isImmediatelyOpen)
                return 0;
            // Costs one cash per started ten minutes: 1201 seconds gives (1201 + 599) / 600 = 3.
            // Max keeps expired timers at 0.
            return Mathf.Max(0, (this.RemainTime + 599) / 600);
        }
    }
    
    public static void LoadMember(string text)
    {
		
		// Empty text means there is no save, so all five slots become empty boxes.
		if (text.Equals(string.Empty))
		{
			for (int i = 0; i < 5; i++)
			{
				_array[i] = new DataObtainBox();
			}
		}
		else {
			string[] rows = text.Split('\n');
			{
				string[] cols;
				for (int i = 0; i < rows.Length; i++)
				{
					// Blank rows, like the one after the last newline, are skipped, and row i
					// fills slot i. The slot's deadline is left as it was.
					if (!rows[i].Equals(string.Empty))
					{
						cols = rows[i].Split(',');
						_array[i] = new DataObtainBox(i, int.Parse(cols[0]), int.Parse(cols[1]));

					}
				}
			}
		}
    }
}
