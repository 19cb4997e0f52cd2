/// <summary>
/// Delay callbacks: one each frame with remaining and total time, one at the end.
/// </summary>
public interface IDelayable {
   void PerformActionAtEnd (object param, float totalTime);
   void PerformActionEveryFrame (object param, float remainingTime, float totalTime);
}
