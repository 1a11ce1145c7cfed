using UnityEngine;

/// <summary>
/// Both lifecycle methods are empty, so attaching this component has no effect at runtime.
/// </summary>
public class GameItems : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
