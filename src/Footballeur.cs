/*
 * Moves one player body from stick input or from a simple AI that aims at the ball, or at its own
 * side's net after touching the ball. Each Update dispatches on Menu.gameplay. Free mode turns the
 * body toward the aim and adds velocity every frame; jump mode lets the body be aimed and then
 * launched by debutSaut. Players are built by instanciateFootballeur followed by
 * createFootballeur, which sets the name, side, start position and target net. The reinit and
 * replace methods destroy this object and rebuild it the same way. Ball contact sets
 * IAMustGoToGoal, and GoalDetection clears it.
 */
using UnityEngine;

public class Footballeur : MonoBehaviour
{
    public GameObject bras1;
    public GameObject bras2;
    public GameObject jambe1;
    public GameObject jambe2;
    public AudioClip voiceSound;
    private Rigidbody2D rigidbody2d;
    /// <summary>
    /// Launch speed used by debutSaut; the jump velocity has this magnitude in the aimed direction.
    /// </summary>
    static float vitesseSautInitiale = 11.5f;
    /// <summary>
    /// Angle of straight up in radians; anglePerso minus this gives a body rotation where 0 faces
    /// up.
    /// </summary>
    static float DEMI_PI = (float)(System.Math.PI / 2);
    static float COEFF_CONVERSION_DEGRE = 180 / (float)System.Math.PI;
    /// <summary>
    /// Set once the stick has aimed past 0.4 in jump mode and cleared by debutSaut, so one aim
    /// gives one jump.
    /// </summary>
    private bool canJump;
    /// <summary>
    /// Aim direction in radians, counter-clockwise from +x, in 0 to 2π; it holds NaN after a
    /// zero-length direction.
    /// </summary>
    private float anglePerso;
    private bool isIA;
    public bool advIsIA;
    /// <summary>
    /// Suffix appended to the input axis names and to the object name; "2" also selects the right
    /// side and Menu.perso2.
    /// </summary>
    public string numJoystick = "";
    public bool IAMustGoToGoal;
    public string playerSide;
    public GameObject groundgravityfall;

    private GameObject ballon;

    public GameObject netOfPlayer;
    /// <summary>
    /// Start positions chosen in createFootballeur by numJoystick.
    /// </summary>
    public static Vector2 INIT_POSITION_J1 = new Vector2(-135.5f, 46);
    public static Vector2 INIT_POSITION_J2 = new Vector2(-127.5f, 46);
    private float timeOfLastJump;
    private AudioSource source;

    void Awake()
    {
        rigidbody2d = GetComponent<Rigidbody2D>();
        canJump = false;
        anglePerso = DEMI_PI;
        IAMustGoToGoal = false;
        ballon = GameObject.Find("Ballon");
        // Set below zero so the first AI jump is not held back by the 0.7 second gap in
        // UpdateJumpModeIA.
        timeOfLastJump = -2;
        source = GetComponent<AudioSource>();
        // Each instance gets its own pitch between 0.9 and 1.1 for the voice sound.
        source.pitch = (float)new System.Random().NextDouble() * 0.2f + 0.9f;
    }

