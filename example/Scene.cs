// The scene of shared/SCENE.md, built in code as loading the engine's scene and its prefabs would:
// the objects, fields and click wiring the scripts use, and the assets that Resources.Load answers.
// Art and sounds are blank placeholders. The tests load it too.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scene
{
    /// <summary>Empties the engine and builds the scene; the first frame starts it.</summary>
    public static void Load()
    {
        Engine.Reset();
        GameObject scripts = Make("Scripts");
        Menu menu = scripts.AddComponent<Menu>();
        scripts.AddComponent<AudioSource>();
        scripts.AddComponent<GraphismAutoUpdate>();

        GameObject ballon = Make("Ballon", null, -131.5f, 48);
        Explosion explosion = ballon.AddComponent<Explosion>();
        ballon.AddComponent<Rigidbody2D>();
        ballon.AddComponent<Collider2D>();
        ballon.AddComponent<AudioSource>();
        ballon.AddComponent<SpriteRenderer>();
        explosion.Power = 0.3f;
        explosion.Radius = 15;
        explosion.ExplosionAnimation = Make("ExplosionAnimation");
        explosion.ExplosionAnimation.AddComponent<SpriteRenderer>();
        explosion.ExplosionAnimation.SetActive(false);
        explosion.contactSound = new AudioClip { name = "Contact" };
        explosion.explosionSound = new AudioClip { name = "Explosion" };

        GameObject marker = Make("CursorBall", null, -131.5f, 60);
        marker.AddComponent<CursorBall>().ball = ballon;
        marker.AddComponent<SpriteRenderer>();

        GameObject speedDisplay = Make("SpeedDisplay", null, -131.5f, 55);
        Make("Content", speedDisplay).AddComponent<TextMesh>();
        speedDisplay.SetActive(false);

        GameObject decors = Make("Decors");
        string[] decorsList = Field("decorsList");
        for (int i = 0; i < decorsList.Length; i++)
        {
            GameObject d = Make("Decor" + i, decors);
            d.AddComponent<DecorScreenAdapt>();
            d.AddComponent<SpriteRenderer>();
            GameObject but = Make("But", d);
            foreach ((string side, int numBut, float x) in new[] { ("Left", 1, -150f), ("Right", 2, -113f) })
            {
                GameObject net = Make(side, but, x, 45);
                net.AddComponent<Collider2D>();
                GoalDetection goal = net.AddComponent<GoalDetection>();
                goal.numBut = numBut;
                goal.speedDisplay = speedDisplay;
                Make("BackGoal", net, x + (x < 0 ? -5 : 5), 46);
            }
            Engine.Register("Audio/Music/" + decorsList[i], new AudioClip { name = "Audio/Music/" + decorsList[i] });
        }

        GameObject ui = Make("UI");
        GameObject canvasMenu = Canvas("Canvas_Menu", ui, true);
        GameObject[] entries = new (string, UnityAction)[] {
            ("Button_VsComputer", menu.beginPartyIA), ("Button_1v1", menu.beginParty1v1), ("Button_Customize", menu.customize),
            ("Button_Settings", menu.settingsFromMenu), ("Button_Info", menu.information), ("Button_Exit", menu.exit),
        }.Select(e => Button(e.Item1, canvasMenu, e.Item2)).ToArray();
        canvasMenu.AddComponent<MenuNavigation>().matrice = entries.Select((e, i) => new MenuNavigation.LinkedGOArray {
            source = e,
            destinations = new[] { i > 0 ? entries[i - 1] : null, null, i < entries.Length - 1 ? entries[i + 1] : null, null },
        }).ToArray();

        menu.canvasGame = Canvas("Canvas_Game", ui);
        menu.texteButs = Make("Text_Buts", menu.canvasGame).AddComponent<Text>();
        foreach (string stick in new[] { "Joystick", "Joystick 2", "Joystick 3" }) Make(stick, menu.canvasGame).AddComponent<Image>();
        Button("Button_Pause", menu.canvasGame, menu.pause).AddComponent<ShortcutListener>();

        menu.canvasPause = Canvas("Canvas_Pause", ui);
        Button("Button_Resume", menu.canvasPause, menu.resume);
        Button("Button_Settings", menu.canvasPause, menu.settingsFromPause);
        Button("Button_Replay", menu.canvasPause, menu.play);
        Button("Button_Menu", menu.canvasPause, menu.menu);

        menu.canvasEndGame = Canvas("Canvas_End_Game", ui);
        Make("Text_Result", menu.canvasEndGame).AddComponent<Text>();
        Button("Button_Replay", menu.canvasEndGame, menu.play);
        Button("Button_Menu", menu.canvasEndGame, menu.menu);

        GameObject settings = menu.canvasSettings = Canvas("Canvas_Settings", ui);
        Button("Button_Back", settings, null);
        Make("Gameplay_Variable", settings).AddComponent<Text>();
        Button("Gameplay_Left", settings, menu.GameplayGoLeft);
        Button("Gameplay_Right", settings, menu.GameplayGoRight);
        GameObject settingJump = Make("Setting_Jump", settings);
        Make("Setting_Title", settingJump).AddComponent<Text>().text = "Jump adds to speed";
        Make("Jump_Variable", settingJump).AddComponent<Text>();
        Button("Button_Left", settingJump, menu.JumpChange);
        Button("Button_Right", settingJump, menu.JumpChange);
        Make("Rotation_Variable", settings).AddComponent<Text>();
        Button("Rotation_Left", settings, menu.RotationSpeedGoLeft);
        Button("Rotation_Right", settings, menu.RotationSpeedGoRight);
        foreach ((string name, UnityAction change) in new (string, UnityAction)[] { ("Button_Music", menu.MusicChange), ("Button_Sound", menu.AudioChange) })
        {
            GameObject mask = Make("Off_Mask", Button(name, settings, change));
            mask.AddComponent<Image>();
            mask.SetActive(false);
        }

        GameObject customize = menu.canvasCustomize = Canvas("Canvas_Customize", ui);
        menu.decorTab = Button("Tab_Decor", customize, menu.clicOnDecorationTab);
        menu.characterTab = Button("Tab_Character", customize, menu.clicOnCharacterTab);
        menu.decorPane = Make("Decor_Pane", customize);
        Button("Previous_Decor", menu.decorPane, menu.previousDecor);
        Button("Next_Decor", menu.decorPane, menu.nextDecor);
        menu.characterPane = Make("Character_Pane", customize);
        menu.perso1Image = Make("Perso1", menu.characterPane);
        menu.perso1Image.AddComponent<RawImage>();
        menu.perso2Image = Make("Perso2", menu.characterPane);
        menu.perso2Image.AddComponent<RawImage>();
        Button("Previous_Perso", menu.characterPane, menu.previousPerso);
        Button("Next_Perso", menu.characterPane, menu.nextPerso);
        Button("Previous_Perso2", menu.characterPane, menu.previousPerso2);
        Button("Next_Perso2", menu.characterPane, menu.nextPerso2);
        menu.characterPane.SetActive(false);
        Button("Button_Back", customize, menu.menu);

        menu.canvasInfo = Canvas("Canvas_Info", ui);
        Button("Button_Back", menu.canvasInfo, menu.menu);

        foreach (string perso in Field("persoList"))
        {
            var voice = new AudioClip { name = perso + " voice" };
            Engine.Register("EntirePerso/" + perso, new Texture2D { name = "EntirePerso/" + perso });
            Engine.Register("Perso/" + perso + "_Free", Player(voice));
            Engine.Register("Perso/" + perso + "_Jump", Player(voice));
        }
    }

    /// <summary>An active object's name, or a name then its children's names with '/'.</summary>
    public static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        Transform t = GameObject.Find(names[0])?.transform;
        foreach (string name in names.Skip(1)) t = t?.Find(name);
        return t?.gameObject ?? throw new System.ArgumentException("no active object " + path);
    }

    /// <summary>What the physics engine reports when the two collide: each is told of the other.</summary>
    public static void Touch(GameObject a, GameObject b)
    {
        a.SendMessage("OnCollisionEnter2D", Collision(b, a));
        b.SendMessage("OnCollisionEnter2D", Collision(a, b));
    }

    /// <summary>The second is in the first's trigger: kind is Enter, Stay or Exit, and both are told.</summary>
    public static void Trigger(string kind, GameObject a, GameObject b)
    {
        a.SendMessage("OnTrigger" + kind + "2D", b.GetComponent<Collider2D>());
        b.SendMessage("OnTrigger" + kind + "2D", a.GetComponent<Collider2D>());
    }

    private static Collision2D Collision(GameObject other, GameObject self) => new Collision2D {
        collider = other.GetComponent<Collider2D>(),
        rigidbody = Body(other),
        relativeVelocity = (Body(other)?.velocity ?? Vector2.zero) - (Body(self)?.velocity ?? Vector2.zero),
    };

    /// <summary>The body a collider moves with: its own, else the nearest one above it.</summary>
    private static Rigidbody2D Body(GameObject g)
    {
        for (Transform t = g.transform; t != null; t = t.parent)
            if (t.GetComponent<Rigidbody2D>() is Rigidbody2D body) return body;
        return null;
    }

    private static string[] Field(string name) => (string[])typeof(Menu).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

    private static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var g = new GameObject(name);
        g.transform.parent = parent?.transform;
        g.transform.position = new Vector3(x, y, 0);
        return g;
    }

    private static GameObject Canvas(string name, GameObject ui, bool shown = false)
    {
        GameObject canvas = Make(name, ui);
        canvas.AddComponent<Canvas>();
        canvas.SetActive(shown);
        return canvas;
    }

    private static GameObject Button(string name, GameObject parent, UnityAction onClick)
    {
        GameObject g = Make(name, parent);
        g.AddComponent<Image>();
        Button button = g.AddComponent<Button>();
        if (onClick != null) button.onClick.AddListener(onClick);
        return g;
    }

    /// <summary>A player prefab: the body, two arms, two legs with their shoot zones, the ground gravity body.</summary>
    private static GameObject Player(AudioClip voice)
    {
        GameObject root = Make("Footballeur");
        root.transform.localScale = new Vector3(0.32f, 0.32f, 1);
        root.AddComponent<Rigidbody2D>();
        root.AddComponent<Collider2D>();
        root.AddComponent<AudioSource>();
        Footballeur f = root.AddComponent<Footballeur>();
        f.voiceSound = voice;
        f.bras1 = Make("Bras1", root);
        f.bras2 = Make("Bras2", root);
        f.jambe1 = Leg("Jambe1", root);
        f.jambe2 = Leg("Jambe2", root);
        f.groundgravityfall = Make("GroundGravityFall", root);
        foreach (GameObject body in new[] { f.bras1, f.bras2, f.groundgravityfall }) body.AddComponent<Rigidbody2D>();
        return root;
    }

    private static GameObject Leg(string name, GameObject root)
    {
        GameObject leg = Make(name, root);
        leg.AddComponent<Collider2D>();
        leg.AddComponent<SpriteRenderer>();
        JambeFootballeur jambe = leg.AddComponent<JambeFootballeur>();
        GameObject zone = Make("ShootZone", leg);
        zone.AddComponent<Collider2D>();
        zone.AddComponent<ShootZoneScript>().PlayerLeg = jambe;
        return leg;
    }
}
