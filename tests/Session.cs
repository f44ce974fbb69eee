using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the start program does and drives it with the same typed commands.</summary>
public abstract class Session
{
    readonly StringWriter output = new StringWriter();
    int heard;

    protected Session()
    {
        Engine.Out = output;
        Game.Start();
    }

    protected static void Run(params string[] commands)
    {
        foreach (var command in commands)
        {
            Game.Run(command);
        }
    }

    // Into the printer room, past the controls screen, with looking allowed.
    protected static void EnterRoom()
    {
        Run("button Start", "key space");
    }

    protected static void Hold(string name)
    {
        Run("look " + name, "click", "wait 0.2");
    }

    protected static void Use(string name)
    {
        Run("look " + name, "key e");
    }

    protected static void OpenBriefcase()
    {
        Use("latch 1");
        Use("latch 2");
        Use("hinge");
    }

    // A stack taken as the briefcase hands one out, then put in at its intake.
    protected static void PutStackInBriefcase()
    {
        Script<grabObject>().briefcaseGrab_money();
        Run("wait 0.2");
        Use("briefcase intake");
    }

    // What was written since the last call.
    protected string Heard()
    {
        var text = output.ToString();
        var news = text.Substring(heard);
        heard = text.Length;
        return news;
    }

    protected static T Script<T>(string objectName = null) where T : MonoBehaviour
    {
        return Engine.Objects.Where(o => objectName == null || o.name == objectName).SelectMany(o => o.GetComponents()).OfType<T>().First();
    }

    protected static GameObject Named(string name) => Engine.Objects.FirstOrDefault(o => o.name == name);

    protected static GameObject Spawn(GameObject template, string name, string at)
    {
        var copy = Object.Instantiate(template);
        copy.name = name;
        copy.transform.position = Named(at).transform.position;
        return copy;
    }
}