    // Update is called once per frame
    void Update()
    {
        // GoalDetection sets a zero time scale when a match ends; no steering or jumping happens
        // then.
        if (Time.timeScale == 0)
        {
            return;
        }
        switch (Menu.gameplay)
        {
            case Menu.GAMEPLAY_JUMP:
                if (isIA)
                {
                    UpdateJumpModeIA();
                }
                else
                {
                    UpdateJumpMode();
                }
                break;
            case Menu.GAMEPLAY_FREE:
                UpdateFreeMode();
                break;
        }
    }
    private void UpdateFreeMode()
    {
        float dir_y = 0;
        float dir_x = 0;
        if (!isIA)
        {
            // When the opponent is AI, the human reads the axes with suffix "3" instead of its own
            // number.
            string adv = advIsIA ? "3" : numJoystick;
            dir_y = CnControls.CnInputManager.GetAxis("Vertical" + adv);
            dir_x = CnControls.CnInputManager.GetAxis("Horizontal" + adv);
        }
        else
        {
            if (IAMustGoToGoal)
            {
                dir_y = netOfPlayer.transform.position.y - transform.position.y;
                dir_x = netOfPlayer.transform.position.x - transform.position.x;
            }
            else
            {
                dir_y = ballon.transform.position.y - transform.position.y;
                dir_x = ballon.transform.position.x - transform.position.x;
            }
        }
        // Length of the aim vector. When it is zero, invDistance becomes infinity and the acos
        // below yields NaN, which the IsNaN check turns into no rotation this frame.
        float distance = (float)System.Math.Sqrt(System.Math.Pow(System.Math.Abs(dir_x), 2) + System.Math.Pow(System.Math.Abs(dir_y), 2));
        float invDistance = 1 / distance;
        // Acos alone covers only 0 to π, so for downward directions the flipped x is used and π is
        // added; for example, (0,-1) gives π/2 + π = 3π/2.
        anglePerso = (dir_y >= 0) ? (float)System.Math.Acos(dir_x * invDistance) : (float)(System.Math.Acos(-dir_x * invDistance) + System.Math.PI);
        // Rotation starts frozen each frame and is unfrozen only by the medium-angle branch below.
        GetComponent<Rigidbody2D>().freezeRotation = true;
        if (!System.Double.IsNaN(anglePerso))
        {
            // Converts the angle to body degrees, where 0 means facing up, then takes the
            // difference from the current rotation. The loops that follow wrap it into -180..180
            // so the body turns the short way.
            float orientationToReach = (anglePerso - DEMI_PI) * COEFF_CONVERSION_DEGRE - (rigidbody2d.rotation % 360);
            while (orientationToReach > 180)
            {
                orientationToReach -= 360;
            }
            while (orientationToReach < -180)
            {
                orientationToReach += 360;
            }
            // Beyond 100 degrees, the transform is turned directly by the gap divided by
            // facteurDivisionGrandAngle. Between 8 and 100, physics turns it through an angular
            // velocity proportional to the gap. Within 8 degrees, it stays frozen.
            if (System.Math.Abs(orientationToReach) > 100)
            {
                rigidbody2d.transform.Rotate(0, 0, orientationToReach / Menu.rotationSpeed.facteurDivisionGrandAngle);
            }
            else if (System.Math.Abs(orientationToReach) > 8)
            {                
                rigidbody2d.freezeRotation = false;
                rigidbody2d.angularVelocity = orientationToReach * Menu.rotationSpeed.speed;
            }
        }
        // The AI's push is normalised to 0.18 per frame along its aim. A human's push scales with
        // stick deflection, so a half-pushed stick adds half as much.
        if (isIA)
        {
            rigidbody2d.velocity += new Vector2(dir_x *invDistance* 0.18f, dir_y*invDistance * 0.18f);
        }
        else
        {
            rigidbody2d.velocity += new Vector2(dir_x * 0.18f, dir_y * 0.18f);
        }
        

    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        GameObject c = collision.collider.gameObject;
        // Touching the ball switches the AI target to its own side's net until GoalDetection
        // clears the flag.
        if (c.name == "Ballon")
        {
            IAMustGoToGoal = true;
        }
        new WaitForSeconds(0.1f);
        // Colliders without a body skip the speed check below, though the flag above is already
        // set.
        if (collision.gameObject.GetComponent<Rigidbody2D>() == null)
        {
            return;
        }
        // The voice plays only when the ball moves faster than 20 units per second, with a volume
        // between 0.6 and 1.0 times Menu.soundOn.
        if (System.Math.Sqrt(System.Math.Pow(collision.gameObject.GetComponent<Rigidbody2D>().velocity.x, 2) + System.Math.Pow(collision.gameObject.GetComponent<Rigidbody2D>().velocity.y, 2)) / 20 > 1 && c.name == "Ballon")
        {
            float volumeDiff = 0.2f;
            source.PlayOneShot(voiceSound, Menu.soundOn * (0.8f + ((float)new System.Random().NextDouble()*2*volumeDiff-volumeDiff)));
        }
    }
    private void UpdateJumpMode()
    {
        // Below a height of 44.5 and nearly still, groundgravityfall is turned back on; debutSaut
        // turns it off at each jump.
        if (transform.position.y < (44.5) && System.Math.Abs(rigidbody2d.velocity.y) < 2 && System.Math.Abs(rigidbody2d.velocity.x) < 6)
        {
            groundgravityfall.SetActive(true);
        }

        string adv = advIsIA ? "3" : numJoystick;
        float dir_y = CnControls.CnInputManager.GetAxis("Vertical" + adv);
        float dir_x = CnControls.CnInputManager.GetAxis("Horizontal" + adv);
        float distance = (float)System.Math.Sqrt(System.Math.Pow(System.Math.Abs(dir_x), 2) + System.Math.Pow(System.Math.Abs(dir_y), 2));
        // A jump fires when the stick returns exactly to zero after aiming, launching along the
        // last stored anglePerso.
        if (canJump && distance == 0)
        {
            rigidbody2d.freezeRotation = true;
            debutSaut();
        }
        else
        {
            // Deflection above 0.4 aims and arms the jump. A smaller non-zero deflection only
            // unfreezes rotation and keeps the previous aim.
            if (distance > 0.4)
            {
                
                canJump = true;
                float invDistance = 1 / distance;
                anglePerso = (dir_y >= 0) ? (float)System.Math.Acos(dir_x * invDistance) : (float)(System.Math.Acos(-dir_x * invDistance) + System.Math.PI);
                GetComponent<Rigidbody2D>().freezeRotation = true;
                if (!System.Double.IsNaN(anglePerso))
                {
                    float orientationToReach = (anglePerso - DEMI_PI) * COEFF_CONVERSION_DEGRE - (rigidbody2d.rotation % 360);
                    while (orientationToReach > 180)
                    {
                        orientationToReach -= 360;
                    }
                    while (orientationToReach < -180)
                    {
                        orientationToReach += 360;
                    }
                    if (System.Math.Abs(orientationToReach) > 100)
                    {
                        rigidbody2d.transform.Rotate(0, 0, orientationToReach / Menu.rotationSpeed.facteurDivisionGrandAngle);
                    }
                    else if (System.Math.Abs(orientationToReach) > 8 || !groundgravityfall.activeSelf)
                    {
                        rigidbody2d.freezeRotation = false;
                        rigidbody2d.angularVelocity = orientationToReach * Menu.rotationSpeed.speed;
                    }
                }
            }
            else
            {
                rigidbody2d.freezeRotation = false;
            }
        }
    }
    private void UpdateJumpModeIA()
    {
        if (transform.position.y < (44.5) && System.Math.Abs(rigidbody2d.velocity.y) < 2 && System.Math.Abs(rigidbody2d.velocity.x) < 6)
        {
            groundgravityfall.SetActive(true);
        }
        float dir_y;
        float dir_x;
        
        if (IAMustGoToGoal)
        {
            dir_y = netOfPlayer.transform.position.y - transform.position.y;
            dir_x = netOfPlayer.transform.position.x - transform.position.x;
        }
        else
        {
            dir_y = ballon.transform.position.y - transform.position.y;
            dir_x = ballon.transform.position.x - transform.position.x;
        }
        float distance = (float)System.Math.Sqrt(System.Math.Pow(System.Math.Abs(dir_x), 2) + System.Math.Pow(System.Math.Abs(dir_y), 2));
        // The AI is always armed; it jumps in the branch below instead of on stick release.
        canJump = true;
        float invDistance = 1 / distance;
        anglePerso = (dir_y >= 0) ? (float)System.Math.Acos(dir_x * invDistance) : (float)(System.Math.Acos(-dir_x * invDistance) + System.Math.PI);
        GetComponent<Rigidbody2D>().freezeRotation = true;
        if (!System.Double.IsNaN(anglePerso))
        {
            float orientationToReach = (anglePerso - DEMI_PI) * COEFF_CONVERSION_DEGRE - (rigidbody2d.rotation % 360);
            while (orientationToReach > 180)
            {
                orientationToReach -= 360;
            }
            while (orientationToReach < -180)
            {
                orientationToReach += 360;
            }
            if (System.Math.Abs(orientationToReach) > 100)
            {
                rigidbody2d.transform.Rotate(0, 0, orientationToReach / Menu.rotationSpeed.facteurDivisionGrandAngle);
            }
            else if (System.Math.Abs(orientationToReach) > 7)
            {
                rigidbody2d.freezeRotation = false;
                rigidbody2d.angularVelocity = orientationToReach * Menu.rotationSpeed.speed;
            }
            else if (Time.time - timeOfLastJump > 0.7)
            {
                timeOfLastJump = Time.time;
                rigidbody2d.freezeRotation = true;
                debutSaut();
            }
        }
    }

