/*
 * Damage receiver that becomes invulnerable at intervals. After skillDelay it fades the sprite in,
 * ignores all three hit entry points for skillduration, then fades out. The cycle repeats because
 * Start waits for each ColorChange to finish.
 */
using UnityEngine;
using System.Collections;

public class BossUndamaged : Damaged
{
    public SpriteRenderer sr;

    private bool isUndamagedState = false;

    public float skillDelay = 3.0f;
    public float skillduration = 3.0f;
    IEnumerator Start()
    {
        while (true)
        {
            yield return new WaitForSeconds(skillDelay);
            yield return StartCoroutine(ColorChange());
        }
    }

    IEnumerator ColorChange()
    {
        Color color = sr.color;

        // Alpha rises by 0.02 each frame, which takes about fifty frames. Hits still land during
        // this fade-in.
        for (float i = 0; i <= 1.0f; i += 0.02f)
        {
            color.a = i;
            sr.color = color;

            yield return null;
        }


        // Invulnerability covers the hold and the fade-out that follows it.
        isUndamagedState = true;
        yield return new WaitForSeconds(skillduration);

        for (float i = 1.0f; i >= 0; i -= 0.02f)
        {
            color.a = i;
            sr.color = color;
            yield return null;
        }
        isUndamagedState = false;
        yield break;
    }

    /// <summary>
    /// Each override drops the hit while invulnerable and otherwise passes it on to Damaged.
    /// </summary>
    public override void TriggerOn(Attack col)
    {
        if (isUndamagedState) return;

        base.TriggerOn(col);
    }

    public override void TriggerOn(Collider2D col)
    {
        if (isUndamagedState) return;
        base.TriggerOn(col);
    }

    public override void OnTriggerEnter2D(Collider2D col)
    {
        if (isUndamagedState) return;

        base.OnTriggerEnter2D(col);
    }

}
