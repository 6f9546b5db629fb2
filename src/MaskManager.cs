/*
 * Each time UpdateInit runs, maskImage shows the sprite of the mask in use; with no mask in use,
 * the image gets no sprite.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Menu view of the current deck's mask.
/// </summary>
public class MaskManager : MonoBehaviour
{
    private static MaskManager instance;
    public static MaskManager Instance { get { return instance; } }

    public Image maskImage;

    void Awake()
    {
        if (instance == null)
            instance = this;
    }

    public void UpdateInit()
    {
        DataObtainMask mask = DataObtainMask.UsedMask();
        maskImage.sprite = mask == null ? null : mask.Data.sprite;
    }
}
