/*
 * Drives the store screen shown between plays. It toggles a persisted "rakuGakiMode" preference,
 * asking for confirmation through UIScripts before turning it on, and switches draw mode by
 * setting a DataService flag and reloading the current scene. It also fills the store's tip and
 * price labels from Cam, and dims or brightens the tip buttons depending on the player's coin
 * counts. showStore ends a play: it uses up one play, clears power-ups, and opens either the
 * normal store or the swing-mode store depending on Cam.Instance.isSwingThing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Assets.Scripts;

public class StoreViewController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts can reach this controller only after that point.
    /// </summary>
    public static StoreViewController Instance;
    public GameObject rakuGakiButton;
    public GameObject drawButton;
    public Text bananaPriceText;

    public GameObject smallTip;
    public Text smallTipText;
    public GameObject largeTip;
    public Text largeTipText;

    public GameObject smallTipSwing;
    public Text smallTipSwingText;
    public GameObject largeTipSwing;
    public Text largeTipSwingText;

    void Start()
    {
        updateDrawButtonAlpha();
    }

    void Update()
    {
    }

    /// <summary>
    /// Turning the mode off takes effect at once, but turning it on only opens a confirmation
    /// dialog. setRakuGakiModeOn runs later, if the user confirms, so the alpha refresh below still
    /// sees the mode as off.
    /// </summary>
    public void setRakuGakiMode()
    {
        if(PlayerPrefs.GetInt("rakuGakiMode", 0) == 1) 
        {
            PlayerPrefs.SetInt("rakuGakiMode", 0);
        } else {
            UIScripts.Instance.showAlertConf(LangCont.Instance.getTrans("rakugaki_disclaimer"), setRakuGakiModeOn);
        }
        updateDrawButtonAlpha();
    }

    void setRakuGakiModeOn()
    {
        PlayerPrefs.SetInt("rakuGakiMode", 1);
        Cam.Instance.showAlertView(LangCont.Instance.getTrans("rakugaki_mode_enabled"), false, "OK");
        updateDrawButtonAlpha();
    }

    /// <summary>
    /// The button shows the stored preference: full opacity when the mode is 1, and 0.4 for any
    /// other value or when the key is unset.
    /// </summary>
    void updateDrawButtonAlpha()
    {
        if(PlayerPrefs.GetInt("rakuGakiMode", 0) == 1) 
        {
            rakuGakiButton.GetComponent<AlphaChange>().setAlpha(1.0f);
        } else {
            rakuGakiButton.GetComponent<AlphaChange>().setAlpha(0.4f);
        }
    }

    /// <summary>
    /// UIScripts.Start checks DataService.Instance.drawMode when the reloaded scene starts, so the
    /// flag has to be set before LoadScene.
    /// </summary>
    public void startDrawMode()
    {
        DataService.Instance.drawMode = true;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void stopDrawMode()
    {
        DataService.Instance.drawMode = false;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// All labels read the current Cam amounts. Calling this again after those amounts change
    /// refreshes the text.
    /// </summary>
    public void setTipText()
    {
        largeTipSwingText.text = Cam.Instance.largeTipAmount + " Sat Tip";
        largeTipText.text =  Cam.Instance.largeTipAmount + " Sat Tip";

        smallTipSwingText.text =  Cam.Instance.smallTipAmount + " Sat Tip";
        smallTipText.text =  Cam.Instance.smallTipAmount + " Sat Tip";

        bananaPriceText.text = "1 Banana = " + Cam.Instance.bananaBuyPrice + " Sat";
    }

    /// <summary>
    /// Each call uses up one play. setPlaysNum runs after the decrement, so the displayed count
    /// already includes it.
    /// </summary>
    public void showStore()
    {
        updateTipButtons();
        Cam.Instance.powerUpsView.SetActive(false);
        DataService.Instance.powerUps.Clear();

        Cam.Instance.playsNum--; 

        Cam.Instance.hideButtons();

        Debug.Log("removing play");
        Cam.Instance.setPlaysNum();

        if(!Cam.Instance.isSwingThing) 
        {         
            Cam.Instance.highscoreText.text = "highscore: " + Cam.Instance.getPrefs("Highscore", 0) + "m";
            DataService.Instance.powerUpType = "none";
        
            Cam.Instance.storeView.SetActive(true);

            Cam.Instance.storeDistance.text = Cam.Instance.currentDistance.text;
            // The banana count is written before the bonus is added below, so the label shows the
            // total from before the bonus.
            Cam.Instance.storeBananas.text = "" + Player.Instance.getBananaCount();
            Cam.Instance.storeBonus.text = "+" + Cam.Instance.bonusToAdd;

            Player.Instance.addBanana(Cam.Instance.bonusToAdd);
            Cam.Instance.updateLetters();
        } else {
            DataService.Instance.powerUpType = "none";
            
            Cam.Instance.storeViewSwingThing.SetActive(true);

            int prevHsw = Cam.Instance.getPrefs("HighscoreSwing", 0);
            // Only exactly 1 takes the singular "swing". Zero and every other value read "swings".
            if(prevHsw == 1) {
                Cam.Instance.highscoreTextSwing.text = "highscore: " + prevHsw + " swing";
            } else {
                Cam.Instance.highscoreTextSwing.text = "highscore: " + prevHsw + " swings";
            }

            if(Cam.Instance.grabCount == 1) {
                Cam.Instance.storeSwing.text = "" + Cam.Instance.grabCount + " swing";
            } else {
                Cam.Instance.storeSwing.text = "" + Cam.Instance.grabCount + " swings";
            }

            Cam.Instance.storeBananasSwing.text = "" + Player.Instance.getBananaCount();
            Cam.Instance.updateLettersSwing();
        } 
    }

    /// <summary>
    /// Refreshes the buttons now and again one second later. Invoke finds the method by its string
    /// name, so renaming updateTipButtons would silently break the delayed call.
    /// </summary>
    public void updateTipButtonsStrange()
    {
        updateTipButtons();
        Invoke("updateTipButtons", 1.0f);
    }

    /// <summary>
    /// A coin count of 0 dims a button to 0.4 alpha, and any other count sets it to 1. When the
    /// swing button fields are null, the swing buttons are looked up by tag instead.
    /// </summary>
    public void updateTipButtons()
    {
        int smallCoins = Player.Instance.getSmallCoinCount();
        int bigCoins = Player.Instance.getCoinCount();

        if(smallCoins == 0) {
            if(smallTip != null)
            {
                smallTip.GetComponent<AlphaChange>().setAlpha(0.4f);
            }
            
            if(smallTipSwing != null) {
                smallTipSwing.GetComponent<AlphaChange>().setAlpha(0.4f);
            } else {
                Debug.LogError("small tip swing is null");
                try {
                    Debug.LogError("setting small from tag");
                    // ?. skips the call when no object carries the tag. FindWithTag throws
                    // UnityException when the tag itself is not defined, which the catch handles
                    // by logging.
                    GameObject.FindWithTag("smallTipSwing")?.GetComponent<AlphaChange>().setAlpha(0.4f);
                } catch (UnityException e) {
                    Debug.LogError(e);
                }
            }
        } else {
            if(smallTip != null)
            {
                smallTip.GetComponent<AlphaChange>().setAlpha(1.0f);
            }
            if(smallTipSwing != null) {
                smallTipSwing.GetComponent<AlphaChange>().setAlpha(1f);
                   
            } else {
                try {
                     GameObject.FindWithTag("smallTipSwing")?.GetComponent<AlphaChange>().setAlpha(1f);
                } catch (UnityException) {
                }
            }
        }

         if(bigCoins == 0) {
            if(largeTip != null)
            {
                largeTip.GetComponent<AlphaChange>().setAlpha(0.4f);
            }
            
            if(largeTipSwing != null) {
                largeTipSwing.GetComponent<AlphaChange>().setAlpha(0.4f);
            } else {
                    try {
                      GameObject.FindWithTag("largeTipSwing")?.GetComponent<AlphaChange>().setAlpha(0.4f);
                     } catch (UnityException) {

                     }
            }
        } else {
            if(largeTip != null)
            {
                largeTip.GetComponent<AlphaChange>().setAlpha(1.0f);
            }
            if(largeTipSwing != null) {
                largeTipSwing.GetComponent<AlphaChange>().setAlpha(1f);
            } else {
                Debug.LogError("large null");
                try {
                    Debug.LogError("setting large from tag");
                    // The tag is looked up twice, so the object found for the null check may
                    // differ from the one updated on the next line.
                    if(GameObject.FindWithTag("largeTipSwing") != null) {
                        GameObject.FindWithTag("largeTipSwing").GetComponent<AlphaChange>().setAlpha(1f);
                    } else {
                        Debug.LogError("setting large from tag null");
                    }
                } catch (UnityException) {
                }
            }
        }
    }

    void Awake()
    {
        Instance = this;
    }

      /// <summary>
      /// Clears the static reference only if it still points here, so a newer instance that already
      /// set Instance in its own Awake is left in place.
      /// </summary>
      void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
