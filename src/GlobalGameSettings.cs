using System;

namespace Magic.GlobalSettings
{
    /// <summary>
    /// Global settings asset, loaded from Resources by SingletonScriptableObject.Instance.
    /// </summary>
    public class GlobalGameSettings : SingletonScriptableObject<GlobalGameSettings>
    {
        public CustomGCCollectSettings customGCCollect = new CustomGCCollectSettings();

        [Serializable]
        public class CustomGCCollectSettings
        {
            /// <summary>
            /// GcCustomBehavior changes the collector's modes only when this is on.
            /// </summary>
            public bool generalSpecialBehavior;
        }
    }
}
