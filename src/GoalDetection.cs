/*
 * Detects a goal when the object named "Ballon" enters this trigger and runs the goal sequence. It
 * shows the ball speed blinking, explodes the ball, updates the score and slows time to 0.2. After
 * delays it restores time and either resets the field or, at 5 goals, ends the match. Scores are
 * static, so every goal instance shares them, and reinitGoals clears them. A player staying inside
 * the trigger is told its own net has been reached.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoalDetection : MonoBehaviour
{
    /// <summary>
    /// Shared by both goals; the goal with numBut 1 credits the second counter.
    /// </summary>
    private static int nbBut1 = 0;
    private static int nbBut2 = 0;
    private GameObject endGameCanvas;
    private GameObject gamePlayCanvas;
    public GameObject speedDisplay;
    public int numBut = 1;
    public float startFixedDeltaTime { get; private set; }

    // Start is called before the first frame update
    void Start()
    {
        endGameCanvas = GameObject.Find("UI").transform.Find("Canvas_End_Game").gameObject;
        gamePlayCanvas = GameObject.Find("UI").transform.Find("Canvas_Game").gameObject;
    }

    public void OnTriggerEnter2D(Collider2D collision)
    {
        
        if (collision.gameObject.name == "Ballon")
        {
            OnGoal();
        }
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        GameObject c = collision.gameObject;
        if (c.name.Contains("Footballeur"))
        {
            Footballeur f = c.GetComponent<Footballeur>();
            // The goal object's name is compared with playerSide, "Left" or "Right", so an AI
            // inside its own side's goal goes back to chasing the ball.
            if (gameObject.name == f.playerSide)
            {
                f.IAMustGoToGoal = false;
            }
        }
    }

    void OnGoal()
    {
        GameObject ball = GameObject.Find("Ballon");
        float speed = Mathf.Sqrt(Mathf.Pow(ball.GetComponent<Rigidbody2D>().velocity.x, 2) + Mathf.Pow(ball.GetComponent<Rigidbody2D>().velocity.y, 2));
        speedDisplay.SetActive(true);
        // Example: speed 20 gives 20 × 0.588 × 3.6 = 42.3, shown as "42 km/h".
        speedDisplay.transform.Find("Content").GetComponent<TextMesh>().text = (int)(speed * 0.588f * 3600 / 1000) + " km/h";
        // Starts the blink on the next frame; it keeps toggling every 0.04 s while the time scale
        // is not 1.
        Invoke("clignoterVitesse", 0);
        ball.GetComponent<Explosion>().Explode();
        if (numBut == 1)
        {
            nbBut2++;
        }
        else
        {
            nbBut1++;
        }
        GameObject score = GameObject.Find("Text_Buts");
        if (score != null)
        {
            score.GetComponent<Text>().text = nbBut1 + " - " + nbBut2;
        }
        Time.timeScale = 0.2f;
        startFixedDeltaTime = Time.fixedDeltaTime;
        // Scaling the physics step with the time scale gives 0.02 × 0.2 = 0.004, which keeps 50
        // steps per real second.
        Time.fixedDeltaTime = 0.02f * Time.timeScale;

        // Invoke delays use scaled time, so this 0.2 lasts one real second at scale 0.2, and the
        // 0.8 delays below include that slowed stretch.
        Invoke("resetTimeScale", 0.2f);
        if (nbBut1 >= 5)
        {
            Invoke("endGameP1", 0.8f);
        }
        else if (nbBut2 >= 5)
        {
            Invoke("endGameP2", 0.8f);
        }
        else
        {
            Invoke("positionToInit", 0.8f);
        }
    }

    void positionToInit()
    {
        GameObject.Find("Ballon").GetComponent<Explosion>().positionToInit();
        GameObject.Find("Footballeur").GetComponent<Footballeur>().reinitFootballeur();
        GameObject.Find("Footballeur2").GetComponent<Footballeur>().reinitFootballeur();
    }

    void endGameP1()
    {
        // The match ends only while the game canvas is showing; otherwise the field is just reset.
        if (gamePlayCanvas.activeSelf)
        {
            gamePlayCanvas.SetActive(false);
            endGameCanvas.SetActive(true);
            GameObject.Find("Scripts").GetComponent<AudioSource>().Pause();
        }
        else
        {
            positionToInit();
            return;
        }
        endGameCanvas.GetComponentInChildren<Text>().text = "Player 1 wins!\n" + nbBut1 + " - " + nbBut2;
        // A zero time scale stops the physics and makes Footballeur.Update return early until
        // something restores the scale.
        Time.timeScale = 0;
        reinitGoals();
    }

    void endGameP2()
    {
        if (gamePlayCanvas.activeSelf)
        {
            gamePlayCanvas.SetActive(false);
            endGameCanvas.SetActive(true);
            GameObject.Find("Scripts").GetComponent<AudioSource>().Pause();
        }
        else
        {
            positionToInit();
            return;
        }
        endGameCanvas.GetComponentInChildren<Text>().text = "Player 2 wins!\n" + nbBut1 + " - " + nbBut2;
        Time.timeScale = 0;
        reinitGoals();
    }

    void resetTimeScale()
    {
        Time.fixedDeltaTime = startFixedDeltaTime;
        Time.timeScale = 1;
    }

    public static void reinitGoals()
    {
        nbBut1 = 0;
        nbBut2 = 0;
    }

    public void clignoterVitesse()
    {
        speedDisplay.SetActive(!speedDisplay.activeSelf);
        // Stops once resetTimeScale has put the scale back to 1, leaving the display hidden.
        if (Time.timeScale != 1)
        {
            Invoke("clignoterVitesse", 0.04f);
        }
        else
        {
            speedDisplay.SetActive(false);
        }
    }
}
