/*
 * Subscribes to drawer.firstDrawEnd in Start and unsubscribes on destroy. When the event fires,
 * the Rigidbody2D becomes non-kinematic and takes the configured mass.
 */
using UnityEngine;

public class onDrawRigid : MonoBehaviour
{
    public float mass=1;
    void Start()
    {
        drawer.Instance.firstDrawEnd+=EnablePhysics;
    }
    void OnDestroy()
    {
        drawer.Instance.firstDrawEnd-=EnablePhysics;
    }
    public void EnablePhysics()
    {
        gameObject.GetComponent<Rigidbody2D>().isKinematic=false;
        gameObject.GetComponent<Rigidbody2D>().mass=mass;
    }
}
