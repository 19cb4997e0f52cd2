/// <summary>
/// Contract exposing an integer id and a boolean GetIsMine query.
/// </summary>
public interface IOnlineView {
    bool GetIsMine();
    int GetId();
}
