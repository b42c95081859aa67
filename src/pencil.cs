/*
 * Moves a pencil sprite to the drawing point and scrubs its pencil_draw clip by hand instead of
 * letting it play. Each action call sets the position, starts the pencil sound and advances the
 * clip time by one twentieth of its length, wrapping back to zero at the end. endMove hides the
 * pencil and stops the sound, so the next action starts again from time zero.
 */
using UnityEngine;

public class pencil : MonoBehaviour
{
    public GameObject pencil_obj;
    private Animation penAnim;
    private float timeLength;
    private float current;
    private float one;
    private bool currentAction;
    // Start is called before the first frame update
    void Start()
    {
        penAnim=GetComponent<Animation>();
        pencil_obj.SetActive(false);
        new Assertion(penAnim!=null,"animatsiya yoq qalamda",DialogType.Error);
        timeLength=penAnim["pencil_draw"].length;
        one=timeLength/20;
        current=0;
    }
    public void endMove()
    {
        pencil_obj.SetActive(false);
        audioManager.pencilPlay(false);
        currentAction=false;
    }
    public void action(Vector3 pos)
    {
        transform.position=new Vector3(pos.x,pos.y,transform.position.z);
        audioManager.pencilPlay(true);
        if(!currentAction)
        {
            current=0;
            currentAction=true;
            pencil_obj.SetActive(true);
            penAnim.Play("pencil_draw");
            penAnim["pencil_draw"].time=0;
            // Speed 0 freezes the clip, so only the time set below moves it.
            penAnim["pencil_draw"].speed=0;
        }
        current+=one;
        if(current>=timeLength)
        {
            current=0;
        }
        penAnim["pencil_draw"].time=current;
    }
}
