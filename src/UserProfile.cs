/*
 * Fills the popup with one player's data when GetCallback receives it. Every text is set before
 * the canvas is enabled, so the popup appears already filled.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup with another player's profile, filled from user/get.php.
/// </summary>
public class UserProfile : MonoBehaviour
{
    private static UserProfile instance;
    public static UserProfile Instance { get { return instance; } }

    public Canvas canvas;
    public Text nicknameText;
    public Text levelText;
    public Text storyRankText;
    public Text challengeRankText;
    public Text clanText;

    void Awake()
    {
        if (instance == null)
            instance = this;
    }

    public void GetCallback(JsonMember json)
    {
        nicknameText.text = json.nickname;
        levelText.text = "Lv." + json.level;
        // The N0 format groups thousands without decimals, so rank 12345 shows as 12,345 under an
        // English culture.
        storyRankText.text = json.story_rank.ToString("N0");
        challengeRankText.text = json.challenge_rank.ToString("N0");
        clanText.text = json.clan_name;
        canvas.enabled = true;
    }
}
