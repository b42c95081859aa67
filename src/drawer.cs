/*
 * Turns a touch drag into a physical line. OnClickDown starts a stroke object at the touch point.
 * FixedUpdate adds a sprite segment and a joint circle once the finger has moved far enough, the
 * level's length budget allows it and the path is free. If the path is blocked, it shows a red
 * preview instead and reshapes it each physics step until the path clears. OnClickUp or finishDraw
 * gives the stroke a Rigidbody2D, parents it to the current level, and drops it if it is too
 * short. The first accepted stroke also starts the level's physics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class drawer : MonoBehaviour
{
    /// <summary>
    /// Each object in all gets a Rigidbody2D on the first accepted stroke. tags and mass are
    /// parallel lists: in finishDraw, objects tagged tags[i] get mass[i], so mass needs at least
    /// tags.Count entries.
    /// </summary>
    [HeaderAttribute("List RigidBody On Start")]
    public List<GameObject> all = new List<GameObject>();
    public List<string> tags = new List<string>();
    public List<int> mass = new List<int>();

    public float needWaitDis;
    [HideInInspector] public float currentOffset;
    /// <summary>
    /// waitOffset is added to the touch point only while waitFinished is true, and OnClickDown
    /// clears waitFinished.
    /// </summary>
    [HideInInspector] public Vector3 waitOffset;
    [HideInInspector] public bool waitFinished;
    /// <summary>
    /// Counts the steps that passed the distance check since OnClickDown reset it to 0, whether or
    /// not they were blocked.
    /// </summary>
    int addedOffset;
    [HideInInspector] public bool started;
    public GameObject empty, emptyCircle;
    /// <summary>
    /// minDistanse is the finger movement needed before a segment is considered. minLengLine is the
    /// shortest stroke kept on release.
    /// </summary>
    public float minDistanse, minLengLine, colDisFixer;
    /// <summary>
    /// a is the last fixed end of the stroke; b is the current touch point. Both are raised 0.3 in
    /// y.
    /// </summary>
    Vector3 a, b;
    /// <summary>
    /// Sum of the accepted segment lengths of the current stroke. OnClickUp and finishDraw compare
    /// it with minLengLine.
    /// </summary>
    public float drawedLeng = 0.0f;
    Transform currentLine;
    GameObject lastItem, lastItemCircle;
    /// <summary>
    /// Cuts toward zero after the given number of decimals. Example: Truncate(3.14159f, 2) gives
    /// mult 100, then 314.159 becomes 314, and the result is 3.14. -3.149 gives -3.14.
    /// </summary>
    public static float Truncate (float value, int digits)
    {
        double mult = Math.Pow(10.0, digits);
        double result = Math.Truncate(mult * value) / mult;
        return (float) result;
    }
    /// <summary>
    /// True while a red preview segment (lastItem, lastItemCircle) exists that the path has not yet
    /// cleared.
    /// </summary>
    bool iAmInBad;
    public Text dConsole;
    public bool secondBad;
    public bool canDraw;
    public static drawer Instance;
    void Awake () {
        Instance = this;
    }
    /// <summary>
    /// Set by OnClickDown and cleared by OnClickUp. finishDraw does nothing unless it is true.
    /// </summary>
    private bool drawed;
    public Action firstDrawEnd;
    public levelManager levelManager;
    private bool isDown;
    public bool succesfullFirst;
    /// <summary>
    /// Needs an active touch, since it reads touch 0. The start point sits 0.3 units above the
    /// finger.
    /// </summary>
    public void OnClickDown () {
        if (!canDraw) return;
		
		a = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
        a.y += 0.3f;
		
		// Four zero-length raycasts 0.05 units around the start point. If any of them hits a
		// collider, no stroke starts.
		if(Physics2D.Raycast(a + new Vector3(0, 0.05f, 0), Vector2.zero).collider != null
            || Physics2D.Raycast(a + new Vector3(0, -0.05f, 0), Vector2.zero).collider != null
            || Physics2D.Raycast(a + new Vector3(0.05f, 0, 0), Vector2.zero).collider != null
            || Physics2D.Raycast(a + new Vector3(-0.05f, 0, 0), Vector2.zero).collider != null) return;
            
        drawed = true;
        isDown = true;
        UiReferences.Instance.pencil.action(a);
        waitFinished = false;
        // Each stroke is its own object, named with the current time and tagged finishedLine.
        // Segments and circles are added to it as children.
        currentLine = new GameObject("line_"+Time.time).transform;
        currentLine.gameObject.tag = "finishedLine";
        // Subtracting (0,0,-10) adds 10 to z.
        Instantiate(emptyCircle, currentLine).transform.position = a - new Vector3(0, 0, -10);
        
        drawedLeng = 0;
        addedOffset = 0;
    }
    

    /// <summary>
    /// Does nothing unless OnClickDown started a stroke.
    /// </summary>
    public void OnClickUp () {
        if (!isDown) return;
        UiReferences.Instance.pencil.endMove();
        drawed = false;
        isDown = false;
        if (currentLine != null) {
            for (int i = 0; i < currentLine.childCount; i++) {
                // Strokes are built from pieces not tagged "line", and the clearance check in
                // FixedUpdate blocks only on pieces not tagged "line". After this retagging,
                // finished strokes count as obstacles for later strokes.
                currentLine.GetChild(i).gameObject.tag = "fixedTag";
                currentLine.GetChild(i).gameObject.layer = 0;
            }
        } else return;
        // The body is added and the stroke reparented before the length check, so a short stroke
        // is first made physical and then destroyed below.
        currentLine.gameObject.AddComponent<Rigidbody2D>();
        currentLine.SetParent(levelManager.Instance.currLevelObject.transform);
        // A red preview that is still pending on release is thrown away and never becomes part of
        // the stroke.
        if (iAmInBad) {
            Destroy(lastItem);
            Destroy(lastItemCircle);
            iAmInBad = false;
        }
        // Example: with minLengLine 0.5, a stroke of 0.3 accepted length is destroyed and does not
        // start the level.
        if (drawedLeng < minLengLine) {
            Destroy(currentLine.gameObject);
            return;
        }
        succesfullFirst = true;
        // Only the level's first accepted stroke runs this block; levelManager clears started
        // when it loads or restarts a level.
        if (!started)
        {
            started = true;
            // The generators are collected before the tutorials are destroyed. Each generator's
            // action runs after that.
            coffeeGenerator[] generators = FindObjectsOfType<coffeeGenerator>();

            foreach (tutorial item in FindObjectsOfType<tutorial>())
            {
                Destroy(item.gameObject);
            }

            foreach (coffeeGenerator item in generators)
            {
                item.action();
            }

            if (firstDrawEnd != null) firstDrawEnd();

            foreach (var item in all)
            {
                item.AddComponent<Rigidbody2D>();
            }
        }
        
        // With a hint open, a stroke that comes within 0.1 units of every hint point is swapped
        // for the parent's first child, and the hint is hidden. The roots are not points, and a
        // hidden hint has none, so it matches no stroke.
        if(levelManager.hintOpened){
            // Assumes hints holds at least one object. Only hints[0] is compared.
            Transform[] hintPoints = levelManager.hints[0].GetComponentsInChildren<Transform>().Skip(1).ToArray();
            Transform[] linePoints =  currentLine.GetComponentsInChildren<Transform>().Skip(1).ToArray();
 
            bool res = hintPoints.Length > 0;
            foreach (Transform hintPoint in hintPoints)
            {
                bool near = false;
                // This break leaves only the inner loop, once this hint point has a close stroke
                // point.
                foreach (Transform linePoint in linePoints)
                if(Vector3.Distance(linePoint.position, hintPoint.position) < 0.1f)
                {
                    near = true;
                    break;
                }
                res &= near;
            }

            if(res)                
            {                
                // After the SetParent above, the parent is currLevelObject, so its first child is
                // shown in place of the stroke.
                currentLine.transform.parent.GetChild(0).gameObject.SetActive(true);
                currentLine.gameObject.SetActive(false);
                levelManager.hints[0].SetActive(false);
            }
 
            Debug.Log("result = " + res);
        }
    }
    /// <summary>
    /// Runs each physics step while a stroke is held. It reads touch 0, so it needs an active
    /// touch.
    /// </summary>
    void FixedUpdate () {
        if (!canDraw) return;
        if (!isDown) return;
        b = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);

        if (waitFinished) b += waitOffset;
        b.y += 0.3f;

        // Planar distance that ignores z. Example: from a (0,0) to b (0.3,0.4), the distance is
        // 0.5.
        float distance = Mathf.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y));
        
        // Two checks: the step must exceed minDistanse, and the level's total drawn length must
        // stay under maxLineDis. Example: with currLeng 9.8, a step of 0.3 and maxLineDis 10, the
        // step is refused, so the stroke stops growing.
        if (distance > minDistanse && levelManager.Instance.currLeng + distance < levelManager.Instance.currentLevel.maxLineDis) {
            // Grows waitOffset by 0.5% of itself only in the first 50 counted steps and only when
            // moving left. A zero offset stays zero.
            if(addedOffset < 50 && b.x < a.x) waitOffset += waitOffset * 0.005f;            
            addedOffset++;

            UiReferences.Instance.pencil.action(b);
            
            bool clear = true;
            // r is both the radius of the overlap check at b and the sideways offset of the four
            // linecasts below.
            float r = 0.05f;
            // clear stays true only if every collider the check touches is tagged "line", meaning it
            // belongs to the stroke being drawn.
            foreach (Collider2D c in Physics2D.OverlapCircleAll(new Vector2(b.x,b.y),r))
            {
                if (clear) {
                    if (c.gameObject.tag != "line") clear = false;
                }
            }

            

            // z is dropped so the 2D linecasts run in the plane.
            Vector3 a0 = a, b0 = b;
            a0.z = 0;
            b0.z = 0;

            // Four copies of the path a to b, shifted r up, down, left and right, together sweep a
            // band about 2r wide. A thin obstacle between single rays is still caught.
            Vector3 a1 = a0 + new Vector3(0, r, 0),
                b1 = b0 + new Vector3(0, r, 0),                
                a2 = a0 + new Vector3(0, -r, 0),
                b2 = b0 + new Vector3(0, -r, 0),                
                a3 = a0 + new Vector3(-r, 0, 0),
                b3 = b0 + new Vector3(-r, 0, 0),
                a4 = a0 + new Vector3(r, 0, 0),
                b4 = b0 + new Vector3(r, 0, 0);

            


            RaycastHit2D[] ray1 = Physics2D.LinecastAll(a1, b1),
                ray2 = Physics2D.LinecastAll(a2, b2),
                ray3 = Physics2D.LinecastAll(a3, b3),
                ray4 = Physics2D.LinecastAll(a4, b4);


            foreach (RaycastHit2D hit in ray1)
            {
                if (clear) {
                    if (hit.collider.gameObject.tag != "line") clear = false;
                }
            }

            foreach (RaycastHit2D hit in ray2)
            {
                if (clear) {
                    if (hit.collider.gameObject.tag != "line") clear = false;
                }
            }

            foreach (RaycastHit2D hit in ray3)
            {
                if (clear) {
                    if (hit.collider.gameObject.tag != "line") clear = false;
                }
            }
            foreach (RaycastHit2D hit in ray4)
            {
                if (clear) {
                    if (hit.collider.gameObject.tag != "line") clear = false;
                }
            }







            // A preview is pending: it is stretched from the unchanged a to the new b every step,
            // so the red piece follows the finger.
            if (iAmInBad) {
                // Midpoint of a and b. Example: a.x 1 and b.x 3 give 1 + 2/2 = 2. y is found the
                // same way.
                float x = (a.x > b.x)? b.x + (Mathf.Abs(a.x - b.x)/2): a.x + (Mathf.Abs(b.x - a.x)/2);
                float y = (a.y > b.y)? b.y + (Mathf.Abs(a.y - b.y)/2): a.y + (Mathf.Abs(b.y - a.y)/2);

                // The x scale is set to the segment length and the y scale to 0.1.
                lastItem.transform.localScale = Vector3.right * distance;
                lastItem.transform.localScale += Vector3.up * 0.1f;

                lastItem.transform.position = new Vector3 (x, y, lastItem.transform.position.z);
                Vector2 diff = new Vector2(b.x - a.x, b.y - a.y);

                // Rotation follows the segment. Example: diff (1,1) gives 45 degrees.
                float angle0 = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;

                lastItem.transform.rotation = Quaternion.Euler(0f, 0f, angle0);

                lastItemCircle.transform.position = b - new Vector3(0, 0, -10);

                // The path is now free, so the preview becomes a real segment. Its length is
                // counted, a advances, it turns white and it gets back the collider removed when
                // it was created.
                if (clear) {
                    levelManager.Instance.currLeng += distance;
                    secondBad = false;
                    drawedLeng += distance;
                    a = b;
                    iAmInBad = false;
                    lastItem.gameObject.GetComponent<SpriteRenderer>().color = Color.white;
                    lastItemCircle.gameObject.GetComponent<SpriteRenderer>().color = Color.white;

                    lastItem.gameObject.AddComponent<BoxCollider2D>();

                    return;
                }                
            }
            else {

                
                // Free path with no preview: lays a segment from a to b plus a circle at b, then
                // advances a. The stroke grows one piece per accepted step.
                if (clear) {
                    levelManager.Instance.currLeng += distance;
                    secondBad = false;
                    drawedLeng += distance;

                    float x = (a.x > b.x)? b.x + (Mathf.Abs(a.x - b.x)/2): a.x + (Mathf.Abs(b.x - a.x)/2);
                    float y = (a.y > b.y)? b.y + (Mathf.Abs(a.y - b.y)/2): a.y + (Mathf.Abs(b.y - a.y)/2);

                    GameObject segment = Instantiate(empty, currentLine);
                    segment.transform.localScale = Vector3.right * distance;
                    segment.transform.localScale += Vector3.up * 0.1f;

                    segment.transform.position = new Vector3 (x, y, segment.transform.position.z);
                    Vector2 diff = new Vector2(b.x - a.x, b.y - a.y);

                    float angle0 = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;

                    segment.transform.rotation = Quaternion.Euler(0f, 0f, angle0);

                    Instantiate(emptyCircle, currentLine).transform.position = b - new Vector3(0, 0, -10);
                    a = b;

                    return;
                }
                else {

                    // Blocked path: a is not advanced, so following steps redraw from the same
                    // point until the way is free or the stroke ends.
                    secondBad = true;

                    float x = (a.x > b.x)? b.x + (Mathf.Abs(a.x - b.x)/2): a.x + (Mathf.Abs(b.x - a.x)/2);
                    float y = (a.y > b.y)? b.y + (Mathf.Abs(a.y - b.y)/2): a.y + (Mathf.Abs(b.y - a.y)/2);
                    lastItem = Instantiate(empty, currentLine);
                    lastItem.transform.localScale = Vector3.right * distance;
                    lastItem.transform.localScale += Vector3.up * 0.1f;

                    lastItem.transform.position = new Vector3 (x, y, lastItem.transform.position.z);
                    // The preview's BoxCollider2D is removed so that it takes no part in physics
                    // while red.
                    Destroy(lastItem.GetComponent<BoxCollider2D>());
                    Vector2 diff = new Vector2(b.x - a.x, b.y - a.y);

                    float angle0 = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;

                    lastItem.transform.rotation = Quaternion.Euler(0f, 0f, angle0);

                    lastItemCircle = Instantiate(emptyCircle, currentLine);

                    lastItemCircle.transform.position = b - new Vector3(0, 0, -10);
                    iAmInBad = true;
                    lastItem.gameObject.GetComponent<SpriteRenderer>().color = new Color(0.75f, 0.35f, 0.30f);
                    lastItemCircle.gameObject.GetComponent<SpriteRenderer>().color = new Color(0.75f, 0.35f, 0.30f);
                }
            
            }
            
        }
    }

    /// <summary>
    /// Ends a stroke the same way as OnClickUp, but it is guarded by drawed and does not clear
    /// drawed. On the first accepted stroke it marks the generators started, not through their
    /// action. It also sets masses and does not run tutorials, firstDrawEnd or the hint check.
    /// </summary>
    public void finishDraw() {
        if (!drawed) return;
        isDown = false;
        if (currentLine != null) {
            for (int i = 0; i < currentLine.childCount; i++) {
                currentLine.GetChild(i).gameObject.tag = "fixedTag";
                currentLine.GetChild(i).gameObject.layer = 0;
            }
        }
        currentLine.gameObject.AddComponent<Rigidbody2D>();
        currentLine.SetParent(levelManager.Instance.currLevelObject.transform);
        UiReferences.Instance.pencil.endMove();
        if (iAmInBad) {
            Destroy(lastItem);
            Destroy(lastItemCircle);
            iAmInBad = false;
        }
        if (drawedLeng < minLengLine) {
            Destroy(currentLine.gameObject);
            return;
        }
        if (!started)
        {
            foreach (var item in FindObjectsOfType<coffeeGenerator>())
            {
                item.started = true;                
            }
            FindObjectOfType<coffeeGenerator>().started = true;      
            foreach (var item in all)
            {
                item.AddComponent<Rigidbody2D>();
            }

            // For each tag index i, every object in all with tag tags[i] gets mass mass[i].
            // Example: tags ["cup"] and mass [5] give each "cup" object mass 5. The bodies added
            // just above make GetComponent succeed.
            for (int i = 0; i < tags.Count; i++)
            {
                foreach (var item in all)
                {
                    if (item.tag == tags[i])
                    {
                        item.GetComponent<Rigidbody2D>().mass = mass[i];
                    }
                }
            }
        }
    }
}
