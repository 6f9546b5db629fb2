using UnityEngine;

/// <summary>
/// Store product of each shop package (one per DataPackage row) and the package being bought.
/// </summary>
public class IAPManager : MonoBehaviour
{
    private static IAPManager instance;
    public static IAPManager Instance { get { return instance; } }

    public static string[] productIds = { "package_0", "package_1", "package_2", "package_3" };

    public int buyIndex;

    void Awake()
    {
        if (instance == null)
            instance = this;
    }
}
