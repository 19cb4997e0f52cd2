/*
 * Small numeric helpers: float comparisons chosen by an enum, index-of-min/max and closest-value
 * searches over lists, sign forcing for floats, ints and Vector3s, component-wise vector products,
 * packing of vector x and y into half-precision pairs, and Gaussian random numbers. Every method
 * is static and keeps no state. The searches scan linearly with strict comparisons, so ties return
 * the earliest index.
 */
using System.Collections.Generic;
using UnityEngine;
using Half = System.Half;

namespace Magic.Helpers
{
    public static class MagicMath
    {
        /// <summary>
        /// Selects which Vector3 component GetMinCoordinateIndex and GetMaxCoordinateIndex read.
        /// </summary>
        public enum Coordinate {x, y, z}
        public enum FloatConditionType {Superior, SuperiorOrEquals, Equals, Inferior, InferiorEquals};
        
        /// <summary>
        /// Pair of System.Half values filled by ToHalf2Array, taking 4 bytes per entry instead of a
        /// Vector2's 8.
        /// </summary>
        [System.Serializable]
        public struct Half2 {public Half x; public Half y;}
        
        /// <summary>
        /// Evaluates val1 (operator) val2 for the chosen condition. Example: (3, 3, InferiorEquals)
        /// gives true and (3, 3, Inferior) gives false. A value outside the five enum members
        /// leaves result false, and any NaN operand makes every case false.
        /// </summary>
        public static bool CompareValues(float val1, float val2, FloatConditionType operation)
        {
            bool result = false;
            
            switch (operation)
            {
                case FloatConditionType.Superior:
                    result = val1 > val2;
                    break;
                
                case FloatConditionType.SuperiorOrEquals:
                    result = val1 >= val2;
                    break;
                
                case FloatConditionType.Equals:
                    result = val1 == val2;
                    break;
                
                case FloatConditionType.InferiorEquals:
                    result = val1 <= val2;
                    break;
                
                case FloatConditionType.Inferior:
                    result = val1 < val2;
                    break;
            }
            
            return result;
        }

        /// <summary>
        /// Returns -1 for a null or empty list, otherwise the first index holding the smallest
        /// value. Because the search starts at float.MaxValue with strict &lt;, a list made only of
        /// float.MaxValue or NaN entries also returns -1. Callers should treat -1 as no index.
        /// </summary>
        public static int GetMinIndex(List<float> listToCheck)
        {
            if (listToCheck == null || listToCheck.Count < 1) return -1;
            
            int minIndex = -1;
            float minVal = float.MaxValue;
            
            for (int i = 0; i < listToCheck.Count; ++i)
            {
                if (listToCheck[i] < minVal)
                {
                    minIndex = i;
                    minVal = listToCheck[i];
                }
            }
            
            return minIndex;
        }
        
        /// <summary>
        /// Mirror of GetMinIndex starting from float.MinValue. -1 covers a null or empty list, or
        /// one with no entry above float.MinValue.
        /// </summary>
        public static int GetMaxIndex(List<float> listToCheck)
        {
            if (listToCheck == null || listToCheck.Count < 1) return -1;
            
            int maxIndex = -1;
            float maxVal = float.MinValue;
            
            for (int i = 0; i < listToCheck.Count; ++i)
            {
                if (listToCheck[i] > maxVal)
                {
                    maxIndex = i;
                    maxVal = listToCheck[i];
                }
            }
            
            return maxIndex;
        }
        
        /// <summary>
        /// Gives value the sign of sign while keeping its magnitude, and writes the result back
        /// through ref as well as returning it. Unity's Mathf.Sign returns 1 for zero and positive
        /// inputs, so sign 0 counts as positive. Example: value -3 with sign 5 gives -3 × -1 = 3;
        /// value 4 with sign -2 gives 4 × -1 = -4.
        /// </summary>
        public static float SetSignRef(ref float value, int sign)
        {
            return value = value < 0 ? value * -Mathf.Sign(sign) : value * Mathf.Sign(sign);
        }
        
