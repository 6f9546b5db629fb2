/*
 * Pops four pooled fragments at this object's position, spaced by a tiny wait so they spawn over
 * successive frames.
 */
using UnityEngine;
using System.Collections;

public class GenFragment : MonoBehaviour {
	public void gen() {
		StartCoroutine (iGen ());
	}

	private IEnumerator iGen() {
		for (int i = 0; i < 4; i++) {
			Fragment fr = ObjectPoolManager.Instance.fragmentPool.PopObject () as Fragment;
			fr.transform.position = transform.position;
			yield return new WaitForSeconds(0.002f);
		}
	}
}
