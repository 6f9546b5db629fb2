/*
 * Provides a persistent singleton that holds the runes mounted in five slots. It answers a slot's
 * rune id and effect multiplier and computes the coolEff cooldown multiplier. Lookups reflect
 * current equipment only after SettingMountingData has run, and that call also recomputes coolEff.
 */
using System.Collections.Generic;
using UnityEngine;

public class RuneEffectManager : MonoBehaviour
{
    static RuneEffectManager instance;

    public static RuneEffectManager Instance { get { return instance; } }

    DataObtainRune[] mountingArr = new DataObtainRune[5];

    public float coolEff = 1f;

    private void Awake()
    {
        if (instance)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void SettingMountingData(List<DataObtainRune> dataObtainRuneList)
    {
        // The array is rebuilt so that unmounted slots become null. moutingIndex -1 means not
        // mounted, and any other value must lie in 0 to 4.
        mountingArr = new DataObtainRune[5];

        for (int i = 0; i < dataObtainRuneList.Count; i++)
        {
            if (dataObtainRuneList[i].moutingIndex != -1)
            {
                mountingArr[dataObtainRuneList[i].moutingIndex] = dataObtainRuneList[i];
            }
        }

        SettingCoolEff();

    }

    public void SettingCoolEff()
    {
        float sumCool = 0f;
        // Empty skill slots count as 20, so the 15 threshold is reachable only with all five
        // skills equipped. For example, five skills at 2.5 each sum to 12.5 and get the slot-1
        // rune bonus.
        for(int i = 0; i < 5; i++)
        {
            if (DataSkill.UsedSkillAt(i) != null)
            {
                sumCool += DataSkill.UsedSkillAt(i).CurrentCooldown;
            }
            else
            {
                sumCool += 20f;
            }
        }
        coolEff = 1f;
        if (sumCool < 15f)
        {
            coolEff *= RuneEffectManager.Instance.GetRuneEff(1, "전투태세1");
        }
        // The slot-3 bonus multiplies on top of the first one only when slots 1, 2 and 3 hold
        // exactly these three rune ids.
        if (RuneEffectManager.Instance.GetRuneName(1).Equals("전투태세1")
         && RuneEffectManager.Instance.GetRuneName(2).Equals("전투태세2")
         && RuneEffectManager.Instance.GetRuneName(3).Equals("완성된전투태세")
            )
        {
            coolEff *= RuneEffectManager.Instance.GetRuneEff(3, "완성된전투태세");
        }
    }

    /// <summary>
    /// Returns 1 plus realValue when the slot holds the rune with that id, and 1 otherwise, so
    /// callers can always multiply by the result.
    /// </summary>
    public float GetRuneEff(int type, string skillId)
    {
        if (mountingArr[type] != null)
        {
            if (skillId.Equals(mountingArr[type].runeData.id))
            {
                return 1f + mountingArr[type].realValue;
            }
            else
            {
                return 1f;
            }
        }
        return 1f;
    }

    public string GetRuneName(int type)
    {
        if (mountingArr[type] == null)
        {
            return string.Empty;
        }
        else
        {
            return mountingArr[type].runeData.id;
        }
    }
}