        /// <summary>
        /// Float-sign overload with the same rule.
        /// </summary>
        public static float SetSignRef(ref float value, float sign)
        {
            return value = value < 0 ? value * -Mathf.Sign(sign) : value * Mathf.Sign(sign);
        }

        /// <summary>
        /// Non-ref form: returns the result and leaves the argument unchanged.
        /// </summary>
        public static float SetSign(float value, int sign)
        {
            return value < 0 ? value * -Mathf.Sign(sign) : value * Mathf.Sign(sign);
        }
        
        public static float SetSign(float value, float sign)
        {
            return value < 0 ? value * -Mathf.Sign(sign) : value * Mathf.Sign(sign);
        }
        
        /// <summary>
        /// Multiplies by Mathf.Sign's float result and casts the product back to int.
        /// </summary>
        public static int SetSignRef(ref int value, int sign)
        {
            return value = value < 0 ? (int) (value * -Mathf.Sign(sign)) : (int) (value * Mathf.Sign(sign));
        }

        /// <summary>
        /// Branches on value &gt;= 0 rather than value &lt; 0; for value 0 both branches give 0, so
        /// results match SetSignRef.
        /// </summary>
        public static int SetSign(int value, int sign)
        {
            return value >= 0 ? (int) (value * Mathf.Sign(sign)) : (int) (value * -Mathf.Sign(sign));
        }
        
        /// <summary>
        /// Index of the entry nearest valueToCompare by absolute difference, first one on ties.
        /// Example: value 5 with list [1,7,4] gives gaps 4, 2, 1, so index 2; with [3,7] both gaps
        /// are 2, so index 0. An empty list returns 0, which is not a valid index, and a null list
        /// throws.
        /// </summary>
        public static int GetIndexOfClosestValue(int valueToCompare, List<int> list)
        {
            int result = 0;
            int leastGap = int.MaxValue;   
            int gap;

            for (int i = 0; i < list.Count; ++i)
            {
                gap = Mathf.Abs(valueToCompare - list[i]);

                if (gap < leastGap)
                {
                    result = i;
                    leastGap = gap;
                }
            }
            
            return result;
        }
        
        /// <summary>
        /// Float variant of the same search; NaN entries never win.
        /// </summary>
        public static int GetIndexOfClosestValue(float valueToCompare, List<float> list)
        {
            int result = 0;
            float leastGap = float.MaxValue;   
            float gap;

            for (int i = 0; i < list.Count; ++i)
            {
                gap = Mathf.Abs(valueToCompare - list[i]);

                if (gap < leastGap)
                {
                    result = i;
                    leastGap = gap;
                }
            }
            
            return result;
        }
        
        /// <summary>
        /// Index of the smallest chosen component. An empty list returns 0, just as when the first
        /// entry is the minimum.
        /// </summary>
        public static int GetMinCoordinateIndex(Coordinate coordinate, List<Vector3> values)
        {
            int result = 0;
            
            float minVal = float.MaxValue;

            switch (coordinate) 
            {
                case Coordinate.x:
                    
                    for (int i = 0; i < values.Count; ++i)
                    {
                        if (values[i].x < minVal)
                        {
                            result = i;
                            minVal = values[i].x;
                        }
                    }
                    
                    break;
                
                case Coordinate.y:
                    
                    for (int i = 0; i < values.Count; ++i)
                    {
                        if (values[i].y < minVal)
                        {
                            result = i;
                            minVal = values[i].y;
                        }
                    }
                    
                    break;
                
                case Coordinate.z:
                    
                    for (int i = 0; i < values.Count; ++i)
                    {
                        if (values[i].z < minVal)
                        {
                            result = i;
                            minVal = values[i].z;
                        }
                    }
                    
                    break;

            }
             
                 
            return result;
        }
        
