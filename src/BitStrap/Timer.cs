/*
 * Counts time up to length and fires onTimer once per run. An elapsedTime of -1 means stopped and
 * Start sets it to 0, so OnUpdate must be called repeatedly for the timer to advance.
 */
using UnityEngine;

namespace BitStrap
{
    [System.Serializable]
    public class Timer
    {
        public float length = 1f;
        public SafeAction onTimer = new SafeAction();

        private float elapsedTime = -1f;

        public Timer() { }

        public Timer(float length)
        {
            this.length = length;
        }

        public float RemainingTime => elapsedTime < 0 ? 0 : Mathf.Max(length - elapsedTime, 0);

        public float Progress => elapsedTime < 0 ? 1 : Mathf.Clamp01(elapsedTime / length);

        public bool IsRunning => elapsedTime >= 0f;

        public void OnUpdate()
        {
            OnUpdate(Time.unscaledDeltaTime);
        }

        public void OnUpdate(float deltaTime)
        {
            if (elapsedTime >= 0f)
                elapsedTime += deltaTime;

            if (elapsedTime >= length)
            {
                // Reset happens before Call so that a Start() inside onTimer re-arms the timer.
                // Time past length is dropped: with length 1, elapsed 0.9 and delta 0.3, the timer
                // ends stopped rather than at 0.2.
                elapsedTime = -1f;
                onTimer.Call();
            }
        }

        public void Stop()
        {
            elapsedTime = -1f;
        }

        public void Start()
        {
            elapsedTime = 0f;
        }
    }
}
