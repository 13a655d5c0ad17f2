/*
 * Carries one leave record per employee and date as public fields. CalendarLeaveItemList.AddItem
 * builds a record from the same seventeen values and appends it. Nothing is validated or
 * deduplicated, so the list keeps every record in the order it was added.
 */
using System;
using System.Collections;

namespace Lorrerex.Engine.Leave.Class{

	public class CalendarLeaveItem 
	{
		public string Id = "";
		public string EmpNo = "";
		public string EmpAlias = "";
		public string EmpName = "";
		public string Dept = "";
		public DateTime Date = new DateTime(2000, 1, 1);
		public string LeaveCode = "";
		/// <summary>
		/// Day and Hour are separate amounts; nothing here converts between them.
		/// </summary>
		public double Day = 0;
		public double Hour = 0;
		public string AMPM = "";
		public string Approved = "";
		public string Reason = "";
		public string Reference = "";
		public string TimeIn = "";
		public string TimeOut = "";
		public string HRRecommend = "";
        public string CancelFlag = "";

		/// <summary>
		/// Every field is overwritten from its argument, so the empty-string defaults do not
		/// survive and a null argument leaves that field null; sTimeIn and sTimeOut fill TimeIn and
		/// TimeOut.
		/// </summary>
		public CalendarLeaveItem(
			string Id, string EmpNo, string EmpAlias, string EmpName, string Dept,
			DateTime Date, string LeaveCode, double Day, double Hour, string AMPM, 
			string Approved, string Reason, string Reference, 
			string sTimeIn, string sTimeOut, 
			string HRRecommend, string CancelFlag)
		{
			this.Id = Id;
			this.EmpNo = EmpNo;
			this.EmpAlias = EmpAlias;
			this.EmpName = EmpName;
			this.Dept = Dept;
			this.Date = Date;
			this.LeaveCode = LeaveCode;
			this.Day = Day;
			this.Hour = Hour;
			this.AMPM = AMPM;
			this.Approved = Approved;
			this.Reason = Reason;
			this.Reference = Reference;
			this.TimeIn = sTimeIn;
			this.TimeOut = sTimeOut;
			this.HRRecommend = HRRecommend;
            this.CancelFlag = CancelFlag;
		}
	}// end Calendar LeaveItem
	
	public class CalendarLeaveItemList:ArrayList {  	
		public void AddItem(
			string Id, string EmpNo, string EmpAlias, string EmpName, string Dept,
			DateTime Date, string LeaveCode, double Day, double Hour, string AMPM, 
			string Approved, string Reason, string Reference, 
			string sTimeIn, string sTimeOut, 
			string HRRecommend, string CancelFlag)
		{
			Add(new CalendarLeaveItem(
				Id, EmpNo, EmpAlias, EmpName, Dept,
				Date, LeaveCode, Day, Hour, AMPM, 
				Approved, Reason, Reference, 
				sTimeIn, sTimeOut, 
				HRRecommend, CancelFlag));
		}
	}
}
