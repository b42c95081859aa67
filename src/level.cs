/*
 * Level asset: content prefab, cup count, and the drawer's total line-length limit.
 */
using UnityEngine;

public class level : ScriptableObject
{
    public string levelName;
    [TextArea]
    public string description;
    public GameObject content;
    public int cupsCount;
    public float maxLineDis;
}
