/*
 * Holds custom marks for single calendar days and renders them into a page script.
 * CalendarCustomDayList.AddDay works as an upsert keyed on year, month and day. A match is
 * updated, or removed when back, url and text are all empty. An unmatched date is appended only if
 * some string has content. ToString writes the entries in list order as a customDays array and
 * passes every string through EscapeScriptString.
 */
using System;
using System.Collections;
using System.Text;

namespace Lorrerex.Engine.Leave.Class
{
	public class CalendarCustomDay{
	
		/// <summary>
		/// Null strings are stored as empty, and the date parts are not range-checked.
		/// </summary>
		public CalendarCustomDay(int year, int month, int day, string back
			, string url, string text){
			this.year = year;
			this.month = month;
			this.day = day;
			this.url = url == null ? string.Empty : url;
			this.back = back == null ? string.Empty : back;
			this.text = text == null ? string.Empty : text;
		} 
		public int year = 0;
		public int month = 0;
		public int day = 0;
		public string url = "";
		public string back = "";
		public string text = "";
	}
	
	public class CalendarCustomDayList : ArrayList{

		/// <summary>
		/// Only the date parts are passed on, so the time of day is dropped and two calls on the
		/// same day reach the same entry.
		/// </summary>
		public void AddDay(DateTime date, string back, string url, string text){
			
			AddDay(date.Year, date.Month, date.Day, back, url, text);
		}

		public void AddDay(int year, int month, int day, string back, string url, string text){
			
			// Scans from the last entry back; with Count 3 it checks 2, 1, 0. On a miss, or with
			// an empty list, the post-decrement leaves i at -1. If entries share a date, the last
			// one is found.
			int i = Count;
			CalendarCustomDay calendarCustomDay = null;
			
			while (i-- > 0){
				
				calendarCustomDay = this[i] as CalendarCustomDay;
				
				if (year == calendarCustomDay.year && month == calendarCustomDay.month && day == calendarCustomDay.day){
					break;
				}
			}
			
			if (i >= 0){
				// Null or empty for all three strings deletes the entry, e.g. AddDay(date, null,
				// "", null) clears an earlier mark; otherwise the entry is updated in place and
				// keeps its position.
				if ((back == null || back.Length == 0) && (url == null || url.Length == 0) && (text == null || text.Length == 0))
					Remove(calendarCustomDay);
				else{
					calendarCustomDay.back = back == null ? string.Empty : back;
					calendarCustomDay.url = url == null ? string.Empty : url;
					calendarCustomDay.text = text == null ? string.Empty : text;
				}
			}else if ((back != null && back.Length > 0) || (url != null && url.Length > 0) || (text != null && text.Length > 0)){
				Add(new CalendarCustomDay(year, month, day, back, url, text));
			}
		}
		
		/// <summary>
		/// Emits a script block declaring customDays as an array of [year, month, day, back, url,
		/// text]; the string values are written inside double quotes, escaped for a script string.
		/// </summary>
		public override string ToString(){
			StringBuilder strBui  = new StringBuilder("<script language=\"javascript\">\n");
			
			strBui.Append("var customDays = [");
			bool first = true;
			foreach (CalendarCustomDay calendarCustomDay in this){
				if (first) 
					first = false;
				else 
					strBui.Append(",\n");
				
				strBui.Append("[").Append(calendarCustomDay.year).Append(",").Append(calendarCustomDay.month).Append(",").Append(calendarCustomDay.day).Append(",\"");
				strBui.Append(EscapeScriptString(calendarCustomDay.back)).Append("\",\"").Append(EscapeScriptString(calendarCustomDay.url)).Append("\",\"").Append(EscapeScriptString(calendarCustomDay.text)).Append("\"]");
			}
			
			strBui.Append("];\n");
			strBui.Append("</script>");
			
			return strBui.ToString();
		}

		private static string EscapeScriptString(string value){
			if (value == null)
				return string.Empty;
			StringBuilder sb = new StringBuilder(value.Length);
			foreach (char c in value){
				switch (c){
					case '\\': sb.Append("\\\\"); break;
					case '"': sb.Append("\\\""); break;
					case '\'': sb.Append("\\'"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					case '<': sb.Append("\\u003c"); break;
					case '>': sb.Append("\\u003e"); break;
					case '&': sb.Append("\\u0026"); break;
					case '\u2028': sb.Append("\\u2028"); break;
					case '\u2029': sb.Append("\\u2029"); break;
					default:
						if (c < ' ')
							sb.Append("\\u").Append(((int)c).ToString("x4"));
						else
							sb.Append(c);
						break;
				}
			}
			return sb.ToString();
		}
	}
}
