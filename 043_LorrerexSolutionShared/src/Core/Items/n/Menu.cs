/*
 * Defines a menu entry with text, page id and role. It also defines a container that pairs an
 * image, an employee name and a ResultItem with a list of those entries.
 */
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;
namespace Lorrerex.Solution.Shared.Core.Items.n
{
    public class MenuItem
    {
        public string Text { get; set; }
        public int PageId { get; set; }
        public string Role { get; set; }
    }

    public class Menus
    {
        public string Image { get; set; }
        public string EmpName { get; set; }
        public ResultItem Result { get; set; }
        public List<MenuItem> Menu { get; set; }
    }
}
