/*
 * Counts the coffee particles caught by a cup. At 76 particles the cup is finished:
 * levelManager.readyCups is incremented, smoke appears, and 1 second later the good smile and
 * cup-full sound play. A percentage text cloned in Start shows progress. After drawer's
 * firstDrawEnd fires, the cup restarts the level if its parent's sprite is off screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class cupController : MonoBehaviour
{
    public List<GameObject> inside;
    public bool finished;
    private bool drawed;

    public TextMesh myStatusShower;
    public Animation myStatusShowerAnim;


    private void Start()
    {
        // Subscribing here is paired with the unsubscribe in OnDestroy.
        drawer.Instance.firstDrawEnd += updateStatus;

        GameObject newO = Instantiate(UiReferences.Instance.perText, transform);
        newO.transform.position = transform.position;
        newO.SetActive(true);
        myStatusShower = newO.GetComponent<TextMesh>();
        myStatusShowerAnim = newO.GetComponent<Animation>();

        // Making the collider solid means particles produce OnCollisionEnter2D instead of passing
        // through.
        gameObject.GetComponent<Collider2D>().isTrigger = false;
    }

    void Update()
    {
        // Once firstDrawEnd has fired, the parent's sprite visibility is checked every frame.
        // drawed is cleared before the restart starts, so only one restart coroutine runs.
        if (drawed)
            if (!transform.parent.GetComponent<SpriteRenderer>().isVisible)
            {
                drawed = false;
                StartCoroutine(waitRestart());
            }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        print("Eneter Yyypp");
        if (other.gameObject.tag == "coffee" && inside.IndexOf(other.gameObject) < 0)
        {
            inside.Add(other.gameObject);
            // Removing the particle's body and circle collider leaves it frozen in place, and the
            // IndexOf check prevents the same object from being counted twice.
            Destroy(other.gameObject.GetComponent<Rigidbody2D>());
            Destroy(other.gameObject.GetComponent<CircleCollider2D>());
            if (!finished)
            {
                // The percentage is count / 0.76, truncated; for example, 38 particles show "50%"
                // and 76 show "100%".
                myStatusShower.text = (int)(inside.Count / 0.76f) + "%";
                myStatusShowerAnim["perText"].time = 0;
                myStatusShowerAnim.Play();

                if (inside.Count >= 76)
                {
                    finished = true;
                    levelManager.Instance.readyCups++;
                    Destroy(Instantiate(UiReferences.Instance.smoke, transform), 5);
                    StartCoroutine(wait());
                }

            }
        }
    }

    void updateStatus()
    {
        drawed = true;
    }

    /// <summary>
    /// Unsubscribing keeps drawer from calling back into a destroyed cup.
    /// </summary>
    private void OnDestroy()
    {
        drawer.Instance.firstDrawEnd -= updateStatus;
    }

    IEnumerator wait()
    {
        yield return new WaitForSeconds(1f);
        Destroy(Instantiate(UiReferences.Instance.smile_Good, transform), 5);
        audioManager.newCupFull();

    }

    public void ShowBadSmile(){
        Destroy(Instantiate(UiReferences.Instance.smile_Bad, transform), 5);
    }

    IEnumerator waitRestart()
    {
        yield return new WaitForSeconds(0.2f);
        levelManager.Instance.restartLevel();
    }
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "coffee" && inside.IndexOf(other.gameObject) > -1)
        {
            inside.Remove(other.gameObject);
        }
    }

    public void JustDestroyMe()
    {
        // Removes only this component; the GameObject and its children remain.
        Destroy(this);
    }
}
