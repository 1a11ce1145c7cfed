/*
 * Releases the player from this object: on a trigger it destroys its own game object and
 * reconfigures the player's colliders, sprite, physics and helper calls according to the string in
 * DataService.Instance.powerUpType. Three triggers run the same sequence: an outside call to
 * letGo, releasing the right arrow key, and a single touch dragged more than 40 pixels sideways.
 * The player lookup happens in Start, so no release may run before Start, while Instance is set in
 * Awake for other scripts. Cam.Instance gates input through its main menu, tap prompt,
 * instructions and swing flags, and on release it gets the power-ups view and swipe flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class Handle : MonoBehaviour
{
    /// <summary>
    /// Static reference to the most recent instance, assigned in Awake; if several Handle objects
    /// exist, the last one to wake is the one kept.
    /// </summary>
    public static Handle Instance;
    
    /// <summary>
    /// Every release step reads the player's components through this reference, so a scene without
    /// an object named exactly "Player" fails with a null reference in Start.
    /// </summary>
    GameObject player;

    public Player playerScript;

    public Camera camera;

    /// <summary>
    /// Any value set in the Inspector is replaced in Start by the Cam component found on camera.
    /// </summary>
    public Cam cam;


    /// <summary>
    /// Default sprite given to the player on release when powerUpType matches none of the named
    /// cases, mushroom included.
    /// </summary>
    public Sprite halfMonkey;

    /// <summary>
    /// This and the following sprites replace the player's sprite for the matching power-up type on
    /// release; jet and glider keep the current sprite.
    /// </summary>
    public Sprite bananaMonkey2;

    public Sprite springMonkey2;

    public Sprite bombMonkey2;

    public Sprite nimbusMonkey2;

    public Sprite satoshiMonkey2;

    public PhysicsMaterial2D mat;

    // Start is called before the first frame update
    void Start()
    {
        // Searched by name once and cached, so a Player object created later is not picked up.
        player = GameObject.Find("Player");

        dragDistance = Screen.width * 4 / 100;


        // camera must be assigned in the Inspector, or this line throws and the player lookup
        // below never runs.
        cam = camera.GetComponent<Cam>();

        playerScript = player.GetComponent<Player>();
        
    }

    void Awake()
    {
        // Unity runs Awake before Start, so other scripts can read Instance from their own Start.
        Instance = this;
    }

    void OnDestroy()
    {
        // Only this handle's own component goes: a newer Instance is left alone, and Instance
        // stays set so Player can still read its sprites after the release.
        if (Instance == this)
        {
            Destroy(Instance);
        }
    }
    

    /// <summary>
    /// Public release path. It plays the fly animation and then the jump animation.
    /// </summary>
    public void letGo()
    {
        // Order matters from here: the power-ups view is shown, the fly and then jump animations
        // start, and applyPowers returns before the type-specific changes below, so those changes
        // take effect last.
        Cam.Instance.powerUpsView.SetActive(true);

        player.GetComponent<Player>().playFly();
        

        // Unity defers Destroy to the end of the current frame, so the rest of this method still
        // runs on this object.
        Destroy(this.gameObject);

        player.GetComponent<Player>().playJump();

        player.GetComponent<Player>().applyPowers();

        // Exact, case-sensitive string comparisons; any value not listed, including null, falls
        // through to the final else.
        if (DataService.Instance.powerUpType == "jet")
        {
            // Jet removes the circle collider, then calls invokeCancelJet; it makes no sprite
            // change.
            Destroy(player.GetComponent<CircleCollider2D>());
            player.GetComponent<Player>().invokeCancelJet();
        }
        else
        if (DataService.Instance.powerUpType == "banana")
        {
            Destroy(player.GetComponent<CircleCollider2D>());
            player.GetComponent<SpriteRenderer>().sprite = bananaMonkey2;
        }
        else
        if (DataService.Instance.powerUpType == "spring")
        {
            // Spring removes the polygon collider rather than the circle collider that the other
            // types remove.
            Destroy(player.GetComponent<PolygonCollider2D>());
            player.GetComponent<SpriteRenderer>().sprite = springMonkey2;
        }
        else
        if (DataService.Instance.powerUpType == "glider")
        {
            Destroy(player.GetComponent<CircleCollider2D>());
            // Low gravity plus a 200-unit rightward impulse, then vertical speed is halved while
            // horizontal speed is kept: a fall at -8 becomes -4.
            player.GetComponent<Rigidbody2D>().gravityScale = 0.3f;
            player.GetComponent<Rigidbody2D>().AddForce(new Vector2(200, 0), ForceMode2D.Impulse);
            player.GetComponent<Rigidbody2D>().velocity = new Vector2(player.GetComponent<Rigidbody2D>().velocity.x, player.GetComponent<Rigidbody2D>().velocity.y / 2f);
        }
        else
        if (DataService.Instance.powerUpType == "nimbus")
        {
            Destroy(player.GetComponent<CircleCollider2D>());
            // Zero gravity, with the same impulse and vertical halving as glider, then the body is
            // set upright and locked against rotation before invokeCancelNimbus runs.
            player.GetComponent<Rigidbody2D>().gravityScale = 0;
            player.GetComponent<Rigidbody2D>().AddForce(new Vector2(200, 0), ForceMode2D.Impulse);
            player.GetComponent<Rigidbody2D>().velocity = new Vector2(player.GetComponent<Rigidbody2D>().velocity.x, player.GetComponent<Rigidbody2D>().velocity.y / 2f);
            player.GetComponent<SpriteRenderer>().sprite = nimbusMonkey2;
            player.GetComponent<Rigidbody2D>().rotation = 0;
            player.GetComponent<Rigidbody2D>().freezeRotation = true;
            player.GetComponent<Player>().invokeCancelNimbus();
        }
        else
        if (DataService.Instance.powerUpType == "bomb")
        {
            Destroy(player.GetComponent<CircleCollider2D>());

            player.GetComponent<SpriteRenderer>().sprite = bombMonkey2;
        }
        else
        if (DataService.Instance.powerUpType == "satoshi")
        {
            Destroy(player.GetComponent<CircleCollider2D>());

            player.GetComponent<SpriteRenderer>().sprite = satoshiMonkey2;

            // Scale goes through the rigidbody's transform, which is the player's own transform;
            // 1.5 on x and y, with z left at 1.
            player.GetComponent<Rigidbody2D>().transform.localScale = new Vector3(1.5f, 1.5f, 1f);

            player.GetComponent<Rigidbody2D>().gravityScale = 0;

            player.GetComponent<Rigidbody2D>().AddForce(new Vector2(200, 0), ForceMode2D.Impulse);

            player.GetComponent<Rigidbody2D>().velocity = new Vector2(player.GetComponent<Rigidbody2D>().velocity.x, player.GetComponent<Rigidbody2D>().velocity.y / 2f);

            player.GetComponent<Rigidbody2D>().rotation = 0;

            player.GetComponent<Rigidbody2D>().freezeRotation = true;

            // Satoshi shares the nimbus physics setup and calls the same invokeCancelNimbus.
            player.GetComponent<Player>().invokeCancelNimbus();
        }
        else
        {
            // Fallback for every other type: the circle collider is removed and the half sprite is
            // shown, and "mushroom" also calls expandMonkey.
            Destroy(player.GetComponent<CircleCollider2D>());
            player.GetComponent<SpriteRenderer>().sprite = halfMonkey;

            if (DataService.Instance.powerUpType == "mushroom")
            {
                player.GetComponent<Player>().expandMonkey();
            }
        
        }

        // Skipped while the main menu is visible; in that case the player keeps its box collider,
        // angular drag is left alone and didCutRope and showSwipe are not touched.
        if (!Cam.Instance.mainMenu.activeSelf)
        {
            Destroy(player.GetComponent<BoxCollider2D>());

            player.GetComponent<Rigidbody2D>().angularDrag = 1f;

            player.GetComponent<Player>().didCutRope = true;

            cam.showSwipe = false;

        }

    }


    // Update is called once per frame
    void Update()
    {

        // While drawMode is on, all keyboard and touch input is ignored for the frame.
        if(DataService.Instance.drawMode)
        {
            return;
        }

        // Input is read only when the main menu is hidden, or when cam.isSwingThing is true even
        // with the menu showing.
        if (!Cam.Instance.mainMenu.activeSelf  || cam.isSwingThing )
        {
            // Keyboard path: allowed when the tap prompt is hidden or in swing mode, but the key
            // check below still needs the menu and instructions hidden.
            if (!cam.showTap || cam.isSwingThing) { 
            // GetKeyUp fires on the frame the right arrow is released, so holding the key does
            // nothing until it is let go.
            if (Input.GetKeyUp("right") && !cam.mainMenu.activeSelf && !cam.showTheInstructions)
            {

                // Same release sequence as letGo, step for step; keep the three copies in step
                // when changing one.
                Cam.Instance.powerUpsView.SetActive(true);

                player.GetComponent<Player>().playFly();
                Destroy(this.gameObject);

                player.GetComponent<Player>().playJump();

                player.GetComponent<Player>().applyPowers();

                if (DataService.Instance.powerUpType == "jet")
                {
                    Destroy(player.GetComponent<CircleCollider2D>());
                    player.GetComponent<Player>().invokeCancelJet();
                }
                else
                if (DataService.Instance.powerUpType == "banana")
                {
                    Destroy(player.GetComponent<CircleCollider2D>());
                    player.GetComponent<SpriteRenderer>().sprite = bananaMonkey2;
                }
                else
                if (DataService.Instance.powerUpType == "spring")
                {
                    Destroy(player.GetComponent<PolygonCollider2D>());
                    player.GetComponent<SpriteRenderer>().sprite = springMonkey2;
                }
                else
                if (DataService.Instance.powerUpType == "glider")
                {
                    Destroy(player.GetComponent<CircleCollider2D>());
                    player.GetComponent<Rigidbody2D>().gravityScale = 0.3f;
                    player.GetComponent<Rigidbody2D>().AddForce(new Vector2(200, 0), ForceMode2D.Impulse);
                    player.GetComponent<Rigidbody2D>().velocity = new Vector2(player.GetComponent<Rigidbody2D>().velocity.x, player.GetComponent<Rigidbody2D>().velocity.y / 2f);
                }
                else
                if (DataService.Instance.powerUpType == "nimbus")
                {
                    Destroy(player.GetComponent<CircleCollider2D>());
                    player.GetComponent<Rigidbody2D>().gravityScale = 0;
                    player.GetComponent<Rigidbody2D>().AddForce(new Vector2(200, 0), ForceMode2D.Impulse);
                    player.GetComponent<Rigidbody2D>().velocity = new Vector2(player.GetComponent<Rigidbody2D>().velocity.x, player.GetComponent<Rigidbody2D>().velocity.y / 2f);
                    player.GetComponent<SpriteRenderer>().sprite = nimbusMonkey2;
                    player.GetComponent<Rigidbody2D>().rotation = 0;
                    player.GetComponent<Rigidbody2D>().freezeRotation = true;
                    player.GetComponent<Player>().invokeCancelNimbus();
                }
                else
                if (DataService.Instance.powerUpType == "bomb")
                {
                    Destroy(player.GetComponent<CircleCollider2D>());

                    player.GetComponent<SpriteRenderer>().sprite = bombMonkey2;
                }
                else
                if (DataService.Instance.powerUpType == "satoshi")
                {
                    Destroy(player.GetComponent<CircleCollider2D>());

                    player.GetComponent<SpriteRenderer>().sprite = satoshiMonkey2;

                    player.GetComponent<Rigidbody2D>().transform.localScale = new Vector3(1.5f, 1.5f, 1f);

                    player.GetComponent<Rigidbody2D>().gravityScale = 0;

                    player.GetComponent<Rigidbody2D>().AddForce(new Vector2(200, 0), ForceMode2D.Impulse);

                    player.GetComponent<Rigidbody2D>().velocity = new Vector2(player.GetComponent<Rigidbody2D>().velocity.x, player.GetComponent<Rigidbody2D>().velocity.y / 2f);

                    player.GetComponent<Rigidbody2D>().rotation = 0;

                    player.GetComponent<Rigidbody2D>().freezeRotation = true;

                    player.GetComponent<Player>().invokeCancelNimbus();

                }
                else
                {
                    Destroy(player.GetComponent<CircleCollider2D>());
                    player.GetComponent<SpriteRenderer>().sprite = halfMonkey;

                    if (DataService.Instance.powerUpType == "mushroom")
                    {
                        player.GetComponent<Player>().expandMonkey();
                    }

                }

                if (!Cam.Instance.mainMenu.activeSelf)
                {
                    Destroy(player.GetComponent<BoxCollider2D>());

                    player.GetComponent<Rigidbody2D>().angularDrag = 1f;

                    player.GetComponent<Player>().didCutRope = true;

                    cam.showSwipe = false;

                }

            }
        }

            // The touch path is separate from the keyboard path and needs the tap prompt,
            // instructions and main menu all hidden, with no swing-mode exception.
            if (!cam.showTap && !cam.showTheInstructions && !Cam.Instance.mainMenu.activeSelf)
            {
                // Exactly one finger; with two or more touches nothing is tracked, and fp and lp
                // keep their old values.
                if (Input.touchCount == 1)
                {
                    Touch touch = Input.GetTouch(0);


                    // Began sets both points to the touch position, so a later Moved measures from
                    // where the finger went down.
                    if (touch.phase == TouchPhase.Began)
                    {
                        //save began touch 2d point
                        fp = new Vector2(touch.position.x, touch.position.y);
                        lp = new Vector2(touch.position.x, touch.position.y);
                    }

                    if (touch.phase == TouchPhase.Moved)
                    {
                        //save current touch 2d point
                        lp = new Vector2(touch.position.x, touch.position.y);
                        // Release threshold in screen pixels, measured on x only: from a start at
                        // x=100, moving to x=145 gives 45 > 40 and releases, while x=130 gives 30
                        // and only logs Tap.
                        float allowence = 40f;

                        // Checked on every Moved frame; after a release this object is gone from
                        // the next frame on, so the sequence runs once.
                        if (Mathf.Abs(lp.x - fp.x) > allowence)
                        {
                            // Same release sequence as letGo, except satoshi is tested before
                            // bomb; the strings are distinct, so the order changes no outcome.
                            Cam.Instance.powerUpsView.SetActive(true);

                            player.GetComponent<Player>().playFly();
                            Destroy(this.gameObject);

                            player.GetComponent<Player>().playJump();

                            player.GetComponent<Player>().applyPowers();

                            if (DataService.Instance.powerUpType == "jet")
                            {
                                Destroy(player.GetComponent<CircleCollider2D>());
                                player.GetComponent<Player>().invokeCancelJet();
                            }
                            else
                            if (DataService.Instance.powerUpType == "banana")
                            {
                                Destroy(player.GetComponent<CircleCollider2D>());
                                player.GetComponent<SpriteRenderer>().sprite = bananaMonkey2;
                            }
                            else
                            if (DataService.Instance.powerUpType == "spring")
                            {
                                Destroy(player.GetComponent<PolygonCollider2D>());
                                player.GetComponent<SpriteRenderer>().sprite = springMonkey2;
                            }
                            else
                            if (DataService.Instance.powerUpType == "glider")
                            {
                                Destroy(player.GetComponent<CircleCollider2D>());
                                player.GetComponent<Rigidbody2D>().gravityScale = 0.3f;
                                player.GetComponent<Rigidbody2D>().AddForce(new Vector2(200, 0), ForceMode2D.Impulse);
                                player.GetComponent<Rigidbody2D>().velocity = new Vector2(player.GetComponent<Rigidbody2D>().velocity.x, player.GetComponent<Rigidbody2D>().velocity.y / 2f);
                            }
                            else
                            if (DataService.Instance.powerUpType == "nimbus")
                            {
                                Destroy(player.GetComponent<CircleCollider2D>());
                                player.GetComponent<Rigidbody2D>().gravityScale = 0;
                                player.GetComponent<Rigidbody2D>().AddForce(new Vector2(200, 0), ForceMode2D.Impulse);
                                player.GetComponent<Rigidbody2D>().velocity = new Vector2(player.GetComponent<Rigidbody2D>().velocity.x, player.GetComponent<Rigidbody2D>().velocity.y / 2f);
                                player.GetComponent<SpriteRenderer>().sprite = nimbusMonkey2;
                                player.GetComponent<Rigidbody2D>().rotation = 0;
                                player.GetComponent<Rigidbody2D>().freezeRotation = true;
                                player.GetComponent<Player>().invokeCancelNimbus();
                            }
                            else
                            if (DataService.Instance.powerUpType == "satoshi")
                            {
                                Destroy(player.GetComponent<CircleCollider2D>());

                                player.GetComponent<SpriteRenderer>().sprite = satoshiMonkey2;

                                player.GetComponent<Rigidbody2D>().transform.localScale = new Vector3(1.5f, 1.5f, 1f);

                                player.GetComponent<Rigidbody2D>().gravityScale = 0;

                                player.GetComponent<Rigidbody2D>().AddForce(new Vector2(200, 0), ForceMode2D.Impulse);

                                player.GetComponent<Rigidbody2D>().velocity = new Vector2(player.GetComponent<Rigidbody2D>().velocity.x, player.GetComponent<Rigidbody2D>().velocity.y / 2f);

                                player.GetComponent<Rigidbody2D>().rotation = 0;

                                player.GetComponent<Rigidbody2D>().freezeRotation = true;

                                player.GetComponent<Player>().invokeCancelNimbus();

                            }
                            else
                            if (DataService.Instance.powerUpType == "bomb")
                            {
                                Destroy(player.GetComponent<CircleCollider2D>());

                                player.GetComponent<SpriteRenderer>().sprite = bombMonkey2;
                            }
                            else
                            {
                                Destroy(player.GetComponent<CircleCollider2D>());
                                player.GetComponent<SpriteRenderer>().sprite = halfMonkey;

                                if (DataService.Instance.powerUpType == "mushroom")
                                {
                                    player.GetComponent<Player>().expandMonkey();
                                }

                            }


                            if (!Cam.Instance.mainMenu.activeSelf)
                            {
                                Destroy(player.GetComponent<BoxCollider2D>());

                                player.GetComponent<Rigidbody2D>().angularDrag = 1f;

                                player.GetComponent<Player>().didCutRope = true;

                                cam.showSwipe = false;

                            }
                            // The direction is only logged; the larger of the horizontal and
                            // vertical distances picks the axis, so dx=45 and dy=60 give the
                            // vertical branch, reported as Up Swipe when lp.y is greater.
                            if (Mathf.Abs(lp.x - fp.x) > Mathf.Abs(lp.y - fp.y))
                            { 
                                //It's a left/right swipe
                                if (lp.x > fp.x)
                                {//Right swipe
                                    Debug.Log("Right Swipe");
                                }
                                else
                                {//Left swipe
                                    Debug.Log("Left Swipe");
                                }
                            }
                            else
                            {
                                //It's an up/down swipe
                                if (lp.y > fp.y)
                                {//Up swipe
                                    Debug.Log("Up Swipe");
                                }
                                else
                                {//Down swipe
                                    Debug.Log("Down Swipe");
                                }
                            }
                        }
                        else
                        {//It's a tap as the horizontal drag is within the allowance
                            // A Moved frame within the allowance logs a tap and does not release.
                            Debug.Log("Tap");
                        }
                    }

                    // Ended only records the final point; lifting the finger never decides a
                    // release.
                    if (touch.phase == TouchPhase.Ended)
                    {
                        lp = new Vector2(touch.position.x, touch.position.y);
                    }
                }
            }
        }


    }


    /// <summary>
    /// Start and latest touch points in screen pixels, stored as Vector3 from Vector2 values, so z
    /// is always 0; both begin at zero, so a Moved seen before any Began in this object's life
    /// measures from the screen origin.
    /// </summary>
    private Vector3 fp;

    private Vector3 lp;
    private float dragDistance;
    

}
