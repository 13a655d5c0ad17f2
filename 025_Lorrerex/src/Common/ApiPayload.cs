namespace Enterprise.PayrollApp.Common.Dto
{
    /// <summary>
    /// Request values of a report query: the user, the pay period (yyyyMM) and free parameters.
    /// </summary>
    public class ApiPayload
    {
        public string Userid { get; set; }
        public string UserQuery { get; set; }
        public string Period { get; set; }
        public int LogOnYear { get; set; }
        public int LogOnMonth { get; set; }
        public int? IntParam1 { get; set; }
        public DateTime DtParam1 { get; set; }
        public DateTime DtParam2 { get; set; }
    }
}
