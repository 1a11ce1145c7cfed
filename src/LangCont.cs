using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Translated strings from the English file in Resources. {0} and {1} in a string are filled with
/// the arguments.
/// </summary>
public class LangCont : MonoBehaviour
{
    public static LangCont Instance;

    Dictionary<string, string> strings;

    void Awake()
    {
        Instance = this;
        strings = JsonMapper.ToObject<Dictionary<string, string>>(Resources.Load<TextAsset>("lang_en").text);
    }

    public string getTrans(string key, string arg1 = "", string arg2 = "")
    {
        return strings[key].Replace("{0}", arg1).Replace("{1}", arg2);
    }

    public void setTrans(Text text, string key, string arg1 = "")
    {
        text.text = getTrans(key, arg1);
    }
}
