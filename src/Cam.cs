using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On the main camera: the round's views, labels and flags, the prefs helpers, the flown distance,
/// the collected letters, the rope grabbing of the swing mode and the return from the wallet app.
/// </summary>
public class Cam : MonoBehaviour
{
    public static Cam Instance;

    public Camera mainCamera;

    public GameObject mainMenu;
    // The names of these two objects are flags: "true" or "false".
    public GameObject showMenu;
    public GameObject showButtons;

    public GameObject powerUpsView;
    public GameObject powerUpsViewText;
    public GameObject jetPowerUpImageSmall;
    public GameObject bananaPowerUpImageSmall;
    public GameObject springPowerUpImageSmall;
    public GameObject gliderPowerUpImageSmall;
    public GameObject bombPowerUpImageSmall;
    public GameObject mushroomPowerUpImageSmall;

    public GameObject storeView;
    public GameObject storeViewSwingThing;
    public Text storeDistance;
    public Text storeBananas;
    public Text storeBonus;
    public Text storeSwing;
    public Text storeBananasSwing;
    public Text highscoreText;
    public Text highscoreTextSwing;
    public Text currentDistance;
    public Text currentBananas;
    public Text playsNumText;

    public GameObject alertView;
    public Text alertText;
    public GameObject alertButton;
    public Text alertButtonText;

    // The letter pickups of both modes.
    public GameObject sLetterGame;
    public GameObject aLetterGame;
    public GameObject rLetterGame;
    public GameObject uLetterGame;
    public GameObject tLetterGame;
    public GameObject oLetterGame;
    public GameObject bLetterGame;
    public GameObject iLetterGame;
    public GameObject bSwingLetterGame;
    public GameObject iSwingLetterGame;
    public GameObject tSwingLetterGame;
    public GameObject cSwingLetterGame;
    public GameObject oSwingLetterGame;
    public GameObject i2SwingLetterGame;
    public GameObject nSwingLetterGame;

    // The store's marks of the collected letters, in the order of the keys below.
    public GameObject[] letters;
    public GameObject[] swingLetters;
    static readonly string[] letterKeys = { "sLetter", "aLetter", "rLetter", "uLetter", "tLetter", "oLetter", "bLetter", "iLetter" };
    static readonly string[] swingLetterKeys = { "bSwingLetter", "iSwingLetter", "tSwingLetter", "cSwingLetter", "oSwingLetter", "i2SwingLetter", "nSwingLetter" };

    public bool isSwingThing;
    public bool showTap;
    public bool showSwipe;
    public bool showHint;
    public bool showTheInstructions;
    public bool isNinja;
    public bool hasCNPCARD;

    // Swing mode.
    public GameObject[] ropes;
    public float grabReach = 3;
    public HingeJoint2D lastHinge;
    public Vector3 lastPlayerX;
    public bool didLetGo;
    public bool didFall;
    public int grabCount;
    public int heartCount;
    GameObject lastRope;

    public int playsNum;
    public int bonusToAdd;
    public int bananaBuyPrice;
    public int smallTipAmount;
    public int largeTipAmount;
    public float startY;
    public float cameraDistOffset;
    float startX;

