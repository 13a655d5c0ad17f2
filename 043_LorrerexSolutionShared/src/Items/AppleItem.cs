/*
 * A flat set of thirteen string properties with no behaviour. Each one is null until a caller
 * assigns it. AndroidItem declares the same names and types, so values can be copied between the
 * two member by member.
 */
namespace Lorrerex.Solution.Shared.Items
{
    public class AppleItem
    {
        public string UserId { get; set; }
        public string LoginId { get; set; }
        public string EmpName { get; set; }
        public string Pwd { get; set; }
        public string Period { get; set; }
        public string Company { get; set; }
        public string Module { get; set; }
        public string Location { get; set; }
        public string Role { get; set; }
        public string Text { get; set; }
        public string Domain { get; set; }
        public string SolutionName { get; set; }
        public string AppId { get; set; }
    }
}
