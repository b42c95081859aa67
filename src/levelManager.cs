/*
 * Loads, restarts and completes levels. A level asset is loaded from Resources by index, its
 * content prefab is instantiated, and the cup count, used line length and star count are reset.
 * Writes to currLeng move the length slider and drop stars at fixed fractions of the level's
 * maxLineDis. Setting readyCups equal to currCupsCount triggers win. win saves the best stars and
 * percent, advances the saved current level and hands off to UIManager.win after two seconds.
 * Hints are the objects tagged hint in the loaded level, shown or hidden as a group.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class levelManager : MonoBehaviour
{
    [HideInInspector] public level currentLevel;
    public GameObject currLevelObject;
    [HideInInspector] public int currLevelInt{ get { return currLevelInt_; } set { currLevelInt_ = value; } }
    public int currLevelInt_;
    public bool wined;
    private int readyCups_;
    /// <summary>
    /// Setting it equal to currCupsCount calls win. loadLevel and restartLevel assign currCupsCount
    /// first and then set this to 0, so the reset only matches when currCupsCount is 0.
    /// </summary>
    public int readyCups{ 
        get
        {
            return readyCups_;
        }
        set
        {
            readyCups_ = value;
            if(value==currCupsCount)
            {
                win();
            }
        }
    }
    public int currCupsCount;
    public static levelManager Instance;

    private float currLeng_;
    /// <summary>
    /// This is the used line length. The slider shows the part that remains, which is maxLineDis
    /// minus the value.
    /// </summary>
    public float currLeng
    {
        get {
            return currLeng_;
        }
        set{
            currLeng_=value;
            UiReferences.Instance.lengthSlider.value=currentLevel.maxLineDis-value;
            // Stars are lost once the used length passes 28%, 50% and 90% of maxLineDis. With
            // maxLineDis 100, the thresholds are 28, 50 and 90. The three checks run in sequence,
            // so one large jump can drop several stars in a single set.
            float first=currentLevel.maxLineDis-(0.72f*currentLevel.maxLineDis);
            float second=currentLevel.maxLineDis-(0.5f*currentLevel.maxLineDis);
            float third=currentLevel.maxLineDis-(0.1f*currentLevel.maxLineDis);
            if (currStarCount == 3 && value>first) // если первую звезду ты потерял
            {
                currStarCount = 2;
                UiReferences.Instance.StarOne.Play();
            }
            if (currStarCount == 2 && value>second) // если вторую звезду ты потерял
            {
                currStarCount = 1;
                UiReferences.Instance.StarTwo.Play();
            }
            if (currStarCount == 1 && value>third) // если третью звезду ты потерял
            {
                currStarCount = 0;
                UiReferences.Instance.StarThree.Play();
            }
        }
    }
    public Coroutine itemCounting;
    public  List<Transform> allCoffeItems=new List<Transform> ();
    public GameObject[] hints;
    public Coroutine winCorotune;
    /// <summary>
    /// Does nothing on level 0. With no hints left and none open, it offers the rewarded video
    /// unless removeads is set. An already open hint costs nothing. Otherwise it spends one hint
    /// from a default of 3, saves, refreshes the dataFromPref labels and shows the hint.
    /// </summary>
    public void openHint()
    {
        if(currLevelInt==0)
        {
            return;
        }
        if(PlayerPrefs.GetInt(new PrefKeys().myHintsCount,3)<=0&&!hintOpened)
        {
             if(PlayerPrefs.GetInt("removeads",0)==0)
             {
                uIManager.ShowWatchVideoDialog();
             }
            return ;
        }
        if(hintOpened)
        {
            return;
        }
        PlayerPrefs.SetInt(new PrefKeys().myHintsCount,PlayerPrefs.GetInt(new PrefKeys().myHintsCount,3)-1);
        PlayerPrefs.Save();
        dataFromPref[] labels=FindObjectsOfType<dataFromPref>();
        foreach(var a in labels)
        {
            a.UpdateStatus();
        }
        hint(true);
    }
    /// <summary>
    /// Same display path as openHint, but without the count checks or the decrement. UIManager uses
    /// it after a rewarded video.
    /// </summary>
    public void OnOpenHint()
    {
        dataFromPref[] labels=FindObjectsOfType<dataFromPref>();
        foreach(var a in labels)
        {
            a.UpdateStatus();
        }
        hint(true);
    }
    /// <summary>
    /// Sets hintOpened and shows or hides every hint object. When a destroyed entry is found, the
    /// array is rebuilt without nulls and the loop restarts from index 0 through i = -1.
    /// </summary>
    public void hint(bool status)
    {
        hintOpened=status;
        for(int i=0;i<hints.Length;i++)
        {
            if(hints[i]==null)
            {
                List<GameObject> existing=new List<GameObject>();
                foreach(var a in hints)
                {
                    if(a!=null)
                    {
                        existing.Add(a);
                    }
                }
                hints=existing.ToArray();
                i=-1;
            }
            else
            {
               hints[i].SetActive(status);
            }
        }
        if(hints.Length!=0)
        {
          hints[0].gameObject.SetActive(status);
        }
        
    }
    public Coroutine hintCorotune;
    public bool hintOpened;
    /// <summary>
    /// FindGameObjectsWithTag returns only active objects, so the hints must be active in the
    /// freshly instantiated level when this runs.
    /// </summary>
    public void hintSetup(bool type=false)
    {
        hints=GameObject.FindGameObjectsWithTag("hint");
        hint(type);
    }
    public UIManager uIManager;
    void Awake()
    {
        Instance=this;
    }
    /// <summary>
    /// Replays the current level from the win screen. loadLevel counts it as another play.
    /// </summary>
    public void  restartOnWin()
    {
          audioManager.StartedGamePlay();
          anManager.nextLevel();
          Instance.loadLevel(currLevelInt);
          UiReferences.Instance.menuDetials.SetActive(false);
          UIManager.isMenu=false;
          UiReferences.Instance.WinUI.SetActive(false);
          uIManager.ShowInterstitial();
    }
    public void stopCountingItems()
    {
        if(itemCounting!=null)
        {
            StopCoroutine(itemCounting);
        }
    }
    public void countingCoffeItems()
    {
        itemCounting=StartCoroutine(startCountingCoffeItems());
    }
    /// <summary>
    /// Polls once per frame. Once allCoffeItems falls to 90 or fewer, every cup gets a shocked
    /// smile for ten seconds. At 75 or fewer, every cup gets a bad smile, and after 3.5 seconds the
    /// level restarts. stopCountingItems cancels it on load, restart and win.
    /// </summary>
    IEnumerator startCountingCoffeItems()
    {
        while (allCoffeItems.Count>90)
        {
            yield return null;
        }
        var allCups=FindObjectsOfType<cupController>();
        foreach(var a in allCups)
        {
            var smile=Instantiate(UiReferences.Instance.smile_Shocked,a.gameObject.transform);
            smile.transform.position=a.gameObject.transform.position;
            Destroy(smile,10);
        }
        while (allCoffeItems.Count>75)
        {
            yield return null;
        }
         allCups=FindObjectsOfType<cupController>();
        foreach(var a in allCups)
        {
            var smile=Instantiate(UiReferences.Instance.smile_Bad,a.gameObject.transform);
             smile.transform.position=a.gameObject.transform.position;
            Destroy(smile,10);
        }
        yield return new WaitForSeconds(3.5f);
        restartLevel();
       
    }
    public void loadLevel()
    {
        loadLevel(PlayerPrefs.GetInt(new PrefKeys().currLevel));
    }
    public void loadLevel(int levelId)
    {
        stopCountingItems();
        currLevelInt=levelId;
        PlayerPrefs.SetInt(new PrefKeys().level_playes_count+currLevelInt,PlayerPrefs.GetInt(new PrefKeys().level_playes_count+currLevelInt)+1);
        UiReferences.Instance.skipText.text=" << Level "+(levelId+1).ToString();
        if(currLevelObject!=null)
        {
            Destroy(currLevelObject);
            // Clears the old level's hints so that hint never touches destroyed objects.
            hints=new GameObject[0];
        }
        wined=false;
        drawer.Instance.started=false;
        // The resource path is levelsFolder followed by the index, for example LEVELS/4 for level
        // 4.
        currentLevel=Resources.Load(new PrefKeys().levelsFolder+levelId) as level;
        new Assertion(currentLevel!=null,"Level yuklanmad",DialogType.Error);
        new Assertion(currentLevel.content,"Leveli gameobyektini qoyilmabti",DialogType.Error);
        UiReferences.Instance.lengthSlider.maxValue=currentLevel.maxLineDis;
        UiReferences.Instance.lengthSlider.minValue=0;
        UiReferences.Instance.lengthSlider.value=currentLevel.maxLineDis;
        // Writes the backing field directly so the currLeng setter does not move the slider or
        // drop stars during the reset.
        currLeng_=0;
        currStarCount=3;
        UiReferences.Instance.StarOne.Play("starReset");
        UiReferences.Instance.StarTwo.Play("starReset");
        UiReferences.Instance.StarThree.Play("starReset");
        currLevelObject=Instantiate(currentLevel.content);
        // Level 0 skips hint setup, which matches the early return in openHint for level 0.
        if(currLevelInt!=0)
        {
        hintOpened=false;
        hintSetup(false);
        }
        new Assertion(currentLevel.cupsCount>0,"Levelda Cupni Counti berilmagan",DialogType.Error);
        currCupsCount=currentLevel.cupsCount;
        readyCups=0;
    }
    /// <summary>
    /// Ignored after a win. It rebuilds the level from currentLevel.content and passes the current
    /// hintOpened value to hintSetup, so an opened hint stays visible. It also resets the cups, the
    /// used length and the stars.
    /// </summary>
    public void restartLevel()
    {
        if(wined)
        return ;
        stopCountingItems(); 
        if(winCorotune!=null)
        {
            StopCoroutine(winCorotune);
        }
        PlayerPrefs.SetInt(new PrefKeys().level_playes_count+currLevelInt,PlayerPrefs.GetInt(new PrefKeys().level_playes_count+currLevelInt)+1);
        UiReferences.Instance.reEffect.Play();
        // Deactivated before Destroy so the level disappears this frame, since Destroy only takes
        // effect at the end of the frame.
        currLevelObject.SetActive(false);
        Destroy(currLevelObject);
        hints=new GameObject[0];
        currLevelObject=Instantiate(currentLevel.content);
        drawer.Instance.started=false;
        hintSetup(hintOpened);
       
        new Assertion(currentLevel.cupsCount>0,"Levelda Cupni Counti berilmagan",DialogType.Error);
        currCupsCount=currentLevel.cupsCount;
        readyCups=0;
        currLeng_=0;
        currStarCount=3;
        UiReferences.Instance.lengthSlider.value=currentLevel.maxLineDis;
        UiReferences.Instance.StarOne.Play("starReset");
        UiReferences.Instance.StarTwo.Play("starReset");
        UiReferences.Instance.StarThree.Play("starReset");
        // Every third restart without removeads offers the rewarded-video dialog and resets the
        // count. Other restarts go to the interstitial counter instead. win sets loseCount back to
        // 0.
        if (PlayerPrefs.GetInt("removeads", 0) == 0)
        {
            loseCount++;
            if (loseCount == 3)
            {
                uIManager.ShowWatchVideoDialog();
                loseCount = 0;
            }
            else
            {
                uIManager.ShowInterstitial();
            }
        }
    }
    int loseCount;
    public int currStarCount=3;
    /// <summary>
    /// Keeps the best results: the saved stars and the saved percent each become the larger of the
    /// current and the stored value.
    /// </summary>
    public void win()
    {
        loseCount = 0;
        wined=true;
        int savedStars=PlayerPrefs.GetInt(new PrefKeys().level_stat+currLevelInt);
        PlayerPrefs.SetInt(new PrefKeys().level_stat+currLevelInt,currStarCount>savedStars?currStarCount :savedStars);
        float savedPercent=PlayerPrefs.GetFloat(new PrefKeys().level_persent+currLevelInt);
        // This is the percent of the line left unused, truncated. For example, maxLineDis 200 and
        // currLeng 50 give 100 - 50/2 = 75.
        float persent = (int)(100-(currLeng/(currentLevel.maxLineDis/100)));
        PlayerPrefs.SetFloat(new PrefKeys().level_persent+currLevelInt,persent>savedPercent?persent:savedPercent);
        PlayerPrefs.Save();
        //next level
        UIManager.Instance.currAllStarsCount=0;
        // Each level item and collector is initialized again after the save, with
        // currAllStarsCount cleared just above.
        foreach(var a in UIManager.Instance.allItems)
        {
            a.initilize();
        }
        foreach(var b in UIManager.Instance.allCollectors)
        {
            b.initialize();
        }
        stopCountingItems();
        // The next level is unlocked only when the won level is the saved current one, so
        // replaying an older level leaves the save unchanged. The value is capped at howManyLevels
        // - 1; for example, winning level 49 of 50 keeps 49.
        int currLevelTemp=PlayerPrefs.GetInt(new PrefKeys().currLevel);
        if(currLevelTemp==currLevelInt)
        {
            currLevelTemp++;
        }
        if(currLevelTemp==UIManager.Instance.howManyLevels)
        {
          currLevelTemp--;
        }
        PlayerPrefs.SetInt(new PrefKeys().currLevel,currLevelTemp);
        PlayerPrefs.Save();
        // Stored so that restartLevel can stop it.
        winCorotune=StartCoroutine(waitWin());
    }
    IEnumerator waitWin()
    {
        yield return new WaitForSeconds(2);
        UIManager.Instance.win();
        drawer.Instance.finishDraw();
    }
    IEnumerator waitLose()
    {
        yield return new WaitForSeconds(1);
        var cups  = FindObjectsOfType<cupController> ();
        foreach (var a in cups)
        {
            a.ShowBadSmile();
        }
        yield return new WaitForSeconds(1);
        restartLevel();
    }
}
