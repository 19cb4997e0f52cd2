using UnityEngine;

namespace Magic.Helpers
{
    /// <summary>
    /// Shared data for the show and disable condition attributes. conditionType says which of the
    /// other fields were filled by the constructor used; the rest stay null.
    /// </summary>
    public abstract class ConditionAttribute : PropertyAttribute
    {
        public enum ConditionType
        {
            none,
            boolCondition,
            enumCondition,
            typeCondition
        }

        /// <summary>
        /// Private, so every public constructor has to pick a condition kind.
        /// </summary>
        private ConditionAttribute()
        {
            conditionType = ConditionType.none;
        }
        public ConditionAttribute(string conditionField, bool reverse)
        {
            conditionType = ConditionType.boolCondition;
            this.conditionField = conditionField;
            this.reverse = reverse;
        }

        /// <summary>
        /// Still a bool condition. neededType names the script type that holds conditionField
        /// instead of this object.
        /// </summary>
        public ConditionAttribute(string conditionField, System.Type containerType, bool reverse)
        {
            conditionType = ConditionType.boolCondition;
            this.conditionField = conditionField;
            this.neededType = containerType;
            this.reverse = reverse;
        }

        /// <summary>
        /// The single value is wrapped in an array so that both enum constructors leave
        /// neededEnumValues in the same shape.
        /// </summary>
        public ConditionAttribute(string conditionField, System.Type enumType, object neededEnumValue, bool reverse)
        {
            conditionType = ConditionType.enumCondition;
            this.conditionField = conditionField;
            this.neededType = enumType;
            this.neededEnumValues = new object[] { neededEnumValue };
            this.reverse = reverse;
        }

        /// <summary>
        /// The array comes before the type in this signature, which keeps it apart from the
        /// single-value overload when an object[] is passed.
        /// </summary>
        public ConditionAttribute(string conditionField, object[] neededEnumValues, System.Type enumType, bool reverse)
        {
            conditionType = ConditionType.enumCondition;
            this.conditionField = conditionField;
            this.neededType = enumType;
            this.neededEnumValues = neededEnumValues;
            this.reverse = reverse;
        }

        /// <summary>
        /// Type conditions set no conditionField, so it stays null here.
        /// </summary>
        public ConditionAttribute(System.Type[] typeTab, bool reverse)
        {
            conditionType = ConditionType.typeCondition;
            this.acceptedTypes = typeTab;
            this.reverse = reverse;
        }

        /// <summary>
        /// A single type is wrapped in an array so acceptedTypes always has one shape.
        /// </summary>
        public ConditionAttribute(System.Type typeTab, bool reverse)
        {
            conditionType = ConditionType.typeCondition;
            this.acceptedTypes = new System.Type[] { typeTab };
            this.reverse = reverse;
        }

        public readonly ConditionType conditionType;
        /// <summary>
        /// Unlike the other members, conditionField is not readonly and can be changed after
        /// construction.
        /// </summary>
        public string conditionField;

        public readonly System.Type neededType;

        public readonly object[] neededEnumValues;

        public readonly System.Type[] acceptedTypes;

        public readonly bool reverse;
    }

    /// <summary>
    /// <para>
    /// Use this attribute to Show fields if certain conditions are met.
    /// </para><para>
    /// Conditions could be at this moment:
    /// </para><para>
    /// - A boolean field needs to be true
    /// - A enum field needs to be equal to certain values
    /// - An UnityEngine.MonoBehaviour needs to be active
    /// - A field to be the same type as the given type
    /// </para><para>
    /// Conditions could be applied directly from the conditionField or from a different object than this one.
    /// </para>
    /// </summary>
    /// <example><para>
    /// <see cref="ShowOnCondition(string, bool)"/>
    /// Shows a field if a boolean field named 'booleanField' is equal to true
    /// </para><code>
    /// public bool booleanField;
    /// 
    /// [ShowOnCondition("booleanField")]
    /// public string thisFieldIsConditional;
    /// </code><para>
    /// <see cref="ShowOnCondition(string, System.Type, bool)"/>
    /// Shows a field if a boolean field named 'booleanField' of another script instance named 'booleanContainer' is equal to true
    /// </para><code>
    /// public BooleanContainer booleanContainer;
    /// 
    /// [ShowOnCondition("booleanField", typeof(BooleanContainer))]
    /// public string thisFieldIsConditional;
    /// </code><para>
    /// <see cref="ShowOnCondition(string, System.Type, object, bool)"/>
    /// Shows a field if an enum value is equal to a given value
    /// </para><code>
    /// public SomeEnum someEnum;
    /// 
    /// [ShowOnCondition("someEnum", typeof(SomeEnum), SomeEnum.someValue)]
    /// public string thisFieldIsConditional;
    /// </code><para>
    /// <see cref="ShowOnCondition(string, object[], System.Type, bool)"/>
    /// Shows a field if an enum value is equal to one of the given values
    /// </para><code>
    /// public SomeEnum someEnum;
    /// 
    /// [ShowOnCondition("someEnum", new System.Object[] { SomeEnum.someValue, SomeEnum.someOtherValue }, typeof(SomeEnum))]
    /// public string thisFieldIsConditional;
    /// </code><para>
    /// <see cref="ShowOnCondition(System.Type[], bool)"/>
    /// Shows a field if an unityEngine.object of one of the given types is attached directly to this component
    /// </para><code>
    /// [ShowOnCondition(new System.Type[] { typeof(UnityEngine.AudioSource), typeof(UnityEngine.AudioClip)})]
    /// public string thisFieldIsConditional;
    /// </code><para>
    /// </para>
    /// </example>
    public class ShowOnCondition : ConditionAttribute
    {

