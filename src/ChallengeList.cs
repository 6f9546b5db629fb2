/*
 * One item in a challenge-level swiper. It grows toward full size when selected and shrinks toward
 * a third otherwise, shows white text for the level equal to DataChallenge.BestLevel, and starts
 * its challenge on Go.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeList : SwiperListBase
{
    private RectTransform rect;
    private Text text;
    void Awake()
    {
        rect = GetComponent<RectTransform>();
        text = GetComponent<Text>();
    }

    private static Color gray = new Color(0f, 0f, 0f, 0.15f);

    private void Update()
    {
        if (mIsSelect)
        {
            // The scale closes 30% of the remaining gap each frame, e.g. 0.33, then 0.53, then
            // 0.67, easing toward 1.
            transform.localScale = Vector3.one * Mathf.Lerp(transform.localScale.x, 1f, 0.3f);
        }
        else
        {
            transform.localScale = Vector3.one * Mathf.Lerp(transform.localScale.x, 0.33f, 0.3f);

        }
    }

    public override void Init(int index)
    {
        base.Init(index);
        if (DataChallenge.BestLevel == index)
            text.color = Color.white;
        else
            text.color = Color.black;
    }

    public override void Select()
    {
        // The selected item's text stops catching raycasts. Unselect makes it hittable again.
        text.raycastTarget = false;
        base.Select();

    }
    public override void Unselect()
    {
        text.raycastTarget = true;
        base.Unselect();
    }

    public override void Go()
    {
        ChallengeManager.Instance.Go(index);
    }
}
