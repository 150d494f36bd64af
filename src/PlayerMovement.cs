using UnityEngine;
using System.Collections;

public class PlayerMovement : MonoBehaviour
{
	private float speed = 7.5f;
	public int maxHealth = 100;
	private float shootingSpeed = 20f;

	/// <summary>
	/// Reserve ammo not counting the magazine; the same constant is reused as the melee damage of
	/// 75.
	/// </summary>
	const int TOTAL_AMMO = 75; // sans comptabiliser les munitions dans le chargeur
	const int MAX_AMMO = 15;

	private float horizontal;
	private float vertical;
	public int currentHealth;
	private Rigidbody2D playerBody;
	private Vector2 direction;
	private Vector2 pointerDirection;

	public int ammoTotal;
	public int ammo;

	public Transform firePoint;
    public GameObject bullet;

	public Camera cam;

	public Animator playerAnimator;
	public Animator gunAnimator;


	public HealthBar healthBar;

	public bool inMelee;
	private bool shooting;
	private bool reloading;


    
	// When we create our object we would like to initiate total ammo at 75
	void Start()
    {
        ammoTotal = TOTAL_AMMO;
		ammo = MAX_AMMO;

		playerBody = GetComponent<Rigidbody2D>();

		healthBar.SetMaxValue(maxHealth);
		currentHealth = maxHealth;

	}

	// Update is called once per frame
	protected void Update()
	{
		// Allow to cancel inputs when the game is paused
		if (Time.timeScale == 0)
		{
			 return;
		}
		if (FindObjectOfType<GameManager>().isOver)
        {
			return;
        }

		// Get inputs from keyboard
		GetInput();

		MakeCharacterLookAtPointer();


		// Shooting
		if (Input.GetButtonDown("Fire1") && !gunAnimator.GetBool("IsReloading") && ammo != 0 && !inMelee && !shooting)
		{
			shooting = true;
			gunAnimator.SetTrigger("StartedFiring");
			gunAnimator.SetBool("IsFiring", true);
			StartCoroutine(Shoot());

		}
		if (Input.GetButtonUp("Fire1"))
		{
			gunAnimator.SetBool("IsFiring", false);
		}


		// Reloading
		if (ammo == 0 && ammoTotal != 0 && !reloading || Input.GetKeyDown("r") && !gunAnimator.GetBool("IsReloading") && !inMelee)
		{
			reloading = true;
			StartCoroutine(Reload());
		}
		else if (Input.GetKeyDown(KeyCode.Mouse1) && !reloading && !inMelee)
		{
			StartCoroutine(Melee());
		}


		healthBar.SetValue(currentHealth);

	}

	// Funtion doing all the inputs stuffs
	void GetInput()
	{
		//When we apply FixedUpdate and the object is affected by gravity
		//we need to use GetAxis it is more precise

		//We store inputs from keyboard
		horizontal = Input.GetAxis("Horizontal");
		vertical = Input.GetAxis("Vertical");
	}

	// When we use rigidbody position to set new position of objects it might be deprecated so we use fixed update
	// FixedUpdate is called every fixed frame
	void FixedUpdate()
	{
		Move();
	}


	// Function that control all the moving for the player
	public void Move()
	{
		bool walking = horizontal != 0f || vertical != 0f;
		playerAnimator.SetBool("IsRunning", walking);

		//moving direction will be equal to inputs of user <= vertical/horizontal <= with normalized values

		direction = new Vector2(horizontal, vertical).normalized;
		// Normalized so diagonal movement is not faster than straight movement.
		playerBody.velocity = direction * speed;
	}


