/*
 * Spawns count coffee particles at this object's position, one every spawnTime seconds once action
 * has set started. Each particle is parented to fixer and registered in
 * levelManager.allCoffeItems. When the last particle is made, levelManager is told to count items.
 * Start checks the inspector values with Assertion and then points fixer at the level object.
 */
using Spine.Unity;
using UnityEngine;

public class coffeeGenerator : MonoBehaviour
{
    public int count;
    public GameObject onePref;
    public float spawnTime;
    [HideInInspector]
    public Transform fixer;
    private float timer;
    public bool started;

    /// <summary>
    /// Plays the coffee sound once every eighth particle. It starts at 7 so the first particle
    /// plays the sound, then it is reset to 0 and counts back up.
    /// </summary>
    private int offTimeItem = 7;
    public Animation myOwnAnim;
    public SkeletonAnimation acAnimation;

    void Start()
    {
        new Assertion(onePref, "Suvga prefab berilmabti", DialogType.Error);
        new Assertion(spawnTime > 0, "suvni chiqish vaqti 0 yoki minus bo'bqogan", 2);
        new Assertion(fixer == null, "suvlani sob qo'yishga obyekt berilmagan", 2);
        new Assertion(count > 0, "suvi miqdori hato berilgan", 2);

        fixer = levelManager.Instance.currLevelObject.transform;

    }

    void Update()
    {
        // timer keeps counting down before started is set, so the first particle appears on the
        // first frame after action.
        timer -= Time.deltaTime;
        if (timer < 0 && started && count > 0)
        {
            count--;
            if (count == 0)
            {
                levelManager.Instance.countingCoffeItems();
            }
            

            if (offTimeItem == 7)
            {
                audioManager.newCoffeeItem();
                offTimeItem = 0;

            }
            else
                offTimeItem++;

            if (fixer == null)
            {
                fixer = new GameObject("watterFixer").transform;

            }

            GameObject newO = Instantiate(onePref, fixer);
            levelManager.Instance.allCoffeItems.Add(newO.transform);

            // Forces z to 0 and adds up to 0.1 of random offset on x and y.
            newO.transform.position = new Vector3(transform.position.x, transform.position.y, 0) + new Vector3(Random.Range(-0.1f, 0.1f), Random.Range(-0.1f, 0.1f), 0);

            timer = spawnTime;
        }
    }

    public void action()
    {
        // Only the first call starts the machine; repeated calls return here.
        if (started)
            return;
        acAnimation.AnimationState.SetAnimation(0, "action", false);
        started = true;
        myOwnAnim.Play("coffeMachine_action");
    }
}
