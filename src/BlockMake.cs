/*
 * Spawns makeCount blocks from pool 0 every makeDelay seconds, but only in rounds where the game
 * state is Play. Each block is pushed in turn up, right, down or left. Block.Gen starts this loop
 * and Block.Push stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BlockMake : MonoBehaviour
{
    Coroutine routineMakeBlock;

    [SerializeField]
    private float makeDelay = 4;

    [SerializeField]
    private float makeCount = 8;

    Vector3[] vs = new Vector3[] { Vector3.up, Vector3.right, Vector3.down, Vector3.left };

    public void StartMakeBlock()
    {
        this.routineMakeBlock = StartCoroutine(IeMakeBlock());
    }

    public void ClearMakeBlock()
    {
        StopCoroutine(this.routineMakeBlock);
        this.routineMakeBlock = null;
    }

    IEnumerator IeMakeBlock()
    {
        int n = 0;

        while (true)
        {
            if (IngameManagerBase.NowInstance != null && IngameManagerBase.NowInstance.ingameState == IngameState.Play)
            {
                for (int i = 0; i < this.makeCount; i++)
                {
                    var block = ObjectPoolManager.Instance.blockPoolList[0].PopObject() as Block;
                    block.Gen(this.transform.position);
                    // n is incremented before the modulo, so the first block goes right. With 8
                    // blocks per round, the next round also starts at right.
                    block.GetComponent<Rigidbody2D>().AddForce(vs[++n % 4] * 600);
                }
            }
            yield return new WaitForSeconds(this.makeDelay);
        }
    }
}