	/// <summary>
	/// Hits everything within 0.5 units of the fire point 0.1 s into the swing; inMelee blocks
	/// shooting and reloading for 0.3 s in total.
	/// </summary>
	IEnumerator Melee()
	{
		gunAnimator.SetTrigger("StartedMelee");
		inMelee = true;
		
		yield return new WaitForSeconds(0.1f);//when to start
		
		Collider2D[] enemies = Physics2D.OverlapCircleAll(firePoint.position, 0.5f);//0.5f radius zone

		foreach (Collider2D enemy in enemies)
		{
			if (enemy != null)
			{
				// One enemy is damaged once per collider, so an enemy with several colliders in
				// the circle is hit several times.
				if (enemy.gameObject.GetComponentInParent<RangeEnemyAI>() != null)
				{
					enemy.gameObject.GetComponentInParent<RangeEnemyAI>().currentHealth -= TOTAL_AMMO;
					enemy.gameObject.GetComponentInParent<RangeEnemyAI>().animator.SetTrigger("Hurt");
					FindObjectOfType<AudioManager>().Play("Hit");
				}

				else if (enemy.gameObject.GetComponentInParent<EnemyAI>() != null)
				{
					enemy.gameObject.GetComponentInParent<EnemyAI>().currentHealth -= TOTAL_AMMO;
					enemy.gameObject.GetComponentInParent<EnemyAI>().animator.SetTrigger("Hurt");
					FindObjectOfType<AudioManager>().Play("Hit");
				}

				else if (enemy.gameObject.GetComponentInParent<TankEnemy>() != null)
				{
					enemy.gameObject.GetComponentInParent<TankEnemy>().currentHealth -= 25;
					enemy.gameObject.GetComponentInParent<TankEnemy>().animator.SetTrigger("Hurt");
					FindObjectOfType<AudioManager>().Play("Hit");
				}
			}

		}

		yield return new WaitForSeconds(0.2f);// end of animation
		inMelee = false;

	}

	/// <summary>
	/// Fires one bullet, then chains itself every 0.15 s while Mouse0 stays held and ammo remains.
	/// </summary>
	IEnumerator Shoot()
    {
		GameObject bulletgo = Instantiate(bullet, firePoint.position, transform.rotation);
		bulletgo.GetComponent<Rigidbody2D>().velocity = transform.up * shootingSpeed;
		ammo -= 1;
		FindObjectOfType<AudioManager>().Play("Gunshot");
		yield return new WaitForSeconds(0.15f); //delay between shoots

		if (Input.GetKey(KeyCode.Mouse0) && !gunAnimator.GetBool("IsReloading") && ammo != 0 && !inMelee)
		{
			StartCoroutine(Shoot());
		}
		else
		{
			shooting = false;
			gunAnimator.SetBool("IsFiring", false);
		}
    }

	/// <summary>
	/// Takes the missing rounds from reserve, as many as it holds, e.g. ammo 5, total 40: total
	/// becomes 30 and ammo 15; ammo 5, total 4: total becomes 0 and ammo 9.
	/// </summary>
	IEnumerator Reload()
    {
		if (ammo != MAX_AMMO && ammoTotal != 0 && reloading == true)
		{
			yield return new WaitForSeconds(0.2f);
			gunAnimator.SetBool("IsFiring", false);
			gunAnimator.SetBool("IsReloading", true);
			FindObjectOfType<AudioManager>().Play("Reload");

			yield return new WaitForSeconds(0.5f);

			int taken = Mathf.Min(MAX_AMMO - ammo, ammoTotal);
			ammoTotal = ammoTotal - taken;

			ammo = ammo + taken;

			gunAnimator.SetBool("IsReloading", false);
			reloading = false;
		}
		else
		{
			reloading = false;
		}
	
    }

	// As the character is rotated by 180° we need to apply this to make it face the pointer
	private void MakeCharacterLookAtPointer()
	{
		if (Input.GetAxis("Mouse X") !=0 || Input.GetAxis("Mouse Y") != 0)
		{
			// Variables
			Vector3 mouse = Input.mousePosition;
			// Negative z passed to ScreenToWorldPoint; the result is only used in x and y.
			mouse.z = -10;

			Vector3 worldPos = Camera.main.ScreenToWorldPoint(mouse);
			worldPos -= transform.position; //calculate difference between world position and character position
			// The +90 offsets the sprite's facing so its up axis points at the cursor.
			float angDeg = Mathf.Atan2(worldPos.y, worldPos.x) * Mathf.Rad2Deg + 90;
			transform.rotation = Quaternion.AngleAxis(angDeg, Vector3.forward);
		}
	}


	public void takeHit(int hit)
    {
		// No lower clamp; health can go negative before Die is called.
		currentHealth -= hit;

		playerAnimator.SetTrigger("Hurt");
		gunAnimator.SetTrigger("Hurt");


		if (currentHealth <= 0)
		{
			Die();
		}
		
	}

	private void Die()
	{	
		FindObjectOfType<GameManager>().EndGame(false);
	}


}
