/*
 * Plays the scenes from text commands without Unity. Start registers the scenes and loads the
 * menu, and Main hands each console line to Run until a command sets Engine.quit or input runs
 * out. Run turns each command into stub input followed by whole engine frames, because Input
 * clears key presses, clicks and mouse motion at the end of every frame. Find and Look locate
 * objects relative to the MouseLook camera, and Inspect prints an object's state by reflection.
 */
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;

/// <summary>
/// Plays the scenes from typed commands, one a line: look NAME, key K, hold K SECONDS, click,
/// wait SECONDS, button LABEL, inspect NAME, quit. What happens is written to Engine.Out.
/// </summary>
public static class Game
{
    public static void Start()
    {
        Engine.quit = false;
        Scenes.Register();
        Engine.Load("menu");
    }

    public static void Main()
    {
        Start();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    public static void Run(string line)
    {
        // Splits only at the first space, so "hold e 2" gives the command "hold" and the argument
        // "e 2", and a button label with spaces stays whole.
        var words = line.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "look":
                Look(argument);
                break;
            // The key stays down for one frame, where GetKeyDown sees it, and is released in the
            // next frame, where GetKeyUp sees it.
            case "key":
                Input.Press(argument);
                Frames(1);
                Input.Release(argument);
                Frames(1);
                break;
            case "hold":
                var parts = argument.Split(' ');
                Input.Press(parts[0]);
                Wait(float.Parse(parts[1]));
                Input.Release(parts[0]);
                Frames(1);
                break;
            case "click":
                Input.Click();
                Frames(1);
                break;
            case "wait":
                Wait(float.Parse(argument));
                break;
            case "button":
                // A button counts only while its object is active in the hierarchy, so a button
                // under an inactive parent is reported as missing.
                if (Scenes.buttons.TryGetValue(argument, out var button) && button.button.activeInHierarchy)
                {
                    button.click();
                    Frames(1);
                }
                else
                {
                    Engine.Out.WriteLine("no button " + argument);
                }
                break;
            case "inspect":
                Inspect(argument);
                break;
            case "quit":
                Engine.quit = true;
                break;
            case "":
                break;
            default:
                Engine.Out.WriteLine("unknown command " + words[0]);
                break;
        }
    }

    static void Wait(float seconds)
    {
        // Rounds to whole frames: at the 0.02 step, 1 second is 50 frames and 0.005 seconds is
        // none.
        Frames((int)Math.Round(seconds / Engine.step));
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count && !Engine.quit; i++)
        {
            Engine.Frame();
        }
    }

    // The nearest active object of that name to the player's camera.
    public static GameObject Find(string name)
    {
        var eye = Eye();
        // With no MouseLook, as in the menu, every distance is 0, and the first match in creation
        // order wins because OrderBy keeps ties in their original order.
        return Engine.Objects.Where(o => o.name == name && o.activeInHierarchy)
            .OrderBy(o => eye == null ? 0 : Vector3.Distance(o.transform.position, eye.transform.position)).FirstOrDefault();
    }

    static MouseLook Eye() => Engine.Objects.SelectMany(o => o.GetComponents()).OfType<MouseLook>().FirstOrDefault();

    // Moves the mouse so that MouseLook turns the view onto the object's box, then lets two frames pass so every script sees the new view.
    static void Look(string name)
    {
        var target = Find(name);
        var eye = Eye();
        if (target == null || eye == null)
        {
            Engine.Out.WriteLine("nothing to look at called " + name);
            return;
        }
        var box = target.GetComponent<Collider>();
        // Aims at the collider's centre in world space when the object has a collider, and
        // otherwise at the object's origin.
        var to = (box == null ? target.transform.position : target.transform.TransformPoint(box.center)) - eye.transform.position;
        var forward = eye.transform.forward;
        // Yaw is the difference of the two headings, each measured from +z toward +x, wrapped into
        // -180..180: a raw 350 becomes -10, the shorter turn.
        double yaw = Degrees(Math.Atan2(to.x, to.z) - Math.Atan2(forward.x, forward.z));
        yaw -= 360 * Math.Round(yaw / 360);
        // Pitch is how far the target lies below the current view. MouseLook subtracts mouse Y
        // times sensitivity from its tilt, hence the minus sign, and it clamps the tilt to ±90.
        double pitch = Degrees(Math.Asin(forward.y) - Math.Atan2(to.y, Math.Sqrt(to.x * to.x + to.z * to.z)));
        // Dividing by mouseSensitivity undoes MouseLook's multiply. The motion lasts only one
        // frame and does nothing unless playerCanLookAround is set.
        Input.MoveMouse((float)(yaw / eye.mouseSensitivity), (float)(-pitch / eye.mouseSensitivity));
        Frames(2);
    }

    static double Degrees(double radians) => radians * 180 / Math.PI;

    static void Inspect(string name)
    {
        // Falls back to any object of that name, including inactive ones, which Find skips.
        var target = Find(name) ?? Engine.Objects.FirstOrDefault(o => o.name == name);
        if (target == null)
        {
            Engine.Out.WriteLine("nothing called " + name);
            return;
        }
        Engine.Out.WriteLine($"{name}: active {target.activeInHierarchy}, position {target.transform.position}");
        foreach (var script in target.GetComponents().OfType<MonoBehaviour>())
        {
            // DeclaredOnly lists only the fields of the script's own class, not inherited ones.
            foreach (var field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                Engine.Out.WriteLine($"  {script.GetType().Name}.{field.Name} = {field.GetValue(script) ?? "null"}");
            }
        }
        foreach (var text in target.GetComponents().OfType<TMP_Text>())
        {
            Engine.Out.WriteLine($"  TMP_Text.text = {text.text}");
        }
        foreach (var view in target.GetComponents().OfType<Behaviour>().Where(b => b is Camera || b is Canvas))
        {
            Engine.Out.WriteLine($"  {view.GetType().Name}.enabled = {view.enabled}");
        }
    }
}
