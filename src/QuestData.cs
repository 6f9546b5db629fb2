/*
 * Holds one quest row parsed from a split text line. The row carries a type, a difficulty level, a
 * target value, four rewards, a detail type and string, and a detail text for each of five
 * languages keyed by SystemLanguage.
 */
using UnityEngine;
using System.Collections.Generic;

//컨텐츠 종류 (ex: 도전, 동 마스터, 놀거리), 컨텐츠 난이도, 필요 수치, 보상
public class QuestData
{
    public int questType;

    /// <summary>
    /// 퀘스트의 난이도
    /// </summary>
    public int questLevel;
    public long needNum;
    public long rewardCoin;
    public int rewardDia;
    public int rewardMaskToken;
    public long rewardExp;

    public int detailType;
    public string detailNeedStr;
    public Dictionary<SystemLanguage, string> localizedQuestDetailDic;

    /// <summary>
    /// Reads fixed column positions and expects at least 14 fields. Columns 0 to 6 are numbers, 7
    /// to 11 are the Korean, English, Japanese, Traditional and Simplified Chinese details, and 12
    /// and 13 are the detail type and string. A short array or a non-numeric field throws.
    /// </summary>
    public QuestData(string[] words)
    {
        questType = int.Parse(words[0]);
        questLevel = int.Parse(words[1]);
        needNum = long.Parse(words[2]);
        rewardCoin = long.Parse(words[3]);
        rewardDia = int.Parse(words[4]);
        rewardMaskToken = int.Parse(words[5]);
        rewardExp = long.Parse(words[6]);
        detailType = int.Parse(words[12]);
        detailNeedStr = words[13];
        localizedQuestDetailDic = new Dictionary<SystemLanguage, string>();
        localizedQuestDetailDic.Add(SystemLanguage.Korean, words[7]);
        localizedQuestDetailDic.Add(SystemLanguage.English, words[8]);
        localizedQuestDetailDic.Add(SystemLanguage.Japanese, words[9]);
        localizedQuestDetailDic.Add(SystemLanguage.ChineseTraditional, words[10]);
        localizedQuestDetailDic.Add(SystemLanguage.ChineseSimplified, words[11]);
    }

    public override string ToString()
    {
        // Reads the detail in LocalizeManager's current language, so the dictionary lookup throws
        // if that language is not one of the five loaded.
        return string.Format(
            "questIndex : {0} / questKeyStr : {1} / needNum : {2} / rewardCoin : {3} / rewardDia : {4} / rewardMaskToke : {5} / rewardExp : {6} / questDetail : {7} /",
            questType,      //0
            questLevel,     //1
            needNum,        //2
            rewardCoin,     //3
            rewardDia,      //4
            rewardMaskToken,//5
            rewardExp,      //6
            localizedQuestDetailDic[LocalizeManager.instance.currentLanguage]    //7
        );
    }
}