    private void debutSaut()
    {
        canJump = false;
        // Since -sin(a - π/2) = cos a and cos(a - π/2) = sin a, the launch is 11.5 along the aim;
        // aiming straight up gives (0, 11.5).
        float motionSpeedX = -(float)System.Math.Sin(anglePerso - DEMI_PI) * vitesseSautInitiale;
        float motionSpeedY = (float)System.Math.Cos(anglePerso - DEMI_PI) * vitesseSautInitiale;
        // Adding keeps any momentum the body had; replacing gives every jump the same speed.
        if (Menu.addJumpToSpeed)
        {
            rigidbody2d.velocity += new Vector2(motionSpeedX, motionSpeedY);
        }
        else
        {
            rigidbody2d.velocity = new Vector2(motionSpeedX, motionSpeedY);
        }
        groundgravityfall.SetActive(false);
    }
    /// <summary>
    /// Loads the prefab "Perso/&lt;perso&gt;_Free" or "Perso/&lt;perso&gt;_Jump" according to
    /// Menu.gameplay, using Menu.perso2 for number "2" and Menu.perso otherwise. The caller must
    /// then call createFootballeur to place and name it.
    /// </summary>
    public static Footballeur instanciateFootballeur(string numJoystick)
    {
        string perso;
        if (numJoystick == "2")
        {
            perso = Menu.perso2;
        }
        else
        {
            perso = Menu.perso;
        }
        GameObject prefab = Instantiate(Resources.Load("Perso/" + perso + "_" + (Menu.gameplay == Menu.GAMEPLAY_FREE ? "Free" : "Jump"))) as GameObject;
        Footballeur script = prefab.GetComponent<Footballeur>();
        script.numJoystick = numJoystick;
        return script;
    }
    public void createFootballeur(bool IA) {
        isIA = IA;
        // Number "2" is mirrored on x and takes the right side.
        if (numJoystick == "2")
        {
            transform.localScale = new Vector3(-0.32f, 0.32f, 1);
        }
        // Names become "Footballeur" or "Footballeur2", which Explosion and GoalDetection look up
        // by name.
        name = "Footballeur" + numJoystick;
        playerSide = (numJoystick == "2") ? "Right" : "Left";
        // Finds the BackGoal under the decor child chosen by Menu.decorIndex; this is the AI's
        // target after touching the ball.
        netOfPlayer = GameObject.Find("Decors").transform.GetChild(Menu.decorIndex).Find("But").Find(playerSide).Find("BackGoal").gameObject;
        transform.position = (numJoystick == "2") ? INIT_POSITION_J2 : INIT_POSITION_J1;
        if (Menu.gameplay == Menu.GAMEPLAY_JUMP)
        {
            transform.Find("GroundGravityFall").GetComponent<Rigidbody2D>().gravityScale = Menu.rotationSpeed.gravityScale;
        }
    }
    /// <summary>
    /// Rebuilds the player at its start position, keeping its AI setting and opponent flag; the new
    /// object takes the same name.
    /// </summary>
    public void reinitFootballeur()
    {
        reinitFootballeur(isIA);
    }
    public void reinitFootballeur(bool IA)
    {
        // Destroy takes effect at the end of the frame, so this object still exists while its
        // replacement is built.
        Destroy(gameObject);
        Footballeur fb = instanciateFootballeur(numJoystick);
        fb.createFootballeur(IA);
        fb.advIsIA = advIsIA;
    }
    public void reinitFootballeur(bool IA, bool isAdvIA)
    {
        Destroy(gameObject);
        Footballeur fb = instanciateFootballeur(numJoystick);
        fb.createFootballeur(IA);
        fb.advIsIA = isAdvIA;
    }

