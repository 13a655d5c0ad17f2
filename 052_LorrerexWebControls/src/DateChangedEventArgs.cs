/*
 * Event data carrying one date, set at construction and only readable afterward.
 */
using System;

namespace Lorrerex.Web.Controls
{
	public class DateChangedEventArgs : EventArgs
	{
		private readonly DateTime _date;
		public DateChangedEventArgs(DateTime date)
		{
			_date = date;
		}
		public DateTime Date
		{
			get { return _date; }
		}
	}
}
