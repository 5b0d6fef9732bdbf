// Stand-in for Unity (not the engine): camera, sprites, animator, audio and video. Nothing is drawn
// or heard; each keeps the state that the scripts set and read.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Camera : Behaviour
    {
        public int cullingMask = -1;
        public float fieldOfView = 60f;
        /// <summary>The camera on the active object tagged MainCamera.</summary>
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
        /// <summary>A plain 2D mapping: the point relative to the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => position - transform.position;
    }

    public class SpriteRenderer : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
        public int sortingOrder;
        public int sortingLayerID;
        public string sortingLayerName
        {
            get => ProjectSettings.SortingLayers[sortingLayerID];
            set => sortingLayerID = Math.Max(0, Array.IndexOf(ProjectSettings.SortingLayers, value));
        }
    }

    public struct AnimatorStateInfo
    {
        public float length;
        public float normalizedTime;
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        /// <summary>The length of the current state's clip, as the scene or prefab sets it.</summary>
        public float clipLength = 1f;
        /// <summary>A trigger that plays a clip given by the scene: clipObject is active while it plays,
        /// and clipEndMessage is sent to this object at its end (an animation event).</summary>
        public string clipTrigger;
        public float clipTriggerLength;
        public GameObject clipObject;
        public string clipEndMessage;

        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        readonly HashSet<string> triggers = new HashSet<string>();
        string state = "";
        float progress, clipRemaining = -1;

        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public float GetFloat(string name) => parameters.TryGetValue(name, out float v) ? v : 0;
        public void SetTrigger(string name)
        {
            triggers.Add(name);
            if (name == clipTrigger && clipObject != null)
            {
                clipObject.SetActive(true);
                clipRemaining = clipTriggerLength;
            }
        }
        /// <summary>Whether the trigger was set (Unity would consume it in a transition).</summary>
        public bool WasTriggered(string name) => triggers.Contains(name);
        public string CurrentState => state;
        public void Play(string stateName, int layer, float normalizedTime) { state = stateName; progress = normalizedTime; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new AnimatorStateInfo { length = clipLength / speed, normalizedTime = progress };

        internal override void Tick(float dt)
        {
            if (!enabled) { return; }
            progress += dt * speed / clipLength;
            if (clipRemaining < 0) { return; }
            clipRemaining -= dt * speed;
            if (clipRemaining <= 0)
            {
                clipRemaining = -1;
                clipObject.SetActive(false);
                foreach (MonoBehaviour m in gameObject.components.OfType<MonoBehaviour>().ToList()) { m.Send(clipEndMessage); }
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        bool playing, paused;
        public bool isPlaying => playing && !paused;
        public void Play() { playing = true; paused = false; }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { paused = playing; }
        public void UnPause() { paused = false; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached;
        /// <summary>The clip's length in seconds, set by the scene.</summary>
        public double length;
        double played = -1;
        public void Play() { played = 0; }

        internal override void Tick(float dt)
        {
            if (played < 0) { return; }
            played += dt;
            if (played >= length - 1e-4) { played = -1; loopPointReached?.Invoke(this); }
        }
    }
}
