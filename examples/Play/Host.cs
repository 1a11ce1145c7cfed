// The host's part: plays what the Unity engine, the physics engine, the device, the player and the
// wallet app would do, one command a line. No game rule lives here.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Owns one session: the constructor resets the engine and registers the scene, Run executes one
/// command line, and Dispose resets the engine again and stops the server if this Host started it.
/// </summary>
public sealed class Host : IDisposable
{
    /// <summary>
    /// Printed by Program for "help"; each entry matches a case in Execute.
    /// </summary>
    public const string Commands = @"commands, one a line (# starts a comment):
  frames [N]                 run N frames (1/60 s each)
  wait SECONDS               run frames for that long
  press KEY | hold KEY | release KEY    a key tap (down, then up), held down, let up (space, right, up, down)
  touch X Y                  a tap on the screen
  swipe X1 Y1 X2 Y2          a finger put down at X1 Y1, moved to X2 Y2, lifted
  mouse down X Y | mouse move X Y | mouse up
  click X Y                  a click on the GUI (OnGUI buttons; y from the top)
  gui                        what OnGUI drew in the last frame
  collide A B | trigger A B  a collision or trigger contact between two named objects
  call OBJECT COMPONENT.METHOD [ARGS]    press a button: call a public method
  set OBJECT COMPONENT.FIELD VALUE       an inspector value (GameObject.activeSelf for the object)
  get OBJECT COMPONENT.FIELD             read the game's state
  pref int|float|string KEY [VALUE] | pref delete KEY
  focus true|false           the app gains or loses focus
  install PACKAGE            an app counts as installed on the device
  wallet return NODE_ID      the wallet app opens the game again, handing back its node id
  wallet channel NODE_ID CAPACITY        the wallet's side of the channel (0 while opening)";

    static readonly HttpClient http = new HttpClient();
    /// <summary>
    /// Null when an address was passed in; Dispose guards it with ?.
    /// </summary>
    readonly GameServer.Server server;

    public string ServerAddress { get; }

    /// <summary>Builds the scene; starts the game's server stand-in unless given an address.</summary>
    public Host(string serverAddress = null)
    {
        // The engine is reset before anything else, and again in Dispose, so every Host begins and
        // ends on a reset.
        Engine.Reset();
        if (serverAddress == null)
        {
            server = new GameServer.Server();
            serverAddress = server.Start();
        }
        ServerAddress = serverAddress;
        // Only a lambda is registered here. GameScene.Build runs when SceneManager loads the
        // scene, and reads ServerAddress at that moment.
        SceneManager.Register(GameScene.Name, () => GameScene.Build(ServerAddress));
    }

    public void Dispose()
    {
        Engine.Reset();
        server?.Dispose();
    }

    /// <summary>Runs one command line; returns what it has to say, or an error message.</summary>
    public string Run(string line)
    {
        // A null separator splits on any whitespace, and RemoveEmptyEntries drops runs of spaces.
        // A blank line or a # line gives "".
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return "";
        try
        {
            return Execute(words, line);
        }
        catch (Exception e)
        {
            // Reflection wraps exceptions thrown by the called game code in
            // TargetInvocationException; unwrapping it shows the game's own message. A missing
            // word surfaces here as an index error.
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            return "error: " + e.Message;
        }
    }

