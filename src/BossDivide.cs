/*
 * Splits a dying boss into divideCount copies of dividePrefab. Each copy's max hp is a fraction of
 * the parent's, looked up in divideHp by the count. DivideReady creates the copies inactive at
 * spawn, and Divide places, sizes and launches them at death.
 */
using UnityEngine;

public class BossDivide : MonoBehaviour
{
    [SerializeField]
    private Boss dividePrefab;

    private Boss[] divideBoss;
    private Boss boss;

    [SerializeField]
    private int divideCount = 1;

    /// <summary>
    /// Indexed by divideCount, not by child: a count of 2 gives each child half the parent's max
    /// hp, and a count of 4 gives each 0.3.
    /// </summary>
    private float[] divideHp = { 1f, 1f, 0.5f, 0.4f, 0.3f };

    void Awake()
    {
        boss = GetComponent<Boss>();
    }

    public float DividedBossAllHp
    {
        get
        {
            // Combined hp of all children, e.g. a parent with 50 hp and a count of 3 gives 50 *
            // 0.4 * 3 = 60.
            return boss.maxhp * divideHp[divideCount] * divideCount;
        }
    }

    public void DivideReady()
    {
        if (!gameObject.activeInHierarchy)
            return;

        divideBoss = new Boss[divideCount];
        for (int i = 0; i < divideCount; i++)
        {
            divideBoss[i] = Instantiate(dividePrefab);
            divideBoss[i].gameObject.SetActive(false);
        }
    }

    public void Divide()
    {
        if (!gameObject.activeInHierarchy)
            return;

        // Each child gets Gen (position, hp, boss-list entry) before it is activated, then an
        // upward-biased random launch force.
        for (int i = 0; i < divideCount; i++)
        {
            divideBoss[i].Gen(boss.transform.position, boss.maxhp * divideHp[divideCount]);
            divideBoss[i].gameObject.SetActive(true);
            divideBoss[i].rigid.AddForce(new Vector2(UnityEngine.Random.Range(-400, 400), UnityEngine.Random.Range(150, 600)));
        }
    }
}
