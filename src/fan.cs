/*
 * Pushes rigidbodies whose tag is in tags with direction as a force when they enter its trigger,
 * and shows an air stream across its width. Start records the local scale as the fan's width and
 * height and starts eff. eff spawns a fanElement at the left edge, at a random height within half
 * the height, every 0.05 to 0.1 seconds. Update moves each element toward the right edge at 5
 * units per second and destroys it on arrival. StopFan and OnDestroy remove what remains.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class fan : MonoBehaviour
{
    public Vector3 direction;
    public List<string> tags = new List<string>();
    Vector3 size;
    Coroutine effect;

    /// <summary>
    /// Removes the stream elements, stops spawning, then removes this component, so no further
    /// pushes happen.
    /// </summary>
    public void StopFan () {
        foreach (Transform item in allEffectItems)
        {
            Destroy(item.gameObject);
        }
        StopCoroutine(effect);
        Destroy(this);
    }

    private void OnDestroy() {
        foreach (Transform item in allEffectItems)
        {
            if (item != null) Destroy(item.gameObject);
        }
    }
    List<Transform> allEffectItems = new List<Transform>();
    void Update () {
        List<Transform> removes = new List<Transform>();

        foreach (Transform item in allEffectItems)
        {
            Vector3 ofsett = item.position;
            // Target x is the right edge minus 0.05; y is kept. Example: fan x 0 and scale x 2
            // give a spawn x of -0.95 and a target x of 0.95.
            ofsett.x = transform.position.x + size.x/2 - 0.05f;
            item.transform.position = Vector3.MoveTowards(item.transform.position, ofsett, Time.deltaTime * 5);


            // MoveTowards returns the target itself once it is within one step, so this equality
            // check does catch arrival.
            if (item.transform.position == ofsett) removes.Add(item);
        }

        // Removal happens in a second loop because allEffectItems cannot change while the loop
        // above enumerates it.
        foreach (Transform item in removes)
        {
            allEffectItems.Remove(item);
            Destroy(item.gameObject);
        }
    }

    void Start () {
        size = transform.localScale;
        effect = StartCoroutine(eff());
    }

    IEnumerator eff () {
        while (true) {
            GameObject ob = Instantiate(UiReferences.Instance.fanElement);
            ob.transform.position = transform.position - new Vector3(size.x/2,0,0)
                + new Vector3(0,(UnityEngine.Random.Range(0,2) == 0)? -UnityEngine.Random.Range(0f,size.y/2): UnityEngine.Random.Range(0f,size.y/2),0) + new Vector3(0.05f, 0, 0);
            allEffectItems.Add(ob.transform);
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.05f,0.1f));
        }
    }

    void OnTriggerEnter2D (Collider2D other) {
        // The force is applied once, on entry, not while the body stays inside.
        if (tags.IndexOf(other.gameObject.tag) >= 0 && other.gameObject.GetComponent<Rigidbody2D>() != null) other.gameObject.GetComponent<Rigidbody2D>().AddForce(direction);
    }
}
