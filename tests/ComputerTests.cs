/*
 * Starts a match against the computer, changes the gameplay setting from the pause screen and
 * resumes. It then checks that touching the ball sets the computer's go-to-goal flag, and which
 * net zone clears it.
 */
using UnityEngine;
using Xunit;

public class ComputerTests : GameTest
{
    [Fact]
    public void ComputerReplacedByGameplayChangeStopsHeadingForItsNetInItsOwnNetZone()
    {
        Start();
        Click("Canvas_Menu/Button_VsComputer");
        Click("Canvas_Game/Button_Pause");
        Click("Canvas_Pause/Button_Settings");
        Click("Canvas_Settings/Gameplay_Right");
        Click("Canvas_Settings/Button_Back");
        Click("Canvas_Pause/Button_Resume");
        Footballeur computer = Find("Footballeur").GetComponent<Footballeur>();
        Scene.Touch(computer.gameObject, Find("Ballon"));
        Assert.True(computer.IAMustGoToGoal);
        // Staying in the right net's zone leaves the flag set; only the left net's zone clears it
        // in the next assert.
        Scene.Trigger("Stay", Find("Decor0/But/Right"), computer.gameObject);
        Assert.True(computer.IAMustGoToGoal);
        Scene.Trigger("Stay", Find("Decor0/But/Left"), computer.gameObject);
        Assert.False(computer.IAMustGoToGoal);
    }
}