        /// <summary>
        /// Maximum counterpart, starting from float.MinValue with the same empty-list result of 0.
        /// </summary>
        public static int GetMaxCoordinateIndex(Coordinate coordinate, List<Vector3> values)
        {
            int result = 0;
            
            float maxVal = float.MinValue;

            switch (coordinate) 
            {
                case Coordinate.x:
                    
                    for (int i = 0; i < values.Count; ++i)
                    {
                        if (values[i].x > maxVal)
                        {
                            result = i;
                            maxVal = values[i].x;
                        }
                    }
                    
                    break;
                
                case Coordinate.y:
                    
                    for (int i = 0; i < values.Count; ++i)
                    {
                        if (values[i].y > maxVal)
                        {
                            result = i;
                            maxVal = values[i].y;
                        }
                    }
                    
                    break;
                
                case Coordinate.z:
                    
                    for (int i = 0; i < values.Count; ++i)
                    {
                        if (values[i].z > maxVal)
                        {
                            result = i;
                            maxVal = values[i].z;
                        }
                    }
                    
                    break;

            }
             
                
            return result;
        }
        
        /// <summary>
        /// Component-wise product, the same result as Vector3.Scale.
        /// </summary>
        public static Vector3 Multiply(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }
        
        public static Vector2 Multiply(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x * b.x, a.y * b.y);
        }
        
        /// <summary>
        /// Negates each component whose Mathf.Sign differs from that of sign. Since Mathf.Sign(0)
        /// is 1, zero components count as positive. Example: (2,-3,0) with sign -1 gives
        /// (-2,-3,-0).
        /// </summary>
        public static Vector3 SetSign(Vector3 a, int sign)
        {
            return new Vector3(
                Mathf.Sign(a.x) != Mathf.Sign(sign) ? -1f * a.x : a.x,
                Mathf.Sign(a.y) != Mathf.Sign(sign) ? -1f * a.y : a.y,
                Mathf.Sign(a.z) != Mathf.Sign(sign) ? -1f * a.z : a.z);
        }
        
        /// <summary>
        /// Keeps only x and y; z is dropped. Each float is rounded to half precision, about three
        /// significant decimal digits with 65504 the largest finite value, so larger magnitudes
        /// become infinity.
        /// </summary>
        public static Half2[] ToHalf2Array(this Vector3[] v3Array)
        {
            var h2Array = new MagicMath.Half2[v3Array.Length];

            for (int i = 0; i < v3Array.Length; ++i)
            {
                h2Array[i].x = (Half) v3Array[i].x;
                    
                h2Array[i].y = (Half) v3Array[i].y;
            }

            return h2Array;
        }
        
        /// <summary>
        /// Vector2 overload with the same rounding.
        /// </summary>
        public static Half2[] ToHalf2Array(this Vector2[] v2Array)
        {
            var h2Array = new MagicMath.Half2[v2Array.Length];

            for (int i = 0; i < v2Array.Length; ++i)
            {
                h2Array[i].x = (Half) v2Array[i].x;
                    
                h2Array[i].y = (Half) v2Array[i].y;
            }

            return h2Array;
        }
        
        
        /// <summary>
        /// Box-Muller transform. Random.value can return 1, which would make u1 = 0 and Log(u1)
        /// infinite, so u1 is kept above 0; 6.28318548 is 2π as a float.
        /// </summary>
        public static float RandomGaussian(float mean, float standardDeviation)
        {
            var u1 = Mathf.Max(1f - Random.value, float.Epsilon);
            
            var u2 = 1f - Random.value;
            
            // Only the sine branch of the transform is used; the cosine twin, which would give a
            // second sample, is not computed. Example: u1 = e^-0.5 ≈ 0.607 and u2 = 0.25 give
            // sqrt(1)·sin(π/2) = 1, so the result is mean + standardDeviation.
            var randStdNormal = Mathf.Sqrt(-2f * Mathf.Log(u1)) *
                          Mathf.Sin(6.28318548f * u2);
        
            return mean + standardDeviation * randStdNormal;
        }
    }
}
