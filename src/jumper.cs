/*
 * When a body whose tag is in tags leaves contact, its Rigidbody2D velocity is multiplied by
 * seven.
 */
using System.Collections.Generic;
using UnityEngine;

public class jumper : MonoBehaviour
{
    public List<string> tags = new List<string>();
    public void OnCollisionExit2D (Collision2D other) {
        if (tags.IndexOf(other.gameObject.tag) >= 0 && other.gameObject.GetComponent<Rigidbody2D>() != null) other.gameObject.GetComponent<Rigidbody2D>().velocity *= 7;
    }
}
