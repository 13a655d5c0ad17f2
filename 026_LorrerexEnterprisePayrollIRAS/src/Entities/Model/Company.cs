/*
 * Describes a company by code, name, registration number, website and description, with an
 * optional image kept as raw bytes.
 */
namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Model
{
    public class Company
    {
        public string CompanyCode { get; set; }
        public string CompanyName { get; set; }
        public string RegistrationNumber { get; set; }
        public string WebsiteAddress { get; set; }
        public string Description { get; set; }
        public byte[] Photograph { get; set; }
    }
}
