using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Settings page: moving the account to another device (migration save and load).
/// </summary>
public class SettingManager : MonoBehaviour
{
    public static SettingManager instance;

    public InputField input_load_id;
    public InputField input_load_pw;
    public Text passwordText;

    void Awake()
    {
        if (instance == null)
            instance = this;
    }

    /// <summary>
    /// Shows the member number and password to enter on the new device.
    /// </summary>
    public void ReceivePassword(string pw)
    {
        passwordText.text = "ID: " + GameManager.Instance.MemberNoInDaeriApi + "\nPW: " + pw;
    }
}
