/*
 * Flat set of string properties that stay null until assigned. They carry solution, user, login,
 * password, company, role, module, flow, location and period values, two free-text fields, two
 * domain strings, and an OpenID URL.
 */
namespace Lorrerex.Solution.Shared.Items
{
    /// <summary>
    /// This will covert from url query string
    /// </summary>
    public class UrlItem
    {
        public string Domain { get; set; }//http://localhost:8888/Angular/TimeMachine/TimeMachine.php
        public string Domain2 { get; set; }
        public string SolutionName { get; set; }
        public string UserId { get; set; }
        public string LoginId { get; set; }
        public string Pwd { get; set; }
        public string Company { get; set; }
        public string Role { get; set; }
        public string Module { get; set; }
        public string Flow { get; set; }
        public string Location { get; set; }
        public string Period { get; set; }
        public string Text { get; set; }
        public string Text2 { get; set; }
        public string OpenIdUrl { get; set; }
    }
}
