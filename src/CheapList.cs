/*
 * Stores items across sub-lists that each hold at most maxListSize entries. Add fills the first
 * sub-list with room before opening a new one, and returns the sub-list index. Callers must keep
 * that index and pass it back to Remove and Contains. GetNext walks every item using two cursors
 * that the caller holds, and AddAllFromCheapList copies every sub-list into a flat list in order.
 */
using System.Collections.Generic;
using Magic.Helpers;

public class CheapList<T> where T : class
{
    /// <summary>
    /// Sums the sub-list counts on each read, so this getter costs one step per sub-list.
    /// </summary>
    public int Count
    {
        get
        {
            int newCount = 0;

            foreach (var list in allLists)
            {
                newCount += list.Count;
            }

            return newCount;
        }
    }

    /// <summary>
    /// Sub-lists are only ever appended, or dropped all at once by Clear, so an index returned by
    /// Add stays valid until Clear.
    /// </summary>
    private List<List<T>> allLists = new List<List<T>>();

    private int maxListSize = 30;

    public CheapList(int maxSubListSize = 30)
    {
        maxListSize = maxSubListSize;
    }


    /// <summary>
    /// Removes nulls from every sub-list, which frees room that Add can reuse.
    /// </summary>
    public void Clean()
    {
        for (int i = 0; i < allLists.Count; i++)
        {
            allLists[i] = MagicUtility.RemoveNull(allLists[i]);
        }
    }


    /// <summary>
    /// Add checks the count before pruning nulls, so a full sub-list that still holds nulls is
    /// skipped until Clean runs.
    /// </summary>
    public int Add(T toAdd)
    {
        int index = 0;
        for (index = 0; index < allLists.Count; index++)
        {
            if (allLists[index].Count < maxListSize)
            {
                allLists[index] = MagicUtility.RemoveNull(allLists[index]);
                allLists[index].Add(toAdd);
                return index;
            }
        }

        // No sub-list had room, so index now equals the old allLists.Count and names the list just
        // appended; an empty CheapList gets index 0.
        allLists.Add(new List<T>());
        allLists[index].Add(toAdd);

        return index;
    }


    /// <summary>
    /// An index outside the sub-list range is ignored rather than thrown on.
    /// </summary>
    public void Remove(int index, T toRemove)
    {
        if (index < 0 || index >= allLists.Count) return;
        allLists[index].Remove(toRemove);
    }


    public bool Contains(T val, int index)
    {
        for (int i = 0; i < allLists[index].Count; i++)
        {
            if (allLists[index][i].Equals(val))
            {
                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Start both cursors at 0 and call until it returns false. subIndex moves past the returned
    /// item, and when a sub-list runs out it resets to 0 while index advances. The recursion skips
    /// empty sub-lists; for example, sub-lists of sizes 0 and 2 yield items (1,0) and (1,1).
    /// </summary>
    public bool GetNext(ref int subIndex, ref int index, out T returnVal)
    {
        returnVal = default;

        if (index >= allLists.Count)
        {
            return false;
        }
        else
        {
            if (subIndex >= allLists[index].Count)
            {
                subIndex = 0;
                index++;
                return GetNext(ref subIndex, ref index, out returnVal);
            }
            else
            {
                returnVal = allLists[index][subIndex];
                subIndex++;
                return true;
            }
        }
    }
    
    
    public void Clear()
    {
        allLists.Clear();
    }



    public void AddAllFromCheapList(List<T> toAddTo)
    {
        for (int i = 0; i < allLists.Count; i++)
        {
            toAddTo.AddRange(allLists[i]);
        }
    }
}
