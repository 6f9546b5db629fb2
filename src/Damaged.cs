/*
 * Turns each hit from an Attack into scaled damage, applies it through IDamaged, shows the number,
 * knocks the body back and plays a hit sound. An active Deathmark child multiplies the damage and
 * is usually used up by the hit; rune settings from RuneEffectManager decide whether it stays or
 * is applied again. skillDic remembers recent hits per skill as countdowns: InsertSkillDic sets
 * them, IeCheckSkill lowers them once a second, and CheckSkillDic gates the combo bonuses while
 * they stay above zero. Awake fills the component references that OnEnable and GetDamage use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class Damaged : MonoBehaviour {
	protected Deathmark deathmark;
	protected IDamaged idam;
	protected Animator anim;
	protected Rigidbody2D rigid;
	protected AudioSource[] audioHits;
	protected GenNumber genNumber;
	protected Coroutine checkCoroutine;

	protected Dictionary<string, int> skillDic = new Dictionary<string, int>();

	public bool isDeathmark {
		get { return deathmark.gameObject.activeInHierarchy; }
	}

	/// <summary>
	/// Each time the object is enabled, its animation is reset, it gets a small random spin, and
	/// the deathmark is cleared. The one-second countdown coroutine is restarted.
	/// </summary>
	protected void OnEnable(){
		anim.Play("reset", 0, 0);
		rigid.AddTorque (Random.Range (-30, 30));
		deathmark.gameObject.SetActive (false);
		// checkCoroutine is only non-null after an earlier enable, so old skill counters are wiped
		// only when the object is reused.
		if(checkCoroutine != null) {
			StopCoroutine(checkCoroutine);
			skillDic.Clear();
		}
		checkCoroutine = StartCoroutine(IeCheckSkill());
	}

	/// <summary>
	/// The mark is shown only when rune slot 0 is neither of the two named runes and the skill at
	/// index 5 has a level of at least 0.
	/// </summary>
	public void CreateDeathMark(){
		if(!RuneEffectManager.Instance.GetRuneName(0).Equals("대균열") && 
			!RuneEffectManager.Instance.GetRuneName(0).Equals("새로운계약") && DataSkill.GetAt(5).CurrentLevel >= 0) {
			deathmark.gameObject.SetActive (true);
		}
	}

	protected virtual void Awake () {
		idam = GetComponent<IDamaged>();
		deathmark = GetComponentInChildren<Deathmark> ();
		anim = GetComponent<Animator> ();
		rigid = GetComponent<Rigidbody2D> ();
		genNumber = GetComponentInChildren<GenNumber> ();
		audioHits = GetComponentsInChildren<AudioSource>();
	}

	public virtual void OnTriggerEnter2D(Collider2D col){
		TriggerOn (col);
	}

	/// <summary>
	/// The skill is recorded first, so the combo checks below already count this hit's own skill.
	/// </summary>
	public virtual void GetDamage(Attack a){
		InsertSkillDic(a.skillname);

		float damage = a.damage;
		bool isBomb = false;
		//데스마크보너스 계산
		if (deathmark.gameObject.activeInHierarchy) {
			damage *= DataSkill.GetById ("deathmark").CurrentDamage;

			//스킬별 데스마크 보정
			if (a.skillname.Equals (DataSkill.GetAt (8).id)) {//마젠타장
				damage *= RuneEffectManager.Instance.GetRuneEff(0, a.skillname);
			}
			//파란선 보정
			if(a.skillname.Equals(DataSkill.GetAt(14).id)) {//paint3
				damage *= RuneEffectManager.Instance.GetRuneEff(0, DataSkill.GetAt(14).id);
			}
			// The mark stays if the slot-3 rune matches one of five skills and the roll succeeds.
			// The chance is the rune effect minus 1, so an effect of 1.3 gives about a 30% chance.
			// Otherwise it is removed, unless this hit is skill 9 with a reinforce level above 0.
			if((RuneEffectManager.Instance.GetRuneName(3).Equals(DataSkill.GetAt(8).id) || 
				RuneEffectManager.Instance.GetRuneName(3).Equals(DataSkill.GetAt(16).id) || 
				RuneEffectManager.Instance.GetRuneName(3).Equals(DataSkill.GetAt(6).id) || 
				RuneEffectManager.Instance.GetRuneName(3).Equals(DataSkill.GetAt(13).id) || 
				RuneEffectManager.Instance.GetRuneName(3).Equals(DataSkill.GetAt(12).id)) &&
				RuneEffectManager.Instance.GetRuneEff(3, a.skillname) -1 > Random.Range(0f, 1f)) {
				//지속 데스마크
			} else {
				if(!a.skillname.Equals(DataSkill.GetAt(9).id) || DataSkill.GetAt(9).ReinforceLevel <= 0) {
					deathmark.gameObject.SetActive (false);		
				}
			}
			// The marked hit picks the third hit sound below.
			isBomb = true;
		} 
		//일정확률 데스마크 강화
		if(DataSkill.GetAt(5).CurrentLevel > 0) {
			if(RuneEffectManager.Instance.GetRuneName(1).Equals(DataSkill.GetAt(8).id) && RuneEffectManager.Instance.GetRuneEff(1, a.skillname)-1 > Random.Range(0f,1f)){ //마젠
				CreateDeathMark();
			} else if(RuneEffectManager.Instance.GetRuneName(2).Equals(DataSkill.GetAt(13).id) && RuneEffectManager.Instance.GetRuneEff(2, a.skillname)-1 > Random.Range(0f,1f)){  // 핏자국
				CreateDeathMark();
			} else if(RuneEffectManager.Instance.GetRuneName(1).Equals(DataSkill.GetAt(15).id) && RuneEffectManager.Instance.GetRuneEff(1, a.skillname)-1 > Random.Range(0f,1f)) {  //마트랩
				CreateDeathMark();
			} else if(RuneEffectManager.Instance.GetRuneName(1).Equals(DataSkill.GetAt(12).id) && RuneEffectManager.Instance.GetRuneEff(1, a.skillname)-1 > Random.Range(0f,1f)) {  //고 코발트
				CreateDeathMark();
			}
		}

		//스킬별 보정
		if(CheckSkillDic("블랙홀")) {//블랙홀
			if (a.skillname.Equals ("summon")) {
				damage *= RuneEffectManager.Instance.GetRuneEff(2, a.skillname);
			} else if (a.skillname.Equals ("daggerstorm")) {
				damage *= RuneEffectManager.Instance.GetRuneEff(2, a.skillname);
			} else if (a.skillname.Equals ("adogen")) {
				damage *= RuneEffectManager.Instance.GetRuneEff(2, a.skillname);
			} else if (a.skillname.Equals ("laser")) {
				damage *= RuneEffectManager.Instance.GetRuneEff(2, a.skillname);
			} else if (a.skillname.Equals ("hellhound")) {
				damage *= RuneEffectManager.Instance.GetRuneEff(2, a.skillname);
			} else if (a.skillname.Equals ("스카이폴")) {
				damage *= RuneEffectManager.Instance.GetRuneEff(2, a.skillname);
			} else if (a.skillname.Equals ("토네이도")) {
				damage *= RuneEffectManager.Instance.GetRuneEff(2, "토네이도2");
			} else if (a.skillname.Equals ("poisoncloud")) {
				damage *= RuneEffectManager.Instance.GetRuneEff(2, "poisoncloud2");
			}
		} else if(CheckSkillDic("rift")){//대균열
			float runeEff = 1;
			if (a.skillname.Equals ("토네이도")) {
				runeEff = RuneEffectManager.Instance.GetRuneEff(2, a.skillname);
			} else if (a.skillname.Equals ("laser")) {
				runeEff = RuneEffectManager.Instance.GetRuneEff(2, a.skillname);
			} else if (a.skillname.Equals ("스카이폴")) {
				runeEff = RuneEffectManager.Instance.GetRuneEff(2, a.skillname);
			} else if (a.skillname.Equals ("adogen")) {
				runeEff = RuneEffectManager.Instance.GetRuneEff(2, a.skillname);
			} else if (a.skillname.Equals ("daggerstorm")) {
				runeEff = RuneEffectManager.Instance.GetRuneEff(2, a.skillname);
			} else if (a.skillname.Equals ("hellhound")) {
				runeEff = RuneEffectManager.Instance.GetRuneEff(2, a.skillname);
			}

			if(runeEff != 1 && RuneEffectManager.Instance.GetRuneName(0).Equals("대균열")) {
				runeEff *= RuneEffectManager.Instance.GetRuneEff(0, "대균열");
			}
			damage *= runeEff;
		} else if(CheckSkillDic(DataSkill.GetAt(13).id)) {
			damage *= RuneEffectManager.Instance.GetRuneEff(3, "poisoncloud2");
		}

		if (a.skillname.Equals ("복서공격")) {
			CreateDeathMark();
		}
		if(gameObject.activeInHierarchy) anim.Play ("block", 0, 0);

		// OnDamaged returns the amount actually dealt. That is what is displayed, along with
		// whether hp has reached zero.
		float real = idam.OnDamaged(damage);

		genNumber.gen (real,a.isCri,idam.hp <= 0);
		
		rigid.AddTorque(Random.Range(-30.0f, 30.0f));
		// Knockback: a zero velocity gives a random upward pop, and isForce applies vel times 100.
		// Otherwise x is mirrored by the character's facing, so scale.x 1 and vel (2,1) give force
		// (-200,100).
		if (a.vel == Vector2.zero) {
			rigid.AddForce(new Vector2(Random.Range(-300f, 300f), Random.Range(300f, 600f)));
		} else if (a.isForce) {
			rigid.AddForce(a.vel * 100);
		} else {
			rigid.AddForce(new Vector2(-MainManager.Instance.charactor.transform.localScale.x * a.vel.x*100, a.vel.y*100));
		}
		if(gameObject.activeInHierarchy) {
			// Picks the sound by index: 2 for a marked hit, 1 for a critical, 0 otherwise. There
			// must be at least three child AudioSources.
			if(isBomb) {
				audioHits[2].Play();
			} else if(a.isCri) {
				audioHits[1].Play();
			} else {
				audioHits[0].Play();
			}
		}
	}

	/// <summary>
	/// Colliders without an Attack component are ignored.
	/// </summary>
	public virtual void TriggerOn(Collider2D col){
		if (col.GetComponent<Attack> () != null) { 
			Attack a = col.GetComponent<Attack> ();
			GetDamage (a);
		}
	}

	public virtual void TriggerOn(Attack col){
		if (col != null) {
			GetDamage (col);
		}
	}

	/// <summary>
	/// Unknown keys return false. Entries are never removed; their counters keep falling below zero
	/// until the skill hits again.
	/// </summary>
	public bool CheckSkillDic(string skillName) {
		if(!skillDic.ContainsKey(skillName)) return false;
		return skillDic[skillName] > 0;
	}

	/// <summary>
	/// A repeat hit resets the counter instead of adding to it, so steady hits keep a normal skill
	/// at 2.
	/// </summary>
	public void InsertSkillDic(string skillName) {
		if(!skillDic.ContainsKey(skillName)) {
			skillDic.Add(skillName, 0);
		}
		if(skillName.Equals(DataSkill.GetAt(13).id)) {
			skillDic[skillName] = 4;
		} else {
			skillDic[skillName] = 2;
		}
	}

	/// <summary>
	/// The keys are copied so the values can change during the loop. A counter of 2 reaches 0 one
	/// to two seconds after the hit, depending on when the next tick falls.
	/// </summary>
	protected IEnumerator IeCheckSkill() {
		while(true) {
			yield return new WaitForSeconds(1);
			List<string> keys = new List<string>(skillDic.Keys);
			foreach(string key in keys) {
				skillDic[key] --;
			}
		}
	}
}
