using Pathfinding;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RangeEnemyAI : MonoBehaviour
{
    // Enemy Attributes
    // Range enemies are faster than the tank ones
    private float speed = 175f;
    private float nextWaypointDistance = 1f;

    // BOXES DROPPED
    private float ammoDropChance = 0.4f;
    private float medkitDropChance = 0.2f;

    // Transforms and Paths
    private Transform target;
    private Path path;
    private int currentWaypoint;

    // Components
    private Seeker seeker;
    private Rigidbody2D rb;

    private bool isAttacking;
    public Bullet bullet;
    public Transform firePoint;
    public float shootingSpeed = 6f;

    // Health
    private int maxHealth = 100;
    public int currentHealth;
    public HealthBar healthBar;

    
    // Loot to drop
    public GameObject ammoBox;
    public GameObject medkitBox;
    public Animator animator;

    // Attacking 
    public LayerMask playerLayer;

    void Start()
    {   
        // Get Target (The Player)
        target = GameObject.Find("Target").transform;

        // Get Components
        seeker = GetComponent<Seeker>();
        rb = GetComponent<Rigidbody2D>();

        currentHealth = maxHealth;
        healthBar.SetMaxValue(maxHealth);
     

        InvokeRepeating("UpdatePath", 0f, 0.3f);
    }

    // Update is called once per frame
    void Update()
    {
        // Updates Health and dies if needed, otherwise faces the player
        healthBar.SetValue(currentHealth);
        if (currentHealth <= 0)
        {
            Die();
        }
        else
        {
            // Facing is updated every frame, since the bullet direction depends on this rotation.
            MakeEnemyLookAtPlayer();
        }
    }

    // Called at the end of a frame:
    // Updates the healthBar location 
    void LateUpdate()
    {
        healthBar.transform.rotation = Quaternion.identity;
        healthBar.transform.position = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y + 1);
    }

    // Called when enemy dies, control the drop 
    void Die()
    {
        float rand1 = UnityEngine.Random.Range(0f,1f);
        float rand2 = UnityEngine.Random.Range(0f,1f);
        
        if(rand1 < ammoDropChance && rand2 < medkitDropChance)
        {

            Vector3 position1 = new Vector3(transform.position.x - 0.3f, transform.position.y, transform.position.z); 
            Vector3 position2 = new Vector3(transform.position.x + 0.3f, transform.position.y, transform.position.z); 
            Instantiate(ammoBox, position1, Quaternion.identity);
            Instantiate(medkitBox, position2, Quaternion.identity);
        }
        else if(rand2 < medkitDropChance){
            Instantiate(medkitBox, transform.position, Quaternion.identity);

        }
        else if(rand1 < ammoDropChance)
        {
            Instantiate(ammoBox, transform.position, Quaternion.identity);
        }

        Destroy(gameObject);
    }


    // Fixed Update (Called one x time per second)
    // Updates the movement of the enemy  
    private void FixedUpdate()
    {
        if(animator.GetBool("IsRunning") == false)
        {
            return;
        }
        if(path == null)
        { 
            return;
        }
        if(currentWaypoint >= path.vectorPath.Count)
        {
            return;
        }
        Vector2 forceDirection = (((Vector2)path.vectorPath[currentWaypoint] - rb.position).normalized * speed * Time.deltaTime);
        rb.velocity = forceDirection;

        float distance = Vector2.Distance(rb.position, path.vectorPath[currentWaypoint]);

        if(distance < nextWaypointDistance)
        {
            currentWaypoint++;
        }
    }
    
    // Updates target path of the enemy
    private void UpdatePath()
    {   
        
        // If seeker not finished yet
        if(!seeker.IsDone()) { return; }

        // The enemy stops closing in at 10 units and shoots from there.
        if(!inAttackRange())
        {
            animator.SetBool("IsRunning", true);
            seeker.StartPath(rb.position, target.position, PathComplete);
        }
        else
        {
            Attack();
        }
    }
    
    
    // Start the Attack Animation
    void Attack()
    {
        if(isAttacking == true)
        {
            return;
        }
        isAttacking = true;
        // Velocity is zeroed because FixedUpdate no longer sets it once running is false.
        rb.velocity = Vector2.zero;
        animator.SetBool("IsRunning", false);
        animator.SetTrigger("Attack");
        
        StartCoroutine(AttackPlayer());

        
    }

    IEnumerator AttackPlayer()
    {
        
        // Waits longer than the melee enemy (0.6 against 0.3 s) to match the shooting animation.
        yield return new WaitForSeconds(0.6F);
        Bullet laserClone = Instantiate(bullet, firePoint.position, transform.rotation);
        // The bullet flies along negative up, the direction opposite the sprite's up axis after
        // the +90 degree rotation.
        laserClone.GetComponent<Rigidbody2D>().velocity = transform.up * -1 * shootingSpeed;


        FindObjectOfType<AudioManager>().Play("Laser");

        // Cleared after the shot, so one bullet fires per attack cycle at most.
        isAttacking = false;


    }
    // Controls the distance between player and the enemy, avoid to be mellee
    bool inAttackRange()
    {
        // Uses the transform position, not the Rigidbody's, unlike the movement code.
        return Vector2.Distance(transform.position, target.position) < 10.0f;
    }

    // Method used in the enemy Pathing
    void PathComplete(Path p)
    {
        path = p;
        currentWaypoint = 0;
    }

    // Control the rotation of the Enemy
    void MakeEnemyLookAtPlayer()
    {   
        Vector2 lookDir = new Vector2(target.position.x - rb.position.x, target.position.y - rb.position.y);
        float angle = Mathf.Atan2(lookDir.y, lookDir.x) * Mathf.Rad2Deg + 90;
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }
}
