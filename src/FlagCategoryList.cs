/*
 * Asset loaded from Resources under "FlagCategoryList" on each FlagCatList get while the cached
 * reference is null or destroyed. It holds the category names, a flag list and a registry of
 * IGlobalFlagRefreshable objects.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Magic/Gameplay/Flag Category List", order = 1000)]
public class FlagCategoryList : ScriptableObject
{
    public string[] allCategories;
    public List<Flag> GlobalAndManagerFlags { get; set; } = new List<Flag>();

    private const string LIST_NAME = "FlagCategoryList";
    private static FlagCategoryList flagCatList;
    public static FlagCategoryList FlagCatList
    {
        get
        {
            Load();
            return flagCatList;
        }
        set
        {
            flagCatList = value;
        }
    }

    public List<IGlobalFlagRefreshable> managersToRefresh { get; set; } = new List<IGlobalFlagRefreshable>();

    /// <summary>
    /// Duplicates are allowed. Unregistering removes one occurrence.
    /// </summary>
    public static void RegisterToGlobalFlagRefresh(IGlobalFlagRefreshable toRefresh)
    {
        FlagCatList.managersToRefresh.Add(toRefresh);
    }
    public static void UnRegisterToGlobalFlagRefresh(IGlobalFlagRefreshable toRefresh)
    {
        FlagCatList.managersToRefresh.Remove(toRefresh);
    }

    static void Load()
    {
        // Unity's bool conversion is false for destroyed objects too, so a destroyed asset is
        // loaded again. Setting FlagCatList to null also causes a reload on the next get.
        if(!flagCatList)
            flagCatList= (FlagCategoryList)Resources.Load(LIST_NAME);
    }
}