    // The wallet link.
    public int getChannelDist;
    public int hasBadgeChannel;
    public int linkingState;
    public string userWalletNodeID = "";
    public bool shouldCheckIntent;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        hasBadgeChannel = getPrefs("badgeChannel", 0);
        playsNum = getPrefs("playsNum", playsNum);
        setPlaysNum();
        startX = Player.Instance.transform.position.x;
        startY = Player.Instance.transform.position.y;
        if (getPrefs("autoStart", 0) == 1)
        {
            PlayerPrefs.DeleteKey("autoStart");
            play();
        }
        if (isSwingThing)
        {
            grabToClosest(false);
        }
    }

    void Update()
    {
        if (isSwingThing || !Player.Instance.didCutRope || storeView.activeSelf)
        {
            return;
        }
        int distance = (int)(Player.Instance.transform.position.x - startX);
        currentDistance.text = distance + "m";
        if (distance > getPrefs("Highscore", 0))
        {
            addToPrefs("Highscore", distance);
        }
        if (distance >= getChannelDist)
        {
            addToPrefs("hasBadgeChannelStep1", 1);
        }
    }

    /// <summary>
    /// The main menu's play button.
    /// </summary>
    public void play()
    {
        mainMenu.SetActive(false);
        showMenu.name = "false";
    }

    public int getPrefs(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public void addToPrefs(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    /// <summary>
    /// While waiting (a loading alert) the button is hidden until the next alert.
    /// </summary>
    public void showAlertView(string text, bool waiting, string buttonText)
    {
        alertText.text = text;
        alertButtonText.text = buttonText;
        alertButton.SetActive(!waiting);
        alertView.SetActive(true);
    }

    public void closeAlertView()
    {
        alertView.SetActive(false);
    }

    public void hideButtons()
    {
        showButtons.name = "false";
        showButtons.SetActive(false);
    }

    public void setPlaysNum()
    {
        playsNumText.text = "" + playsNum;
        addToPrefs("playsNum", playsNum);
    }

    public void setImageButtonActive(GameObject button, bool active)
    {
        button.SetActive(active);
    }

    public void updateLetters()
    {
        if (showLetters(letters, letterKeys))
        {
            Player.Instance.addBananasBonus();
        }
    }

    public void updateLettersSwing()
    {
        if (showLetters(swingLetters, swingLetterKeys))
        {
            Player.Instance.addBananasBonusSwing();
        }
    }

    bool showLetters(GameObject[] marks, string[] keys)
    {
        bool all = true;
        for (int i = 0; i < keys.Length; i++)
        {
            bool got = getPrefs(keys[i], 0) == 1;
            marks[i].SetActive(got);
            all = all && got;
        }
        return all;
    }

    /// <summary>
    /// Joins the player to the nearest rope within reach. A counted grab (a tap in the air) skips
    /// the rope just let go, counts the swing and plays the grab sound; after a fall the player is
    /// put back on the last rope and nothing is counted.
    /// </summary>
    public void grabToClosest(bool counted)
    {
        Vector3 position = Player.Instance.transform.position;
        GameObject closest = null;
        float closestDistance = grabReach;
        foreach (GameObject rope in ropes)
        {
            if (counted && rope == lastRope)
            {
                continue;
            }
            float distance = Vector3.Distance(rope.transform.position, position);
            if (distance <= closestDistance)
            {
                closest = rope;
                closestDistance = distance;
            }
        }
        if (closest == null)
        {
            return;
        }
        lastHinge = Player.Instance.gameObject.AddComponent<HingeJoint2D>();
        lastHinge.connectedBody = closest.GetComponent<Rigidbody2D>();
        lastRope = closest;
        didLetGo = false;
        lastPlayerX = position;
        if (counted)
        {
            grabCount++;
            if (grabCount > getPrefs("HighscoreSwing", 0))
            {
                addToPrefs("HighscoreSwing", grabCount);
            }
            Player.Instance.playGrab();
        }
    }

    /// <summary>
    /// Back from the wallet app: the node id it handed back is kept and the channel is polled.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus || !shouldCheckIntent)
        {
            return;
        }
        shouldCheckIntent = false;
        AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject intent = activity.Call<AndroidJavaObject>("getIntent");
        string nodeId = intent.Call<string>("getStringExtra", new AndroidJavaClass("android.content.Intent").GetStatic<string>("EXTRA_TEXT"));
        if (string.IsNullOrEmpty(nodeId))
        {
            return;
        }
        PlayerPrefs.SetString("user_pub_key", nodeId);
        userWalletNodeID = nodeId;
        LNLink.Instance.setOpeningStatus();
    }
}
