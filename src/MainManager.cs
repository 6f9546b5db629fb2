using UnityEngine;

/// <summary>
/// Scene hub: the main camera, the hero and the mask the hero wears.
/// </summary>
public class MainManager : MonoBehaviour
{
    static MainManager instance;
    public static MainManager Instance { get { return instance; } }

    public Camera mainCamera;
    public MainChar charactor;
    public SpriteRenderer maskRenderer;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void Start()
    {
        UpdateMask();
    }

    /// <summary>
    /// Shows the current deck's mask on the hero, or none.
    /// </summary>
    public void UpdateMask()
    {
        DataObtainMask mask = DataObtainMask.UsedMask();
        maskRenderer.sprite = mask == null ? null : mask.Data.sprite;
    }
}
