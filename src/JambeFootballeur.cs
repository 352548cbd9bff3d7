/*
 * Swings the object between 0 and 90 degrees of local rotation: 10 degrees per frame toward 90
 * while timeToShoot is set, and back toward 0 otherwise. It also pushes the object named "Ballon"
 * away on contact.
 */
using UnityEngine;

public class JambeFootballeur : MonoBehaviour
{
    private static int pasRotation = 10;
    private static float amplification = 30f;
    private int actualRotation;
    public bool timeToShoot;
    // Start is called before the first frame update
    void Start()
    {
        actualRotation = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (timeToShoot)
        {
            if (actualRotation < 90)
            {
                actualRotation += pasRotation;
            }
        }
        else
        {
            if (actualRotation > 0)
            {
                actualRotation -= pasRotation;
            }
        }
        transform.localRotation = Quaternion.Euler(0, 0, actualRotation);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.gameObject.name == "Ballon")
        {
            // The force grows with impact speed: a relative speed of 5 gives a push of 5 × 30 =
            // 150 along the line from this object to the ball.
            float speed = (float)System.Math.Sqrt(System.Math.Pow(collision.relativeVelocity.x, 2) + System.Math.Pow(collision.relativeVelocity.y, 2));
            Vector2 dir = (collision.transform.position - transform.position).normalized;
            collision.rigidbody.AddForce(dir * amplification * speed);
        }
    }
}
