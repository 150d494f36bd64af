using UnityEngine;

/// <summary>
/// Plays its particle effect once on spawn.
/// </summary>
public class SpawnPoint : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        GetComponent<ParticleSystem>().Play();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
