/*
 * Singleton that runs timed callbacks. Each entry is a DelayableData record taken from a pool and
 * stored in the active list. Update counts a finite entry's currentTime down, scaled or unscaled,
 * and calls PerformActionEveryFrame while it runs. When currentTime reaches zero it calls
 * PerformActionAtEnd and the Action, then returns the record to the pool. Infinite entries count
 * up and end only through EndThis or RemoveDelayable. FixedUpdate forwards per-step calls to
 * IFixedDelayable targets. Entries can be found by an id string, or by the record that the Add
 * methods return.
 */
using System;
using System.Collections.Generic;
using Magic.Helpers;
using UnityEngine;

    public class DelayableManager : SingletonMagic<DelayableManager>
    {
        private const int BASE_POOL_SIZE = 10;
        /// <summary>
        /// currentTime is the remaining time for finite entries and the elapsed time for infinite
        /// ones. totalTime is the starting duration, and 0 for infinite entries.
        /// </summary>
        public class DelayableData
        {
            public IDelayable delayable;
            public Action toDo;
            public float currentTime;
            public object param;
            public bool everyFrame;
            public float totalTime;
            public bool unscaled;
            public bool infinite = false;
            public string id = "";
        }

        /// <summary>
        /// Free records. Awake fills it with 10, the Add methods take from index 0, and a new
        /// record is created when the pool is empty.
        /// </summary>
        private List<DelayableData> dataPool = new List<DelayableData>(BASE_POOL_SIZE);
        private List<DelayableData> activeDeleyable = new List<DelayableData>(BASE_POOL_SIZE);

        public override void Awake()
        {
            base.Awake();
            for (int i=0;i< BASE_POOL_SIZE; i++)
            {
                this.dataPool.Add(new DelayableData());
            }
        }

        public static DelayableData AddDelayable(IDelayable delayable, float time, object param, bool everyFrame = false, bool unscaled = false, string id = "")
        {
            RemoveFrontNull();
            lock(singleton.dataPool)
            {
                lock(singleton.activeDeleyable)
                {
                    // Reuses the front pool record or creates a new one. forgetFirst records which
                    // case applied, so RemoveAt(0) runs only when a pooled record was taken.
                    var newData = singleton.dataPool.Count <= 0 ? new DelayableData() : singleton.dataPool[0];
                    bool forgetFirst = singleton.dataPool.Count > 0;
                    newData.delayable = delayable;
                    newData.toDo = null;
                    newData.currentTime = time;
                    newData.param = param;
                    newData.everyFrame = everyFrame;
                    newData.totalTime = time;
                    newData.unscaled = unscaled;
                    // Every field is reassigned because pooled records keep the values of their
                    // previous use.
                    newData.infinite = false;
                    newData.id = id;

                    singleton.activeDeleyable.Add(newData);
                    if (forgetFirst)
                        singleton.dataPool.RemoveAt(0);

                    return newData;
                }
            }
        }

        /// <summary>
        /// Infinite entries start at 0 and count up. unscaled is forced to false, so they always
        /// advance with Time.deltaTime.
        /// </summary>
        public static DelayableData AddInfiniteDelayable(IDelayable delayable, object param, bool everyFrame = false, string id = "")
        {
            RemoveFrontNull();
            lock (singleton.dataPool)
            {
                lock (singleton.activeDeleyable)
                {
                    var newData = singleton.dataPool.Count <= 0 ? new DelayableData() : singleton.dataPool[0];
                    bool forgetFirst = singleton.dataPool.Count > 0;
                    newData.delayable = delayable;
                    newData.toDo = null;
                    newData.currentTime = 0;
                    newData.param = param;
                    newData.everyFrame = everyFrame;
                    newData.totalTime = 0;
                    newData.unscaled = false;
                    newData.infinite = true;
                    newData.id = id;

                    singleton.activeDeleyable.Add(newData);
                    if (forgetFirst)
                        singleton.dataPool.RemoveAt(0);

                    return newData;
                }
            }
        }

        public static DelayableData AddDelayable(Action toDo, float time, bool unscaled = false,string id ="", bool everyFrame = false)
        {
            RemoveFrontNull();
            lock (singleton.dataPool)
            {
                lock (singleton.activeDeleyable)
                {
                    var newData = singleton.dataPool.Count <= 0 ? new DelayableData() : singleton.dataPool[0];
                    bool forgetFirst = singleton.dataPool.Count > 0;
                    newData.delayable = null;
                    newData.toDo = toDo;
                    newData.currentTime = time;
                    newData.param = null;
                    newData.everyFrame = everyFrame;
                    newData.totalTime = time;
                    newData.unscaled = unscaled;
                    newData.id = id;
                    newData.infinite = false;

                    singleton.activeDeleyable.Add(newData);
                    if (forgetFirst)
                        singleton.dataPool.RemoveAt(0);

                    return newData;
                }
            }
        }

        /// <summary>
        /// Removes only leading null entries from both lists. Nulls further in are left in place.
        /// </summary>
        private static void RemoveFrontNull()
        {
            lock (singleton.dataPool)
            {
                while (singleton.dataPool.Count > 0 && singleton.dataPool[0] == null)
                {
                    singleton.dataPool.RemoveAt(0);
                }
            }
            lock (singleton.activeDeleyable)
            {
                while (singleton.activeDeleyable.Count > 0 && singleton.activeDeleyable[0] == null)
                {
                    singleton.activeDeleyable.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Returns the first active entry with that id. Entries added without an id all share "",
        /// so an id of "" matches the first of them.
        /// </summary>
        private DelayableData GetDelayableWithId(string id)
        {
            for (int i=0;i<singleton.activeDeleyable.Count;i++)
            {
                if (singleton.activeDeleyable[i].id == id)
                    return singleton.activeDeleyable[i];
            }
            return null;
        }

        /// <summary>
        /// Runs the end actions immediately, whatever time is left, and works for infinite entries
        /// too.
        /// </summary>
        public static void EndThis(string id)
        {
            var data = singleton.GetDelayableWithId(id);
            if (data != null)
            {
                int currDataIndex = singleton.activeDeleyable.IndexOf(data);
                if (currDataIndex >= 0)
                    singleton.EndOfDeleyable(currDataIndex);
            }
        }

        public static void RemoveDelayable(string id)
        {
            var data = singleton.GetDelayableWithId(id);
            if (data != null)
            {
                lock(singleton.dataPool)
                {
                    lock (singleton.activeDeleyable)
                    {
                        if (!singleton.dataPool.Contains(data))
                            singleton.dataPool.Add(data);
                        else
                            MagicDebug.DebugLogError("Delayable Manager : Delayable Data already exist in the pool.\nStacktrace :\n"+StackTraceUtility.ExtractStackTrace());
                        singleton.activeDeleyable.Remove(data);
                    }
                }
            }
        }

        /// <summary>
        /// Same as the id overload but by record. A null record is ignored.
        /// </summary>
        public static void RemoveDelayable(DelayableData delayable)
        {
            if (delayable != null)
            {
                lock (singleton.dataPool)
                {
                    lock (singleton.activeDeleyable)
                    {
                        singleton.activeDeleyable.Remove(delayable);
                        if (!singleton.dataPool.Contains(delayable))
                            singleton.dataPool.Add(delayable);
                        else
                            MagicDebug.DebugLogError("Delayable Manager : Delayable Data already exist in the pool.\nStacktrace :\n" + StackTraceUtility.ExtractStackTrace());

                    }
                }
            }
        }

        /// <summary>
        /// Entries added by callbacks during this loop are appended and visited in the same frame,
        /// because Count is read again on every pass.
        /// </summary>
        public void Update ()
        {
            RemoveFrontNull();
            for (int i = 0; i < activeDeleyable.Count; i++)
            {
                if (activeDeleyable[i].infinite)
                {
                    activeDeleyable[i].currentTime += (activeDeleyable[i].unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
                    // Exceptions from per-frame callbacks are logged and caught so one failing entry
                    // can't stop the others.
                    try
                    {
                        if (activeDeleyable[i].everyFrame && activeDeleyable[i].delayable != null)
                        {
                            activeDeleyable[i].delayable.PerformActionEveryFrame(activeDeleyable[i].param, activeDeleyable[i].currentTime,activeDeleyable[i].totalTime);
                        }
                    }
                    catch (Exception e)
                    {
                        MagicDebug.DebugLogException(e);
                    }
                }
                else if (activeDeleyable[i].currentTime <= 0)
                {
                    // EndOfDeleyable removes index i and returns i-1, so the loop's i++ revisits
                    // this index, which now holds the next entry.
                    i = EndOfDeleyable(i);
                }
                else
                {
                    try
                    {
                        if (activeDeleyable[i].everyFrame && activeDeleyable[i].delayable != null)
                        {
                            activeDeleyable[i].delayable.PerformActionEveryFrame(activeDeleyable[i].param, activeDeleyable[i].currentTime, activeDeleyable[i].totalTime);
                        }
                    }
                    catch (Exception e)
                    {
                        MagicDebug.DebugLogException(e);
                    }
                    // The time is decremented after the callback, so the callback sees the
                    // remaining time from before this frame.
                    activeDeleyable[i].currentTime -= (activeDeleyable[i].unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
                }
            }
        }

        /// <summary>
        /// Calls PerformActionEveryFixedFrame for every everyFrame entry whose target implements
        /// IFixedDelayable, finite or infinite. Time is not advanced here.
        /// </summary>
        public void FixedUpdate()
        {
            RemoveFrontNull();
            for (int i = 0; i < activeDeleyable.Count; i++)
            {
                if (activeDeleyable[i].delayable != null)
                {
                    var castedDelayable = activeDeleyable[i].delayable as IFixedDelayable;
                    if (activeDeleyable[i].everyFrame && castedDelayable != null)
                    {
                        castedDelayable.PerformActionEveryFixedFrame(activeDeleyable[i].param, activeDeleyable[i].currentTime, activeDeleyable[i].totalTime);
                    }
                }
            }
        }

        private int EndOfDeleyable(int i)
        {
            DelayableData data = null;
            lock (singleton.activeDeleyable)
            {
                data = activeDeleyable[i];
            }
            try
            {
                // Unity's null check on the Object cast skips targets whose object has been
                // destroyed; non-Object delayables are always called.
                if (data.delayable != null && !(data.delayable is UnityEngine.Object unityObject && unityObject == null))
                {
                    data.delayable.PerformActionAtEnd(data.param, data.totalTime);
                }
            }
            catch (Exception e)
            {
                MagicDebug.DebugLogException(e);
            }

            if(data.toDo != null)
            {
                try
                {
                    data.toDo?.Invoke();
                }
                catch (Exception e)
                {
                    MagicDebug.DebugLogException(e);
                }
            }
            lock (singleton.dataPool)
            {
                lock (singleton.activeDeleyable)
                {
                    // A record already in the pool is logged rather than added twice.
                    if (!singleton.dataPool.Contains(data))
                        singleton.dataPool.Add(data);
                    else
                        MagicDebug.DebugLogError("Delayable Manager : Delayable Data already exist in the pool.\nStacktrace :\n" + StackTraceUtility.ExtractStackTrace());
                    singleton.activeDeleyable.Remove(data);
                }
            }

            // The returned index is meant for Update's loop. EndThis ignores it.
            i--;

            return i;
        }
    }
