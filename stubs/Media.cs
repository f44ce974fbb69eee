// Stand-in for the Unity engine: sound, animators, particles, cameras, canvases and TextMeshPro text.
// Sounds are this stand-in's device: each one played writes a line naming its clip.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
            Engine.Sound(clip);
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            Engine.Sound(oneShot);
        }
    }

    // Particles only show, so playing and stopping them changes nothing here.
    public class ParticleSystem : Component
    {
        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    public class Camera : Behaviour
    {
    }

    public class Canvas : Behaviour
    {
    }

    public struct AnimatorStateInfo
    {
        readonly string state;

        internal AnimatorStateInfo(string state)
        {
            this.state = state;
        }

        public bool IsName(string name) => name == state;
    }

    /// <summary>
    /// A small state machine, set up by the scene as Unity's animator asset would be: a default
    /// state and transitions taken when a bool parameter has a value or when a state has run for
    /// its length.
    /// </summary>
    public class Animator : Behaviour
    {
        public string state = "default";
        public float stateTime;
        public Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        public List<(string from, string to, string parameter, bool value, float length)> transitions = new List<(string, string, string, bool, float)>();

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public bool GetBool(string name) => parameters.TryGetValue(name, out var value) && value;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);

        public void AddTransition(string from, string to, string parameter, bool value)
        {
            transitions.Add((from, to, parameter, value, 0));
        }

        public void AddTimedTransition(string from, string to, float length)
        {
            transitions.Add((from, to, null, false, length));
        }

        internal void Step(float deltaTime)
        {
            stateTime += deltaTime;
            foreach (var t in transitions)
            {
                if (t.from == state && (t.parameter == null ? stateTime >= t.length - 1e-4f : GetBool(t.parameter) == t.value))
                {
                    state = t.to;
                    stateTime = 0;
                    return;
                }
            }
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text;
    }
}
