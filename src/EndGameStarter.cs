using UnityEngine;

/// <summary>
/// Empty Start and Update bodies.
/// </summary>
public class EndGameStarter : MonoBehaviour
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