    /// <summary>
    /// w holds the split words. line is the raw text, which set needs so its value can keep inner
    /// spaces.
    /// </summary>
    string Execute(string[] w, string line)
    {
        switch (w[0])
        {
            case "frames": Frames(w.Length > 1 ? int.Parse(w[1]) : 1); return "";
            case "wait": Engine.Run(Float(w[1])); return "";
            // Down and up land in separate frames, so a press always takes two frames.
            case "press": Input.PressKey(w[1]); Frames(1); Input.ReleaseKey(w[1]); Frames(1); return "";
            case "hold": Input.PressKey(w[1]); Frames(1); return "";
            case "release": Input.ReleaseKey(w[1]); Frames(1); return "";
            // Began and Ended each get their own frame, at the same point.
            case "touch":
                Touch(TouchPhase.Began, w[1], w[2]);
                Touch(TouchPhase.Ended, w[1], w[2]);
                return "";
            case "swipe":
                Touch(TouchPhase.Began, w[1], w[2]);
                Touch(TouchPhase.Moved, w[3], w[4]);
                Touch(TouchPhase.Ended, w[3], w[4]);
                return "";
            case "mouse":
                // Only down and move set the position; up keeps the last one. The button counts as
                // held for anything other than "up".
                if (w[1] != "up") Input.mousePosition = new Vector3(Float(w[2]), Float(w[3]), 0);
                Input.MouseButton(w[1] != "up");
                Frames(1);
                return "";
            case "click": GUI.Click(new Vector2(Float(w[1]), Float(w[2]))); Frames(1); return "";
            case "gui": return string.Join(Environment.NewLine, GUI.drawn);
            case "collide": Engine.Collide(Find(w[1]), Find(w[2])); return "";
            case "trigger": Engine.Trigger(Find(w[1]), Find(w[2])); return "";
            case "call": return Call(Find(w[1]), w[2], w.Skip(3).ToArray());
            case "set":
                Member(Find(w[1]), w[2], out object owner, out MemberInfo member);
                // Re-splits into at most 4 parts, so the fourth part keeps its spaces. For
                // example, "set AlertText Text.text hello there" sets "hello there". With no
                // value, "" is parsed.
                string[] parts = line.Split((char[])null, 4, StringSplitOptions.RemoveEmptyEntries);
                SetValue(owner, member, Parse(parts.Length > 3 ? parts[3].Trim() : "", MemberType(member)));
                return "";
            case "get":
                Member(Find(w[1]), w[2], out owner, out member);
                return w[1] + " " + w[2] + " = " + Show(GetValue(owner, member));
            case "pref": return Pref(w);
            case "focus": Engine.Focus(bool.Parse(w[1])); Frames(1); return "";
            case "install": AndroidDevice.installed.Add(w[1]); return "";
            case "wallet":
                if (w[1] == "return") { AndroidDevice.OpenWith(w[2]); return ""; }
                if (w[1] != "channel") throw new ArgumentException("wallet return NODE_ID | wallet channel NODE_ID CAPACITY");
                // The JSON is built by concatenation. Capacity goes through long.Parse first, so a
                // non-number fails before any request. For example, "wallet channel abc 0" posts
                // {"node_id":"abc","capacity":0}.
                string body = "{\"node_id\":\"" + w[2] + "\",\"capacity\":" + long.Parse(w[3]) + "}";
                // .Result blocks until the server answers; its body is returned after "wallet: ".
                HttpResponseMessage answer = http.PostAsync(ServerAddress + "/channels", new StringContent(body, Encoding.UTF8, "application/json")).Result;
                return "wallet: " + answer.Content.ReadAsStringAsync().Result;
            default: throw new ArgumentException("unknown command '" + w[0] + "'; 'help' lists the commands");
        }
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Step();
    }

    /// <summary>
    /// Each touch phase gets a frame of its own.
    /// </summary>
    static void Touch(TouchPhase phase, string x, string y)
    {
        Input.AddTouch(new Vector2(Float(x), Float(y)), phase);
        Frames(1);
    }

