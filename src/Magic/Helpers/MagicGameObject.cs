using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Action = System.Action;

namespace Magic.Helpers
{
    /// <summary>
    /// Static helpers for scene hierarchy lookups, duplicate-free collection adds, deferred
    /// destruction, timed collision changes and transform edits. Most of them are extension methods
    /// on GameObject, Transform or List.
    /// </summary>
    public static class MagicGameObject
    {
        /// <summary>
        /// Looks only at direct children, in hierarchy order, and returns the component of the
        /// first child with the tag. If that child has no T, the result is null even when a later
        /// tagged child has one.
        /// </summary>
        public static T FindComponentInChildWithTag<T>(this GameObject parent, string tag) where T : Component
        {
            // Enumerating a Transform yields its direct children as object, so each item is cast
            // below.
            foreach (var t in parent.transform)
            {
                Transform tr = (Transform) t;
                if (tr.CompareTag(tag))
                {
                    return tr.GetComponent<T>();
                }
            }

            return null;
        }

        /// <summary>
        /// The search starts at the parent, so the object's own tag is never tested. When no
        /// ancestor matches, the loop ends with parent null and that null is returned.
        /// </summary>
        public static Transform FindParentWithTag(this GameObject me, string tag)
        {
            var parent = me.transform.parent;
            while (parent != null)
            {
                if (parent.CompareTag(tag))
                {
                    return parent;
                }

                parent = parent.parent;
            }

            return parent;
        }

        /// <summary>
        /// The item is added only when ContainsCustom reports it absent; otherwise the list is left
        /// unchanged.
        /// </summary>
        public static void AddUniqueList<T, O>(this T list, O objectToAdd) where T : List<O>
        {
            if (!list.ContainsCustom<O>(objectToAdd))
            {
                list.Add(objectToAdd);
            }
        }

