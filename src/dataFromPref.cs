/*
 * Fills a Text with the PlayerPrefs value under key, replacing "%W%" in template. The first of
 * typeInt, typeString or typeFloat that is set chooses the read, and the matching default is used
 * when the key is missing; for example, "Level %W%" with a stored int 4 becomes "Level 4". If none
 * is set, the text is left unchanged. UpdateStatus reruns the same read after a pref changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class dataFromPref : MonoBehaviour
{
    public string key;
    public Text ResultArea;
    public string template;
    public bool typeInt;
    public int defInt;
    public bool typeString;

    public string defString;
    public bool typeFloat;
    public float defFloat;
    
    void Awake()
    {
        if(typeInt)
            ResultArea.text =  template.Replace("%W%", PlayerPrefs.GetInt(key, defInt).ToString());
        else if(typeString)
            ResultArea.text =  template.Replace("%W%", PlayerPrefs.GetString(key, defString));
        else if(typeFloat)
            ResultArea.text =  template.Replace("%W%", PlayerPrefs.GetFloat(key, defFloat).ToString());
    }

    public void UpdateStatus(){
        Awake();
    }
}
