/*
 * Refreshes an on-screen text label every frame with the player's loaded and reserve ammunition.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;



public class HUD : MonoBehaviour
{

    [SerializeField]
    private GameObject bulletHUD;

    [SerializeField]
    private PlayerMovement player;

    [SerializeField]
    private TextMeshProUGUI text;

    List<GameObject> bulletList = new List<GameObject>();
    private int bulletsOnScreen;
    const int maxNbBullets = 12;


    // Update is called once per frame
    void Update()
    {
        // Shows loaded over reserve, e.g. ammo 12 and ammoTotal 60 give "Ammo: 12/60".
        text.text = "Ammo: " + player.ammo + "/" + player.ammoTotal;



    }

}
