/*
 * Base worker contract: Work receives absolute and delta time values, and Stop takes none.
 */
namespace GameControlService.Features
{
    public interface IBehaviorWorker
    {
        void Work(double AbsTime, double DeltaTime);
        void Stop();
    }
}
