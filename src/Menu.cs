/*
 * Runs the main menu, pause, settings and customization screens, and keeps the chosen options in
 * static fields that the whole scene shares. Start loads the options from a one-line,
 * semicolon-separated settings.txt in the persistent data path. It then applies the decor, the
 * character portraits, the gravity for the gameplay mode and the music, and creates both
 * footballers. Buttons call the public methods, which switch the visible canvas, set
 * Time.timeScale and update the statics. saveSettings writes the statics back in the field order
 * that readSettings parses. RotationSpeed holds a ring of five speed presets that the settings
 * arrows step through.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
    /// <summary>
    /// Index i selects the child named "Decor" + i under Decors and the clip
    /// Audio/Music/&lt;name&gt;, so this order must match the scene's children.
    /// </summary>
    private static readonly string[] decorsList = { "BasicScene", "OldBase", "SpaceOdissey" };
    /// <summary>
    /// Saved settings store indexes into this array, so reordering it changes which characters a
    /// saved file loads.
    /// </summary>
    private static readonly string[] persoList = { "Cat/Cat0", "Cat/Cat1", "Cat/Cat2", "Cowboy/Cowboy0", "Cowboy/Cowboy1", "Flower/Flower0", "Flower/Flower1", "Flower/Flower2", "Man/Man0", "Man/Man1", "Man/Man2" };

    public const int GAMEPLAY_JUMP = 0;
    public const int GAMEPLAY_FREE = 1;

    public GameObject canvasGame, canvasPause, canvasEndGame, canvasSettings, canvasCustomize, canvasInfo;

    public GameObject decors;
    public Text texteButs;

    //customize
    public GameObject decorPane;
    public GameObject characterPane;
    public GameObject decorTab;
    public GameObject characterTab;

    public GameObject perso1Image;
    public GameObject perso2Image;

    Canvas canvasMenu;
    Explosion ballon;
  
    public static int gameplay = Menu.GAMEPLAY_FREE; // 0 = jump, 1 = free
    /// <summary>
    /// Calling initRotationSpeed here also fills the preset array that getRotationSpeedFromSpeed
    /// searches; the default is the last preset, "Max".
    /// </summary>
    public static RotationSpeed rotationSpeed = RotationSpeed.initRotationSpeed();
    public static bool addJumpToSpeed = false;
    public static int decorIndex = 0;
    /// <summary>
    /// soundOn and musicOn are 0/1 flags toggled by subtracting from 1; musicOn is also used
    /// directly as the AudioSource volume.
    /// </summary>
    public static int soundOn = 1;
    public static int musicOn = 1;
    /// <summary>
    /// The defaults keep each index in step with its path: persoList[8] is "Man/Man0" and
    /// persoList[9] is "Man/Man1".
    /// </summary>
    public static int persoIndex = 8;
    public static string perso = "Man/Man0";
    public static int persoIndex2 = 9;
    public static string perso2 = "Man/Man1";

    // Start is called before the first frame update
    public void Start()
    {
        decors = GameObject.Find("Decors");

        // Settings are read before anything is applied so that the loaded values take effect; on
        // failure the static defaults remain.
        readSettings();
        updateScene();
        updateCustomizePerso();
        updateCustomizePerso2();

        // Free mode uses the weaker gravity (-4.75), jump mode the standard -9.81; the settings
        // arrows repeat this branch.
        if (gameplay == Menu.GAMEPLAY_FREE)
        {
            Physics2D.gravity = new Vector3(0f, -4.75f, 0f);
        } else if (gameplay == Menu.GAMEPLAY_JUMP)
        {
            Physics2D.gravity = new Vector3(0f, -9.81f, 0f);
        }

        canvasMenu = GameObject.Find("Canvas_Menu").GetComponent<Canvas>();
        ballon = GameObject.Find("Ballon").GetComponent<Explosion>();

        // Later methods fetch these players by the scene names "Footballeur" and "Footballeur2".
        Footballeur footballeur = Footballeur.instanciateFootballeur("");
        Footballeur footballeurDeux = Footballeur.instanciateFootballeur("2");
        footballeur.createFootballeur(true);
        footballeurDeux.createFootballeur(true);

        updatePlayedMusic(decorsList[decorIndex]);
    }

    public void exit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Starts a match: time runs, only the game canvas is visible, the score text reads 0 - 0, and
    /// goals, players and ball are reset. Player two also receives player one's computer-control
    /// flag.
    /// </summary>
    public void beginParty(bool isJ1anIA, bool isJ2anIA) 
    {
        Time.timeScale = 1;
        canvasMenu.enabled = false;
        canvasPause.SetActive(false);
        canvasEndGame.SetActive(false);
        canvasGame.SetActive(true);
        texteButs.text = "0 - 0";
        GoalDetection.reinitGoals();

        GameObject.Find("Footballeur").GetComponent<Footballeur>().reinitFootballeur(isJ1anIA);
        GameObject.Find("Footballeur2").GetComponent<Footballeur>().reinitFootballeur(isJ2anIA, isJ1anIA);
        ballon.positionToInit();
    }

    /// <summary>
    /// Player one is computer-controlled, so the two-player joysticks are hidden and only "Joystick
    /// 3" is shown.
    /// </summary>
    public void beginPartyIA()
    {
        beginParty(true, false);
        canvasGame.transform.Find("Joystick").gameObject.SetActive(false);
        canvasGame.transform.Find("Joystick 2").gameObject.SetActive(false);
        canvasGame.transform.Find("Joystick 3").gameObject.SetActive(true);
    }

    public void beginParty1v1()
    {
        beginParty(false, false);
        canvasGame.transform.Find("Joystick").gameObject.SetActive(true);
        canvasGame.transform.Find("Joystick 2").gameObject.SetActive(true);
        canvasGame.transform.Find("Joystick 3").gameObject.SetActive(false);
    }

    public void play()
    {
        GetComponent<AudioSource>().Play();
        Time.timeScale = 1;
        canvasMenu.enabled = false;
        canvasPause.SetActive(false);
        canvasEndGame.SetActive(false);
        canvasGame.SetActive(true);
        texteButs.text = "0 - 0";
        GoalDetection.reinitGoals();

        GameObject.Find("Footballeur").GetComponent<Footballeur>().reinitFootballeur();
        GameObject.Find("Footballeur2").GetComponent<Footballeur>().reinitFootballeur();
        ballon.positionToInit();
    }

    /// <summary>
    /// A timeScale of 0 freezes physics and time-scaled motion until a method sets it back to 1.
    /// </summary>
    public void pause()
    {
        canvasGame.SetActive(false);
        canvasSettings.SetActive(false);
        Time.timeScale = 0;
        canvasPause.SetActive(true);
        GetComponent<AudioSource>().Pause();
    }

    public void resume()
    {
        canvasGame.SetActive(true);
        Time.timeScale = 1;
        canvasPause.SetActive(false);
        GetComponent<AudioSource>().Play();
    }

    /// <summary>
    /// beginParty(true, true) restarts a match with both players computer-controlled and time
    /// running; every other canvas is then hidden, leaving only the menu shown.
    /// </summary>
    public void menu()
    {
        GetComponent<AudioSource>().Play();
        this.beginParty(true, true);
        canvasMenu.enabled = true;
        canvasPause.SetActive(false);
        canvasGame.SetActive(false);
        canvasEndGame.SetActive(false);
        canvasSettings.SetActive(false);
        canvasCustomize.SetActive(false);
        canvasInfo.SetActive(false);
    }

    /// <summary>
    /// Time stays stopped while customizing, until a method such as beginParty or resume sets
    /// timeScale back to 1.
    /// </summary>
    public void customize()
    {
        Time.timeScale = 0;
        canvasMenu.enabled = false;
        canvasCustomize.SetActive(true);
    }

    public void information()
    {
        canvasMenu.enabled = false;
        canvasInfo.SetActive(true);
    }

    /// <summary>
    /// Ouvre l'onglet des paramètres, et replace le comportement de la bouton retour dessus.
    /// </summary>

    public void settingsFromMenu()
    {
        canvasMenu.enabled = false;
        canvasSettings.SetActive(true);
        // GetComponentInChildren returns the first Button in the settings hierarchy, so the back
        // button must be that first Button. RemoveAllListeners clears the listeners that code
        // added from the other entry point; the back button then saves and returns to the menu.
        canvasSettings.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
        canvasSettings.GetComponentInChildren<Button>().onClick.AddListener(saveSettings);
        canvasSettings.GetComponentInChildren<Button>().onClick.AddListener(menu);

        updateUI();
    }

    public void settingsFromPause()
    {
        canvasPause.SetActive(false);
        canvasSettings.SetActive(true);
        // Same rewiring as settingsFromMenu, except that back saves and then calls pause, which
        // reopens the pause screen with time stopped.
        canvasSettings.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
        canvasSettings.GetComponentInChildren<Button>().onClick.AddListener(saveSettings);
        canvasSettings.GetComponentInChildren<Button>().onClick.AddListener(pause);

        updateUI();
    }

    // CUSTOMIZE

    public void clicOnDecorationTab()
    {
        // The active tab turns white and the inactive one grey (104,104,104); only the matching
        // pane is shown.
        decorTab.GetComponent<Image>().color = Color.white;
        characterTab.GetComponent<Image>().color = new Color32(104, 104, 104, 255);
        decorPane.SetActive(true);
        characterPane.SetActive(false);
    }

    public void clicOnCharacterTab()
    {
        decorTab.GetComponent<Image>().color = new Color32(104, 104, 104, 255);
        characterTab.GetComponent<Image>().color = Color.white;
        decorPane.SetActive(false);
        characterPane.SetActive(true);
    }

    /// <summary>
    /// Wraps around: from 0 the index becomes -1 and is reset to 2, the last decor.
    /// </summary>
    public void previousDecor()
    {
        decorIndex--;
        if (decorIndex == -1)
        {
            decorIndex = decorsList.Length -1;
        }
        updateScene();
    }

    public void nextDecor()
    {
        decorIndex++;
        if (decorIndex == decorsList.Length)
        {
            decorIndex = 0;
        }
        updateScene();
    }

    /// <summary>
    /// Only the child named "Decor" + decorIndex stays active; every other child of Decors,
    /// whatever its name, is hidden. The music then switches to that decor's track.
    /// </summary>
    public void updateScene()
    {
        foreach (Transform t in decors.transform)
        {
            t.gameObject.SetActive(t.name == "Decor" + decorIndex);
        }

        this.updatePlayedMusic(decorsList[decorIndex]);
    }

    /// <summary>
    /// Wraps over the 11 paths (from 0 to 10) and updates the path string to match the index; the
    /// player-two methods below do the same with their own index.
    /// </summary>
    public void previousPerso()
    {
        persoIndex--;
        if (persoIndex == -1)
        {
            persoIndex = persoList.Length - 1;
        }

        perso = persoList[persoIndex];
        updateCustomizePerso();
    }

    public void nextPerso()
    {
        persoIndex++;
        if (persoIndex == persoList.Length)
        {
            persoIndex = 0;
        }

        perso = persoList[persoIndex];
        updateCustomizePerso();
    }

    /// <summary>
    /// Shows an instantiated copy of the texture at Resources/EntirePerso/&lt;path&gt; in player
    /// one's portrait.
    /// </summary>
    private void updateCustomizePerso()
    {
        perso1Image.GetComponent<RawImage>().texture = Instantiate(Resources.Load("EntirePerso/" + perso)) as Texture2D;
    }

    public void previousPerso2()
    {
        persoIndex2--;
        if (persoIndex2 == -1)
        {
            persoIndex2 = persoList.Length - 1;
        }

        perso2 = persoList[persoIndex2];
        updateCustomizePerso2();
    }

    public void nextPerso2()
    {
        persoIndex2++;
        if (persoIndex2 == persoList.Length)
        {
            persoIndex2 = 0;
        }

        perso2 = persoList[persoIndex2];
        updateCustomizePerso2();
    }

    private void updateCustomizePerso2()
    {
        perso2Image.GetComponent<RawImage>().texture = Instantiate(Resources.Load("EntirePerso/" + perso2)) as Texture2D;
    }

    // SETTINGS

    public void GameplayGoLeft()
    {
        // With two modes, both arrows just toggle: from JUMP (0) the decrement gives -1, which
        // wraps to FREE (1); GameplayGoRight turns 2 into JUMP.
        gameplay--;
        if (gameplay < Menu.GAMEPLAY_JUMP)
        {
            gameplay = Menu.GAMEPLAY_FREE;
        }

        // Both players pass through replaceFootballeur before the new gravity is applied.
        GameObject.Find("Footballeur").GetComponent<Footballeur>().replaceFootballeur();
        GameObject.Find("Footballeur2").GetComponent<Footballeur>().replaceFootballeur();

        if (gameplay == Menu.GAMEPLAY_FREE)
        {
            Physics2D.gravity = new Vector3(0f, -4.75f, 0f);
        }
        else if (gameplay == Menu.GAMEPLAY_JUMP)
        {
            Physics2D.gravity = new Vector3(0f, -9.81f, 0f);
        }

        updateUIForGameplay();
    }

    public void GameplayGoRight()
    {
        gameplay++;
        if (gameplay > Menu.GAMEPLAY_FREE)
        {
            gameplay = Menu.GAMEPLAY_JUMP;
        }

        GameObject.Find("Footballeur").GetComponent<Footballeur>().replaceFootballeur();
        GameObject.Find("Footballeur2").GetComponent<Footballeur>().replaceFootballeur();

        if (gameplay == Menu.GAMEPLAY_FREE)
        {
            Physics2D.gravity = new Vector3(0f, -4.75f, 0f);
        }
        else if (gameplay == Menu.GAMEPLAY_JUMP)
        {
            Physics2D.gravity = new Vector3(0f, -9.81f, 0f);
        }

        updateUIForGameplay();
    }

    public void JumpChange()
    {
        addJumpToSpeed = !addJumpToSpeed;
        updateUIForJump();
    }

    public void RotationSpeedGoLeft()
    {
        rotationSpeed = rotationSpeed.previous;
        // The preset's gravityScale reaches each player's GroundGravityFall body only in jump
        // mode; in free mode those bodies keep their current scale.
        if(gameplay == Menu.GAMEPLAY_JUMP)
        {
            GameObject.Find("Footballeur").transform.Find("GroundGravityFall").GetComponent<Rigidbody2D>().gravityScale = rotationSpeed.gravityScale;
            GameObject.Find("Footballeur2").transform.Find("GroundGravityFall").GetComponent<Rigidbody2D>().gravityScale = rotationSpeed.gravityScale;
        }
        updateUIForRotation();
    }

    public void RotationSpeedGoRight()
    {
        rotationSpeed = rotationSpeed.next;

        if (gameplay == Menu.GAMEPLAY_JUMP)
        {
            GameObject.Find("Footballeur").transform.Find("GroundGravityFall").GetComponent<Rigidbody2D>().gravityScale = rotationSpeed.gravityScale;
            GameObject.Find("Footballeur2").transform.Find("GroundGravityFall").GetComponent<Rigidbody2D>().gravityScale = rotationSpeed.gravityScale;
        }
        updateUIForRotation();
    }

    public void MusicChange()
    {
        // updatePlayedMusic then restarts the current clip at volume 0 or 1.
        musicOn = 1 - musicOn;
        updateUIForMusic();
        updatePlayedMusic();
    }

    public void AudioChange()
    {
        // This changes only the flag and its mask; no audio is started or stopped here.
        soundOn = 1 - soundOn;
        updateUIForAudio();
    }

    // SAVE
    private void readSettings()
    {
        // Expects one line of eight fields in saveSettings' order. For example,
        // "1;False;20;1;1;0;8;9" gives free mode, no jump, the Max preset, music and sound on,
        // decor 0 and characters 8 and 9. Any exception, such as a missing file, is swallowed, and
        // fields parsed before it keep their new values.
        try
        {
            using StreamReader reader = new StreamReader(File.Open(Application.persistentDataPath + "/settings.txt", FileMode.Open));
            string[] settings = reader.ReadLine().Split(';');
            reader.Dispose();
            gameplay = int.Parse(settings[0]);
            addJumpToSpeed = bool.Parse(settings[1]);
            // Array.Find returns null unless the speed equals a preset exactly.
            rotationSpeed = RotationSpeed.getRotationSpeedFromSpeed(float.Parse(settings[2]));
            musicOn = int.Parse(settings[3]);
            soundOn = int.Parse(settings[4]);
            decorIndex = int.Parse(settings[5]);
            persoIndex = int.Parse(settings[6]);
            persoIndex2 = int.Parse(settings[7]);
            // The path strings are rebuilt from the indexes, since the file holds only indexes.
            perso = persoList[persoIndex];
            perso2 = persoList[persoIndex2];
        }catch
        {
        }
    }

    public void saveSettings()
    {
        // This order defines the file format that readSettings parses; change both together.
        string[] myDatas = {
            gameplay.ToString(),
            addJumpToSpeed.ToString(),
            rotationSpeed.speed.ToString(),
            musicOn.ToString(),
            soundOn.ToString(),
            decorIndex.ToString(),
            persoIndex.ToString(),
            persoIndex2.ToString(),
        };
        // FileMode.Create overwrites any earlier settings file.
        StreamWriter writer = new StreamWriter(File.Open(Application.persistentDataPath + "/settings.txt", FileMode.Create));
        writer.WriteLine(string.Join(";", myDatas));
        writer.Dispose();
    }

    // UI

    private void updateUIForGameplay()
    {
        // In free mode the jump setting is greyed and its arrows are disabled; any other value
        // falls to default and makes it editable.
        bool jumpUpdatable = false;
        Color readyOnlyUIColor;

        switch (gameplay)
        {
            case GAMEPLAY_FREE:
                GameObject.Find("Gameplay_Variable").GetComponent<Text>().text = "Free";
                readyOnlyUIColor = new Color32(104, 104, 104, 255);
                break;
            default:
                GameObject.Find("Gameplay_Variable").GetComponent<Text>().text = "Jump";
                readyOnlyUIColor = Color.white;
                jumpUpdatable = true;
                break;
        }

        GameObject setting_Jump = GameObject.Find("Setting_Jump");
        setting_Jump.transform.Find("Setting_Title").GetComponent<Text>().color = readyOnlyUIColor;
        setting_Jump.transform.Find("Jump_Variable").GetComponent<Text>().color = readyOnlyUIColor;
        setting_Jump.transform.Find("Button_Left").GetComponent<Button>().interactable = jumpUpdatable;
        setting_Jump.transform.Find("Button_Right").GetComponent<Button>().interactable = jumpUpdatable;
    }

    private void updateUIForJump()
    {
        switch (addJumpToSpeed)
        {
            case true:
                GameObject.Find("Jump_Variable").GetComponent<Text>().text = "Yes";
                break;
            case false:
                GameObject.Find("Jump_Variable").GetComponent<Text>().text = "No";
                break;
        }
    }

    private void updateUIForMusic()
    {
        // Off_Mask is shown when music is off; any value other than 1 counts as off.
        if (musicOn == 1)
        {
            GameObject.Find("Button_Music").transform.Find("Off_Mask").gameObject.SetActive(false);
        }
        else
        {
            GameObject.Find("Button_Music").transform.Find("Off_Mask").gameObject.SetActive(true);
        }
    }

    private void updateUIForAudio()
    {
        if (soundOn == 1)
        {
            GameObject.Find("Button_Sound").transform.Find("Off_Mask").gameObject.SetActive(false);
        }
        else
        {
            GameObject.Find("Button_Sound").transform.Find("Off_Mask").gameObject.SetActive(true);
        }
    }

    private void updateUIForRotation()
    {
        GameObject.Find("Rotation_Variable").GetComponent<Text>().text = rotationSpeed.name;
    }

    /// <summary>
    /// Each helper uses GameObject.Find, which finds only active objects, so the settings canvas
    /// must already be active, as both settings entry points ensure.
    /// </summary>
    private void updateUI()
    {
        this.updateUIForMusic();
        this.updateUIForJump();
        this.updateUIForGameplay();
        this.updateUIForAudio();
        this.updateUIForRotation();
    }

    // MUSIC AND SOUND

    private void updatePlayedMusic(string newMusic = "")
    {
        // An empty name keeps the current clip and restarts it; the volume comes straight from
        // musicOn, so 0 mutes and 1 is full.
        if(newMusic != "")
        {
            GetComponent<AudioSource>().clip = Resources.Load("Audio/Music/" + newMusic) as AudioClip;
        }
        GetComponent<AudioSource>().Play();
        GetComponent<AudioSource>().volume = musicOn;
    }

    // CLASS
    public class RotationSpeed
    {
        public float speed;
        public string name;
        /// <summary>
        /// Applied in jump mode; it grows with speed, from 150 at Mini to 1100 at Max, while
        /// facteurDivisionGrandAngle falls from 40 to 5.
        /// </summary>
        public float gravityScale;
        public int facteurDivisionGrandAngle;
        public RotationSpeed previous;
        public RotationSpeed next;

        /// <summary>
        /// Filled only by initRotationSpeed, which Menu's static rotationSpeed initializer calls.
        /// </summary>
        private static RotationSpeed[] rotationSpeedArray;

        public RotationSpeed(float s, float gs, int f, string n)
        {
            this.speed = s;
            this.gravityScale = gs;
            this.name = n;
            this.facteurDivisionGrandAngle = f;
        }

        /// <summary>
        /// Builds the presets from slowest to fastest and links them into a ring, so Max.next is
        /// Mini and Mini.previous is Max. Each call replaces the array with new objects and returns
        /// Max.
        /// </summary>
        public static RotationSpeed initRotationSpeed()
        {
            rotationSpeedArray = new RotationSpeed[5];
            rotationSpeedArray[0] = new RotationSpeed(2.5f, 150f, 40, "Mini");
            rotationSpeedArray[1] = new RotationSpeed(5f, 200f, 30, "Low");
            rotationSpeedArray[2] = new RotationSpeed(10f, 500f, 20, "Normal");
            rotationSpeedArray[3] = new RotationSpeed(15f, 850f, 10, "High");
            rotationSpeedArray[4] = new RotationSpeed(20f, 1100f, 5, "Max");

            rotationSpeedArray[0].previous = rotationSpeedArray[4];
            rotationSpeedArray[0].next = rotationSpeedArray[1];
            rotationSpeedArray[1].previous = rotationSpeedArray[0];
            rotationSpeedArray[1].next = rotationSpeedArray[2];
            rotationSpeedArray[2].previous = rotationSpeedArray[1];
            rotationSpeedArray[2].next = rotationSpeedArray[3];
            rotationSpeedArray[3].previous = rotationSpeedArray[2];
            rotationSpeedArray[3].next = rotationSpeedArray[4];
            rotationSpeedArray[4].previous = rotationSpeedArray[3];
            rotationSpeedArray[4].next = rotationSpeedArray[0];

            return rotationSpeedArray[4];
        }

        /// <summary>
        /// Compares with ==, so stored speeds must equal a preset exactly; the values 2.5, 5, 10,
        /// 15 and 20 are all exact as floats.
        /// </summary>
        public static RotationSpeed getRotationSpeedFromSpeed(float speed)
        {
            return Array.Find(rotationSpeedArray, p => p.speed == speed);
        }
    }
}
