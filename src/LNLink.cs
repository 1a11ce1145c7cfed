/*
 * Links a Lightning wallet to the player's profile and keeps the link and unlink buttons in step
 * with whether a payment channel to that wallet can be reached. The saved wallet key in
 * PlayerPrefs decides the path: with no key the link button is offered, and with a key a coroutine
 * asks APIHandler whether the node is routable. Cam.Instance.linkingState is the shared state: 0
 * means not linked, 1 means opening or checking, and 2 means linked. Linking sends an Android
 * share intent to the wallet app.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class LNLink : MonoBehaviour
{

    public static LNLink Instance;

    public GameObject linkButton;
    public Text linkButtonText;
    public GameObject unLinkButton;
    public Text unLinkButtonText;

    // Start is called before the first frame update
    void Start()
    {
        startCheck();
    }

    /// <summary>
    /// Hides the link button, then runs checkStatus 0.1 seconds later; Invoke finds that method by
    /// its name string, so renaming checkStatus breaks this call.
    /// </summary>
    public void startCheck()
    {
        Debug.Log("here went");
        if (linkButton != null)
        {
            linkButton.SetActive(false);
        }

        Debug.Log("here went2");
        Invoke("checkStatus", 0.1f);


    }

    /// <summary>
    /// Clears the saved key and resets the state to 0, so the next checkStatus takes the not-linked
    /// path.
    /// </summary>
    public void unlinkWallet()
    {
        // Stops a channel check still polling for the old wallet.
        StopAllCoroutines();
        Cam.Instance.linkingState = 0;
        PlayerPrefs.DeleteKey("user_pub_key");
        LangCont.Instance.setTrans(linkButtonText, "link_denryu");
        linkButton.SetActive(true);

        unLinkButton.SetActive(false);

    }



    /// <summary>
    /// An empty string is both the default and the value written on an "empty" result, so a missing
    /// key and a cleared key are handled the same way.
    /// </summary>
    public void checkStatus()
    {
        Debug.Log("checking status");
        UIScripts.Instance.badge1Loading.SetActive(true);

        //check if user wallet id exists.
        //if not request
        Cam.Instance.userWalletNodeID = PlayerPrefs.GetString("user_pub_key", "");
        if (Cam.Instance.userWalletNodeID != "")
        {
            Debug.Log("checking status " + Cam.Instance.userWalletNodeID);
            UIScripts.Instance.badge1Loading.SetActive(true);
            StartCoroutine(checkChannel());
        }
        else
        {
            UIScripts.Instance.badge1Loading.SetActive(false);
            Debug.Log("not linked ");
            if (linkButtonText != null)
            {
                LangCont.Instance.setTrans(linkButtonText, "link_denryu");
            }


            // The link button is shown only after the first channel badge step has been recorded;
            // otherwise it stays hidden from startCheck.
            if (Cam.Instance.getPrefs("hasBadgeChannelStep1", 0) == 1)
            {
                linkButton.SetActive(true);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }




    /// <summary>
    /// Polls until the result is "success" or "empty"; any other result waits 10 seconds and starts
    /// a fresh copy of this coroutine, so it keeps polling until unlinkWallet stops all coroutines.
    /// </summary>
    IEnumerator checkChannel()
    {
        if (Cam.Instance.linkingState == 0)
        {
            Cam.Instance.linkingState = 1;
        }
        //check status
        CoroutineWithData cd = new CoroutineWithData(this, APIHandler.Instance.checkIfRoutable(Cam.Instance.userWalletNodeID, 1));
        yield return cd.coroutine;

        Debug.Log("result is " + cd.result);
        UIScripts.Instance.badge1Loading.SetActive(false);
        if (cd.result == "success")
        {
            //yes, channel succesfully opened. 
            if (Cam.Instance.hasBadgeChannel == 0)
            {
                UIScripts.Instance.badge1GotView.SetActive(true);
                Cam.Instance.hasBadgeChannel = 1;
                //save cam
                Cam.Instance.addToPrefs("badgeChannel", 1);
            }
            linkButton.SetActive(false);
            unLinkButton.SetActive(true);

            UIScripts.Instance.badge1Instructions.SetActive(false);
            Cam.Instance.linkingState = 2;
        }
        else if (cd.result == "empty")
        {
            PlayerPrefs.SetString("user_pub_key", "");
            setNotLinked();
        }
        else
        {
            Cam.Instance.linkingState = 1;
            linkButton.SetActive(true);
            LangCont.Instance.setTrans(linkButtonText, "opening_channel");

            yield return new WaitForSeconds(10);
            StartCoroutine(checkChannel());
        }

    }
    /// <summary>
    /// Shows the opening-channel text and starts polling straight away, without the 0.1 second
    /// delay used by startCheck.
    /// </summary>
    public void setOpeningStatus()
    {
        Cam.Instance.linkingState = 1;
        linkButton.SetActive(true);
        LangCont.Instance.setTrans(linkButtonText, "opening_channel");
        StartCoroutine(checkChannel());
    }

    public void setNotLinked()
    {
        Cam.Instance.linkingState = 0;
        linkButton.SetActive(true);
        LangCont.Instance.setTrans(linkButtonText, "link_denryu");
    }


    /// <summary>
    /// Does nothing while state is 1, so repeated taps during an open or check start no second
    /// request.
    /// </summary>
    public void LinkLNWallet()
    {
        if (Cam.Instance.linkingState == 1)
        {
            return;
        }

        if (APIHandler.HUBURI == null || APIHandler.HUBURI == "")
        {
            Cam.Instance.showAlertView("Error getting hub info please check your network connection and try again", false, "OK");
            return;
        }
        // If the wallet app is not installed, its store page is opened instead of sending the
        // intent.
        if (!CheckAppInstallation("com.lightning.denryu"))
        {
            //Load Webpage 
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.lightning.denryu");
        }
        else
        {
            Debug.Log("Ln");

            string intentUri = "lightning://dummy";
            Debug.Log("OpenBrowser url:" + intentUri);

            try
            {
                var unityActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
                var intentObject = new AndroidJavaObject("android.content.Intent");

                var uriClass = new AndroidJavaClass("android.net.Uri");
                var intentClass = new AndroidJavaClass("android.content.Intent");

                intentObject.Call<AndroidJavaObject>("setAction", "android.intent.action.SEND");
                intentObject.Call<AndroidJavaObject>("setData", uriClass.CallStatic<AndroidJavaObject>("parse", intentUri));



                // The extra text is the hub address plus this app's identifier as callback; with
                // hub "h" and identifier "a.b" it reads "lnurl:h?callback=a.b".
                var linkExtra = "lnurl:" + APIHandler.HUBURI + "?callback=" + Application.identifier;
                Debug.Log("linkExtra:" + linkExtra);
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), linkExtra);

                intentObject.Call<AndroidJavaObject>("setType", "text/plain");
                intentObject.Call<AndroidJavaObject>("setFlags", 0x10000000); // FLAG_ACTIVITY_NEW_TASK 
                unityActivity.Call("startActivity", intentObject);



                // This is set only after startActivity returns; if any Java call throws, the error
                // is logged and the flag stays unchanged.
                Cam.Instance.shouldCheckIntent = true;

            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
            Debug.Log("Ln2");

        }
    }

    /// <summary>
    /// Uses the package manager's launch intent as the test, so a null intent or a thrown exception
    /// both give false.
    /// </summary>
    public bool CheckAppInstallation(string bundleId)
    {
        bool found = false;
        AndroidJavaObject objActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject packageManager = objActivity.Call<AndroidJavaObject>("getPackageManager");
        try
        {
            AndroidJavaObject launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleId);
            if (launchIntent == null)
            {
                found = false;
            }
            else
            {
                found = true;
            }
        }
        catch (Exception)
        {
            //if not found, the exception will be caught and return false (already set false anyway)
            found = false;
        }
        return found;
    }

    /// <summary>
    /// Unlinks and then closes the rewards view.
    /// </summary>
    public void resetLink()
    {
        unlinkWallet();
        UIScripts.Instance.closeRewards();
    }



    //SINGLETON STUFF

    private void Awake()
    {
        // The most recent LNLink to wake becomes the shared instance.
        Instance = this;
    }


    void OnDestroy()
    {

        // Only the current instance clears the reference, so destroying an older copy leaves a
        // newer one reachable.
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
