/*
 * Builds the objects of the menu and of the printer room for Engine.Load. Register maps each scene
 * name to a builder. A builder clears the buttons table, makes objects through the helpers at the
 * end of the class and assigns them to the scripts' public fields. Positions given with a parent
 * are local to that parent; the rest are in world space. PrinterRoom ends by filling every sound,
 * particle and animator field still left null, so that pass must come after all the explicit
 * wiring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;

/// <summary>
/// Does Unity's part of loading the two scenes: creates only the objects and references the
/// scripts use, wired as they expect. Art, sounds, particles and animators that only play are
/// blank placeholders named after their fields. The player stands at the origin facing +z, with
/// the printer ahead, the cutter to the right, the shredder to the left and the pounder behind.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Maps a label to the object shown for it and the method to call; Game calls the method only
    /// while that object is active in the hierarchy. Each builder clears the table first, so labels
    /// from the previous scene do not carry over.
    /// </summary>
    public static readonly Dictionary<string, (GameObject button, Action click)> buttons = new Dictionary<string, (GameObject, Action)>();

    public static void Register()
    {
        // These names are the keys Engine.Load looks up, so every scene load must use one of them
        // exactly.
        Engine.Register("menu", Menu);
        Engine.Register("printer room", PrinterRoom);
    }

    static void Menu()
    {
        buttons.Clear();
        var menu = Obj("menu").AddComponent<menuHost>();
        menu.menuParent = Obj("menu parent");
        // Credits parent starts inactive, so Back counts as missing until something activates it;
        // the other three buttons sit under menu parent.
        menu.creditsParent = Obj("credits parent", active: false);
        buttons["Start"] = (Obj("Start", menu.menuParent), menu.StartGame);
        buttons["Credits"] = (Obj("Credits", menu.menuParent), menu.ShowCredits);
        buttons["Exit"] = (Obj("Exit", menu.menuParent), menu.ExitGame);
        buttons["Back"] = (Obj("Back", menu.creditsParent), menu.ShowMainMenu);
    }

    static void PrinterRoom()
    {
        buttons.Clear();
        // A 40 by 1 by 40 box centred at y -0.5, so its top is at y 0, where the player stands.
        Box(Obj("floor", null, 0, -0.5f, 0), 40, 1, 40);

        // The player: body, camera and what sits on the camera.
        var body = Obj("player");
        var movement = body.AddComponent<PlayerMovement>();
        // The camera is a child of the body, 1.6 above it, so it moves with the body.
        var cameraObject = Obj("player camera", body, 0, 1.6f, 0);
        var playerCamera = cameraObject.AddComponent<Camera>();
        var look = cameraObject.AddComponent<MouseLook>();
        look.playerBody = body.transform;
        var interaction = cameraObject.AddComponent<interactionMainframe>();
        interaction.playerCamera = playerCamera;
        var grab = cameraObject.AddComponent<grabObject>();
        grab.playerCamera = playerCamera;
        grab.playerCameraTransform = grab.playerCameraPosition = cameraObject.transform;
        // The hold and grab places are children of the camera, so they follow every turn of the
        // view.
        grab.holdLocation = Obj("hold location", cameraObject, 0.25f, -0.35f, 0.6f);
        grab.grabLocation = Obj("grab location", cameraObject, 0.3f, -0.3f, 0.45f);
        var buttonPress = cameraObject.AddComponent<ButtonPress>();
        buttonPress.PlayerCamera = playerCamera;
        buttonPress.RayCastDistance = 4;
        var torch = cameraObject.AddComponent<flashlight>();
        torch.flashlightObject = Obj("flashlight light", cameraObject, active: false);
        torch.playerCanUseFlashlight = true;

        // Templates the scripts copy: kinematic and out of reach.
        var moneyStack = Template("template money stack", 0, 0.15f, 0.05f, 0.1f);
        var blankStack = Template("template paper stack blank", 1, 0.15f, 0.05f, 0.1f);
        var singleMoney = Template("template stack money", 2, 0.08f, 0.03f, 0.06f);
        var singlePaper = Template("template stack paper", 3, 0.08f, 0.03f, 0.06f);
        var log = Template("template log", 4, 0.3f, 0.1f, 0.1f);
        // The grab script gets only the single money template; the single paper template goes to
        // the cutter and the briefcase.
        grab.singleOriginal_money = singleMoney;

        // Printer, ahead.
        var printer = Obj("printer", null, 0, 0, 1.6f).AddComponent<printerHost>();
        grab.printerScript = printer;
        printer.interactionScript = interaction;
        printer.grabScript = grab;
        printer.playerCamera = cameraObject;
        printer.printerHatch = Part("printer hatch", -0.39f, 0.95f, 1.42f);
        // Nothing here stores the intake or the print button, so they can be reached only by name
        // or tag.
        Part("printer intake", -0.26f, 0.95f, 1.42f, trigger: true);
        printer.moneyStackOriginal_spawnlocation = Obj("printer tray", null, -0.13f, 0.975f, 1.42f);
        Part("print button", 0, 0.95f, 1.42f);
        printer.printerSwitch_red = Part("red switch printer", 0.13f, 0.95f, 1.42f);
        printer.printerSwitch_green = Part("green switch printer", 0.26f, 0.95f, 1.42f);
        printer.printerSwitch_blue = Part("blue switch printer", 0.39f, 0.95f, 1.42f);
        // printerHost poses the holder at (-0.019, -0.02, -0.053) from its parent when closed.
        var holderModel = Obj("printer model", null, -0.181f, 1.08f, 1.703f);
        // Created under the printer model at the same local offset as the closed pose, so the
        // holder starts closed.
        printer.colorHolder = Part("printer color holder", -0.019f, -0.02f, -0.053f, holderModel);
        printer.colorHolder_redcart = Obj("red cart in holder", printer.colorHolder, active: false);
        printer.colorHolder_greencart = Obj("green cart in holder", printer.colorHolder, active: false);
        printer.colorHolder_bluecart = Obj("blue cart in holder", printer.colorHolder, active: false);
        // These cartridge parts on the printer have tags ending in "printer", unlike the loose
        // cartridges made further down as grabbable items.
        Part("red cart printer", 0, 1.08f, 1.65f);
        Part("green cart printer", 0.13f, 1.08f, 1.65f);
        Part("blue cart printer", 0.26f, 1.08f, 1.65f);
        printer.paperStack_inprinter = Obj("paper stack in printer", null, -0.26f, 0.9f, 1.6f, false);
        // The money stack template is the same object the cutter holds below.
        printer.moneyStackOriginal = moneyStack;

        // Cutter, to the right; cutterHost poses the drawer at (0, 0.05, -0.05) from its parent when open.
        var cutter = Obj("cutter", null, 1.6f, 0, 0).AddComponent<cutterHost>();
        grab.cutterScript = cutter;
        cutter.interactionScript = interaction;
        cutter.grabScript = grab;
        var cutterModel = Obj("cutter model", null, 1.5f, 0.95f, 0.05f);
        // The drawer starts away from the open pose named above, a hair below its parent's origin.
        cutter.drawer = Obj("cutter drawer", cutterModel, 0, -0.00013f, -0.05f);
        // The intake, the stack place and the eight single places are children of the drawer, so
        // they move with it.
        cutter.drawerIntakeTrigger = Part("cutter drawer intake", 0, 0.03f, 0.05f, cutter.drawer, 0.2f, 0.1f, 0.9f, true);
        cutter.stackSpawnLocation = Obj("cutter stack place", cutter.drawer, 0, 0.03f, 0);
        for (int i = 1; i <= 8; i++)
        {
            // Fills singleStack_spawn1 to singleStack_spawn8 by name through Set. The places run
            // along the drawer's z, from -0.3 for i 1 to 0.4 for i 8, spaced 0.1 apart.
            Set(cutter, "singleStack_spawn" + i, Obj("cutter single place " + i, cutter.drawer, 0, 0.02f, -0.4f + 0.1f * i));
        }
        Part("cutter drawer handle", -0.1f, 0, -0.6f, cutter.drawer);
        cutter.lever = Part("cutter lever", 0, 0.25f, 0.5f, cutterModel);
        cutter.cutterPiece = Obj("cutter piece", cutterModel, 0, 0, -0.0226f);
        cutter.moneyStackOriginal = moneyStack;
        cutter.blankStackOriginal = blankStack;
        cutter.singleOriginal_money = singleMoney;
        cutter.singleOriginal_paper = singlePaper;

        // Shredder, to the left, with the crate that shredderHost copies.
        var shredder = Obj("shredder", null, -1.6f, 0, 0).AddComponent<shredderHost>();
        grab.shredderScript = shredder;
        shredder.interactionScript = interaction;
        shredder.grabScript = grab;
        shredder.shredderSwitch = Part("shredder switch", -1.45f, 1.1f, -0.45f);
        shredder.trig_crateinsert = Part("crate intake", -1.45f, 0.55f, 0.45f, null, 0.3f, 0.3f, 0.3f, true);
        // The log intake is kept only by its name and tag.
        Part("log intake", -1.5f, 1.0f, 0, null, 0.3f, 0.3f, 0.3f, true);
        shredder.crateInsertLocation = Obj("crate insert place", null, -1.45f, 0.45f, 0.45f);
        shredder.logInsertLocation = Obj("log insert place", null, -1.75f, 0.7f, 0);
        shredder.logInsertLocation_false = Obj("log reject place", null, -1.1f, 0.6f, -0.3f);
        shredder.logRespawnLocation = Obj("log respawn place", null, -0.9f, 0.6f, -0.8f);
        shredder.logShredScaler = Obj("log shred scaler", null, -1.75f, 0.7f, 0);
        // The scaler's animator starts in shredscaler_idle; the transitions below link its idle,
        // shredding and standby states.
        shredder.logShredScaler_anim = Animated(shredder.logShredScaler, "shredscaler_idle");
        shredder.logShredScaler_anim.AddTransition("shredscaler_idle", "shredscaler_shredding", "shredding", true);
        shredder.logShredScaler_anim.AddTransition("shredscaler_shredding", "shredscaler_idle", "shredding", false);
        shredder.logShredScaler_anim.AddTimedTransition("shredscaler_shredding", "shredscaler_standby", 3);
        shredder.logShredScaler_anim.AddTransition("shredscaler_standby", "shredscaler_idle", "shredding", false);
        // The crate template is a full crate with its own crateHost. It sits at x -20 high above
        // the floor, away from the other templates at x 0 to 8, and is made kinematic after Crate
        // gives it a Rigidbody.
        shredder.crateOriginal = Crate("template crate", -20, 50, 0, shredder, grab);
        shredder.crateOriginal.GetComponent<Rigidbody>().isKinematic = true;
        // One log template serves both the log field and the log respawn field.
        shredder.logOriginal = shredder.logRespawnOriginal = log;
        // The crate and the log the player starts with, lying near the shredder.
        Crate("crate", -0.8f, 0.1f, 0.7f, shredder, grab);
        Item("log", -1.0f, 0.05f, -0.55f, 0.3f, 0.1f, 0.1f);

        // Pounder, behind, and the scoop on a table beside it.
        var pounder = Obj("pounder", null, 0, 0, -1.6f).AddComponent<pounderHost>();
        grab.pounderScript = pounder;
        pounder.interactionScript = interaction;
        pounder.grabScript = grab;
        Part("pounder handle", -0.3f, 1.0f, -1.4f);
        Part("pounder switch", 0.3f, 1.0f, -1.4f);
        Part("pounder intake", 0, 1.1f, -1.55f, null, 0.25f, 0.25f, 0.25f, true);
        pounder.hatch = Obj("pounder hatch", null, 0, 1.0f, -1.7f);
        // The pounder piece is a child of a model object made inline, at a small local offset.
        pounder.pounder = Obj("pounder piece", Obj("pounder model", null, 0, 1.2f, -1.6f), 0.002992091f, 0.00233f, -0.02625f);
        // trig_hatchintake is a plain object with no collider, at the hatch's position.
        pounder.trig_hatchintake = Obj("trig_hatchintake", null, 0, 1.0f, -1.7f);
        pounder.paperStackSpawnLocation = Obj("pounder slot", null, 0, 0.7f, -1.3f);
        // The same blank stack template object the cutter holds.
        pounder.paperStackOriginal = blankStack;
        Box(Obj("scoop table", null, -0.6f, 0.45f, -1.1f), 0.6f, 0.9f, 0.4f);
        // Item gives the scoop its tag, collider and Rigidbody before scoopHost is added.
        var scoop = Item("scoop", -0.6f, 0.925f, -1.1f, 0.25f, 0.05f, 0.1f).AddComponent<scoopHost>();
        // The sawdust child starts inactive and is stored in no field.
        Obj("scoop sawdust", scoop.gameObject, active: false);
        scoop.interactionScript = interaction;
        scoop.grabScript = grab;
        scoop.playerCamera = playerCamera;
        scoop.pounderScript = pounder;

        // Two sets of cartridges on a table, one set for each print.
        Box(Obj("cartridge table", null, 0.7f, 0.45f, -1.0f), 0.8f, 0.9f, 0.4f);
        string[] colours = { "red cart", "green cart", "blue cart" };
        for (int i = 0; i < 6; i++)
        {
            // i % 3 cycles red, green and blue twice. x runs from 0.4 for i 0 to 1.0 for i 5,
            // spaced 0.12 apart. Each cartridge is 0.08 tall and centred at 0.94, so it rests on
            // the 0.9-high table top.
            Item(colours[i % 3], 0.4f + 0.12f * i, 0.94f, -1.0f, 0.08f, 0.08f, 0.08f);
        }

        // The briefcase on a table, its front toward the player. briefcaseHost reads its parts by index.
        Box(Obj("briefcase table", null, 1.0f, 0.45f, 1.0f), 0.7f, 0.9f, 0.7f);
        var holder = Obj("briefcase", null, 1.0f, 0.9f, 1.0f);
        // Turning the holder 45 degrees about y turns everything under it, because Obj gives each
        // child zero local rotation.
        holder.transform.rotation = Quaternion.Euler(0, 45, 0);
        var briefcase = holder.AddComponent<briefcaseHost>();
        var main = Item("briefcase main", 0, 0, 0, 0.5f, 0.1f, 0.03f, holder);
        // Moves the main collider's centre toward the front; this is also the point Game's look
        // command aims at.
        main.GetComponent<Collider>().center = new Vector3(0, 0.05f, -0.16f);
        // The hinge, the latches and the lid are children of the lid pivot, so they turn when it
        // turns.
        var lid = Obj("lid pivot", main, 0, 0.12f, 0.175f);
        Obj("latch 1 pivot", lid, -0.15f, 0, -0.35f);
        Obj("latch 2 pivot", lid, 0.15f, 0, -0.35f);
        Part("hinge", 0, 0.03f, 0, lid, 0.1f, 0.08f, 0.06f);
        Part("latch 1", -0.15f, -0.02f, -0.36f, lid, 0.06f, 0.06f, 0.03f);
        Part("latch 2", 0.15f, -0.02f, -0.36f, lid, 0.06f, 0.06f, 0.03f);
        Part("lid", 0, 0.01f, -0.175f, lid, 0.5f, 0.02f, 0.35f);
        for (int i = 0; i < 12; i++)
        {
            // A 4 by 3 grid: i % 4 picks x -0.15, -0.05, 0.05 or 0.15, and i / 4 picks the layer
            // at y 0.03, 0.06 or 0.09, so i 5 gives stack place 6 at (-0.05, 0.06). These come
            // after the lid pivot and before the intake, and that creation order must be kept
            // because the parts are read by index.
            Obj("stack place " + (i + 1), main, -0.15f + 0.1f * (i % 4), 0.03f + 0.03f * (i / 4), -0.05f);
        }
        Part("briefcase intake", 0, 0.08f, 0, main, 0.44f, 0.06f, 0.3f, true);
        briefcase.interactionScript = interaction;
        briefcase.grabScript = grab;
        briefcase.playerCamera = playerCamera;
        briefcase.singleOriginal_money = singleMoney;
        briefcase.singleOriginal_paper = singlePaper;

        // The story: screens, subtitles, clock, the emissary and the ending.
        var story = Obj("story").AddComponent<storyHost>();
        briefcase.storyScript = story;
        story.playerMovementScript = movement;
        story.mouseLookScript = look;
        story.briefCaseScript = briefcase;
        story.interactionScript = interaction;
        story.grabScript = grab;
        story.playerCamera = playerCamera;
        story.playerCanvas = Obj("player canvas").AddComponent<Canvas>();
        story.endingCamera = Obj("ending camera").AddComponent<Camera>();
        story.endingCanvas = Obj("ending canvas").AddComponent<Canvas>();
        story.emissaryHand = Part("emissary hand", -0.8f, 1.3f, 1.3f, null, 0.15f, 0.15f, 0.15f);
        story.emissary_animator = Animated(Obj("emissary", null, -0.8f, 0, 2.5f), "emissary start");
        story.emissary_animator.AddTransition("emissary start", "emissary walking in", "emissaryGoingForward", true);
        story.emissary_animator.AddTimedTransition("emissary walking in", "emissary idle middle", 4);
        story.emissary_animator.AddTransition("emissary idle middle", "emissary walking out", "emissaryGoingBackward", true);
        story.digitalClock = Obj("digitalClock");
        // The clock text is a TMP_Text on the digitalClock object, which Game's inspect command
        // prints.
        story.clock = story.digitalClock.AddComponent<TMP_Text>();
        story.pose_walking = Obj("pose_walking");
        // Listed GameObject fields that are still null get blank objects: those on this line start
        // inactive, and those on the next line start active.
        Blanks(story, false, "controlsAlone", "text_d1_expecting12k", "text_d2_putmoneyinbriefcase", "text_d3_youhave15minutes", "lowerLightParent",
            "endingText", "endingTextShower", "pose_standing", "pose_bothhands", "pose_onehand");
        Blanks(story, true, "controlsIntro", "pose_briefcase_walking", "pose_briefcase_standing", "pose_briefcase_onehand", "wecantkeepthisupforever");

        // Under the floor and far beyond its edges, the catcher puts fallen things back.
        var catcher = Obj("item catcher", null, 0, -5, 0).AddComponent<itemCatcher>();
        // A trigger 1000 by 2 by 1000 centred at y -5, filling y -6 to -4 under the floor and far
        // past its 40 by 40 extent.
        Box(catcher.gameObject, 1000, 2, 1000).isTrigger = true;
        catcher.spawnLocation = Obj("item spawn", null, 0.3f, 0.5f, 0.5f);

        // Iterates a copy of the list, because Blanks creates new objects while the loop runs.
        foreach (var gameObject in new List<GameObject>(Engine.Objects))
        {
            foreach (var script in gameObject.GetComponents().OfType<MonoBehaviour>())
            {
                // With no names, Blanks fills only null sound, particle and animator fields; null
                // GameObject fields stay null.
                Blanks(script, true);
            }
        }
    }

    /// <summary>
    /// With a parent, local rotation and scale are reset and x, y, z are local to the parent;
    /// without one they are world coordinates. The active flag is set on the object itself, so a
    /// child of an inactive object is still inactive in the hierarchy.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        var gameObject = new GameObject(name);
        if (parent != null)
        {
            gameObject.transform.parent = parent.transform;
            gameObject.transform.localRotation = Quaternion.identity;
            gameObject.transform.localScale = Vector3.one;
        }
        gameObject.transform.localPosition = new Vector3(x, y, z);
        gameObject.SetActive(active);
        return gameObject;
    }

    /// <summary>
    /// Returns the collider so callers can make it a trigger or move its centre.
    /// </summary>
    static MeshCollider Box(GameObject gameObject, float x, float y, float z)
    {
        var collider = gameObject.AddComponent<MeshCollider>();
        collider.size = new Vector3(x, y, z);
        return collider;
    }

    // A part the player aims at, tagged as the scripts compare, by its name.
    static GameObject Part(string tag, float x, float y, float z, GameObject parent = null, float sx = 0.08f, float sy = 0.08f, float sz = 0.08f, bool trigger = false)
    {
        var part = Obj(tag, parent, x, y, z);
        part.tag = tag;
        Box(part, sx, sy, sz).isTrigger = trigger;
        return part;
    }

    /// <summary>
    /// Every grabbable item gets the tag "can be grabbed", a box collider and a Rigidbody.
    /// </summary>
    static GameObject Item(string name, float x, float y, float z, float sx, float sy, float sz, GameObject parent = null)
    {
        var item = Obj(name, parent, x, y, z);
        item.tag = "can be grabbed";
        Box(item, sx, sy, sz);
        item.AddComponent<Rigidbody>();
        return item;
    }

    /// <summary>
    /// Slot n puts the template at x = 2n, 50 up, so slot 3 sits at (6, 50, 0) and no two templates
    /// touch.
    /// </summary>
    static GameObject Template(string name, int slot, float sx, float sy, float sz)
    {
        var template = Item(name, slot * 2, 50, 0, sx, sy, sz);
        template.GetComponent<Rigidbody>().isKinematic = true;
        return template;
    }

    // A crate: child 0 its dust scaler, child 1 its outtake.
    static GameObject Crate(string name, float x, float y, float z, shredderHost shredder, grabObject grab)
    {
        var crate = Item(name, x, y, z, 0.3f, 0.2f, 0.3f);
        // Made before the outtake, which keeps the child order given in the comment above.
        Obj("dust scaler", crate, 0, 0.05f, 0);
        Part("crate outtake", 0, 0.125f, 0, crate, 0.2f, 0.05f, 0.2f);
        var host = crate.AddComponent<crateHost>();
        host.shredderScript = shredder;
        host.grabScript = grab;
        return crate;
    }

    static Animator Animated(GameObject gameObject, string state)
    {
        var animator = gameObject.AddComponent<Animator>();
        animator.state = state;
        return animator;
    }

    /// <summary>
    /// GetField finds only public fields; a name the target's type lacks gives null, and the call
    /// then throws.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field).SetValue(target, value);
    }

    // Fills the named GameObject fields, or with no names every empty sound, particle and animator field, with blanks named after the field.
    static void Blanks(MonoBehaviour script, bool active, params string[] names)
    {
        foreach (var field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            // Skips fields that are already set. With names given, it also skips any field not
            // listed; with no names, both sides of the inequality are false, so no unset field is
            // skipped here.
            if (field.GetValue(script) != null || (names.Length > 0) != Array.Exists(names, n => n == field.Name))
            {
                continue;
            }
            var type = field.FieldType;
            if (type == typeof(AudioClip))
            {
                field.SetValue(script, new AudioClip(field.Name));
            }
            else if (type == typeof(AudioSource))
            {
                // An AudioSource gets its own object and a clip, both named after the field.
                var source = Obj(field.Name).AddComponent<AudioSource>();
                source.clip = new AudioClip(field.Name);
                field.SetValue(script, source);
            }
            else if (type == typeof(ParticleSystem) || type == typeof(Animator))
            {
                var blank = Obj(field.Name);
                field.SetValue(script, type == typeof(Animator) ? blank.AddComponent<Animator>() : blank.AddComponent<ParticleSystem>());
            }
            else if (type == typeof(GameObject) && names.Length > 0)
            {
                // GameObject blanks are made only for listed names, active or inactive as asked.
                field.SetValue(script, Obj(field.Name, active: active));
            }
        }
    }
}
