using UnityEngine;

/// <summary>
/// Holds the rotation from the first frame so parent turns do not rotate this object.
/// </summary>
public class NoRotate : MonoBehaviour
{
    Quaternion my_rotation;


    // Start is called before the first frame update
    void Start()
    {
        my_rotation = transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        transform.rotation = my_rotation;
    }
}
