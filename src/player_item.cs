using UnityEngine;

/// <summary>
/// Empty component; it only tags the player slot prefab by type.
/// </summary>
public class player_item : MonoBehaviour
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
