/*
 * Drives the player character in two modes, chosen by cam.isSwingThing: a launch mode and a
 * swinging mode. In launch mode, taps push the character until the rope is cut; after that it
 * flies, lands and ends the run at the store. In swinging mode, taps push it while hanging and
 * re-grab a hinge after letting go. Start reads one-shot upgrade values from PlayerPrefs and
 * deletes them, then applies a sprite and physics settings for DataService.Instance.powerUpType.
 * Update, OnGUI, FixedUpdate and the collision and trigger handlers all share flags such as
 * didCutRope, didLand and didShowStore. Many delayed steps run through Invoke by method name, so
 * renaming one of those methods breaks its call without a compile error.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class Player : MonoBehaviour {
	/// <summary>
	/// Bananas picked up in this run, counted one per pickup and capped at 200 by the trigger
	/// check; showStore adds the total to the stored count.
	/// </summary>
	private int bananasToAdd;
	/// <summary>
	/// Physics material given to the CircleCollider2D that selectPowerUp adds for the "spring"
	/// power-up.
	/// </summary>
	public PhysicsMaterial2D SprinyMat;
	private Vector3 originalCameraPosition;
	/// <summary>
	/// Set in Awake and cleared in OnDestroy only while it still points to this component.
	/// </summary>
	public static Player Instance;
	public AudioClip pushSound;
	public AudioSource effects;
	/// <summary>
	/// Shake amplitude that CameraShake reads; set to 0.25 when a large "mushroom" character lands.
	/// </summary>
	private float shakeAmt;
	/// <summary>
	/// Impulse applied on each tap before the rope is cut, while the character is below y = 3.
	/// </summary>
	public Vector2 jumpForce = new Vector2(2000f, 0f);
	public Sprite halfMonkey;
	public Sprite halfMonkeyPepe;
	public Sprite pepeMonkey;
	public Transform player;
	public GameObject weight;
	public Sprite jetMonkey;
	public Sprite bananaMonkey;
	public Sprite explodedMonkey;
	public Sprite gliderMonkey;
	public Sprite springMonkey;
	public Sprite bombMonkey;
	public Sprite mushroomMonkey;
	public Sprite nimbusMonkey;
	public Sprite ninjaMonkey;
	public Sprite satoshiMonkey;
	/// <summary>
	/// True when Start finds a stored "gravity" upgrade, and after "glider" is selected; while
	/// true, landing does not restore the weight's mass.
	/// </summary>
	public bool gravityPowerUpUsed;
	/// <summary>
	/// Makes the falling sound play once per fall in swing mode; setLast clears it.
	/// </summary>
	public bool didPlayFalling;
    public GameObject checky;
    /// <summary>
    /// Set once the store has been scheduled; it blocks further store scheduling, jet and bomb
    /// triggers, and further growth in increaseSize.
    /// </summary>
    bool didShowStore;
	public AudioClip selectSound;
	public AudioClip fallingSound;
	public AudioClip thunderSound;
	public AudioClip energyBlastSound;
	public AudioClip jumpSound;
	public AudioClip grabSound;
	public AudioClip flySound;
	public AudioClip landSound;
	public AudioClip bananaSound;
	public AudioClip coinSound;
	public AudioClip boingSound;
    public AudioClip jetSound;
	public AudioClip bombSound;
	public AudioClip magicSound;
	public AudioClip slipSound;
	public AudioClip rumbleSound;
    public AudioClip enlargeSound;
	public AudioClip birdSound;
	public AudioClip flapSound;
	/// <summary>
	/// Amount added to the on-screen banana counter for each banana pickup; read in Start with a
	/// default of 1.
	/// </summary>
	private float bananaBonus;
	private float heightBonus;
	private float powerBonus;
	/// <summary>
	/// Uniform scale that applyPowers applies; Start reads it with a default of 1.0.
	/// </summary>
	private float sizeBonus;
	/// <summary>
	/// bird0 carries the fallen character downward in a swing-mode rescue; moveBirdUp then raises
	/// bird1, or bird2 when cam.isNinja is set.
	/// </summary>
	public GameObject bird0;
	public GameObject bird1;
	public GameObject bird2;
	public GameObject powerUpType;
	/// <summary>
	/// Start takes the Cam component from this camera, and CameraShake moves its transform.
	/// </summary>
	public Camera camera;
	public Vector3 offset;

	public HingeJoint[] hingeJoints;
	public PhysicsMaterial2D mat;
	public bool didUseHeart;

	public bool showAuror;
	public bool didFire;
	public bool didExplode;
	/// <summary>
	/// Stored banana total, read through cam.getPrefs with 0 as the default.
	/// </summary>
	public int getBananaCount() {
		return cam.getPrefs("bananaNum", 0);
	}

	/// <summary>
	/// Depends on Start having already read sizeBonus. For "sarutobi" it plays a blast and adds a
	/// (400, 100) impulse, and the scale is set to sizeBonus for every power-up type.
	/// </summary>
	public void applyPowers() {
        if(DataService.Instance.powerUpType == "sarutobi")
		{
			playEnergyBlast();
			gameObject.GetComponent<Rigidbody2D>().AddForce (new Vector2 (400f, 100f), ForceMode2D.Impulse);
		}
       
        gameObject.GetComponent<Rigidbody2D>().transform.localScale = new Vector3(sizeBonus, sizeBonus, 1);
	}

	public bool didChange;
	/// <summary>
	/// Never assigned in this class; it gates all post-launch logic in Update, FixedUpdate, OnGUI
	/// and ground collisions.
	/// </summary>
	public bool didCutRope;
	/// <summary>
	/// Set by any ground collision after the rope is cut; selecting "jet" or "bomb" clears it
	/// immediately and again 0.1 s later.
	/// </summary>
	public bool didLand;
	public Transform stars;
	public Transform theJet;
	public Transform theDust;
	public Transform theAuror;
	public Transform thePoof;
	public Transform explosion;
	public Transform theExplosion;
	public Transform jet;
	public Transform dust;
	public Transform auror;
	public Transform poof;
	/// <summary>
	/// While true, OnGUI draws gotLetter in the large style; flashMessageOff clears it 2 s after
	/// each pickup.
	/// </summary>
	public bool flashMessage;
	public bool flashMessage2;
	/// <summary>
	/// Keeps a second mushroom landing from starting another shake while one is running.
	/// </summary>
	public bool isShaking;
	/// <summary>
	/// didUseBird allows one bird rescue per scene load; while isUsingBird is true, FixedUpdate
	/// pins the character under bird0.
	/// </summary>
	public bool didUseBird;
	public bool isUsingBird;
	public int bananaCount;
	/// <summary>
	/// Counts ground hits for "spring"; only hits 1 to 3 get a boing and a forward push.
	/// </summary>
	public int bounceCount;

	/// <summary>
	/// Reads the stored total, adds numToAdd, clamps at zero, stores it and shows it on the store
	/// label. Example: a stored 5 plus -8 gives -3, which is saved as 0.
	/// </summary>
	public void addBanana(int numToAdd) {
		int value = getBananaCount ();

		value = value + numToAdd;
		if (value < 0) {
			value = 0;
		}
		cam.addToPrefs ("bananaNum", value);

		cam.storeBananas.text = "" + value;
	}

	public int getCoinCount() {
		return cam.getPrefs("coinCount", 0);
	}

	public int getSmallCoinCount() {
		return cam.getPrefs("smallCoinCount", 0);
	}

	/// <summary>
	/// Same clamping as addBanana, under "smallCoinCount"; only an increment of exactly 1 shows the
	/// "Coin!" message for 2 s.
	/// </summary>
	public void addSmallCoin(int numToAdd) {
		int value = getSmallCoinCount ();

		value = value + numToAdd;
		if (value < 0) {
			value = 0;
		}

		if (numToAdd == 1) {
			flashMessage = true;
			gotLetter = "Coin!";
			Invoke ("flashMessageOff", 2f);
		}

		cam.addToPrefs ("smallCoinCount", value);
	}

	/// <summary>
	/// Stores "cookie" = 1 through Cam.Instance on every call, then updates "coinCount" with the
	/// same clamping and flash rules as addSmallCoin.
	/// </summary>
	public void addCoin(int numToAdd) {
        Cam.Instance.addToPrefs("cookie", 1);

		int value = getCoinCount ();

		value = value + numToAdd;
		if (value < 0) {
			value = 0;
		}

		if (numToAdd == 1) {
			flashMessage = true;
			gotLetter = "Coin!";
			Invoke ("flashMessageOff", 2f);
		}

		cam.addToPrefs ("coinCount", value);

	}

	/// <summary>
	/// These reward flags read 0 until their setter stores 1; the bonus methods use them to grant
	/// each reward once.
	/// </summary>
	public int getDidRewardSwing() {
		return cam.getPrefs ("didRewardSwing", 0);
	}

	private void setDidRewardSwing() {
		cam.addToPrefs ("didRewardSwing", 1);
	}

	public int getDidReward() {
		return cam.getPrefs ("didReward", 0);
	}

	private void setDidReward() {
		cam.addToPrefs ("didReward", 1);
	}

	public Cam cam;

	public Texture detonateButtonTexture;
	public Texture fireButtonTexture;
	public GUIStyle guiStyleFlash;
	public GUIStyle guiStyleFlashSmall;
	public string gotLetter;
	/// <summary>
	/// Sprite tint captured in Start; CancelPoof restores it after the poof hides the sprite with
	/// Color.clear.
	/// </summary>
	private Color originalColor;

	/// <summary>
	/// Starts at 1 and increaseSize raises it in steps of 5; nothing in this class resets it before
	/// a scene reload.
	/// </summary>
	public int scaleSize;
	/// <summary>
	/// Set by CancelNimbus; from then on the up and down arrow steering in FixedUpdate is off.
	/// </summary>
	private bool nimbusOff;

	void Start() {
		// Sets the sound preference to "on" on every start, so the sound checks below pass unless
		// something changes the key during the run.
		PlayerPrefs.SetString ("sound", "on");
		effects = GetComponent<AudioSource>();
        // Read before any nimbus poof changes the colour, so the restore in CancelPoof brings back
        // the scene's tint.
        originalColor = GetComponent<Renderer>().material.color;
		scaleSize = 1;

        // Keeps the powerUpType object alive across scene loads, including the reload done by
        // reset.
        DontDestroyOnLoad(powerUpType);

		gotLetter = "";
		cam = camera.GetComponent<Cam> ();
		bananaCount = 0;
		showAuror = false;

		// A nonzero "power", "height" or "bananas" upgrade, or the "sarutobi" power-up, turns on
		// the aura effect; a nonzero "gravity" marks gravityPowerUpUsed.
		if (PlayerPrefs.GetFloat ("gravity", 0) != 0) {
			gravityPowerUpUsed = true;
		}
		if (DataService.Instance.powerUpType == "sarutobi") {
			showAuror = true;
		}
		if (PlayerPrefs.GetFloat ("power", 0) != 0) {
			showAuror = true;
		}
		if (PlayerPrefs.GetFloat ("height", 0) != 0) {
			showAuror = true;
		}
		if (PlayerPrefs.GetFloat ("bananas", 0) != 0) {
			showAuror = true;
		}

		// Heavier gravity from the upgrade. Example: a stored gravity of 50 gives 1 + 50/100 =
		// 1.5.
		gameObject.GetComponent<Rigidbody2D> ().gravityScale = 1 + PlayerPrefs.GetFloat ("gravity", 0) / 100;
		sizeBonus = PlayerPrefs.GetFloat ("size", 1.0f);
		powerBonus = PlayerPrefs.GetFloat ("power", 0) * 10;
		heightBonus = PlayerPrefs.GetFloat ("height", 0) * 10;
		bananaBonus = PlayerPrefs.GetFloat ("bananas", 1);

		// Without an upgrade the aura is destroyed, and showAuror stays false so FixedUpdate never
		// touches theAuror.
		if (!showAuror) {
			Destroy (theAuror.gameObject);
		}

		// The upgrade keys are deleted after reading, so they affect this run only; the next Start
		// sees the defaults unless the keys are written again.
		PlayerPrefs.DeleteKey ("gravity");
		PlayerPrefs.DeleteKey ("bananas");
		PlayerPrefs.DeleteKey ("size");
		PlayerPrefs.DeleteKey ("power");
		PlayerPrefs.DeleteKey ("height");

		// Any letter already stored as 1 has its pickup removed from the level, so each letter can
		// be collected once.
		if (cam.getPrefs ("sLetter", 0) == 1) {
			Destroy (cam.sLetterGame);
		}
		if (cam.getPrefs ("aLetter", 0) == 1) {
			Destroy (cam.aLetterGame);
		}
		if (cam.getPrefs ("rLetter", 0) == 1) {
			Destroy (cam.rLetterGame);
		}
		if (cam.getPrefs ("uLetter", 0) == 1) {
			Destroy (cam.uLetterGame);
		}
		if (cam.getPrefs ("tLetter", 0) == 1) {
			Destroy (cam.tLetterGame);
		}
		if (cam.getPrefs ("oLetter", 0) == 1) {
			Destroy (cam.oLetterGame);
		}
		if (cam.getPrefs ("bLetter", 0) == 1) {
			Destroy (cam.bLetterGame);
		}
		if (cam.getPrefs ("iLetter", 0) == 1) {
			Destroy (cam.iLetterGame);
		}
		if (cam.getPrefs ("bSwingLetter", 0) == 1) {
			Destroy (cam.bSwingLetterGame);
		}
		if (cam.getPrefs ("iSwingLetter", 0) == 1) {
			Destroy (cam.iSwingLetterGame);
		}
		if (cam.getPrefs ("tSwingLetter", 0) == 1) {
			Destroy (cam.tSwingLetterGame);
		}
		if (cam.getPrefs ("cSwingLetter", 0) == 1) {
			Destroy (cam.cSwingLetterGame);
		}
		if (cam.getPrefs ("oSwingLetter", 0) == 1) {
			Destroy (cam.oSwingLetterGame);
		}
		if (cam.getPrefs ("i2SwingLetter", 0) == 1) {
			Destroy (cam.i2SwingLetterGame);
		}
		if (cam.getPrefs ("nSwingLetter", 0) == 1) {
			Destroy (cam.nSwingLetterGame);
		}

        // Sets the sprite for the active power-up; "jet", "banana" and "glider" also lock
        // rotation, and "satoshi" and "pepe" scale the character to 1.5.
        if (DataService.Instance.powerUpType == "jet")
        {
            gameObject.GetComponent<Rigidbody2D>().freezeRotation = true;
            GetComponent<SpriteRenderer>().sprite = jetMonkey;
        }

        if (DataService.Instance.powerUpType == "banana")
        {
            gameObject.GetComponent<Rigidbody2D>().freezeRotation = true;
            GetComponent<SpriteRenderer>().sprite = bananaMonkey;
        }

        if (DataService.Instance.powerUpType == "spring")
        {
            GetComponent<SpriteRenderer>().sprite = springMonkey;
        }

        if (DataService.Instance.powerUpType == "glider")
        {
            gameObject.GetComponent<Rigidbody2D>().freezeRotation = true;
            GetComponent<SpriteRenderer>().sprite = gliderMonkey;
        }

        if (DataService.Instance.powerUpType == "bomb")
        {
            GetComponent<SpriteRenderer>().sprite = bombMonkey;
        }

        if (DataService.Instance.powerUpType == "mushroom")
        {
            GetComponent<SpriteRenderer>().sprite = mushroomMonkey;
        }

        if (DataService.Instance.powerUpType == "nimbus")
        {
            GetComponent<SpriteRenderer>().sprite = nimbusMonkey;
        }

        if (DataService.Instance.powerUpType == "ninja" || DataService.Instance.powerUpType == "heartninja")
        {
            GetComponent<SpriteRenderer>().sprite = ninjaMonkey;
        }

        if (DataService.Instance.powerUpType == "satoshi")
        {
            GetComponent<SpriteRenderer>().sprite = satoshiMonkey;
            gameObject.GetComponent<Rigidbody2D>().transform.localScale = new Vector3(1.5f, 1.5f, 1);

        }

        if (DataService.Instance.powerUpType == "pepe")
        {
            GetComponent<SpriteRenderer>().sprite = pepeMonkey;
            gameObject.GetComponent<Rigidbody2D>().transform.localScale = new Vector3(1.5f, 1.5f, 1);
        }
    }

    /// <summary>
    /// Removes the aura first and clears showAuror, so FixedUpdate stops positioning the destroyed
    /// object.
    /// </summary>
    public void expandMonkey() {
		if (theAuror != null) {
			Destroy (theAuror.gameObject);
		}
		showAuror = false;

        // Growth starts only while scaleSize is still 1, so it happens once per scene load because
        // scaleSize is never lowered here.
        if (scaleSize < 2)
        {
			if ( PlayerPrefs.GetString ("sound", "on") == "on") {
				effects.volume = 0.3f;
				effects.PlayOneShot (enlargeSound);
			}
            // Upright, with rotation frozen and heavy angular drag, so the character stays level
            // while it grows.
            gameObject.GetComponent<Rigidbody2D>().angularDrag = 5;
            gameObject.GetComponent<Rigidbody2D>().rotation = 0;
            gameObject.GetComponent<Rigidbody2D>().freezeRotation = true;

            Invoke("increaseSize", 0.3f);

        }
    }

    /// <summary>
    /// Adds 5 to the scale every 0.3 s while below 50 and the store is not yet scheduled: 1, 6, 11
    /// … 46, 51 is ten steps. The next call then schedules decreaseSize for 2.3 s later.
    /// </summary>
    void increaseSize()
    {
        if (scaleSize < 50 && !didShowStore)
        {
            scaleSize += 5;
            Debug.Log("scalesize " + scaleSize);
            gameObject.GetComponent<Rigidbody2D>().transform.localScale = new Vector3(scaleSize, scaleSize, 1);

            Invoke("increaseSize", 0.3f);
        }
        else
        {
            Invoke("decreaseSize", 2.3f);
        }
    }

    /// <summary>
    /// Resets the transform scale to 1 but leaves scaleSize at its grown value.
    /// </summary>
    void decreaseSize()
    {
        gameObject.GetComponent<Rigidbody2D>().transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Counts as a tap on a Space key press or any touch entering its Began phase; draw mode
    /// suppresses all taps. The GetKeyUp check inside the loop only matters when at least one touch
    /// exists.
    /// </summary>
    public bool didTapInput()
    {
        if (DataService.Instance.drawMode)
        {

            return false;
        }

        if (Input.GetKeyDown("space"))
        {
            return true;
        }

        for (int i = 0; i < Input.touchCount; ++i)
        {
            if (Input.GetTouch(i).phase == TouchPhase.Began || Input.GetKeyUp("space"))
            {
                return true;
            }
        }
        return false;
    }

    // tap more frequently when not on ground
    public bool didTapInputMore()
    {
        if (Input.GetKeyDown("space") || Input.GetKeyUp("space"))
        {
            return true;
        }

        for (int i = 0; i < Input.touchCount; ++i)
        {
            if (Input.GetTouch(i).phase == TouchPhase.Began || Input.GetKeyUp("space"))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Draw mode disables all tap handling here.
    /// </summary>
    void Update()
    {
        if (DataService.Instance.drawMode)
        {

            return;
        }

        // jet power up fire
        if (DataService.Instance.powerUpType == "jet" && didCutRope && !didFire && !didShowStore)
        {

            // didFire allows the jet to fire once per selection; the OnGUI fire button sets the
            // same flag, so whichever fires first blocks the other.
            if (didTapInput())
            {
                didFire = true;


                // A large forward impulse; the jet effect is spawned 0.7 left and 0.2 below the
                // character, turned to face backwards and parented so it travels with it.
                gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(5000f, 0), ForceMode2D.Impulse);

                theJet = Instantiate(jet, new Vector3(transform.position.x - 0.7f, transform.position.y - 0.2f, 0), Quaternion.identity);
                theJet.transform.Rotate(new Vector3(90, -90, theJet.transform.eulerAngles.z));

                theJet.transform.parent = transform;
				if ( PlayerPrefs.GetString ("sound", "on") == "on") {
					effects.volume = 1f;
					effects.PlayOneShot (jetSound);
				}
            }
                // theJet gets destroyed when cut from rope in CancelJet ()

                return;
        }
        // bomb power up detonate
        if (DataService.Instance.powerUpType == "bomb" && didCutRope && !didExplode && !didShowStore)
        {

            // didExplode allows one detonation; the tap gives (800, 800), while the OnGUI button
            // gives (800, 200).
            if (didTapInput())
            {
                didExplode = true;

                gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(2.5f * 320f, 800f), ForceMode2D.Impulse);

                GetComponent<SpriteRenderer>().sprite = explodedMonkey;
                theExplosion = Instantiate(explosion, new Vector3(transform.position.x, transform.position.y, 0), Quaternion.identity);
				if ( PlayerPrefs.GetString ("sound", "on") == "on") {
					effects.volume = 1f;
					effects.PlayOneShot (bombSound);
				}
                theExplosion.transform.parent = transform;

                // The explosion child is removed 0.1 s after detonation through removeExplosion.
                Invoke("removeExplosion", 0.1f);
               
            }

                return;
        }
    }

    void FixedUpdate()
    {
		// Launch mode; swing mode is handled further down, after this block.
		if (!cam.isSwingThing) {
			// simple game

			if (cam.showMenu.name == "false" && !cam.showTheInstructions) {

				// Menu visibility is read from the name of cam.showMenu ("true" or "false"), so
				// this block runs only while that name is "false" and the instructions are hidden.
				if (didCutRope) {
					// Nimbus-style flight: each physics step with an arrow held adds a one-unit
					// vertical impulse, and the height is clamped to [-3, 20] with vertical speed
					// zeroed at the limit. Example: y = -3.4 is moved to -3 with vy = 0.
					if (DataService.Instance.powerUpType == "nimbus" || DataService.Instance.powerUpType == "satoshi") {
						if(!nimbusOff)
                        {
							if (Input.GetKey (KeyCode.UpArrow)) {
								gameObject.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (0, 1), ForceMode2D.Impulse);
							} else if (Input.GetKey (KeyCode.DownArrow)) {
								gameObject.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (0, -1), ForceMode2D.Impulse);
							}

							if (gameObject.GetComponent<Rigidbody2D> ().position.y < -3) {
								gameObject.GetComponent<Rigidbody2D> ().position = new Vector2 (gameObject.GetComponent<Rigidbody2D> ().position.x, -3);
								gameObject.GetComponent<Rigidbody2D> ().velocity = new Vector2 (gameObject.GetComponent<Rigidbody2D> ().velocity.x, 0);
							}
							if (gameObject.GetComponent<Rigidbody2D> ().position.y > 20) {
								gameObject.GetComponent<Rigidbody2D> ().position = new Vector2 (gameObject.GetComponent<Rigidbody2D> ().position.x, 20);
								gameObject.GetComponent<Rigidbody2D> ().velocity = new Vector2 (gameObject.GetComponent<Rigidbody2D> ().velocity.x, 0);
							}
						}
					}
				}

				// A tap while the character is between y = -2 and y = 5 turns on the hint.
				if (cam.showTap) {
					if (didTapInput () && player.transform.position.y > -2 && player.transform.position.y < 5) {
						cam.showHint = true;
					}
					if (didTapInput () && player.transform.position.y > -2 && player.transform.position.y < 5) {
						cam.showHint = true;
					}
				}
				// Before the cut, the aura sits 0.3 left of and 0.7 below the character, at z = -2
				// so it renders in front.
				if (!didCutRope && cam.showMenu.name == "false") {
                    if(showAuror)
                    {
                        theAuror.transform.position = new Vector3(gameObject.GetComponent<Rigidbody2D>().position.x - 0.3f, gameObject.GetComponent<Rigidbody2D>().position.y - 0.7f, -2);
                    }

					// Taps push only while the speed is under 50: below y = 3 they apply
					// jumpForce, and higher up a (-200, 0) impulse pulls the character back. The
					// two branches differ only in how the push sound is played.
					if (cam.showButtons.name != "true" && !cam.mainMenu.activeSelf && didTapInput()) { 
					// player taps screen to jump straight away here
                        effects.clip = pushSound;
                        effects.Play();

                        if (gameObject.GetComponent<Rigidbody2D>().velocity.magnitude < 50) {
							if (player.transform.position.y < 3) {
								gameObject.GetComponent<Rigidbody2D>().AddForce (jumpForce, ForceMode2D.Impulse);
							} else {
								gameObject.GetComponent<Rigidbody2D>().AddForce (new Vector2 (-200, 0), ForceMode2D.Impulse);
							}
						}
					}

					else if (didTapInput() && !cam.mainMenu.activeSelf) {
						if (gameObject.GetComponent<Rigidbody2D> ().velocity.magnitude < 50) {
							playPush ();

							if (player.transform.position.y < 3) {
								gameObject.GetComponent<Rigidbody2D> ().AddForce (jumpForce, ForceMode2D.Impulse);
							} else {
								gameObject.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (-200, 0), ForceMode2D.Impulse);
							}
						}
					}
				}

			}

			// After the cut, the aura sits directly 0.7 below the character.
			if (didCutRope) {
                if (showAuror)
                {
                    theAuror.transform.position = new Vector3(gameObject.GetComponent<Rigidbody2D>().position.x, gameObject.GetComponent<Rigidbody2D>().position.y - 0.7f, -2);
                }

				// satoshi speed limit ... too fast makes it look jumpy
                if (DataService.Instance.powerUpType == "satoshi" && gameObject.GetComponent<Rigidbody2D>().velocity.x > 25)
                {
                    gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(25, gameObject.GetComponent<Rigidbody2D>().velocity.y);
                }

				// Each physics step damps forward speed above 250 and downward speed beyond -50 by
				// 10%. Example: vx 300 becomes 270, then 243.
				if (gameObject.GetComponent<Rigidbody2D>().velocity.x > 250) {
					gameObject.GetComponent<Rigidbody2D> ().velocity = new Vector2 (gameObject.GetComponent<Rigidbody2D> ().velocity.x * 0.9f, gameObject.GetComponent<Rigidbody2D> ().velocity.y);
				}

				if (gameObject.GetComponent<Rigidbody2D> ().velocity.y < -50) {
					gameObject.GetComponent<Rigidbody2D> ().velocity = new Vector2 (gameObject.GetComponent<Rigidbody2D> ().velocity.x, gameObject.GetComponent<Rigidbody2D> ().velocity.y * 0.9f);
				}
			}

			if (didLand) {
				// Once the character has nearly stopped, the weight gets back mass 10 and gravity
				// 1, except for the power-ups that lightened it on selection and when
				// gravityPowerUpUsed is set.
				if (gameObject.GetComponent<Rigidbody2D> ().velocity.magnitude < 3 && DataService.Instance.powerUpType != "jet" && DataService.Instance.powerUpType != "spring" && DataService.Instance.powerUpType != "glider" && DataService.Instance.powerUpType != "banana" && !gravityPowerUpUsed) {
					weight.GetComponent<Rigidbody2D> ().mass = 10;
					weight.GetComponent<Rigidbody2D> ().gravityScale = 1;
					gravityPowerUpUsed = false;
				}

                // so it doesn't roll off screen after landing on the ground
                if (DataService.Instance.powerUpType == "jet" || DataService.Instance.powerUpType == "glider")
                {
                    // A 1% slowdown per physics step for "jet" and "glider" after landing.
                    gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(gameObject.GetComponent<Rigidbody2D>().velocity.x * 0.99f, gameObject.GetComponent<Rigidbody2D>().velocity.y * 0.99f);
                }

                // Below a speed of 0.1 the run ends: "mushroom" shrinks back, stops shaking and
                // opens the store after 4 s; other types open it after 2 s unless the store view
                // is already active. didShowStore keeps this to one scheduling.
                if (gameObject.GetComponent<Rigidbody2D> ().velocity.magnitude < 0.1) {
					if (DataService.Instance.powerUpType == "mushroom") {
						gameObject.GetComponent<Rigidbody2D> ().freezeRotation = false;
						gameObject.GetComponent<Rigidbody2D> ().transform.localScale = Vector3.one;
						StopShaking ();
						if (!didShowStore) {
							didShowStore = true;
							Invoke ("showStore", 4);
						}
					} else {
						if (!cam.storeView.activeSelf && !didShowStore) {
							didShowStore = true;
							Invoke ("showStore", 2);
						}
					}
				}
				// While the menu is shown, the landed character is held still.
				if (cam.showMenu.name == "true") {
					gameObject.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
				}
			}
		}

		// swinging game
		if (cam.isSwingThing) {

			// Swing mode: while still hanging, a tap pushes with (320, 50); after letting go, a
			// tap (key release included) grabs the closest hinge through cam.grabToClosest(true).
			if (!cam.didLetGo) {
				if (didTapInput ()) {
					playPush();
					player.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (320, 50), ForceMode2D.Impulse);
				}
			} else {
				if (didTapInputMore()) {
					cam.grabToClosest (true);
				}
			}

			// Right arrow lets go once: the current hinge is destroyed, didLetGo is set, and a
			// small (5, 15) jump is added.
			if (Input.GetKey (KeyCode.RightArrow) && !cam.showTheInstructions && !cam.didLetGo) {
				playJump();

				Destroy (cam.lastHinge);
				cam.didLetGo = true;

				gameObject.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (5, 15), ForceMode2D.Impulse);
            }

			// Forward speed above 30 is damped by 10% per physics step.
			if (gameObject.GetComponent<Rigidbody2D> ().velocity.x >  30) {
				gameObject.GetComponent<Rigidbody2D> ().velocity = new Vector2 (gameObject.GetComponent<Rigidbody2D> ().velocity.x * 0.9f, gameObject.GetComponent<Rigidbody2D> ().velocity.y);
			}

			// During a bird rescue the character follows bird0 horizontally at a fixed y of -12.
			if (isUsingBird) {
				transform.position = new Vector3 (bird0.transform.position.x, -12, transform.position.z);
			}

			if (cam.didLetGo) {
				// Falling below y = -10 counts as a fall; the falling sound plays once until
				// setLast clears didPlayFalling.
				if (gameObject.GetComponent<Rigidbody2D> ().position.y < -10) {
					if (!didPlayFalling) {
						didPlayFalling = true;
						playFallingSound ();
					}
				// A bird rescue needs "pepe" or cam.hasCNPCARD, no hearts left and no heart
				// already in use, and happens once per scene. "pepe" restores the character
				// immediately; otherwise bird0 drops from y = 8 to -8 over 3 s and moveBirdUp runs
				// at 4 s.
				if (DataService.Instance.powerUpType == "pepe" || cam.hasCNPCARD) {

						if (!didUseBird && cam.heartCount == 0 && !didUseHeart) {
							isUsingBird = true;
							didUseBird = true;
						if (DataService.Instance.powerUpType == "pepe") {
							setLast ();
						} else {
							Invoke ("playFlap", 0.1f);
							bird0.transform.position = new Vector3 (transform.position.x, 8, bird0.transform.position.z);
                            StartCoroutine(MoveOverSeconds(bird0, new Vector3(bird0.transform.position.x, -8, bird0.transform.position.z), 3.0f));
							Invoke ("moveBirdUp", 4);
							print ("Added bird");
						}
						// Returning here skips the heart and store handling for the frame in which
						// the rescue starts.
						return;
					}
				}

				// While no bird rescue is running, a fall hides the buttons; a heart, when one is
				// left, freezes the character and calls setLast 2 s later. Example: heartCount 2
				// becomes 1, and didUseHeart blocks further use until setLast clears it.
				if (!isUsingBird) {
					cam.didFall = true;

					cam.hideButtons ();
					if (cam.heartCount > 0) {
						if (!didUseHeart) {
							cam.heartCount--;
							gameObject.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
							gameObject.GetComponent<Rigidbody2D> ().gravityScale = 0;
							
							Invoke ("setLast", 2);
							didUseHeart = true;
						}
					} else if (!didUseHeart) {
						// With no hearts left and none just used, the character is frozen and the
						// store opens once, 2 seconds later.
						gameObject.GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
						gameObject.GetComponent<Rigidbody2D> ().gravityScale = 0;
						if (!didShowStore) {
							didShowStore = true;	
							Invoke ("showStore", 2);
						}
					}
				}
			}
		}
		}
    }

	public void playThunder() {
		if ( PlayerPrefs.GetString ("sound", "on") == "on") {
			effects.volume = 0.9f;
			effects.PlayOneShot (thunderSound);
		}
	}

	/// <summary>
	/// Adds this run's pickups to the stored banana total before opening the store view.
	/// </summary>
	public void showStore() {
		addBanana (bananasToAdd);
		StoreViewController.Instance.showStore ();
    }

	/// <summary>
	/// Gives 10000 bananas once, guarded by the stored "didReward" flag; the swing version uses its
	/// own flag, so each mode can pay out once.
	/// </summary>
	public void addBananasBonus() {
		if (getDidReward() == 0) {
			setDidReward ();
			cam.showAlertView ("All letters Bonus, +10000 bananas!", false, "OK");
			addBanana (10000);
		}
	}

	public void addBananasBonusSwing() {
		if (getDidRewardSwing() == 0) {
			setDidRewardSwing ();
			cam.showAlertView ("All letters Bonus, +10000 bananas!", false, "OK");
			addBanana (10000);
		}
	}

	/// <summary>
	/// Schedules itself again every second until isUsingBird turns false in setLast.
	/// </summary>
	public void playFlap() {
		if (isUsingBird) {
			Invoke ("playFlap", 1);
		}
	}

	/// <summary>
	/// The second rescue bird rises from y = -8 to 8 under the character over 3 s, and setLast runs
	/// 4 s later. From the fall, bird0 descends for 3 s, this runs at 4 s, and the character is
	/// restored at about 8 s.
	/// </summary>
	public void moveBirdUp() {
		if (cam.isNinja) {
			bird2.transform.position = new Vector3 (transform.position.x, -8, bird2.transform.position.z);
            StartCoroutine(MoveOverSeconds(bird2, new Vector3(transform.position.x, 8, bird2.transform.position.z), 3.0f));
        } else {
			bird1.transform.position = new Vector3 (transform.position.x, -8, bird1.transform.position.z);
            StartCoroutine(MoveOverSeconds(bird1, new Vector3(transform.position.x, 8, bird1.transform.position.z), 3.0f));
        }
        Invoke ("setLast", 4);
	}

	/// <summary>
	/// Moves by speed × deltaTime per frame until the position equals end exactly; MoveTowards
	/// lands on the target, which ends the loop, but with a speed of zero the object never arrives.
	/// </summary>
	public IEnumerator MoveOverSpeed (GameObject objectToMove, Vector3 end, float speed) 
	{
		while (objectToMove.transform.position != end) 
			{
				objectToMove.transform.position = Vector3.MoveTowards(objectToMove.transform.position, end, speed * Time.deltaTime);
				yield return new WaitForEndOfFrame ();
			}
			
	}
    
    /// <summary>
    /// Interpolates from the start position by elapsed/seconds and snaps to end after the loop.
    /// Example: with 3 s, the object is halfway at 1.5 s; with 0 s the loop is skipped and it jumps
    /// straight to end.
    /// </summary>
    public IEnumerator MoveOverSeconds(GameObject objectToMove, Vector3 end, float seconds)
    {
        float elapsedTime = 0;
        Vector3 startingPos = objectToMove.transform.position;
        while (elapsedTime < seconds)
        {
            objectToMove.transform.position = Vector3.Lerp(startingPos, end, (elapsedTime / seconds));
            elapsedTime += Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }
        objectToMove.transform.position = end;
    }

    /// <summary>
    /// Ends a fall in swing mode: gravity back to 1, moved to cam.lastPlayerX, re-attached with
    /// grabToClosest(false), and every fall flag cleared so the next fall is handled again.
    /// </summary>
    public void setLast() {
		isUsingBird = false;

                gameObject.GetComponent<Rigidbody2D>().gravityScale = 1;
                transform.position = cam.lastPlayerX;


                cam.grabToClosest(false);
                didUseHeart = false;
                cam.didFall = false;
        didPlayFalling = false;
	}

	/// <summary>
	/// These helpers play without checking the sound preference and set the shared source's volume
	/// before each clip.
	/// </summary>
	public void playSelect() {
		effects.volume = 0.9f;
		effects.PlayOneShot (selectSound);
	}

	public void playPush() {
		effects.volume = 0.3f;
		effects.PlayOneShot (pushSound);
	}

	public void playGrab() {
		effects.volume = 1f;
		effects.PlayOneShot (grabSound);
	}

	public void playJump() {
		effects.volume = 1f;
		effects.PlayOneShot (jumpSound);
	}

	public void playEnergyBlast() {
		effects.volume = 0.3f;
		effects.PlayOneShot (energyBlastSound);
	}

	public void playFallingSound() {
		effects.volume = 0.3f;
		effects.PlayOneShot (fallingSound);
	}

	private void RequestInterstitial() {

	}

	/// <summary>
	/// The GUI is laid out on a 1024×600 virtual screen and stretched to the real one. Example: on
	/// 2048×1200 both scales are 2, and the 400×100 message label at (312, 200) covers 800×200
	/// pixels.
	/// </summary>
	private void OnGUI() {
		float screenWidth = 1024;
		float screenHeight = 600;

		float scaleX = Screen.width / screenWidth;
		float scaleY = Screen.height / screenHeight;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(scaleX,scaleY,1));
		if (flashMessage) {
			GUI.Label(new Rect(screenWidth/2 -200, screenHeight/2 -100, 400,100), gotLetter, guiStyleFlash);
		}
		if (flashMessage2) {
			GUI.Label(new Rect(screenWidth/2 -200, screenHeight/2 -100, 400,100), gotLetter, guiStyleFlashSmall);
		}

		// A clear background makes the buttons show only their textures.
		GUI.backgroundColor = Color.clear;

		// The fire button is the on-screen twin of the jet tap in Update: it is 200×200 at virtual
		// (814, 110) and sets the same didFire flag.
		if (DataService.Instance.powerUpType == "jet" && didCutRope && !didFire && !didShowStore) {
			float minWidth = 200.0f;
			float minHeight = 200.0f;

			if (GUI.Button(new Rect(screenWidth -  (minWidth + 10), 110, minWidth, minHeight), fireButtonTexture)) {
				didFire = true;

				gameObject.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (5000f, 0), ForceMode2D.Impulse);

				theJet = Instantiate(jet, new Vector3(transform.position.x - 0.7f, transform.position.y - 0.2f, 0), Quaternion.identity);
                theJet.transform.Rotate(new Vector3(90, -90, theJet.transform.eulerAngles.z));

                theJet.transform.parent = transform;

				if ( PlayerPrefs.GetString ("sound", "on") == "on") {
					effects.volume = 1f;
					effects.PlayOneShot (jetSound);
				}
			}
				// theJet gets destroyed when cut from rope in CancelJet ()

		}

        // Detonate button in the same spot, shown only until didExplode is set.
        if (DataService.Instance.powerUpType == "bomb" && didCutRope && !didExplode && !didShowStore)
        {
            float minWidth = 200.0f;
            float minHeight = 200.0f;

            
            if (GUI.Button(new Rect(screenWidth - (minWidth + 10), 110, minWidth, minHeight), detonateButtonTexture))
            {
                didExplode = true;

                gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(2.5f * 320f, 200f), ForceMode2D.Impulse);

                GetComponent<SpriteRenderer>().sprite = explodedMonkey;
                theExplosion = Instantiate(explosion, new Vector3(transform.position.x, transform.position.y, 0), Quaternion.identity);
				if ( PlayerPrefs.GetString ("sound", "on") == "on") {
					effects.volume = 1f;
					effects.PlayOneShot (bombSound);
				}
                theExplosion.transform.parent = transform;
                Invoke("removeExplosion", 0.1f);

            }

        }
    }

    /// <summary>
    /// Called 0.1 s after either detonation path.
    /// </summary>
    public void removeExplosion()
    {
        Destroy(theExplosion.gameObject);
    }

    /// <summary>
    /// Clears the power-up, sets "autoStart" to 1 and reloads the active scene, which rebuilds this
    /// component with fresh field values.
    /// </summary>
    public void reset() {
		DataService.Instance.powerUpType = "none";
        PlayerPrefs.SetInt("autoStart", 1);
		SceneManager.LoadScene (SceneManager.GetActiveScene ().name);
	}

	public void playFly() {
		if ( PlayerPrefs.GetString ("sound", "on") == "on") {
			effects.volume = 1f;
			effects.PlayOneShot (flySound);
		}
	}

	/// <summary>
	/// Only ground hits after the rope is cut are handled. "banana" stops the character and
	/// relaunches it with (400, 0); every type sets didLand.
	/// </summary>
	void OnCollisionEnter2D(Collision2D col){
		if (col.gameObject.tag == "Ground" && didCutRope) {
            if(DataService.Instance.powerUpType == "banana")
            {
				if (PlayerPrefs.GetString ("sound", "on") == "on") {
                    effects.volume = 1f;
                    effects.PlayOneShot(slipSound);
					print ("playing slipSound");
				}
				gameObject.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
				gameObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(4f * 100f, 0f), ForceMode2D.Impulse);

            } else if(DataService.Instance.powerUpType == "spring")
            {
				// bounceCount rises on every ground hit, so the counts 1, 2 and 3 get a (200, 0)
				// push and later hits only bounce off the material.
				print ("starting bounce");
				bounceCount++;
				if (bounceCount < 4) {
					print ("starting bounce");
					if (PlayerPrefs.GetString ("sound", "on") == "on") {
						effects.volume = 1f;
						effects.PlayOneShot (boingSound);
					}
					gameObject.GetComponent<Rigidbody2D> ().angularDrag = 5;
					gameObject.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (4f * 50f, 0f), ForceMode2D.Impulse);
					
				}
			}  else if(DataService.Instance.powerUpType == "glider")
            {
				// The landing sound plays only for impacts faster than 2; "glider" keeps its
				// forward speed and halves its vertical speed.
				if (col.relativeVelocity.magnitude > 2) {
					if (PlayerPrefs.GetString ("sound", "on") == "on") {
						effects.volume = 1f;
						effects.PlayOneShot (landSound);
					}
				}
				gameObject.GetComponent<Rigidbody2D> ().velocity = new Vector2 (gameObject.GetComponent<Rigidbody2D> ().velocity.x,  gameObject.GetComponent<Rigidbody2D> ().velocity.y / 2);

            }  else if(DataService.Instance.powerUpType == "bomb")
            {
				if (col.relativeVelocity.magnitude > 2) {
					if (PlayerPrefs.GetString ("sound", "on") == "on") {
						effects.volume = 1f;
						effects.PlayOneShot (landSound);
					}
				}
				// "bomb" halves both velocity components, and the default case halves only forward
				// speed.
				gameObject.GetComponent<Rigidbody2D> ().velocity = new Vector2 (gameObject.GetComponent<Rigidbody2D> ().velocity.x / 2,  gameObject.GetComponent<Rigidbody2D> ().velocity.y / 2);

            }
            else
            {
				if (col.relativeVelocity.magnitude > 2 && DataService.Instance.powerUpType != "mushroom") {
					if (PlayerPrefs.GetString ("sound", "on") == "on") {
						effects.volume = 1f;
						effects.PlayOneShot (landSound);
					}
				}
				gameObject.GetComponent<Rigidbody2D> ().velocity = new Vector2 (gameObject.GetComponent<Rigidbody2D> ().velocity.x / 2, gameObject.GetComponent<Rigidbody2D> ().velocity.y);
			}

            didLand = true;

			// A "mushroom" character grown beyond scale 5 shakes the camera every 0.01 s for 1 s,
			// with a rumble sound.
			if (DataService.Instance.powerUpType == "mushroom" && transform.localScale.x > 5) {
				if (!isShaking) {
					isShaking = true;
					shakeAmt = 0.25f;
					if ( PlayerPrefs.GetString ("sound", "on") == "on") {
						effects.volume = 1f;
						effects.PlayOneShot (rumbleSound);
					}

					InvokeRepeating ("CameraShake", 0, 0.01f);
					Invoke ("StopShaking", 1);
				}
			}

            // The jet effect is removed on landing.
            if (DataService.Instance.powerUpType == "jet" && theJet != null)
            {
                Destroy(theJet.gameObject);
            }
        }
	}



    /// <summary>
    /// Accepts only a name still in DataService.Instance.powerUps and removes it, so each power-up
    /// can be used once; the list view hides when it becomes empty.
    /// </summary>
    public void selectPowerUp(string powerUp)
    {
        if(!DataService.Instance.powerUps.Contains(powerUp))
        {
            return;
        }
        DataService.Instance.powerUps.Remove(powerUp);
        if(DataService.Instance.powerUps.Count == 0) {
            Cam.Instance.powerUpsView.SetActive(false);
        }
        Cam.Instance.powerUpsViewText.SetActive(false);

        DataService.Instance.powerUpType = powerUp;

        // powerUpType is already the new value here, and any running jet effect is removed before
        // the branches below set up the new power-up.
        CancelJet();
        if (DataService.Instance.powerUpType == "mushroom") {

            expandMonkey();
            
			Cam.Instance.setImageButtonActive(Cam.Instance.mushroomPowerUpImageSmall, false);

        }

        if (DataService.Instance.powerUpType == "spring")
        {
			Cam.Instance.setImageButtonActive (Cam.Instance.springPowerUpImageSmall, false);
			player.GetComponent<SpriteRenderer> ().sprite = Handle.Instance.springMonkey2;
			// A near-zero mass and no gravity on the weight stop it pulling on the character; the
			// colliders are swapped for a circle with the bouncy material.
			weight.GetComponent<Rigidbody2D> ().mass = 0.0001f;
			weight.GetComponent<Rigidbody2D> ().gravityScale = 0;
            player.GetComponent<Rigidbody2D>().gravityScale = 1;
            gameObject.GetComponent<Rigidbody2D>().freezeRotation = false;
            // Both colliders are destroyed before one new collider is added, so the character ends
            // up with a single collider of the chosen shape.
            Destroy(GetComponent<PolygonCollider2D>());
            Destroy(GetComponent<CircleCollider2D>());
            gameObject.AddComponent<CircleCollider2D>().sharedMaterial = SprinyMat;
			gravityPowerUpUsed = false;
        }

        if (DataService.Instance.powerUpType == "glider")
        {
			Cam.Instance.setImageButtonActive (Cam.Instance.gliderPowerUpImageSmall, false);
			// "glider" uses 0.3 gravity, an upright frozen body and gravityPowerUpUsed = true, so
			// landing leaves the weight light.
			weight.GetComponent<Rigidbody2D> ().mass = 0.0001f;
			weight.GetComponent<Rigidbody2D> ().gravityScale = 0;
			gameObject.GetComponent<Rigidbody2D> ().rotation = 0;
			player.GetComponent<SpriteRenderer> ().sprite = gliderMonkey;
			player.GetComponent<Rigidbody2D> ().gravityScale = 0.3f;
			gameObject.GetComponent<Rigidbody2D> ().freezeRotation = true;
			gravityPowerUpUsed = true;
			Destroy(GetComponent<PolygonCollider2D>());
            Destroy(GetComponent<CircleCollider2D>());
            gameObject.AddComponent<PolygonCollider2D>();
        }

        if (DataService.Instance.powerUpType == "banana")
        {
			Cam.Instance.setImageButtonActive (Cam.Instance.bananaPowerUpImageSmall, false);
			gameObject.GetComponent<Rigidbody2D> ().rotation = 0;
			player.GetComponent<SpriteRenderer> ().sprite = Handle.Instance.bananaMonkey2;
			player.GetComponent<Rigidbody2D> ().gravityScale = 1f;
			weight.GetComponent<Rigidbody2D> ().mass = 0.0001f;
			weight.GetComponent<Rigidbody2D> ().gravityScale = 0;
			gameObject.GetComponent<Rigidbody2D> ().freezeRotation = true;
			gravityPowerUpUsed = false;
			Destroy(GetComponent<PolygonCollider2D>());
            Destroy(GetComponent<CircleCollider2D>());
            gameObject.AddComponent<PolygonCollider2D>();
        }

        if (DataService.Instance.powerUpType == "jet")
        {
			Cam.Instance.setImageButtonActive (Cam.Instance.jetPowerUpImageSmall, false);
			didFire = false;
			didLand = false;
			// didLand is cleared now and again 0.1 s later, so a ground hit reported in that
			// window is also undone.
			Invoke("setDidLandFalseLater", 0.1f);
			gameObject.GetComponent<Rigidbody2D>().rotation = 0;
			player.GetComponent<Rigidbody2D>().gravityScale = 1;
			weight.GetComponent<Rigidbody2D>().mass = 0.0001f;
			weight.GetComponent<Rigidbody2D>().gravityScale = 0;
			gameObject.GetComponent<Rigidbody2D>().freezeRotation = true;
			GetComponent<SpriteRenderer>().sprite = jetMonkey;
			Destroy(GetComponent<PolygonCollider2D>());
            Destroy(GetComponent<CircleCollider2D>());
            gameObject.AddComponent<PolygonCollider2D>();
        }

        if (DataService.Instance.powerUpType == "bomb")
        {
			Cam.Instance.setImageButtonActive (Cam.Instance.bombPowerUpImageSmall, false);
			didFire = false;
			didLand = false;
			Invoke("setDidLandFalseLater", 0.1f);
			
			player.GetComponent<Rigidbody2D>().gravityScale = 1;
			// "bomb" keeps the weight heavy at mass 10, unlike the other power-ups above.
			weight.GetComponent<Rigidbody2D>().mass = 10f;
			weight.GetComponent<Rigidbody2D>().gravityScale = 1;
			gameObject.GetComponent<Rigidbody2D>().freezeRotation = false;
			GetComponent<SpriteRenderer>().sprite = Handle.Instance.bombMonkey2;
			Destroy(GetComponent<PolygonCollider2D>());
            Destroy(GetComponent<CircleCollider2D>());
            gameObject.AddComponent<PolygonCollider2D>();
        }
    }

    /// <summary>
    /// Removes the jet effect 3 s after the call.
    /// </summary>
    public void invokeCancelJet()
    {
		Invoke ("CancelJet", 3);
    }

	public void setDidLandFalseLater() {
        didLand = false;
	}

    /// <summary>
    /// For types other than "satoshi", spawns dust and a poof 0.53 to the right, hides the sprite,
    /// reveals it again at 0.6 s, replays the magic sound at 5 s and ends the nimbus at 10 s.
    /// "satoshi" only schedules the end, at 20 s.
    /// </summary>
    public void invokeCancelNimbus()
    {
        if (DataService.Instance.powerUpType != "satoshi")
        {
            theDust = Instantiate(dust, new Vector3(transform.position.x + 0.53f, transform.position.y, 0), Quaternion.identity);
            thePoof = Instantiate(poof, new Vector3(transform.position.x + 0.53f, transform.position.y, 0), Quaternion.identity);

            GetComponent<Renderer>().material.color = Color.clear;
            theDust.transform.parent = transform;
            thePoof.transform.parent = transform;
        }
        if (DataService.Instance.powerUpType != "satoshi")
        {
            Invoke("CancelNimbus", 10);
        }
        else
        {
            Invoke("CancelNimbus", 20);
        }
        if (DataService.Instance.powerUpType != "satoshi")
        {
            Invoke("CancelPoof", 0.6f);
        }

        if (DataService.Instance.powerUpType != "satoshi")
        {
			if ( PlayerPrefs.GetString ("sound", "on") == "on") {
				effects.volume = 0.5f;
				effects.PlayOneShot (magicSound);
				Invoke ("replayMagic", 5);
			}
        }
    }
    void replayMagic()
    {
        effects.volume = 0.5f;
        effects.PlayOneShot(magicSound);
    }

    /// <summary>
    /// Destroys the poof, restores the tint and stops vertical motion while keeping the forward
    /// speed.
    /// </summary>
    void CancelPoof()
    {
        Destroy(thePoof.gameObject);
        GetComponent<Renderer>().material.color = originalColor;
       
        GetComponent<Rigidbody2D>().velocity = new Vector2(player.GetComponent<Rigidbody2D>().velocity.x, 0);
    }

    /// <summary>
    /// Removes the circle collider, restores gravity 1 and sets nimbusOff. For types other than
    /// "satoshi" it also swaps in the half sprite ("pepe" gets its own) and plays a new poof.
    /// </summary>
    void CancelNimbus()
    {
        Debug.Log("cancel");
        if (DataService.Instance.powerUpType != "satoshi")
        {
            Destroy(theDust.gameObject);
        }


        Destroy(GetComponent<CircleCollider2D>());
        if (DataService.Instance.powerUpType != "satoshi")
        {
            gameObject.GetComponent<Rigidbody2D>().freezeRotation = false;
            GetComponent<SpriteRenderer>().sprite = halfMonkey;
        }
        if (DataService.Instance.powerUpType == "pepe")
        {
            GetComponent<SpriteRenderer>().sprite = halfMonkeyPepe;
        }

        gameObject.GetComponent<Rigidbody2D>().gravityScale = 1;
        nimbusOff = true;
        if (DataService.Instance.powerUpType != "satoshi")
        {
            thePoof = Instantiate(poof, new Vector3(transform.position.x + 0.53f, transform.position.y, 0), Quaternion.identity);

            GetComponent<Renderer>().material.color = Color.clear;
            thePoof.transform.parent = transform;
            // For types other than "satoshi", this schedules the method again, so it repeats every
            // 10 s with a new poof each time.
            Invoke("CancelNimbus", 10);
            Invoke("CancelPoof", 0.6f);
        }
    }

    void CancelJet()
    {
        // Unity's null check also treats an already destroyed jet as null.
        if (theJet != null)
        {
            Destroy(theJet.gameObject);
        }
    }

    /// <summary>
    /// Picks an offset in [-shakeAmt, shakeAmt], clamped to ±0.2 horizontally and ±0.02 vertically.
    /// Example: with shakeAmt 0.25 and a random value of 0.9, the offset is 0.2 and the vertical
    /// offset 0.02.
    /// </summary>
    void CameraShake()
    {
        if (shakeAmt > 0)
        {
            float quakeAmt = Random.value * shakeAmt * 2 - shakeAmt;
            float quakeAmt2 = quakeAmt;
            if (quakeAmt2 > 0.02)
            {
                quakeAmt2 = 0.02f;
            }
            if (quakeAmt2 < -0.02)
            {
                quakeAmt2 = -0.02f;
            }
            if (quakeAmt > 0.2)
            {
                quakeAmt = 0.2f;
            }
            if (quakeAmt < -0.2)
            {
                quakeAmt = -0.2f;
            }

            // The camera's y follows half the drop from cam.startY, lowered by 1.1. Example:
            // startY 5 and player y 1 give -(4)/2 - 1.1 = -3.1.
            camera.transform.position = new Vector3(transform.position.x + quakeAmt, 0 - (cam.startY - transform.position.y) / 2 - 1.1f + quakeAmt2, transform.position.z - cam.cameraDistOffset);
        }
    }

    /// <summary>
    /// Ends the repeating CameraShake started on a mushroom landing, so another landing can start a
    /// new shake.
    /// </summary>
    void StopShaking()
    {
        isShaking = false;
        CancelInvoke("CameraShake");
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Reaching the "checky" marker switches the hint from tap to swipe and removes the marker.
        if(cam.showTap && other.tag == "checky")
        {
            cam.showSwipe = true;
            cam.showTap = false;
            Destroy(checky);
        }
        // The on-screen count adds bananaBonus cast to int (1.9 adds 1), while bananasToAdd grows
        // by one; int.Parse throws if the label text is not a number.
        if (other.tag == "Banana" && bananasToAdd < 200)
        {
            bananaCount = getBananaCount();
            bananaCount++;
            int cb = int.Parse(cam.currentBananas.text);

            cam.currentBananas.text = "" + (cb + (int)bananaBonus);

            Instantiate(stars, new Vector3(other.gameObject.transform.position.x, other.gameObject.transform.position.y, other.gameObject.transform.position.z), Quaternion.identity);
            Destroy(other.gameObject);
            bananasToAdd++;

			if ( PlayerPrefs.GetString ("sound", "on") == "on") {
				effects.volume = 0.6f;
				effects.PlayOneShot (bananaSound);
			}
        }

		// A coin is taken only while the stored coin count is below 1, so at most one gold and one
		// silver coin can be held.
		if (other.tag == "Coin" && getCoinCount() < 1) {
			Instantiate (stars, new Vector3 (other.gameObject.transform.position.x, other.gameObject.transform.position.y, other.gameObject.transform.position.z), Quaternion.identity);
			Destroy (other.gameObject);

			if ( PlayerPrefs.GetString ("sound", "on") == "on") {
				effects.volume = 1f;
				effects.PlayOneShot (coinSound);
			}
			addCoin(1);
		}
		if (other.tag == "CoinSilver" && getSmallCoinCount() < 1) {
			Instantiate (stars, new Vector3 (other.gameObject.transform.position.x, other.gameObject.transform.position.y, other.gameObject.transform.position.z), Quaternion.identity);
			Destroy (other.gameObject);

			if ( PlayerPrefs.GetString ("sound", "on") == "on") {
				effects.volume = 1f;
				effects.PlayOneShot (coinSound);
			}
			addSmallCoin(1);
		}

		// simple game
		if (!cam.isSwingThing) {
			// Each launch-mode letter is stored as 1, removed, announced for 2 s and plays the
			// pickup sound; Start removes stored letters on the next load.
			if (other.tag == "sLetter") {
				flashMessage = true;
				gotLetter = "Got S";
				Invoke ("flashMessageOff", 2f);
				cam.addToPrefs ("sLetter", 1);
				Destroy (other.gameObject);
				if ( PlayerPrefs.GetString ("sound", "on") == "on") {
					effects.volume = 0.6f;
					effects.PlayOneShot (bananaSound);
				}
			}
			if (other.tag == "aLetter") {
				cam.addToPrefs ("aLetter", 1);
				Destroy (other.gameObject);
				flashMessage = true;
				gotLetter = "Got A";
				Invoke ("flashMessageOff", 2f);
				if ( PlayerPrefs.GetString ("sound", "on") == "on") {
					effects.volume = 0.6f;
					effects.PlayOneShot (bananaSound);
				}
			}
			if (other.tag == "rLetter") {
				cam.addToPrefs ("rLetter", 1);
				Destroy (other.gameObject);
				flashMessage = true;
				gotLetter = "Got R";
				Invoke ("flashMessageOff", 2f);
				if (PlayerPrefs.GetString ("sound", "on") == "on") {
					effects.volume = 0.6f;
					effects.PlayOneShot (bananaSound);
				}
			}
			if (other.tag == "uLetter") {
				cam.addToPrefs ("uLetter", 1);
				Destroy (other.gameObject);
				flashMessage = true;
				gotLetter = "Got U";
				Invoke ("flashMessageOff", 2f);
				if ( PlayerPrefs.GetString ("sound", "on") == "on") {
					effects.volume = 0.6f;
					effects.PlayOneShot (bananaSound);
				}
			}
			if (other.tag == "tLetter") {
				cam.addToPrefs ("tLetter", 1);
				Destroy (other.gameObject);
				flashMessage = true;
				gotLetter = "Got T";
				Invoke ("flashMessageOff", 2f);
				if ( PlayerPrefs.GetString ("sound", "on") == "on") {
					effects.volume = 0.6f;
					effects.PlayOneShot (bananaSound);
				}
			}
			if (other.tag == "oLetter") {
				cam.addToPrefs ("oLetter", 1);
				Destroy (other.gameObject);
				flashMessage = true;
				gotLetter = "Got O";
				Invoke ("flashMessageOff", 2f);
				if ( PlayerPrefs.GetString ("sound", "on") == "on") {
					effects.volume = 0.6f;
					effects.PlayOneShot (bananaSound);
				}
			}
			if (other.tag == "bLetter") {
				cam.addToPrefs ("bLetter", 1);
				Destroy (other.gameObject);
				flashMessage = true;
				gotLetter = "Got B";
				Invoke ("flashMessageOff", 2f);
				if ( PlayerPrefs.GetString ("sound", "on") == "on") {
					effects.volume = 0.6f;
					effects.PlayOneShot (bananaSound);
				}
			}
			if (other.tag == "iLetter") {
				cam.addToPrefs ("iLetter", 1);
				Destroy (other.gameObject);
				flashMessage = true;
				gotLetter = "Got I";
				Invoke ("flashMessageOff", 2f);
				if ( PlayerPrefs.GetString ("sound", "on") == "on") {
					effects.volume = 0.6f;
					effects.PlayOneShot (bananaSound);
				}
			}
			// Launch mode stops here after checking its letters.
			return;
		}

		if (!cam.isSwingThing) {
			if (other.tag == "sLetter") {
				flashMessage = true;
				gotLetter = "Got S";
				Invoke ("flashMessageOff", 2f);
				cam.addToPrefs ("sLetter", 1);
				Destroy (other.gameObject);
				if ( PlayerPrefs.GetString ("sound", "on") == "on") {
					effects.volume = 0.6f;
					effects.PlayOneShot (bananaSound);
				}
			}
			if (other.tag == "aLetter") {
				cam.addToPrefs ("aLetter", 1);
				Destroy (other.gameObject);
				flashMessage = true;
				gotLetter = "Got A";
				Invoke ("flashMessageOff", 2f);
				if (PlayerPrefs.GetString ("sound", "on") == "on") {
					effects.volume = 0.6f;
					effects.PlayOneShot (bananaSound);
				}
			}
			if (other.tag == "rLetter") {
				cam.addToPrefs ("rLetter", 1);
				Destroy (other.gameObject);
				flashMessage = true;
				gotLetter = "Got R";
				Invoke ("flashMessageOff", 2f);
				if ( PlayerPrefs.GetString ("sound", "on") == "on") {
					effects.volume = 0.6f;
					effects.PlayOneShot (bananaSound);
				}
			}
			if (other.tag == "uLetter") {
				cam.addToPrefs ("uLetter", 1);
				Destroy (other.gameObject);
				flashMessage = true;
				gotLetter = "Got U";
				Invoke ("flashMessageOff", 2f);
				if ( PlayerPrefs.GetString ("sound", "on") == "on") {
					effects.volume = 0.6f;
					effects.PlayOneShot (bananaSound);
				}
			}
			if (other.tag == "tLetter") {
				cam.addToPrefs ("tLetter", 1);
				Destroy (other.gameObject);
				flashMessage = true;
				gotLetter = "Got T";
				Invoke ("flashMessageOff", 2f);
				if ( PlayerPrefs.GetString ("sound", "on") == "on") {
					effects.volume = 0.6f;
					effects.PlayOneShot (bananaSound);
				}
			}
			if (other.tag == "oLetter") {
				cam.addToPrefs ("oLetter", 1);
				Destroy (other.gameObject);
				flashMessage = true;
				gotLetter = "Got O";
				Invoke ("flashMessageOff", 2f);
				if ( PlayerPrefs.GetString ("sound", "on") == "on") {
					effects.volume = 0.6f;
					effects.PlayOneShot (bananaSound);
				}
			}
			if (other.tag == "bLetter") {
				cam.addToPrefs ("bLetter", 1);
				Destroy (other.gameObject);
				flashMessage = true;
				gotLetter = "Got B";
				Invoke ("flashMessageOff", 2f);
				if ( PlayerPrefs.GetString ("sound", "on") == "on") {
					effects.volume = 0.6f;
					effects.PlayOneShot (bananaSound);
				}
			}
			if (other.tag == "iLetter") {
				cam.addToPrefs ("iLetter", 1);
				Destroy (other.gameObject);
				flashMessage = true;
				gotLetter = "Got I";
				Invoke ("flashMessageOff", 2f);
				if ( PlayerPrefs.GetString ("sound", "on") == "on") {
					effects.volume = 0.6f;
					effects.PlayOneShot (bananaSound);
					return;
				}
			}
		} else {
			// Swing-mode letters store under their own tag as the key, the same keys Start checks
			// to remove collected letters.
			if (other.tag == "bSwingLetter") {
				flashMessage = true;
				gotLetter = "Got B";
				Invoke ("flashMessageOff", 2f);
				cam.addToPrefs (other.tag, 1);
				Destroy (other.gameObject);
				if ( PlayerPrefs.GetString ("sound", "on") == "on") {
					effects.volume = 0.6f;
					effects.PlayOneShot (bananaSound);
				}
			}
			if (other.tag == "iSwingLetter") {
				cam.addToPrefs (other.tag, 1);
				Destroy (other.gameObject);
				flashMessage = true;
				gotLetter = "Got I";
				Invoke ("flashMessageOff", 2f);
				if ( PlayerPrefs.GetString ("sound", "on") == "on") {
					effects.volume = 0.6f;
					effects.PlayOneShot (bananaSound);
				}
			}
			if (other.tag == "tSwingLetter") {
				cam.addToPrefs (other.tag, 1);
				Destroy (other.gameObject);
				flashMessage = true;
				gotLetter = "Got T";
				Invoke ("flashMessageOff", 2f);
				if ( PlayerPrefs.GetString ("sound", "on") == "on") {
					effects.volume = 0.6f;
					effects.PlayOneShot (bananaSound);
				}
			}
			if (other.tag == "cSwingLetter") {
				cam.addToPrefs (other.tag, 1);
				Destroy (other.gameObject);
				flashMessage = true;
				gotLetter = "Got C";
				Invoke ("flashMessageOff", 2f);
				if ( PlayerPrefs.GetString ("sound", "on") == "on") {
					effects.volume = 0.6f;
					effects.PlayOneShot (bananaSound);
				}
			}
			if (other.tag == "oSwingLetter") {
				cam.addToPrefs (other.tag, 1);
				Destroy (other.gameObject);
				flashMessage = true;
				gotLetter = "Got O";
				Invoke ("flashMessageOff", 2f);
				if ( PlayerPrefs.GetString ("sound", "on") == "on") {
					effects.volume = 0.6f;
					effects.PlayOneShot (bananaSound);
				}
			}
			if (other.tag == "i2SwingLetter") {
				cam.addToPrefs (other.tag, 1);
				Destroy (other.gameObject);
				flashMessage = true;
				gotLetter = "Got I";
				Invoke ("flashMessageOff", 2f);
				if ( PlayerPrefs.GetString ("sound", "on") == "on") {
					effects.volume = 0.6f;
					effects.PlayOneShot (bananaSound);
				}
			}
			if (other.tag == "nSwingLetter") {
				cam.addToPrefs (other.tag, 1);
				Destroy (other.gameObject);
				flashMessage = true;
				gotLetter = "Got N";
				Invoke ("flashMessageOff", 2f);
				if ( PlayerPrefs.GetString ("sound", "on") == "on") {
					effects.volume = 0.6f;
					effects.PlayOneShot (bananaSound);
				}
			}
		}
	}

	/// <summary>
	/// Registers the instance before any Start runs, so other components can reach it during their
	/// Start.
	/// </summary>
	private void Awake() {
		Instance = this;
	}

	/// <summary>
	/// Clears the static reference only while it still points to this component, so a newer Player
	/// that registered itself is not unregistered.
	/// </summary>
	void OnDestroy() {
		if (Instance == this) {
			Instance = null;
		}
	}

	void flashMessageOff() {
		flashMessage = false;
	}
	void flashMessageOff2() {
		flashMessage2 = false;
	}
}
