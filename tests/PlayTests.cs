/*
 * Plays matches through the scene with the engine host's axes, frames and physics to check
 * movement, kicks, sound, goals and display tuning. Tests either start from the menu's background
 * match or pick a mode through the menu and settings first. Expected speeds rest on one frame
 * adding 0.18 per unit of stick, a jump speed of 11.5 and a fixed step of 0.02. Goal tests rely on
 * the frame counts of the slow motion and the reset that follow a goal.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests : GameTest
{
    /// <summary>A match for two in jump mode, chosen in the settings.</summary>
    private void StartJumpMatch(bool addJumpToSpeed = false)
    {
        Start();
        Click("Canvas_Menu/Button_Settings");
        Click("Canvas_Settings/Gameplay_Left");
        // This turns on the option that keeps the body's current speed when a jump is added.
        if (addJumpToSpeed) Click("Setting_Jump/Button_Right");
        Click("Canvas_Settings/Button_Back");
        Click("Canvas_Menu/Button_1v1");
    }

    [Theory]
    [InlineData(false, 0)]
    [InlineData(true, 0.5f)]
    public void HumanJumpsAlongTheAimOnRelease(bool addJumpToSpeed, float speedBefore)
    {
        StartJumpMatch(addJumpToSpeed);
        Rigidbody2D body = Body("Footballeur2");
        Engine.SetAxis("Horizontal2", 0.3f);
        Frames(1);
        Engine.SetAxis("Horizontal2", 0);
        Frames(1);
        // A short tilt that is let go does not jump; the body only turns.
        Assert.Equal(0, body.velocity.y);
        Engine.SetAxis("Horizontal2", -0.8f);
        Frames(10);
        // Ten frames of stick to the left turn the body to about 90 degrees, so it aims along -x.
        Assert.InRange(body.rotation, 82, 98);
        body.velocity = new Vector2(0, speedBefore);
        Engine.SetAxis("Horizontal2", 0);
        Frames(1);
        // Release jumps 11.5 along the aim. The y speed set just before stays as it was, which is
        // 0.5 when the option is on.
        Assert.Equal(-11.5f, body.velocity.x, 3);
        Assert.Equal(speedBefore, body.velocity.y, 3);
        // After the jump the body's ground-gravity child is switched off.
        Assert.False(Find("Footballeur2").transform.Find("GroundGravityFall").gameObject.activeSelf);
    }

    [Fact]
    public void HumanInFreeModeSpeedsUpWithTheStickAndTurnsToIt()
    {
        Start();
        Click("Canvas_Menu/Button_1v1");
        Engine.SetAxis("Vertical", 0.5f);
        Frames(3);
        // Speed grows 0.18 per frame per unit of stick: 3 frames at 0.5 give 0.27 upward, and x
        // stays 0.
        Assert.Equal(3 * 0.18f * 0.5f, Body("Footballeur").velocity.y, 4);
        Assert.Equal(0, Body("Footballeur").velocity.x);
        Engine.SetAxis("Vertical", 0);
        Engine.SetAxis("Horizontal", -1);
        Frames(10);
        Assert.InRange(Body("Footballeur").rotation, 82, 98);
    }

    [Fact]
    public void ComputerInJumpModeJumpsAtTheBallAtMostOncePerCooldown()
    {
        StartJumpMatch();
        Click("Canvas_Game/Button_Pause");
        // Going back to the menu hands Footballeur to the computer.
        Click("Canvas_Pause/Button_Menu");
        Rigidbody2D body = Body("Footballeur");
        int jumps = 0;
        for (int frame = 0; frame < 84; frame++)
        {
            // The speed is cleared every frame, so any speed left after a frame is a new jump.
            body.velocity = Vector2.zero;
            Frames(1);
            if (body.velocity.magnitude > 0)
            {
                jumps++;
                Assert.Equal(11.5f, body.velocity.magnitude, 3);
                Assert.True(body.velocity.x > 0 && body.velocity.y > 0);
            }
        }
        // Over 84 frames the computer jumps twice, each time at 11.5 toward the upper right, which
        // shows a cooldown between jumps.
        Assert.Equal(2, jumps);
    }

    [Fact]
    public void ComputerInFreeModeHeadsForTheBallThenForItsBackGoalAfterTouchingIt()
    {
        Start();
        Frames(1);
        Vector2 v = Body("Footballeur").velocity;
        // At launch the background match's Footballeur heads up and right, toward the ball.
        Assert.True(v.x > 0 && v.y > 0);
        Scene.Touch(Find("Footballeur"), Find("Ballon"));
        Frames(100);
        // After touching the ball it turns back toward the left.
        Assert.True(Body("Footballeur").velocity.x < 0);
    }

    [Fact]
    public void LegSwingsWhileTheBallIsInItsZoneAndKicksIt()
    {
        Start();
        Click("Canvas_Menu/Button_1v1");
        Transform leg = Find("Footballeur/Jambe1").transform;
        Scene.Trigger("Enter", Find("Footballeur/Jambe1/ShootZone"), Find("Ballon"));
        Frames(2);
        // With the ball in the shoot zone, the leg swings to 20 degrees after two frames and
        // reaches 90 by frame twelve.
        Assert.Equal(20, leg.localRotation.eulerAngles.z);
        Frames(10);
        Assert.Equal(90, leg.localRotation.eulerAngles.z);
        Body("Footballeur").velocity = new Vector2(10, 0);
        Scene.Touch(leg.gameObject, Find("Ballon"));
        Vector2 away = ((Vector2)(Body("Ballon").position - (Vector2)leg.position)).normalized;
        // A kick gives the ball 30 × player speed 10 × 0.02 = 6 along the line from the leg to the
        // ball.
        Assert.Equal(30 * 10 * 0.02f * away.x, Body("Ballon").velocity.x, 3);
        Scene.Trigger("Exit", Find("Footballeur/Jambe1/ShootZone"), Find("Ballon"));
        Frames(9);
        // Once the ball leaves the zone, nine frames bring the leg from 90 back to 0.
        Assert.Equal(0, leg.localRotation.eulerAngles.z);
    }

    [Fact]
    public void ContactSoundFollowsBallSpeedAndAFastBallMakesThePlayerShout()
    {
        Start();
        Click("Canvas_Menu/Button_1v1");
        AudioSource ball = Find("Ballon").GetComponent<AudioSource>();
        AudioSource player = Find("Footballeur").GetComponent<AudioSource>();
        Body("Ballon").velocity = new Vector2(10, 0);
        Scene.Touch(Find("Footballeur"), Find("Ballon"));
        // At ball speed 10 the contact sound plays at half volume, with a pitch between 0.85 and
        // 1.15, and the player stays quiet.
        Assert.Equal(("Contact", 0.5f, 0), (ball.lastOneShot.name, ball.lastOneShotVolume, player.oneShots));
        Assert.InRange(ball.pitch, 0.85f, 1.15f);
        Body("Ballon").velocity = new Vector2(0, 25);
        Scene.Touch(Find("Footballeur"), Find("Ballon"));
        // At speed 25 the contact is at full volume and the player shouts in his character's
        // voice.
        Assert.Equal((1f, "Man/Man0 voice"), (ball.lastOneShotVolume, player.lastOneShot.name));
        Assert.InRange(player.lastOneShotVolume, 0.6f, 1f);
        Click("Canvas_Game/Button_Pause");
        Click("Canvas_Pause/Button_Settings");
        Click("Canvas_Settings/Button_Sound");
        Scene.Touch(Find("Footballeur"), Find("Ballon"));
        // With sound turned off in the settings, both volumes drop to 0.
        Assert.Equal((0f, 0f), (ball.lastOneShotVolume, player.lastOneShotVolume));
    }

    [Fact]
    public void GoalScoresWithSlowMotionAndExplosionThenResets()
    {
        Start();
        Click("Canvas_Menu/Button_VsComputer");
        Body("Ballon").velocity = new Vector2(-50, 0);
        Body("Ballon").position = new Vector2(-133, 46);
        Scene.Trigger("Enter", Find("Decor0/But/Left"), Find("Ballon"));
        // A goal scores, slows time to 0.2 and shows the ball's speed.
        Assert.Equal(("0 - 1", 0.2f), (Text("Text_Buts"), Time.timeScale));
        Assert.Equal("105 km/h", Find("SpeedDisplay/Content").GetComponent<TextMesh>().text);
        // The ball is moved far above the field, and the players are pushed apart.
        Assert.Equal(0, Body("Ballon").position.x);
        Assert.Equal(1000, Body("Ballon").position.y);
        Assert.True(Body("Footballeur").velocity.x < -1 && Body("Footballeur2").velocity.x > 1);
        Assert.True(Find("ExplosionAnimation").activeSelf);
        GameObject speedDisplay = Find("Decor0/But/Left").GetComponent<GoalDetection>().speedDisplay;
        Frames(24);
        // The speed display is still shown after 24 frames and is gone by frame 36.
        Assert.True(speedDisplay.activeSelf);
        Frames(12);
        Assert.False(speedDisplay.activeSelf);
        Frames(25);
        // Normal time is back by frame 61, and by frame 97 the ball and Footballeur stand at their
        // start positions.
        Assert.Equal(1, Time.timeScale);
        Frames(36);
        Assert.Equal((-131.5f, 48f), (Body("Ballon").position.x, Body("Ballon").position.y));
        Assert.Equal(-135.5f, Body("Footballeur").position.x);
    }

    [Theory]
    [InlineData("Right", "Player 1 wins!\n5 - 0")]
    [InlineData("Left", "Player 2 wins!\n0 - 5")]
    public void FiveGoalsEndTheMatch(string net, string result)
    {
        Start();
        Click("Canvas_Menu/Button_VsComputer");
        for (int goal = 0; goal < 5; goal++)
        {
            Scene.Trigger("Enter", Find("Decor0/But/" + net), Find("Ballon"));
            Frames(100);
        }
        // Five goals in the right net let player 1 win 5 - 0; five in the left net let player 2
        // win.
        Assert.Equal(result, Find("Canvas_End_Game").GetComponentInChildren<Text>().text);
        // The end screen stops time and the music and hides the game canvas.
        Assert.Equal((0f, false, false), (Time.timeScale, Find("UI/Canvas_Game").activeSelf, Music.isPlaying));
        Click("Canvas_End_Game/Button_Replay");
        Scene.Trigger("Enter", Find("Decor0/But/" + net), Find("Ballon"));
        // Replay resets the score, so one more goal reads as the first.
        Assert.Equal(net == "Right" ? "1 - 0" : "0 - 1", Text("Text_Buts"));
    }

    [Fact]
    public void MenuBackgroundMatchOnlyResetsPositionsAtFiveGoals()
    {
        Start();
        for (int goal = 0; goal < 6; goal++)
        {
            // Six goals are scored behind the menu without the menu leaving the screen.
            Scene.Trigger("Enter", Find("Decor0/But/Right"), Find("Ballon"));
            Frames(100);
        }
        Assert.True(Find("Canvas_Menu").GetComponent<Canvas>().enabled);
        Assert.False(Find("UI/Canvas_End_Game").activeSelf);
        // No end screen appears, time runs at 1, and the ball is back at its start x.
        Assert.Equal((1f, -131.5f), (Time.timeScale, Body("Ballon").position.x));
    }

    [Fact]
    public void MarkerFollowsTheBallOnlyWhileItIsAbove()
    {
        Start();
        GameObject marker = Find("CursorBall");
        Frames(1);
        // At the start the ball sits at y 48, so the marker is hidden.
        Assert.False(marker.GetComponent<SpriteRenderer>().enabled);
        Body("Ballon").position = new Vector2(-120, 70);
        Frames(1);
        Assert.True(marker.GetComponent<SpriteRenderer>().enabled);
        // With the ball at y 70 the marker is shown at the ball's x and at y 60.
        Assert.Equal((-120f, 60f), (marker.transform.position.x, marker.transform.position.y));
    }

    [Fact]
    public void DecorFitsTheDisplay()
    {
        Start();
        Display.displays[0].renderingWidth = 1280;
        Display.displays[0].renderingHeight = 1024;
        Frames(1);
        // A 1280×1024 display has an aspect of 1.25, so the decor is scaled by 1.25/1.7.
        Assert.Equal(1.25f / 1.7f, Find("Decor0").transform.localScale.x, 4);
    }

    [Theory]
    [InlineData(100, 4)]
    [InlineData(30, 2)]
    [InlineData(60, 3)]
    public void QualityFollowsTheFrameRate(int fps, int level)
    {
        Start();
        // The quality level starts at 3 and, over 300 frames, rises to 4 at 100 fps, drops to 2 at
        // 30 fps and stays at 3 at 60 fps.
        Engine.frameTime = 1.0 / fps;
        Frames(300);
        Assert.Equal(level, QualitySettings.GetQualityLevel());
    }
}
