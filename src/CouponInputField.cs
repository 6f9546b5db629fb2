using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The coupon code field that BtnCouponReset reads.
/// </summary>
public class CouponInputField : MonoBehaviour
{
    public static CouponInputField instance;
    public InputField inputField;

    void Awake()
    {
        if (instance == null)
            instance = this;
        inputField = GetComponent<InputField>();
    }
}
