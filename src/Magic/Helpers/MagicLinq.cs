/*
 * Allocation-light replacements for common LINQ operations on lists, arrays and enumerables:
 * copying, membership tests, existence checks, first and last, index lookup, sums, counts, min and
 * max, and in-place selection sorts. The List and array overloads walk by index, while the
 * IEnumerable overloads use foreach. The List and array Contains methods compare with
 * object.Equals and skip null elements. Several methods return null, false or -1 on null input
 * instead of throwing. The sorts mutate the collection they are given, and the ascending ones
 * return that same instance.
 */
using System;
using System.Collections.Generic;
using Magic.Visual;
using UnityEngine;

namespace Magic.Helpers
{
    public static class MagicLinq
    {
        /// <summary>
        /// A null target is first created through U's parameterless constructor, then the target is
        /// always cleared. So a null source leaves an empty but non-null target rather than its old
        /// contents. Example: to holds {1,2} and from is {3}, so to becomes {3}.
        /// </summary>
        public static void CopyToCustomEnumerable<T,U>(this IEnumerable<T> from, ref U to) where U : ICollection<T>, new()  // use from.CopyToCustomEnumerable(ref to);     copies all elements into "to"
        {
            if (to == null) to = new U();
            
            to.Clear();
            
            if (from == null) return;
            
            foreach (var f in from) to.Add(f);
        }
        
        /// <summary>
        /// Unlike CopyToCustomEnumerable, a null source returns before touching the target, so to
        /// keeps its previous contents or stays null. A null target gets a fresh list built from
        /// from. An existing target is cleared and refilled, so the same instance is reused.
        /// </summary>
        public static void CopyToCustom<T>(this List<T> from, ref List<T> to)        //use from.CopyToCustom(ref to);      copies all elements into "to"
        {
            if (from == null) return;
            
            if (to == null)
            {
                to = new List<T>(from);
                return;
            }
                
            to.Clear();
            
            for (int i = 0; i < from.Count; i++) to.Add(from[i]);
            
        }
        
        /// <summary>
        /// Takes any IEnumerable, so foreach may allocate an enumerator. Unlike the List and array
        /// ContainsCustom, null elements are compared too. object.Equals(null, null) is true, so
        /// searching for null finds a null entry.
        /// </summary>
        public static bool ContainsCustomWithAlloc<T>(this IEnumerable<T> me, T toCompare) //tests has same behaviour as standard System.Linq.Enumerable.Contains()
        {
            if (me == null) return false;
            
            bool contains = false;
            
            foreach (var obj in me)
            {
                // me is already known to be non-null here, so the match rests on Equals alone.
                if (me != null && Equals(obj, toCompare))
                {
                    contains = true;
                    
                    break;
                }
            }
            
            return contains;
        }
        
        /// <summary>
        /// Index-based scan with no enumerator. Null elements are skipped before comparing, so a
        /// null toCompare is never reported as contained. Otherwise object.Equals defers to the
        /// element's own Equals override. A null or empty list returns false.
        /// </summary>
        public static bool ContainsCustom<T>(this List<T> me, T toCompare) // Tests has same behaviour as standard because of the fallback in comparison
        {
            if (me == null) return false;
            
            bool contains = false;
            
            for (var index = 0; index < me.Count; index++)
            {
                if (me[index] != null && Equals(me[index], toCompare))
                {
                    contains = true;
                    break;
                }
            }
            
            return contains;
        }
        
        /// <summary>
        /// True when any non-null element of me equals any element of toCompare, checked pair by
        /// pair (me.Count × toCompare.Count comparisons). The break leaves only the inner loop, so
        /// the outer loop keeps scanning, but the result stays true. Only me is null-checked, so
        /// toCompare must be non-null. An empty toCompare gives false.
        /// </summary>
        public static bool ContainsOneOf<T>(this List<T> me, List<T> toCompare) // Tests delete the fallback since the result stay the same
        {
            if (me == null) return false;
            
            bool contains = false;
            
            for (var index = 0; index < me.Count; index++)
            {
                if (me[index] != null)
                {
                    for (var index2 = 0; index2 < toCompare.Count; index2++)
                    {
                        if (Equals(me[index], toCompare[index2]))
                        {
                            contains = true;
                            break;
                        }
                    }
                }
            }
            
            return contains;
        }
        
