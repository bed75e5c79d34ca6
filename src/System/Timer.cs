/*
 * Unity component that each frame counts down from startTime or up from zero and shows the time on
 * the attached UILabel. In countdown mode it sends functionName to target once when zero is
 * reached. Pause stops the count, but the label keeps refreshing.
 */
using System;
using UnityEngine;

namespace System
{

    public class Timer : MonoBehaviour
    {
        UILabel label;
        private float time;
        public float startTime = 30f;
        public bool isDown = true;
        private bool isPaused;
        private bool isEnd;
        public GameObject target;
        public string functionName;
        // Use this for initialization
        void Start()
        {
            time = isDown ? startTime : 0;
            label = GetComponent<UILabel>();
        }

        // Update is called once per frame
        void Update()
        {
            if (isEnd)
            {
                return;
            }
            if (!isPaused)
            {
                
                if (isDown)
                {
                    // Clamping at exactly 0 lets the equality test below fire.
                    time = Math.Max(0.0f, time - Time.deltaTime);
                }
                else
                {
                    time += Time.deltaTime;
                }
            }
            if (time == 0 && isDown)
            {
                target.SendMessage(functionName);
                // Stops all later updates, so the message is sent only once.
                isEnd = true;
            }
            int seconds = (int) time;
            // Tenths are truncated, so 12.37 seconds shows as 12'3.
            int tenths = (int) ((time - seconds) * 10);
            label.text = seconds.ToString("00") + "'" + tenths.ToString("0");
        }

        public void Pause()
        {
            isPaused = true;
        }
    }
}
