/*
 * UpdateGrid gives each slot image the sprite of the skill in use at that index, or no sprite for
 * an empty slot; the number of images sets how many slots are read.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Menu grid of the current deck's five skill slots.
/// </summary>
public class SkillManager : MonoBehaviour
{
    private static SkillManager instance;
    public static SkillManager Instance { get { return instance; } }

    public Image[] slotImages;

    void Awake()
    {
        if (instance == null)
            instance = this;
    }

    public void UpdateGrid()
    {
        for (int i = 0; i < slotImages.Length; i++)
        {
            DataSkill skill = DataSkill.UsedSkillAt(i);
            slotImages[i].sprite = skill == null ? null : skill.sprite;
        }
    }
}
