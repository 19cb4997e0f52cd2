using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Magic.Helpers
{
    /// <summary>
    /// Treats a path as an ordered point array: a higher index means farther along the path.
    /// Positions returned are path vertices, never points between them.
    /// </summary>
    public static class MagicPath
    {
        /// <summary>
        /// Returns the index of the closest path point to the given one.
        /// </summary>
        /// <param name="pathPoints"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static int GetIndexOfClosest (Vector2[] pathPoints, Vector2 point)
        {
            // An empty path returns -1. On equal distances the strict comparison keeps the lowest
            // index.
            int best = -1;
            float value = float.MaxValue;
            float tmp;
            for (int i = 0; i < pathPoints.Length; i++)
            {
                // Squared distance ranks points the same way true distance does, without a square
                // root.
                tmp = (pathPoints[i] - point).sqrMagnitude;
                if (tmp < value)
                {
                    value = tmp;
                    best = i;
                }
            }
            return best;
        }

        /// <summary>
        /// Returns the index of the closest path point to the given one.
        /// </summary>
        /// <param name="pathPoints"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static int GetIndexOfClosest(List<Vector2> pathPoints, Vector2 point)
        {
            int best = -1;
            float value = float.MaxValue;
            float tmp;
            for (int i = 0; i < pathPoints.Count; i++)
            {
                tmp = (pathPoints[i] - point).sqrMagnitude;
                if (tmp < value)
                {
                    value = tmp;
                    best = i;
                }
            }
            return best;
        }

        /// <summary>
        /// Returns the index of the furthest path point away from the given one.
        /// </summary>
        /// <param name="pathPoints"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static int GetIndexOfFarthest (Vector2[] pathPoints, Vector2 point)
        {
            int best = -1;
            // Any squared distance is at least zero, so the first point always replaces this start
            // value. On equal distances the lowest index is kept.
            float value = float.MinValue;
            float tmp;
            for (int i = 0; i < pathPoints.Length; i++)
            {
                tmp = (pathPoints[i] - point).sqrMagnitude;
                if (tmp > value)
                {
                    value = tmp;
                    best = i;
                }
            }
            return best;
        }

        /// <summary>
        /// Returns the index of the furthest path point away from the given one.
        /// </summary>
        /// <param name="pathPoints"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static int GetIndexOfFarthest (List<Vector2> pathPoints, Vector2 point)
        {
            int best = -1;
            float value = float.MinValue;
            float tmp;
            for (int i = 0; i < pathPoints.Count; i++)
            {
                tmp = (pathPoints[i] - point).sqrMagnitude;
                if (tmp > value)
                {
                    value = tmp;
                    best = i;
                }
            }
            return best;
        }

        /// <summary>
        /// Returns true if the first one is farther than the second one, on the path defined by "pathPoints".
        /// </summary>
        /// <param name="pathPoints"></param>
        /// <param name="first"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        public static bool IsFartherOnPath (Vector2[] pathPoints, Vector2 first, Vector2 second)
        {
            // Each point is mapped to its nearest vertex, and the vertex indices are compared.
            // Only when both share a vertex does the side of that vertex decide.
            int iFirst = GetIndexOfClosest(pathPoints, first);
            int iSecond = GetIndexOfClosest(pathPoints, second);
            if (iFirst == iSecond)
            {
                // A single vertex has no neighbour to orient against, so neither point counts as
                // farther.
                if (pathPoints.Length <= 1) return false;
                bool firstIsAfter = IsPointAfter(pathPoints, iFirst, first);
                bool secondIsAfter = IsPointAfter(pathPoints, iFirst, second);
                // One point lies before the shared vertex and the other after it, so the one after
                // is farther.
                if (firstIsAfter != secondIsAfter) return firstIsAfter;
                else
                {
                    Vector2 vFirst = first - pathPoints[iFirst];
                    Vector2 vSecond = second - pathPoints[iFirst];
                    // IsPointAfter returns false at the last vertex and true at the first, so
                    // iFirst + 1 is valid here and iFirst - 1 is valid below.
                    if (firstIsAfter)
                    {
                        // Both points lie after the vertex, so the larger projection onto the next
                        // segment is farther. Example: vertex (0,0), next (2,0), first (1,0.5),
                        // second (0.5,0) gives 1 > 0.5, so true.
                        Vector2 target = (pathPoints[iFirst + 1] - pathPoints[iFirst]);
                        return Vector2.Dot(vFirst, target.normalized) > Vector2.Dot(vSecond, target.normalized);
                    }
                    else 
                    {
                        // Both points lie before the vertex, so a smaller projection toward the
                        // previous vertex means closer to the vertex, and therefore farther along.
                        Vector2 target = (pathPoints[iFirst - 1] - pathPoints[iFirst]);
                        return Vector2.Dot(vFirst, target.normalized) < Vector2.Dot(vSecond, target.normalized);
                    }                    
                }
            }
            return (iFirst > iSecond);
        }

        /// <summary>
        /// Returns the position on the given path the closest to the given point.
        /// </summary>
        /// <param name="pathPoints"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static Vector2 ClosestPositionOnPath (Vector2[] pathPoints, Vector2 point)
        {
            return pathPoints[GetIndexOfClosest(pathPoints, point)];
        }

        /// <summary>
        /// Returns the position on the given path the closest to the given point.
        /// </summary>
        /// <param name="pathPoints"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static Vector2 ClosestPoint (Vector2[] pathPoints, Vector2 point)
        {
            return pathPoints[GetIndexOfClosest(pathPoints, point)];
        }

        /// <summary>
        /// For a given point, find the closest point on the path that is behind it.
        /// </summary>
        /// <param name="pathPoints"></param>
        /// <param name="pointParam"></param>
        /// <returns></returns>
        public static Vector2 ClosestPointBehind(Vector2[] pathPoints, Vector2 pointParam)
        {
            // If the nearest vertex is already ahead of the point, step back one. At index 0 the
            // first vertex is returned even when it is ahead.
            int index = GetIndexOfClosest(pathPoints, pointParam);
            Vector2 closestPoint = pathPoints[index];
            if (IsFartherOnPath(pathPoints, closestPoint, pointParam))
            {
                index = Mathf.Max(0, index - 1);
                closestPoint = pathPoints[index];
            }
            return closestPoint;
        }

        /// <summary>
        /// For a given point, find the index of the closest point on the path that is behind it.
        /// </summary>
        /// <param name="pathPoints"></param>
        /// <param name="pointParam"></param>
        /// <returns></returns>
        public static int ClosestIndexBehind(Vector2[] pathPoints, Vector2 pointParam)
        {
            int index = GetIndexOfClosest(pathPoints, pointParam);
            Vector2 closestPoint = pathPoints[index];
            if (IsFartherOnPath(pathPoints, closestPoint, pointParam))
            {
                index = Mathf.Max(0, index - 1);
            }
            return index;
        }

        /// <summary>
        /// For a given point, find the closest point on the path that is after it.
        /// </summary>
        /// <param name="pathPoints"></param>
        /// <param name="pointParam"></param>
        /// <returns></returns>
        public static Vector2 ClosestPointAfter(Vector2[] pathPoints, Vector2 pointParam)
        {
            int index = GetIndexOfClosest(pathPoints, pointParam);
            Vector2 closestPoint = pathPoints[index];
            // A vertex that is not farther, including an exact tie, steps forward one, clamped to
            // the last vertex.
            if (!IsFartherOnPath(pathPoints, closestPoint, pointParam))
            {
                index = Mathf.Min(pathPoints.Length - 1, index + 1);
                closestPoint = pathPoints[index];
            }
            return closestPoint;
        }

        /// <summary>
        /// Splits the plane at a vertex with the bisector of its two segments. The first vertex
        /// treats every point as after it, and the last vertex treats every point as before it.
        /// </summary>
        private static bool IsPointAfter(Vector2[] pathPoints, int index, Vector2 point)
        {
            if (index <= 0) return true;
            if (index >= (pathPoints.Length - 1)) return false;

            Vector2 p1 = pathPoints[index];
            Vector2 p2 = pathPoints[index + 1];
            Vector2 p3 = pathPoints[index - 1];

            Vector2 distanceNext = p2 - p1;
            Vector2 distancePrevious = p3 - p1;
            distanceNext.Normalize();
            distancePrevious.Normalize();
            Vector2 diff = distancePrevious - distanceNext;
            // This equals (next + previous) / 2 of the unit vectors, the angle bisector. Example:
            // next (1,0), previous (0,1) gives (0.5,0.5). On a straight run it is (0,0), and the
            // test below then reduces to a dot product of the point offset with next.
            Vector2 direction = distanceNext + diff * 0.5f;
             
            Vector2 normal = GetNormalGoingThroughPoint(p1, direction + p1, point);
            // A point exactly on the bisector counts as after.
            return Vector2.Dot(normal, distanceNext) >= 0;
        }

        /// <summary>
        /// Returns the normal to vector AB that go through P.
        /// </summary>
        /// <param name="A"></param>
        /// <param name="B"></param>
        /// <param name="P"></param>
        /// <returns></returns>
        private static Vector2 GetNormalGoingThroughPoint(Vector2 A, Vector2 B, Vector2 P)
        {
            // Returns the offset from the foot of the perpendicular on line AB to P. If A equals
            // B, the projection is zero and P - A is returned.
            Vector2 toP = P - A;
            Vector2 toB = B - A;
            Vector2 proj = Vector2.Dot(toP, toB.normalized) * toB.normalized;
            return toP - proj;
        }
    }
}
