/// <summary>
/// Play-type quest of opening boxes; NetworkingManager.BoxOpen counts every opened box.
/// </summary>
public class BoxOpenQuest : PlayTypeQuest
{
    public static int boxOpenedCount;

    public override long GetQuestNumForNeedNum()
    {
        return boxOpenedCount;
    }

    public override void Play()
    {
        boxOpenedCount = 0;
    }
}