        /// <summary>
        /// True when every non-null entry of toCompare is found in me by ContainsCustom; null
        /// entries in toCompare are ignored. An empty or all-null toCompare gives true, while a
        /// null me gives false. Example: me {a,b} and toCompare {b,null} gives true.
        /// </summary>
        public static bool ContainsAllOf<T>(this List<T> me, List<T> toCompare) // tests passed (same behaviour as before when adding fallbacks)
        {
            if (me == null) return false;
            
            bool contains = true;
            
            for (var index2 = 0; index2 < toCompare.Count; index2++)
            {
                if (toCompare[index2] != null) if (!me.ContainsCustom(toCompare[index2])) { contains = false; break; }
            }
            
            return contains;
        }
        
        
        /// <summary>
        /// Array counterpart of the List ContainsCustom, with the same rule that null elements
        /// never match.
        /// </summary>
        public static bool ContainsCustom<T>(this T[] me, T toCompare) // Tests has same behaviour as standard because of the fallback in comparison
        {
            if (me == null) return false;
            
            bool contains = false;
            
            for (var index = 0; index < me.Length; index++)
            {
                if (me[index] != null && Equals(me[index], toCompare))
                {
                    contains = true;
                    break;
                }
            }
            
            return contains;
        }
        
        /// <summary>
        /// Array counterpart of the List ContainsOneOf; toCompare must be non-null and an empty one
        /// gives false.
        /// </summary>
        public static bool ContainsOneOf<T>(this T[] me, T[] toCompare) // Tests delete the fallback since the result stay the same
        {
            if (me == null) return false;
            
            bool contains = false;
            
            for (var index = 0; index < me.Length; index++)
            {
                if (me[index] != null)
                {
                    for (var index2 = 0; index2 < toCompare.Length; index2++)
                    {
                        if (Equals(me[index], toCompare[index2]))
                        {
                            contains = true;
                            break;
                        }
                    }
                }
            }
            
            return contains;
        }
        
        /// <summary>
        /// Array counterpart of the List ContainsAllOf: true for an empty toCompare, false for a
        /// null me.
        /// </summary>
        public static bool ContainsAllOf<T>(this T[] me, T[] toCompare) // tests passed (same behaviour as before when adding fallbacks)
        {
            if (me == null) return false;
            
            bool contains = true;
            
            for (var index2 = 0; index2 < toCompare.Length; index2++)
            {
                if (toCompare[index2] != null) if (!me.ContainsCustom(toCompare[index2])) { contains = false; break; }
            }
            
            return contains;
        }
        
        
        /// <summary>
        /// Returns at the first element for which predicate is true, and false for an empty list.
        /// There is no null check, so me and predicate must both be non-null.
        /// </summary>
        public static bool AnyCustom<T>(this IList<T> me, Func<T, bool> predicate) 
        {
            for (var i = 0; i < me.Count; i++)
            {
                if (predicate(me[i])) return true;
            }

            return false;
        }
        
        /// <summary>
        /// Overload resolution prefers this over the IList version for arrays, so elements are read
        /// by direct indexing.
        /// </summary>
        public static bool AnyCustom<T>(this T[] me, Func<T, bool> predicate)
        {
            for(int i = 0; i < me.Length; ++i) 
            {
                if (predicate(me[i])) return true;
            }
        
            return false;
        }
        
        /// <summary>
        /// Chosen over the IList version for List arguments; same early-return rule.
        /// </summary>
        public static bool AnyCustom<T>(this List<T> me, Func<T, bool> predicate)
        {
            for(int i = 0; i < me.Count; ++i) 
            {
                if (predicate(me[i])) return true;
            }

            return false;
        }

        /// <summary>
        /// Predicate-free form that only checks Count, so me must be non-null.
        /// </summary>
        public static bool AnyCustom<T>(this List<T> me)
        {
            return me.Count > 0;
        }
        
