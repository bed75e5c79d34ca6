// Stand-in for Unity's MonoBehaviour (the engine is not here): a script with coroutines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A script component. Its coroutines run one step a frame while its object is active.
    /// </summary>
    public class MonoBehaviour : Component
    {
        internal readonly List<IEnumerator> routines = new List<IEnumerator>();

        public void StartCoroutine(IEnumerator routine)
        {
            routines.Add(routine);
        }

        /// <summary>
        /// Keeps target when the next scene is loaded.
        /// </summary>
        public static void DontDestroyOnLoad(GameObject target)
        {
            Engine.Kept.Add(target);
        }

        /// <summary>
        /// Runs each coroutine whose WaitForSeconds is over on to its next yield.
        /// </summary>
        internal void StepCoroutines()
        {
            foreach (var routine in routines.ToArray())
            {
                var wait = routine.Current as WaitForSeconds;
                if (wait != null && Time.time < wait.until)
                {
                    continue;
                }
                if (!routine.MoveNext())
                {
                    routines.Remove(routine);
                }
                else if (routine.Current is WaitForSeconds)
                {
                    ((WaitForSeconds)routine.Current).until = Time.time + ((WaitForSeconds)routine.Current).seconds;
                }
            }
        }
    }
}
