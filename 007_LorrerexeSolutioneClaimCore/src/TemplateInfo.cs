/*
 * Result of TemplateHelper.GetTemplate: the constructor creates all four lists empty, so callers
 * can Add without null checks, and a template with no visible rows still returns usable empty
 * lists.
 */
using System.Collections.Generic;

namespace Lorrerex.eSolution.eClaim.Core
{
    public class TemplateInfo
    {
        public List<string> Header { get; set; }
        public List<string> Columns { get; set; }
        public List<string> Alignment { get; set; }
        public List<string> FooterCal { get; set; }
        
        public TemplateInfo()
        {
            Header = new List<string>();
            Columns = new List<string>();   
            Alignment = new List<string>(); 
            FooterCal = new List<string>(); 
        }
    }
}
