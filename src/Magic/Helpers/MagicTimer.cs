using System;
using System.Collections;
using UnityEngine;

namespace Magic.Helpers
{
    /// <summary>
    /// Countdown advanced by a coroutine on a MonoBehaviour. Values only change while that
    /// behaviour runs coroutines.
    /// </summary>
    public class MagicTimer
    {
        private bool initTimer = false;
        private bool started = false;
        private float totalTimeInSeconds = 0;
        private float remainningTime = 0.0f;
        private float elapsedTime = 0.0f;
        private Coroutine run;
        private MonoBehaviour runner;

        private bool useFixedUpdate = false;
        private WaitForFixedUpdate waitFixUpt = new WaitForFixedUpdate();

        /// <summary>
        /// Return a timer. Coroutine used: TimerRoutine
        /// </summary>
        /// <param name="behavior"> Coroutine launcher activity</param>
        /// <param name="timeInSeconds">Countdown</param>
        /// <param name="immediateStart">Timer starts when Init is called ? If not, you have to call manually "StartTimer" </param>
        /// <param name="timer">Instance of timer</param>
        /// <param name="useFixUpt">Use in waitForSecondsRealtim replace by waitforfixupdate </param>
        /// <returns></returns>
        public static MagicTimer Init(MonoBehaviour behavior, float timeInSeconds, bool immediateStart , MagicTimer timer = null, bool useFixUpt = false)
        {
            MagicDebug.Assert(timeInSeconds < 0, "Try to set a negative Totaltime on MagicTimer. That's bad.");
            // A reused timer is stopped first, so started, remaining and elapsed are cleared
            // before the new total is set.
            if (timer == null)
                timer = new MagicTimer();
            else
                timer.StopTimer();
            timer.SetTotaltime(timeInSeconds);
            timer.TimerIsNowInit();
            if (immediateStart)
            {
                timer.StartTimer();
            }



            // Stops the previous coroutine so the same timer is not advanced twice per frame.
            if (timer.runner != null && timer.run != null)
            {
                timer.runner.StopCoroutine(timer.run);
            }
            timer.useFixedUpdate = useFixUpt;
            timer.runner = behavior;
            timer.run = behavior.StartCoroutine(timer.TimerRoutine());
            return timer;
        }

        //to be used in a game object somewhere to make it run every frames
        public IEnumerator TimerRoutine()
        {
            while (this != null)
            {
                if (initTimer && started)
                {
                    elapsedTime += Time.deltaTime;
                    // Remaining is clamped at zero while elapsed keeps growing. Example: a total
                    // of 1 after 1.5 s gives elapsed 1.5 and remaining 0.
                    remainningTime = Math.Max(0.0f, remainningTime - Time.deltaTime);
                }
                if (useFixedUpdate)
                {
                    yield return waitFixUpt;
                }
                else
                {
                    yield return null;
                }

            }
        }

        private void TimerIsNowInit()
        {
            initTimer = true;
        }

        //---------------------------- Getters / Setters ------------------------------------

        public float GetRemainingTime()
        {
            return remainningTime;
        }

        public void ResetElapsedTime()
        {
            elapsedTime = 0;
        }

        public float GetElapsedTime()
        {
            return elapsedTime;
        }

        public bool IsTimerStarted()
        {
            return started;
        }

        public float GetTotaltime()
        {
            return totalTimeInSeconds;
        }

        public void SetTotaltime(float time)
        {
            MagicDebug.Assert(time < 0, "Try to set a negative Totaltime on MagicTimer. That's bad.");
            totalTimeInSeconds = time;
        }

        public bool IsElapsed()
        {
            // False before StartTimer and after StopTimer, even though remaining is 0 in both
            // states.
            return (started && GetRemainingTime() <= 0.0f);
        }
        //--------------------------------------------------------------------------

        /// <summary>
        /// Start the timer, Remaining time = total time / Elapsed time = 0
        /// </summary>
        public void StartTimer()
        {
            MagicDebug.Assert(!initTimer, "Timer not initialised. Use MagicTimer.Init(...) for timer definition.");
            // Calling this on a running timer restarts it from the full total.
            started = true;
            elapsedTime = 0.0f;
            remainningTime = totalTimeInSeconds;
        }

        /// <summary>
        /// to be use indepedantly of the one use in timer routine. Stop Timer immediatly without reseting the Totaltime
        /// </summary>
        public void StopTimer()
        {
            // Keeps the total and the coroutine. The routine skips ticking while started is false.
            started = false;
            remainningTime = 0;
            elapsedTime = 0;
        }


        /// <summary>
        /// to be use indepdantly of the one Use in TimerRoutine. Stop the timer and restart it  with previous Total Time to zero so Remaining time = total time / Elapsed time = 0
        /// </summary>
        public void ResetTimer()
        {
            MagicDebug.Assert(!initTimer, "Timer not initialised. Use MagicTimer.Init(...) for timer definition.");
            StopTimer();
            StartTimer();
        }

        /// <summary>
        /// to be use indepdantly of the one Use in TimerRoutine. Stop the timer and restart it with given Total Time and Set ElapsedTime to zeroso ... Remaining time = Time / Elapsed time = 0
        /// </summary>
        /// <param name="newTotalTime">New timer duration</param>
        /// <param name="behavior">obj containing StratCoroutine so the timer can tick every Time.deltatime</param>
        /// <param name="startTimer">Start timer or let it to the given function ?</param>
        public void ResetTimer(float newTotalTime, MonoBehaviour behavior = null, bool startTimer = true)
        {
            MagicDebug.Assert(!initTimer, "Timer not initialised. Use MagicTimer.Init(...) for timer definition.");
            StopTimer();
            // The total must be set before StartTimer, which copies it into the remaining time.
            SetTotaltime(newTotalTime);
            if (startTimer)
            {
                StartTimer();
            }
            // Without a behaviour, any existing coroutine keeps ticking this timer.
            if(behavior != null)
            {
                if (runner != null && run != null)
                {
                    runner.StopCoroutine(run);
                }
                runner = behavior;
                run = behavior.StartCoroutine(TimerRoutine());
            }
            
        }
    }
}