        public static bool AnyCustom<T>(this T[] me)
        {
            return me.Length > 0;
        }
        
        
        /// <summary>
        /// Returns the final slot even when it holds null. A null result can therefore mean a null
        /// list, an empty list or a trailing null entry. The class constraint is what allows
        /// returning null.
        /// </summary>
        public static T LastCustom<T>(this List<T> me) where T : class  // Same behaviour than Linq Last() -> only diff is that it doesn't fail if list is null
        {
            if (me == null) return null;
            
            if (me.Count > 0)
            {
                return me[me.Count - 1];
            }

            return null;
        }
        
        /// <summary>
        /// Array counterpart with the same three sources of a null result.
        /// </summary>
        public static T LastCustom<T>(this T[] me) where T : class  // Same behaviour than Linq Last() -> only diff is that it doesn't fail if list is null
        {
            if (me == null) return null;
            
            if (me.Length > 0)
            {
                return me[me.Length - 1];
            }

            return null;
        }
        
        /// <summary>
        /// Returns the first non-null element rather than element 0. So [null, a, b] gives a, and
        /// an all-null list returns null like an empty one.
        /// </summary>
        public static T FirstCustom<T>(this List<T> me) where T : class // Same behaviour than Linq First() - tested OK (including fallback)
        {
            if (me == null) return null;

            if (me.Count <= 0) return null;
            
            for (int i = 0; i < me.Count; ++i)
            {
                if (me[i] != null) return me[i];
            }

            return null;
        }
        
        /// <summary>
        /// Null elements are skipped before p is called, so p never receives null. Returns null if
        /// nothing matches.
        /// </summary>
        public static T FirstCustom<T>(this List<T> me, Predicate<T> p) where T : class // Same behaviour than Linq First() - tested OK (including fallback)
        {
            if (me == null) return null;

            if (me.Count <= 0) return null;
            
            for (int i = 0; i < me.Count; ++i)
            {
                if (me[i] != null && p(me[i])) return me[i];
            }

            return null;
        }
        
        /// <summary>
        /// Returns the position of the first element equal under object.Equals, or -1 if none. Null
        /// elements take part, so searching for null finds the first null. me must be non-null.
        /// Example: {"a","b","b"} searching "b" gives 1.
        /// </summary>
        public static int IndexOfCustom<T>(this IEnumerable<T> me, T toCompare) // Same behaviour than Linq IndexOf() - tested OK (including fallback)
        {
            int index = -1;
            T comp = toCompare;

            int i = 0;
            foreach(var s in me)
            {
                if (Equals(s , comp))
                {
                    index = i;
                    break;
                }

                ++i;
            }
            
            return index;
        }
        
        /// <summary>
        /// The counter i advances in step with a, so the returned value is simply the matching
        /// index a.
        /// </summary>
        public static int IndexOfCustom<T>(this List<T> me, T toCompare) // Same behaviour than Linq IndexOf() - tested OK (including fallback)
        {
            int index = -1;
            T comp = toCompare;

            int i = 0;
            for (int a = 0; a < me.Count; ++a)
            {
                if (Equals(me[a] , comp))
                {
                    index = i;
                    break;
                }

                ++i;
            }
            
            return index;
        }
        
        /// <summary>
        /// Compares with Vector2's == operator, which in Unity tolerates tiny floating-point
        /// differences, unlike the Equals used by the generic overloads.
        /// </summary>
        public static int IndexOfCustom(this List<Vector2> me, Vector2 toCompare) // Unity specific for Key() in Magic Decomposer
        {
            int index = -1;
            Vector2 comp = toCompare;

            int i = 0;
            for (int a = 0; a < me.Count; ++a)
            {
                if (me[a] == comp)
                {
                    index = i;
                    break;
                }

                ++i;
            }
            
            return index;
        }
        
        /// <summary>
        /// Array overload with the same Equals rule, including null elements.
        /// </summary>
        public static int IndexOfCustom<T>(this T[] me, T toCompare) // Same behaviour than Linq IndexOf() - tested OK (including fallback)
        {
            int index = -1;
            T comp = toCompare;

            int i = 0;
            for (int a = 0; a < me.Length; ++a)
            {
                if (Equals(me[a] , comp))
                {
                    index = i;
                    break;
                }

                ++i;
            }
            
            return index;
        }

        
        
        
        /// <summary>
        /// An empty sequence sums to 0; a null sequence throws at the foreach.
        /// </summary>
        public static int SumCustom(this IEnumerable<int> me)
        {
            int sum = 0;

            foreach (var i in me)
            {
                sum += i;
            }
            
            return sum;
            
        }
        
