/*
 * Grants the reward of an opened box, then shows it. Open picks a mask, pet or rune by the box's
 * reward type, keeps its text and sprite in two fields and sends the opening to the server.
 * OpenCallback puts those kept values on the result canvas, so it only shows something new after
 * an Open.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens reward boxes: grants the mask, pet or rune, saves through the server, then shows it.
/// </summary>
public class ObtainMaskManager : MonoBehaviour
{
    private static ObtainMaskManager instance;
    public static ObtainMaskManager Instance { get { return instance; } }

    public Canvas resultCanvas;
    public Text resultText;
    public Image resultIcon;

    private string obtainedText;
    private Sprite obtainedSprite;

    void Awake()
    {
        if (instance == null)
            instance = this;
    }

    public void Open(DataObtainBox box, bool byAds)
    {
        // A box opened through a finished ad gets its wait set to zero seconds; a box whose order
        // is -1 is left untouched.
        if (byAds && box.order != -1)
        {
            DataObtainBox.SetBoxRemainSecond(box.order, 0);
        }

        switch (box.Data.rewardType)
        {
            case DataBox.RewardType.MASK:
                DataObtainMask mask = DataObtainMask.Add(box.GetRandomGrade(), box.ChallengeLevel);
                obtainedText = mask.Data.name + " " + DataBox.GradeText(mask.grade);
                obtainedSprite = mask.Data.sprite;
                break;
            case DataBox.RewardType.PET:
                DataObtainPet pet = DataObtainPet.Add();
                obtainedText = "Pet " + pet.Index + " +" + pet.Value + "%";
                obtainedSprite = box.Data.sprite;
                break;
            case DataBox.RewardType.RUNE:
                // Random.Range with ints excludes its upper bound, so every rune of the table is a
                // possible pick.
                DataObtainRune rune = new DataObtainRune(RuneManager.dataRuneList[Random.Range(0, RuneManager.dataRuneList.Count)], box.GetRandomGrade());
                RuneManager.dataObtainRuneList.Add(rune);
                obtainedText = rune.runeData.id + " " + rune.GradeText();
                obtainedSprite = rune.sprite;
                break;
        }

        NetworkingManager.Instance.BoxOpen(box);
    }

    public void OpenCallback()
    {
        resultText.text = obtainedText;
        resultIcon.sprite = obtainedSprite;
        resultCanvas.enabled = true;
    }
}
