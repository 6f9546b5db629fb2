using UnityEngine;

/// <summary>
/// The challenge tower swiper: one ChallengeList child per level; the level it goes to becomes
/// the level to play.
/// </summary>
public class ChallengeManager : SwiperManagerBase
{
    static ChallengeManager instance;
    public static ChallengeManager Instance { get { return instance; } }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            swiperList.AddRange(GetComponentsInChildren<ChallengeList>());
            space = Screen.width / 3f;
            Init(DataChallenge.CurrentLevel);
        }
    }

    public override void Go(int index)
    {
        base.Go(index);
        DataChallenge.CurrentLevel = index;
    }

    protected override void SwiperListInit(SwiperListBase one, int index)
    {
        one.Init(index);
    }
}
