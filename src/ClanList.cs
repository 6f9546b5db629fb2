using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One clan row of the clan search and clan ranking lists.
/// </summary>
public class ClanList : MonoBehaviour
{
    public Text rankText;
    public Text nameText;
    public Text messageText;
    public Text memberText;

    public void Init(JsonClanRow clan, int rank)
    {
        rankText.text = rank.ToString();
        nameText.text = clan.name;
        messageText.text = clan.message;
        memberText.text = clan.member_count + "/" + clan.max_member;
    }
}