        /// <inheritdoc />
        /// <summary>
        /// Shows a field if a boolean field (or nested properties) is equal to true.
        /// </summary>
        /// <param name="conditionField">The boolean field or nested property path (with '.' for nesting) to check for.</param>
        /// <param name="reverse">Requests inversion of the condition used to show the field.</param>
        public ShowOnCondition(string conditionField, bool reverse = false) : base(conditionField, reverse) { }

        /// <inheritdoc />
        /// <summary>
        /// Shows a field if a boolean field (or nested properties) (from another script) is equal to true.
        /// </summary>
        /// <param name="conditionField">The boolean field or nested property path (with '.' for nesting) to check for.</param>
        /// <param name="containerType">The type of the script that contains this field.</param>
        /// <param name="reverse">Requests inversion of the condition used to show the field.</param>
        public ShowOnCondition(string conditionField, System.Type containerType, bool reverse = false) : base(conditionField, containerType, reverse) { }

        /// <inheritdoc />
        /// <summary>
        /// Shows a field if (or nested properties) enum value (from another script) is equal to a given value.
        /// Enum value could be passed into as UnityEngine.Object (reference to an enum script)
        /// </summary>
        /// <param name="conditionField">The enum field or nested property path (with '.' for nesting) to check for,
        /// could be an enum value, a string value of the enum field name or a UnityEngine.Object (reference to an enum script or a prefab)</param>
        /// <param name="enumType">The type of the enum field which value is going to be checked.</param>
        /// <param name="neededEnumValue">The enum value needed for the field to be shown in the inspector.</param>
        /// <param name="reverse">Requests inversion of the condition used to show the field.</param>
        public ShowOnCondition(string conditionField, System.Type enumType, object neededEnumValue, bool reverse = false) : base(conditionField, enumType, neededEnumValue, reverse) { }

        /// <inheritdoc />
        /// <summary>
        /// Shows a field if enum value (from another script) is equal to a given values.
        /// Enum value could be passed into as UnityEngine.Object (reference to an enum script)
        /// </summary>
        /// <param name="conditionField">The enum field or nested property path (with '.' for nesting) to check for,
        /// could be an enum value, a string value of the enum field name or a UnityEngine.Object (reference to an enum script or a prefab)</param>
        /// <param name="neededEnumValues">An array of values needed for the field to be shown in the inspector.</param>
        /// <param name="enumType">The type of enum field which value is going to be checked.</param>
        /// <param name="reverse">Requests inversion of the condition used to show the field.</param>
        public ShowOnCondition(string conditionField, object[] neededEnumValues, System.Type enumType, bool reverse = false) : base(conditionField, neededEnumValues, enumType, reverse) { }

        /// <inheritdoc />
        /// <summary>
        /// Shows a field if an <see cref="UnityEngine.Object"/>
        /// (<see cref="MonoBehaviour"/>/<see cref="ScriptableObject"/>/... Asset..)
        /// of one of the given types is attached directly to this component
        /// script/assset of the given type (works also with interface types)
        /// </summary>
        /// <param name="typeTab">The types accepted for the asset attached to this component.</param>
        /// <param name="reverse">Requests inversion of the condition used to
        /// show the field.</param>
        public ShowOnCondition(System.Type[] typeTab, bool reverse = false) : base(typeTab, reverse) { }

