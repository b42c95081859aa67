/*
 * One level button in the menu. initilize unlocks it when the previous level has a saved stat,
 * then reads this level's stars, percent and play count from PlayerPrefs, using keys from PrefKeys
 * followed by levelNumber. It also adds the stars to UIManager's running total and fills the star
 * icons and texts. action loads the level and switches the UI from menu to gameplay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class levelItem : MonoBehaviour
{
    public GameObject content;
    public int levelNumber;
    public GameObject locker;
    public List<GameObject> stars_1 = new List<GameObject>();
    public List<GameObject> stars_2 = new List<GameObject>();
    public List<GameObject> stars_3 = new List<GameObject>();
    public List<Text> headerTexts = new List<Text>();
    public List<Text> persentsTexts = new List<Text>();
    public List<Text> playesCount = new List<Text>();
    public GameObject min;
    public bool locked = true;
    [HideInInspector] public int StarsCount;
    

    public void initilize() {
        if (levelNumber == 0)  locked = false;
        else if (PlayerPrefs.GetInt(new PrefKeys().level_stat + (levelNumber-1), -1)>= 0) locked = false;
        else locked = true;

        locker.SetActive(locked);
        content.SetActive(!locked);
        
        StarsCount = PlayerPrefs.GetInt(new PrefKeys().level_stat + levelNumber);
        // The total keeps growing, and itemCollector.initialize compares it with each group's
        // threshold.
        UIManager.Instance.currAllStarsCount += StarsCount;


        // Example: StarsCount 2 shows the stars_1 and stars_2 icons and hides stars_3.
        foreach (GameObject item in stars_1)
        {
            item.SetActive((StarsCount >=1));
        }
        foreach (GameObject item in stars_2)
        {
            item.SetActive((StarsCount >=2));
        }
        foreach (GameObject item in stars_3)
        {
            item.SetActive((StarsCount >=3));
        }
        
        foreach (Text item in headerTexts)
        {
            item.text = (levelNumber+1).ToString();
        }
    float persent = PlayerPrefs.GetFloat(new PrefKeys().level_persent + levelNumber ,0);

        foreach (Text item in persentsTexts)
        {
            // A stored 0, or no stored value, shows "-" instead of "0%".
            item.text = (persent == 0) ? "-" : persent.ToString() + "%";
        }

        int pc = PlayerPrefs.GetInt(new PrefKeys().level_playes_count + levelNumber, 0);
        foreach (Text item in playesCount)
        {
            item.text = pc.ToString();
        }
    }

    public void action () {
        // Tapping a locked level does nothing: no UI change and no load.
        if (locked) return;
        
        UiReferences.Instance.levelsWindow.SetActive(false);
        UiReferences.Instance.StartUI.SetActive(false);
        UiReferences.Instance.skipAnimationButton.SetActive(true);
        
        levelManager.Instance.loadLevel(levelNumber);
        anManager.sleep();
        audioManager.StartedGamePlay();
        UiReferences.Instance.menuDetials.SetActive(false);
        UIManager.isMenu = false;
    }
}
