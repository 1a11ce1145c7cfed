using UnityEngine;

/// <summary>
/// Holds references to a music source and a clip. No behaviour of its own.
/// </summary>
public class Music : MonoBehaviour
{

    public AudioSource theMusic;
    public AudioClip theMusic2;


    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