        /// <inheritdoc />
        /// <summary>
        /// Shows a field if an <see cref="UnityEngine.Object"/>
        /// (<see cref="MonoBehaviour"/>/<see cref="ScriptableObject"/>/... Asset..)
        /// of one of the given types is attached directly to this component
        /// script/assset of the given type (works also with interface types)
        /// </summary>
        /// <param name="typeTab">The type accepted for the asset attached to this component.</param>
        /// <param name="reverse">Requests inversion of the condition used to
        /// show the field.</param>
        public ShowOnCondition(System.Type typeTab, bool reverse = false) : base(typeTab, reverse) { }
    }

    /// <summary>
    /// <para>
    /// Use this attribute to disable (grey out) fields if certain conditions are met.
    /// </para><para>
    /// Conditions could be at this moment:
    /// </para><para>
    /// - A boolean field needs to be true
    /// - A enum field needs to be equal to certain values
    /// - An UnityEngine.MonoBehaviour needs to be active
    /// </para><para>
    /// Conditions could be applied directly from the conditionField or from a different object than this one.
    /// </para>
    /// </summary>
    /// <example><para>
    /// <see cref="DisableOnCondition(string, bool)"/>
    /// Disables a field if a boolean field is equal to true
    /// </para><code>
    /// public bool booleanField;
    /// 
    /// [DisableOnCondition("booleanField")]
    /// public string thisFieldIsConditional;
    /// </code><para>
    /// <see cref="DisableOnCondition(string, System.Type, bool)"/>
    /// Disables a field if a boolean field of another script instance is equal to true
    /// </para><code>
    /// public BooleanContainer booleanContainer;
    /// 
    /// [DisableOnCondition("booleanField", typeof(BooleanContainer))]
    /// public string thisFieldIsConditional;
    /// </code><para>
    /// <see cref="DisableOnCondition(string, System.Type, object, bool)"/>
    /// Disables a field if an enum value is equal to a given value
    /// </para><code>
    /// public SomeEnum someEnum;
    /// 
    /// [DisableOnCondition("someEnum", typeof(SomeEnum), SomeEnum.someValue)]
    /// public string thisFieldIsConditional;
    /// </code><para>
    /// <see cref="DisableOnCondition(string, object[], System.Type, bool)"/>
    /// Disables a field if an enum value is equal to one of the given values
    /// </para><code>
    /// public SomeEnum someEnum;
    /// 
    /// [DisableOnCondition("someEnum", new System.Object[] { SomeEnum.someValue, SomeEnum.someOtherValue }, typeof(SomeEnum))]
    /// public string thisFieldIsConditional;
    /// </code><para>
    /// <see cref="DisableOnCondition(System.Type[], bool)"/>
    /// Disables a field if an unityEngine.object of one of the given types is attached directly to this component
    /// </para><code>
    /// [DisableOnCondition(new System.Type[] { typeof(UnityEngine.AudioSource), typeof(UnityEngine.AudioClip)})]
    /// public string thisFieldIsConditional;
    /// </code><para>
    /// </para>
    /// </example>
    public class DisableOnCondition : ConditionAttribute
    {
        /// <inheritdoc />
        /// <summary>
        /// Disables a field if a boolean field (or nested properties) is equal to true.
        /// </summary>
        /// <param name="conditionField">The boolean field or nested property path (with '.' for nesting) to check for.</param>
        /// <param name="reverse">Requests inversion of the condition used to disable the field.</param>
        public DisableOnCondition(string conditionField, bool reverse = false) : base(conditionField, reverse) { }

        /// <inheritdoc />
        /// <summary>
        /// Disables a field if a boolean field (or nested properties) (from another script) is equal to true.
        /// </summary>
        /// <param name="conditionField">The boolean field or nested property path (with '.' for nesting) to check for.</param>
        /// <param name="containerType">The type of the script that contains this field.</param>
        /// <param name="reverse">Requests inversion of the condition used to disable the field.</param>
        public DisableOnCondition(string conditionField, System.Type containerType, bool reverse = false) : base(conditionField, containerType, reverse) { }

        /// <inheritdoc />
        /// <summary>
        /// Disables a field if a enum field (or nested properties) (from another script) is equal to a given value.
        /// </summary>
        /// <param name="conditionField">The boolean field or nested property path (with '.' for nesting) to check for.</param>
        /// <param name="enumType">The type of the script that contains this field.</param>
        /// <param name="neededEnumValue">Enum value needed in field to disable the field.</param>
        /// <param name="reverse">Requests inversion of the condition used to disable the field.</param>
        public DisableOnCondition(string conditionField, System.Type enumType, object neededEnumValue, bool reverse = false) : base(conditionField, enumType, neededEnumValue, reverse) { }

