/*
 * Declares marker attributes derived from Unity's PropertyAttribute, which Unity uses to match a
 * serialized field to a PropertyDrawer; only EnumAttr carries data, the enum Type given to its
 * constructor.
 */
using UnityEngine;

namespace Magic.Helpers
{
    public class BitMaskAttribute : PropertyAttribute { }
    public class FxNameAttribute : PropertyAttribute { }
    public class CharacterFxNameAttribute : PropertyAttribute { }
    public class DialogNameAttribute : PropertyAttribute { }
    public class I2TermAttribute : PropertyAttribute { }
    public class AudioEventAttribute : PropertyAttribute { }
    public class ReferenceTooltipAttribute : PropertyAttribute { }
    public class AssetBundleAttribute : PropertyAttribute { }
    public class EnumAttr : PropertyAttribute {
        /// <summary>
        /// Set only by the constructor; a null type is stored as given.
        /// </summary>
        public System.Type enumType;
        public EnumAttr(System.Type enumType) { this.enumType = enumType; }
    }
    public class TypeNameAttribute : PropertyAttribute { }
}
