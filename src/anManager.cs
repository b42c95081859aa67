/*
 * Runs the camera, top bar and Spine character animations around moving between menu, gameplay and
 * win screens. Entering play (nextLevel, sleep) plays the camera in and then the top bar; win and
 * goToHome play the top bar backwards and then the camera backwards. The static entry points reach
 * the scene object through Instance. On a win, camToStartWin waits for the character's "cool"
 * Spine event, which clears waiting_, before it shows the win UI. The salyut and coolGreat loops
 * keep running while wining is true, and nextLevel sets it back to false.
 */
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;

public class anManager : MonoBehaviour
{
    public SkeletonAnimation programist;
    public SkeletonAnimation CupSkeleton;
    public SkeletonAnimation cool;
    public SkeletonAnimation great;

    public Animation camAnim;
    public Animation topBarAnim;
    public List<Animation> buttonExits = new List<Animation>();

    /// <summary>
    /// Set in Awake. The static methods below all go through it, so they can only run after this
    /// component has awoken.
    /// </summary>
    public static anManager Instance;

    /// <summary>
    /// Set by nextLevel and sleep to the running camToGamePlay coroutine, so that skipAnimation can
    /// stop that sequence partway.
    /// </summary>
    private Coroutine lastCorotune;
    /// <summary>
    /// Gate for camToStartWin. win sets it true, and HandleAnimationStateEvent sets it false when
    /// the "cool" event fires.
    /// </summary>
    private bool waiting_ = true;

    public bool wining;

    /// <summary>
    /// Counts wins while the rate-skip pref is 0. Because it is static, the count survives scene
    /// reloads within one run.
    /// </summary>
    private static int rateCount;

    void Awake()
    {
        Instance = this;
        StartCoroutine(activateStartUi());
    }

    private IEnumerator activateStartUi()
    {
        // The start UI appears 1.6 seconds after Awake.
        yield return new WaitForSeconds(1.6f);
        UiReferences.Instance.StartUI.SetActive(true);
    }

    /// <summary>
    /// Stops the delayed camera coroutine and replays camEnter from the start at normal speed.
    /// hideTopBar then brings in the top bar and enables drawing once the camera stops.
    /// </summary>
    public void skipAnimation()
    {
        UiReferences.Instance.skipAnimationButton.SetActive(false);
        StopCoroutine(lastCorotune);
        camAnim["camEnter"].time = 0;
        camAnim["camEnter"].speed = 1;
        camAnim.Play("camEnter");
        StartCoroutine(hideTopBar());
    }
    
    /// <summary>
    /// Stops the win sound, plays the character animation and starts the camera-in sequence.
    /// Clearing wining ends the salyut and coolGreat loops at their next check.
    /// </summary>
    public static void nextLevel()
    {
        audioManager.winPlay(false);
        Instance.programist.AnimationState.SetAnimation(0, "animation", false);
        UiReferences.Instance.skipAnimationButton.SetActive(true);
        Instance.lastCorotune = Instance.StartCoroutine(Instance.camToGamePlay());
        Instance.wining = false;
    }

    IEnumerator countSeconds () {
      
      int seconds = 0;
      while (true) {
  
     
          yield return new WaitForSeconds(1);

        print("Seconds " + ++seconds);
      }
    }


