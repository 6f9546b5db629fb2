/*
 * Plays a pooled debris piece. Each enable picks a random sprite from a set loaded once for all
 * fragments, flings it with random force and spin, and returns it to the pool with Push after 2.5
 * seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Fragment : PoolableObject {
	/// <summary>
	/// This static array is shared by all instances. It must hold at least one sprite for OnEnable
	/// to index it.
	/// </summary>
	private static Sprite[] sprites;

	private SpriteRenderer spriteRender;
	private Rigidbody2D rigid;

	void Awake () {
		if(sprites == null) {
			sprites = Resources.LoadAll<Sprite>("Sprite/fragment");
		}
		spriteRender = GetComponent<SpriteRenderer> ();
		rigid = GetComponent<Rigidbody2D> ();
	}

	void OnEnable() {
		spriteRender.sprite = sprites [Random.Range (0, sprites.Length)];
		rigid.AddForce(new Vector2(Random.Range(-500f, 500f), Random.Range(-400f, 800f)));
		rigid.AddTorque(Random.Range(30, 360));
		StartCoroutine(waitPush());
	}

	IEnumerator waitPush() {
		yield return new WaitForSeconds(2.5f);
		Push ();
	}
}
