/// <summary>
/// Adds a fixed-frame callback receiving remaining and total time to IDelayable.
/// </summary>
public interface IFixedDelayable : IDelayable {
   void PerformActionEveryFixedFrame(object param, float remainingTime, float totalTime);
}
