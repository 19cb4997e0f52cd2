/*
 * Base classes that keep one shared instance per type. The generic MonoBehaviour bases record the
 * latest instance whose Awake ran. When asked to, they search loaded objects with FindObjectOfType
 * and run the found object's Awake to register it. The non-generic bases keep the first instance
 * and pass later ones to MagicUtility.RunAfter for destruction; their static field is declared in
 * the non-generic class, so all subclasses share one slot. SingletonVar does the same for a
 * component passed to its constructor, so code that is not a component can hold it.
 */
using Magic.Helpers;
using System;
using UnityEngine;

[ExecuteInEditMode]
public abstract class SingletonMagic<T> : MonoBehaviour where T : SingletonMagic<T>
{ 
    /// <summary>
    /// Each closed type T has its own static field, so different singleton types do not overwrite
    /// each other.
    /// </summary>
    protected static T _instance;

    [NonSerialized]
    private static bool isQuitting = false;

    /// <summary>
    /// Looks the instance up in the scene when none has registered yet; singletonNoGet does not.
    /// </summary>
    public static T singleton
    {
        get
        {
            if (_instance == null)
                FindInstanceInScene();
            return _instance;
        }
    }

    public static T singletonNoGet
    {
        get { return _instance; }
    }

    public virtual void Awake()
    {
        // The last object to run Awake takes the slot, so a second instance replaces the first.
        _instance = this as T;
    }

    public static void FindInstanceInScene()
    {
        
        // isQuitting is set only in the editor when the application quits, and nothing in this
        // class resets it, so after that point searches stop.
        if (isQuitting) return;

        _instance = FindObjectOfType(typeof(T)) as T;
        if (_instance != null)
        {
            // Calling Awake directly registers the found object, and the early return skips the
            // error.
            _instance.Awake();
            return;
        }
        // The error is logged only in play mode, so a failed lookup in edit mode returns null
        // without a message.
        if (Application.isPlaying)
        MagicDebug.DebugLogError("singleton >  " + typeof(T).ToString() + " : NOT FOUND, in scenes.");
    }
    void OnApplicationQuit()
    {
        if (Application.isEditor)
            isQuitting = true;
    }
}
[ExecuteInEditMode]
public abstract class SerializedSingletonMagic<T> : Sirenix.OdinInspector.SerializedMonoBehaviour where T : SerializedSingletonMagic<T>
{
    protected static T _instance;

    /// <summary>
    /// Unlike SingletonMagic, this accessor never searches, so either Awake must have run or
    /// FindInstanceInScene must be called explicitly.
    /// </summary>
    public static T singleton
    {
        get { return _instance; }
    }

    public virtual void Awake()
    {
        _instance = this as T;
    }

    public static void FindInstanceInScene()
    {
        _instance = FindObjectOfType(typeof(T)) as T;
        if (_instance != null)
        {
            _instance.Awake();
            return;
        }
        if (Application.isPlaying)
            MagicDebug.DebugLogError("singleton >  " + typeof(T).ToString() + " : NOT FOUND, in scenes.");
    }
}
public abstract class SingletonNoEdit<T> : MonoBehaviour where T : SingletonNoEdit<T>
{
    private static T _instance;

    /// <summary>
    /// Looks the instance up in the scene when none has registered yet; singletonNoGet does not.
    /// </summary>
    public static T singleton
    {
        get
        {
            if (_instance == null)
                FindInstanceInScene();
            return _instance;
        }
    }

    public static T singletonNoGet
    {
        get { return _instance; }
    }

    public virtual void Awake()
    {
        _instance = this as T;
    }

    public static void FindInstanceInScene()
    {
        // Unlike SingletonMagic, there is no quitting guard here and no error when nothing is
        // found.
        _instance = FindObjectOfType(typeof(T)) as T;
        if (_instance != null)
        {
            _instance.Awake();
        }
    }
}

public abstract class SingletonNoEdit : MonoBehaviour
{
    private static UnityEngine.Object _instance;

    public static UnityEngine.Object singleton
    {
        get { return _instance; }
    }


    public virtual void Awake()
    {
        // The first Awake keeps the slot; each later instance hands its own destruction to
        // MagicUtility.RunAfter instead of destroying itself at once.
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            MagicUtility.RunAfter(() => { DestroySelf(); });
        }
    }
    void DestroySelf()
    {
        MagicGameObject.Destroy(gameObject);
    }
}


[ExecuteInEditMode]
public abstract class Singleton : MonoBehaviour
{
    private static UnityEngine.Object _instance;

    public static UnityEngine.Object singleton
    {
        get { return _instance; }
    }
    

    public virtual void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            MagicUtility.RunAfter(() => { DestroySelf(); });
        }
    }
    void DestroySelf()
    {
        MagicGameObject.Destroy(gameObject);
    }
}




/// <summary>
/// Replace singleton accessor by a accessor to a instance stored in variable,
/// Alow use singleton on non Mono class
/// </summary>
/// <typeparam name="T"></typeparam>
public class SingletonVar<T> where T : MonoBehaviour
{
    static T instance;

    /// <summary>
    /// Set instance ref on class construction
    /// </summary>
    /// <param name="instanceParam"></param>
    public SingletonVar(T instanceParam)
    {
        // The first SingletonVar built for a given T sets the instance. Each later one schedules
        // the passed component's GameObject for destruction, and GetInstance keeps returning the
        // first instance.
        if (instance == null)
        {
            instance = instanceParam;
        }
        else
        {
            MagicUtility.RunAfter(() => { DestroySelf(instanceParam); });
        }
    }
    void DestroySelf(T instanceParam)
    {
        MagicGameObject.Destroy(instanceParam.gameObject);
    }
    public T GetInstance()
    {
        return instance;
    }
}
