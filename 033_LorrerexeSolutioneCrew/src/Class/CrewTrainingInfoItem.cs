namespace Lorrerex.eSolution.eCrew.Class
{
    /// <summary>
    /// One training day of a crew member (CREW_TRAINING_INFO), with the course's start and end dates.
    /// </summary>
    public class CrewTrainingInfoItem
    {
        public string EmpNo = "", Date = "", StartDate = "", EndDate = "", CourseTitle = "", CourseProvider = "";
    }
}
