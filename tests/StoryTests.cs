/*
 * Checks the menu buttons, the timed intro, the midnight countdown and its two endings, and the
 * briefcase ending, each driven by typed commands. Unlike the player tests, these start at the
 * menu and call EnterRoom only where they need the room. A PlayerPrefs flag carries the restart
 * choice from one scene load to the next.
 */
using UnityEngine;
using Xunit;

public class StoryTests : Session
{
    /// <summary>
    /// Start resets this flag to 0. Choosing yes after midnight sets it to 1, which brings the
    /// short intro, and choosing no leaves it at 0.
    /// </summary>
    const string Restart = "player wants to restart";

    [Fact]
    public void StartButtonLoadsThePrinterRoomForAFreshStart()
    {
        // The flag is set first so the test can show that Start clears it.
        PlayerPrefs.SetInt(Restart, 1);
        Run("button Start");
        Assert.Equal("printer room", Engine.sceneName);
        Assert.Equal(0, PlayerPrefs.GetInt(Restart));
    }

    [Fact]
    public void CreditsAndBackSwapTheParentsAndHiddenButtonsCannotBeClicked()
    {
        var menu = Script<menuHost>();
        Run("button Credits");
        Assert.False(menu.menuParent.activeSelf);
        Assert.True(menu.creditsParent.activeSelf);
        // While the credits are shown, Start is hidden, so the command reports that no such button
        // exists and the scene stays on the menu.
        Run("button Start");
        Assert.Equal("menu", Engine.sceneName);
        Assert.Contains("no button Start", Heard());
        Run("button Back");
        Assert.True(menu.menuParent.activeSelf);
        Assert.False(menu.creditsParent.activeSelf);
    }

