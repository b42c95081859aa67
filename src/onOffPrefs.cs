/*
 * Sets its object active at wake from an int pref, with ifValue0 giving the state when the pref is
 * 0. action stores the value that flips this state.
 */
using UnityEngine;
public class onOffPrefs : MonoBehaviour
{
    public string adress;
    public bool ifValue0;
    void Awake()
    {
        gameObject.SetActive(PlayerPrefs.GetInt(adress)==0?ifValue0:!ifValue0);
    }
    public void action()
    {
        PlayerPrefs.SetInt(adress,ifValue0?1:0);
    }
}
