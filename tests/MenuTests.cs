/*
 * Drives the menu, pause and customize screens by clicks and by keys or axes fed to the engine
 * host. Each test then reads back what the scene shows: active canvases, stick overlays, body
 * speeds and the score text. The match played behind the menu is computer-driven, and the tests
 * check that it keeps running there. Clicks and key presses only take effect after a frame, so
 * each input is followed by Frames or by Click's own frame.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void MatchAgainstTheComputerMakesPlayerTwoHumanOnSticksThree()
    {
        Start();
        Click("Canvas_Menu/Button_VsComputer");
        Assert.Equal("0 - 0", Text("Text_Buts"));
        // Only the third stick overlay is shown against the computer, matching the axes that drive
        // the second player below.
        Assert.Equal(new[] { false, false, true }, new[] { "Joystick", "Joystick 2", "Joystick 3" }.Select(j => Find("Canvas_Game/" + j).activeSelf));
        // Horizontal2 belongs to the second human of a match for two, so here it leaves
        // Footballeur2 still, while Footballeur moves right on its own as the computer.
        Engine.SetAxis("Horizontal2", 1);
        Frames(1);
        Assert.Equal(0, Body("Footballeur2").velocity.x);
        Assert.True(Body("Footballeur").velocity.x > 0);
        Engine.SetAxis("Horizontal3", 1);
        Frames(1);
        // One frame at full stick adds 0.18 to the speed, the same step PlayTests checks as 3 ×
        // 0.18 × 0.5 after three frames at half stick.
        Assert.Equal(0.18f, Body("Footballeur2").velocity.x, 3);
    }

    [Fact]
    public void MatchForTwoGivesEachPlayerHisSticks()
    {
        Start();
        Click("Canvas_Menu/Button_1v1");
        Assert.Equal(new[] { true, true, false }, new[] { "Joystick", "Joystick 2", "Joystick 3" }.Select(j => Find("Canvas_Game/" + j).activeSelf));
        Engine.SetAxis("Horizontal", 1);
        Engine.SetAxis("Vertical2", -1);
        Frames(1);
        // Each player answers only his own axes: Horizontal moves player one along x, and
        // Vertical2 at -1 moves player two down by one frame's step of 0.18.
        Assert.Equal((0.18f, 0f), (Body("Footballeur").velocity.x, Body("Footballeur").velocity.y));
        Assert.Equal((0f, -0.18f), (Body("Footballeur2").velocity.x, Body("Footballeur2").velocity.y));
    }

    [Fact]
    public void PauseStopsTimeAndMusicThenResumeAndReplayRestart()
    {
        Start();
        Click("Canvas_Menu/Button_VsComputer");
        // A ball in the left net scores for the right side, giving "0 - 1"; the 100 frames let the
        // goal's slow motion and reset finish first.
        Scene.Trigger("Enter", Find("Decor0/But/Left"), Find("Ballon"));
        Frames(100);
        Engine.Press(KeyCode.P);
        Frames(1);
        Assert.True(Find("UI/Canvas_Pause").activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.False(Music.isPlaying);
        Click("Canvas_Pause/Button_Resume");
        Assert.Equal((1f, true, true), (Time.timeScale, Music.isPlaying, Find("UI/Canvas_Game").activeSelf));
        // The score survives the pause and resume.
        Assert.Equal("0 - 1", Text("Text_Buts"));
        Frames(20);
        Click("Canvas_Game/Button_Pause");
        Click("Canvas_Pause/Button_Replay");
        Assert.Equal("0 - 0", Text("Text_Buts"));
        // Replay puts the score and the start positions back, the same ones StartTests reads at
        // launch.
        Assert.Equal((-135.5f, 46f), (Body("Footballeur").position.x, Body("Footballeur").position.y));
        Assert.Equal((-131.5f, 48f), (Body("Ballon").position.x, Body("Ballon").position.y));
        // After the replay Horizontal3 still drives Footballeur2, so the computer match carries
        // on.
        Engine.SetAxis("Horizontal3", 1);
        Frames(1);
        Assert.Equal(0.18f, Body("Footballeur2").velocity.x, 3);
    }

    [Fact]
    public void BackToTheMenuHidesEveryScreenWithAComputerMatchBehind()
    {
        Start();
        Click("Canvas_Menu/Button_1v1");
        Click("Canvas_Game/Button_Pause");
        Click("Canvas_Pause/Button_Menu");
        Assert.True(Find("Canvas_Menu").GetComponent<Canvas>().enabled);
        // Of the UI's children, only Canvas_Menu is left active.
        Assert.Equal(new[] { "Canvas_Menu" }, Find("UI").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name));
        Frames(2);
        // Both players move on their own again, the first to the right and the second to the left,
        // so a computer match runs behind the menu.
        Assert.True(Body("Footballeur").velocity.x > 0);
        Assert.True(Body("Footballeur2").velocity.x < 0);
    }

    [Fact]
    public void InformationShowsItsScreenAndExitQuits()
    {
        Start();
        Click("Canvas_Menu/Button_Info");
        Assert.True(Find("UI/Canvas_Info").activeSelf);
        // While the info screen is up, the menu's Exit button takes no click, so Click returns
        // false and no quit is asked yet.
        Assert.False(Click("Canvas_Menu/Button_Exit"));
        Click("Canvas_Info/Button_Back");
        Click("Canvas_Menu/Button_Exit");
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void CustomizeWrapsDecorsAndCharactersAndTheNextMatchSpawnsThem()
    {
        Start();
        Click("Canvas_Menu/Button_Customize");
        // The customize screen stops time.
        Assert.Equal(0, Time.timeScale);
        Click("Canvas_Customize/Tab_Character");
        Assert.Equal((false, true), (Menu.decorPane.activeSelf, Menu.characterPane.activeSelf));
        // The tab that is not chosen has a red of 104/255; once chosen, it has full red, as
        // checked below.
        Assert.Equal(104 / 255f, Menu.decorTab.GetComponent<Image>().color.r, 3);
        // Two steps on the second character lead from the default Man/Man1 to Cat0.
        Click("Canvas_Customize/Character_Pane/Next_Perso2");
        Click("Canvas_Customize/Character_Pane/Next_Perso2");
        Assert.Equal("EntirePerso/Cat/Cat0(Clone)", Menu.perso2Image.GetComponent<RawImage>().texture.name);
        Click("Canvas_Customize/Tab_Decor");
        Assert.Equal(1, Menu.decorTab.GetComponent<Image>().color.r);
        // Going back from the first decor wraps to the third, which also switches the music to
        // that decor's clip.
        Click("Canvas_Customize/Decor_Pane/Previous_Decor");
        Assert.Equal(new[] { false, false, true }, Find("Decors").transform.Cast<Transform>().Select(t => t.gameObject.activeSelf));
        Assert.Equal("Audio/Music/SpaceOdissey", Music.clip.name);
        // Going forward from the third wraps back to Decor0.
        Click("Canvas_Customize/Decor_Pane/Next_Decor");
        Assert.True(Find("Decor0").activeSelf);
        Click("Canvas_Customize/Button_Back");
        Click("Canvas_Menu/Button_1v1");
        // The next match spawns the chosen characters, so Footballeur2 gets the Cat0 voice.
        Assert.Equal("Cat/Cat0 voice", Find("Footballeur2").GetComponent<Footballeur>().voiceSound.name);
        Assert.Equal("Man/Man0 voice", Find("Footballeur").GetComponent<Footballeur>().voiceSound.name);
    }

    [Fact]
    public void KeyboardMovesTheFocusAndPressesTheFocusedButtonOnlyWhileTheMenuIsShown()
    {
        Start();
        GameObject[] buttons = Find("Canvas_Menu").transform.Cast<Transform>().Select(t => t.gameObject).ToArray();
        Engine.Press(KeyCode.DownArrow);
        Frames(1);
        // The focused button is the one drawn without its centre, so one down press moves the
        // focus from the first button to the second.
        Assert.Equal(new[] { true, false, true }, buttons.Take(3).Select(b => b.GetComponent<Image>().fillCenter));
        Assert.Equal(0.5f, buttons[1].GetComponent<Button>().colors.normalColor.r);
        Engine.SetAxis("Vertical", -1);
        // Holding the stick down for 16 frames moves the focus one more step, to the third button.
        Frames(16);
        Assert.False(buttons[2].GetComponent<Image>().fillCenter);
        Assert.True(buttons[3].GetComponent<Image>().fillCenter);
        Engine.SetAxis("Vertical", 0);
        Frames(16);
        Engine.Press(KeyCode.Return);
        Frames(1);
        Assert.True(Find("UI/Canvas_Customize").activeSelf);
        // Return presses the focused button, which opens customize, and the focus goes back to the
        // first button.
        Assert.False(buttons[0].GetComponent<Image>().fillCenter);
        Engine.Press(KeyCode.Return);
        Frames(1);
        // A second Return does nothing while customize hides the menu, so no match starts.
        Assert.False(Find("UI/Canvas_Game").activeSelf);
    }
}
