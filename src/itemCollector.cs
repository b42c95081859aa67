/*
 * A menu card for a group of levels. initialize titles it with a range of ten levels from its
 * first levelItem and sums their stars. It locks the card unless the player's total stars reach 25
 * times the card's index in UIManager.allCollectors. action opens an unlocked card by showing its
 * levels and hiding every card.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class itemCollector : MonoBehaviour
{
    public List<GameObject> myLevels = new List<GameObject>();
    public GameObject content;
    public Text header, starsCount, starsToNext;
    public GameObject locker;

    public Slider slider;
    public Transform lockedText;
    public Text sliderText;

    [HideInInspector] public int firstLevelNumber;
    public bool locked;

    public int allStarsCount;
    public VerticalLayoutGroup verticalLayoutGroup;

    public void action () {
        verticalLayoutGroup.spacing = 50;
        // The interstitial is requested before the lock check, so tapping a locked card still
        // shows it.
        FindObjectOfType<UIManager>().ShowInterstitial();

        if (locked) return;

        foreach (var item in myLevels)
        {
            item.SetActive(true);
        }
        
        // This loop includes this card, so all group cards are hidden once its levels are shown.
        foreach (var item in FindObjectsOfType<itemCollector>())
        {
            item.gameObject.SetActive(false);
        }
    }

    public void initialize () {
        // levelNumber is zero-based, so 1 is added. Example: levelNumber 10 gives the header "11 -
        // 20 Levels".
        firstLevelNumber = myLevels[0].GetComponent<levelItem>().levelNumber + 1;
        header.text = firstLevelNumber.ToString() + " - " + (firstLevelNumber + 9).ToString() + " Levels";

        allStarsCount = 0;
        foreach (var item in myLevels)
        {
            allStarsCount += item.GetComponent<levelItem>().StarsCount;
        }

        starsCount.text = allStarsCount.ToString() + " / 30";

        int i = UIManager.Instance.allCollectors.IndexOf(this);
        if (i == 0) locked = false;
        else {
            // currAllStarsCount is summed by levelItem.initilize, so the levels must be
            // initialized before this runs. Example: index 2 needs 50. With 40 stars the card
            // stays locked and the slider shows 40 / 50.
            int needPersent = i * 25;
            int currentPersent = UIManager.Instance.currAllStarsCount;

            locked = currentPersent < needPersent;

            slider.minValue = 0;
            slider.maxValue = (locked)? needPersent : currentPersent;
            slider.value = currentPersent;
            sliderText.text = currentPersent + " / " + ((locked)? needPersent : currentPersent);
        }

        locker.SetActive(locked);
        content.SetActive(!locked);
    }
}
