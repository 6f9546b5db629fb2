/*
 * While objects tagged "box" stay in this trigger, pushes them away from its center with a force
 * of 70 times their offset.
 */
using UnityEngine;

public class BlueBox : MonoBehaviour
{
    private void OnTriggerStay2D(Collider2D col)
    {
        if (col.tag.Equals("box"))
        {
            col.GetComponent<Rigidbody2D>().AddForce((col.transform.position - this.transform.position) * 70f);
        }
    }
}
