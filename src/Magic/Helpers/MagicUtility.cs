/*
 * Static helpers, many written as extension methods: list resizing and null removal, deferred
 * callbacks, random shuffles, enum-sized array normalization, vector and integer array conversion,
 * type-keyed dictionary lookup, command-line queries and transform path building. Deferred calls
 * go one of two ways. RunAfter, RunAtEndOfFrame, RunNextFrame and RunAfterOneFixedFrame register
 * with DelayableManager. RunWhenTrue and RunAfterCoroutine run as coroutines on a caller-supplied
 * MonoBehaviour. The nested Tuple and Handle classes only hold values, and the class keeps no
 * static fields of its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using UnityEngine;

namespace Magic.Helpers
{
    public static class MagicUtility {
        // Simple class to return swaped value
        public class Tuple<T1, T2> {
            /// <summary>
            /// Values are set only through the constructor, so First and Second are read-only
            /// outside the class.
            /// </summary>
            public T1 First { get; private set; }
            public T2 Second { get; private set; }

            /// <summary>
            /// Doesn't swap values
            /// </summary>
            /// <param name="first"></param>
            /// <param name="second"></param>
            public Tuple(T1 first, T2 second) {
                First = first;
                Second = second;
            }
        }
        /// <summary>
        /// Non-generic companion so callers can write Tuple.New(a, b) and let the compiler infer T1
        /// and T2.
        /// </summary>
        public static class Tuple {
            public static MagicUtility.Tuple<T1, T2> New<T1, T2>(T1 first, T2 second) {
                return new MagicUtility.Tuple<T1, T2>(first, second);
            }
        }

        /// <summary>
        /// Mutable box: passing the same Handle instance lets several holders read and write one
        /// shared value, even when T is a value type.
        /// </summary>
        public class Handle<T>
    {
        public T value;

        public Handle(T initialValue)
        {
            value = initialValue;
        }
    }

        //
        // List
        //

        /// <summary>
        /// Resize a given list using default value of type or given value
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="size"></param>
        /// <param name="element"></param>
        public static void Resize<T>(this List<T> list, int size, T element = default(T)) {
            // Example: shrinking a list of 5 to size 3 removes indexes 3 and 4; growing it to 8
            // appends three copies of element. For a reference type, that is the same instance
            // three times.
            int count = list.Count;
            
            if(size < count) {
                list.RemoveRange(size, count - size);
            } else if(size > count) {
                // Raising Capacity once up front avoids repeated reallocation while the loop
                // appends the missing items.
                if (size > list.Capacity)
                    list.Capacity = size;
                for(int i = 0; i < size - count; i++) {
                    list.Add(element);
                }
            }
        }

        //
        // Trickery
        //
        /// <summary>
        /// Regular delayable calls. Id is used for removing ability.
        /// </summary>
        /// <param name="action"></param>
        /// <param name="time"></param>
        /// <param name="unscaled"></param>
        /// <param name="id"></param>
        public static DelayableManager.DelayableData RunAfter(Action action, float time = 0, bool unscaled = false, string id = "") {
            // A null action registers nothing and returns null, so the returned handle can be
            // null.
            if (action == null) return null;
            // Timing and the unscaled flag are handled by DelayableManager. The id lets
            // CancelRunAfter(string) remove the call later.
            return DelayableManager.AddDelayable(action, time, unscaled, id);
        }

        public static void CancelRunAfter(string id) {
            DelayableManager.RemoveDelayable(id);
        }

        public static void CancelRunAfter(DelayableManager.DelayableData delayable) {
            DelayableManager.RemoveDelayable(delayable);
        }

        public static void RunAtEndOfFrame(Action action) {
            if (action == null) return;
            DelayableManager.AddDelayable(action, 0, false);
        }

        public static void RunNextFrame(Action action) {
            if (action == null) return;
            // Uses a tiny positive delay of 0.001 s instead of the zero delay that RunAtEndOfFrame
            // passes.
            DelayableManager.AddDelayable(action, 0.001f, false);
        }

        private static IEnumerator AfterOneFrame(Action action) {
            yield return null;
            if(action != null) {
                action();
            }
        }

        public static void RunAfterOneFixedFrame(Action action) {
            if (action == null)
                return;
            // Delays by one physics step length, Time.fixedDeltaTime, in scaled time because
            // unscaled is false.
            DelayableManager.AddDelayable(action, Time.fixedDeltaTime, false);
        }

        /// <summary>
        /// A null action starts nothing and returns null. The coroutine belongs to this behaviour
        /// and stops if the behaviour is destroyed.
        /// </summary>
        public static Coroutine RunWhenTrue(this MonoBehaviour me, Action action, Func<bool> predicate) {
            if (action == null) return null;
            return me.StartCoroutine(RunWhenTrue(action, predicate));
        }

        /// <summary>
        /// Polls predicate once per frame and calls action on the first check that returns true,
        /// which can be immediately. With a null predicate it ends without calling action.
        /// </summary>
        public static IEnumerator RunWhenTrue(Action action, Func<bool> predicate) {
            if (predicate != null) {
                while (!predicate()) {
                    yield return null;
                }
                if (action != null)
                    action();
            }
        }

        /// <summary>
        /// When unscaled, it waits in real time, so Time.timeScale has no effect; otherwise it
        /// waits in scaled time. The caller must start it with StartCoroutine.
        /// </summary>
        public static IEnumerator AfterCoroutine(Action action, float time, bool unscaled = false) {
            if(unscaled == true) {
                yield return new WaitForSecondsRealtime(time);
            } else {
                yield return new WaitForSeconds(time);
            }
            if (action != null)
                action();
        }

        /// <summary>
        /// Starts a coroutine on me that yields the given Coroutine, so action runs after that
        /// coroutine finishes. A null action starts nothing.
        /// </summary>
        public static void RunAfterCoroutine(this MonoBehaviour me, Action action, Coroutine wait) {
            if (action != null) {
                me.StartCoroutine(WaitAfterCoroutine(action, wait));
            }
        }

        /// <summary>
        /// Removes in place and returns the same list for chaining. The Equals(null) check also
        /// catches destroyed Unity objects, because UnityEngine.Object overrides Equals to report
        /// them as null.
        /// </summary>
        public static List<T> RemoveNull<T>(this List<T> me) {
            for (int i = 0; i < me.Count; i++) {
                if (me[i] == null || me[i].Equals(null)) {
                    me.RemoveAt(i);
                    // Steps back so the element that shifted into slot i is checked too; for
                    // example, [a, null, null, b] ends as [a, b].
                    i--;
                }
            }
            return me;
        }

        /// <summary>
        /// The ref variant removes only plain null references, without the Equals(null) check the
        /// extension form makes.
        /// </summary>
        public static void RemoveNull<T>(ref List<T> me) {
            for (int i = 0; i < me.Count; i++) {
                if (me[i] == null) {
                    me.RemoveAt(i);
                    i--;
                }
            }
        }

        private static IEnumerator WaitAfterCoroutine(Action action, Coroutine wait) {
            yield return wait;
            if (action != null)
                action();
        }

        /// <summary>
        /// Shuffles in place by swapping each position i with a random index drawn from the whole
        /// array. UnityEngine.Random.Range with int bounds excludes the upper bound, so indexes
        /// stay in range.
        /// </summary>
        public static void SortArrayRandom(Array arrayToSort)
        {
            for (int i = 0; i < arrayToSort.Length; i++)
            {
                MagicUtility.ExchangeTwoValuesArray(arrayToSort, UnityEngine.Random.Range(0, arrayToSort.Length), i);
            }
        }

        /// <summary>
        /// Exchange two values in an array.
        /// </summary>
        /// <param name="array"></param>
        /// <param name="index1"></param>
        /// <param name="index2"></param>
        public static void ExchangeTwoValuesArray(Array array, int index1, int index2)
        {
            // Swaps through object values because Array is untyped; out-of-range indexes make
            // GetValue throw.
            object save = array.GetValue(index1);
            array.SetValue(array.GetValue(index2), index1);
            array.SetValue(save, index2);
        }

        /// <summary>
        /// The same random swap pass as SortArrayRandom, applied to a generic list.
        /// </summary>
        public static void SortListRandom<T>(List<T> arrayToSort)
        {
            for (int i = 0; i < arrayToSort.Count; i++)
            {
                MagicUtility.ExchangeToValuesList<T>(arrayToSort, UnityEngine.Random.Range(0, arrayToSort.Count), i);
            }
        }

        /// <summary>
        /// Remove a given list from a list.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="myList"></param>
        /// <param name="removeThis"></param>
        public static void RemoveFrom<T>(this List<T> myList, List<T> removeThis)  {
            // Each value in removeThis removes only its first equal occurrence in myList, so a
            // value listed twice removes two copies. Null values on either side never match.
            foreach (T val in removeThis)
            {
                for (int i = 0; i < myList.Count; ++i)
                {
                    if (myList[i] != null && val != null && myList[i].Equals(val))
                    {
                        myList.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The same first-occurrence removal as the List overload, without the null check on val;
        /// null entries in myList are still skipped.
        /// </summary>
        public static void RemoveFrom<T>(this List<T> myList, IEnumerable<T> removeThis)
        {
            foreach (T val in removeThis)
            {
                for (int i = 0; i < myList.Count; ++i)
                {
                    if (myList[i] != null && myList[i].Equals(val))
                    {
                        myList.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Remove a given list of key from a dictionary.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="myDict"></param>
        /// <param name="keysToRemove"></param>
        public static void RemoveFrom<T, U>(this Dictionary<T, U> myDict, List<T> keysToRemove)
        {
            // Keys absent from the dictionary are skipped.
            foreach (T val in keysToRemove)
            {
                if (myDict.ContainsKey(val))
                    myDict.Remove(val);
            }
        }

        /// <summary>
        /// Exchange two values in a list.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="array"></param>
        /// <param name="index1"></param>
        /// <param name="index2"></param>
        public static void ExchangeToValuesList<T>(List<T> array, int index1, int index2)
        {
            // A plain three-step swap; equal indexes leave the list unchanged.
            T save = array[index1];
            array[index1] = array[index2];
            array[index2] = save;
        }

        /// <summary>
        /// Returns an array with one slot per enum name. Example: for an enum with 4 names, an
        /// array of 6 gives a new array holding the first 4 elements, and an array of 2 gives a new
        /// array of 4 with the last 2 at default. A matching length returns the same instance, and
        /// a non-enum type returns null.
        /// </summary>
        public static T[] CheckEnumKeyedArray<T>(T[] array, Type enumType)
        {
            if (!enumType.IsEnum)
                return null;
            // Counts names, not distinct values, so enum members sharing a value each add a slot.
            int enumCount = Enum.GetNames(enumType).Length;
            if (array == null)
                return new T[enumCount];

            if (array.Length != enumCount)
            {
                T[] ret = new T[enumCount];
                Array.Copy(array, ret, Math.Min(enumCount, array.Length));
                return ret;
            }
            else
            {
                return array;
            }
        }

        /// <summary>
        /// Fills only when the length already equals the enum name count; otherwise it returns
        /// without change. Existing elements are kept, and only null slots get new T().
        /// </summary>
        public static void FillEnumKeyedArray<T>(T[] array, Type enumType) where T : new()
        {
            if (array == null || !enumType.IsEnum)
                return;
            int enumCount = Enum.GetNames(enumType).Length;
            if (enumCount != array.Length)
                return;
            for (int i = 0; i < enumCount; i++)
            {
                if (array[i] == null)
                    array[i] = new T();
            }
        }


        public static T[] CheckAndFillEnumKeyedArray<T>(T[] array, Type enumType) where T : new()
        {
            // The check may return a new array, so callers must keep the returned one. The fill
            // step ignores a null result for a non-enum type.
            var ret = CheckEnumKeyedArray<T>(array, enumType);
            FillEnumKeyedArray(ret, enumType);
            return ret;
        }

        public static Vector2[] toVector2Array(this Vector3[] v3)
        {
            // Drops z from each element via the private toVector2 converter.
            return Array.ConvertAll(v3, toVector2);
        }

        static private Vector2 toVector2(Vector3 v3)
        {
            return new Vector2(v3.x, v3.y);
        }

        public static Vector3[] toVector3Array(this Vector2[] v2)
        {
            // Each element is widened by Unity's implicit Vector2-to-Vector3 conversion, which
            // sets z to 0.
            Vector3[] ret = new Vector3[v2.Length];
            for (int i = 0; i < v2.Length; i++)
            {
                ret[i] = v2[i];
            }
            return ret;
        }

        static private Vector3 toVector3(Vector2 v2)
        {
            return new Vector3(v2.x, v2.y, 0);
        }

        public static int[] ToInt(this ushort[] shortParam)
        {
            // Widening copy; every ushort value fits in an int.
            int[] ret = new int[shortParam.Length];
            for (int i = 0; i < shortParam.Length; i++)
            {
                ret[i] = shortParam[i];
            }
            return ret;
        }

        public static int[] ToInt(this short[] shortParam)
        {
            // Widening copy; negative shorts keep their sign.
            int[] ret = new int[shortParam.Length];
            for (int i = 0; i < shortParam.Length; i++)
            {
                ret[i] = shortParam[i];
            }
            return ret;
        }

        public static ushort[] ToShort(this int[] intParam)
        {
            // The unchecked cast keeps only the low 16 bits; for example, 65537 becomes 1 and -1
            // becomes 65535.
            ushort[] ret = new ushort[intParam.Length];
            for (int i = 0; i < intParam.Length; i++)
            {
                ret[i] = (ushort)intParam[i];
            }
            return ret;
        }

        static private int toInt(ushort shortParam)
        {
            return shortParam;
        }

        public static TValue GetValueInTypeDict<TValue>
      (this Dictionary<Type, TValue> self, Type key)
        {
            // Picks the first key that is the lookup type or one of its base types or interfaces.
            // Dictionary enumeration order decides between several matches; default(TValue) is
            // returned when none match.
            Type type = self.Keys.FirstOrDefault(k => k.IsAssignableFrom(key));

            if (type == null)
                return default(TValue);

            return self[type];
        }

        /// <summary>
        /// Retrieve scaled or unscaled Time
        /// </summary>
        /// <param name="unscale"></param>
        /// <returns></returns>
        public static float GetEditorDeltaTime(bool unscale = false)
        {
            // In play mode returns the per-frame delta; outside play mode it falls back to the
            // fixed-step values.
            if (Application.isPlaying)
            {
                if (!unscale)
                    return Time.deltaTime;
                else
                    return Time.unscaledDeltaTime;
            }

            else
            {
                if (!unscale)
                    return Time.fixedDeltaTime;
                else
                    return Time.fixedUnscaledDeltaTime;
            }
        }

        public static Vector3 ChangeZ(this Vector3 vec, float newZ)
        {
            // Returns a modified copy; Vector3 is a struct, so the caller's vector is unchanged.
            return new Vector3(vec.x, vec.y, newZ);
        }

        public static void ChangeZ(ref Vector3 vec, float newZ)
        {
            // This ref overload writes the new vector back into the caller's variable.
            vec = new Vector3(vec.x, vec.y, newZ);
        }

        static public Stream GenerateStreamFromString(string s)
        {
            // A null string yields an empty stream. The text is encoded as UTF-8, and the stream
            // starts at position 0.
            return new MemoryStream(Encoding.UTF8.GetBytes(s ?? ""));
        }
        /// <summary>
        /// Remove an element in an array at a given index.
        /// </summary>
        /// <param name="arr"></param>
        /// <param name="index"></param>
        public static void RemoveAt<T>(ref T[] arr, int index)
        {
            // Shifts later elements left one slot, then shrinks the array by one; for example, [a,
            // b, c] with index 1 becomes [a, c].
            for (int i = index; i < arr.Length - 1; i++)
            {
                arr[i] = arr[i + 1];
            }
            Array.Resize(ref arr, arr.Length - 1);
        }

        public static void RemoveAt<T>(this T[] arr, int index)
        {
            for (int i = index; i < arr.Length - 1; i++)
            {
                arr[i] = arr[i + 1];
            }
            Array.Resize(ref arr, arr.Length - 1);
        }
        /// <summary>
        /// Use it to command lite argument. Description : https://docs.unity3d.com/Manual/PlayerCommandLineArguments.html
        /// </summary>
        /// <param name="wantedCommand"></param>
        /// <returns></returns>
        public static bool IsCmdArgumentSet(string wantedCommand)
        {
            // Returns true only when some argument equals wantedCommand exactly, with
            // case-sensitive comparison.
            if (Environment.GetCommandLineArgs() == null)
                return false;
            for (int i = 0; i < Environment.GetCommandLineArgs().Length; ++i)
            {
                if (Environment.GetCommandLineArgs()[i] == wantedCommand)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Use it to command lite argument. Description : https://docs.unity3d.com/Manual/PlayerCommandLineArguments.html
        /// </summary>
        /// <param name="wantedCommand"></param>
        /// <returns></returns>
        public static string GetCmdArgument(string wantedCommand)
        {
            if (Environment.GetCommandLineArgs() == null)
                return "";
            string toRet = "";
            // start records the index of the first exact match, and the argument right after it is
            // returned. Example: args [app, -level, 3] with -level returns 3. The result is empty
            // if the command is absent or last.
            int start = -1;
            for (int i = 0; i < Environment.GetCommandLineArgs().Length; ++i)
            {
                string toCheck = Environment.GetCommandLineArgs()[i];
                if (start > -1)
                {
                    if (i == start + 1)
                        toRet = toCheck;
                }
                else
                {
                    if (toCheck == wantedCommand)
                        start = i;
                }
            }
            return toRet;
        }

        public static string GetGameObjectPath(Transform transform)
        {
            // Walks up through the parents, prefixing each name, so child C under B under root A
            // yields A/B/C.
            string path = transform.name;
            while (transform.parent != null)
            {
                transform = transform.parent;
                path = transform.name + "/" + path;
            }
            return path;
        }
    }
}
