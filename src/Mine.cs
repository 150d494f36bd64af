/*
 * Blast mine: any trigger entry damages everything tagged Enemy, Enemy1 or Player within range,
 * then removes the mine. The light radius is set to range so the glow shows the blast area.
 */
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

public class Mine : MonoBehaviour
{
    [SerializeField]
    private float range;

    [SerializeField]
    private int damage;

    [SerializeField]
    private Light2D light;

    // Start is called before the first frame update
    void Start()
    {
        light.pointLightOuterRadius = range;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Any collider entering the trigger sets it off, whatever its tag.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Every collider in the circle is checked, including the one that entered.
        var results = Physics2D.OverlapCircleAll(transform.position, range);
        foreach (var collider in results)
        {

            if(collider.gameObject.CompareTag("Enemy"))
            {
                // Fires the Hurt trigger and lowers currentHealth directly; Enemy uses EnemyAI and
                // Enemy1 uses RangeEnemyAI.
                collider.gameObject.GetComponent<EnemyAI>().animator.SetTrigger("Hurt");
                collider.gameObject.GetComponent<EnemyAI>().currentHealth -= damage;
            }
            else if (collider.gameObject.CompareTag("Enemy1"))
            {
                collider.gameObject.GetComponent<RangeEnemyAI>().animator.SetTrigger("Hurt");
                collider.gameObject.GetComponent<RangeEnemyAI>().currentHealth -= damage;
            }
            else if (collider.gameObject.CompareTag("Player"))
            {
                
                // Looks for PlayerMovement on the parents, so a tagged child collider still
                // reaches the player.
                collider.gameObject.GetComponentInParent<PlayerMovement>().takeHit(damage);
            }
        }

        // The mine is removed after a single trigger.
        Destroy(gameObject);
    }
}
