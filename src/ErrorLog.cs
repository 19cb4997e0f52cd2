/// <summary>
/// Enumerates five error categories: Fx, Bundle, Sound, Anim and Other.
/// </summary>
public enum ErrorLog {
    Fx,
    Bundle,
    Sound,
    Anim,
    Other
}
