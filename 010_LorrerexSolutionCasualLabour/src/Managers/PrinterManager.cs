/*
 * Builds casual-labour receipts in two forms. The first is plain text assembled from configurable
 * header, content and footer templates whose placeholders are replaced with record values. The
 * second is a spreadsheet made by filling a FlexCel report from a RequisitionItem the caller has
 * already loaded. The text path loads the casual labour row by receipt number, then its event,
 * cost-centre code and employee, and picks templates from the CasualLabour/Scanner parameter rows.
 * Both paths print the next day's date for an out time that is earlier than its in time.
 */
using System;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using CodeParam = Lorrerex.Solution.CasualLabour.Params.CodeParam;
using CodeHandler = Lorrerex.Solution.CasualLabour.Handlers.CodeHandler;
using EmpParam = Lorrerex.Solution.CasualLabour.Params.EmpParam;
using EmpHandler = Lorrerex.Solution.CasualLabour.Handlers.EmpHandler;

namespace Lorrerex.Solution.CasualLabour.Managers
{
    /// <summary>
    /// The receipt methods read their print settings from the CasualLabourToken held by the base
    /// class.
    /// </summary>
    public class PrinterManager : Handlers.BaseHandler
    {
        public PrinterManager(CredentialToken credentialToken) : base(credentialToken)
        { }

        public PrinterManager(CredentialToken credentialToken, CasualLabourToken casualLabourToken) : base(credentialToken, casualLabourToken)
        { }