    [Fact]
    public void ExitEndsTheProgram()
    {
        Run("button Exit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void IntroRunsFromTheControlsScreenToTheTimer()
    {
        Run("button Start", "wait 0.1");
        var story = Script<storyHost>();
        var body = story.playerMovementScript.transform;
        var view = story.mouseLookScript.transform.forward;
        Run("look cutter lever", "hold w 0.5");
        Assert.True(story.controlsIntro.activeSelf);
        Assert.Equal(view, story.mouseLookScript.transform.forward);
        Assert.Equal(Vector3.zero, body.position);

        // After space, looking works but walking is still blocked.
        Run("key space", "look cutter lever", "hold w 0.5");
        Assert.False(story.controlsIntro.activeSelf);
        Assert.NotEqual(view, story.mouseLookScript.transform.forward);
        Assert.Equal(Vector3.zero, body.position);
        Heard();
        // The waits are counted from the space press. The first line plays at about 5 s, the
        // second replaces it at 11 s, the third plays at 21 s while the timer is still off, and
        // the lights, timer and 4.5 speed arrive at 27 s.
        Run("wait 5");
        Assert.Contains("sound_d1_expecting120k", Heard());
        Assert.True(story.text_d1_expecting12k.activeSelf);
        Run("wait 6");
        Assert.False(story.text_d1_expecting12k.activeSelf);
        Assert.True(story.text_d2_putmoneyinbriefcase.activeSelf);
        Assert.Contains("sound_d2_putmoneyinbriefcase", Heard());
        Run("wait 10");
        Assert.True(story.text_d3_youhave15minutes.activeSelf);
        Assert.Contains("sound_d3_youhave15minutes", Heard());
        Assert.False(story.timerEnabled);

        Run("wait 6");
        Assert.Contains("sound_lightswitch", Heard());
        Assert.True(story.lowerLightParent.activeSelf);
        Assert.True(story.digitalClock.activeSelf);
        Assert.Equal(4.5f, story.playerMovementScript.speed);
        Assert.True(story.timerEnabled);
        // The first two space presses, held for 0.1 s and then 0.2 s, leave the controls panel
        // hidden. The third press shows it, and 2 s after release it is hidden again with the hint
        // animator started.
        Input.Press("space");
        Run("wait 0.1");
        Assert.False(story.controlsAlone.activeSelf);
        Input.Release("space");
        Run("wait 1", "hold space 0.2");
        Assert.False(story.controlsAlone.activeSelf);
        Input.Press("space");
        Run("wait 0.1");
        Assert.True(story.controlsAlone.activeSelf);
        Input.Release("space");
        Run("wait 2");
        Assert.False(story.controlsAlone.activeSelf);
        Assert.True(story.spacebarHint_animator.GetBool("started"));
    }

    [Fact]
    public void ClockCountsFromQuarterToMidnight()
    {
        EnterRoom();
        var story = Script<storyHost>();
        // 28 s passes the 27 s intro, so the clock reads 23:45. Each further 60 s adds a minute:
        // 780 s is 13 minutes, reaching 23:59, and one more minute reaches 00:00.
        Run("wait 28");
        Assert.Equal("23:45", story.clock.text);
        Run("wait 60");
        Assert.Equal("23:46", story.clock.text);
        Run("wait 780");
        Assert.Equal("23:59", story.clock.text);
        Assert.False(story.midnightReached);
        Run("wait 60");
        Assert.Equal("00:00", story.clock.text);
        Assert.True(story.midnightReached);
    }

    void Midnight()
    {
        EnterRoom();
        Run("wait 28");
        var story = Script<storyHost>();
        // Setting currentTime to 61 skips the countdown, so the alarm sounds within the next 1.1 s
        // of waiting.
        story.currentTime = 61;
        Heard();
        Run("wait 1.1");
        Assert.Contains("sound: speaker_alarm", Heard());
        Run("wait 1");
        // The end transition starts a second after the alarm, and the ending text appears 3 s
        // later.
        Assert.True(story.endtransition_animator.GetBool("started"));
        Assert.False(story.endingText.activeSelf);
        Run("wait 3");
        Assert.True(story.endingText.activeSelf);
        Assert.True(story.endingTextShower.activeSelf);
    }

    [Fact]
    public void MidnightThenYesRestartsWithTheShortIntro()
    {
        Midnight();
        // Yes reloads the room with the flag set: the controls screen is skipped, looking is
        // allowed, and the lights and timer come on within 1 s.
        Run("key y", "wait 0.1");
        Assert.Equal("printer room", Engine.sceneName);
        Assert.Equal(1, PlayerPrefs.GetInt(Restart));
        var story = Script<storyHost>();
        Assert.False(story.controlsIntro.activeSelf);
        Assert.True(story.mouseLookScript.playerCanLookAround);
        Run("wait 1");
        Assert.Contains("sound_lightswitch", Heard());
        Assert.True(story.timerEnabled);
    }

    [Fact]
    public void MidnightThenNoGoesBackToTheMenu()
    {
        Midnight();
        Run("key n", "wait 0.1");
        Assert.Equal("menu", Engine.sceneName);
        Assert.Equal(0, PlayerPrefs.GetInt(Restart));
    }

    [Fact]
    public void FilledAndClosedBriefcaseBringsTheEmissaryAndTheEnding()
    {
        EnterRoom();
        var story = Script<storyHost>();
        var briefcase = Script<briefcaseHost>();
        Run("wait 28");
        OpenBriefcase();
        // Twelve stacks are enough to set briefCaseFilled.
        for (int i = 0; i < 12; i++)
        {
            PutStackInBriefcase();
        }
        Assert.True(briefcase.briefCaseFilled);
        // Closing takes hinge, latch 1, then latch 2, and the ending begins only on the second
        // latch, which also stops the timer and blanks the clock.
        Use("hinge");
        Use("latch 1");
        Assert.False(story.endReached);
        Use("latch 2");
        Assert.True(story.endReached);
        Assert.Equal("????", story.clock.text);
        Assert.False(story.timerEnabled);

        // After 6.2 s the emissary is idle with its hand out. Using the hand while holding the
        // briefcase hands it over and removes the object.
        Run("wait 6.2");
        Assert.True(story.emissary_animator.GetCurrentAnimatorStateInfo(0).IsName("emissary idle middle"));
        Assert.True(story.emissaryHand.activeSelf);
        Hold("briefcase main");
        Use("emissary hand");
        Assert.True(story.emissaryHasBriefcase);
        Assert.Null(Named("briefcase main"));
        Heard();
        // 14.1 s later the ending theme plays and both the camera and the canvas switch to the
        // ending ones. 20 s after that the game returns to the menu.
        Run("wait 14.1");
        Assert.Contains("sound: endingTheme", Heard());
        Assert.False(story.playerCamera.enabled);
        Assert.False(story.playerCanvas.enabled);
        Assert.True(story.endingCamera.enabled);
        Assert.True(story.endingCanvas.enabled);
        Run("wait 20");
        Assert.Equal("menu", Engine.sceneName);
    }
}
