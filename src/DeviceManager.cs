/*
 * Holds a shared static device flag that Start always resets to false.
 */
using UnityEngine;

public class DeviceManager : MonoBehaviour {

    public static bool deviceIsIphoneX;
    
    void Start ()
    {
        deviceIsIphoneX = false;
    }
}
