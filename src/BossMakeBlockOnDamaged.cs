/*
 * On every makePerDamaged-th positive hit, pops makeCount blocks from the first block pool at the
 * boss's position and flings them upward in random directions.
 */
using UnityEngine;

public class BossMakeBlockOnDamaged : MonoBehaviour
{
    private int damagedCount = 0;

    [SerializeField]
    private int makePerDamaged = 5;
    [SerializeField]
    private int makeCount = 2;

    public void Do()
    {

        // With the defaults of 5 and 2, hits 5, 10 and so on each release two blocks.
        if (++damagedCount % makePerDamaged == 0)
        {
            for (int i = 0; i < makeCount; i++)
            {
                Block block = ObjectPoolManager.Instance.blockPoolList[0].PopObject() as Block;
                block.Gen(transform.position);
                block.GetComponent<Rigidbody2D>().AddForce(new Vector2(UnityEngine.Random.Range(-750f, 750f), UnityEngine.Random.Range(200f, 600f)));
            }
        }
    }
}
