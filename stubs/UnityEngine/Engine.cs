// Not a Unity type: the least of the engine's own work that the example drives, loading a scene
// and stepping a frame.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The scene's objects and the frame loop.
    /// </summary>
    public static class Engine
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        internal static readonly List<GameObject> Kept = new List<GameObject>();
        internal static string pendingScene;

        /// <summary>
        /// Every object of the loaded scene and those kept by DontDestroyOnLoad.
        /// </summary>
        public static readonly List<GameObject> Objects = new List<GameObject>();

        /// <summary>
        /// Builds the named scene's objects.
        /// </summary>
        public static Action<string> SceneBuilder;

        /// <summary>
        /// Replaces every object not kept by DontDestroyOnLoad with the named scene.
        /// </summary>
        public static void Load(string scene)
        {
            pendingScene = null;
            Objects.RemoveAll(o => !Kept.Contains(o));
            SceneBuilder(scene);
        }

        /// <summary>
        /// One frame: a pending scene load, Start once for each newly active component, then
        /// Update, OnGUI and the coroutines.
        /// </summary>
        public static void Step()
        {
            if (pendingScene != null)
            {
                Load(pendingScene);
            }
            var now = (float)clock.Elapsed.TotalSeconds;
            Time.deltaTime = now - Time.time;
            Time.time = now;
            var active = Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();
            foreach (var component in active.Where(c => !c.started))
            {
                component.started = true;
                component.Send("Start", null);
            }
            foreach (var component in active)
            {
                component.Send("Update", null);
            }
            foreach (var component in active)
            {
                component.Send("OnGUI", null);
            }
            foreach (var behaviour in active.OfType<MonoBehaviour>())
            {
                behaviour.StepCoroutines();
            }
        }
    }
}
