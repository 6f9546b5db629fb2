using UnityEngine;

/// <summary>
/// One item of a swiper; index is its place in the swiper.
/// </summary>
public class SwiperListBase : MonoBehaviour
{
    public int index;
    protected bool mIsSelect;

    public virtual void Init(int index)
    {
        this.index = index;
    }

    public virtual void Select()
    {
        mIsSelect = true;
    }

    public virtual void Unselect()
    {
        mIsSelect = false;
    }

    public virtual void Go()
    {
        Select();
    }
}
