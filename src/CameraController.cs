using UnityEngine;

/// <summary>
/// Empty component; has no effect.
/// </summary>
public class CameraController : MonoBehaviour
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
