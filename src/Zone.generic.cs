/*
 * Self-typed base for areas that blend an intensity from the main camera's distance to a 2D box
 * collider. Every enabled instance joins the static zones list, one list per closed type T,
 * without duplicates and sorted by ascending priority. Disabling an instance removes it. Each
 * Update refreshes the blend box when the transform has changed. While the camera is inside that
 * box, Update sets intensity, and Intensity scales it by power.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class Zone<T> : MonoBehaviour where T : Zone<T>
{
    public static List<T> zones;

    [HideInInspector]
    public T This;

    public                          int priority;

    [Range(0f, 1f)] public float power = 1;

    [Range(0f, 100f)] public float blendSize = 10;

    [HideInInspector]
    [SerializeField]
    private BoxCollider2D boxCollider2D;
    
    private Transform mainCamTransform;
    private Bounds    bounds;
    private float     blendSizeInv;
    private float     intensity;
    public  float Intensity => intensity * power;

    private void Awake()
    {
        if (boxCollider2D == null)
        {
            boxCollider2D = GetComponent<BoxCollider2D>();
        }

        if (Camera.main != null)
        {
            // ReSharper disable once PossibleNullReferenceException
            mainCamTransform = (Camera.main.transform);
        }

        // Cached so Update multiplies instead of dividing each frame. A blend of 0 is a hard edge:
        // 1 inside the collider, 0 outside.
        blendSizeInv = blendSize > 0f ? 1f / blendSize : float.MaxValue;

        if (This == null)
        {
            This = GetComponent<T>();
        }
    }
    
    private void Start()
    {
        InitializeInternalData();
    }

    /// <summary>
    /// Resets intensity, then rebuilds zones through a HashSet, so re-enabling never adds this zone
    /// twice. The list is replaced by a new object rather than edited in place. Sorting follows,
    /// and List.Sort does not keep the order of zones with equal priority.
    /// </summary>
    private void OnEnable()
    {
        intensity = 0;

        if (zones == null)
        {
            zones = new List<T>();

            if (This == null)
            {
                This = GetComponent<T>();
            }
        }

        var set = new HashSet<T>();
        for (var i = 0; i < zones.Count; i++)
        {
            set.Add(zones[i]);
        }

        set.Add(This);

        zones = new List<T>();

        foreach (var f in set)
        {
            zones.Add(f);
        }

// ReSharper disable once ConvertClosureToMethodGroup
        zones.Sort((x, y) => x.priority.CompareTo(y.priority));
        // Needs boxCollider2D, which Awake resolves before OnEnable runs.
        UpdateBounds();
    }

    private void OnDisable()
    {
        if (zones?.Contains(This) == true)
        {
            zones.Remove(This);
        }

// ReSharper disable once ConvertClosureToMethodGroup
        zones?.Sort((x, y) => x.priority.CompareTo(y.priority));
    }

    private void Update()
    {
        // Intensity would be 0 anyway, since it is multiplied by power.
        if (power <= 0f)
        {
            return;
        }

        var zoneTransform = transform;

        // hasChanged is cleared after use, so each move, rotation or scale of the transform
        // triggers one bounds refresh.
        if (zoneTransform.hasChanged)
        {
            UpdateBounds();
            zoneTransform.hasChanged = false;
        }

        if (mainCamTransform == null || zones == null)
        {
            return;
        }

        var mainCamTransformPosition = (Vector2) mainCamTransform.position;

        if (!bounds.Contains(mainCamTransformPosition))
        {
            return;
        }

        // ClosestPoint returns the camera position itself when it is inside the collider, which
        // gives distance 0 and value 1. With blendSize 10, a camera 5 units outside gives value
        // 0.5 and intensity 0.5. At 10 or more units the value is 0 or below, and SmoothStep
        // clamps it to 0.
        var distance = (boxCollider2D.ClosestPoint(mainCamTransformPosition) - mainCamTransformPosition);
        var value    = (distance.magnitude * -(blendSizeInv) + 1f);
        intensity = Mathf.SmoothStep(0f, 1f, value);
    }

    private void UpdateBounds()
    {
        // Grows the box by blendSize on every side, e.g. size 4x2 with blend 10 gives 24x22; size
        // is the collider's world size, with object scale.
        bounds.center = boxCollider2D.bounds.center;
        var offset = boxCollider2D.bounds.size;
        bounds.size = new Vector3(offset.x + (blendSize * 2f), offset.y + (blendSize * 2f), 1f);
    }

    /// <summary>
    /// Hook for subclasses, called once from Start, after Awake has set up the collider and This;
    /// empty here.
    /// </summary>
    protected virtual void InitializeInternalData()
    {
        
    }
}
