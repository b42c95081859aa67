/*
 * Spawns one smoke effect as a child, 0.9 units above this object at scale 3, and destroys it
 * after five seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class smokeEffecter : MonoBehaviour
{
    public GameObject pref;
    void Start()
    {
        StartCoroutine(smoke());
    }
    IEnumerator smoke()
    {
        var effect=Instantiate(pref,transform);
        effect.transform.position=transform.position+Vector3.up*0.9f;
        effect.transform.localScale=new Vector3(3,3,1);
        Destroy(effect,5);
        yield return new WaitForSeconds(Random.Range(0f,0.5f));
    }
}
