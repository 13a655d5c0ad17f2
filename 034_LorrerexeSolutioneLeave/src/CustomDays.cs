/*
 * Holds a list of per-date entries, each with three strings named back, url and text, and renders
 * them as a JavaScript array inside a script block. AddDay acts as an upsert keyed on year, month
 * and day. ToString writes the entries in list order.
 */
using System;
using System.Collections;
using System.Text;
using System.Web;

namespace Lorrerex.eSolution.eLeave
{
    public class CustomDays : ArrayList
    {
        public void AddDay(DateTime date, string back, string url, string text)
        {
            // Only the date parts are passed on, so the time of day is ignored.
            this.AddDay(date.Year, date.Month, date.Day, back, url, text);
        }

        public void AddDay(int year, int month, int day, string back, string url, string text)
        {
            int count = this.Count;
            CustomDay customDay = null;
            // Scans from the end. If no match is found, the loop leaves count at -1, so count >= 0
            // means customDay holds the matching entry.
            while (count-- > 0)
            {
                customDay = this[count] as CustomDay;
                if ((year == customDay.year) && (month == customDay.month) && (day == customDay.day))
                {
                    break;
                }
            }
            if (count >= 0)
            {
                if ((((back != null) && (back.Length != 0)) || ((url != null) && (url.Length != 0))) || ((text != null) && (text.Length != 0)))
                {
                    // Null values are stored as empty strings.
                    customDay.back = (back == null) ? string.Empty : back;
                    customDay.url = (url == null) ? string.Empty : url;
                    customDay.text = (text == null) ? string.Empty : text;
                }
                else
                {
                    // If all three values are null or empty, the existing entry for that date is
                    // removed rather than updated.
                    this.Remove(customDay);
                }
            }
            else if ((((back != null) && (back.Length > 0)) || ((url != null) && (url.Length > 0))) || ((text != null) && (text.Length > 0)))
            {
                this.Add(new CustomDay(year, month, day, back, url, text));
            }
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder("<script language=\"javascript\">\n");
            builder.Append("var customDays = [");
            // The flag skips the separator before the first element.
            bool flag = true;
            foreach (CustomDay day in this)
            {
                if (flag)
                {
                    flag = false;
                }
                else
                {
                    builder.Append(",\n");
                }
                builder.Append("[").Append(day.year).Append(",").Append(day.month).Append(",").Append(day.day).Append(",\"");
                // Each entry becomes [year,month,day,"back","url","text"]. Encoding escapes quotes
                // and backslashes so each value stays inside its string literal.
                builder.Append(HttpUtility.JavaScriptStringEncode(day.back)).Append("\",\"").Append(HttpUtility.JavaScriptStringEncode(day.url)).Append("\",\"").Append(HttpUtility.JavaScriptStringEncode(day.text)).Append("\"]");
            }
            builder.Append("];\n");
            builder.Append("</script>");
            return builder.ToString();
        }
    }
}