    /// <summary>
    /// Invariant culture reads "1.5" as 1.5 whatever the machine's locale.
    /// </summary>
    static float Float(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>
    /// Matches exact names and takes the first hit. Two objects are named "true" (showMenu and
    /// showButtons), so "true" finds whichever comes first in Engine.Objects.
    /// </summary>
    static GameObject Find(string name)
    {
        return Engine.Objects.FirstOrDefault(o => o.name == name) ?? throw new ArgumentException("no object named '" + name + "'");
    }

    /// <summary>
    /// " set" is appended when a value follows the key. "pref int coins 5" becomes "int set", while
    /// "pref int coins" reads the value. "pref delete KEY VALUE" becomes "delete set" and falls
    /// through to the usage error.
    /// </summary>
    static string Pref(string[] w)
    {
        string key = w[2];
        switch (w[1] + (w.Length > 3 ? " set" : ""))
        {
            case "int": return "pref " + key + " = " + PlayerPrefs.GetInt(key);
            case "float": return "pref " + key + " = " + PlayerPrefs.GetFloat(key).ToString(CultureInfo.InvariantCulture);
            case "string": return "pref " + key + " = " + PlayerPrefs.GetString(key);
            case "int set": PlayerPrefs.SetInt(key, int.Parse(w[3])); return "";
            case "float set": PlayerPrefs.SetFloat(key, Float(w[3])); return "";
            case "string set": PlayerPrefs.SetString(key, w[3]); return "";
            case "delete": PlayerPrefs.DeleteKey(key); return "";
        }
        throw new ArgumentException("pref int|float|string KEY [VALUE] | pref delete KEY");
    }

    /// <summary>
    /// Including non-public and static members lets get, set and call reach private fields such as
    /// Cam.startX.
    /// </summary>
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>COMPONENT.a.b: the component (or GameObject) of the object, then fields or properties.</summary>
    static void Member(GameObject go, string path, out object owner, out MemberInfo member)
    {
        string[] parts = path.Split('.');
        owner = parts[0] == "GameObject" ? go : go.GetComponents<Component>().FirstOrDefault(c => IsA(c.GetType(), parts[0]))
            ?? throw new ArgumentException(go.name + " has no " + parts[0]);
        member = null;
        for (int i = 1; i < parts.Length; i++)
        {
            // Only a part before the last is dereferenced; a null there stops the walk with its
            // name.
            if (member != null) owner = GetValue(owner, member) ?? throw new ArgumentException(parts[i - 1] + " is null");
            // Takes the first member with that name, which can be a method. Call relies on this to
            // find the method's name.
            member = owner.GetType().GetMember(parts[i], Members).FirstOrDefault()
                ?? throw new ArgumentException(owner.GetType().Name + " has no member " + parts[i]);
        }
        if (member == null) throw new ArgumentException("name a member: " + parts[0] + ".NAME");
    }

    /// <summary>
    /// Compares simple type names up the base chain; namespaces play no part.
    /// </summary>
    static bool IsA(Type type, string name)
    {
        for (; type != null; type = type.BaseType)
            if (type.Name == name) return true;
        return false;
    }

    static string Call(GameObject go, string path, string[] args)
    {
        Member(go, path, out object owner, out MemberInfo member);
        // Among overloads with the same number of parameters, the first one found wins. Each
        // argument is then parsed to that parameter's type.
        MethodInfo method = owner.GetType().GetMethods(Members).FirstOrDefault(m => m.Name == member.Name && m.GetParameters().Length == args.Length)
            ?? throw new ArgumentException(member.Name + " takes other arguments");
        object[] values = method.GetParameters().Select((p, i) => Parse(args[i], p.ParameterType)).ToArray();
        object result = method.Invoke(owner, values);
        // A returned IEnumerator is started as a coroutine on the owner, so coroutine methods such
        // as APIHandler's requests actually run.
        if (result is IEnumerator routine && owner is MonoBehaviour behaviour) behaviour.StartCoroutine(routine);
        return method.ReturnType == typeof(void) || result is IEnumerator ? "" : path + " = " + Show(result);
    }

    static Type MemberType(MemberInfo m) { return m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType; }

    static object GetValue(object owner, MemberInfo m) { return m is FieldInfo f ? f.GetValue(owner) : ((PropertyInfo)m).GetValue(owner); }

    static void SetValue(object owner, MemberInfo m, object value)
    {
        // activeSelf is read-only, so setting GameObject.activeSelf is routed through SetActive.
        if (owner is GameObject go && m.Name == "activeSelf") go.SetActive((bool)value);
        else if (m is FieldInfo f) f.SetValue(owner, value);
        else ((PropertyInfo)m).SetValue(owner, value);
    }

    /// <summary>
    /// Vectors and colours are read as comma lists with no spaces. "1,2" for a Vector3 gives z = 0,
    /// and a colour without a fourth value gets alpha 1. A GameObject is looked up by name.
    /// </summary>
    static object Parse(string text, Type type)
    {
        float[] n() => text.Split(',').Select(Float).ToArray();
        if (type == typeof(string)) return text;
        if (type == typeof(bool)) return bool.Parse(text);
        if (type == typeof(int)) return int.Parse(text);
        if (type == typeof(float)) return Float(text);
        if (type == typeof(Vector2)) { float[] v = n(); return new Vector2(v[0], v[1]); }
        if (type == typeof(Vector3)) { float[] v = n(); return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0); }
        if (type == typeof(Color)) { float[] v = n(); return new Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1); }
        if (type.IsEnum) return Enum.Parse(type, text);
        if (type == typeof(GameObject)) return Find(text);
        throw new ArgumentException("can't read a " + type.Name + " from '" + text + "'");
    }

    static string Show(object value)
    {
        // Unity's overloaded == makes a destroyed object equal null, so it shows as "null" rather
        // than throwing.
        if (value == null || value is UnityEngine.Object o && o == null) return "null";
        if (value is GameObject go) return go.name + (go.activeSelf ? " (active)" : " (inactive)");
        if (value is bool b) return b ? "true" : "false";
        if (value is IFormattable f) return f.ToString(null, CultureInfo.InvariantCulture);
        // Strings are excluded because they are IEnumerable too. Elements go through Show one by
        // one, so nested lists print nested.
        if (value is IEnumerable list && !(value is string)) return "[" + string.Join(", ", list.Cast<object>().Select(Show)) + "]";
        return value.ToString();
    }
}
