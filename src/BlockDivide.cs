/*
 * Divide takes divideCount blocks from the chosen pool, spawns each at this position, and throws
 * it with a random force of −500 to 500 sideways and 150 to 400 upward.
 */
using UnityEngine;

public class BlockDivide : MonoBehaviour
{
    [SerializeField]
    int divideBlockIndex;

    [SerializeField]
    int divideCount = 1;

	public void Divide()
    {
        for (int i = 0; i < divideCount; i++)
        {
            var block = ObjectPoolManager.Instance.blockPoolList[divideBlockIndex].PopObject() as Block;
            block.Gen(this.transform.position);
            block.GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-500f, 500f), Random.Range(150f, 400f)));
        }
    }
}
