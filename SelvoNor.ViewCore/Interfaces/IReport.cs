namespace SelvoNor.ViewCore.Interfaces
{
    /// <summary>
    /// An interface that a Report must implement to be able to run the report.
    /// </summary>
    public interface IReport
    {
        /// <summary>
        /// Runs all kind of reports that akcs this one as parameter to the run period.
        /// Implementation has to check if the report needs values before being run.
        /// </summary>
        void Run();
    }
}
