/*
 * Holds scene references for the UI, such as the star animations, win screen parts, menu buttons,
 * dialogs and effect prefabs, and exposes them through the static Instance set in Awake. UIManager
 * and levelManager reach these objects through Instance rather than keeping their own links.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiReferences : MonoBehaviour
{
    /// <summary>
    /// Pref key names. KEY_REMOVE_ADS has the same text that UIManager and levelManager pass as a
    /// literal.
    /// </summary>
    public const string KEY_RATE = "ratecount";
    public const string KEY_RATE_SKIP = "skipRate";
    public const string KEY_REMOVE_ADS = "removeads";
    public Slider lengthSlider;
    public Animation StarOne,StarTwo,StarThree;
    public GameObject StartUI,WinUI;
    public GameObject SettingsButton;
    public GameObject rateButton,startButton,levelButton;
    public GameObject winNextButton,winRestartButton;
    public GameObject winStarsObject;
    public GameObject[] win_star_full;
    public GameObject[] win_star_empty;
    [Header("Prefabs")]
    public GameObject salyut;
    public GameObject fanElement;
    public Text nextButtonText;
    public GameObject skipAnimationButton;
    public GameObject smoke;
    public GameObject smile_Good,smile_Bad,smile_Shocked;
    public GameObject menuDetials;
    public Animation reEffect;
    public Text skipText;
    public pencil pencil;
    public GameObject LEffect;
    public GameObject perText;
    public GameObject rateDialog;
    public GameObject watchDialog;
    public static UiReferences Instance;
    public GameObject levelsWindow;
    public GameObject newHintWindow;
    void Awake()
    {
        Instance=this;
    }
}
