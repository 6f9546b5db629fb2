/*
 * Coupon submit button. It is enabled only while the shared coupon field holds at least ten
 * characters. On click it beeps, submits the text to GameManager and clears the field, which
 * disables the button again on the next frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnCouponReset : MonoBehaviour
{
    private Button btn;

    void Awake()
    {
        btn = GetComponent<Button>();
    }

    void Start()
    {
        btn.onClick.AddListener(PushCouponCode);
    }

    private void PushCouponCode()
    {
        GameManager.Instance.audioBeep.Play();
        GameManager.Instance.CouponSubmit(CouponInputField.instance.inputField.text);
        CouponInputField.instance.inputField.text = string.Empty;
    }

    // Update is called once per frame
    void Update()
    {
        if (CouponInputField.instance.inputField.text.Length >= 10 )
        {
            btn.interactable = true;
        }
        else
        {
            btn.interactable = false;
        }
    }
}
