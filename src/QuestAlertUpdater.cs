using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Tells the quest page that its menu button was pressed, and keeps the quest clear mark current.
/// </summary>
public class QuestAlertUpdater : MonoBehaviour
{
    private static QuestAlertUpdater instance;
    public static QuestAlertUpdater Instance { get { return instance; } }

    public event UnityAction OnClickQuestPageButton;

    void Awake()
    {
        if (instance == null)
            instance = this;
    }

    void Update()
    {
        if (QuestManager.Instance != null)
            QuestManager.Instance.ShowAlertOfQuest();
    }

    /// <summary>
    /// The quest page button's handler.
    /// </summary>
    public void OnClickQuestPage()
    {
        if (OnClickQuestPageButton != null)
            OnClickQuestPageButton();
    }
}
