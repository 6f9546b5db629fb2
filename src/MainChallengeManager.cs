/*
 * Runs a challenge stage. A boss is picked from bossArray by DataChallenge type and given its HP,
 * and score tracks the boss's remaining HP on a fill bar and text. Blocks drop from above the
 * screen from a burst spawner plus one timed spawner per positive CurrentBoxNum entry. The first
 * instance to wake becomes the static Instance. OnGameInit builds the boss and calls Ready,
 * OnGamePlayStart starts the spawners, and OnGameEnd pushes every boss in bossList.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class MainChallengeManager : IngameManagerBase {
	private static MainChallengeManager instance;
	public static MainChallengeManager Instance {
		get {
			return instance;
		}
	}

	Animator anim;
	
	private int _boxCount;
	/// <summary>
	/// Values below 0 clamp to 0. "Danger" plays exactly at the limit and "Normal" below it; above
	/// the limit the animation is left as it is.
	/// </summary>
	public int boxCount {
		get { return _boxCount; }
		set { 
			_boxCount = Mathf.Clamp(value, 0, int.MaxValue);
			counttext.text = " " + _boxCount + " / " + DataChallenge.CurrentBoxLimit; 
			if(_boxCount == DataChallenge.CurrentBoxLimit) anim.Play("Danger", 0, 0);
			else if(_boxCount < DataChallenge.CurrentBoxLimit) anim.Play("Normal", 0, 0);
		}
	}

	[SerializeField]
	private Boss[] bossArray;
	private Boss boss;

	private int mCreateBoxCount;
	public int createBoxCount {
		get {
			return mCreateBoxCount;
		}
	}

	[SerializeField]
	private Text counttext;
	[SerializeField]
	private Animator countAnim;
	public Image hpFillImage;

	private float mScore;
	/// <summary>
	/// Any value at or below zero clamps to 0 and calls Clear on every such set. The fill is score
	/// over MaxScore, so 250 of 1000 fills 0.25.
	/// </summary>
	public float score {
		get {
			return mScore;
		}
		set {
			mScore = value;
			if (mScore <= 0) {
				mScore = 0;
				Clear();
			}
			hpFillImage.fillAmount = score / boss.MaxScore;
			scoretext.text = LocalizeManager.GetNumText(mScore);
			countAnim.Play("hit");
		}
	}
	public Text scoretext;
	private Coroutine routineGame;

	public List<Boss> bossList = new List<Boss>();

	void Awake() {
		if (instance == null) {
			instance = this;
			NowInstance = this;
			anim = GetComponent<Animator>();
		}
	}

	protected override void OnGameInit () {
		SetStageInfo ((LocalizeManager.instance.GetString (3) + " " + DataChallenge.CurrentLevel + LocalizeManager.instance.GetString (77)), LocalizeManager.instance.GetString(88) + " " + string.Format(LocalizeManager.instance.GetString(89), DataChallenge.CurrentBoxLimit));

		// The boss spawns at the horizontal center, 20% of the viewport height above the top edge.
		Vector3 genPos = Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 1.2f, 1));
		boss = Instantiate<Boss>(bossArray[DataChallenge.CurrentType]);
		boss.Gen(genPos, DataChallenge.CurrentBossHp);
		// This must come after boss is assigned, because the score setter divides by
		// boss.MaxScore.
		score = boss.MaxScore;
		
		Ready ();
	}

	protected override void OnGameReady () {
	}

	protected override void OnGamePlayStart () {
		routineGame = StartCoroutine (IeBoxManyGen());
		// Each index is both the block pool used and the delay in seconds. Entries of 0 or less
		// start nothing; {0,5} spawns from pool 1 every 5 seconds.
		for(int i = 0; i < DataChallenge.CurrentBoxNum.Length; i++) {
			int boxDelay = DataChallenge.CurrentBoxNum[i];
			if(boxDelay > 0) {
				StartCoroutine(IeBoxGen(i, boxDelay));
			}
		}
	}

	protected override void OnGameClear () {
	}

	protected override void OnGameFail () {
	}
	
	protected override void OnGameEnd () {
		for(int i = 0; i < bossList.Count; i++) {
			bossList[i].Push();
		}
	}

	protected override void OnGamePause () {
	}

	public override void Retry(){
		Ready ();
		GameManager.Instance.StartChallenge ();
	}

	public override void NextStage() {
		base.NextStage ();
		// The level goes up before the restart, so the new stage reads the next level's data.
		DataChallenge.CurrentLevel++;
		GameManager.Instance.StartChallenge ();
	}

	private IEnumerator Game() {
		float genDelay = 1.2f;
		while (true) {
			Vector3 left = Camera.main.ViewportToWorldPoint (new Vector3 (0.1f, 1.1f, 1));
			Vector3 right = Camera.main.ViewportToWorldPoint (new Vector3 (0.9f, 1.1f, 1));
			if (mCreateBoxCount % 20 == 0 && mCreateBoxCount > 0) {
				Block block = ObjectPoolManager.Instance.blockPoolList[1].PopObject () as Block;
				block.Gen (new Vector3(0, left.y, 0));
			} else {
				Block block = ObjectPoolManager.Instance.blockPoolList [0].PopObject () as Block;
				block.Gen (new Vector3 (Random.Range (left.x, right.x), left.y, 0));
			}
			mCreateBoxCount++;
			genDelay = Mathf.Max(genDelay-(mCreateBoxCount*0.05f), 0.25f);
			yield return new WaitForSeconds (genDelay);
		}
	}

	/// <summary>
	/// Drops 20 pool-0 blocks 0.1 seconds apart, then pauses 10 seconds. Each block lands at a
	/// random x between 10% and 90% of the view width, 10% above the top.
	/// </summary>
	private IEnumerator IeBoxManyGen(){
		while (true) {

			Vector3 left = Camera.main.ViewportToWorldPoint (new Vector3 (0.1f, 1.1f, 1));
			Vector3 right = Camera.main.ViewportToWorldPoint (new Vector3 (0.9f, 1.1f, 1));

			for (int i = 0; i < 20; i++) {
				Block block = ObjectPoolManager.Instance.blockPoolList [0].PopObject () as Block;
				block.Gen (new Vector3 (Random.Range (left.x, right.x), left.y, 0));
				mCreateBoxCount++;
				yield return new WaitForSeconds (0.1f);
			}

            yield return new WaitForSeconds(10);
		}
	}

	/// <summary>
	/// Waits before the first spawn, so a block of this type first appears after one full delay.
	/// </summary>
	private IEnumerator IeBoxGen(int boxIndex, int delay) {
		while(true) {
			yield return new WaitForSeconds(delay);
			Vector3 left = Camera.main.ViewportToWorldPoint (new Vector3 (0.1f, 1.1f, 1));
			Vector3 right = Camera.main.ViewportToWorldPoint (new Vector3 (0.9f, 1.1f, 1));
			Block block = ObjectPoolManager.Instance.blockPoolList [boxIndex].PopObject () as Block;
			block.Gen (new Vector3 (Random.Range (left.x, right.x), left.y, 0));
			mCreateBoxCount++;
		}
	}
}
