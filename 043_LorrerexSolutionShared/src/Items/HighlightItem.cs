/*
 * A highlight card with title, subtitle, module, colour, image and date text, plus a list of
 * detail rows. Each row holds a module, count, text and CSS class.
 */
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Items
{
    public class HighlightItem
    {
        public string Title { get; set; }
        public string SubTitle { get; set; }
        public string Module { get; set; }
        public List<HighlightItemDetail> Items { get; set; }
        public string TextColor { get; set; }
        public string Image { get; set; }
        public string DateString { get; set; }
    }

    public class HighlightItemDetail
    {
        public string Module { get; set; }
        /// <summary>
        /// Count is a string, so the caller formats any number before storing it.
        /// </summary>
        public string Count { get; set; }
        public string Text { get; set; }
        public string Css { get; set; }
    }
}
