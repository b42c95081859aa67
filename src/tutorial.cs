/*
 * Hides this object by scaling it to zero while the left mouse button is held, then restores the
 * saved scale on release.
 */
using UnityEngine;

public class tutorial : MonoBehaviour
{
    Vector3 startScale;
    // Update is called once per frame
    void Update()
    {
        if(Input.GetMouseButtonDown(0))
        {
            startScale=transform.localScale;
            transform.localScale=Vector3.zero;
        }
        if(Input.GetMouseButtonUp(0))
        {
            transform.localScale=startScale;
        }
    }

}
