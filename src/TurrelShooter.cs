/*
 * Drives a turret that, while activated, turns every physics step toward the nearest EnemyAI or
 * RangeEnemyAI and fires every half second when that enemy is in range. Update refreshes the enemy
 * arrays each frame and handles the 'e' key near the turret, switching the light and animator
 * looks. Activate starts a self-rescheduling Shoot chain that ends once activated is false, and
 * Shoot reads the closestDistance that Aim keeps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

public class TurrelShooter : MonoBehaviour
{
    public float shootingSpeed = 50f;
    public GameObject bullet;

    private Transform target;

    /// <summary>
    /// Distance to the tracked enemy; Infinity means none was found, and then Shoot does not fire.
    /// </summary>
    private float closestDistance = Mathf.Infinity;
    /// <summary>
    /// Firing distance; it also sizes the active light, with an outer radius of 10 and an inner
    /// radius of 6.7 units.
    /// </summary>
    private float range = 20f;

    private EnemyAI[] enemies;
    private RangeEnemyAI[] rangeEnemies;
    [SerializeField] private Animator animator;
    private Rigidbody2D body;

    [SerializeField] private Light2D light;

    private MonoBehaviour closestEnemy;

    private bool activated = false;



    // Start is called before the first frame update
    void Start()
    {
        body = GetComponent<Rigidbody2D>();

        target = GameObject.Find("Target").transform;// Find the player

        // Initiate the turret lights
        light.pointLightOuterRadius = 3f;
        light.pointLightInnerRadius = 1.5f;
        light.color = new Color(0.8f, 0.05f, 0.05f);
        light.shadowIntensity = 1f;
        light.intensity = 0.4f;
    }

    // Update is called once per frame
    void Update()
    {
        // Retrieving all the enemies playing in the map
        enemies = FindObjectsOfType<EnemyAI>();
        // TankEnemy objects are not collected, so the turret never targets them.
        rangeEnemies = FindObjectsOfType<RangeEnemyAI>();

        // Recuperating the direction of the target (the player)
        Vector3 dir = new Vector2(target.position.x, target.position.y) - body.position;

        // Activating/deactivating the turrel with 'e' check if the player is around the turret
        if (Input.GetKeyDown("e") && dir.magnitude < 3f) 
        { 

            // Reached only when 'e' is pressed while the Target object is under 3 units from the
            // turret body.
            if (!activated)
            {
                
                light.pointLightOuterRadius = range / 2;
                light.pointLightInnerRadius = 0.67f * range / 2;
                light.color = new Color(1, 1, 1);
                animator.SetTrigger("Activated");
            }
            else
            {
                light.pointLightOuterRadius = 3f;
                light.pointLightInnerRadius = 1.5f;
                light.color = new Color(0.8f, 0.05f, 0.05f);
                animator.SetTrigger("Deactivated");
                activated = false;

            }

        }
    }

    void FixedUpdate()
    {
        if (activated)
        {
            
            Aim();

        }

    }

    IEnumerator Shoot()
    {
        // Uses the distance Aim set last; Infinity, when no enemy was found, always fails this
        // test.
        if (closestDistance < range)
        {
            
            // StartedFiring is triggered only on the change into firing, not on every shot of a
            // burst.
            if (! animator.GetBool("IsFiring"))
            {
                animator.SetTrigger("StartedFiring");
            }
            
            animator.SetBool("IsFiring", true);
            GameObject bulletgo = Instantiate(bullet, transform.position, transform.rotation);
            bulletgo.GetComponent<Rigidbody2D>().velocity = transform.up.normalized * shootingSpeed;

            GetComponentInParent<AudioSource>().Play();
        }
        else
        {
            animator.SetBool("IsFiring", false);
        }
        
        // Each shot or idle check is followed by a 0.5 s wait, giving two checks per second.
        yield return new WaitForSeconds(0.5f);
        // The chain ends at the first check after activated becomes false.
        if(activated)
        {
            

            StartCoroutine(Shoot());
        }
    }

    public void Activate()
    {
        Aim();
        // Ends a chain still waiting from before a quick switch off and on.
        StopAllCoroutines();
        StartCoroutine(Shoot());
        // Set after starting Shoot; Shoot's first pass runs up to its wait, and the flag is read
        // only after that wait.
        activated = true;
    }
    
    public void Deactivate()
    {
        activated = false;
    }

    private void Aim()
    {
        // Destroyed Unity objects compare equal to null, which resets the search after a kill;
        // else the tracked enemy's distance is measured again, as it may have moved.
        if (closestEnemy == null)
        {
            closestDistance = Mathf.Infinity;
        }
        else
        {
            closestDistance = Vector2.Distance(closestEnemy.transform.position, body.position);
        }
  
        // Scans both enemy kinds starting from the tracked enemy's distance, so a new target is
        // taken only if it is strictly closer.
        foreach (EnemyAI en in enemies)
        {
            if (en != null)
            {
                Vector3 enemyVec = new Vector2(en.transform.position.x - body.position.x, en.transform.position.y - body.position.y);
                if (enemyVec.magnitude < closestDistance)
                {
                    closestDistance = enemyVec.magnitude;
                    closestEnemy = en;
                }
            }

        }

        foreach (RangeEnemyAI en in rangeEnemies)
        {
            if (en != null)
            {
                Vector3 enemyVec = new Vector2(en.transform.position.x - body.position.x, en.transform.position.y - body.position.y);
                if (enemyVec.magnitude < closestDistance)
                {
                    closestDistance = enemyVec.magnitude;
                    closestEnemy = en;
                }
            }

        }


        // With no enemy found, the rotation is left as it is.
        if (closestEnemy == null)
        {
            return;
        }

        
        Vector2 dir = new Vector2(closestEnemy.transform.position.x - body.position.x, closestEnemy.transform.position.y - body.position.y);
        // Subtracting 90 turns the sprite's up axis toward the enemy, e.g. an enemy straight to
        // the right gives Atan2 0, so -90 degrees.
        float angDeg = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 90;
        transform.rotation = Quaternion.AngleAxis(angDeg, Vector3.forward);
        

        
    }

}
