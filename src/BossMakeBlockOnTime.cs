/*
 * Spawns makeCount blocks from pool blockType at the boss on a fixed interval, but only while the
 * game is in the Play state.
 */
using UnityEngine;
using System.Collections;

public class BossMakeBlockOnTime : MonoBehaviour
{
    public int makeCount = 0;
    public int blockType = 0;
    public float makeDelay = 2.0f;

    /// <summary>
    /// Runs as a coroutine. Each cycle waits for the Play state, then waits makeDelay seconds, then
    /// spawns, so the state is checked before the delay and not after it. makeCount defaults to 0,
    /// so nothing spawns until it is set.
    /// </summary>
    IEnumerator Start()
    {
        while (true)
        {
            yield return new WaitUntil(()=> { return IngameManagerBase.NowInstance.ingameState == IngameState.Play; });
            yield return new WaitForSeconds(makeDelay);

            for (int i = 0; i < makeCount; i++)
            {
                Block block = ObjectPoolManager.Instance.blockPoolList[blockType].PopObject() as Block;
                block.Gen(transform.position);
                block.GetComponent<Rigidbody2D>().AddForce(new Vector2(UnityEngine.Random.Range(-750f, 750f), UnityEngine.Random.Range(200f, 600f)));
            }
        }

    }
}
