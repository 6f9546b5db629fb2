/// <summary>
/// One level of the play-type quest: counts what the player did since the quest started.
/// </summary>
public abstract class PlayTypeQuest
{
    public abstract long GetQuestNumForNeedNum();

    /// <summary>
    /// Starts counting for this quest.
    /// </summary>
    public abstract void Play();
}