    /// <summary>
    /// Swaps in a fresh prefab that keeps the position, the rotation, and the Bras1 and Bras2 poses
    /// and angular velocities; the main body's velocity is not copied.
    /// </summary>
    public void replaceFootballeur()
    {
        string perso;
        if (numJoystick == "2")
        {
            perso = Menu.perso2;
        }
        else
        {
            perso = Menu.perso;
        }
        GameObject prefab = Instantiate(Resources.Load("Perso/" + perso + "_" + (Menu.gameplay == Menu.GAMEPLAY_FREE ? "Free" : "Jump"))) as GameObject;
        if (numJoystick == "2")
        {
            prefab.transform.localScale = new Vector3(-0.32f, 0.32f, 1);
        }
        prefab.transform.position = transform.position;
        prefab.transform.rotation = transform.rotation;
        prefab.transform.Find("Bras1").transform.position = transform.Find("Bras1").transform.position;
        prefab.transform.Find("Bras2").transform.position = transform.Find("Bras2").transform.position;
        prefab.transform.Find("Bras1").transform.rotation = transform.Find("Bras1").transform.rotation;
        prefab.transform.Find("Bras2").transform.rotation = transform.Find("Bras2").transform.rotation;
        prefab.transform.Find("Bras1").GetComponent<Rigidbody2D>().angularVelocity = transform.Find("Bras1").GetComponent<Rigidbody2D>().angularVelocity;
        prefab.transform.Find("Bras2").GetComponent<Rigidbody2D>().angularVelocity = transform.Find("Bras2").GetComponent<Rigidbody2D>().angularVelocity;
        Destroy(gameObject);
        prefab.name = "Footballeur" + numJoystick;
        Footballeur script = prefab.GetComponent<Footballeur>();
        script.numJoystick = numJoystick;
        script.isIA = isIA;
        script.advIsIA = advIsIA;
        script.playerSide = (numJoystick == "2") ? "Right" : "Left";

        // Unlike createFootballeur, the net is found under the first object named "But" rather
        // than through the decor index.
        script.netOfPlayer = GameObject.Find("But").transform.Find(script.playerSide).Find("BackGoal").gameObject;
        if (Menu.gameplay == Menu.GAMEPLAY_JUMP)
        {
            prefab.transform.Find("GroundGravityFall").GetComponent<Rigidbody2D>().gravityScale = Menu.rotationSpeed.gravityScale;
        }
    }

}
