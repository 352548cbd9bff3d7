using UnityEngine;

/// <summary>
/// Flags whether the ball is inside this leg's shooting trigger.
/// </summary>
public class ShootZoneScript : MonoBehaviour
{
    private GameObject Target;
    public JambeFootballeur PlayerLeg;

    // Start is called before the first frame update
    void Start()
    {
        Target = GameObject.Find("Ballon");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Compares by name, so any object named like the ball counts.
        if (collision.gameObject.name == Target.name)
        {
            PlayerLeg.timeToShoot = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.name == Target.name)
        {
            PlayerLeg.timeToShoot = false;
        }
    }
}
