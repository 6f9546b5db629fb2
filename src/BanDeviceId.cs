/*
 * Shows the GameManager member number in this object's Text when it starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class BanDeviceId : MonoBehaviour {

	// Use this for initialization
	void Start () {


        GetComponent<Text>().text = "Member Id : " + GameManager.Instance.MemberNoInDaeriApi;
		
	}

}
