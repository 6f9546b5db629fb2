/// <summary>
/// Total cash bought in app this session.
/// </summary>
public static class GoogleAdsManager
{
    public static int buyCash;
}
