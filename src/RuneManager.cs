/*
 * Keeps the rune table and the owned runes in static lists that other managers fill and read,
 * writes the owned runes as text, tracks the inventory selection and hands the runes mounted on
 * the current deck to RuneEffectManager.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The rune table and the player's runes, and the selection in the rune inventory.
/// </summary>
public class RuneManager : MonoBehaviour
{
    private static RuneManager instance;
    public static RuneManager Instance { get { return instance; } }

    public static List<DataRune> dataRuneList = new List<DataRune>();
    public static List<DataObtainRune> dataObtainRuneList = new List<DataObtainRune>();

    public bool isClearMode;
    public bool isMixMode;
    public int selectCountToMix;

    private RuneList selected;

    /// <summary>
    /// One line per owned rune.
    /// </summary>
    public static string SaveData
    {
        get
        {
            StringBuilder strBuilder = new StringBuilder();
            foreach (DataObtainRune rune in dataObtainRuneList)
            {
                strBuilder.Append(rune.ToString());
                strBuilder.Append('\n');
            }
            return strBuilder.ToString();
        }
    }

    void Awake()
    {
        if (instance == null)
            instance = this;
    }

    public void SelectRuneList(RuneList item)
    {
        item.Select(true);
        // In clear and mix mode several items stay selected together, so no earlier item is
        // unselected and the single selection is left as it was.
        if (isClearMode || isMixMode)
            return;
        if (selected != null && selected != item)
            selected.Select(false);
        selected = item;
    }

    public void UpdateDeck()
    {
        // Only runes whose deckIndex equals DeckManager.deckIndex are passed on; with none, an
        // empty list goes.
        RuneEffectManager.Instance.SettingMountingData(dataObtainRuneList.FindAll(r => r.deckIndex == DeckManager.deckIndex));
    }
}
