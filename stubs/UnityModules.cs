// Stand-in for Unity's modules that the game imports: navigation (UnityEngine.AI), scene loading
// (UnityEngine.SceneManagement), UI components (UnityEngine.UI) and the event system
// (UnityEngine.EventSystems). Nothing is drawn; no navigation mesh: an agent walks straight to its destination.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        Vector3 target;
        bool hasDestination;

        public Vector3 destination
        {
            get { return target; }
            set
            {
                target = value;
                hasDestination = true;
            }
        }

        // Walks toward the destination and stops just within stoppingDistance.
        internal void Move(float dt)
        {
            if (!enabled || isStopped || !hasDestination)
            {
                return;
            }
            Vector3 offset = target - transform.position;
            float distance = offset.magnitude;
            float step = Math.Min(speed * dt, distance - stoppingDistance * 0.9f);
            if (step > 0f)
            {
                transform.position += offset * (step / distance);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }

        public int buildIndex { get; internal set; }
    }

    /// <summary>
    /// The build list: the host registers each scene's name with a builder, in build order. A load takes effect
    /// at the end of the frame.
    /// </summary>
    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static int active = -1;
        static int pending = -1;

        /// <summary>For the host: adds a scene to the build list, or replaces the builder of one already there.</summary>
        public static void Register(string name, Action build)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            if (index < 0)
            {
                scenes.Add(new KeyValuePair<string, Action>(name, build));
            }
            else
            {
                scenes[index] = new KeyValuePair<string, Action>(name, build);
            }
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(scenes.FindIndex(s => s.Key == sceneName), sceneName);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex, sceneBuildIndex.ToString());
        }

        static void LoadScene(int index, string asked)
        {
            if (index < 0 || index >= scenes.Count)
            {
                Debug.LogError("Scene '" + asked + "' couldn't be loaded: it is not in the build list");
                return;
            }
            pending = index;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = active < 0 ? "" : scenes[active].Key, buildIndex = active };
        }

        internal static void LoadPending()
        {
            if (pending >= 0)
            {
                active = pending;
                pending = -1;
                Engine.Load(scenes[active].Value);
            }
        }

        internal static void Reset()
        {
            active = -1;
            pending = -1;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current
        {
            get { return Object.FindObjectsOfType<EventSystem>().FirstOrDefault(); }
        }

        /// <summary>True only for a tap that the host marked as landing on the UI.</summary>
        public bool IsPointerOverGameObject(int pointerId)
        {
            return Input.overUI;
        }
    }
}
