/*
 * Keeps the first FbManager as the static instance and logs each purchase to Facebook with its
 * product id.
 */
using System.Collections.Generic;
using System.Globalization;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Reports in-app purchases to Facebook analytics.
/// </summary>
public class FbManager : MonoBehaviour
{
    private static FbManager instance;
    public static FbManager Instance { get { return instance; } }

    void Awake()
    {
        if (instance == null)
            instance = this;
    }

    public void InAppFaceBookTracking(string productId, string price)
    {
        // The price text is parsed with invariant culture, and a non-numeric price throws
        // FormatException.
        FB.LogPurchase(float.Parse(price, CultureInfo.InvariantCulture), "KRW", new Dictionary<string, object> { { "productId", productId } });
    }
}
