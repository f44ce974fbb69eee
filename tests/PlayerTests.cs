/*
 * Checks the player scripts (looking, walking, the crosshair, the flashlight, grabbing and taking
 * things out of machines) by sending typed commands through Session and then reading component
 * fields and the captured output. xUnit builds a new instance for each test, so the base
 * constructor starts the game and this constructor enters the room before every test. Tests call
 * Heard() once before acting to discard earlier output, so the next Heard() returns only what the
 * action produced.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : Session
{
    public PlayerTests()
    {
        // Every test here starts in the printer room with the controls screen dismissed.
        EnterRoom();
    }

    [Fact]
    public void StoryControlCallsGateWalkingAndLooking()
    {
        var story = Script<storyHost>();
        var body = story.playerMovementScript.transform;
        var view = story.mouseLookScript.transform;

        // With controls disabled, neither looking nor one second of holding w changes anything:
        // the view keeps its forward direction and the body stays at the origin.
        story.disablePlayerControls();
        var forward = view.forward;
        Run("look cutter lever", "hold w 1");
        Assert.Equal(forward, view.forward);
        Assert.Equal(Vector3.zero, body.position);

        // Looking alone turns the view onto the lever, so the crosshair reports it, but the body
        // still does not move.
        story.enablePlayerLook();
        Run("look cutter lever", "hold w 1");
        Assert.Equal("cutter lever", story.interactionScript.interactionString);
        Assert.Equal(Vector3.zero, body.position);

        story.enablePlayerControls();
        Heard();
        Run("look printer hatch", "hold w 1");
        Assert.Contains("sound: speaker_footsteps", Heard());
        // One second of w leaves the body 4.5 units along its own forward, which is 1 s at 4.5
        // units per second, within 0.01.
        Assert.True(Vector3.Distance(body.forward * 4.5f, body.position) < 0.01f);
        // The body has turned off world forward, so walking follows the direction the view was
        // turned to.
        Assert.NotEqual(Vector3.forward, body.forward);
    }

    [Fact]
    public void CrosshairNamesTheTagWithinFourMetres()
    {
        var interaction = Script<interactionMainframe>();
        Run("look print button");
        Assert.Equal("print button", interaction.interactionString);
        // The test name puts the template log beyond four metres, and "-" is what the crosshair
        // reports when nothing is named.
        Run("look template log");
        Assert.Equal("-", interaction.interactionString);
    }

    [Fact]
    public void FlashlightTogglesWithALockout()
    {
        var torch = Script<flashlight>();
        Heard();
        Run("key f");
        Assert.True(torch.flashlightObject.activeSelf);
        Assert.Contains("sound_flashlightOn", Heard());
        // A press 0.5 s after switching on is ignored, and a press 1.1 s after it is accepted, so
        // the lockout ends between those two times.
        Run("wait 0.5", "key f");
        Assert.True(torch.flashlightObject.activeSelf);
        Run("wait 0.6", "key f");
        Assert.False(torch.flashlightObject.activeSelf);
        Assert.Contains("sound_flashlightOff", Heard());

        // This switches the light on again and waits out the lockout. After TurnOffFlashlight, the
        // next F press leaves it off and flashlightEnabled false.
        Run("wait 1.1", "key f", "wait 1.1");
        torch.TurnOffFlashlight();
        Run("wait 1.1", "key f");
        Assert.False(torch.flashlightObject.activeSelf);
        Assert.False(torch.flashlightEnabled);
    }

    [Fact]
    public void ButtonPressRunsEachFrameWithoutError()
    {
        // Only checks that the script stays enabled and that no "error" text is written while
        // looking at a button and then a crate.
        Run("look print button", "look crate", "wait 0.5");
        Assert.True(Script<ButtonPress>().enabled);
        Assert.DoesNotContain("error", Heard());
    }

    [Fact]
    public void ClicksHoldThenCarryThenDrop()
    {
        var grab = Script<grabObject>();
        var log = Game.Find("log");
        var collider = log.GetComponent<Collider>();
        Heard();
        Hold("log");
        Assert.Same(log, grab.currentObjectBeingHeld);
        Assert.Contains("sound_grab", Heard());
        Assert.False(collider.enabled);
        Assert.Equal(grab.holdLocation.transform.position, log.transform.position);
        // Each click steps grabIndex. The second click moves the log from holdLocation to
        // grabLocation within 0.2 s.
        Run("click", "wait 0.2");
        Assert.Equal(grab.grabLocation.transform.position, log.transform.position);
        // The third click drops the log: the index returns to 0, the collider is turned back on,
        // and the falling y over the next 0.1 s shows it is free again.
        Run("click", "wait 0.02");
        Assert.Equal(0, grab.grabIndex);
        Assert.True(collider.enabled);
        float y = log.transform.position.y;
        Run("wait 0.1");
        Assert.True(log.transform.position.y < y);
    }

    [Fact]
    public void TakingThingsOutOfMachinesRenamesThemAndFreesTheMachine()
    {
        var grab = Script<grabObject>();
        var printer = Script<printerHost>();
        var cutter = Script<cutterHost>();
        var pounder = Script<pounderHost>();
        var shredder = Script<shredderHost>();
        (string inMachine, string taken, string at, GameObject template, System.Func<bool> freed)[] cases =
        {
            ("money stack in printer", "money stack", "printer tray", printer.moneyStackOriginal, () => !printer.moneyStackInPrinter),
            ("money stack in cutter", "money stack", "printer tray", printer.moneyStackOriginal, () => !cutter.moneyInDrawer && !cutter.shitInDrawer),
            ("paper stack blank in cutter", "paper stack blank", "printer tray", cutter.blankStackOriginal, () => !cutter.blankInDrawer && !cutter.shitInDrawer),
            ("stack money in cutter", "stack money", "printer tray", cutter.singleOriginal_money, () => cutter.amountOfMoneyInDrawer == 7),
            ("stack paper in cutter", "stack paper", "printer tray", cutter.singleOriginal_paper, () => cutter.amountOfPaperInDrawer == 7),
            ("crate in shredder intake", "crate", "crate insert place", shredder.crateOriginal, () => !shredder.crateInserted),
            ("paper stack blank in pounder", "paper stack blank", "pounder slot", pounder.paperStackOriginal, () => !pounder.paperIsInSlot),
            ("scoop", "scoop in hand", "pounder slot", null, () => true),
        };
        // Every machine starts out occupied, and both single counts start at 8, so taking one
        // single must bring its count to 7.
        printer.moneyStackInPrinter = cutter.moneyInDrawer = cutter.blankInDrawer = shredder.crateInserted = pounder.paperIsInSlot = true;
        cutter.amountOfMoneyInDrawer = cutter.amountOfPaperInDrawer = 8;
        foreach (var (inMachine, taken, at, template, freed) in cases)
        {
            // This is set again on each pass because the cutter cases check that taking something
            // clears it.
            cutter.shitInDrawer = true;
            // The scoop already exists in the scene. Every other case gets a copy of its template,
            // named as it sits in the machine and placed at the given spot.
            var thing = template == null ? Game.Find(inMachine) : Spawn(template, inMachine, at);
            Run("wait 0.1");
            Hold(inMachine);
            Assert.Same(thing, grab.currentObjectBeingHeld);
            Assert.Equal(taken, thing.name);
            Assert.True(freed());
            // Z destroys the held thing, which frees the hands for the next case.
            Run("key z");
        }
    }

    [Fact]
    public void ZDestroysWhatIsHeld()
    {
        var grab = Script<grabObject>();
        Hold("log");
        // Destroying what is held also resets the grab step to 0 and removes the object from the
        // scene.
        Run("key z");
        Assert.Null(grab.currentObjectBeingHeld);
        Assert.Equal(0, grab.grabIndex);
        Assert.Null(Game.Find("log"));
    }
}
