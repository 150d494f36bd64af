/*
 * Gives a fired bullet a limited lifetime and, on its first collision, removes it and applies
 * damage or a hit to what it struck, chosen by that object's tag, spawning a blood effect for each
 * tagged target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public GameObject BloodParticleSystem;
    /// <summary>
    /// Seconds before a bullet that hit nothing removes itself; Start reads it once.
    /// </summary>
    float timeToDespawn = 3;
    
    
    private void Start()
    {
        StartCoroutine(DespawnBullet(timeToDespawn));
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        // Unity defers destruction to the end of the frame, so the tag checks and Explode below
        // still run at this bullet's position.
        Destroy(gameObject);
        if(other.gameObject.CompareTag("Enemy"))
        {
            other.gameObject.GetComponent<EnemyAI>().animator.SetTrigger("Hurt");
            other.gameObject.GetComponent<EnemyAI>().currentHealth -= 34; 
            Explode();
        }
        else if(other.gameObject.CompareTag("Enemy1"))
        {
            other.gameObject.GetComponent<RangeEnemyAI>().animator.SetTrigger("Hurt");
            other.gameObject.GetComponent<RangeEnemyAI>().currentHealth -= 34;
            Explode();
        }
        else if(other.gameObject.CompareTag("Enemy2"))
        {
            other.gameObject.GetComponent<TankEnemy>().animator.SetTrigger("Hurt");
            // Tank-tagged enemies lose only 5 health per bullet, against 34 for the other two
            // enemy tags.
            other.gameObject.GetComponent<TankEnemy>().currentHealth -= 5;
            Explode();
        }
        else if(other.gameObject.CompareTag("Player"))
        {
            other.gameObject.GetComponent<PlayerMovement>().takeHit(20);
            FindObjectOfType<AudioManager>().Play("Boom4");
            Explode();
        }
    }

    private void Explode()
    {
        GameObject particle = Instantiate(BloodParticleSystem, transform.position, Quaternion.identity);
        particle.GetComponent<ParticleSystem>().Play();
    }

    IEnumerator DespawnBullet(float timeToDespawn)
    {
        yield return new WaitForSeconds(timeToDespawn);
        Destroy(this.gameObject);
    }

}
