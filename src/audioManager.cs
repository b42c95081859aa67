/*
 * Central sound control, reached through the static Instance. Awake loads the music and effects
 * flags from PlayerPrefs, where a stored 0, which is also the default for a missing key, means on.
 * Start begins the background music and keyboard loop and attaches the click sound to buttons.
 * One-shot effects clone an AudioSource object, parent it to the current level object and destroy
 * it after its clip length plus a margin. StartedGamePlay and StartedMenu fade the background
 * between backVolumeInGameplay and 1 through bgVolume, and each stops the opposite fade first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class audioManager : MonoBehaviour
{
    /// <summary>
    /// The background volume target during gameplay; bgVolume fades down to about this level.
    /// </summary>
    public float backVolumeInGameplay;
    
    public AudioSource background;
    public AudioSource keyboard;
    public AudioSource kofe;
    public AudioSource kofeStart;
    public AudioSource pencil;
    public AudioSource win;
    public AudioSource cupFull;
    public AudioSource clickSound;

    public static audioManager Instance;

    /// <summary>
    /// These handles let an opposing fade, or an earlier win fade-out, be stopped before a new one
    /// starts.
    /// </summary>
    public Coroutine backVolumeUp;
    public Coroutine backVolumeDown;
    public Coroutine winCutter;

    public bool musicStatus;
    public bool fxStatus;

    void Awake()
    {
        Instance = this;
        musicStatus = PlayerPrefs.GetInt(new PrefKeys().music) == 0;
        fxStatus =    PlayerPrefs.GetInt(new PrefKeys().fxVolume) == 0;
    }

    private void Start()
    {
        keyboard.volume = 0.7f;
        if (musicStatus)
            background.Play();

        if (fxStatus)
            keyboard.Play();


        // FindObjectsOfTypeAll also returns inactive objects, so buttons in hidden menus get the
        // click listener. Buttons created after Start do not get it.
        var buttons = Resources.FindObjectsOfTypeAll(typeof(Button)) as Button[];
        for(int i=0; i<buttons.Length;++i){
            buttons[i].onClick.AddListener(onclickbutton);
        }
    }

    public static void newCupFull()
    {
        if (!Instance.fxStatus)
            return;

        var currItem = Instantiate(Instance.cupFull.gameObject);
        currItem.GetComponent<AudioSource>().Play();
        // Parenting to the level object ties the clone to the level's lifetime, in addition to the
        // timed Destroy.
        currItem.transform.SetParent(levelManager.Instance.currLevelObject.transform);

        float timer = currItem.GetComponent<AudioSource>().clip.length;

        Destroy(currItem, timer + 2);
    }

    public static void StartedGamePlay()
    {
        if (Instance.backVolumeUp != null)
        {
            Instance.StopCoroutine(Instance.backVolumeUp);
        }
        // The keyboard loop stops even when music is off; only the fade depends on musicStatus.
        Instance.keyboard.Stop();
        if (!Instance.musicStatus)
            return;

        Instance.backVolumeDown = Instance.StartCoroutine(Instance.bgVolume(false));
    }

    public static void StartedMenu()
    {
        if (Instance.backVolumeDown != null)
        {
            Instance.StopCoroutine(Instance.backVolumeDown);
        }
        if (Instance.fxStatus)
            Instance.keyboard.Play();

        if (Instance.musicStatus)
            Instance.backVolumeUp = Instance.StartCoroutine(Instance.bgVolume(true));
    }

    public static void winPlay(bool status)
    {
        if (!Instance.fxStatus)
            return;

        // Rewinds the win sound. true plays it at full volume and schedules a fade-out; false
        // stops it.
        Instance.win.time = 0;
        if (status)
        {
            Instance.win.volume = 1;
            Instance.win.Play();

            if (Instance.winCutter != null)
                Instance.StopCoroutine(Instance.winCutter);
            Instance.winCutter = Instance.StartCoroutine(Instance.winSoundCutter());
        }
        else
            Instance.win.Stop();
    }

    /// <summary>
    /// After 4.5 seconds, lowers the volume by 0.1 every 0.3 seconds, which takes about 3 seconds
    /// from 1. Clamping to 0 ends the loop even though float subtraction seldom lands exactly on 0.
    /// </summary>
    private IEnumerator winSoundCutter()
    {
        yield return new WaitForSeconds(4.5f);
        while (win.volume != 0)
        {
            win.volume -= 0.1f;
            if (win.volume < 0)
                win.volume = 0;

            yield return new WaitForSeconds(0.3f);
        }
    }

    public static void pencilPlay(bool status)
    {
        if (!Instance.fxStatus)
            return;

        // Asking to play while the sound is already playing does nothing, so repeated calls don't
        // restart it. false pauses it, so the next play resumes from the same point.
        if (status && Instance.pencil.isPlaying)
            return;

        if (status)
        {
            Instance.pencil.Play();
        }
        else
            Instance.pencil.Pause();
    }

    public static void newCoffeeItem()
    {
        if (!Instance.fxStatus)
            return;

        var currItem = Instantiate(Instance.kofe.gameObject);
        currItem.GetComponent<AudioSource>().Play();

        currItem.transform.SetParent(levelManager.Instance.currLevelObject.transform);

        float timer = currItem.GetComponent<AudioSource>().clip.length;

        Destroy(currItem, timer + 2);
    }

    public static void newCoffeMachineSound(float playTime)
    {
        if (!Instance.fxStatus)
            return;

        var currItem = Instantiate(Instance.kofe.gameObject);
        var start = Instantiate(Instance.kofeStart.gameObject);
        start.GetComponent<AudioSource>().Play();
        currItem.GetComponent<AudioSource>().Play();
        // Seeks so that only the last playTime seconds of the clip are heard; for example, a
        // 10-second clip with playTime 3 starts at 7.
        currItem.GetComponent<AudioSource>().time = currItem.GetComponent<AudioSource>().clip.length - playTime;
        currItem.transform.SetParent(levelManager.Instance.currLevelObject.transform);
        start.transform.SetParent(levelManager.Instance.currLevelObject.transform);
        Destroy(currItem, playTime + 1);
        Destroy(start, playTime + 1);
    }

    /// <summary>
    /// true fades up to 1, and false fades down to backVolumeInGameplay. Every 0.1 seconds the
    /// volume moves a tenth of the remaining distance, but never less than 0.01; for example, going
    /// up from 0.5 the steps are 0.05, then 0.045, and so on. Going down can end up to 0.01 below
    /// the target.
    /// </summary>
    private IEnumerator bgVolume(bool type)
    {
        while ((type && background.volume < 1) || (!type && background.volume >= backVolumeInGameplay))
        {
            float currStep = type ? 1 - background.volume : background.volume - backVolumeInGameplay;

            if (currStep / 10 < 0.01f)
            {
                currStep = 0.01f * (type ? 1 : -1);
            }
            else
            {
                currStep = (currStep / 10) * (type ? 1 : -1);
            }

            background.volume += currStep;
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Only plays or pauses the background here; the pref is not written.
    /// </summary>
    public void updateStatusMusic(bool type)
    {
        musicStatus = type;
        if (type)
        {
            background.Play();
        }
        else
        {
            background.Pause();
        }
    }
    public void updateStatusFx(bool type)
    {
        fxStatus = type;
        if (type)
        {
            keyboard.Play();
        }
        else
        {
            keyboard.Pause();
        }
    }

    public void onclickbutton()
    {
        if (fxStatus)
            clickSound.Play();
    }
}