        /// <summary>
        /// Both order and identity matter. U is constrained to class, so != here compares
        /// references, not Equals. Two empty lists count as the same.
        /// </summary>
        public static bool ListAreTheSame<T, U>(this T list, T otherList) where T : List<U> where U : class
        {
            if (list.Count != otherList.Count)
            {
                return false;
            }

            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != otherList[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Removes duplicates in place and returns the same list instance. The element at index i
        /// is the one kept, so the first occurrence of each value survives. For example, [a, b, a,
        /// c, b] becomes [a, b, c]. Elements are compared with Equals, so a null element throws
        /// when it is reached as list[i]. Cost grows with the square of the count.
        /// </summary>
        public static List<T> DistinctList<T>(this List<T> list)
        {
            for (var i = 0; i < list.Count; i++)
            {
                for (var j = 0; j < list.Count; j++)
                {
                    if (i != j)
                    {
                        if (list[i].Equals(list[j]))
                        {
                            // Removing at j shifts every later element down by one slot.
                            list.RemoveAt(j);
                            // If the removed slot was before i, the kept element moved from i to i
                            // - 1. Stepping i back keeps i pointing at it.
                            if (i >= j)
                            {
                                i--;
                            }

                            // Slot j now holds the next element, so it must be examined again.
                            j--;
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Each candidate is checked against the list as it grows, so duplicates inside
        /// objectsToAdd are added only once.
        /// </summary>
        public static void AddRangeUniqueList<T, O>(this T list, List<O> objectsToAdd) where T : List<O>
        {
            for (int i = 0; i < objectsToAdd.Count; i++)
            {
                if (!list.ContainsCustom<O>(objectsToAdd[i]))
                {
                    list.Add(objectsToAdd[i]);
                }
            }
        }

        /// <summary>
        /// Same as the List overload, so repeated entries in the array are added once.
        /// </summary>
        public static void AddRangeUniqueList<T, O>(this T list, O[] objectsToAdd) where T : List<O>
        {
            for (int i = 0; i < objectsToAdd.Length; i++)
            {
                if (!list.ContainsCustom<O>(objectsToAdd[i]))
                {
                    list.Add(objectsToAdd[i]);
                }
            }
        }

        /// <summary>
        /// HashSet.Add already returns false for an existing item, so this ends up as a single add
        /// or no change.
        /// </summary>
        public static void AddUniqueHash<T, O>(this T hash, O objectToAdd) where T : HashSet<O>
        {
            if (!hash.Contains(objectToAdd))
            {
                hash.Add(objectToAdd);
            }
        }

        public static void AddUniqueHashSet<U, V>(this U hashSet, V objectToAdd) where U : HashSet<V>
        {
            if (!hashSet.Contains(objectToAdd))
            {
                hashSet.Add(objectToAdd);
            }
        }

        /// <summary>
        /// Tests the given transform first, then each ancestor up to the root. It returns null when
        /// none has the component. The Type-based GetComponent also accepts interface types here.
        /// </summary>
        public static Component GetComponentInParents<ComponentType>(Transform objectToAnalyse)
        {
            Component res = null;
            var parentT = objectToAnalyse;
            while (res == null)
            {
                res = parentT.GetComponent(typeof(ComponentType));
                if (res == null)
                {
                    // Unity's bool conversion treats a missing or destroyed parent as false, which
                    // ends the climb at the root.
                    if (!parentT.parent)
                    {
                        break;
                    }
                    else
                    {
                        parentT = parentT.parent;
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Checks the direct children by name first, then descends depth-first into each child in
        /// order. A match under an earlier child wins over a deeper match under a later one. A null
        /// start returns null.
        /// </summary>
        public static Transform FindChildRecursive(this Transform me, string name)
        {
            if (me == null)
            {
                return null;
            }

            var child = me.Find(name);
            if (child == null)
            {
                for (int i = 0; i < me.childCount; i++)
                {
                    var newChild = me.GetChild(i).FindChildRecursive(name);
                    if (newChild != null)
                    {
                        return newChild;
                    }
                }

                return null;
            }

            return child;
        }

        /// <summary>
        /// Shared buffer returned by FindAllChildren(Transform). Every call clears and refills it,
        /// so an earlier result changes underneath any caller still holding it.
        /// </summary>
        static List<Transform> allChildrenList = new List<Transform>();

        /// <summary>
        /// Depth-first pre-order list of all descendants, excluding the start transform itself. For
        /// a null start it returns the emptied shared buffer.
        /// </summary>
        public static List<Transform> FindAllChildren(this Transform me)
        {
            allChildrenList.Clear();
            if (me == null)
            {
                return allChildrenList;
            }

            foreach (var t in me)
            {
                Transform child = (Transform) t;
                allChildrenList.Add(child);
                FindAllChildrenRecursive(child, ref allChildrenList);
            }

            return allChildrenList;
        }

        /// <summary>
        /// Reuses the caller's list and clears it first. When null is passed, a new list is created
        /// that the caller only sees through the return value.
        /// </summary>
        public static List<Transform> FindAllChildren(this Transform me, List<Transform> list)
        {
            if (list == null)
            {
                list = new List<Transform>();
            }
            // Clearing first means any previous contents are discarded, not appended to.
            list.Clear();
            if (me == null)
            {
                return list;
            }

            for (int i = 0; i < me.childCount; i++)
            {
                list.Add(me.GetChild(i));
                me.GetChild(i).FindAllChildrenRecursive(ref list);
            }


            return list;
        }

        /// <summary>
        /// A child carrying forbiddenTag is skipped together with its whole subtree. The start
        /// transform's own tag is not tested.
        /// </summary>
        public static List<Transform> FindAllChildren(this Transform me, List<Transform> list, string forbiddenTag)
        {
            if (list == null)
            {
                list = new List<Transform>();
            }
            list.Clear();
            if (me == null)
            {
                return list;
            }

            for (int i = 0; i < me.childCount; i++)
            {
                Transform child = me.GetChild(i);
                if (child.CompareTag(forbiddenTag))
                {
                    continue;
                }

                list.Add(child);
                child.FindAllChildrenRecursive(ref list, forbiddenTag);
            }


            return list;
        }

        /// <summary>
        /// An empty forbiddenTag disables the tag filter, so the plain FindAllChildren overloads
        /// gather every descendant.
        /// </summary>
        static void FindAllChildrenRecursive(this Transform me, ref List<Transform> allChildrenList, string forbiddenTag = "")
        {
            for (int i = 0; i < me.childCount; i++)
            {
                Transform child = me.GetChild(i);
                if (forbiddenTag != "" && child.CompareTag(forbiddenTag))
                {
                    continue;
                }

                allChildrenList.Add(child);
                FindAllChildrenRecursive(child, ref allChildrenList, forbiddenTag);
            }
        }

        /// <summary>
        /// Unlike FindChildRecursive, this tests the start transform itself first, then searches
        /// depth-first. The first tagged transform found is returned.
        /// </summary>
        public static Transform FindChildWithTagRecursive(this Transform me, string tag)
        {
            if (me == null)
            {
                return null;
            }

            Transform child = me.CompareTag(tag) ? me : null;
            if (child == null)
            {
                for (int i = 0; i < me.childCount; i++)
                {
                    var newChild = me.GetChild(i).FindChildWithTagRecursive(tag);
                    if (newChild != null)
                    {
                        return newChild;
                    }
                }

                return null;
            }

            return child;
        }

        /// <summary>
        ///     Find the root parent of this object
        /// </summary>
        public static Component GetRootParent(Transform objectToAnalyse)
        {
            // A transform with no parent is returned unchanged. The result is the root Transform
            // typed as Component.
            while (objectToAnalyse.parent != null)
            {
                objectToAnalyse = objectToAnalyse.parent;
            }

            return objectToAnalyse;
        }

        public static void Destroy(GameObject go, bool allowDestroyingAsset = false)
        {
            Destroy((UnityEngine.Object)go, allowDestroyingAsset);
        }

        /// <summary>
        ///     Destroy a UI object, to ensure the collider are destroyed immediatly
        /// </summary>
        public static void DestroyUIObject(GameObject go)
        {
            // Unity's null check also rejects objects that are already destroyed.
            if (go)
            {
                // Destroy only takes effect at the end of the frame. Unparenting now removes the
                // object from its parent's child list and layout straight away.
                go.transform.SetParent(null);
                var behaviorsAttached = go.GetComponents<Behaviour>();
                foreach (var behaviorAttached in behaviorsAttached)
                {
                    // Disabling every Behaviour and deactivating the object stops its scripts and
                    // UI components from acting during the rest of the frame, before the deferred
                    // destroy runs.
                    behaviorAttached.enabled = false;
                }

                go.SetActive(false);
                Destroy(go);
            }
        }

        /// <summary>
        ///     Destroy a UI object, to ensure the collider are destroyed immediatly
        /// </summary>
        public static void DestroySelfUIObject(this GameObject go)
        {
            if (go)
            {
                DestroyUIObject(go);
            }
        }

        public static void DestroyAllChildren(GameObject go)
        {
            var listChildren = new List<GameObject>();
            // Children are copied out first because reparenting while enumerating the transform
            // would change the sequence being walked.
            foreach (Transform child in go.transform)
            {
                listChildren.Add(child.gameObject);
            }

            // All children are detached before any destroy call, so the parent reports zero
            // children at once even though destruction is deferred.
            listChildren.ForEach(child => child.transform.SetParent(null));
            listChildren.ForEach(child => Destroy(child));
        }

        public static void DestroySelf(this GameObject go)
        {
            MagicGameObject.Destroy(go);
        }

        /// <summary>
        ///     Return true is this object is a prefab, false otherwise
        /// </summary>
        public static bool IsGameObjectPrefab(GameObject go)
        {
            // A GameObject that is not in a loaded scene reports a rootCount of 0, which is used
            // here to tell prefab assets from scene instances.
            if (go)
            {
                return (go.scene.rootCount <= 0);
            }

            return false;
        }

        /// <summary>
        ///     Return true is this object is a prefab, false otherwise
        /// </summary>
        public static bool IsPrefab(this GameObject go)
        {
            return IsGameObjectPrefab(go);
        }

        public static bool IsPrefabV2(GameObject go)
        {
            if (go)
            {
                // A GameObject that is not in a scene has a scene with a null name.
                return go.scene.name == null;
            }

            return false;
        }

        /// <summary>
        ///     Change the scale of a transform so that it's global scale match the requirements
        /// </summary>
        public static void ChangeGlobalScaleTo(this Transform toChange, Vector3 newScale)
        {
            // Divides the target by the absolute local scale of every ancestor. For example, a
            // target of 2 under a parent scaled 4 inside a grandparent scaled 0.5 gives 2 / 4 /
            // 0.5 = 1. Rotation is ignored, and because Abs is used, mirrored parents are not
            // compensated. An ancestor scale of 0 on an axis gives an infinite value on that axis.
            Transform parent = toChange.parent;

            while (parent)
            {
                newScale = new Vector3(newScale.x / Mathf.Abs(parent.localScale.x),
                    newScale.y / Mathf.Abs(parent.localScale.y), newScale.z / Mathf.Abs(parent.localScale.z));
                parent = parent.parent;
            }

            toChange.localScale = newScale;
        }

        public static void Destroy(UnityEngine.Object go, bool allowDestroyingAsset = true)
        {
            // Object.Destroy is not allowed outside play mode, so edit-mode calls destroy
            // immediately instead. allowDestroyingAsset, true by default here, also permits
            // destroying assets.
            if (Application.isPlaying)
            {
                UnityEngine.Object.Destroy(go);
            }
            else
            {
                UnityEngine.Object.DestroyImmediate(go, allowDestroyingAsset);
            }
        }

        /// <summary>
        ///     Execute the given action in 1 frame
        /// </summary>
        public static Coroutine WaitOneFrameAndExecute(this MonoBehaviour self, Action action)
        {
            // The coroutine belongs to self, so the action is never run if self is disabled or
            // destroyed before the next frame.
            return self.StartCoroutine(WaitOneFrameRoutine(action));
        }

        /// <summary>
        ///     Execute the given action in 1 frame (used for WaitOneFrameAndExecute
        /// </summary>
        private static IEnumerator WaitOneFrameRoutine(Action action)
        {
            // Yielding null resumes on the next frame, after that frame's Update.
            yield return null;
            action();
        }

        /// <summary>
        ///     Actions that check regularly if the given collider is touching the given layer, and turn the collider on if the
        ///     layer is not touched anymore
        /// </summary>
        /// <param name="col">The collider to check</param>
        /// <param name="layer">The layer that test the collider</param>
        public static IEnumerator TurnOnCollisionIfNotTouchingLayer(BoxCollider2D col, LayerMask layer)
        {
            // Disabled colliders are not hit by casts, so turning this collider off keeps it from
            // detecting itself. It stays off until nothing in the layer overlaps.
            col.enabled = false;

            var result = Physics2D.BoxCastAll(col.gameObject.transform.position + (Vector3) col.offset, col.size, col.transform.eulerAngles.z,
                Vector2.down, 0.1f, 1 << layer);

            while (result != null && result.Count() > 0)
            {
                // The overlap is polled every 0.2 seconds rather than every frame.
                yield return new WaitForSeconds(0.2f);
                result = Physics2D.BoxCastAll(col.gameObject.transform.position + (Vector3) col.offset, col.size, col.transform.eulerAngles.z,
                Vector2.down, 0.1f, 1 << layer);
            }

            col.enabled = true;
        }

        /// <summary>
        ///     Actions that check regularly if the given collider is touching the given layer, and turn the collider on if the
        ///     layer is not touched anymore
        /// </summary>
        /// <param name="col">The collider to check</param>
        /// <param name="layer">The layer that test the collider</param>
        public static IEnumerator TurnOnGameObjectIfNotTouchingLayer(BoxCollider2D col, LayerMask layer)
        {
            // Deactivating the object stops any coroutine running on it, so this routine must be
            // started from a different, active MonoBehaviour.
            col.gameObject.SetActive(false);

            var result = Physics2D.BoxCastAll(col.gameObject.transform.position + (Vector3) col.offset, col.size, col.transform.eulerAngles.z,
                Vector2.down, 0.1f, 1 << layer);

            while (result != null && result.Count() > 0)
            {
                yield return new WaitForSeconds(0.2f);
                result = Physics2D.BoxCastAll(col.gameObject.transform.position + (Vector3) col.offset, col.size, col.transform.eulerAngles.z,
                Vector2.down, 0.1f, 1 << layer);
            }

            col.gameObject.SetActive(true);
        }

        /// <summary>
        ///     Actions that check regularly if the given collider is touching the given layer, and execute an action if the layer
        ///     is not touched anymore
        /// </summary>
        /// <param name="col">The collider to check</param>
        /// <param name="layer">The layer that test the collider</param>
        public static IEnumerator ApplyActionIfCollisionIfNotTouchingLayer(Collider2D col, LayerMask layer, Action toApply)
        {
            // A disabled collider reports empty bounds, so it is enabled just long enough to read
            // its size and then restored to its original state.
            var originalState = col.enabled;
            col.enabled = true;
            var boxSize = col.bounds.size;

            col.enabled = originalState;

            // The first cast happens only after one 0.2 second wait, so the action never runs on
            // the same frame the routine starts.
            yield return new WaitForSeconds(0.2f);

            // Bounds are axis-aligned, so the cast uses angle 0 with the size captured above,
            // centred on the collider's current position, which a disabled collider still has.
            var result = Physics2D.BoxCastAll(col.transform.TransformPoint(col.offset), boxSize, 0f, Vector2.down, 0.1f, 1 << layer);

            while (result != null && result.Count() > 0)
            {
                yield return new WaitForSeconds(0.2f);
                result = Physics2D.BoxCastAll(col.transform.TransformPoint(col.offset), boxSize, 0f, Vector2.down, 0.1f, 1 << layer);
            }

            // The wait for clearance still happens when no action is given.
            if (toApply != null)
            {
                toApply();
            }
        }

        /// <summary>
        ///     Ignore the collision between 2 collider during the given duration, and execute an action at the end
        /// </summary>
        /// <param name="col1">The first object to ignore</param>
        /// <param name="col2">The second object to ignore</param>
        /// <param name="duration">The duration of the ignoration</param>
        /// <param name="performAtEnd">The action to execute after the ignoration</param>
        public static IEnumerator IgnoreCollisionBetweenTwoCollider(Collider2D col1, Collider2D col2, float duration,
            Action performAtEnd = null)
        {
            // Collision stays ignored for the given duration in seconds, in scaled time, and is
            // then restored whatever its state was before.
            Physics2D.IgnoreCollision(col1, col2);

            yield return new WaitForSeconds(duration);
            Physics2D.IgnoreCollision(col1, col2, false);

            if (performAtEnd != null)
            {
                performAtEnd();
            }
        }

        /// <summary>
        ///     Ignore the collision between an array of colliders andn another collider, during the given duration, and execute
        ///     an action at the end
        /// </summary>
        /// <param name="colTab">The first array object to ignore</param>
        /// <param name="col2">The second object to ignore</param>
        /// <param name="duration">The duration of the ignoration</param>
        /// <param name="performAtEnd">The action to execute after the ignoration</param>
        public static IEnumerator IgnoreCollisionBetweenColliders(Collider2D[] colTab, Collider2D col2, float duration,
            Action performAtEnd = null)
        {
            // colTab must not be null. Every collider in it is paired with col2 only, not with
            // each other.
            foreach (var col1 in colTab)
            {
                Physics2D.IgnoreCollision(col1, col2, true);
            }

            yield return new WaitForSeconds(duration);
            // The same array is walked again after the wait, so changing its contents in the
            // meantime changes which pairs are restored.
            foreach (var col1 in colTab)
            {
                Physics2D.IgnoreCollision(col1, col2, false);
            }

            if (performAtEnd != null)
            {
                performAtEnd();
            }
        }

        public static void IgnoreCollisionBetweenColliders(Collider2D[] colTab, Collider2D col2, bool ignoreValue)
        {
            foreach (var col1 in colTab)
            {
                Physics2D.IgnoreCollision(col1, col2, ignoreValue);
            }
        }

        public static void IgnoreCollisionBetweenColliders(Collider2D col1, Collider2D col2, bool ignoreValue)
        {
            Physics2D.IgnoreCollision(col1, col2, ignoreValue);
        }

        public static T GetAddComponent<T>(GameObject go) where T : Component
        {
            // GetComponent also matches subclasses of T, so an existing derived component is
            // returned rather than a new T being added.
            T c = go.GetComponent<T>();
            if (c == null)
            {
                c = go.AddComponent<T>();
            }

            return c;
        }

        public static T GetOrAddComponent<T>(this GameObject go) where T : Component
        {
            T c = go.GetComponent<T>();
            if (c == null)
            {
                c = go.AddComponent<T>();
            }

            return c;
        }

        /// <summary>
        ///     Get a component of a given type, and add it if it does not exist
        /// </summary>
        public static Component GetOrAddComponent(this GameObject go, Type type)
        {
            // An existing component of a derived type satisfies this lookup. Use
            // GetOrAddComponentExactType when only the exact type will do.
            Component c = go.GetComponent(type);
            if (c == null)
            {
                c = go.AddComponent(type);
            }

            return c;
        }

        /// <summary>
        ///     Get a component of a given type and the exact same type, and add it if it does not exist (to ensure not getting
        ///     subclass instead of base classes
        /// </summary>
        public static Component GetOrAddComponentExactType(this GameObject go, Type type)
        {
            Component resultState = null;
            // GetComponents returns derived types too, so each result's runtime type is compared
            // for an exact match.
            var comTab = go.GetComponents(type);
            for (int i = 0; i < comTab.Length; i++)
            {
                if (comTab[i].GetType() == type)
                {
                    resultState = comTab[i];
                    break;
                }
            }

            if (resultState == null)
            {
                resultState = go.AddComponent(type);
            }

            return resultState;
        }

        /// <summary>
        ///     Set the local transform of a parent
        /// </summary>
        /// <param name="transform">Transform to change</param>
        /// <param name="scale">Scale to change</param>
        public static void SetLocalTransformWithoutAffectingChildrens(Transform transform, Vector3 scale)
        {
            //detach the children
            var children = new Transform[transform.childCount];
            // Children are captured before DetachChildren because the transform has none to
            // enumerate afterwards.
            int i = 0;
            foreach (Transform transformin in transform)
            {
                children[i++] = transformin;
            }

            // Detached children keep their world position, rotation and scale, so changing the
            // parent below does not move or resize them.
            transform.DetachChildren();

            //update scale
            transform.localScale = new Vector3(scale.x, scale.y, scale.z);

            //reattach children
            foreach (var child in children)
            {
                // Setting parent keeps the child's world pose, so its local values are recomputed
                // against the new parent scale.
                child.parent = transform;
            }
        }

        /// <summary>
        ///     Set the local transform of a parent and its children
        /// </summary>
        /// <param name="transform">Transform to change</param>
        /// <param name="position">Position to change</param>
        /// <param name="rotation">Rotation to change</param>
        /// <param name="scale">Scale to change</param>
        public static void SetLocalTransformWithoutAffectingChildrens(Transform transform, Vector3 position, Quaternion rotation, Vector3 scale)
        {
            //detach the children
            var children = new Transform[transform.childCount];
            int i = 0;
            foreach (Transform transformin in transform)
            {
                children[i++] = transformin;
            }

            transform.DetachChildren();

            //update scale/pos/rot
            transform.localScale = scale;
            // Position and rotation are local, interpreted against this transform's own parent,
            // which is not touched.
            transform.localPosition = position;
            transform.localRotation = rotation;

            //reattach children
            foreach (var child in children)
            {
                child.parent = transform;
            }
        }

        /// <summary>
        ///     Set the global transform of a parent and its children
        /// </summary>
        /// <param name="transform">Transform to change</param>
        /// <param name="worldPosition">World Position to change</param>
        /// <param name="worldRotation">World rotation to change</param>
        /// <param name="localScale">Local scale to change</param>
        public static void SetWorldTransformWithoutAffectingChildrens(Transform transform, Vector3 worldPosition, Quaternion worldRotation, Vector3 localScale)
        {
            //detach the children
            var children = new Transform[transform.childCount];
            int i = 0;
            foreach (Transform transformin in transform)
            {
                children[i++] = transformin;
            }

            transform.DetachChildren();

            //update scale/pos/rot
            transform.SetPositionAndRotation(worldPosition, worldRotation);

            // With the children detached, the world pose and local scale apply only to this
            // transform. Reattaching keeps each child where it was in the world.
            transform.localScale = localScale;

            //reattach children
            foreach (var child in children)
            {
                child.parent = transform;
            }
        }

        /// <summary>
        ///     Change the z part of this component
        /// </summary>
        /// <param name="newZ">New value of z</param>
        public static Vector3 SetZ(this Vector3 toChange, float newZ)
        {
            // Vector3 is a struct, so this changes and returns a copy. The caller's variable keeps
            // its old z unless the result is assigned back.
            toChange.z = newZ;
            return toChange;
        }

        /// <summary>
        ///     Change the z part of this component
        /// </summary>
        /// <param name="newZ">New value of z</param>
        public static void SetZ(ref Vector3 toChange, float newZ)
        {
            // The ref overload writes z into the caller's own variable.
            toChange.z = newZ;
        }
    }
}
