/*
 * On every dashPerDamaged-th hit, teleports the boss to a random point in the upper middle of the
 * screen and restarts its dash animation.
 */
using UnityEngine;

public class BossDash : MonoBehaviour
{
    private int damagedCount = 0;
    private Animator anim;

    private Vector2 minPos;
    private Vector2 maxPos;

    [SerializeField]
    private int dashPerDamaged = 5;

    void Awake()
    {
        // The viewport bounds are converted to world space once: x from 15% to 85% and y from 50%
        // to 90% of the main camera's view.
        minPos = Camera.main.ViewportToWorldPoint(new Vector2(0.15f, 0.5f));
        maxPos = Camera.main.ViewportToWorldPoint(new Vector2(0.85f, 0.9f));
        anim = GetComponent<Animator>();
    }

    public void Do()
    {
        // The counter increments before the modulo, so with the default of 5 the 5th, 10th and
        // 15th hits dash.
        if (++damagedCount % dashPerDamaged == 0)
        {
            Vector2 pos;
            pos.x = UnityEngine.Random.Range(minPos.x, maxPos.x);
            pos.y = UnityEngine.Random.Range(minPos.y, maxPos.y);
            transform.position = pos;
            anim.Play("dash", 0, 0f);
        }
    }
}
