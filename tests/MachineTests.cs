/*
 * Plays through the room's machines (printer, cutter, shredder, crate and scoop, pounder and
 * briefcase) with the Session helpers that hold, use, wait and look, then checks script fields,
 * counts of objects by name and the sound lines heard. xUnit builds a new instance for each fact,
 * so the constructor enters the room and fetches the six scripts again every time. Many facts set
 * script fields directly to skip setup steps and test one guard at a time, such as the conditions
 * on a button, switch or hinge.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MachineTests : Session
{
    readonly grabObject grab;
    readonly printerHost printer;
    readonly cutterHost cutter;
    readonly shredderHost shredder;
    readonly pounderHost pounder;
    readonly briefcaseHost briefcase;

    public MachineTests()
    {
        EnterRoom();
        grab = Script<grabObject>();
        printer = Script<printerHost>();
        cutter = Script<cutterHost>();
        shredder = Script<shredderHost>();
        pounder = Script<pounderHost>();
        briefcase = Script<briefcaseHost>();
    }

    /// <summary>
    /// Counts objects by exact name in Engine.Objects; the facts use it to watch a machine swap one
    /// object for others, for example one stack in the cutter becoming eight cut stacks.
    /// </summary>
    static int Count(string name) => Engine.Objects.Count(o => o.name == name);

    [Fact]
    public void PrinterPrintsAMoneyStackFromPaperAndThreeCartridges()
    {
        // A blank stack is spawned from the cutter's original and held; the first intake use
        // happens with the hatch shut and must leave paperInserted false, so the hatch has to be
        // opened before paper goes in.
        Spawn(cutter.blankStackOriginal, "paper stack blank", "pounder slot");
        Hold("paper stack blank");
        Use("printer intake");
        Assert.False(printer.paperInserted);
        Use("printer hatch");
        Use("printer intake");
        Assert.True(printer.paperInserted);
        Assert.True(printer.paperStack_inprinter.activeSelf);
        Use("printer hatch");
        // The holder is opened before the cartridges go in, because a cartridge use only counts
        // while it is open, and closed again before the switches, because a switch will not engage
        // while it is open; the next fact checks both guards.
        Use("printer color holder");
        foreach (var colour in new[] { "red", "green", "blue" })
        {
            Hold(colour + " cart");
            Use(colour + " cart printer");
        }
        Use("printer color holder");
        foreach (var colour in new[] { "red", "green", "blue" })
        {
            Use(colour + " switch printer");
        }
        // This Heard result is dropped; the Contains check below reads only a later call's text.
        Heard();
        Use("print button");
        Assert.True(printer.printingInProcess);
        // Using the hatch while printing must leave it shut.
        Use("printer hatch");
        Assert.False(printer.printerHatchOpen);
        // The two waits bracket the print time: no stack in the tray after 5.5 s, one there after
        // 6 s in all, so the stack appears after more than 5.5 s and no more than 6 s.
        Run("wait 5.5");
        Assert.Null(Game.Find("money stack in printer"));
        Run("wait 0.5");
        Assert.NotNull(Game.Find("money stack in printer"));
        Assert.Contains("sound: speaker_printing", Heard());
        // Once printing ends, the paper, cartridge and process flags are all cleared and the red
        // cartridge no longer shows in the holder, yet three carts still exist under their names.
        Assert.False(printer.paperInserted || printer.cartridgesInserted || printer.printingInProcess);
        Assert.False(printer.colorHolder_redcart.activeSelf);
        Assert.Equal(3, Count("red cart") + Count("green cart") + Count("blue cart"));
    }

    [Fact]
    public void PrinterHolderOpensOnlyWithSwitchesOffAndCartridgesNeedItOpen()
    {
        // Each holder guard is tried in turn: a cartridge is refused while the holder is shut, the
        // holder will not open with the red switch engaged, and the green switch will not engage
        // while the holder is open.
        Hold("red cart");
        Use("red cart printer");
        Assert.False(printer.printerColorHolder_redInside);
        Use("red switch printer");
        Assert.True(printer.printerSwitch_redEngaged);
        Use("printer color holder");
        Assert.False(printer.printerColorHolderOpen);
        Use("red switch printer");
        Use("printer color holder");
        Assert.True(printer.printerColorHolderOpen);
        Use("green switch printer");
        Assert.False(printer.printerSwitch_greenEngaged);
        Use("red cart printer");
        Assert.True(printer.printerColorHolder_redInside);
        // With the holder open, setting the blue switch field directly does not keep the next use
        // from closing the holder.
        printer.printerSwitch_blueEngaged = true;
        Use("printer color holder");
        Assert.False(printer.printerColorHolderOpen);
    }

    [Fact]
    public void PrintButtonWaitsForAClosedHatchAndAnEmptyTray()
    {
        // Every other precondition of printing is set directly, so only the tray and hatch vary: a
        // stack left in the tray blocks the button, so does an open hatch, and with both cleared
        // the print starts.
        printer.paperInserted = printer.printerColorHolder_redInside = printer.printerColorHolder_greenInside = printer.printerColorHolder_blueInside = true;
        printer.printerSwitch_redEngaged = printer.printerSwitch_greenEngaged = printer.printerSwitch_blueEngaged = true;
        printer.moneyStackInPrinter = true;
        Use("print button");
        Assert.False(printer.printingInProcess);
        printer.moneyStackInPrinter = false;
        printer.printerHatchOpen = true;
        Use("print button");
        Assert.False(printer.printingInProcess);
        printer.printerHatchOpen = false;
        Use("print button");
        Assert.True(printer.printingInProcess);
    }

    [Fact]
    public void CutterCutsAMoneyStackIntoEight()
    {
        // As with the printer, the intake refuses the stack until the drawer handle has opened the
        // drawer.
        Spawn(cutter.moneyStackOriginal, "money stack", "printer tray");
        Hold("money stack");
        Use("cutter drawer intake");
        Assert.False(cutter.moneyInDrawer);
        Use("cutter drawer handle");
        Assert.True(cutter.drawerOpen);
        Use("cutter drawer intake");
        Assert.True(cutter.moneyInDrawer);
        Assert.Equal(1, Count("money stack in cutter"));
        // Lowering the lever replaces the single stack with eight cut stacks and sets the drawer
        // count to 8; raising it and taking one stack leaves 7, so the count drops with each piece
        // removed.
        Use("cutter lever");
        Assert.Equal(0, Count("money stack in cutter"));
        Assert.Equal(8, Count("stack money in cutter"));
        Assert.Equal(8, cutter.amountOfMoneyInDrawer);
        Use("cutter lever");
        Assert.False(cutter.cutterDown);
        Hold("stack money in cutter");
        Assert.Equal(7, cutter.amountOfMoneyInDrawer);
    }

    [Fact]
    public void CutterCutsBlankPaperAndHoldsItsDrawerWhileDown()
    {
        Spawn(cutter.blankStackOriginal, "paper stack blank", "printer tray");
        Hold("paper stack blank");
        // Blank paper goes through the same cut and gives eight paper stacks.
        Use("cutter drawer handle");
        Use("cutter drawer intake");
        Assert.Equal(1, Count("paper stack blank in cutter"));
        Use("cutter lever");
        Assert.Equal(8, Count("stack paper in cutter"));
        Assert.Equal(0, Count("paper stack blank in cutter"));
        // The handle is used once while the cutter is down and once after the lever is raised
        // again; the drawer must be open after the first use and shut after the second.
        Use("cutter drawer handle");
        Assert.True(cutter.drawerOpen);
        Use("cutter lever");
        Use("cutter drawer handle");
        Assert.False(cutter.drawerOpen);
    }

    [Fact]
    public void ShredderTurnsALogIntoSawdustForTheCrate()
    {
        // The crate starts with 2 units. One shredded log adds 1, so after 3.5 s both the crate's
        // script, found under its name in the shredder intake, and the shredder's own count read
        // 3.
        Script<crateHost>("crate").amountOfDustInCrate = 2;
        Hold("crate");
        Use("crate intake");
        Assert.True(shredder.crateInserted);
        Assert.False(shredder.trig_crateinsert.activeSelf);
        Use("shredder switch");
        Assert.True(shredder.shredderEnabled);
        Hold("log");
        Use("log intake");
        Assert.True(shredder.logInserted);
        Assert.Null(Game.Find("log"));
        Run("wait 3.5");
        Assert.Equal(3, Script<crateHost>("crate in shredder intake").amountOfDustInCrate);
        Assert.Equal(3, shredder.crateDustAmount_shredder);
        // The log is not used up: one object named log exists again and none named log in shredder
        // remains.
        Assert.Equal(1, Count("log"));
        Assert.Equal(0, Count("log in shredder"));
        Assert.False(shredder.logInserted);
    }

    [Fact]
    public void ShredderGivesTheLogBackWhenOffOrSwitchedOffMidShred()
    {
        // With the shredder off, the log is refused and stays a single object.
        Hold("log");
        Use("log intake");
        Assert.False(shredder.logInserted);
        Assert.Equal(1, Count("log"));
        Run("wait 1");
        // The shredder is switched on and the log goes in; then a crate is picked up and the
        // switch is used again mid-shred. The crate stays in hand, logInserted clears, and after 4
        // s no log is left in the shredder and the scaler animator is back in its idle state.
        Use("shredder switch");
        Hold("log");
        Use("log intake");
        Hold("crate");
        var crate = grab.currentObjectBeingHeld;
        Use("shredder switch");
        Assert.Same(crate, grab.currentObjectBeingHeld);
        Assert.False(shredder.logInserted);
        Assert.Equal(1, Count("log"));
        Run("wait 4");
        Assert.Equal(0, Count("log in shredder"));
        Assert.Equal(1, Count("log"));
        Assert.True(shredder.logShredScaler_anim.GetCurrentAnimatorStateInfo(0).IsName("shredscaler_idle"));
    }

    [Fact]
    public void CrateShowsItsSawdustAndItsOuttakeWhileTheScoopIsHeld()
    {
        var crate = Script<crateHost>("crate");
        crate.amountOfDustInCrate = 3;
        // The dust count is set directly and the 0.1 s wait lets the scaler catch up; for 3 units
        // its local z scale must be exactly 0.0077.
        Run("wait 0.1");
        Assert.Equal(0.0077f, crate.dustScaler.transform.localScale.z);
        Assert.False(crate.crateOuttake.activeSelf);
        // The outtake shows only while the scoop is held, and holding the log after the key z
        // press hides it again.
        Hold("scoop");
        Assert.True(crate.crateOuttake.activeSelf);
        Run("key z");
        Hold("log");
        Assert.False(crate.crateOuttake.activeSelf);
        Run("key z");
        Hold("crate");
        Use("crate intake");
        // Taking the crate back from the shredder intake gives an object named crate that still
        // holds its 3 units.
        Hold("crate in shredder intake");
        Assert.Equal("crate", grab.currentObjectBeingHeld.name);
        Assert.Equal(3, grab.currentObjectBeingHeld.GetComponent<crateHost>().amountOfDustInCrate);
    }

    [Fact]
    public void ScoopMovesOneUnitFromCrateToPounder()
    {
        var crate = Script<crateHost>("crate");
        var scoop = Script<scoopHost>();
        crate.amountOfDustInCrate = 1;
        // The scoop carries one unit. With an empty scoop the outtake takes 1 from the crate (1 to
        // 0); with a full scoop it puts the unit back (0 to 1); the pounder intake empties the
        // scoop into the pounder.
        Hold("scoop");
        Use("crate outtake");
        Assert.Equal(0, crate.amountOfDustInCrate);
        Assert.True(scoop.sawdustInScoop && scoop.scoop_sawdust.activeSelf);
        Use("crate outtake");
        Assert.Equal(1, crate.amountOfDustInCrate);
        Assert.False(scoop.sawdustInScoop);
        Use("crate outtake");
        Use("pounder intake");
        Assert.Equal(1, pounder.amountOfDustInPounder);
        Assert.False(scoop.sawdustInScoop || scoop.scoop_sawdust.activeSelf);

        // At 5 units the pounder count does not rise, 5 stays 5, yet the scoop still ends empty.
        pounder.amountOfDustInPounder = 5;
        crate.amountOfDustInCrate = 1;
        Use("crate outtake");
        Use("pounder intake");
        Assert.Equal(5, pounder.amountOfDustInPounder);
        Assert.False(scoop.sawdustInScoop);
    }

    [Fact]
    public void PounderPoundsFiveUnitsIntoBlankPaper()
    {
        pounder.amountOfDustInPounder = 5;
        // The handle toggles the hatch open and shut; the switch needs it shut.
        Use("pounder handle");
        Assert.True(pounder.hatchOpen);
        Use("pounder handle");
        Assert.False(pounder.hatchOpen);
        Heard();
        Use("pounder switch");
        Assert.True(pounder.currentlyPounding);
        // After 11.5 s the 5 units are used up and a blank stack sits in the slot. Split gives one
        // piece more than there are matches, so Length - 1 = 12 means twelve down sounds, all
        // after the start beep and before the finish beep.
        Run("wait 11.5");
        Assert.True(pounder.paperIsInSlot);
        Assert.NotNull(Game.Find("paper stack blank in pounder"));
        Assert.Equal(0, pounder.amountOfDustInPounder);
        Assert.False(pounder.currentlyPounding);
        var heard = Heard();
        Assert.Equal(12, heard.Split("sound_pounderdown").Length - 1);
        Assert.True(heard.IndexOf("sound_pounderbeepstart") < heard.IndexOf("sound_pounderdown"));
        Assert.True(heard.LastIndexOf("sound_pounderdown") < heard.IndexOf("sound_pounderbeepfinish"));
    }

    [Fact]
    public void PounderSwitchOnlyClicksWhenItCannotPound()
    {
        // Pounding starts only with the hatch shut, the slot empty and exactly the 5 units the
        // facts use; each condition is broken in turn (hatch open, paper in slot, 4 units), and
        // each time the switch only plays its click.
        pounder.amountOfDustInPounder = 5;
        Use("pounder handle");
        Heard();
        Use("pounder switch");
        Assert.False(pounder.currentlyPounding);
        Assert.Contains("sound_pounderswitch", Heard());
        Use("pounder handle");
        pounder.paperIsInSlot = true;
        Use("pounder switch");
        Assert.False(pounder.currentlyPounding);
        pounder.paperIsInSlot = false;
        pounder.amountOfDustInPounder = 4;
        Use("pounder switch");
        Assert.False(pounder.currentlyPounding);
        pounder.amountOfDustInPounder = 5;
        Use("pounder switch");
        Assert.True(pounder.currentlyPounding);
        // Once pounding has started, the handle cannot open the hatch, and the switch still plays
        // its click.
        Use("pounder handle");
        Assert.False(pounder.hatchOpen);
        Heard();
        Use("pounder switch");
        Assert.Contains("sound_pounderswitch", Heard());
    }

    [Fact]
    public void BriefcaseOpensOnlyUnlatchedAndTakesAndGivesStacks()
    {
        // The hinge stays shut while either latch is engaged: after latch 1 alone it is still
        // closed, and only after latch 2 too does it open.
        Use("hinge");
        Assert.True(briefcase.briefcaseClosed);
        Use("latch 1");
        Assert.False(briefcase.briefcaseLatched1);
        Use("hinge");
        Assert.True(briefcase.briefcaseClosed);
        Use("latch 2");
        Use("hinge");
        Assert.False(briefcase.briefcaseClosed);
        PutStackInBriefcase();
        Assert.Equal(1, briefcase.amountInCase_money);
        Assert.Null(grab.currentObjectBeingHeld);
        Assert.Equal(1, Count("stack money in briefcase"));
        // Clicking at the intake hands back a stack named stack money and lowers the count to 0;
        // the copy shown in the case is gone after a 0.1 s wait.
        Run("look briefcase intake", "click");
        Assert.Equal("stack money", grab.currentObjectBeingHeld.name);
        Assert.Equal(0, briefcase.amountInCase_money);
        Run("wait 0.1");
        Assert.Equal(0, Count("stack money in briefcase"));
        Use("hinge");
        Use("latch 1");
        Assert.True(briefcase.briefcaseClosed && briefcase.briefcaseLatched1);
    }

    [Fact]
    public void BriefcaseTakesTwelveStacksAndLocksOnceTheEndingBegins()
    {
        OpenBriefcase();
        // At 11 stacks, one more fills the case to 12 and sets briefCaseFilled; the next is
        // refused and stays in hand. Only one stack object shows in the case whatever the count.
        briefcase.amountInCase_money = 11;
        PutStackInBriefcase();
        PutStackInBriefcase();
        Assert.Equal(12, briefcase.amountInCase_money);
        Assert.True(briefcase.briefCaseFilled);
        Assert.Equal(1, Count("stack money in briefcase"));
        Assert.Equal("stack money", grab.currentObjectBeingHeld.name);
        // Once the story's endReached is set, the hinge and latch no longer respond, so the case
        // stays open and unlatched.
        briefcase.storyScript.endReached = true;
        Use("hinge");
        Use("latch 1");
        Assert.False(briefcase.briefcaseClosed || briefcase.briefcaseLatched1);
    }

    [Fact]
    public void CatcherPutsWhatFallsOffTheFloorBackAtTheSpawn()
    {
        // The spawn position is read before anything moves, so it serves as the fixed target
        // below.
        var spawn = Named("item spawn").transform.position;
        Run("wait 28");
        Hold("red cart");
        var cart = grab.currentObjectBeingHeld;
        Run("hold w 4.8", "click", "wait 0.2", "click");
        // The cart is polled in 0.02 s steps, at most 200 times or 4 s, until its position equals
        // the spawn exactly; struct Equals compares each float with no tolerance.
        for (int i = 0; i < 200 && !spawn.Equals(cart.transform.position); i++)
        {
            Run("wait 0.02");
        }
        Assert.Equal(spawn, cart.transform.position);
        Assert.Equal(Vector3.zero, cart.GetComponent<Rigidbody>().velocity);
        // After s is held for 5 s, the red cart can be held again and must be the same object, not
        // a copy.
        Run("hold s 5");
        Hold("red cart");
        Assert.Same(cart, grab.currentObjectBeingHeld);
    }
}
