using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The damage number over a box: red for a killing hit, yellow for a critical one, else white.
/// </summary>
public class GenNumber : MonoBehaviour
{
    private Text text;

    void Awake()
    {
        text = GetComponent<Text>();
    }

    public void gen(float value, bool isCri, bool isKill)
    {
        text.text = value.ToString("N0");
        text.color = isKill ? Color.red : (isCri ? Color.yellow : Color.white);
    }
}