        /// <summary>
        /// Disables a field if a enum field (or nested properties) (from another script) is equal to one of the given values.
        /// </summary>
        /// <param name="conditionField">The boolean field or nested property path (with '.' for nesting) to check for.</param>
        /// <param name="neededEnumValues">An array of enum values needed in field to show the field.</param>
        /// <param name="enumType">The type of the script that contains this field.</param>
        /// <param name="reverse">Requests inversion of the condition used to disable the field.</param>
        public DisableOnCondition(string conditionField, object[] neededEnumValues, System.Type enumType, bool reverse = false) : base(conditionField, neededEnumValues, enumType, reverse) { }

        /// <inheritdoc />
        /// <summary>
        /// Disables a field if an <see cref="UnityEngine.Object"/>
        /// (<see cref="MonoBehaviour"/>/<see cref="ScriptableObject"/>/... Asset..)
        /// of one of the given types is attached directly to this component
        /// script/assset of one of the given types (works also with interface types)
        /// </summary>
        /// <param name="typeTab">One of the type required for the asset attached to this component</param>
        /// <param name="reverse">Requests inversion of the condition used to
        /// disable the field.</param>
        public DisableOnCondition(System.Type[] typeTab, bool reverse = false) : base(typeTab, reverse) { }

        /// <inheritdoc />
        /// <summary>
        /// Disables a field if an <see cref="UnityEngine.Object"/>
        /// (<see cref="MonoBehaviour"/>/<see cref="ScriptableObject"/>/... Asset..)
        /// of the given type is attached directly to this component
        /// script/assset of the given type (works also with interface types)
        /// </summary>
        /// <param name="typeTab">The type required for the asset attached to this component</param>
        /// <param name="reverse">Requests inversion of the condition used to
        /// disable the field.</param>
        public DisableOnCondition(System.Type typeTab, bool reverse = false) : base(typeTab, reverse) { }
    }

    /// <summary>
    /// Holds the name of a value to change and the new value as a string, plus a flag for whether
    /// the property is looked up in the serialized object.
    /// </summary>
    public class SetValue : PropertyAttribute
    {
        /// <summary>
        /// Stays an empty string when the two-argument constructor is used.
        /// </summary>
        public string valueToChange = "";
        public string newValue;
        public bool shouldSearchPropertyInSerlizalizedObject;

        public SetValue(string valueToChange, string newValue, bool shouldSearchPropertyInSerlizalizedObject = true)
        {
            this.valueToChange = valueToChange;
            this.newValue = newValue;
            this.shouldSearchPropertyInSerlizalizedObject = shouldSearchPropertyInSerlizalizedObject;
        }

        /// <summary>
        /// This overload names no target value, so valueToChange keeps its empty default.
        /// </summary>
        public SetValue(string newValue, bool shouldSearchPropertyInSerlizalizedObject = true)
        {
            this.newValue = newValue;
            this.shouldSearchPropertyInSerlizalizedObject = shouldSearchPropertyInSerlizalizedObject;
        }

    }

    /// <summary>
    /// Use this attribute to have a label available to call a method in the classe (eg to have a refresh button in inspector)
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class InspectorButtonAttribute : PropertyAttribute
    {
        /// <summary>
        /// Button width used when the attribute does not give one.
        /// </summary>
        public const float kDefaultButtonWidth = 80;

        public string buttonText;
        /// <summary>
        /// The method to call is named by a string, so renaming that method silently breaks the
        /// link.
        /// </summary>
        public readonly string MethodName;

        private float _buttonWidth;
        public float ButtonWidth
        {
            get { return _buttonWidth; }
            set { _buttonWidth = value; }
        }

        /// <summary>
        /// An empty buttonText is the default when no label is supplied.
        /// </summary>
        public InspectorButtonAttribute(string MethodName, float buttonWidth = kDefaultButtonWidth, string buttonText = "")
        {
            this.MethodName = MethodName;
            this.ButtonWidth = buttonWidth;
            this.buttonText = buttonText;
        }
    }

    /// <summary>
    /// Use this attribute to have a tooltip on a given property
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class CustomToolTip : PropertyAttribute
    {
        public string text;
        /// <summary>
        /// spaceAfter defaults to 0 in both constructors.
        /// </summary>
        public readonly float spaceAfter;
        /// <summary>
        /// False whenever the two-argument constructor is used.
        /// </summary>
        public readonly bool textIsVariable;

        public CustomToolTip(string text, float spaceAfter = 0)
        {
            this.text = text;
            this.spaceAfter = spaceAfter;
        }

        public CustomToolTip(bool textIsVariable, string text, float spaceAfter = 0)
        {
            this.text = text;
            this.spaceAfter = spaceAfter;
            this.textIsVariable = textIsVariable;
        }


    }
}
