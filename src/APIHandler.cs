using System.Collections;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Talks to the game's server: the hub info at start, the channel check, and the shared canvas of
/// the drawing mode.
/// </summary>
public class APIHandler : MonoBehaviour
{
    public static APIHandler Instance;
    public static string HUBURI;
    public static string RenterexNodeURI;

    /// <summary>
    /// The server's address, such as http://host:port, set in the scene.
    /// </summary>
    public string serverAddress;

    void Awake()
    {
        Instance = this;
    }

    IEnumerator Start()
    {
        UnityWebRequest www = UnityWebRequest.Get(serverAddress + "/hub");
        yield return www.SendWebRequest();
        if (www.error != null)
        {
            Debug.Log("hub info: " + www.error);
            yield break;
        }
        JsonData hub = JsonMapper.ToObject(www.downloadHandler.text);
        HUBURI = (string)hub["lnurl"];
        RenterexNodeURI = (string)hub["node_uri"];
    }

    /// <summary>
    /// Yields the server's word for the node's channel: "success", "empty" or a pending word; "error"
    /// when the server can't be reached.
    /// </summary>
    public IEnumerator checkIfRoutable(string nodeId, int amount)
    {
        UnityWebRequest www = UnityWebRequest.Get(serverAddress + "/routable?node_id=" + UnityWebRequest.EscapeURL(nodeId) + "&amount=" + amount);
        yield return www.SendWebRequest();
        if (www.error != null)
        {
            Debug.Log("routable check: " + www.error);
            yield return "error";
            yield break;
        }
        yield return (string)JsonMapper.ToObject(www.downloadHandler.text)["status"];
    }

    public IEnumerator sendPixels(string json)
    {
        UnityWebRequest www = new UnityWebRequest(serverAddress + "/pixels", "POST");
        www.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(json));
        www.downloadHandler = new DownloadHandlerBuffer();
        www.SetRequestHeader("Content-Type", "application/json");
        yield return www.SendWebRequest();
        if (www.error != null)
        {
            Cam.Instance.showAlertView(LangCont.Instance.getTrans("save_failed", www.error), false, "OK");
            yield break;
        }
        JsonData answer = JsonMapper.ToObject(www.downloadHandler.text);
        Cam.Instance.showAlertView(LangCont.Instance.getTrans("pixels_saved", answer["saved"].ToString()), false, "OK");
    }

    /// <summary>
    /// Paints the stored canvas into the texture. Pixels come as [x, y, r, g, b, a] with y counted
    /// from the top and channels 0-255.
    /// </summary>
    public IEnumerator loadPixels(Texture2D texture)
    {
        UnityWebRequest www = UnityWebRequest.Get(serverAddress + "/pixels");
        yield return www.SendWebRequest();
        if (www.error != null)
        {
            Debug.Log("canvas: " + www.error);
            yield break;
        }
        JsonData pixels = JsonMapper.ToObject(www.downloadHandler.text)["pixels"];
        for (int i = 0; i < pixels.Count; i++)
        {
            JsonData p = pixels[i];
            int row = (texture.height - (int)p[1]) % texture.height;
            texture.SetPixel((int)p[0], row, new Color((int)p[2] / 255f, (int)p[3] / 255f, (int)p[4] / 255f, (int)p[5] / 255f));
        }
        texture.Apply();
    }
}
