/*
 * Handles a pickup touched by the player: its tag decides whether it adds reserve ammo, heals, or
 * restores time machine health, and then the item is destroyed.
 */
using UnityEngine;


public class Pickable : MonoBehaviour
{

    private GameManager gameManager;
    private TimeMachineManager timeMachine;

    
    void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
        timeMachine = FindObjectOfType<TimeMachineManager>();
    }

    private void OnTriggerEnter2D(Collider2D player)
    {
        // Only a collider named PlayerSprite counts; PlayerMovement is then looked up on its
        // parents.
        if (player.gameObject.name != "PlayerSprite")
        {
            return;
        }

        if (this.gameObject.CompareTag("AmmoBox"))
        {
            player.gameObject.GetComponentInParent<PlayerMovement>().ammoTotal += 30;
            FindObjectOfType<AudioManager>().Play("Pickup");
        }
        if (this.gameObject.CompareTag("MedkitBox"))
        {
            PlayerMovement p = player.GetComponentInParent<PlayerMovement>();
            // Healing is capped at maxHealth, e.g. 90 of 100 becomes 100, while 60 becomes 85.
            if (p.currentHealth + 25 > p.maxHealth)
            {
                p.currentHealth = p.maxHealth;
            }
            else
            {
                p.currentHealth += 25;
            }
            FindObjectOfType<AudioManager>().Play("Pickup");
        }
        if (this.gameObject.CompareTag("TimeItem"))
        {
            // TakeHit subtracts its argument, so -15 raises the machine's health by 15.
            timeMachine.TakeHit(-15);
            FindObjectOfType<AudioManager>().Play("Pickup");
        }

        Destroy(this.gameObject);
    }
}
