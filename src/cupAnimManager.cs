/*
 * Animates a cup filling. It spawns 245 particle clones at genPos, one every 0.02 seconds with up
 * to 0.2 of random offset, waits 2 seconds, then shows the full object and destroys the clones.
 * LEffect is moved to x = 15 while this runs and back to the origin afterwards. skip stops the
 * sequence early and applies the same final state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cupAnimManager : MonoBehaviour
{
    public GameObject pref;
    public GameObject full;
    public Transform genPos;
    private Coroutine cor;

    private List<GameObject> all = new List<GameObject>();
    /// <summary>
    /// 245 spawns at 0.02 seconds each take about 4.9 seconds, followed by the 2-second wait.
    /// </summary>
    private int count = 245;
    private void Start()
    {
        UiReferences.Instance.LEffect.transform.position = new Vector3(15,0,0);
        cor = StartCoroutine(generate());
    }

    IEnumerator generate()
    {
        while (count != 0)
        {
            count--;
            GameObject newO = Instantiate(pref, genPos);
            all.Add(newO);
            newO.transform.position += new Vector3(Random.Range(-0.2f, 0.2f), Random.Range(-0.2f, 0.2f), 0);
            yield return new WaitForSeconds(0.02f);
        }

        yield return new WaitForSeconds(2);

        full.SetActive(true);

        foreach (GameObject item in all)
        {
            Destroy(item);
        }
        all = new List<GameObject>();

        UiReferences.Instance.LEffect.transform.position = Vector3.zero;


    }

    public void skip()
    {
        // The coroutine may already be finished or not yet started, hence the null check.
        if(cor != null)
        StopCoroutine(cor);
        full.SetActive(true);

        foreach (GameObject item in all)
        {
            Destroy(item);
        }
        UiReferences.Instance.LEffect.transform.position = Vector3.zero;
    }


}
