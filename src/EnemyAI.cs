using Pathfinding;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyAI : MonoBehaviour
{
    // Enemy attributes
    private float speed = 225f;
    private float nextWaypointDistance = 1f;
    private bool seekingTarget = true;
    // BOXES DROPPED
    private float ammoDropChance = 0.2f;
    private float medkitDropChance = 0.2f;
    private float timeelementDropChance = 0.1f;

    // Transforms and Paths:
    private Transform target;
    private Transform timeMachine;
    private Path path;
    private int currentWaypoint;

    // Components
    private Seeker seeker;
    private Rigidbody2D rb;

    // Control variables for the animation
    private bool isAttacking;

    // Health and Time Machine
    private int maxHealth = 100;
    public int currentHealth;
    public HealthBar healthBar;
    public Animator animator;

    // Attacking 
    public Transform attackPoint;
    public LayerMask playerLayer;
    public LayerMask timeMachineLayer;

    // Loot to drop
    public GameObject ammoBox;
    public GameObject medkitBox;

    private GameManager gameManager;


    public GameObject timeObject;




   


    void Start()
    {   
        // get GameManager instance for phases
        gameManager = FindObjectOfType<GameManager>();
        // Get Target (The Player)
        target = GameObject.Find("Target").transform;
        timeMachine = GameObject.Find("TimeMachine").transform;
        // Get Components
        seeker = GetComponent<Seeker>();
        rb = GetComponent<Rigidbody2D>();
               
        // The bar's maximum is set before health is filled, so the first SetValue in Update is
        // already in range.
        healthBar.SetMaxValue(maxHealth);
        currentHealth = maxHealth;
        // Path and attack decisions run every 0.3 s starting at once, not every frame.
        InvokeRepeating("UpdatePath", 0f, 0.3f);
    }

   // Update is called once per frame
    void Update()
    {
        
        healthBar.SetValue(currentHealth);


        if (currentHealth <= 0)
        {
            // Die destroys the object, so this check never runs twice for the same enemy.
            Die();
        }
  
    }

    // Called when enemy dies, control the drop 
    void Die()
    {
        // Generate a random test case
        float rand1 = UnityEngine.Random.Range(0f,1f);
        float rand2 = UnityEngine.Random.Range(0f,1f);
        float rand3 = UnityEngine.Random.Range(0f,1f);

        // Both tests pass
        if(rand1 < ammoDropChance && rand2 < medkitDropChance)
        {
            // Generate two position
            Vector3 position1 = new Vector3(transform.position.x - 0.3f, transform.position.y, transform.position.z); 
            // The two boxes sit 0.6 units apart so they do not overlap.
            Vector3 position2 = new Vector3(transform.position.x + 0.3f, transform.position.y, transform.position.z); 

            // Instantiate the Items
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

        // The time element uses its own roll, so it can drop alongside either box (10% chance).
        if (rand3 < timeelementDropChance)
        {
            Instantiate(timeObject, transform.position, transform.rotation);
        }


        Destroy(gameObject);
    }


 
    
    // Called at the end of a frame:
    // Updates the healthBar location 
    void LateUpdate()
    {
        // Keeps the bar upright while the enemy body rotates toward its target.
        healthBar.transform.rotation = Quaternion.identity;
        healthBar.transform.position = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y + 1);

    }
  

    // Fixed Update (Called one x time per second)
    // Updates the movement of the enemy  
    private void FixedUpdate()
    {
        // If enemy not walking, anim controller  
        if(animator.GetBool("IsRunning") == false)
        {
            // Movement only runs while the running flag is set, so Attack clearing it freezes the
            // enemy in place.
            return;
        }
            
        if(path == null)
        { 
            return;
        }
        // Once the last waypoint is reached the enemy keeps its previous velocity until a new path
        // arrives.
        if(currentWaypoint >= path.vectorPath.Count)
        {
            return;
        }

        // Vector between the enemy and its target
        Vector2 forceDirection = (((Vector2)path.vectorPath[currentWaypoint] - rb.position).normalized
             * speed * Time.deltaTime);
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

        // Compare distance between player and machine
        float xDistancePlayer = Mathf.Abs(transform.position.x - target.position.x);
        float yDistancePlayer = Mathf.Abs(transform.position.y - target.position.y);

        float xDistanceMachine = Mathf.Abs(transform.position.x - timeMachine.position.x);
        float yDistanceMachine = Mathf.Abs(transform.position.y - timeMachine.position.y);

        float distancePlayer = Mathf.Sqrt(xDistancePlayer * xDistancePlayer + yDistancePlayer * yDistancePlayer);
        float distanceMachine = Mathf.Sqrt(xDistanceMachine * xDistanceMachine + yDistanceMachine * yDistanceMachine);

        // Offset in favour of the player, depends on the phase
        int offset;

        if(gameManager.phaseLevel == 0)
        {
          offset = 500;
        }
        else
        {
          offset = 2;
        }
        
        // In phase 0 the machine must be more than 500 units closer than the player, so the enemy
        // in effect always chases the player; later a 2 unit margin is enough.
        if(distanceMachine < distancePlayer - offset)
        {
            MakeEnemyLookAtTimeMachine();
            // Records which target was chosen, so Attack picks the matching coroutine.
            seekingTarget = false;
            
            if(timeMachineInRange())
            {   
                
                Attack();
            }
            else
            {
                animator.SetBool("IsRunning", true);
                seeker.StartPath(rb.position, timeMachine.position, PathComplete);
            }
        }
        else
        {
            MakeEnemyLookAtPlayer();
            seekingTarget = true;

            if(targetInRange())
            {
             
                Attack();
            }
            else
            {
            
                animator.SetBool("IsRunning", true);
                seeker.StartPath(rb.position, target.position, PathComplete);
            }
        }

        
    }
    // Start the Attack Animation
    void Attack()
    {   
        // Stops overlapping attacks while a coroutine is still waiting, since UpdatePath calls
        // this every 0.3 s.
        if(isAttacking == true)
        {
            return;
        }
            
        isAttacking = true;
        rb.velocity = Vector2.zero;
        animator.SetBool("IsRunning", false);
        animator.SetTrigger("Attack");

        if(seekingTarget)
            StartCoroutine(AttackPlayer());
        else
            StartCoroutine(AttackTimeMachine());
            

    }

    // Helps Anim Sync
    IEnumerator AttackPlayer()
    {
        // The delay lines the hit check up with the attack animation.
        yield return new WaitForSeconds(0.3F);
        
        Collider2D collider = Physics2D.OverlapCircle(attackPoint.position, 0.5f, playerLayer);

        if(collider != null)
        {
            // Call take hit
            collider.gameObject.GetComponentInParent<PlayerMovement>().takeHit(20);
        }

        // The sound plays whether or not the hit landed.
        FindObjectOfType<AudioManager>().Play("Boom4");

        // Cleared only after the delay, which keeps at most one attack running at a time.
        isAttacking = false;

    }

    // Hits the time machine at the attack point, in sync with the anim
    IEnumerator AttackTimeMachine()
    {
        yield return new WaitForSeconds(0.3F);
        
        Collider2D collider = Physics2D.OverlapCircle(attackPoint.position, 0.5f, timeMachineLayer);

        if(collider != null)
        {
            // Call take hit
            collider.gameObject.GetComponent<TimeMachineManager>().TakeHit(20);
        }

        isAttacking = false;

    }
    // Controls if the player is close to the Enemy
    bool targetInRange()
    {
        return Vector2.Distance(rb.position, target.position) < 1.0f;
    }

    bool timeMachineInRange()
    {
        // The machine uses a larger reach than the player (2 against 1 unit).
        return Vector2.Distance(rb.position, timeMachine.position) < 2.0f;
    }
    void PathComplete(Path p)
    {
        path = p;
        // A new path always starts again from its first waypoint.
        currentWaypoint = 0;
    }
    
    // Changes the rotation of the enemy 
    void MakeEnemyLookAtPlayer()
    {   
        Vector2 lookDir = new Vector2(target.position.x - rb.position.x, target.position.y - rb.position.y);
        // The +90 degrees rotates the sprite so its facing side points at the target.
        float angle = Mathf.Atan2(lookDir.y, lookDir.x) * Mathf.Rad2Deg + 90;
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }

    void MakeEnemyLookAtTimeMachine()
    {
        Vector2 lookDir = new Vector2(timeMachine.position.x - rb.position.x, timeMachine.position.y - rb.position.y);
        float angle = Mathf.Atan2(lookDir.y, lookDir.x) * Mathf.Rad2Deg + 90;
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }


    void Awake()
    {

    }
}
