namespace Enterprise.PayrollApp.Common.Exceptions
{
    /// <summary>
    /// One error found while building a filing; every field starts as an empty string.
    /// </summary>
    public class ErrorMessage
    {
        public string Error_Code { get; set; } = string.Empty;
        public string Error_Message { get; set; } = string.Empty;
        public string Solution { get; set; } = string.Empty;
        public string Code { get; set; } = string.Empty;
    }
}
