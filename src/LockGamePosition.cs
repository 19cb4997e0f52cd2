/*
 * Pins chosen axes of a transform's position, rotation and scale on every LateUpdate. The values
 * come either from the Inspector or from those captured on enable. Position and rotation work in
 * world or local space, while scale is always written to localScale, optionally divided by the
 * ancestors' scale. With OnlyOneTimeOnStart the lock is applied once from OnEnable, and LateUpdate
 * then does nothing. Afterwards, lockDirection flips the local X scale so that the sign of the
 * world X scale matches side.
 */
using Magic;
using UnityEngine;

public class LockGamePosition : MonoBehaviour
{
    [Header(" --- General --- ")]
    public bool   keepFromStart;
    public bool   OnlyOneTimeOnStart;
    [Header(" --- Position --- ")]
    public bool   lockX;
    public bool   lockY;
    public bool   lockZ;
    public float  xValue;
    public float  yValue;
    public float  zValue;
    public bool   isWorldPosition;
    [Header("--- Rotation ---")]
    public bool   lockXRotation;
    public bool   lockYRotation;
    public bool   lockZRotation;
    public float  xRotationValue;
    public float  yRotationValue;
    public float  zRotationValue;
    public bool   isWorldRotation;
    [Header(" --- Scale --- ")]
    public bool   lockXScale;
    public bool   lockYScale;
    public bool   lockZScale;
    public float  xScaleValue = 1;
    public float  yScaleValue = 1;
    public float  zScaleValue = 1;
    public bool   isIgnoringParentLocalScale;
    [Header(" --- Direction --- ")]
    public bool   lockDirection;
    /// <summary>
    /// Only its sign is used; Mathf.Sign returns 1 for zero and for positive values, and -1 for
    /// negative ones.
    /// </summary>
    public int    side = 1;

    private Vector3   InitialPosition;
    private Vector3   InitialRotation;
    private Vector3   InitialScale;
    private Transform trans;
    /// <summary>
    /// True only while OnEnable calls LateUpdate itself, so the single apply can pass the
    /// OnlyOneTimeOnStart guard.
    /// </summary>
    private bool      applyingOnStart;

    void OnEnable()
    {
        trans = gameObject.GetComponent<Transform>();
        // With keepFromStart, locked axes hold the values captured here, not the typed values;
        // each re-enable captures them afresh, in the space LateUpdate writes them back.
        if (keepFromStart)
        {
            InitialPosition = isWorldPosition ? trans.position : trans.localPosition;
            InitialRotation = isWorldRotation ? trans.rotation.eulerAngles : trans.localRotation.eulerAngles;
            InitialScale    = trans.localScale;
        }

        if (OnlyOneTimeOnStart)
        {
            applyingOnStart = true;
            // Called directly, so the locked values are applied on the enable frame, before any
            // other script's LateUpdate.
            LateUpdate();
            applyingOnStart = false;
        }
    }

    /// <summary>
    /// LateUpdate runs after every Update in the frame, so these values override any move made
    /// during Update.
    /// </summary>
    void LateUpdate()
    {
        if (OnlyOneTimeOnStart && !applyingOnStart)
            return;

        var pos = isWorldPosition ? trans.position : trans.localPosition;
        var sca = trans.localScale;
        // Unlocked axes keep the transform's current values; only the locked ones below are
        // replaced.
        var eul = isWorldRotation ? trans.rotation.eulerAngles : trans.localRotation.eulerAngles;

        if (keepFromStart)
        {
            if (lockX)
                pos.x = InitialPosition.x;

            if (lockY)
                pos.y = InitialPosition.y;

            if (lockZ)
                pos.z = InitialPosition.z;

            if (lockXRotation)
                eul.x = InitialRotation.x;

            if (lockYRotation)
                eul.y = InitialRotation.y;

            if (lockZRotation)
                eul.z = InitialRotation.z;

            if (lockXScale)
                sca.x = InitialScale.x;

            if (lockYScale)
                sca.y = InitialScale.y;

            if (lockZScale)
                sca.z = InitialScale.z;
        }
        else
        {
            if (lockX)
                pos.x = xValue;

            if (lockY)
                pos.y = yValue;

            if (lockZ)
                pos.z = zValue;

            if (lockXRotation)
                eul.x = xRotationValue;

            if (lockYRotation)
                eul.y = yRotationValue;

            if (lockZRotation)
                eul.z = zRotationValue;

            if (lockXScale)
                sca.x = xScaleValue;

            if (lockYScale)
                sca.y = yScaleValue;

            if (lockZScale)
                sca.z = zScaleValue;
        }

        if (isWorldPosition)
            trans.position = pos;
        else
            trans.localPosition = pos;

        // Divides the locked axes by each ancestor's absolute scale so the world size equals the
        // locked value, e.g. 1 under parents of 2 and 4 gives 0.125; signs are ignored, so a
        // negative parent still flips. Unlocked axes keep their local value.
        if (isIgnoringParentLocalScale)
        {
            for (Transform p = trans.parent; p != null ; p = p.parent)
            {
                sca = new Vector3(lockXScale ? sca.x / Mathf.Abs(p.localScale.x) : sca.x, lockYScale ? sca.y / Mathf.Abs(p.localScale.y) : sca.y, lockZScale ? sca.z / Mathf.Abs(p.localScale.z) : sca.z);
            }

            trans.localScale = sca;
        }
        else
        {
            trans.localScale = sca;
        }

        if (isWorldRotation)
            trans.rotation = Quaternion.Euler(eul);
        else
            trans.localRotation = Quaternion.Euler(eul);

        if (lockDirection)
        {
            // Uses lossyScale, read after localScale was written. For example, with side 1 under a
            // parent of X scale -1, a local X of 1 gives a world X of -1, so local X becomes -1
            // and the world X becomes 1.
            if (Mathf.Sign(trans.lossyScale.x) != Mathf.Sign(side))
                trans.localScale = new Vector3(-1 * trans.localScale.x, trans.localScale.y, trans.localScale.z);
        }
    }
}
