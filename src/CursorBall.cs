using UnityEngine;

/// <summary>
/// Keeps a marker on the ball's x position, shown only while the ball is above the marker.
/// </summary>
public class CursorBall : MonoBehaviour
{
    public GameObject ball;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // The marker is hidden whenever the ball is at or below its height, so it only appears for
        // balls off the top.
        GetComponent<SpriteRenderer>().enabled = ball.transform.position.y > transform.position.y;
        // Moves only along x by the exact gap, so the marker snaps to the ball every frame and
        // keeps its own y.
        transform.Translate(new Vector3(ball.transform.position.x - transform.position.x, 0, 0));
    }
}
