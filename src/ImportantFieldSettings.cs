/// <summary>
/// Two field settings: None and ExcludeInRexflection, the latter an exclusion option.
/// </summary>
public enum ImportantFieldSettings {
    None,
    ExcludeInRexflection
}