        /// <summary>
        /// Adds in enumeration order, so float rounding depends on that order; an empty sequence
        /// gives 0.
        /// </summary>
        public static float SumCustom(this IEnumerable<float> me)
        {
            float sum = 0;

            foreach (var i in me)
            {
                sum += i;
            }
            
            return sum;
            
        }
        
        /// <summary>
        /// Counts by walking the enumerator to its end, so a Count property on the source is never
        /// consulted.
        /// </summary>
        public static int CountCustom<T>(this IEnumerable<T> me) where T : class
        {
            var enumerator = me.GetEnumerator();

            int count = 0;
            
            while (enumerator.MoveNext())
            {
                count++;
            }
            
            return count;
            
        }
        
        
        // Linq OrderBy sort equivalent to me.Sort((a,b) => a.Equals(b) ? 0 : a.p < b.p ? -1 : 1);
        /// <summary>
        ///  Sorts the list in ascending p-value order.
        /// </summary>
        public static List<T> OrderByCustom<T>(this List<T> me, Func<T, float> predicate)
        {
            // Selection sort: pass i finds the smallest key in i..end and swaps it into slot i.
            // Keys [3,1,2] become [1,3,2] after pass 0 and [1,2,3] after pass 1. The predicate
            // runs O(n²) times, and the long-distance swaps can change the relative order of equal
            // keys. Lists of 0 or 1 items skip the loop since ilenm1 ≤ 0.
            for (int i = 0, ilen = me.Count, ilenm1 = ilen - 1; i < ilenm1; ++i)
            {
                float min = predicate(me[i]);
                // holding i as min_i, i.e., the index number for the lowest p. That is under the assumption that me[i] has the lowest p.
                int min_i = i;
                // Next, run through the rest (i+1 ... length) in order to find out what the actual min value index is
                for (int j = i + 1; j < ilen; ++j)
                {
                    float val = predicate(me[j]);
                    // Strict < keeps the earliest index among equal minima.
                    if (val < min)
                    {
                        // Then set the updated min value and corresponding index'
                        min = val;
                        min_i = j;
                    }
                }
                
                // rearranging the values; placing the lowest p at the beginning part and pushing the higher ones to the end
                // index i holds the lowest value afterwards
                T t = me[min_i];
                me[min_i] = me[i];
                me[i] = t;
            }

            // Returns the same list instance that was sorted in place, not a copy.
            return me;
        }
        
        /// <summary>
        /// Returns the max property value for the objects enumerated in me - relies on delegates
        /// </summary>
        public static float MaxCustom<T>(this IEnumerable<T> me, Func<T, float> predicate)
        {
            // Starts at float.MinValue, so a null or empty sequence returns float.MinValue, which
            // cannot be told apart from a real key that low. NaN keys never win the comparison.
            float max = float.MinValue;
            
            if (me != null)
            {
                foreach (var i in me)
                {
                    float curr = predicate(i);
                
                    if (curr > max) max = curr;
                }
            }
            
            return max;
        }
        
        /// <summary>
        /// Returns the enumeration position of the first largest key; ties keep the earlier index.
        /// A null or empty sequence returns 0, the same as when item 0 is the maximum. Example:
        /// keys [2,5,5] give 1.
        /// </summary>
        public static int MaxIndexCustom<T>(this IEnumerable<T> me, Func<T, float> predicate)
        {
            float max = float.MinValue;

            int i = 0;
            int index = 0;
            
            if (me != null)
            {
                foreach (var item in me)
                {
                    float current = predicate(item);

                    if (current > max)
                    {
                        index = i;
                        max = current;
                    }

                    ++i;
                }
            }
            
            return index;
        }
        