    public static void win()
    {
        // The character switches to the looping "nul" animation, and the top bar is sent out
        // before camToStartWin starts.
        Instance.programist.AnimationState.SetAnimation(0, "nul", true);
        Instance.wining = true;

        // Starting at the clip's length with speed -1 plays topBarEnter in reverse, so the same
        // clip both shows and hides the bar.
        Instance.topBarAnim["topBarEnter"].time = Instance.topBarAnim["topBarEnter"].length;
        Instance.topBarAnim["topBarEnter"].speed = -1;
        Instance.topBarAnim.Play("topBarEnter");

        Instance.waiting_ = true;
        Instance.StartCoroutine(Instance.camToStartWin());
    }
    public void hideButtons()
    {
        // Each Animation listed in buttonExits plays its buttonExit clip forward from the start.
        foreach (Animation btn in anManager.Instance.buttonExits)
        {
            btn["buttonExit"].time = 0;
            btn["buttonExit"].speed = 1;
            btn.Play("buttonExit");
        }
    }
    /// <summary>
    /// Runs the same camera-in sequence as nextLevel without touching audio or wining, and it also
    /// closes the menu details.
    /// </summary>
    public static void sleep()
    {
        Instance.programist.AnimationState.SetAnimation(0, "animation", false);
        UiReferences.Instance.skipAnimationButton.SetActive(true);
        Instance.lastCorotune = Instance.StartCoroutine(Instance.camToGamePlay());
        UiReferences.Instance.menuDetials.SetActive(false);
        UIManager.isMenu = false;
    }
    public static void goToHome()
    {
        // Reverses the top bar first. camToStart waits for it before reversing the camera and
        // showing the start UI.
        Instance.topBarAnim["topBarEnter"].time = Instance.topBarAnim["topBarEnter"].length;
        Instance.topBarAnim["topBarEnter"].speed = -1;
        Instance.topBarAnim.Play("topBarEnter");
        Instance.StartCoroutine(Instance.camToStart());
    }

    private IEnumerator hideTopBar()
    {
        // Waits one frame at a time until the camera clip ends, so the top bar only enters after
        // the camera has settled.
        while (camAnim.isPlaying)
            yield return null;

        drawer.Instance.canDraw = true;

        topBarAnim["topBarEnter"].time = 0;
        topBarAnim["topBarEnter"].speed = 1;
        topBarAnim.Play("topBarEnter");
        programist.AnimationState.SetAnimation(0, "nul", true);
    }

    private IEnumerator camToStartWin()
    {
        while (topBarAnim.isPlaying)
            yield return null;

        // Plays camEnter backwards from its end to take the camera back out.
        camAnim["camEnter"].time = camAnim["camEnter"].length;
        camAnim["camEnter"].speed = -1;
        camAnim.Play("camEnter");

        while (camAnim.isPlaying)
            yield return null;

        // "coplect" plays once, and its "cool" event releases the waiting loop below.
        programist.AnimationState.SetAnimation(0, "coplect", false);
        // Removed first so that after several wins the handler still runs once per event.
        programist.AnimationState.Event -= HandleAnimationStateEvent;
        programist.AnimationState.Event += HandleAnimationStateEvent;

        // If the animation never fires a "cool" event, this loop keeps waiting and the win UI is
        // not shown.
        while (waiting_)
            yield return null;

        audioManager.winPlay(true);

        Random.Range(0, 2);

        UiReferences.Instance.WinUI.SetActive(true);
        // The next button shows the stored current level plus one; for example, a stored 4
        // displays "5".
        UiReferences.Instance.nextButtonText.text = (PlayerPrefs.GetInt(new PrefKeys().currLevel) + 1).ToString();

        // Resets the stars to all empty before the star animation fills them.
        foreach (GameObject item in UiReferences.Instance.win_star_empty)
        {
            item.SetActive(true);
        }
        foreach (GameObject item in UiReferences.Instance.win_star_full)
        {
            item.SetActive(false);
        }

        // currStarCount is expected to be 1 to 3 and picks star_1 to star_3; for example, 2 plays
        // "star_2". A value of 0 or less plays no star animation.
        if (levelManager.Instance.currStarCount - 1 >= 0)
        {
            UiReferences.Instance.winStarsObject.GetComponent<Animation>().Play(new string[] { "star_1", "star_2", "star_3" }[levelManager.Instance.currStarCount - 1]);
        }

        StartCoroutine(salyut());
        StartCoroutine(coolGreat());

        // The rate dialog appears only while the KEY_RATE_SKIP pref is 0, on the third such win
        // since launch. Later wins push the counter past 3, so the dialog does not come back.
        if (PlayerPrefs.GetInt(UiReferences.KEY_RATE_SKIP, 0) == 0)
        {
            rateCount++;
            if (rateCount == 3)
            {
                UiReferences.Instance.rateDialog.SetActive(true);
            }
        }
        UiReferences.Instance.watchDialog.SetActive(false);
        UiReferences.Instance.menuDetials.SetActive(true);
        UIManager.isMenu = true;

    }

