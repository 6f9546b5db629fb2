using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A skill slot button with its cooldown fill and highlight.
/// </summary>
public class SkillIcon : MonoBehaviour
{
    public static SkillIcon selectedSkillIcon;

    public Image iconImage;
    public Image coolDownImage;
    public GameObject onObj;

    private DataSkill skill;
    public int slot;

    public void Init(DataSkill skill, int slot)
    {
        this.skill = skill;
        this.slot = slot;
        iconImage.sprite = skill.sprite;
    }

    public void StartCoolDown()
    {
        StartCoroutine(IeCoolDown());
    }

    /// <summary>
    /// The fill runs from 1 to 0 over the skill's cooldown scaled by the rune cooldown factor.
    /// </summary>
    IEnumerator IeCoolDown()
    {
        float total = skill.CurrentCooldown * RuneEffectManager.Instance.coolEff;
        float left = total;
        while (left > 0)
        {
            coolDownImage.fillAmount = left / total;
            yield return null;
            left -= Time.deltaTime;
        }
        coolDownImage.fillAmount = 0;
    }

    public void OnOff(bool on)
    {
        onObj.SetActive(on);
    }
}