        /// <summary>
        /// Each lookup feeds the next one: the casual labour record supplies EventId and EmpNo, and
        /// the event supplies the cost-centre code, which is looked up under category CST.
        /// </summary>
        public string GenerateReceiptText(string receiptNo)
        {
            var param = new CasualLabourParam();
            param.Query.ReceiptNo = receiptNo;
            var dtCl = new CasualLabourHandler(base.CredentialToken).Get(param);
            var enCl = dtCl.ToClass<Entities.CasualLabourEntity>(false, true, false);

            var ePm = new EventParam();
            ePm.Query.Id = enCl.EventId;
            var enEv = new Handlers.EventHandler(this.CredentialToken).GetEntity(ePm);

            var cPm = new CodeParam();
            cPm.Query.Category = "CST";
            cPm.Query.Code = enEv.CostCentreCode;
            var enCd = new CodeHandler(this.CredentialToken).GetEntity(cPm);


            var ePm2 = new EmpParam();
            ePm2.Query.EmpNo = enCl.EmpNo;
            var enEmp = new EmpHandler(this.CredentialToken).GetEntity(ePm2);

            var dtClDate = enCl.Date.ToDateTime();

            // SetToken must run before the concatenation below, because it overwrites PrintHeader,
            // PrintContent and PrintFooter on the shared token with the templates chosen for this
            // record, and they stay there after the call.
            SetToken(dtCl);
            string receiptText = CasualLabourToken.PrintHeader + CasualLabourToken.PrintContent + CasualLabourToken.PrintFooter;
            // #PRINTLN# marks line breaks: modes 1 to 4 give CRLF, LFCR, CR or LF, and any other
            // value falls back to LF.
            switch (CasualLabourToken.PrintLineMode)
            {
                case "1":
                    receiptText = receiptText.Replace("#PRINTLN#", "\r\n");
                    break;
                case "2":
                    receiptText = receiptText.Replace("#PRINTLN#", "\n\r");
                    break;
                case "3":
                    receiptText = receiptText.Replace("#PRINTLN#", "\r");
                    break;
                case "4":
                    receiptText = receiptText.Replace("#PRINTLN#", "\n");
                    break;
                default:
                    receiptText = receiptText.Replace("#PRINTLN#", "\n");
                    break;

            }
            receiptText = receiptText.Replace("#RECEIPT_NUMBER#", receiptNo);
            receiptText = receiptText.Replace("#NIRC#", enCl.EmpNo);
            receiptText = receiptText.Replace("#BEO_VALUE#", enEv.EventCode);
            receiptText = receiptText.Replace("#NAME#", enEmp.EmpName);
            // When PrintAmPm is "1", the 24-hour HH time is followed by the designator, e.g.
            // "14:05:00 PM" under an English culture; otherwise the designator is left off.
            receiptText = receiptText.Replace("#CLOCK_IN#", dtClDate.ToString("dd/MM/yyyy") + " " + (CasualLabourToken.PrintAmPm.Equals("1") ? enCl.SecurityTimeIn.ToDateTime().ToString("HH:mm:ss tt") : enCl.SecurityTimeIn.ToDateTime().ToString("HH:mm:ss")));
            // #Ni# is blanked and #No# is fixed to "1.".
            receiptText = receiptText.Replace("#Ni#", "");
            receiptText = receiptText.Replace("#No#", "1.");
            receiptText = receiptText.Replace("#DIVISION#", enCd.Description);
            receiptText = receiptText.Replace("#ON#", dtClDate.ToString("dd/MM/yyyy") + " " + (CasualLabourToken.PrintAmPm.Equals("1") ? enCl.TimeIn.ToDateTime().ToString("HH:mm:ss tt") : enCl.TimeIn.ToDateTime().ToString("HH:mm:ss")));
            // Both times are placed on the fixed date 1901-01-01 so that only clock times are
            // compared. Example: in 22:00 and out 06:00 on day D gives an #OFF# date of D+1, while
            // in 08:00 and out 17:00 keeps day D.
            receiptText = Convert.ToDateTime("1901-01-01 " + enCl.TimeOut.ToString()) < Convert.ToDateTime("1901-01-01 " + enCl.TimeIn.ToDateTime().ToString("HH:mm:ss")) ? receiptText.Replace("#OFF#", dtClDate.AddDays(1).ToString("dd/MM/yyyy") + " " + (CasualLabourToken.PrintAmPm.Equals("1") ? enCl.TimeOut.ToDateTime().ToString("HH:mm:ss tt") : enCl.TimeOut.ToDateTime().ToString("HH:mm:ss"))) : receiptText.Replace("#OFF#", dtClDate.ToString("dd/MM/yyyy") + " " + (CasualLabourToken.PrintAmPm.Equals("1") ? enCl.TimeOut.ToDateTime().ToString("HH:mm:ss tt") : enCl.TimeOut.ToDateTime().ToString("HH:mm:ss")));
            receiptText = receiptText.Replace("#MEAL#", enCl.DeductHours.ToString());
            receiptText = receiptText.Replace("#TTL_HRS#", enCl.NormalHours.ToString());
            receiptText = receiptText.Replace("#RATE#", enCl.Rate.ToString());
            receiptText = receiptText.Replace("#AMT#", enCl.TotalAmount.ToString());
            // #CLOCK_OUT# uses the same next-day rule as #OFF#, but it compares the security in
            // and out times.
            receiptText = receiptText.Replace("#CLOCK_OUT#", ((enCl.SecurityTimeOut.ToTime() < enCl.SecurityTimeIn.ToTime()) ? dtClDate.AddDays(1).ToString("dd/MM/yyyy") : dtClDate.ToString("dd/MM/yyyy")) + " " + (CasualLabourToken.PrintAmPm.Equals("1") ? enCl.SecurityTimeOut.ToDateTime().ToString("HH:mm:ss tt") : enCl.SecurityTimeOut.ToDateTime().ToString("HH:mm:ss")));
            receiptText = receiptText.Replace("#AMT_DUE#", enCl.TotalAmount.ToString());
            // #PRINT_ON# is the time the text is generated, not a stored value.
            receiptText = receiptText.Replace("#PRINT_ON#", CasualLabourToken.PrintAmPm.Equals("1") ? DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss tt") : DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"));
            return receiptText;
        }

