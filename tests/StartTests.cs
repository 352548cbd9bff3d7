/*
 * Base for the game tests: each test gets a new temporary settings folder. Start restores Menu's
 * public static fields from a copy taken when GameTest is first used, and resets the goals. It
 * then loads the scene, points the persistent data path at the folder and runs one frame. Helpers
 * find objects by path, run frames and click through the event system. StartTests checks a launch
 * from a written settings file.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads the scene on a fresh settings folder and fresh static state, as a new start would.</summary>
public abstract class GameTest
{
    /// <summary>Menu's settings as a new process has them, taken before any test changes them.</summary>
    private static readonly (FieldInfo, object)[] defaults =
        typeof(Menu).GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => !f.IsLiteral).Select(f => (f, f.GetValue(null))).ToArray();

    /// <summary>
    /// xUnit builds a new instance for each test, so each test has its own empty folder.
    /// </summary>
    protected readonly string dataPath = Directory.CreateTempSubdirectory("football").FullName;

    protected void Start()
    {
        // Menu keeps its settings in statics that outlive a scene load, so they are put back by
        // hand.
        foreach ((FieldInfo field, object value) in defaults) field.SetValue(null, value);
        GoalDetection.reinitGoals();
        Scene.Load();
        // The folder is set only after the load, so the settings file is read no earlier than the
        // first frame below.
        Application.persistentDataPath = dataPath;
        Engine.Frame();
    }

    protected static GameObject Find(string path) => Scene.Find(path);

    protected static void Frames(int n)
    {
        for (int i = 0; i < n; i++) Engine.Frame();
    }

    /// <summary>A click through the event system, then a frame.</summary>
    protected static bool Click(string path)
    {
        // Returns whether the event system took the click, which tests use to check disabled
        // buttons.
        bool clicked = UnityEngine.EventSystems.EventSystem.Click(Find(path));
        Engine.Frame();
        return clicked;
    }

    protected static string Text(string path) => Find(path).GetComponent<Text>().text;
    protected static Rigidbody2D Body(string path) => Find(path).GetComponent<Rigidbody2D>();
    protected static Menu Menu => Find("Scripts").GetComponent<Menu>();
    protected static AudioSource Music => Find("Scripts").GetComponent<AudioSource>();
}

public class StartTests : GameTest
{
    [Fact]
    public void StartShowsMenuWithComputerMatchBehind()
    {
        // The file asks for Jump mode, no jump boost, rotation speed 10, music and sound on, the
        // third decor and characters 0 and 5.
        File.WriteAllText(Path.Combine(dataPath, "settings.txt"), "0;False;10;1;1;2;0;5\n");
        Start();
        Assert.True(Find("Canvas_Menu").GetComponent<Canvas>().enabled);
        Assert.Equal(new[] { false, false, true }, new[] { 0, 1, 2 }.Select(i => Find("Decors").transform.GetChild(i).gameObject.activeSelf));
        Assert.Equal("EntirePerso/Cat/Cat0(Clone)", Menu.perso1Image.GetComponent<RawImage>().texture.name);
        Assert.Equal("EntirePerso/Flower/Flower0(Clone)", Menu.perso2Image.GetComponent<RawImage>().texture.name);
        // Rotation speed 10 gives a ground gravity scale of 500, and Jump mode gives a gravity of
        // -9.81.
        Assert.Equal(500, Body("Footballeur/GroundGravityFall").gravityScale);
        Assert.Equal(-9.81f, Physics2D.gravity.y);
        // The third decor brings its own music.
        Assert.Equal("Audio/Music/SpaceOdissey", Music.clip.name);
        Assert.True(Music.isPlaying);
        Assert.Equal(1, Music.volume);
        Vector2 start = Body("Footballeur").position;
        Assert.Equal((-135.5f, 46f), (start.x, start.y));
        Frames(30);
        // After 30 frames both players have turned, so the background match is running.
        Assert.NotEqual(0, Body("Footballeur").rotation);
        Assert.NotEqual(0, Body("Footballeur2").rotation);
    }
}
