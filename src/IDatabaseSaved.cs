/// <summary>
/// Contract for objects that report a string identifier through GetGuid.
/// </summary>
public interface IDatabaseSaved {
    string GetGuid();
}
