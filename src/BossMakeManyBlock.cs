/*
 * Releases a burst of makeCount blocks from the first pool every makeDelay seconds, with no check
 * of the game state.
 */
using UnityEngine;
using System.Collections;

public class BossMakeManyBlock : MonoBehaviour
{
    [SerializeField]
    int makeCount = 8;
    [SerializeField]
    int makeDelay = 8;

    void Start()
    {
        StartCoroutine(IeGen());
    }

    IEnumerator IeGen()
    {
        while (true)
        {
            // makeDelay is an int, so the interval is in whole seconds. The defaults give eight
            // blocks every eight seconds.
            yield return new WaitForSeconds(makeDelay);

            for (int i = 0; i < makeCount; i++)
            {
                Block block = ObjectPoolManager.Instance.blockPoolList[0].PopObject() as Block;
                block.Gen(transform.position);
                block.GetComponent<Rigidbody2D>().AddForce(new Vector2(UnityEngine.Random.Range(-750f, 750f), UnityEngine.Random.Range(200f, 600f)));
            }
        }

    }
}
