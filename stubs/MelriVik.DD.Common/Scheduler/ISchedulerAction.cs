// Stand-in for the scheduler host's library (MelriVik.DD.Common): the interface of an action the
// scheduler service runs, as the MyTimePlan plug-in's MyTimePlanManager implements it.
namespace MelriVik.DD.Common.Scheduler
{
    public interface ISchedulerAction
    {
        /// <summary>
        /// Runs the action with its arguments (a JSON object) and returns its result text.
        /// </summary>
        string Run(string arguments);
    }
}
