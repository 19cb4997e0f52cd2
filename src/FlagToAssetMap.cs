/*
 * Serializable map from each Flag to a list of strings.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;
using Sirenix.Serialization;


    public class FlagToAssetMap : ObjectDependyMap<Flag, List<string>>
    {

    }
