using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A horizontal strip of items: this transform holds them and slides so the current item sits at
/// x 0.
/// Timing: Go(index) only sets currentIndex; Update slides the strip toward that item and, once it
/// has arrived, selects it and unselects the rest. So a Go from Awake (QuestManager) selects only
/// in a later frame, after the items got their data in Start.
/// </summary>
public abstract class SwiperManagerBase : MonoBehaviour
{
    protected List<SwiperListBase> swiperList = new List<SwiperListBase>();
    protected float space;
    protected int paddingLeft;
    protected int paddingRight;

    public int currentIndex;
    private int selectedIndex = -1;

    public void Init(int startIndex)
    {
        for (int i = 0; i < swiperList.Count; i++)
        {
            SwiperListInit(swiperList[i], i);
            Vector3 pos = swiperList[i].transform.localPosition;
            pos.x = paddingLeft + i * space;
            swiperList[i].transform.localPosition = pos;
        }
        if (startIndex >= 0)
        {
            Go(startIndex);
        }
    }

    public virtual void Go(int index)
    {
        currentIndex = index;
    }

    protected void Update()
    {
        float target = -(paddingLeft + currentIndex * space);
        Vector3 pos = transform.localPosition;
        pos.x = Mathf.Lerp(pos.x, target, 0.2f);
        transform.localPosition = pos;

        if (selectedIndex != currentIndex && Mathf.Abs(pos.x - target) < 1f)
        {
            selectedIndex = currentIndex;
            for (int i = 0; i < swiperList.Count; i++)
            {
                if (i == currentIndex)
                    swiperList[i].Select();
                else
                    swiperList[i].Unselect();
            }
        }
    }

    protected abstract void SwiperListInit(SwiperListBase one, int index);
}
