 /// <summary>
 /// Contract for objects that can be told to refresh global flags.
 /// </summary>
 public interface IGlobalFlagRefreshable {
     void RefreshGlobalFlags();
}
