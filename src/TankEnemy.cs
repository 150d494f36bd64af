using Pathfinding;
using UnityEngine;

public class TankEnemy : MonoBehaviour
{
    // Enemy Attributes
    // Tank is slow but tank
    private float speed = 100f;
    private float nextWaypointDistance = 1f;

    // BOXES DROPPED
    private float ammoDropChance = 1f;
    private float medkitDropChance = 0.2f;

    // Transforms and Paths
    private Transform target;
    private Path path;
    private int currentWaypoint;

    // Components
    private Seeker seeker;
    private Rigidbody2D rb;

    // Animations
    private bool isAttacking;

    // Health
    private int maxHealth = 100;
    public int currentHealth;
    public HealthBar healthBar;
    public Animator animator;

    // Attacking 
    public Transform attackPoint;
    public LayerMask machineLayer;

    // Loot to drop
    public GameObject ammoBox;
    public GameObject medkitBox;


    // Start is called before the first frame update
    void Start()
    {
        // Find Target and components
        target = GameObject.Find("TimeMachine").transform;
        seeker = GetComponent<Seeker>();
        rb = GetComponent<Rigidbody2D>();

        healthBar.SetMaxValue(maxHealth);
        currentHealth = maxHealth;
     

        InvokeRepeating("UpdatePath", 0f, 0.3f);
    }

   // Update is called once per frame
    void Update()
    {
        healthBar.SetValue(currentHealth);
        if (currentHealth <= 0)
        {
            Die();
        }
        else
        {
            MakeEnemyLookAtMachine();
        }
    }
    // Called when enemy dies, control the drop 
    void Die()
    {
        float rand1 = UnityEngine.Random.Range(0f,1f);
        float rand2 = UnityEngine.Random.Range(0f,1f);
        
        // TWO drops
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


    // Called at the end of a frame:
    // Updates the healthBar location 
    void LateUpdate()
    {
        healthBar.transform.rotation = Quaternion.identity;
        healthBar.transform.position = new Vector2(gameObject.transform.position.x, gameObject.transform.position.y + 1);
    }

    // Fixed Update (Called one x time per second)
    // Updates the movement of the enemy  
    private void FixedUpdate()
    {
        // The tank uses an "IsWalking" flag where the other enemies use "IsRunning".
        if(animator.GetBool("IsWalking") == false)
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
        Vector2 forceDirection = (((Vector2)path.vectorPath[currentWaypoint] - rb.position).normalized
                * speed * Time.deltaTime);
        rb.velocity = forceDirection;

        float distance = Vector2.Distance(rb.position, path.vectorPath[currentWaypoint]);

        if(distance < nextWaypointDistance)
        {
            currentWaypoint++;
        }
    }
    
    // Perform a path to the enemy target
    private void UpdatePath()
    {   
        
        // If seeker not finished yet
        if(!seeker.IsDone()) { return; }

        // Attacks within 2 units of the machine, otherwise keeps pathing toward it.
        if(!inMeleeRange())
        {
            animator.SetBool("IsWalking", true);
            seeker.StartPath(rb.position, target.position, PathComplete);
        }
        else
        {
            Attack();
        }
    }
    
    // Animation logic
    public void Attack()
    {    
       
        if(isAttacking == true)
        {
            return;
        }
        isAttacking = true;
        rb.velocity = Vector2.zero;
        animator.SetBool("IsWalking", false);
        // No coroutine starts here; the hit comes from AttackMachine, called inside the animation.
        animator.SetBool("IsAttacking", true);
           

    }
    
    // Method called inside the animation.
    public void AttackMachine()
    {
        // The 10.5 radius is much wider than the other enemies' 0.5.
        Collider2D collider = Physics2D.OverlapCircle(attackPoint.position, 10.5f, machineLayer);

        if(collider != null)
        {
            // Call take hit
            collider.gameObject.GetComponent<TimeMachineManager>().TakeHit(20);
        }


        // isAttacking stays true until the animation calls this method, so if it never fires the
        // tank never attacks again.
        isAttacking = false;
    }
 
    bool inMeleeRange()
    {
        return Vector2.Distance(transform.position, target.position) < 2.0f;
    }
    // Update the path
    void PathComplete(Path p)
    {
        path = p;
        currentWaypoint = 0;
    }

    void MakeEnemyLookAtMachine()
    {   
        Vector2 lookDir = new Vector2(target.position.x - rb.position.x, target.position.y - rb.position.y);
        float angle = Mathf.Atan2(lookDir.y, lookDir.x) * Mathf.Rad2Deg + 90;
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }
}
