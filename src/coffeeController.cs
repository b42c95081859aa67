/*
 * Caps the speed of a coffee particle's Rigidbody2D at 5 units per second on each physics step,
 * and removes the particle from levelManager's list once it leaves every camera's view.
 */
using System.Collections.Generic;
using UnityEngine;

public class coffeeController : MonoBehaviour
{
    private readonly float maxSpeed = 5;

    private Rigidbody2D rigidbody;

    void Awake()
    {
        rigidbody = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        // This null check matters because cupController destroys the Rigidbody2D of caught
        // particles.
        if (rigidbody != null)
        {
            rigidbody.velocity = Vector3.ClampMagnitude(rigidbody.velocity, maxSpeed);
        }
    }

    public void OnBecameInvisible()
    {
        // The particle is always unlisted, but it is destroyed 0.4 seconds later only if the level
        // has not been won yet.
        levelManager.Instance.allCoffeItems.Remove(gameObject.transform);
        if (!levelManager.Instance.wined)
            Destroy(gameObject, 0.4f);
    }
}
