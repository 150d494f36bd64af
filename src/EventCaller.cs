/*
 * Forwards Activate and Deactivate calls to the TurrelShooter component on the assigned turret
 * object; Attack has an empty body.
 */
using UnityEngine;

public class EventCaller : MonoBehaviour
{
    // Call methods in the children

    public GameObject enemyTank;
    public GameObject turret;
    public void Attack()
    {
    }
    public void ActivateTurret()
    {
        turret.GetComponent<TurrelShooter>().Activate();
    }

    public void DeactivateTurret()
    {
        turret.GetComponent<TurrelShooter>().Deactivate();
    }
   
}