    /// <summary>
    /// While wining is true, each round spawns a firework copy with a random clip from salyut_1 to
    /// salyut_4 (the integer Range upper bound is exclusive). It turns on one of three nested
    /// children, waits for the clip to end, destroys the copy 3 seconds later, then pauses 0.4 to
    /// 1.2 seconds.
    /// </summary>
    private IEnumerator salyut()
    {
        while (wining)
        {
            int clipNumber = Random.Range(1, 5);

            var currItem = Instantiate(UiReferences.Instance.salyut);
            currItem.GetComponent<Animation>().Play("salyut_" + clipNumber);
            currItem.transform.GetChild(0).GetChild(0).GetChild(Random.Range(0, 3)).gameObject.SetActive(true);

            while (currItem.GetComponent<Animation>().isPlaying)
                yield return null;

            Destroy(currItem, 3);
            
            yield return new WaitForSeconds(Random.Range(0.4f, 1.2f));
        }
    }

    /// <summary>
    /// After 1 second, each round shows the "cool" and "great" popups in random order on tracks 3
    /// and 4, 0.05 to 0.5 seconds apart. Each popup is destroyed after 1 second, and rounds are
    /// separated by 0.7 seconds.
    /// </summary>
    private IEnumerator coolGreat()
    {
        yield return new WaitForSeconds(1);
        while (wining)
        {
            if (Random.Range(0,2) == 0)
            {
                var currItem = Instantiate(cool);
                currItem.transform.position = cool.transform.position;
                currItem.gameObject.SetActive(true);
                currItem.AnimationState.SetAnimation(3, "cool", false);
                Destroy(currItem.gameObject, 1);

                yield return new WaitForSeconds(Random.Range(0.05f,0.5f));

                var currItem2 = Instantiate(great);
                currItem2.transform.position = great.transform.position;
                currItem2.gameObject.SetActive(true);
                currItem2.AnimationState.SetAnimation(4, "great", false);
                Destroy(currItem2.gameObject, 1);
            }
            else
            {
                var currItem = Instantiate(great);
                currItem.transform.position = great.transform.position;
                currItem.gameObject.SetActive(true);
                currItem.AnimationState.SetAnimation(3, "great", false);
                Destroy(currItem.gameObject, 1);

                yield return new WaitForSeconds(Random.Range(0.05f,0.5f));
                var currItem2 = Instantiate(cool);
                currItem2.transform.position = cool.transform.position;
                currItem2.gameObject.SetActive(true);
                currItem2.AnimationState.SetAnimation(4, "cool", false);
                Destroy(currItem2.gameObject, 1);
            }
            yield return new WaitForSeconds(0.7f);
            

        }
        
    }


    private IEnumerator camToStart()
    {
        while (topBarAnim.isPlaying)
            yield return null;

        camAnim["camEnter"].time = camAnim["camEnter"].length;
        camAnim["camEnter"].speed = -1;
        camAnim.Play("camEnter");

        while (camAnim.isPlaying)
            yield return null;

        UiReferences.Instance.StartUI.SetActive(true);
        UiReferences.Instance.watchDialog.SetActive(false);
        UiReferences.Instance.menuDetials.SetActive(true);
        UIManager.isMenu = true;
    }

    /// <summary>
    /// After a 0.1 second delay, hides the skip button, plays the camera in, then the top bar and
    /// the idle animation. Drawing is enabled only at the very end, so the player cannot draw
    /// during the transition.
    /// </summary>
    private IEnumerator camToGamePlay()
    {
        yield return new WaitForSeconds(0.1f);

        UiReferences.Instance.skipAnimationButton.SetActive(false);
        camAnim["camEnter"].time = 0;
        camAnim["camEnter"].speed = 1;
        camAnim.Play("camEnter");

        while (camAnim.isPlaying)
            yield return null;

        topBarAnim["topBarEnter"].time = 0;
        topBarAnim["topBarEnter"].speed = 1;
        topBarAnim.Play("topBarEnter");
        programist.AnimationState.SetAnimation(0, "nul", true);

        drawer.Instance.canDraw = true;
    }

    /// <summary>
    /// Only an event whose data name is "cool" matters; all other Spine events are ignored.
    /// </summary>
    void HandleAnimationStateEvent(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        if (e.Data.Name == "cool")
        {
            waiting_ = false;
        }
    }
}
