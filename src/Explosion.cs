/*
 * Handles the ball's sounds and the blast that follows a goal. Start caches the body, the audio
 * source and the starting position. Explode plays a randomised sound, shows the animation at the
 * ball and pushes the objects named "Footballeur" and "Footballeur2" away with a force that fades
 * linearly with distance. It then parks the ball far above the field. positionToInit undoes that
 * park and hides the animation, so it has to run after Explode before play resumes. Collisions
 * play a contact sound whose volume follows the ball's speed.
 */
using System.Collections.Generic;
using UnityEngine;

public class Explosion : MonoBehaviour
{
    public float Power;
    public float Radius;
    private List<GameObject> AffectedObjects;
    public GameObject ExplosionAnimation;
    public AudioClip contactSound;
    public AudioClip explosionSound;

    protected Vector2 initPosition;
    protected Rigidbody2D rigidbody2d;
    private AudioSource source;

    // Use this for initialization
    protected void Start()
    {
        rigidbody2d = GetComponent<Rigidbody2D>();
        AffectedObjects = new List<GameObject>();
        // Captured once here; positionToInit returns the ball to this point after each explosion.
        initPosition = rigidbody2d.position;
        source = GetComponent<AudioSource>();
    }    

    // FixedUpdate is called at a fixed interval and is independent of frame rate. Put physics code here.
    void FixedUpdate()
    {
        
    }
    public void Explode()
    {
        System.Random r = new System.Random();
        // Pitch lands in 0.75 to 1.25 and volume in 0.3 to 0.5 times Menu.soundOn, so repeated
        // blasts sound different.
        source.pitch = (float)r.NextDouble() * 0.5f + 0.75f;
        source.PlayOneShot(explosionSound, Menu.soundOn * ((float)r.NextDouble() * 0.2f + 0.3f));
        AffectedObjects.Clear();
        AffectedObjects.Add(GameObject.Find("Footballeur"));
        AffectedObjects.Add(GameObject.Find("Footballeur2"));
        ExplosionAnimation.transform.position = transform.position;
        ExplosionAnimation.SetActive(true);
        for (int i = 0; i < AffectedObjects.Count; i++)
        {
            AddExplosionForce(AffectedObjects[i].GetComponent<Rigidbody2D>(), Power * 100.0f, this.transform.position, Radius);
        }
        // Moves the ball far out of play instead of destroying it, so positionToInit can bring it
        // back.
        rigidbody2d.position = new Vector2(0, 1000);
    }

    public void AddExplosionForce(Rigidbody2D body, float expForce, Vector3 expPosition, float expRadius)
    {
        var dir = (body.transform.position - expPosition);
        // Linear falloff: with Radius 10, a body 4 units away gets calc 0.6. At or beyond the
        // radius, calc is clamped to 0 and the velocity is unchanged.
        float calc = 1 - (dir.magnitude / expRadius);
        if (calc <= 0)
        {
            calc = 0;
        }

        body.velocity += new Vector2(dir.normalized.x, dir.normalized.y) * expForce * calc;
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        new WaitForSeconds(0.1f);
        // Volume is the ball's speed divided by 20, capped at 1: speed 10 gives 0.5, and speed 30
        // gives 1.
        double calc = System.Math.Sqrt(System.Math.Pow(GetComponent<Rigidbody2D>().velocity.x, 2) + System.Math.Pow(GetComponent<Rigidbody2D>().velocity.y, 2)) / 20;
        if(calc > 1)
        {
            calc = 1;
        }
        source.pitch = (float)new System.Random().NextDouble() * 0.3f + 0.85f;
        source.PlayOneShot(contactSound, Menu.soundOn * (float) calc);
        
    }
    public void positionToInit()
    {
        ExplosionAnimation.SetActive(false);
        rigidbody2d.position = initPosition;
        rigidbody2d.rotation = 0;
        rigidbody2d.velocity = Vector2.zero;
        rigidbody2d.angularVelocity = 0;
        GetComponent<SpriteRenderer>().enabled = true;
    }
}
