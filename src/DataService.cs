using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game state that outlives a scene reload: the chosen power-up, the owned power-ups and whether
/// the drawing mode is on. The first one made is kept; a later copy removes itself.
/// </summary>
public class DataService : MonoBehaviour
{
    public static DataService Instance;

    public string powerUpType = "none";
    public bool drawMode;
    public List<string> powerUps = new List<string>();

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
