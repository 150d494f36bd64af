/*
 * Spawns numberToSpawn copies of a prefab every timeToSpawn seconds at random points around the
 * camera, at z -20, using the same timer and area logic as Meteo's rain but with no on/off cycle.
 */
using UnityEngine;

public class Rain : MonoBehaviour
{
    [SerializeField]
    private GameObject objectToSpawn;

    [SerializeField]
    private Camera cam;

    [SerializeField]
    private float timeToSpawn;

    [SerializeField]
    private int numberToSpawn;

    float currentTimeToSpawn;

    float camHeight;
    float camWidth;

    // Start is called before the first frame update
    void Start()
    {
        // With orthographicSize 5 and aspect 16/9, camHeight is 10 and camWidth about 17.8, so
        // spawns fall within about ±17.8 by ±10 of the camera.
        camHeight = 2 * cam.orthographicSize;
        camWidth = camHeight * cam.aspect;
        currentTimeToSpawn = timeToSpawn;
    }

    // Update is called once per frame
    void Update()
    {
        // Counts down, spawns on the first frame at or below 0, then resets to the full interval.
        if (currentTimeToSpawn > 0)
        {
            currentTimeToSpawn -= Time.deltaTime;
        }
        else
        {
            SpawnParticle();
            currentTimeToSpawn = timeToSpawn;
        }
    }

    public void SpawnParticle()
    {
        for (int i = 0; i < numberToSpawn; i++)
        {
            var pos = new Vector3(Random.Range(cam.transform.position.x - camWidth, cam.transform.position.x + camWidth), Random.Range(cam.transform.position.y - camHeight, cam.transform.position.y + camHeight), -20);
            Object.Instantiate(objectToSpawn, pos, Quaternion.identity);
        }

    }
}
