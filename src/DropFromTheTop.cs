/*
 * Moves a sprite forward along z, slowly raising its alpha, and rescales it from its z each frame.
 * It destroys the sprite once z passes 0.
 */
using UnityEngine;

public class DropFromTheTop : MonoBehaviour
{
    private float speed = 20f;

    private float acc = 1f;

    SpriteRenderer render;

    // Start is called before the first frame update
    void Start()
    {
        render = GetComponent<SpriteRenderer>();
        // Scale (20 + z²)/300: at z -20 it is 420/300 = 1.4, and at z 0 it is 20/300 ≈ 0.067, so
        // the sprite shrinks as it nears 0.
        transform.localScale = new Vector3((20+ Mathf.Pow(transform.position.z, 2)) / 300, (20 + Mathf.Pow(transform.position.z, 2)) / 300, 1);
    }

    // Update is called once per frame
    void Update()
    {
        // Alpha rises by 0.01 per second and is capped at 1.
        var alpha = render.color.a + 0.01f * Time.deltaTime;
        if (alpha > 1) alpha = 1;
        render.color = new Color(render.color.r, render.color.g, render.color.b, alpha);

        transform.localScale = new Vector3((20 + Mathf.Pow(transform.position.z, 2)) / 300, (20 + Mathf.Pow(transform.position.z, 2)) / 300, 1);

        // Speed starts at 20 and grows by 1 per second.
        speed += acc * Time.deltaTime;

        transform.Translate(new Vector3(0, 0, speed * Time.deltaTime));

        // Destroyed on the first frame z is above 0.
        if (transform.position.z > 0)
        {
            Object.Destroy(gameObject);
        }
    }
}
