/*
 * Seeds grid layout definitions for the CasualLabour module. It extends the shared LayoutHandler
 * and uses the base Get to check for rows and the base Insert to store them. LoadLayout first asks
 * the base for rows with Module set to CasualLabour. Only when none come back does it write the
 * four built-in column lists: event, shift, requisition and casual labour. CreateLayout gives each
 * column a SortNo from its position in its list, so the order of the entries below is the display
 * order that gets stored. Each list holds columns for one Type and one TableName, with a width and
 * a Visible flag of "1" or "".
 */
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.CasualLabour.Handlers
{
    public class LayoutHandler:Shared.Handlers.LayoutHandler
    {
        /// <summary>
        /// Event grid columns on CL_TRANS: 13 entries, stored with SortNo 0 to 12 in this order.
        /// STATUS and LOCATION_CODE have an empty Visible value, while the rest carry "1". Several
        /// $-prefixed entries have an empty DisplayName and a width of 20.
        /// </summary>
        readonly List<LayoutEntity> _event = new List<LayoutEntity>(){
            new LayoutEntity(){Module ="CasualLabour",Type="Event",FieldName="STATUS"       ,DisplayName="",TableName="CL_TRANS",Visible="",Width=50},
            new LayoutEntity(){Module ="CasualLabour",Type="Event",FieldName="$CHECKBOX"   ,DisplayName="",TableName="CL_TRANS",Visible="1",Width=20},
            new LayoutEntity(){Module ="CasualLabour",Type="Event",FieldName="$VIEW"        ,DisplayName="",TableName="CL_TRANS",Visible="1",Width=20},
            new LayoutEntity(){Module ="CasualLabour",Type="Event",FieldName="$EDIT"        ,DisplayName="",TableName="CL_TRANS",Visible="1",Width=20},
            new LayoutEntity(){Module ="CasualLabour",Type="Event",FieldName="$DELETE"      ,DisplayName="",TableName="CL_TRANS",Visible="1",Width=20},
            new LayoutEntity(){Module ="CasualLabour",Type="Event",FieldName="$STATUS_TEXT" ,DisplayName="Status",TableName="CL_TRANS",Visible="1",Width=200},
            new LayoutEntity(){Module ="CasualLabour",Type="Event",FieldName="START_DATE"   ,DisplayName="Start Date",TableName="CL_TRANS",Visible="1",Width=80},
            new LayoutEntity(){Module ="CasualLabour",Type="Event",FieldName="END_DATE"     ,DisplayName="End Date",TableName="CL_TRANS",Visible="1",Width=80},
            new LayoutEntity(){Module ="CasualLabour",Type="Event",FieldName="EVENT_CODE"     ,DisplayName="Event Name",TableName="CL_TRANS",Visible="1",Width=200},

            new LayoutEntity(){Module ="CasualLabour",Type="Event",FieldName="COST_CENTRE_CODE"     ,DisplayName="Cost centre",TableName="CL_TRANS",Visible="1",Width=100},
            new LayoutEntity(){Module ="CasualLabour",Type="Event",FieldName="LOCATION_CODE"     ,DisplayName="Location",TableName="CL_TRANS",Visible="",Width=100},
            new LayoutEntity(){Module ="CasualLabour",Type="Event",FieldName="PAX"              ,DisplayName="Pax",TableName="CL_TRANS",Visible="1",Width=50},
            new LayoutEntity(){Module ="CasualLabour",Type="Event",FieldName="TOTAL_HRS"              ,DisplayName="Total Hours",TableName="CL_TRANS",Visible="1",Width=50}
        };

        /// <summary>
        /// Shift grid columns on CL_EVENT_DTL: 14 entries, all 50 wide, with SortNo 0 to 13.
        /// RATE_TYPE is the only one whose Visible value is empty.
        /// </summary>
        readonly List<LayoutEntity> _shift = new List<LayoutEntity>(){
            new LayoutEntity(){Module ="CasualLabour",Type="Shift",FieldName="$EDIT"            ,DisplayName="",TableName="CL_EVENT_DTL",Visible="1",Width=50},
            new LayoutEntity(){Module ="CasualLabour",Type="Shift",FieldName="$DELETE"          ,DisplayName="",TableName="CL_EVENT_DTL",Visible="1",Width=50},
            new LayoutEntity(){Module ="CasualLabour",Type="Shift",FieldName="START_TIME"       ,DisplayName="Start Time (24 Hours)",TableName="CL_EVENT_DTL",Visible="1",Width=50},
            new LayoutEntity(){Module ="CasualLabour",Type="Shift",FieldName="END_TIME"         ,DisplayName="End Time (24 Hours)",TableName="CL_EVENT_DTL",Visible="1",Width=50},
            new LayoutEntity(){Module ="CasualLabour",Type="Shift",FieldName="HOUR"             ,DisplayName="Hour",TableName="CL_EVENT_DTL",Visible="1",Width=50},
            new LayoutEntity(){Module ="CasualLabour",Type="Shift",FieldName="PAX"              ,DisplayName="Pax",TableName="CL_EVENT_DTL",Visible="1",Width=50},
            new LayoutEntity(){Module ="CasualLabour",Type="Shift",FieldName="TOTAL_HRS"        ,DisplayName="Total Hours",TableName="CL_EVENT_DTL",Visible="1",Width=50},
            new LayoutEntity(){Module ="CasualLabour",Type="Shift",FieldName="REQ_PAX"          ,DisplayName="Actual Pax",TableName="CL_EVENT_DTL",Visible="1",Width=50},
            new LayoutEntity(){Module ="CasualLabour",Type="Shift",FieldName="REQ_HRS"          ,DisplayName="Actual Hours",TableName="CL_EVENT_DTL",Visible="1",Width=50},

            new LayoutEntity(){Module ="CasualLabour",Type="Shift",FieldName="RATE_CODE"        ,DisplayName="Rate",TableName="CL_EVENT_DTL",Visible="1",Width=50},
            new LayoutEntity(){Module ="CasualLabour",Type="Shift",FieldName="RATE_DTL_CODE"    ,DisplayName="Rate Detail",TableName="CL_EVENT_DTL",Visible="1",Width=50},
            new LayoutEntity(){Module ="CasualLabour",Type="Shift",FieldName="RATE_TYPE"        ,DisplayName="Rate Type",TableName="CL_EVENT_DTL",Visible="",Width=50},
            new LayoutEntity(){Module ="CasualLabour",Type="Shift",FieldName="REMARK"           ,DisplayName="Remark",TableName="CL_EVENT_DTL",Visible="1",Width=50},
            new LayoutEntity(){Module ="CasualLabour",Type="Shift",FieldName="$ASSIGN"          ,DisplayName="",TableName="CL_EVENT_DTL",Visible="1",Width=50}            
        };

        /// <summary>
        /// Requisition grid columns on CL_REQUISITION: 4 entries, so CreateLayout gives them SortNo
        /// 0, 1, 2 and 3.
        /// </summary>
        readonly List<LayoutEntity> _requisition = new List<LayoutEntity>(){
            new LayoutEntity(){Module ="CasualLabour",Type="Requisition",FieldName="$CHECKBOX"        ,DisplayName="",TableName="CL_REQUISITION",Visible="1",Width=20},            
            new LayoutEntity(){Module ="CasualLabour",Type="Requisition",FieldName="EMP_NO"         ,DisplayName="Emp No",TableName="CL_REQUISITION",Visible="1",Width=80},
            new LayoutEntity(){Module ="CasualLabour",Type="Requisition",FieldName="$EMP_NAME"      ,DisplayName="Emp Name",TableName="CL_REQUISITION",Visible="1",Width=200},
            new LayoutEntity(){Module ="CasualLabour",Type="Requisition",FieldName="EMP_TYPE"       ,DisplayName="Emp Type",TableName="CL_REQUISITION",Visible="1",Width=80}
      };

        /// <summary>
        /// Casual labour grid columns on CL_TRANS: 33 entries with SortNo 0 to 32. Only this list
        /// sets Editable. TIMEIN and TIMEOUT use "txt_time"; BK_HRS and _AMT1 to _AMT5 use
        /// "txt_currency"; REMARK2 uses "txt". Columns without Editable leave it at whatever
        /// LayoutEntity defaults to. Several columns, such as CARD_NO, WTIMEIN and the trailing id
        /// and code columns, are stored with Visible empty.
        /// </summary>
        readonly List<LayoutEntity> _casualLabour = new List<LayoutEntity>(){
            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="STATUS"        ,DisplayName="",TableName="CL_TRANS",Visible="",Width=50},
            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="$CHECKBOX"    ,DisplayName="",TableName="CL_TRANS",Visible="1",Width=20},
            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="$STATUS_TEXT" ,DisplayName="Status",TableName="CL_TRANS",Visible="1",Width=200},
            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="EMP_NO"       ,DisplayName="Emp No",TableName="CL_TRANS",Visible="1",Width=80},
            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="$EMP_NAME"    ,DisplayName="Emp Name",TableName="CL_TRANS",Visible="1",Width=200},
            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="CARD_NO"      ,DisplayName="Pcard",TableName="CL_TRANS",Visible="",Width=80},
            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="EMP_TYPE"     ,DisplayName="Emp Type",TableName="CL_TRANS",Visible="1",Width=80},
            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="SKILL_TYPE"   ,DisplayName="Skilled",TableName="CL_TRANS",Visible="",Width=50},

            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="DATE"         ,DisplayName="Date",TableName="CL_TRANS",Visible="1",Width=80},
            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="EVENT_SHIFT"  ,DisplayName="Event Shift",TableName="CL_TRANS",Visible="1",Width=200},
            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="COST_CENTRE_CODE",DisplayName="Cost Centre",TableName="CL_TRANS",Visible="1",Width=80},
            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="LOCATION_CODE",DisplayName="Location",TableName="CL_TRANS",Visible="1",Width=80},

            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="RECEIPT_NO"   ,DisplayName="Receipt No",TableName="CL_TRANS",Visible="",Width=80},
            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="STIMEIN"     ,DisplayName="Security TimeIn",TableName="CL_TRANS",Visible="1",Width=50},
            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="STIMEOUT"    ,DisplayName="Security TimeOut",TableName="CL_TRANS",Visible="1",Width=50},
            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="WTIMEIN"     ,DisplayName="WorkStation TimeIn",TableName="CL_TRANS",Visible="",Width=50},
            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="WTIMEOUT"    ,DisplayName="WorkStation TimeOut",TableName="CL_TRANS",Visible="",Width=50},

            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="TIMEIN"      ,DisplayName="Paid TimeIn",TableName="CL_TRANS",Visible="1",Width=50,Editable="txt_time"},
            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="TIMEOUT"     ,DisplayName="Paid TimeOut",TableName="CL_TRANS",Visible="1",Width=50,Editable="txt_time"},
            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="NM_HRS"      ,DisplayName="Normal Hour",TableName="CL_TRANS",Visible="1",Width=50},

            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="BK_HRS"      ,DisplayName="Deduct Hour",TableName="CL_TRANS",Visible="1",Width=50,Editable="txt_currency"},
            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="_AMT1"       ,DisplayName="Meal Alw",TableName="CL_TRANS",Visible="1",Width=50,Editable="txt_currency"},
            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="_AMT2"       ,DisplayName="Shift Alw",TableName="CL_TRANS",Visible="1",Width=50,Editable="txt_currency"},
            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="_AMT3"       ,DisplayName="Transport Alw",TableName="CL_TRANS",Visible="1",Width=50,Editable="txt_currency"},
            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="_AMT4"       ,DisplayName="Misc Alw",TableName="CL_TRANS",Visible="",Width=50,Editable="txt_currency"},
            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="_AMT5"       ,DisplayName="Other Alw",TableName="CL_TRANS",Visible="1",Width=50,Editable="txt_currency"},
            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="TOTAL_AMT"   ,DisplayName="Total Amount",TableName="CL_TRANS",Visible="1",Width=50},

            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="REMARK"      ,DisplayName="Remark",TableName="CL_TRANS",Visible="1",Width=100},
            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="REMARK2"     ,DisplayName="Adjustment Remark",TableName="CL_TRANS",Visible="1",Width=100,Editable="txt"},
            
            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="RATE_DTL_CODE" ,DisplayName="Rate Details Code",TableName="CL_TRANS",Visible="",Width=50},
            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="EVENT_ID"     ,DisplayName="Event",TableName="CL_TRANS",Visible="",Width=50},
            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="SHIFT_ID"     ,DisplayName="Shift",TableName="CL_TRANS",Visible="",Width=80},
            new LayoutEntity(){Module ="CasualLabour",Type="CasualLabour",FieldName="RATE_CODE"    ,DisplayName="Rate Code",TableName="CL_TRANS",Visible="",Width=50}
        };

        /// <summary>
        /// Passes the token to the shared handler. The layout lists are instance fields, so each
        /// handler gets its own copies of the entities.
        /// </summary>
        public LayoutHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        /// <summary>
        /// Returns 0 when layouts already exist. Otherwise it returns the summed Insert results of
        /// all four lists. If every base.Insert returns 1, a first run returns 13 + 14 + 4 + 33 =
        /// 64.
        /// </summary>
        public int LoadLayout()
        {
            var p = new LayoutParam()
            {
                Query = { Module = "CasualLabour" }
            };

            // The presence check looks only at whether any row comes back, not which columns
            // exist. A partially stored layout therefore also counts as present and is never
            // completed here.
            var ret = base.Get(p);

            if (ret.Rows.Count > 0)
                return 0;

            var ret2 = 0;

            // The lists are inserted in a fixed order, but SortNo restarts at 0 for each list, so
            // order is kept within a list, not across lists.
            ret2 += CreateLayout(_event);
            ret2 += CreateLayout(_shift);
            ret2 += CreateLayout(_requisition);
            ret2 += CreateLayout(_casualLabour);

            return ret2;
        }

        /// <summary>
        /// Assigns SortNo before each insert, so the stored order matches the list order. This
        /// changes the passed entities in place. Returns the sum of the base Insert results, which
        /// is 0 for an empty list.
        /// </summary>
        public int CreateLayout(List<LayoutEntity> columns)
        {
            var x = 0;
            var count = 0;
            foreach (var c in columns)
            {
                c.SortNo = count;
                // Insert results are added up, not checked, so a failing row still lets the rest
                // of the list be written.
                x += base.Insert(c);
                count++;
            }
            return x;
        }
    }
}
