/*
 * A one-shot collision trigger. The first 2D collision with an object whose tag is in tags sets
 * used and invokes action after actionDelay seconds, and later collisions are ignored.
 * restartLevel and invisibleEffect are meant as targets for that event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;

public class collCaller : MonoBehaviour
{
    public UnityEvent action;
    public List<string> tags = new List<string>();
    public float actionDelay;
    public bool used;
    void OnCollisionEnter2D(Collision2D other)
    {
        if (used)
            return;

        // IndexOf returns a value of 0 or more only for a listed tag, so an empty list never
        // fires.
        if (tags.IndexOf(other.gameObject.tag) >= 0)
        {
            used = true;
            StartCoroutine(act());
        }
    }

    private IEnumerator act(){
        yield return new WaitForSeconds(actionDelay);
        
        if(action != null)
            action.Invoke();
    }
    public void restartLevel()
    {
        levelManager.Instance.restartLevel();
    }

    public void invisibleEffect()
    {
        // Plays the default clip only when one isn't already playing, so repeated calls don't
        // restart it.
        if (GetComponent<Animation>() != null)
        {
            if(GetComponent<Animation>().isPlaying)
            return;
            print("^^^^^^^^^^^ " + Time.deltaTime);
            GetComponent<Animation>().Play();
        }
    }
}
