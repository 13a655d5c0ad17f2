/*
 * Holds the CasualLabour module settings as typed properties, each tied by a Token attribute to a
 * parameter key and a number. Properties that share a key, such as pcard with 1, 2 and 3, differ
 * only by that number. The properties fall into switches, supervisor levels, scan timing in
 * minutes, scan messages and receipt printing. Strings carry lists, limits and texts that callers
 * parse themselves, while bool and int properties carry flags and minute counts.
 */
using System;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.CasualLabour.Tokens
{
    /// <summary>
    /// CasualLabour module settings (PARAM rows of module "CasualLabour"), loaded by
    /// BaseHandler.InitializeToken; the print texts are picked per record by PrinterManager.
    /// </summary>
    [Serializable]
    public class CasualLabourToken : BaseToken
    {
        [Token("migrate", 1)]
        public string Migrate { get; set; }

        [Token("test_mode", 1)]
        public bool TestMode { get; set; }

        [Token("check_employee", 1)]
        public bool CheckEmployee { get; set; }

        [Token("check_clocks", 1)]
        public string CheckClocks { get; set; }

        /// <summary>Roles, comma separated, whose scans are held to the shift times.</summary>
        [Token("check_time", 1)]
        public string CheckTime { get; set; }

        /// <summary>"1": equal time in and time out count as a 24-hour shift.</summary>
        [Token("cross_night", 1)]
        public string CrossNight { get; set; }

        /// <summary>Monthly hour limit of an internal worker's requisitions; empty is no limit.</summary>
        [Token("req_hrs_max", 1)]
        public string ReqHrsMax { get; set; }

        [Token("assign_event_shift", 1)]
        public string AssignEventShift { get; set; }

        [Token("reject_event_req", 1)]
        public string RejectEventReq { get; set; }

        [Token("show_btn_resubmit", 1)]
        public string ShowBtnResubmit { get; set; }

        [Token("requisition_sender", 1)]
        public string RequisitionSender { get; set; }

        /// <summary>
        /// The scanner view page reads this: when it is non-empty, its integer value is passed to
        /// Mask for each NEW_IC before the grid is bound.
        /// </summary>
        [Token("hide_nric", 1)]
        public string HideNric { get; set; }

        [Token("refresh_screen", 1)]
        public bool RefreshScreen { get; set; }

        [Token("scan_max_length", 1)]
        public string ScanMaxLength { get; set; }

        /// <summary>
        /// The three pcard properties share one key and give the prefix, the maximum length and the
        /// message for a wrong prefix.
        /// </summary>
        [Token("pcard", 1)]
        public string PCardPrefix { get; set; }
        [Token("pcard", 2)]
        public string PCardMaxLength { get; set; }
        [Token("pcard", 3)]
        public string PCardPrefixInvalidMsg { get; set; }

        #region Supervisor rights (comma separated levels)
        [Token("sup_create_event", 1)]
        public string SupCreateEvent { get; set; }

        [Token("sup_approve_event", 1)]
        public string SupApproveEvent { get; set; }

        [Token("sup_submit_casual_labour", 1)]
        public string SupSubmitCasualLabour { get; set; }

        [Token("sup_edit_casual_labour", 1)]
        public string SupEditCasualLabour { get; set; }

        [Token("sup_approve_casual_labour", 1)]
        public string SupApproveCasualLabour { get; set; }
        #endregion

        #region Scanning (minutes)
        [Token("auto_clocking", 1)]
        public bool AutoClocking { get; set; }

        [Token("time_in_grace", 1)]
        public int TimeInGrace { get; set; }

        [Token("time_out_grace", 1)]
        public int TimeOutGrace { get; set; }

        [Token("time_in_round", 1)]
        public int TimeInRound { get; set; }

        [Token("time_out_round", 1)]
        public int TimeOutRound { get; set; }

        /// <summary>
        /// The interval and duplicate-interval keys pair a minute count with a message under the
        /// same key's second value; time_out_interval has no message mapped.
        /// </summary>
        [Token("time_in_interval", 1)]
        public int TimeInInterval { get; set; }
        [Token("time_in_interval", 2)]
        public string TimeInIntervalMsg { get; set; }

        [Token("time_out_interval", 1)]
        public int TimeOutInterval { get; set; }

        [Token("time_in_duplicate_interval", 1)]
        public int TimeInDuplicateInterval { get; set; }
        [Token("time_in_duplicate_interval", 2)]
        public string TimeInDuplicateIntervalMsg { get; set; }

        [Token("time_out_duplicate_interval", 1)]
        public int TimeOutDuplicateInterval { get; set; }
        [Token("time_out_duplicate_interval", 2)]
        public string TimeOutDuplicateIntervalMsg { get; set; }

        [Token("time_in_overwrite", 1)]
        public bool TimeInOverWrite { get; set; }

        [Token("time_out_overwrite", 1)]
        public bool TimeOutOverWrite { get; set; }

        /// <summary>Comma separated tiers: the last AutoDeductTotalHrs[i] a shift reaches deducts AutoDeductHrs[i] hours.</summary>
        [Token("auto_deduct", 1)]
        public string AutoDeductTotalHrs { get; set; }
        /// <summary>
        /// Read at the same index as AutoDeductTotalHrs: with 4,8 and 0.5,1, a 9-hour shift reaches
        /// 4 and 8, and the last, 8, deducts 1 hour.
        /// </summary>
        [Token("auto_deduct", 2)]
        public string AutoDeductHrs { get; set; }
        [Token("auto_deduct", 3)]
        public string AutoDeductOnSave { get; set; }
        #endregion

        #region Scan messages
        [Token("early_in_msg", 1)]
        public string EarlyInMsg { get; set; }

        [Token("late_in_msg", 1)]
        public string LateInMsg { get; set; }

        [Token("event_expired_msg", 1)]
        public string EventExpiredMsg { get; set; }

        [Token("guard_house_prior_msg", 1)]
        public string GuardHousePriorMsg { get; set; }

        [Token("work_station_prior_msg", 1)]
        public string WorkStationPriorMsg { get; set; }

        [Token("no_emp_found_msg", 1)]
        public string NoEmpFoundMsg { get; set; }

        [Token("no_emp_profile_text", 1)]
        public string NoEmpProfileText { get; set; }

        [Token("no_event_found_msg", 1)]
        public string NoEventFoundMsg { get; set; }
        #endregion

        #region Receipt printing
        /// <summary>A CasualLabourTokenItem.PrintReceiptTypes value.</summary>
        [Token("print_receipt", 1)]
        public int PrintReceipt { get; set; }
        /// <summary>
        /// The second and third print_receipt values, kept as text alongside PrintReceipt.
        /// </summary>
        [Token("print_receipt", 2)]
        public string PrintReceiptDate { get; set; }
        [Token("print_receipt", 3)]
        public string PrintReceiptTemplate { get; set; }

        [Token("print_am_pm", 1)]
        public string PrintAmPm { get; set; }

        [Token("print_line_mode", 1)]
        public string PrintLineMode { get; set; }

        /// <summary>
        /// Header, content and footer map only the second value of their keys; no property here
        /// reads their first value.
        /// </summary>
        [Token("print_header", 2)]
        public string PrintHeader { get; set; }

        [Token("print_content", 2)]
        public string PrintContent { get; set; }

        [Token("print_footer", 2)]
        public string PrintFooter { get; set; }
        #endregion
    }

    /// <summary>
    /// The enum takes the C# default values None 0, TimeIn 1 and TimeOut 2, which PrintReceipt's
    /// int holds.
    /// </summary>
    public class CasualLabourTokenItem
    {
        /// <summary>When a receipt number is given and printed: not at all, at time in or at time out.</summary>
        public enum PrintReceiptTypes { None, TimeIn, TimeOut }
    }
}
