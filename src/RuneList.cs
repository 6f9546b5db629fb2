/*
 * Shows one rune in the inventory UI. A click goes to RuneManager, which then calls Select. Select
 * sets the highlight according to RuneManager's clear or mix mode, and Init binds a DataObtainRune
 * to the grade text, color, icon and mounted marker.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RuneList : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// This field hides Component.transform and is filled in Awake.
    /// </summary>
    public Transform transform;
    public Image selectImg;
    public Image iconImg;
    public Image slotImg;
    public GameObject used;
    public Text gradeText;

    public DataObtainRune data;

    public void OnPointerClick(PointerEventData eventData)
    {
        RuneManager.Instance.SelectRuneList(this);
    }

    private void Awake()
    {
        transform = GetComponent<Transform>();
    }

    /// <summary>
    /// In mix mode, at most three runes can be highlighted. Below three, a click toggles the
    /// highlight and adjusts the count; at three, only deselecting works. Clear mode toggles
    /// freely, and any other mode applies flag directly.
    /// </summary>
    public void Select(bool flag)
    {
        if(RuneManager.Instance.isClearMode || RuneManager.Instance.isMixMode)
        {
            if (RuneManager.Instance.isMixMode)
            {
                if(RuneManager.Instance.selectCountToMix < 3)
                {
                    if (selectImg.enabled == false)
                    {
                        RuneManager.Instance.selectCountToMix++;
                        selectImg.enabled = true;
                    }
                    else
                    {
                        RuneManager.Instance.selectCountToMix--;
                        selectImg.enabled = false;
                    }
                }
                else if(selectImg.enabled)
                {
                    RuneManager.Instance.selectCountToMix--;
                    selectImg.enabled = false;
                }
            }
            else
            {
                selectImg.enabled = !selectImg.enabled;
            }
        }
        else
        {
            selectImg.enabled = flag;
        }
    }

    public void ForceSelect(bool flag)
    {
        // Sets the highlight without touching the mix count.
        selectImg.enabled = flag;
    }

    public void UpdateUsed()
    {
        // A rune counts as mounted when moutingIndex is 0 or above.
        used.SetActive(data.moutingIndex >= 0);
    }

    public void Init(DataObtainRune data)
    {
        this.data = data;

        gradeText.text = data.GradeText();
        gradeText.color = data.GradeColor();

        iconImg.sprite = data.sprite;

        UpdateUsed();
    }
}
