/*
 * Flag with a category. Adding it to a list first removes every flag of the same category, so a
 * list built through AddToList holds at most one flag per non-empty category.
 */
using System.Collections.Generic;
using UnityEngine;

public class UniqueFlag : Flag
{
    [UniqueFlagCategory]
    public string category;

    public override string GetCategory
    {
        get
        {
            return category;
        }
    }

    public override void AddToList(ref List<Flag> list)
    {
        // An empty category skips the removal, and plain Flags report "" as their category, so
        // they are never removed here.
        if (category != "")
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].GetCategory == category)
                {
                    list.RemoveAt(i);
                    // Steps back so the element shifted into index i is checked too.
                    i--;
                }
            }
        }

        base.AddToList(ref list);
    }

    public override void Copy(Flag otherFlag)
    {
        base.Copy(otherFlag);
        // Reads the category through GetCategory, so copying from a plain Flag gives "".
        category = otherFlag.GetCategory;
    }
}
/// <summary>
/// Marker attribute with no members, placed on the category field.
/// </summary>
public class UniqueFlagCategory : PropertyAttribute { }
