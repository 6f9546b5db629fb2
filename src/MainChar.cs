/*
 * Stores its own Transform in a public field during Awake.
 */
using UnityEngine;

public class MainChar : MonoBehaviour {
	public Transform transform;

	void Awake () {
		transform = GetComponent<Transform> ();
	}
}
