using System.Collections;
using UnityEngine;

/// <summary>
/// A pet beside the hero that strikes a random live box with its Attack once a second.
/// </summary>
public class Pet : MonoBehaviour
{
    public Vector3 offset = new Vector3(-1, 0, 0);

    public void Ready()
    {
        gameObject.SetActive(true);
        transform.position = MainManager.Instance.charactor.transform.position + offset;
    }

    public void Play()
    {
        StartCoroutine(IeAttack());
    }

    IEnumerator IeAttack()
    {
        Attack attack = GetComponent<Attack>();
        while (true)
        {
            yield return new WaitForSeconds(1);
            transform.position = MainManager.Instance.charactor.transform.position + offset;
            Damaged[] targets = FindObjectsOfType<Damaged>();
            if (targets.Length > 0)
            {
                targets[Random.Range(0, targets.Length)].TriggerOn(attack);
            }
        }
    }
}
