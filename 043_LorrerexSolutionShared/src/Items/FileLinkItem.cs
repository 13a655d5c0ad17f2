/*
 * Plain record of strings for a file link: domain, solution name, PText, company, module, file and
 * text. TimeOut is also held as a string rather than a number.
 */
namespace Lorrerex.Solution.Shared.Items
{
    public class FileLinkItem {
        public string Domain { get; set; }
        public string SolutionName { get; set; }
        public string PText { get; set; }
        public string Company { get; set; }
        public string Module { get; set; }
        public string File { get; set; }
        public string Text { get; set; }
        public string TimeOut { get; set; }
    }
}