        /// <summary>
        /// Pushes one RequisitionItem into the report as named values for the template. It is
        /// virtual, so a subclass can change the values, and ref lets an override replace the
        /// report object itself.
        /// </summary>
        public virtual void SetReceiptDetails(ref FlexCel.Report.FlexCelReport flexObj, RequisitionItem itm)
        {
            DateTime date = itm.CasualLabour.Date.ToDateTime();

            // Shift clock times are added to the event's start and end dates, so the span covers
            // several days when the event does.
            DateTime dtEndTime = itm.Event.EndDate.ToDateTime() + itm.Shift.EndTime.ToTime();
            DateTime dtStartTime = itm.Event.StartDate.ToDateTime() + itm.Shift.StartTime.ToTime();
            // A shift ending before it starts crossed midnight, so its end falls on the next day.
            if (dtEndTime < dtStartTime)
                dtEndTime = dtEndTime.AddDays(1);

            flexObj.SetValue("RECEIPT_NO", itm.CasualLabour.ReceiptNo);
            flexObj.SetValue("PRINT_DATE", DateTime.Now.ToString("dd/MM/yyyy HH:mm"));

            flexObj.SetValue("EMP_NRIC", itm.Emp.NewIc);
            flexObj.SetValue("EMP_DEPARTMENT", itm.Emp.DepartmentCode);
            flexObj.SetValue("EMP_DEPARTMENT_DESC", itm.Emp.DepartmentCode);
            flexObj.SetValue("EMP_COSTCENTRE", itm.Emp.CostCentreCode);
            flexObj.SetValue("EMP_COSTCENTRE_DESC", itm.Emp.CostCentreCode);

            // hh\\:mm prints the TimeSpan's hours and minutes with an escaped colon. TIMEOUT and
            // GH_TIMEOUT move to the next day when out is earlier than in.
            flexObj.SetValue("TIMEIN", date.ToString("dd/MM/yyyy") + " " + itm.CasualLabour.TimeIn.ToTime().ToString("hh\\:mm"));
            flexObj.SetValue("TIMEOUT", ((itm.CasualLabour.TimeOut.ToTime() < itm.CasualLabour.TimeIn.ToTime()) ? date.AddDays(1).ToString("dd/MM/yyyy") : date.ToString("dd/MM/yyyy")) + " " + itm.CasualLabour.TimeOut.ToTime().ToString("hh\\:mm"));
            flexObj.SetValue("GH_TIMEIN", date.ToString("dd/MM/yyyy") + " " + itm.CasualLabour.SecurityTimeIn.ToTime().ToString("hh\\:mm"));
            flexObj.SetValue("GH_TIMEOUT", ((itm.CasualLabour.SecurityTimeOut.ToTime() < itm.CasualLabour.SecurityTimeIn.ToTime()) ? date.AddDays(1).ToString("dd/MM/yyyy") : date.ToString("dd/MM/yyyy")) + " " + itm.CasualLabour.SecurityTimeOut.ToTime().ToString("hh\\:mm"));

            flexObj.SetValue("DATE", date);
            flexObj.SetValue("HOURS", itm.CasualLabour.NormalHours);
            flexObj.SetValue("RATE", itm.CasualLabour.Rate);
            flexObj.SetValue("AMOUNT", itm.CasualLabour.NormalAmount);
            flexObj.SetValue("TOTAL_AMOUNT", itm.CasualLabour.TotalAmount);
            flexObj.SetValue("DEDUCT_HOURS", itm.CasualLabour.DeductHours);
            flexObj.SetValue("MEAL_ALLOWANCE", itm.CasualLabour.Amount2);
            flexObj.SetValue("TRANS_ALLOWANCE", itm.CasualLabour.Amount3);
            flexObj.SetValue("MISC_ALLOWANCE", itm.CasualLabour.Amount4);

            flexObj.SetValue("EMP_NO", itm.Emp.EmpNo);
            flexObj.SetValue("EMP_NAME", itm.Emp.EmpName);
            flexObj.SetValue("EMP_TYPE", itm.CasualLabour.EmpType);
            flexObj.SetValue("PERIOD", itm.CasualLabour.Date.ToDateTime().ToString("yyyyMM"));
            flexObj.SetValue("LOCATION", itm.CasualLabour.LocationCode);
            flexObj.SetValue("PCARD", itm.CasualLabour.CardNo);
            flexObj.SetValue("DEPARTMENT", itm.CasualLabour.DepartmentCode);
            flexObj.SetValue("COSTCENTRE", itm.CasualLabour.CostCentreCode);
            flexObj.SetValue("RATE_TITLE", itm.CasualLabour.RateDetailCode);
            flexObj.SetValue("GROUP_CODE", itm.CasualLabour.CostCentreCode);
            flexObj.SetValue("REMARK", itm.CasualLabour.Remark);

            flexObj.SetValue("EVENT_NAME", itm.Event.EventCode);
            flexObj.SetValue("EVENT_DESC", itm.Event.Description);
            flexObj.SetValue("EVENT_CREATED_DATE", itm.Event.SubmittedDateTime.ToDateTime().ToString("dd/MM/yyyy HH:mm"));
            flexObj.SetValue("START_TIME", dtStartTime.ToString("dd/MM/yyyy HH:mm"));
            flexObj.SetValue("END_TIME", dtEndTime.ToString("dd/MM/yyyy HH:mm"));
            flexObj.SetValue("DIVISION", itm.Code.Description);

            // Approvers are read by position: index 0 fills SUP, 1 fills HOD and 2 fills HR, and a
            // position the list does not reach prints blank.
            flexObj.SetValue("SUP", itm.Approvers.Count > 0 ? itm.Approvers[0].EmpNo : "");
            flexObj.SetValue("SUP_NAME", itm.Approvers.Count > 0 ? itm.Approvers[0].EmpName : "");
            flexObj.SetValue("HOD", itm.Approvers.Count > 1 ? itm.Approvers[1].EmpNo : "");
            flexObj.SetValue("HOD_NAME", itm.Approvers.Count > 1 ? itm.Approvers[1].EmpName : "");
            flexObj.SetValue("HR", itm.Approvers.Count > 2 ? itm.Approvers[2].EmpNo : "");
            flexObj.SetValue("HR_NAME", itm.Approvers.Count > 2 ? itm.Approvers[2].EmpName : "");

            // subTotal uses the recorded NormalHours, while hoursRate uses the scheduled span
            // minus the hours returned by GetDeductHrs. Example: a 22:00 to 06:00 shift gives
            // noHrs 8; if ded is 1 and Rate is 10, hoursRate is 70. amountDue adds Amount2, which
            // is also sent as MEAL_ALLOWANCE.
            var subTotal = itm.CasualLabour.NormalHours * itm.CasualLabour.Rate;
            var amountDue = subTotal + itm.CasualLabour.Amount2;
            var noHrs = (dtEndTime - dtStartTime).TotalHours;
            var ded = new RequisitionManager(this.CredentialToken).GetDeductHrs(noHrs);
            var hoursRate = (noHrs - ded) * itm.CasualLabour.Rate;

            flexObj.SetValue("TOTAL_HOURS", itm.CasualLabour.NormalHours);
            flexObj.SetValue("SUB_TOTAL", subTotal);
            flexObj.SetValue("AMOUNT_DUE", amountDue);
            flexObj.SetValue("NO_HOURS", noHrs);
            flexObj.SetValue("HOURS_RATE", hoursRate);
            flexObj.SetValue("DEDUCT_BY_NO_HOURS", ded);
        }

