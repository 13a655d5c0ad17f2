namespace Lorrerex.WebUtil
{
    /// <summary>
    /// The ePayroll module's session token ("EPayrollToken", see ePayrollUtil): the payroll country and
    /// the user's payroll group.
    /// </summary>
    public class EPayrollToken
    {
        public string Country { get; set; }
        public string SGroupId { get; set; }
    }
}