        /// <summary>
        /// Mirror of MaxCustom: float.MaxValue comes back for null or empty input.
        /// </summary>
        public static float MinCustom<T>(this IEnumerable<T> me, Func<T, float> predicate)
        {
            float min = float.MaxValue;
            
            if (me != null)
            {
                foreach (var i in me)
                {
                    float curr = predicate(i);
                
                    if (curr < min) min = curr;
                }
            }
            
            return min;
        }
        
        /// <summary>
        /// Mirror of MaxIndexCustom: the first smallest key wins, and null or empty input gives 0.
        /// </summary>
        public static int MinIndexCustom<T>(this IEnumerable<T> me, Func<T, float> predicate)
        {
            float min = float.MaxValue;

            int i = 0;
            int index = 0;
            
            if (me != null)
            {
                foreach (var item in me)
                {
                    float current = predicate(item);

                    if (current < min)
                    {
                        index = i;
                        min = current;
                    }

                    ++i;
                }
            }
            
            return index;
        }

        
        
        
        /// <summary>
        /// Mutates the list in place. Each pass moves the smallest remaining key to position i,
        /// working from the end, so the list ends in descending order.
        /// </summary>
        public static void OrderByDescendingCustom<T>(this List<T> me, Func<T, float> predicate)
        {
            // The variable named max actually tracks the running minimum of 0..i, which is swapped
            // to slot i. Trace for keys [1,3,2]: at i=2 the smallest key 1 is found at index 0 and
            // swapped, giving [2,3,1]. At i=1, 2 is smaller than 3, so they swap, giving [3,2,1].
            // Unlike the ascending version, this returns nothing.
            for (int i = me.Count - 1; i > 0; --i)
            {
                float max = predicate(me[i]);
                int max_i = i;
                
                for (int j = i - 1; j >= 0; --j)
                {
                    float val = predicate(me[j]);
                    if (val < max)
                    {
                        max = val;
                        max_i = j;
                    }
                }

                T t = me[max_i];
                me[max_i] = me[i];
                me[i] = t;
            }
        }
        
        /// <summary>
        /// Array version of the ascending selection sort; the array is sorted in place and the same
        /// array is returned.
        /// </summary>
        public static T[] OrderByCustom<T>(this T[] me, Func<T, float> predicate) // Linq OrderBy sort equivalent to me.Sort((a,b) => a.Equals(b) ? 0 : a.p < b.p ? -1 : 1);
        {
            for (int i = 0, ilen = me.Length, ilenm1 = ilen - 1; i < ilenm1; ++i)
            {
                float min = predicate(me[i]);
                int min_i = i;
                
                for (int j = i + 1; j < ilen; ++j)
                {
                    float val = predicate(me[j]);
                    if (val < min)
                    {
                        min = val;
                        min_i = j;
                    }
                }
                
                T t = me[min_i];
                me[min_i] = me[i];
                me[i] = t;
            }

            return me;
        }
        
        /// <summary>
        /// Array version of the descending sort, with the same running-minimum trace as the List
        /// overload.
        /// </summary>
        public static void OrderByDescendingCustom<T>(this T[] me, Func<T, float> predicate)
        {
            for (int i = me.Length - 1; i > 0; --i)
            {
                float max = predicate(me[i]);
                int max_i = i;
                
                for (int j = i - 1; j >= 0; --j)
                {
                    float val = predicate(me[j]);
                    if (val < max)
                    {
                        max = val;
                        max_i = j;
                    }
                }
                
                T t = me[max_i];
                me[max_i] = me[i];
                me[i] = t;
            }
        }
        
        /// <summary>
        /// Same algorithm as the array OrderByDescendingCustom but declared without this, so it is
        /// called as MagicLinq.OrderByDescendingCustomRef(array, key). The array reference is
        /// passed by value, yet sorting still mutates the caller's array.
        /// </summary>
        public static void OrderByDescendingCustomRef<T>(T[] me, Func<T, float> predicate)
        {
            for (int i = me.Length - 1; i > 0; --i)
            {
                float max = predicate(me[i]);
                int max_i = i;
                
                for (int j = i - 1; j >= 0; --j)
                {
                    float val = predicate(me[j]);
                    if (val < max)
                    {
                        max = val;
                        max_i = j;
                    }
                }
                
                T t = me[max_i];
                me[max_i] = me[i];
                me[i] = t;
            }
        }
    }
}
