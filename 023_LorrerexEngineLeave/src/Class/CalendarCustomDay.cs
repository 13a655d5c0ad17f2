using System;
using System.Collections;
using System.Text;

namespace Lorrerex.Engine.Leave.Class
{
	/// <summary>
	/// One marked calendar day with its background, link and text; null strings are stored as
	/// empty.
	/// </summary>
	public class CalendarCustomDay{
	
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

		public void AddDay(DateTime date, string back, string url, string text){
			
			AddDay(date.Year, date.Month, date.Day, back, url, text);
		}

		/// <summary>
		/// Finds an existing entry for the same date, searching from the end; all-empty values
		/// remove it, otherwise its values are replaced, and a new entry is added only when some
		/// value is given.
		/// </summary>
		public void AddDay(int year, int month, int day, string back, string url, string text){
			
			int i = Count;
			CalendarCustomDay calendarCustomDay = null;
			
			while (i-- > 0){
				
				calendarCustomDay = this[i] as CalendarCustomDay;
				
				if (year == calendarCustomDay.year && month == calendarCustomDay.month && day == calendarCustomDay.day){
					break;
				}
			}
			
			// The search loop leaves i at -1 when no date matched.
			if (i >= 0){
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
		/// text]; the string values are written inside double quotes as they are.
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
				strBui.Append(calendarCustomDay.back).Append("\",\"").Append(calendarCustomDay.url).Append("\",\"").Append(calendarCustomDay.text).Append("\"]");
			}
			
			strBui.Append("];\n");
			strBui.Append("</script>");
			
			return strBui.ToString();
		}
	}
}
