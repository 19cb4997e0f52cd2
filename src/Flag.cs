/*
 * A ScriptableObject token identified by an integer UniqueID, which is the hash of the asset name
 * unless a value has been set. ==, != and Equals all compare UniqueID, so two separate assets with
 * the same name count as equal. Priority and labels support lookups, and GenericFlagToDataList
 * uses priority to choose between matching flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Flag : ScriptableObject, IDatabaseSaved, Sirenix.OdinInspector.ISearchFilterable
{
    [HideInInspector][SerializeField] string guid;
    /// <summary>
    /// -1 means the ID has not been computed yet, and the UniqueID getter fills it from the name.
    /// </summary>
    [HideInInspector] [SerializeField] int uniqueID = -1;
    public int UniqueID
    {
        get
        {
            if(uniqueID == -1)
                uniqueID = this.name.GetHashCode();
            return uniqueID;
        }
        private set
        {
            uniqueID = value;
        }
    }
    public int priority;

    public bool resetable = true;
    public string[] labels;

    public string GetGuid()
    {
        return guid;
    }

    public virtual void Copy(Flag otherFlag)
    {
        // Copies the raw field, which may still be -1, and clones labels into a new array. It
        // throws if otherFlag.labels is null.
        UniqueID = otherFlag.uniqueID;
        guid = otherFlag.guid;
        priority = otherFlag.priority;
        resetable = otherFlag.resetable;

        labels = new string[otherFlag.labels.Length];
        otherFlag.labels.CopyTo(labels, 0);
    }
    
    public bool ExistInList(List<Flag> toCheck)
    {
        for (int i = 0; i < toCheck.Count; i++)
        {
            if (this.UniqueID == toCheck[i].UniqueID)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Overwrites any serialized ID with the name hash whenever the ScriptableObject's Awake runs.
    /// </summary>
    public virtual void Awake()
    {
        UniqueID = this.name.GetHashCode();
    }

    public virtual void AddToList(ref List<Flag> list)
    {
        list.Add(this);
    }

    public static bool ContainsOneOf(List<Flag> flags, List<Flag> flags2)
    {
        for (int i = 0; i < flags.Count; i++)
        {
            if (flags[i].ExistInList(flags2))
                return true;
        }
        return false;
    }


    /// <summary>
    /// Both offsets are added before comparing. For example, IDs 5 and 7 with myOffset 3 compare 8
    /// against 7 and return a positive value. A null obj gives 1 and a non-Flag object gives 0.
    /// </summary>
    public int CompareTo(int myOffset,object obj,int otherOffset)
    {
        if (obj == null) return 1;

        Flag otherFlag = obj as Flag;
        if (otherFlag != null)
            return (this.UniqueID + myOffset).CompareTo(otherFlag.UniqueID + otherOffset);
        else
            return 0;
    }

    /// <summary>
    /// This replaces UnityEngine.Object's == when both sides are typed as Flag, so comparing a
    /// destroyed Flag against null uses ReferenceEquals instead of Unity's destroyed-object check.
    /// </summary>
    public static bool operator ==(Flag obj1, Flag obj2)
    {
        if (System.Object.ReferenceEquals(obj1, null))
        {
            return System.Object.ReferenceEquals(obj2, null);
        }

        return obj1.Equals(obj2);
    }

    public static bool operator !=(Flag obj1, Flag obj2)
    {
        return !(obj1 == obj2);
    }

    public override bool Equals(object obj)
    {
        if (obj == null) return false;
        Flag myobj = obj as Flag;
        if (ReferenceEquals(myobj, null)) return false;
        return this.UniqueID == myobj.UniqueID;
    }

    #region Accesseurs
    public virtual string GetCategory
    {
        get
        {
            return "";
        }
    }
    

    #region Labels
    /// <summary>
    /// Exact, case-sensitive match. It throws if labels is null.
    /// </summary>
    public bool HasLabel(string toTest)
    {
        for (int i = 0; i < labels.Length; i++)
        {
            if (labels[i] == toTest)
                return true;
        }

        return false;
    }

    public string GetFirstLabel()
    {
        if (labels.Length == 0)
            return "";

        return labels[0];
    }

    #endregion

    //Used for filtering in inspector
    public bool IsMatch(string searchString)
    {
        // Case-insensitive substring match on the asset name.
        return this.name.ToLower().Contains(searchString.ToLower());
    }
    #endregion
}
