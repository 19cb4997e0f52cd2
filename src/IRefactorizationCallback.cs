/// <summary>
/// Contract with a single parameterless OnRefactorization callback that returns nothing.
/// </summary>
public interface IRefactorizationCallback {
    void OnRefactorization();
}
