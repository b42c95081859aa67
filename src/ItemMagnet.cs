/*
 * When a body tagged targetTag hits this object, it plays the effects, tints the back sprite,
 * strips the body's Rigidbody2D and destroys the body after 0.5 seconds. Until then, Update slides
 * it toward this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemMagnet : MonoBehaviour
{
    public string targetTag;
    public SpriteRenderer backSp;
    public Animation effect;
    public Animation firstEffect;

    List<GameObject> colledOthers = new List<GameObject>();

    bool first;
    void OnCollisionEnter2D (Collision2D other) {
        if (other.gameObject.tag == targetTag) {
            // firstEffect plays only on the first matching hit during this component's life.
            if (!first) {
                firstEffect.Play();
                first = true;
            }
            backSp.color = new Color(0.45f, 0.26f, 0.18f);
            effect.Play();
            colledOthers.Add(other.gameObject);

            Destroy(other.gameObject.GetComponent<Rigidbody2D>());
            Destroy(other.gameObject, 0.5f);
        }
    }

    void Update () {
        foreach (GameObject item in colledOthers)
        {
            // Destroyed items stay in the list as null, so they are skipped here. Each caught item
            // moves at most 0.02 units per frame.
            if (item != null) item.transform.position = Vector3.MoveTowards(item.transform.position, transform.position, 0.02f);
        }
    }
}
