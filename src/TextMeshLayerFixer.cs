/*
 * Puts this object's renderer on the perText sorting layer when it wakes.
 */
using UnityEngine;

public class TextMeshLayerFixer : MonoBehaviour
{
    void Awake()
    {
       gameObject.GetComponent<Renderer>().sortingLayerName="perText";
    }
}
