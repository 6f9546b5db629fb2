/*
 * Turns one Attack into damage on a clan boss and plays its hit feedback. GetDamage starts from
 * the attack's damage and multiplies it when the death mark is showing, and in most cases then
 * hides that mark. It may roll rune chances to place a new mark, and it applies at most one more
 * multiplier, chosen by CheckSkillDic. The result goes to idam.OnDamaged, whose returned amount
 * feeds the floating number; then the rigidbody is pushed and a flash and a sound play. The death
 * mark's active state is what one hit leaves for the next.
 */
using UnityEngine;
using System.Collections;

public class Damaged_ClanBoss : Damaged
{
    public ClanBlock clanBlock;
    /// <summary>
    /// Cached in Awake; the flash coroutine writes to its material.
    /// </summary>
    private SpriteRenderer spriteRenderer;
    /// <summary>
    /// Handle of the flash coroutine now running, kept so that a new hit can stop it.
    /// </summary>
    private Coroutine hitCoroutine;
   
    public override void GetDamage(Attack a)
    {
        // Runs before the CheckSkillDic calls further down.
        InsertSkillDic(a.skillname);
        float damage = a.damage;
        // Set when this hit lands on an active death mark; at the end it picks the third hit
        // sound.
        bool isBomb = false;
        if (deathmark.gameObject.activeInHierarchy)
        {
            // The mark multiplies the damage, e.g. 100 with a CurrentDamage of 2 becomes 200.
            damage *= DataSkill.GetById("deathmark").CurrentDamage;
            
            if (a.skillname.Equals(DataSkill.GetAt(8).id))
            {
                damage *= RuneEffectManager.Instance.GetRuneEff(0, a.skillname);
            }
            if (a.skillname.Equals(DataSkill.GetAt(14).id))
            {
                damage *= RuneEffectManager.Instance.GetRuneEff(0, DataSkill.GetAt(14).id);
            }
            // When the rune in slot 3 is one of these five skills, it gets a chance to keep the
            // mark; otherwise the else branch below decides whether the mark is hidden.
            if(RuneEffectManager.Instance.GetRuneName(3).Equals(DataSkill.GetAt(8).id) 
                || RuneEffectManager.Instance.GetRuneName(3).Equals(DataSkill.GetAt(16).id)
                || RuneEffectManager.Instance.GetRuneName(3).Equals(DataSkill.GetAt(6).id)
                || RuneEffectManager.Instance.GetRuneName(3).Equals(DataSkill.GetAt(13).id)
                || RuneEffectManager.Instance.GetRuneName(3).Equals(DataSkill.GetAt(12).id)
                )
            {
                // The chance is the rune effect minus one: an effect of 1.3 keeps the mark when
                // the roll is under 0.3, about 30% of hits, and an effect of 1 or less never keeps
                // it. If the roll fails, the mark is hidden unless this hit comes from skill 9
                // with a reinforce level above 0.
                if (RuneEffectManager.Instance.GetRuneEff(3, a.skillname) - 1f > UnityEngine.Random.Range(0f, 1f))
                {

                }
                else
                { if (a.skillname.Equals(DataSkill.GetAt(9).id)&& DataSkill.GetAt(9).ReinforceLevel > 0) { } else { deathmark.gameObject.SetActive(false); } }
            }
            
            else
            { if (a.skillname.Equals(DataSkill.GetAt(9).id) && DataSkill.GetAt(9).ReinforceLevel > 0) { }else { deathmark.gameObject.SetActive(false); } }
            isBomb = true;
        }

        //죽음표식
        if(DataSkill.GetAt(5).CurrentLevel > 0)
        {
            // Only when skill 5 has a level above 0. The first rune name that matches with a
            // successful roll places one new mark, so this chain calls CreateDeathMark at most
            // once per hit; the chance rule is the same as above.
            if (RuneEffectManager.Instance.GetRuneName(1).Equals(DataSkill.GetAt(8).id)
                && RuneEffectManager.Instance.GetRuneEff(1, a.skillname) - 1f > UnityEngine.Random.Range(0f, 1f))
            {
                CreateDeathMark();
            }
            else if (RuneEffectManager.Instance.GetRuneName(2).Equals(DataSkill.GetAt(13).id) 
                && RuneEffectManager.Instance.GetRuneEff(2, a.skillname) - 1f > UnityEngine.Random.Range(0f, 1f))
            {
                CreateDeathMark();
            }
            else if (RuneEffectManager.Instance.GetRuneName(1).Equals(DataSkill.GetAt(15).id)
                && RuneEffectManager.Instance.GetRuneEff(1, a.skillname) - 1f > UnityEngine.Random.Range(0f, 1f))
            {
                CreateDeathMark();
            }
            else if( RuneEffectManager.Instance.GetRuneName(1).Equals(DataSkill.GetAt(12).id)
                && RuneEffectManager.Instance.GetRuneEff(1, a.skillname) - 1f > UnityEngine.Random.Range(0f, 1f))
            {
                CreateDeathMark();
            }
        }
     

        // Only the first of these three skill checks that passes is used. In this branch each
        // listed skill is multiplied by its slot-2 rune effect, and two of them look up suffixed
        // keys instead of their own name; skills not listed keep their damage.
        if(CheckSkillDic("블랙홀"))
        {
            if (a.skillname.Equals("summon"))
            {
                damage *= RuneEffectManager.Instance.GetRuneEff(2, a.skillname);
            }
            else if (a.skillname.Equals("daggerstorm"))
            {
                damage *= RuneEffectManager.Instance.GetRuneEff(2, a.skillname);
            }
            else if (a.skillname.Equals("adogen"))
            {
                damage *= RuneEffectManager.Instance.GetRuneEff(2, a.skillname);
            }
            else if (a.skillname.Equals("laser"))
            {
                damage *= RuneEffectManager.Instance.GetRuneEff(2, a.skillname);
            }
            else if (a.skillname.Equals("hellhound"))
            {
                damage *= RuneEffectManager.Instance.GetRuneEff(2, a.skillname);
            }
            else if (a.skillname.Equals("스카이폴"))
            {
                damage *= RuneEffectManager.Instance.GetRuneEff(2, a.skillname);
            }
            else if(a.skillname.Equals("토네이도"))
            {
                damage *= RuneEffectManager.Instance.GetRuneEff(2, "토네이도2");
            }
            else if(a.skillname.Equals("poisoncloud"))
            {
                damage *= RuneEffectManager.Instance.GetRuneEff(2, "poisoncloud2");
            }
        }

        else if(CheckSkillDic("rift"))
        {
            // Stays 1 for skills not listed below, so their damage is unchanged.
            float runeEff = 1;
            if (a.skillname.Equals("토네이도"))
            {
                runeEff = RuneEffectManager.Instance.GetRuneEff(2, a.skillname);
            }
            else if (a.skillname.Equals("laser"))
            {
                runeEff = RuneEffectManager.Instance.GetRuneEff(2, a.skillname);
            }
            else if (a.skillname.Equals("스카이폴"))
            {
                runeEff = RuneEffectManager.Instance.GetRuneEff(2, a.skillname);
            }
            else if (a.skillname.Equals("adogen"))
            {
                runeEff = RuneEffectManager.Instance.GetRuneEff(2, a.skillname);
            }
            else if (a.skillname.Equals("daggerstorm"))
            {
                runeEff = RuneEffectManager.Instance.GetRuneEff(2, a.skillname);
            }
            else if (a.skillname.Equals("hellhound"))
            {
                runeEff = RuneEffectManager.Instance.GetRuneEff(2, a.skillname);
            }

            // The slot-0 rune bonus stacks only when a listed skill got a rune effect other than 1
            // and that slot's rune name matches.
            if (!runeEff.Equals(1f) && RuneEffectManager.Instance.GetRuneName(0).Equals("대균열"))
            {
                runeEff *= RuneEffectManager.Instance.GetRuneEff(0, "대균열");
            }
            damage *= runeEff;

        }

         else if (CheckSkillDic(DataSkill.GetAt(13).id))
        {
            damage *= RuneEffectManager.Instance.GetRuneEff(3, "poisoncloud2");
        }

      
        // This skill places a mark on every hit, without the skill 5 and rune checks above.
        if (a.skillname.Equals("복서공격"))
        {
            CreateDeathMark();
        }

        // StartCoroutine cannot run on an inactive object, so the flash is skipped then.
        if (gameObject.activeInHierarchy)
            HitEffect();
        float real = idam.OnDamaged(damage);
        // Shows the amount OnDamaged returned, not the computed damage, and is flagged when hp is
        // at or below zero.
        genNumber.gen(real,  a.isCri, idam.hp <= 0);
        rigid.AddTorque(Random.Range(-30f, 30f));

        // Zero velocity gets a random upward push, x from -300 to 300 and y from 300 to 600.
        // Forced attacks push along their own velocity times 100. Otherwise x is mirrored by the
        // character's scale, e.g. scale.x 1 and vel.x 2 give an x force of -200.
        if (a.vel == Vector2.zero) 
			rigid.AddForce(new Vector2(Random.Range(-300f, 300f), Random.Range(300f, 600f)));
		else if(a.isForce)
			rigid.AddForce(a.vel*100);
		else
			rigid.AddForce(new Vector2(-MainManager.Instance.charactor.transform.localScale.x * a.vel.x * 100, a.vel.y * 100));
        
        if (gameObject.activeInHierarchy)
        {
            // Death-mark hits use sound 2, critical hits sound 1, and all other hits sound 0.
            if (isBomb) audioHits[2].Play();
            else if (a.isCri) audioHits[1].Play();
            else audioHits[0].Play();
        }
    }
    
    protected override void Awake()
    {
        base.Awake();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void HitEffect()
    {
        // Stopping the old flash first keeps two coroutines from writing _FlashAmount at once.
        if (hitCoroutine != null)
        {
            StopCoroutine(hitCoroutine);
        }

        hitCoroutine = StartCoroutine(HitEffectCoroutine());
    }

    private IEnumerator HitEffectCoroutine()
    {
        float effectAmount = 0f;

        // Rises at 6 per second up to 0.5, taking about 0.08 seconds, then falls back at the same
        // rate, so a flash lasts about a sixth of a second at a steady frame rate.
        while (effectAmount < 0.5f)
        {
            effectAmount += Time.deltaTime * 6f;
            spriteRenderer.material.SetFloat("_FlashAmount", effectAmount);
            yield return null;
        }

        while (effectAmount > 0f)
        {
            effectAmount -= Time.deltaTime * 6f;
            spriteRenderer.material.SetFloat("_FlashAmount", effectAmount);
            yield return null;
        }

        // The falling loop can end below zero, so the value is set to exactly 0.
        spriteRenderer.material.SetFloat("_FlashAmount", 0f);
    }


}