        /// <summary>
        /// Returns null when no receipt template is set on the token; otherwise the caller owns the
        /// returned workbook. The path is a plain concatenation, so templateFolder needs its
        /// trailing separator.
        /// </summary>
        public FlexCel.XlsAdapter.XlsFile GetXlsReceipt(string templateFolder, RequisitionItem itm)
        {
            if (!string.IsNullOrEmpty(CasualLabourToken.PrintReceiptTemplate))
            {
                var xls = new FlexCel.XlsAdapter.XlsFile(true);
                xls.Open(templateFolder + CasualLabourToken.PrintReceiptTemplate);


                var flexObj = new FlexCel.Report.FlexCelReport();
                SetReceiptDetails(ref flexObj, itm);
                // Run writes the values set above into the opened template, and the report is then
                // disposed, leaving only the workbook in use.
                flexObj.Run(xls);
                flexObj.Dispose();
                return xls;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Stores the chosen header, content and footer templates on CasualLabourToken, replacing
        /// whatever it held before.
        /// </summary>
        private void SetToken(DataTable cl)
        {
            var param = new ParamParam();
            param.Field = ParamParam.Fields.Code1;
            param.Query.Module = "CasualLabour";
            param.Query.Category = "Scanner";
            var dt = new ParamHandler(this.CredentialToken).Get(param);

            CasualLabourToken.PrintHeader = GetTokenValue(dt, cl, "print_header");
            CasualLabourToken.PrintContent = GetTokenValue(dt, cl, "print_content");
            CasualLabourToken.PrintFooter = GetTokenValue(dt, cl, "print_footer");
        }

        /// <summary>
        /// Rows that have a VALUE1 are conditions in the form column:values. The first row whose
        /// values pass Contain against that column in cl's first row wins, and its VALUE2 is
        /// returned.
        /// </summary>
        private string GetTokenValue(DataTable dt, DataTable cl, string code)
        {
            DataView dv = new DataView(dt);
            dv.RowFilter = "CODE='" + code + "' AND VALUE1<>''";
            foreach (DataRowView i in dv)
            {
                var value = i["VALUE1"].ToTrim();
                // VALUE1 must contain a colon and name a column of cl, or the lookups below throw.
                string[] data = value.Split(':');

                if (data[1].Contain(cl.Rows[0][data[0]].ToTrim()))
                {
                    return i["VALUE2"].ToTrim();
                }
            }

            // When no condition matches, the row with an empty or null VALUE1 is the default; such
            // a row must exist, because dv[0] throws on an empty view.
            dv = new DataView(dt);
            dv.RowFilter = "CODE='" + code + "' AND (VALUE1 is null or VALUE1='')";
            return dv[0]["VALUE2"].ToTrim();
        }
    }

}
