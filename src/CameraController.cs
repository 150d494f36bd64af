using UnityEngine;

/// <summary>
/// Holds the camera at identity rotation each frame; cameraHeight and player are not read in this
/// class.
/// </summary>
public class CameraController : MonoBehaviour
{


    // We declare a camera Height field
    [SerializeField] private int cameraHeight = -20;

    // We declare a player field of type gameObject
    public GameObject player;

    // Update method is called every frame
    void Update()
    {
        // Resets any rotation inherited from a parent so the view never turns with the player.
        transform.rotation = Quaternion.identity;
    }
}
