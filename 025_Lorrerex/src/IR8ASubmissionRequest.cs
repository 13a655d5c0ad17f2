/// <summary>
/// Carries the fields of an IR8A submission: income year, employer tax reference, contact details,
/// submission type and two flags.
/// </summary>
public class IR8ASubmissionRequest
{
    public bool ValidateOnly { get; set; }
    public bool BypassWarning { get; set; }
    public int IncomeYear { get; set; }
    public string EmployerTaxRefNumber { get; set; }
    public string ContactNumber { get; set; }
    public string EmailAddress { get; set; }
    public string SubmissionType { get; set; }
}
