using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Magic.Helpers
{
    /// <summary>
    /// Contains mathematical methods useful for Geometry in unity.
    /// </summary>
    public static class MagicGeometry
    {
        //ROTATIONS===============================================
        /// <summary>
        /// Gives the new vector of point, if rotated of rotation (eulerAngles).
        /// </summary>
        /// <param name="point"> The point to rotate</param>
        /// <param name="rotation"> euler angles in 3D</param>
        /// <returns> The rotated point </returns>
        public static Vector3 Rotate(Vector3 point, Vector3 rotation)
        {
            return Quaternion.Euler(rotation) * point;
        }

        /// <summary>
        /// Gives the new position of point if rotated of angle, central pivot to pivot
        /// </summary>
        /// <param name="point">The point to rotate</param>
        /// <param name="angle">eulerAngles</param>
        /// <param name="pivot"> The rotation central point</param>
        /// <returns> The rotated point </returns>
        public static Vector3 Rotate(Vector3 point, Vector3 angle, Vector3 pivot)
        {
            var localPos = point - pivot;
            localPos = Quaternion.Euler(angle) * localPos;
            point = localPos + pivot;
            return point;
        }

        public static Vector3 Rotate(Vector3 point, float angle, Vector3 pivot)
        {
            var localPoint = point - pivot;
            localPoint = Quaternion.Euler(0, 0, angle) * localPoint;
            point = localPoint + pivot;
            return point;
        }

        public static Vector2 Rotate(Vector2 point, float rotation)
        {
            return Quaternion.Euler(0, 0, rotation) * point;
        }
        //END ROTATIONS===========================================

        //SMOOTH STEPS===========================================

        /// <summary>
        /// Smooth a vector when direction change
        /// </summary>
        /// <param name="me">me</param>
        /// <param name="to">the position you want to go</param>
        /// <param name="speed">the speed</param>
        /// <returns></returns>
        public static Vector3 SmoothStep(this Vector3 me, Vector3 to, float speed)
        {
            // Mathf.SmoothStep clamps speed to 0..1, so this returns a point between me and to,
            // not a step of that speed.
            return new Vector3(Mathf.SmoothStep(me.x, to.x, speed), Mathf.SmoothStep(me.y, to.y, speed), Mathf.SmoothStep(me.z, to.z, speed));
        }


        public static Vector3 SmoothStep2(this Vector3 me, Vector3 to, float speed)
        {
            // speed is first eased through SmoothStep(0,1), so the blend follows an eased curve
            // twice over.
            return new Vector3(Mathf.SmoothStep(me.x, to.x, Mathf.SmoothStep(0, 1, speed)), Mathf.SmoothStep(me.y, to.y, Mathf.SmoothStep(0, 1, speed)), Mathf.SmoothStep(me.z, to.z, Mathf.SmoothStep(0, 1, speed)));
        }
        //=========================================================================

        /// <summary>
        /// Gives the new position of point if rotated of angle, central pivot to pivot.
        /// </summary>
        /// <param name="point"> The point to rotate</param>
        /// <param name="angle"> eulerAngles</param>
        /// <param name="pivot">The rotation central point</param>
        /// <returns> The rotated point </returns>
        public static Vector2 Rotate(Vector2 point, float angle, Vector2 pivot)
        {
            var localPos = point - pivot;
            localPos = Quaternion.Euler(0, 0, angle) * localPos;
            point = localPos + pivot;
            return point;
        }

        /// <summary>
        /// Scale a vector from point with pivot .
        /// </summary>
        /// <param name="point">the point to scale </param>
        /// <param name="scale">the scale of the scale (not a vector 3)</param>
        /// <param name="pivot">The pivot</param>
        /// <returns> the scaled point </returns>
        public static Vector2 Scale(Vector2 point, Vector2 scale, Vector2 pivot)
        {
            var localPos = point - pivot;
            localPos = new Vector2(localPos.x * scale.x, localPos.y * scale.y);
            return localPos + pivot;
        }

        /// <summary>
        /// Homotetic to an old shape, faster way to scale a shape
        /// </summary>
        /// <param name="point">the point to scale </param>
        /// <param name="scale">the scale of the scale (not a vector 3)</param>
        /// <param name="pivot">The pivot</param>
        /// <returns> the scaled point </returns>
        public static Vector2 HomoteticScale(Vector2 point, float scale, Vector2 pivot)
        {
            return (point - pivot) * scale + pivot;
        }

        //ANGLES=======================================================
        /// <summary>
        /// Clamps an angle <see cref="angle"/> between <see cref="-maxAngle"/> and <see cref="maxAngle"/> 
        /// </summary>
        /// <param name="angle"> the angle to clamp</param>
        /// <param name="maxAngle">the max angle</param>
        /// <returns></returns>
        public static float ClampAngle180(float angle, float maxAngle)
        {
            float result = angle;
            // The absolute value lets a negative maxAngle still act as a symmetric limit.
            maxAngle = Mathf.Abs(maxAngle);
            if (result >= 0)
            {
                result = Mathf.Min(result, maxAngle);
            }
            else
            {
                // The clamp keeps the sign. Example: -100 with a max of 45 gives -45.
                result = -Mathf.Min(Mathf.Abs(result), maxAngle);
            }
            return result;
        }

        /// <summary>
        /// Clamps an angle <see cref="angle"/> between <see cref="-(360-maxAngle)"/> and <see cref="maxAngle"/> 
        /// </summary>
        /// <param name="angle"></param>
        /// <param name="maxAngle"></param>
        /// <returns></returns>
        public static float ClampAngle360(float angle, float maxAngle)
        {
            float result = angle;
            // Angles above 180 are treated as negative ones wrapped into 0..360. Example: 350 with
            // a max of 30 stays 350 because 360 - 350 = 10 is within 30, while 300 becomes 330.
            if (result > 180f)
            {
                result = 360f - Mathf.Min(360f - result, maxAngle);
            }
            else
            {
                // Negative inputs are not raised, so -50 with a max of 30 stays -50.
                result = Mathf.Min(result, maxAngle);
            }
            return result;
        }

        /// <summary>
        /// Returns the product of each coordonates in a vector3.
        /// </summary>
        /// <param name="me">the multiplicand vector</param>
        /// <param name="factor">the multiplier vector</param>
        /// <returns>the product of me and factor</returns>
        public static Vector3 MultiplyCoordinates(this Vector3 me, Vector3 factor)
        {
            return new Vector3(me.x * factor.x, me.y * factor.y, me.z * factor.z);
        }


        /// <summary>
        /// zero safe.
        /// </summary>
        /// <param name="allPoints"></param>
        /// <returns></returns>
        public static Vector2 GetCenterOf(IEnumerable<Vector2> allPoints)
        {
            Vector2 result = Vector3.zero;
            // Count() may walk the sequence, and it is called twice. An empty or null input
            // returns (0,0).
            if (allPoints != null && allPoints.Count() > 0)
            {
                foreach (var point in allPoints)
                { result += point; }
                result /= allPoints.Count();
            }
            return result;
        }


        public static bool IsValid(this Vector2 me)
        {
            // Unlike the Vector3 overload, this does not reject infinity.
            return !float.IsNaN(me.x) && !float.IsNaN(me.y);
        }

        public static bool IsValid(this Vector3 me)
        {
            return !float.IsNaN(me.x) && !float.IsNaN(me.y) && !float.IsNaN(me.z) && !float.IsInfinity(me.x) && !float.IsInfinity(me.y) && !float.IsInfinity(me.z);
        }
        public static Vector3 NoInfinity(this Vector3 me)
        {
            var result = me;
            if (float.IsInfinity(me.x))
            {
                result.x = 0;
            }
            if (float.IsInfinity(me.y))
            {
                result.y = 0;
            }
            if (float.IsInfinity(me.z))
            {
                result.z = 0;
            }
            return result;
        }
        public static Vector2 NoInfinity(this Vector2 me)
        {
            var result = me;
            if (float.IsInfinity(me.x))
            {
                result.x = 0;
            }
            if (float.IsInfinity(me.y))
            {
                result.y = 0;
            }
            return result;
        }

        /// <summary>
        /// Takes the position and offset into account
        /// </summary>
        public static Vector2 GetCenter(this CircleCollider2D col)
        {
            if (!col || !col.transform)
            {

                return Vector2.zero;
            }
            // The offset is scaled by lossyScale on each axis in the collider's own space, then
            // rotated, and then added to the position. Only x and y are used.
            var offset = col.offset;
            offset.Scale(col.transform.lossyScale);
            offset = (Vector2)(col.transform.rotation * offset);
            return (Vector2)col.transform.position + offset;
        }

        public static Vector2 GetCenter(this Collider2D col)
        {
            // Type checks send circles and boxes to their own overloads. Every other type falls
            // back to the bounds center.
            if (col is CircleCollider2D) return (col as CircleCollider2D).GetCenter();
            if (col is BoxCollider2D) return (col as BoxCollider2D).GetCenter();
            return col.bounds.center;
        }


        public static float GetRadius(this CircleCollider2D col)
        {
            if (!col || !col.transform)
            {
                return 0;
            }
            // Only the y scale is used, so with a non-uniform scale the radius follows y alone.
            return col.radius * col.transform.lossyScale.y;
        }
        public static float GetRange(this Collider2D col)
        {
            if (!col || !col.transform)
            {
                return 0;
            }
            if (col is CircleCollider2D) return (col as CircleCollider2D).GetRadius();
            // For non-circle colliders this returns the full world bounds width, not a half-width.
            return col.bounds.size.x;
        }
        /// <summary>
        /// Doesn't give the transform position in this one, because the rotation will automatically takes the rotation changes.
        /// </summary>
        public static Vector2 GetCenter(this BoxCollider2D col)
        {
            return col.bounds.center;
        }

        /// <summary>
        /// Serie of magic collision checking between colliders.
        /// </summary>
        public static bool CollideWith(this Collider2D me, Collider2D otherCol)
        {
            if (!otherCol || !me) return false;
            // this a circle
            bool isCollide = false;
            // Any other collider type leaves isCollide false.
            if (otherCol is CircleCollider2D)
            { 
                var c = (CircleCollider2D)otherCol;
                var pos = c.GetCenter();
                var radius = c.radius * c.transform.lossyScale.y;
                // This compares squared lengths, so no square root is needed. The closest point
                // comes from me's axis-aligned bounds, not from its exact shape.
                isCollide = ((Vector2)me.bounds.ClosestPoint(pos) - pos).sqrMagnitude <= (radius * radius);
            }
            else
            if (otherCol is BoxCollider2D)
            {
                //inside box
                var box = (BoxCollider2D)otherCol;
                var pos = box.GetCenter();
                var closestPoint = (Vector2)me.bounds.ClosestPoint(pos);
                // Only the point of me's bounds that is nearest the box center is tested. A
                // touching overlap can be missed when that point falls outside the box while
                // another part of the bounds lies inside it.
                isCollide = box.isInsideBox(closestPoint);
            }

            return isCollide;
        }
        public static bool isInsideBox(this BoxCollider2D box, Vector2 toTest)
        {
            var centerBox = box.GetCenter();
            // dots is the corner at +up and +right from the center. A is reached by stepping back
            // along right, and B by stepping back along up, so A and B are the two corners next to
            // dots. The extents are the box's own half size with the object's scale, so a rotated
            // box tests against its own shape.
            var extents = box.size * 0.5f;
            extents.Scale(box.transform.lossyScale);
            var dots = centerBox + (Vector2)box.transform.up * extents.y + (Vector2)box.transform.right * extents.x;
            var A = dots + (Vector2)box.transform.right * -2 * extents.x;
            var B = dots + (Vector2)box.transform.up * -2 * extents.y;
            return isInsideSquareV2(dots, A, B, toTest);
        }
        [Obsolete]
        /// <summary>
        /// https://math.stackexchange.com/questions/190111/how-to-check-if-a-point-is-inside-a-rectangle
        /// </summary>
        public static bool isInsideSquare(Vector2 A, Vector2 B, Vector2 C, Vector2 M)
        {
            //is inside only if the angle is good
            Vector2 AB = B - A;
            Vector2 AM = M - A;

            Vector2 BC = C - B;
            Vector2 BM = M - B;

            float dotABAM = Vector2.Dot(AB, AM);
            float dotABAB = Vector2.Dot(AB, AB);

            float dotBCBM = Vector2.Dot(BC, BM);
            float dotBCBC = Vector2.Dot(BC, BC);

            return 0 <= dotABAM && dotABAM <= dotABAB && 0 <= dotBCBM && dotBCBM <= dotBCBC;
        }


        /// <summary>
        /// A _____ B
        /// |       |
        /// C       D
        /// </summary>
        public static bool isInsideSquareV2(Vector2 A, Vector2 B, Vector2 C, Vector2 M)
        {
            // The edge vectors are AB = (ac, ab) and AC = (ae, ad). M is kept only when its
            // projection on AB lies between A and B, and its projection on AC lies between A and
            // C. This only describes a rectangle when AB and AC are perpendicular.
            float ac = B.x - A.x, ab = B.y - A.y,//AB
                 ae = C.x - A.x, ad = C.y - A.y; //AC

            // A negative dot product means M lies behind A along AB.
            if ((M.x - A.x) * ac + (M.y - A.y) * ab < 0) return false;

            // A positive dot product from B means M lies past B along AB.
            if ((M.x - B.x) * ac + (M.y - B.y) * ab > 0) return false;

            if ((M.x - A.x) * ae + (M.y - A.y) * ad < 0) return false;

            if ((M.x - C.x) * ae + (M.y - C.y) * ad > 0) return false;

            return true;
        }

        public static bool isInsideBoundingSquare(Vector2 cornerA, Vector2 cornerB, Vector2 point)
        {
            float minimumXIntentionOfThePerson = cornerA.x < cornerB.x ? cornerA.x : cornerB.x;
            float maximumXIntentionOfThePerson = cornerA.x > cornerB.x ? cornerA.x : cornerB.x;

            float maximumYIntentionOfThePerson = cornerA.y > cornerB.y ? cornerA.y : cornerB.y;
            float minimumYIntentionOfThePerson = cornerA.y < cornerB.y ? cornerA.y : cornerB.y;

            if (point.x < minimumXIntentionOfThePerson) return false;
            if (point.x > maximumXIntentionOfThePerson) return false;
            if (point.y > maximumYIntentionOfThePerson) return false;
            if (point.y < minimumYIntentionOfThePerson) return false;

            return true;
        }

        public static float DistancePointToRectangle(Vector2 point, Vector2 bottomLeftRect, Vector2 size)
        {

            if (point.x < bottomLeftRect.x)
            {
                if (point.y < bottomLeftRect.y)
                {
                    Vector2 minimumPosition = point - new Vector2(bottomLeftRect.x, bottomLeftRect.y);
                    return minimumPosition.magnitude;
                }
                if (point.y > bottomLeftRect.y + size.y)
                {
                    Vector2 temp = point - new Vector2(bottomLeftRect.x, bottomLeftRect.y + size.y);
                    return temp.magnitude;
                }
                // The point lies left of the rectangle, level with it, so the distance is
                // horizontal only.
                return bottomLeftRect.x - point.x; // x is negative
            }
            if (point.x > bottomLeftRect.x + size.x)
            {
                if (point.y < bottomLeftRect.y)
                {
                    Vector2 temp = point - new Vector2(bottomLeftRect.x + size.x, bottomLeftRect.y);
                    return temp.magnitude;
                }
                if (point.y > bottomLeftRect.y + size.y)
                {
                    Vector2 temp = point - new Vector2(bottomLeftRect.x + size.x, bottomLeftRect.y + size.y);
                    return temp.magnitude;
                }
                return point.x - (bottomLeftRect.x + size.x); // x is positive
            }

            if (point.y < bottomLeftRect.y) return bottomLeftRect.y - point.y; //same thing, y is negative
                                                                               //y is positive now
            if (point.y > bottomLeftRect.y + size.y) return point.y - (bottomLeftRect.y + size.y);

            // Points inside or on the edge return 0.
            return 0; //if it is INSIDE the rect 

        }

        /// <summary>
        /// Returns true as soon as any element collides. The inverted flag makes an empty array
        /// return false. A null array throws.
        /// </summary>
        public static bool CollideWith(this Collider2D me, Collider2D[] otherCol)
        {
            // this an array
            bool isCollide = true;

            for (int i = 0; i < otherCol.Length; i++)
            {
                if (me.CollideWith(otherCol[i]))
                {
                    isCollide = false;
                    break;
                }
            }
            return !isCollide;
        }
        //END ANGLES=======================================================

        public static bool IsInsideOf(Collider2D col, Vector2 position)
        {
            return col.OverlapPoint(position);
        }
        #region Ratios

        public static void SortGameObjectsClosest(ref List<GameObject> arrayToSort, Vector2 position)
        {
            if (arrayToSort.Count > 0)
            {
                // List.Sort is not stable, so the order of objects at equal distance is not fixed.
                arrayToSort.Sort(
                (a, b) => {
                    return (Vector2.SqrMagnitude((Vector2)a.transform.position - position)
                           .CompareTo(Vector2.SqrMagnitude((Vector2)b.transform.position - position))); }
            );
            }

        }

        /// <summary>
        /// return the maximum index 
        /// </summary>
        /// <param name="possibleTarget"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        public static int GetMaxIndexDistanceFrom(List<float> possibleTarget, float pos)
        {
            if (possibleTarget == null || possibleTarget.Count < 1) return -1;
            int idx = -1;
            float min = float.MinValue;
            for (int i = 0; i < possibleTarget.Count; i++)
            {
                float distance = Mathf.Abs(possibleTarget[i] - pos);
                // Distances of exactly zero are skipped, so an entry equal to pos is never chosen.
                // This returns -1 when every entry equals pos.
                if (distance > min && distance != 0)
                {
                    idx = i;
                    min = distance;
                }
            }
            return idx;
        }
        /// <summary>
        /// return the minimum index 
        /// </summary>
        /// <param name="possibleTarget"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        public static int GetMinIndexDistanceFrom(List<float> possibleTarget, float pos)
        {
            if (possibleTarget == null || possibleTarget.Count < 1) return -1;
            int idx = -1;
            float min = float.MaxValue;

            for (int i = 0; i < possibleTarget.Count; i++)
            {
                float distance = Mathf.Abs(possibleTarget[i] - pos);
                // Exact matches, where the distance is 0, are ignored here too. The index returned
                // is that of the nearest entry that differs from pos.
                if (distance < min && distance != 0)
                {
                    idx = i;
                    min = distance;
                }
            }

            return idx;
        }

        public static Vector3[] GetBoxCollider2DCorners(BoxCollider2D collider)
        {

            Vector3[] wSbtCorners = new Vector3[4];
            Vector2 sz = collider.size;
            Vector2 offset = collider.offset;

            // These corners are in the collider's local space, built from size and offset only.
            // The transform's position, rotation and scale are not applied.
            float hgt = (sz.y * 0.5f) + offset.y;
            float lwy = (sz.y * -0.5f) + offset.y;

            float lwx = (sz.x * -0.5f) + offset.x;
            float hgx = (sz.x * 0.5f) + offset.x;

            wSbtCorners[0] = new Vector3(lwx, lwy); //bottomLeft
            wSbtCorners[1] = new Vector2(lwx, hgt);//topLeft
            wSbtCorners[2] = new Vector2(hgx, hgt);//TopRight
            wSbtCorners[3] = new Vector3(hgx, lwy); //bottomRight

            return wSbtCorners;
        }

        /// <summary>
        /// return the index of the closest point
        /// </summary>
        /// <param name="target"></param>
        /// <param name="points"></param>
        /// <returns></returns>
        public static int GetIndexOfClosestPoint(Vector3 target, IEnumerable<Vector3> points)
        {
            int closest = -1;
            float shortest = float.MaxValue;
            int i = 0;
            // Returns -1 for an empty sequence. On equal distances the first point wins because
            // the test is a strict less-than.
            foreach (var curr in points)
            {
                float diff = (curr - target).sqrMagnitude;
                if (diff < shortest)
                {
                    shortest = diff;
                    closest = i;
                }
                i++;
            }
            return closest;
        }
        public static int GetIndexOfClosestPoint(Vector3 target, List<GameObject> points, string tagException = "")
        {
            int closest = -1;
            float shortest = float.MaxValue;
            float diff;
            for (int j = 0; j < points.Count; j++)
            {
                // The empty tag means no exclusion. The returned index is the entry's position in
                // points.
                if (tagException =="" || !points[j].CompareTag(tagException))
                {
                    diff = (points[j].transform.position - target).sqrMagnitude;
                    if (diff < shortest)
                    {
                        shortest = diff;
                        closest = j;
                    }
                }    
            }
            return closest;
        }
        /// <summary>
        /// Take advantage of this function when you want to take the closest object with multiple possibilities.
        /// </summary>
        /// <param name="target">where you are looking fokes</param>
        /// <param name="points">object possibilities</param>
        /// <param name="allRatio">some points increase the shortest length and it's that simple, an example where you might need this :
        /// possible target list : the evolution target of the possible zombies ennemies.
        /// and the targeting ratio strategy : the life.
        /// 
        /// With this, the probability to take the maximum life zombie is higher than the minimum life zombie when you take a random one.
        /// 
        /// When you have -1 or 0 step left in your evolution, you might also want to lose some safety on weighted coin and increase the distance
        /// ratio so much than you take the closest zombie no matter the type.
        /// </param>
        /// <returns></returns>
        public static int GetIndexOfClosestPoint2D(Vector2 target, List<Vector2> points, float[] allRatio = null)
        {
            int closest = -1;
            float shortest = float.MaxValue;
            float diff;
            for (int i = 0; i < points.Count; i++)
            {
                // A missing ratio, or one beyond the array length, defaults to 1. The ratio is
                // added to the squared distance, so a ratio of 5 makes a point at distance 2 score
                // 9, which ties with a point at distance 3 and ratio 0.
                float currRatio = allRatio != null && allRatio.Length > i ? allRatio[i] : 1;
                diff = (points[i] - target).sqrMagnitude + currRatio;
                if (diff < shortest)
                {
                    shortest = diff;
                    closest = i;
                }
            }
            return closest;
        }

        public static int GetIndexOfFarthestPoint2D(Vector2 target, List<Vector2> points, float[] allRatio = null)
        {
            int farthest = -1;
            float biggest = float.MinValue;
            float diff;
            for (int i = 0; i < points.Count; i++)
            {
                float currRatio = allRatio != null && allRatio.Length > i ? allRatio[i] : 1;
                // The same additive ratio is used as in the closest search, so a larger ratio
                // makes a point more likely to be picked here.
                diff = (points[i] - target).sqrMagnitude + currRatio;
                if (diff > biggest)
                {
                    biggest = diff;
                    farthest = i;
                }
            }
            return farthest;
        }

        #endregion
        /// <summary>
        /// Returns a unit vector pointing from an angle measured in degrees.
        /// degree
        /// </summary>
        /// <returns>The from angle.</returns>
        /// <param name="a">The alpha component.</param>
        public static Vector2 Vector2FromAngle(float a)
        {
            // convert from degrees to radians
            a *= 0.0174532924f;

            return new Vector2(Mathf.Cos(a), Mathf.Sin(a));
        }

        /// <summary>
        /// Returns an angle in degrees from a unit vector. The angle is interpreted as the rotation that must me made about the z-axis from the vector (1,0,0).
        /// </summary>
        /// <returns>The from vector2.</returns>
        /// <param name="v">The Vector2.</param>
        /// <param name="normalize360">If set to <c>true</c> normalize360.</param>
        public static float AngleFromVector2(Vector2 v, bool normalize360 = true)
        {
            var angle = Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
            if (normalize360 && angle < 0)
                angle += 360;

            return angle;
        }

        /// <summary>
        /// Trigonometric function to find the angle between two vectors. Returns the signed angle in degress
        /// </summary>
        /// <returns>The between vector2.</returns>
        /// <param name="vector1">Vector1.</param>
        /// <param name="vector2">Vector2.</param>
        public static float AngleBetweenVector2(Vector2 vector1, Vector2 vector2)
        {
            var crossprod = vector1.x * vector2.y - vector2.x * vector1.y;
            var dotprod = vector1.x * vector2.x + vector1.y * vector2.y;

            var angle = Mathf.Atan2(crossprod, dotprod);  // [-pi, pi]
            return angle * Mathf.Rad2Deg;
        }
        /// <summary>
        /// Rotates v by degree
        /// </summary>
        /// <param name="v">V.</param>
        /// <param name="degree">Degree.</param>
        /// <param name="direction">Direction.</param>
        public static Vector2 RotateInDirection(Vector2 v, float degree, int direction)
        {
            // Mathf.Sign treats a direction of 0 as positive. The result is a unit vector, so the
            // length of v is lost.
            return Vector2FromAngle(Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg + Mathf.Sign(direction) * degree);
        }


        /// <summary>
        /// Returns the new vector of v rotated by degrees
        /// </summary>
        /// <param name="v"></param>
        /// <param name="degrees"></param>
        /// <returns></returns>
        public static Vector2 RotateWithQuat(Vector2 v, float degrees)
        {
            return Quaternion.Euler(0, 0, degrees) * v;
        }

        /// <summary>
        /// Makes quaternion from vec to look according to given rotation angle
        /// </summary>
        /// <returns></returns>
        /// <param name="from">From.</param>
        /// <param name="angle">Angle.</param>
        /// <param name="blend">Angle.</param>
        public static Quaternion LerpRotation(Quaternion from, float angle, float blend)
        {
            // Only the blended part of the angle, angle × blend, is applied about the z axis, on
            // the local side of from.
            var tempQuat = Quaternion.AngleAxis(angle * blend, Vector3.forward);

            from *= tempQuat;

            return from;
        }

        /// <summary>
        /// Returns the signed angle in degrees between from and to
        /// </summary>
        /// <returns>The signed angle between.</returns>
        /// <param name="a">The from <see cref="Vector3"/>.</param>
        /// <param name="b">The to <see cref="Vector3"/>.</param>
        /// <param name="n">N.</param>
        public static float SignedAngleBetween(Vector3 a, Vector3 b, Vector3 n)
        {
            // angle in [0,180]
            float angle = Vector3.Angle(a, b);
            // The sign comes from the side of n that the cross product a×b falls on. Mathf.Sign of
            // 0 is 1, so collinear vectors give a positive angle.
            float sign = Mathf.Sign(Vector3.Dot(n, Vector3.Cross(a, b)));

            // angle in [-179,180]
            float signed_angle = angle * sign;

            return signed_angle;
        }
        /// <summary>
        /// Gets the clock wise angle between two vectors
        /// </summary>
        /// <returns>The clock wise angle between.</returns>
        /// <param name="a">The from <see cref="Vector3"/>.</param>
        /// <param name="b">The to <see cref="Vector3"/>.</param>
        public static float GetClockWiseAngleBetween(Vector3 a, Vector3 b)
        {
            float angle = Vector3.Angle(a, b);

            // Mathf.Sign returns 1 for 0, so parallel or opposite vectors go down the second
            // branch: 360 when the vectors match, 180 when they are opposite.
            if (Mathf.Sign(Vector3.Dot(Vector3.forward, Vector3.Cross(a, b))) < 0)
                return angle;
            else
                return 360 - angle;
        }
        /// <summary>
        /// Gets the counter clock wise angle between two vectors
        /// </summary>
        /// <returns>The counter clock wise angle between.</returns>
        /// <param name="a">The <see cref="Vector3"/> from.</param>
        /// <param name="b">The <see cref="Vector3"/> to .</param>
        public static float GetCounterClockWiseAngleBetween(Vector3 a, Vector3 b)
        {
            float angle = Vector3.Angle(a, b);

            // A zero cross product gives sign 1, so this returns angle, which is 0 when the
            // vectors match.
            if (Mathf.Sign(Vector3.Dot(Vector3.forward, Vector3.Cross(a, b))) > 0)
                return angle;
            else
                return 360 - angle;
        }

        public static Vector3 ClosestPointOnSegment(Vector2 startOfSegment, Vector2 endOfSegment, Vector2 target)
        {
            //prevent LineSegment test on a null segment
            if ((startOfSegment - endOfSegment).sqrMagnitude == 0) return startOfSegment;

            //calcul homothetic (both triangles Area)

            float ratio = Mathf.Max(0, Mathf.Min(1,
                        Vector3.Dot(
                            target - startOfSegment,
                            endOfSegment - startOfSegment)
                            / (startOfSegment - endOfSegment).sqrMagnitude));
            // ratio is clamped to 0..1 so the result stays on the segment. Example: start (0,0),
            // end (4,0) and target (2,3) give ratio 8/16 = 0.5, so the result is (2,0).
            return startOfSegment + ratio * (endOfSegment - startOfSegment);

        }
        /// <summary>
        /// Use geometry and maths condensed computations to find the closest point projection on a given segment w/
        /// the condition that this line cannot be inverted and find the closest point on a segment - 
        /// https://math.stackexchange.com/questions/177374/closest-point-on-a-line-segment-to-a-point
        /// </summary>
        /// <returns>The closest point on line segment to a given point</returns>
        /// <param name="A">The <see cref="Vector2"/> of the point A that represents the line's start</param>
        /// <param name="B">The <see cref="Vector2"/> of the point B that represents the line's end</param>
        /// <param name="P">The <see cref="Vector2"/> of the given point to project on the line segment</param>
        public static Vector2 GetClosestPointOnLineSegment(Vector2 A, Vector2 B, Vector2 P)
        {
            Vector2 AP = P - A;
            Vector2 AB = B - A;
            float magnitudeAB = AB.SqrMagnitude();     //SQUARED MAGNITUDE OF AB
            float ABAPproduct = Vector2.Dot(AP, AB);    //THE DOT PRODUCT OF AP AND AB
            // When A equals B the segment is a point, as in ClosestPointOnSegment.
            if (magnitudeAB == 0) return A;
            float distance = ABAPproduct / magnitudeAB; //THE NORMALIZED "DISTANCE" FROM A TO YOUR CLOSEST POINT

            if (distance < 0)     //FO THE CHECK TO SEE IF P PROJECTS OVER THE LINE
                return A;

            if (distance > 1)
                return B;
            else
                return A + AB * distance; //ADD THE DISTANCE TO A, MULTIPLIED BY
                                          //THE MAGNITUDE OF AB
        }
        /// <summary>
        /// Get the X projection of the target on the given segment - Fast (round number by default)
        /// </summary>
        /// <returns>The projected vector by the x direction.</returns>
        /// <param name="startOfSegment">Start of segment.</param>
        /// <param name="endOfSegment">End of segment.</param>
        /// <param name="target">Target.</param>
        public static Vector2 GetXProjectedOnSegment(Vector2 startOfSegment, Vector2 endOfSegment, Vector2 target)
        {
            Vector2 projected = Vector2.zero;
            Vector2 rightMostPoint = startOfSegment.x > endOfSegment.x ? startOfSegment : endOfSegment;
            Vector2 leftMostPoint = startOfSegment.x < endOfSegment.x ? startOfSegment : endOfSegment;
            Vector2 bottomMostPoint = startOfSegment.y < endOfSegment.y ? startOfSegment : endOfSegment;

            if (target.x <= leftMostPoint.x)
            {
                projected = leftMostPoint ;
            }
            else if (target.x >= rightMostPoint.x)
            {
                projected = rightMostPoint ;
            }
            else
            {
                // The height is measured from the lower endpoint using |tan| of the segment's
                // slope, assuming the lower endpoint is also the one the x distance is taken from.
                // Example: from (0,0) to (2,2) with target x 1 gives (1,1).
                target.y = bottomMostPoint.y;
                float distOpposite = Mathf.Abs(bottomMostPoint.x - target.x);
                float funcA = Mathf.Abs(Mathf.Tan(AngleFromVector2(endOfSegment - startOfSegment)* Mathf.Deg2Rad));
                float heightX = funcA * distOpposite;
                projected = new Vector2(target.x, heightX + target.y);
            }
            return projected ;
        }

        public static bool PointXInsideSegment(Vector2 startOfSegment, Vector2 endOfSegment, Vector2 target)
        {
            Vector2 rightMostPoint = startOfSegment.x > endOfSegment.x ? startOfSegment : endOfSegment;
            Vector2 leftMostPoint = startOfSegment.x < endOfSegment.x ? startOfSegment : endOfSegment;

            return target.x >= leftMostPoint.x && target.x <= rightMostPoint.x;

        }

        /// <summary>
        /// Get the Y projection of the target on the given segment - Fast (round number by default)
        /// </summary>
        /// <returns>The projected vector by the y direction.</returns>
        /// <param name="startOfSegment">Start of segment.</param>
        /// <param name="endOfSegment">End of segment.</param>
        /// <param name="target">Target.</param>
        public static Vector2 GetYProjectedOnSegment(Vector2 startOfSegment, Vector2 endOfSegment, Vector2 target)
        {
            Vector2 projected = Vector2.zero;
            Vector2 topMostPoint = startOfSegment.y > endOfSegment.y ? startOfSegment : endOfSegment;
            Vector2 bottomMostPoint = startOfSegment.y < endOfSegment.y ? startOfSegment : endOfSegment;
            Vector2 rightMostPoint = startOfSegment.x > endOfSegment.x ? startOfSegment : endOfSegment;

            if (target.y <= bottomMostPoint.y)
            {
                projected = bottomMostPoint ;
            }
            else if (target.y >= topMostPoint.y)
            {
                projected = topMostPoint ;
            }
            else
            {
                target.x = rightMostPoint.x;
                float distOpposite = Mathf.Abs(rightMostPoint.y - target.y);
                float funcA = Mathf.Abs(Mathf.Tan(AngleFromVector2(endOfSegment - startOfSegment)* Mathf.Deg2Rad));
                // Dividing by |tan| turns the vertical distance into a horizontal one. A
                // horizontal segment never reaches this line, because its y range is empty.
                float heightX = distOpposite / funcA;
                projected = new Vector2(target.x - heightX, target.y);
            }
            return projected ;
        }

        public static bool PointYInsideSegment(Vector2 startOfSegment, Vector2 endOfSegment, Vector2 target)
        {
            Vector2 topMostPoint = startOfSegment.y > endOfSegment.y ? startOfSegment : endOfSegment;
            Vector2 bottomMostPoint = startOfSegment.y < endOfSegment.y ? startOfSegment : endOfSegment;

            return target.y >= bottomMostPoint.y && target.y <= topMostPoint.y;
        }

        #region intersection

        //The tip i learned is : when you have two segmnents, you can use the cross product to check quickly if they intersect.
        //Then you compute the lines of each 2D arrow.But you dont need a whole 2D surface because you have the result in a 1D system.
        //since it's vectorial product.
        //What does the ratio says exactly.Well it's X on the top, and sum things down(line intersections).
        //Then if the intersect point is inside the given segment it's good.
        //At last it's just a boolean answer give a Vector2 in ref to have the exact intersection point.

        /// <summary>
        /// Gets the intersection of two segments.
        /// </summary>
        /// <returns><c>true</c>, If the 2 lines are intersecting, <c>false</c> if a first point match a line end</returns>
        /// <param name="lineA1"> First point of the first segment.</param>
        /// <param name="lineA2">Second point of the first segment.</param>
        /// <param name="lineB3">First point of the second segment.</param>
        /// <param name="lineB4">Second point of the second segment.</param>
        /// <param name="intersectionPoint">Intersection point.</param>
        public static bool IsSegmentIntersect(Vector2 lineA1, Vector2 lineA2, Vector2 lineB3, Vector2 lineB4, ref Vector2 intersectionPoint)
        {
            // The 2D cross product of the two direction vectors. It is zero when the segments are
            // parallel or either one has zero length. Example: A from (0,0) to (2,0) and B from
            // (1,-1) to (1,1) gives (-2)(-2) - 0 = 4.
            float ratio = (lineA1.x - lineA2.x) * (lineB3.y - lineB4.y) - (lineA1.y - lineA2.y) * (lineB3.x - lineB4.x);
            if (ratio == 0)
            {
                //lines are parallel
                return false;
            }
            // This is the intersection of the two infinite lines from the determinant form. For
            // the example above it gives ((0)(0) - (-2)(0)) / 4 = 0 for y and ((0)(0) - (-2)(-1 -
            // 1)) / 4 = ... giving x = 1, so the point is (1,0).
            Vector2 converge = new Vector2(
                                   ((lineB3.x - lineB4.x) * (lineA1.x * lineA2.y - lineA1.y * lineA2.x) - (lineA1.x - lineA2.x) * (lineB3.x * lineB4.y - lineB3.y * lineB4.x)) / ratio, //new x
                                   ((lineB3.y - lineB4.y) * (lineA1.x * lineA2.y - lineA1.y * lineA2.x) - (lineA1.y - lineA2.y) * (lineB3.x * lineB4.y - lineB3.y * lineB4.x)) / ratio  //new y
                                   );

            if (converge.x < Mathf.Min(lineA1.x, lineA2.x) || converge.x > Mathf.Max(lineA1.x, lineA2.x)) return false;
            if (converge.x < Mathf.Min(lineB3.x, lineB4.x) || converge.x > Mathf.Max(lineB3.x, lineB4.x)) return false;
            if (converge.y < Mathf.Min(lineA1.y, lineA2.y) || converge.y > Mathf.Max(lineA1.y, lineA2.y)) return false;
            if (converge.y < Mathf.Min(lineB3.y, lineB4.y) || converge.y > Mathf.Max(lineB3.y, lineB4.y)) return false;

            intersectionPoint = converge;

            // The x and y ranges of both segments are checked, so the point must lie within both
            // segments. A hit exactly at lineA1 or lineA2 still writes intersectionPoint but
            // returns false, so a caller may see a changed point with a false result.
            return converge != lineA1 && converge != lineA2;//touching the first point doesn't count
        }
        #endregion intersection
        /// <summary>
        /// Send a world point to a Ui element on the screen.
        /// Safe For UI elements inside the canvas.
        /// </summary>
        /// <param name="canvas"></param>
        /// <param name="camera"></param>
        /// <param name="position"></param>
        /// <returns></returns>
        public static Vector2 WorldToCanvasPosition(RectTransform canvas, Camera camera, Vector3 position)
        {
            // The point is projected with its depth. Viewport 0..1 is scaled to the
            // canvas size and then shifted by the pivot, so with pivot 0.5 and width 800 a
            // viewport x of 0.5 maps to 0.
            Vector2 result = camera.WorldToViewportPoint(position);

            result.x *= canvas.sizeDelta.x;
            result.y *= canvas.sizeDelta.y;
            result.x -= canvas.sizeDelta.x * canvas.pivot.x;
            result.y -= canvas.sizeDelta.y * canvas.pivot.y;
            return result;
        }

        /// <summary>
        /// Lerps on a vector3.
        /// solve this vector equation v^a + t.(v^a.v^b) = v^value <-> t = v^a.((v^value - v^a) / (v^a.v^a))     (. is the dot product not a classic multiplication)
        /// Optimize this computation (v^value - v^a) / (v^b - v^a)
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static float InverseLerpOnVector3(Vector3 a, Vector3 b, Vector3 value)
        {
            Vector3 ab = b - a;
            // This projects value onto the line from a to b. A result of 0 is a, 1 is b, and
            // values outside 0..1 are not clamped. When a equals b it divides by zero.
            return Vector3.Dot(value - a, ab) / Vector3.Dot(ab, ab);
        }




    }

}
