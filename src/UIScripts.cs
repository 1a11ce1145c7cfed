/*
 * Handles overlay panels for a scene: a yes/no confirmation dialog that runs a stored callback, a
 * rewards view for three badges whose state is read from saved preferences, a node URI panel with
 * a copy-to-clipboard action, and toggles for several other panels. Other scripts reach it through
 * the static Instance set in Awake. StoreViewController, for example, calls showAlertConf with the
 * method to run on confirmation. At Start it shows the drawing UI when DataService reports draw
 * mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScripts : MonoBehaviour
{
    public static UIScripts Instance;
    public delegate void FiringDelegate();
    /// <summary>
    /// Holds the callback from the most recent showAlertConf call, which continueAlertConf runs. A
    /// second showAlertConf call before the dialog is answered replaces the first callback.
    /// </summary>
    private FiringDelegate firingMethod;

    public GameObject alertConf;
    public GameObject denryuOuter;
    public Text alertConfText;

    public GameObject drawingStuff;
    public SpriteRenderer drawingBoard;

    public GameObject nodeUriView;
    public Text otherLapps;
    public InputField nodeUriField;

    public Text getStartedButton;
    public Text descriptionTitle;
    public Text descriptionText;

    public GameObject badge1Loading;
    public GameObject lightningInstructions;
    public GameObject recommenedLapps;
    public GameObject badge1Instructions;

    public GameObject rewardsView;

    public GameObject badge1FadeView;
    public GameObject badge2FadeView;
    public GameObject badge3FadeView;

    public GameObject badge1GotView;
    public GameObject badge2GotView;
    public GameObject badge3GotView;

    public Text badge1Title;
    public Text badge1Text;

    public Text badge2Title;
    public Text badge2Text;

    public Text badge3Title;
    public Text badge3Text;

    public void closeBadgeView()
    {
        badge1GotView.SetActive(false);
        badge2GotView.SetActive(false);
        badge3GotView.SetActive(false);
    }

    /// <summary>
    /// The PlayerPrefs flag makes this panel appear at most once across sessions; later calls do
    /// nothing once the flag is 1.
    /// </summary>
    public void showBadge2()
    {
        if(PlayerPrefs.GetInt("didShowBadge2", 0) == 0) {
            badge2GotView.SetActive(true);
            PlayerPrefs.SetInt("didShowBadge2", 1);
        }
    }

    public void showBadge3() 
    {
        if(PlayerPrefs.GetInt("didShowBadge3", 0) == 0) {
            badge3GotView.SetActive(true);
            PlayerPrefs.SetInt("didShowBadge3", 1);
        }
    }

    public void showNodeUri()
    {
        nodeUriView.SetActive(true);
        // The field is filled from the static URI each time the panel opens, so any earlier edits
        // in the field are replaced.
        nodeUriField.text = APIHandler.RenterexNodeURI;
    }

    public void closeNodeUri()
    {
        nodeUriView.SetActive(false);
    }

    /// <summary>
    /// Localises all badge texts, starts the LNLink check, and then hides the fade overlay for each
    /// badge whose saved preference equals 1. For example, badgeTip = 1 reveals badge 2, while
    /// badgeChannel = 0 keeps badge 1 faded.
    /// </summary>
    public void showRewards()
    {
        LangCont.Instance.setTrans(badge1Title, "lightning_badge1_title");
        // The channel distance from Cam is passed in as a string argument for the translated text.
        LangCont.Instance.setTrans(badge1Text, "lightning_badge1_text", Cam.Instance.getChannelDist + "");

        LangCont.Instance.setTrans(badge2Title, "lightning_badge2_title");
        LangCont.Instance.setTrans(badge2Text, "lightning_badge2_text");

         LangCont.Instance.setTrans(badge3Title, "lightning_badge3_title");
        LangCont.Instance.setTrans(badge3Text, "lightning_badge3_text");

        badge1Loading.SetActive(false);
        LNLink.Instance.startCheck();
        lightningInstructions.SetActive(true);
        rewardsView.SetActive(true);

        int stepOne = Cam.Instance.getPrefs("hasBadgeChannelStep1", 0);
        int badge1Got = Cam.Instance.getPrefs("badgeChannel", 0);
        int badge2Got = Cam.Instance.getPrefs("badgeTip", 0);
        int badge3Got = Cam.Instance.getPrefs("badgePay", 0);

        // Reaching step one hides only the badge 1 instructions. Earning the full badge below also
        // removes its fade view.
        if(stepOne == 1) {
            badge1Instructions.SetActive(false);
        }
        if(badge1Got == 1) {
            badge1FadeView.SetActive(false);
            badge1Instructions.SetActive(false);
        }
        if(badge2Got == 1) {
            badge2FadeView.SetActive(false);
        }
        if(badge3Got == 1) {
            badge3FadeView.SetActive(false);
        }
    }

    public void closeRewards()
    {
        denryuOuter.SetActive(false);
    }

    public void closeLightning()
    {
        rewardsView.SetActive(false);
    }

    public void showInstructions()
    {
        lightningInstructions.SetActive(true);
    }

    public void showDenryu()
    {
        denryuOuter.SetActive(true);
    }

    void Awake()
    {
        Instance = this;
    }
    
    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// DataService.Instance must already exist here, because this reads its drawMode flag as the
    /// scene starts.
    /// </summary>
    void Start()
    {
        if (DataService.Instance.drawMode)
        {
            drawingStuff.SetActive(true);
        }
    }

    void Update()
    {

    }

    public void openApp(string url)
    {
        Application.OpenURL(url);
    }

    public void closeRecommenedLapps()
    {
        recommenedLapps.SetActive(false);
    }

    public void showRecommenedLapps()
    {
        recommenedLapps.SetActive(true);
    }

    public void showAlertConf(string confText, UIScripts.FiringDelegate meth)
    {
        firingMethod = meth;
        alertConf.SetActive(true);
        alertConfText.text = confText;
    }

    public void closeAlertConf()
    {
        alertConf.SetActive(false);
    }

    /// <summary>
    /// The stored callback runs before the dialog is hidden. If the callback opens a new
    /// confirmation, the SetActive(false) after it hides that new dialog again.
    /// </summary>
    public void continueAlertConf()
    {
        firingMethod();
        alertConf.SetActive(false);
    }

    public void goToEclair ()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=fr.acinq.eclair.wallet.mainnet2&hl=en");
    }

    public void copyURI()
    {
        // TextEditor's Copy puts the selected text, here the whole node URI, on the system
        // clipboard.
        TextEditor te = new TextEditor();
        te.text = APIHandler.RenterexNodeURI;
        te.SelectAll();
        te.Copy();
        Cam.Instance.showAlertView("Copied", false, "OK");

    }
}
