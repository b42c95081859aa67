/*
 * Builds the level-select list from saved progress, starts and advances levels, and drives ads,
 * hints and analytics around them. reShowLevels rebuilds the level items and their group
 * collectors from howManyLevels. nextLevel normally loads the next level through levelManager. At
 * every tenth saved level it first checks a star gate, and if too few stars have been earned it
 * sends the player back to the level list instead. Interstitials show on every third request
 * unless the removeads pref is set. The rewarded-video dialog blocks drawing until it is closed or
 * a reward opens the hint. Instance is set in Awake so levelManager can read the lists and
 * howManyLevels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    [Header("Level settings")]
    public Transform levelsTable;
    public GameObject levelItem_prototype;
    public GameObject levelCollector_prototype;
    public int howManyLevels;
    /// <summary>
    /// Filled by reShowLevels with one entry per level index. levelManager.win initializes every
    /// entry again after saving results.
    /// </summary>
    [HideInInspector]public List<levelItem> allItems=new  List<levelItem>();
    /// <summary>
    /// Holds one collector per group of ten levels. The sum of their allStarsCount values is the
    /// progress that nextLevel checks against the star gate.
    /// </summary>
    public List<itemCollector> allCollectors=new  List<itemCollector>();
    [HideInInspector]public int lastLevelEver;
    private float sliderLastPos;
    public static UIManager Instance;
    /// <summary>
    /// Static so levelManager can clear it too. It is set false whenever a level starts.
    /// </summary>
    public static bool isMenu=true;
    public int currAllStarsCount;
    public GameObject rateDialog;
    public GameObject menuDetials;
    public GameObject nativeAd;
    public VerticalLayoutGroup verticalLayoutGroup;
    public Text infiText;
    public levelManager levelManager;
    public GameObject watchVideoDialog;
    public Button watchButton;
    void Awake()
    {
        Instance=this;
       
    }
    void Start()
    {
        // Grants one extra hint once more than 24 hours have passed since the stored hint time. On
        // the very first run isTimePast only records the time and returns false.
        if (timeManager.isTimePast(24, new PrefKeys().idTimeOfNewHint))
        {
            // The default of 3 matches the starting hint count that levelManager.openHint assumes.
            PlayerPrefs.SetInt(new PrefKeys().myHintsCount, PlayerPrefs.GetInt(new PrefKeys().myHintsCount, 3) + 1);
            // FindObjectsOfTypeAll also returns inactive objects, so hint counters on hidden
            // panels are refreshed as well.
            var datas = Resources.FindObjectsOfTypeAll(typeof(dataFromPref));
            foreach (dataFromPref d in datas)
                d.UpdateStatus();
            UiReferences.Instance.newHintWindow.SetActive(true);
        }

        reShowLevels();
        menuDetials.SetActive(true);
        GameAnalyticsSDK.GameAnalytics.Initialize();
        if (PlayerPrefs.GetInt("removeads", 0) == 0)
        {
            AdManager.Instance.ShowBanner();
        }
    }
    public void shareMyGame()
    {
        var app_url="https://play.google.com/store/apps/details?id=com.example.Coffeetime";
        NativeShare.Share("Check out this new game Coffee Time!"+app_url,null,null,"","text/plain",false,"Select sharing app");
    }
    public void RateMyGame()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.Coffeetime");
        PlayerPrefs.SetInt(UiReferences.KEY_RATE_SKIP,1);
    }
    /// <summary>
    /// Destroys every child of levelsTable and rebuilds all level items and collectors from
    /// scratch, resetting currAllStarsCount. Because nothing is kept between calls, it can be run
    /// again to redraw the list.
    /// </summary>
    public void reShowLevels()
    {
        currAllStarsCount=0;
        allItems.Clear();
        allCollectors.Clear();
        // Children are gathered into a list before destroying them. Destroy only takes effect at
        // the end of the frame, so the old children still sit under levelsTable for the rest of
        // this call.
        var destroy=new List<GameObject>();
        for(int i=0;i<levelsTable.childCount;i++)
        destroy.Add(levelsTable.GetChild(i).gameObject);
        foreach(var a in destroy)
        {
            Destroy(a);
        }
        // The highest unlocked level index from prefs, which is 0 on a first run.
        lastLevelEver=PlayerPrefs.GetInt(new PrefKeys().currLevel,0);
        int inGroup=0;
        // inGroup counts 0 to 9 within a group; a new collector is created when it is 0, so levels
        // 0 to 9 go to the first, 10 to 19 to the second.
        for(int i=0;i<howManyLevels;i++)
        {
            if(inGroup==0)
            {
                allCollectors.Add(Instantiate(levelCollector_prototype,levelsTable).GetComponent<itemCollector>());
                allCollectors[allCollectors.Count-1].verticalLayoutGroup=verticalLayoutGroup;
            }
            else if(inGroup==9)
            {
                // Set to -1 so that the increment at the end of the loop brings it to 0, which
                // makes the next level open a new collector.
                inGroup=-1;
            }
            var a=Instantiate(levelItem_prototype,levelsTable);
            allItems.Add(a.GetComponent<levelItem>());
            // Each level object is parented to levelsTable directly and is also listed in the
            // myLevels of the current collector.
            allCollectors[allCollectors.Count-1].myLevels.Add(a);
            a.GetComponent<levelItem>().levelNumber=i;
            a.GetComponent<levelItem>().initilize();
            // Items start hidden. LevelsWindowCansel and nextLevel later switch between showing
            // the collectors and showing the items.
            a.SetActive(false);
            inGroup++;
           
        }
        // Collectors are initialized only after every item exists, so each collector sees its
        // complete myLevels list.
        foreach(var a in allCollectors)
        {
            a.initialize();
        }
    }
    /// <summary>
    /// Back action for the levels window. If the first collector is active, it closes the window
    /// and returns to the start screen. Otherwise it hides all items and shows every collector
    /// again. allCollectors[0] must exist, so reShowLevels must have run with howManyLevels above
    /// zero.
    /// </summary>
    public void LevelsWindowCansel()
    {
        verticalLayoutGroup.spacing=120;
        if(allCollectors[0].gameObject.activeSelf)
        {
        UiReferences.Instance.levelsWindow.SetActive(false);
        UiReferences.Instance.StartUI.SetActive(true);
        UiReferences.Instance.menuDetials.SetActive(true);
        }
        else
        {
            foreach(var a in allItems)
            {
                a.gameObject.SetActive(false);
            }
            foreach(var a in allCollectors)
            {
                a.gameObject.SetActive(true);    
            }
        }
    }
    public void startGame()
    {
          // nextLevel also calls ShowInterstitial, so starting a game from the menu advances the
          // interstitial counter by two.
          nextLevel(false);
          Debug.Log("Start game");
          GameAnalyticsSDK.GameAnalytics.NewProgressionEvent (GameAnalyticsSDK.GAProgressionStatus.Start, "game");
          menuDetials.SetActive(false);
          ShowInterstitial();
          isMenu=false;
    }
    /// <summary>
    /// Kept only in memory, so it starts at zero whenever this component is created.
    /// </summary>
    int interstitialCount = 0;
    /// <summary>
    /// Shows an interstitial on every third counted call. Calls 1 and 2 only count, and call 3
    /// shows the ad and resets the counter to 0. Nothing is counted while removeads is set.
    /// </summary>
    public void ShowInterstitial()
    {
        if (PlayerPrefs.GetInt("removeads", 0) == 0)
        {
            interstitialCount++;
            if (interstitialCount == 3)
            {
                AdManager.Instance.ShowInterstitial(null);
                interstitialCount = 0;
            }
        }
    }
    /// <summary>
    /// Ignored after a win. Otherwise it stops the running level: it removes coffeeGenerator
    /// components, strips Rigidbody2D from objects tagged coffee so physics no longer moves them,
    /// blocks drawing and switches the audio to the menu. It then reports a progression complete
    /// with a score of 0.
    /// </summary>
    public void goToHome()
    {
        if(levelManager.Instance.wined)
        return ;
        anManager.goToHome();
        var generators=FindObjectsOfType<coffeeGenerator>();
        foreach(var a in generators)
        {
            Destroy(a);
        }
        var coffeeItems=GameObject.FindGameObjectsWithTag("coffee");
        foreach(var a in coffeeItems)
        {
            Destroy(a.GetComponent<Rigidbody2D>());
        }
        drawer.Instance.canDraw=false;
        audioManager.StartedMenu();
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent (GameAnalyticsSDK.GAProgressionStatus.Complete, "game",0);
        if (watchVideoDialog.activeSelf)
            watchVideoDialog.SetActive(false);
    }
    /// <summary>
    /// Called by levelManager.waitWin two seconds after a level is won. It reports the kept star
    /// count to analytics.
    /// </summary>
    public void win()
    {
        anManager.win();
        drawer.Instance.canDraw=false;
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent (GameAnalyticsSDK.GAProgressionStatus.Complete, "game",levelManager.Instance.currStarCount);
        if (watchVideoDialog.activeSelf)
            watchVideoDialog.SetActive(false);
    }
    /// <summary>
    /// If the saved current level is a multiple of ten, a star gate applies: each full ten requires
    /// another 25 stars across all collectors. For example, saved level 20 needs 2 × 25 = 50 stars.
    /// With fewer stars, the levels window and menu buttons are shown instead of a level. Saved
    /// level 0 passes the modulo test with a requirement of 0, so it always loads.
    /// </summary>
    public void nextLevel(bool type=true)
    {
        if(PlayerPrefs.GetInt(new PrefKeys().currLevel)%10==0)
        {
            int stars=0;
            // Counts the multiples of ten up to the saved level, which equals level / 10 for
            // non-negative values.
            for(int i=1;i*10<=PlayerPrefs.GetInt(new PrefKeys().currLevel);i++)
            {
                stars++;
            }
            stars=stars*25;
            int currentProgress=0;
            foreach(var a in Instance.allCollectors)
            {
                currentProgress+=a.allStarsCount;
            }
            if(currentProgress<stars)
            {
                UiReferences.Instance.levelsWindow.SetActive(true);
                foreach(var a in allItems)
                {
                    a.gameObject.SetActive(false);
                }
                foreach(var a in allCollectors)
                {
                    a.gameObject.SetActive(true);    
                }   
               UiReferences.Instance.startButton.SetActive(true);
               UiReferences.Instance.levelButton.SetActive(true);
               UiReferences.Instance.rateButton.SetActive(true);
               UiReferences.Instance.SettingsButton.SetActive(true);
               foreach(var a in anManager.Instance.buttonExits)
               {
                    a["buttonExit"].time=0;
                    a["buttonExit"].speed=-1;
                    a.Play("buttonExit");
               }
            audioManager.StartedGamePlay();
            audioManager.winPlay(false);
            audioManager.StartedMenu();
            anManager.Instance.programist.AnimationState.SetAnimation(0,"nul",false);
            anManager.Instance.wining=false;
            }
            else
            {
            audioManager.StartedGamePlay();
            anManager.nextLevel();
            levelManager.Instance.loadLevel();
            UiReferences.Instance.StartUI.SetActive(false);
            UiReferences.Instance.skipAnimationButton.SetActive(true);
            }
        }
        else
        {
        audioManager.StartedGamePlay();
         anManager.nextLevel();
        levelManager.Instance.loadLevel();
        UiReferences.Instance.StartUI.SetActive(false);
        UiReferences.Instance.skipAnimationButton.SetActive(true);
        }
        // These steps run on both branches. So even a blocked advance hides the win screen, counts
        // toward an interstitial and logs a progression start.
        UiReferences.Instance.menuDetials.SetActive(false);
        isMenu=false;
         UiReferences.Instance.WinUI.SetActive(false);
        ShowInterstitial();
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent (GameAnalyticsSDK.GAProgressionStatus.Start, "game");
    }
    public void OpenUrl(string link)
    {
        Application.OpenURL(link);
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            win();
        }
    }
    public void hideMaxes()
    {
        foreach(var a in allItems)
        {
            a.min.SetActive(true);
        }
    }
    /// <summary>
    /// Keeps only the latest y position in memory. saveSliderLastPos writes it to prefs, and
    /// resetSliderLastPosition applies it to levelsTable.
    /// </summary>
    public void sliderSaver(Transform inp)
    {
            sliderLastPos=inp.localPosition.y;
    }
    public void saveSliderLastPos()
    {
            PlayerPrefs.SetFloat(new PrefKeys().sliderLastPos,sliderLastPos);
    }
    public void resetSliderLastPosition()
    {
        // -9999 marks that no position was ever saved, and in that case levelsTable is left where
        // it is.
        float lastPos=PlayerPrefs.GetFloat(new PrefKeys().sliderLastPos,-9999);
        if(lastPos!=-9999)
        {
        levelsTable.localPosition=new Vector2(levelsTable.localPosition.x,lastPos);
        }
    }

    /// <summary>
    /// Does nothing while removeads is set. On success, OnRewardedVideoSuccess opens the hint
    /// without spending from the hint count.
    /// </summary>
    public void OnClickRewarded()
    {
        if (PlayerPrefs.GetInt("removeads", 0) == 0)
        {
            AdManager.Instance.ShowRewardedVideo(OnRewardedVideoSuccess, OnRewardedVideoFailed);
        }
    }

    /// <summary>
    /// Opens the hint through levelManager.OnOpenHint, which skips the hint-count check and
    /// decrement. It then enables drawing again, closes the dialog and brings back the banner.
    /// </summary>
    void OnRewardedVideoSuccess(GoogleMobileAds.Api.Reward e)
    {
        this.levelManager.OnOpenHint();
        drawer.Instance.canDraw = true;
        watchVideoDialog.SetActive(false);
        AdManager.Instance.ShowBanner();
    }

    void OnRewardedVideoFailed()
    {
    }

    /// <summary>
    /// Blocks drawing while the dialog is open. If no rewarded video is ready yet, the button is
    /// disabled and shows loading while WatchRoutine polls every two seconds.
    /// </summary>
    public void ShowWatchVideoDialog()
    {
        drawer.Instance.canDraw = false;
        watchVideoDialog.SetActive(true);
        if (AdManager.Instance.IsRewardedVideoLoaded(true))
        {
            watchButton.interactable = true;
            watchButton.GetComponentInChildren<Text>().text = "watch";
        }
        else
        {
            isWatch = false;
            watchButton.interactable = false;
            watchButton.GetComponentInChildren<Text>().text = "loading";
            StartCoroutine(WatchRoutine());
        }
    }

    /// <summary>
    /// Setting isWatch ends the WatchRoutine polling chain at its next check.
    /// </summary>
    public void OnClickNoWatchVideo()
    {
        isWatch = true;
        drawer.Instance.canDraw = true;
        watchVideoDialog.SetActive(false);
    }
    /// <summary>
    /// Becomes true once polling should stop, either because a video has loaded or because the
    /// player declined.
    /// </summary>
    bool isWatch;
    /// <summary>
    /// Each run waits two seconds. If a video is loaded it enables the button; otherwise it starts
    /// a fresh copy of itself while isWatch is still false.
    /// </summary>
    IEnumerator WatchRoutine()
    {
        yield return new WaitForSeconds(2);
        if (AdManager.Instance.IsRewardedVideoLoaded(true))
        {
            isWatch = true;
            watchButton.interactable = true;
            watchButton.GetComponentInChildren<Text>().text = "watch";
        }
        else if (!isWatch)
        {
            StartCoroutine(WatchRoutine());
        }
    }
    public void OnClickMoreGames()
    {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
    }
}
