/*
 * Changes each setting through the settings screen and checks its effect on the physics, the sound
 * and the saved file. It then restarts on the same folder to see the file read back. The rotation
 * speeds form a five-step ring, and a missing or broken file leaves the defaults.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : GameTest
{
    [Fact]
    public void SettingsChangeTheGameAndTheBackButtonSavesThemForTheNextStart()
    {
        Start();
        Click("Canvas_Menu/Button_Settings");
        Assert.Equal(("Free", "No", "Max"), (Text("Gameplay_Variable"), Text("Jump_Variable"), Text("Rotation_Variable")));
        Assert.Equal(104 / 255f, Find("Setting_Title").GetComponent<Text>().color.r, 3);
        // In free mode the jump option's buttons take no click.
        Assert.False(Click("Setting_Jump/Button_Left"));
        Click("Canvas_Settings/Gameplay_Left");
        // Jump mode sets gravity to -9.81 (free mode's default is -4.75), and the Max rotation
        // gives a ground gravity scale of 1100.
        Assert.Equal(("Jump", -9.81f, 1100f), (Text("Gameplay_Variable"), Physics2D.gravity.y, Body("Footballeur2/GroundGravityFall").gravityScale));
        Click("Setting_Jump/Button_Right");
        Assert.Equal("Yes", Text("Jump_Variable"));
        Click("Canvas_Settings/Rotation_Right");
        Assert.Equal(("Mini", 150f), (Text("Rotation_Variable"), Body("Footballeur/GroundGravityFall").gravityScale));
        Click("Canvas_Settings/Button_Music");
        Click("Canvas_Settings/Button_Sound");
        Assert.True(Find("Button_Music/Off_Mask").activeSelf && Find("Button_Sound/Off_Mask").activeSelf);
        // Music off sets the volume to 0 but the music keeps playing.
        Assert.Equal((0f, true), (Music.volume, Music.isPlaying));
        Click("Canvas_Settings/Button_Back");
        Assert.True(Find("Canvas_Menu").GetComponent<Canvas>().enabled);
        // The fields are, in the order read back below: gameplay 0 for Jump, add-jump True,
        // rotation speed 2.5 for Mini, music 0 and sound 0; the last three keep their values.
        Assert.Equal("0;True;2.5;0;0;0;8;9", File.ReadAllText(Path.Combine(dataPath, "settings.txt")).Trim());

        // A second start on the same folder reads the saved file.
        Start();
        Assert.Equal((0, true, "Mini", 0, 0), (Menu.gameplay, Menu.addJumpToSpeed, Menu.rotationSpeed.name, Menu.musicOn, Menu.soundOn));
        Assert.Equal(-9.81f, Physics2D.gravity.y);
    }

    [Fact]
    public void BackButtonFromThePauseReturnsToThePause()
    {
        Start();
        Click("Canvas_Menu/Button_1v1");
        Click("Canvas_Game/Button_Pause");
        Click("Canvas_Pause/Button_Settings");
        Click("Canvas_Settings/Rotation_Left");
        Click("Canvas_Settings/Button_Back");
        Assert.True(Find("UI/Canvas_Pause").activeSelf);
        Assert.False(Find("UI/Canvas_Settings").activeSelf);
        Assert.True(File.Exists(Path.Combine(dataPath, "settings.txt")));
    }

    [Fact]
    public void RotationSpeedsFormARing()
    {
        Menu.RotationSpeed max = Menu.RotationSpeed.initRotationSpeed();
        Assert.Equal("Mini", max.next.name);
        Assert.Equal(max, max.next.previous);
        Assert.Equal("High", max.previous.name);
        // Max (20) leads to Mini (2.5), then 5, then Normal (10), then High (15), and back to Max.
        Assert.Equal(new[] { 2.5f, 5f, 10f, 15f, 20f }, new[] { max.next, max.next.next, max.next.next.next, max.previous, max }.Select(r => r.speed));
        Assert.Equal("Normal", Menu.RotationSpeed.getRotationSpeedFromSpeed(10).name);
        // A speed that is not in the ring, such as 7, finds nothing.
        Assert.Null(Menu.RotationSpeed.getRotationSpeedFromSpeed(7));
    }

    [Theory]
    [InlineData(null)]
    [InlineData("garbage;True")]
    public void MissingOrBrokenSettingsFileLeavesTheDefaults(string content)
    {
        if (content != null) File.WriteAllText(Path.Combine(dataPath, "settings.txt"), content);
        Start();
        Assert.Equal((1, false, "Max", 1, 0, 8, "Man/Man1"), (Menu.gameplay, Menu.addJumpToSpeed, Menu.rotationSpeed.name, Menu.musicOn, Menu.decorIndex, Menu.persoIndex, Menu.perso2));
        // With the defaults the gameplay is 1, free mode, with gravity -4.75.
        Assert.Equal(-4.75f, Physics2D.gravity.y);
    }
}
