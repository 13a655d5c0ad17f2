/*
 * Central store of string and integer constants used across the claim code. It covers CSS colors
 * and class names, table and column names, category codes, session and view-state keys, template
 * keys with their user-control files, and message text. The static properties build a fresh
 * DataTable or Dictionary on every access, so a caller can change the result without affecting
 * other callers, at the cost of a new object on each read. Nothing here holds state. The constants
 * are compiled into the code that uses them, so changing a value means rebuilding every assembly
 * that refers to it.
 */
using System.Collections.Generic;
using System.Data;

namespace Lorrerex.eSolution.eClaim.Core
{
    public class eClaimResources
    {
        /// <summary>
        /// Hex CSS colors, one per claim outcome; each can be placed directly into a style or
        /// bgcolor value.
        /// </summary>
        public const string ApprovedColorCode = "#FFF380";
        public const string RejectedColorCode = "#F778A1";
        public const string DraftColorCode = "#CCFB5D";

        /// <summary>
        /// Equals the column name TemplateDataRowComparer reads, where values are matched ignoring
        /// case and surrounding spaces; change both together.
        /// </summary>
        public const string TemplateColumnName = "UseField";

        /// <summary>
        /// A full opening table tag with an id, unlike the neighbouring constants, which are bare
        /// class names. Whoever writes it must also write the closing tag, and writing it twice
        /// puts two elements with the same id on one page.
        /// </summary>
        public const string PopupTableStyle = "<table id='popup_table' class='popup_table' border=1 cellspacing=0>";

        public const string PopupTableHeaderStyle = "popup_table_header";

        /// <summary>
        /// Attribute text meant to sit inside a table tag, not a complete tag.
        /// </summary>
        public const string ReceiptTableStyle = @"class='xtable' cellspacing='0' cellpadding=0 border='1' width=100%";

        public const string NormalTableStyle = "box-table-b";

        public const string TableRowStyle = "c-clm_head";

        public const string NormalTableRowStyle = "c-head";

        public const string AlternateTableRowStyle = "popup_table_detail_alternative";

        public const string NormalAlternateTableRowStyle = "odd";

        /// <summary>
        /// Inline CSS declarations, used as a style attribute value rather than as a class name.
        /// </summary>
        public const string EmailTemplateBgStyle = "background-color:#FFD300;";

        public const string EmailTemplateAlternateBgStyle = "background-color: #FFFFC0; color:black; border-bottom:solid 1px black;border-top:solid 1px black;";

        /// <summary>
        /// Plain table-name strings; nothing here checks them against a schema.
        /// </summary>
        public const string ClaimTableName = "MEDICAL";

        public const string TravelRequestTableName = "CLM_TRAVEL_TRX";

        public const string TravelRequestDetailTableName = "CLM_TRAVEL_REQ_DETAIL";

        public const string SegoiUiLabelCssClass = "SegoeUiLabel";

        /// <summary>
        /// Feature string in the format window.open accepts: a 680 by 450 window at the top-left
        /// corner, resizable, with scroll bars and a menu bar but no toolbar or address bar.
        /// </summary>
        public const string PopupWindowsAttribute =
            "height=450,width=680,top=1,left=1,status=yes,resizable=yes,toolbar=no,menubar=yes,location=no,scrollbars=yes";

        /// <summary>
        /// One-letter codes that tell a calendar year from a financial year; callers compare
        /// against these exact letters.
        /// </summary>
        public const string CalendarYear = "C";

        public const string FinancialYear = "F";

        public const string EntitlementExceededMsg = "Entitlement Exceeded. Please check YTD Entitlement.";

        /// <summary>
        /// Category codes, each value distinct from the others.
        /// </summary>
        public const string OperatorCategoryCode = "OP";

        public const string RelationCategoryCode = "RL";

        public const string ClaimCategoryCode = "MED";

        public const string BenefitSchemeCategoryCode = "BEN";

        public const string SubClaimCategoryCode = "SUB";

        public const string CountryCategoryCode = "CTY";

        public const string ClaimDateColumnName = "MEDICAL_DATE";

        /// <summary>
        /// Key name under which an error message is stored, not the message itself.
        /// </summary>
        public const string ErrorMessage = "ErrorMsg";

        //Session
        public const string IsSubmitDraftClaim = "IsSubmitDraftClaim";

        public const string IsApprovingClaim = "IsApprovingClaim";

        public const string IsReSubmitClaim = "IsReSubmitClaim";

        public const string IsSupEditEvent = "IsSupEditEvent";

        public const string IsViewStateForReSubmit = "IsViewStateForReSubmit";

        public const string IsAdminApproveClaim = "IsAdminApproveClaim";

        public const string IsTravelRequest = "IsTravelRequest";

        public const string IsTravelExpenses = "IsTravelExpenses";

        public const string IsTravelRequestDetail = "IsTravelRequestDetail";

        /// <summary>
        /// Three-letter category codes, distinct from the category codes above.
        /// </summary>
        public const string ExpCategory = "EXP";

        public const string ReqCategory = "REQ";

        public const string ColCategory = "COL";

        //ViewState

        public const string VsSubClaimTable = "VsSubClaimTable";

        public const string VsClaimSettingKeysTable = "VsClaimSettingKeysTable";

        public const string VsTemplateUniquekey = "VsTemplateUniquekey";

        public const string VsTravelExpCode = "VsTravelExpCode";

        public const string VsTravelExpTemplateFile = "VsTravelExpTemplateFile";

        public const string IsQueryTravelRequestReport = "IsQueryTravelRequestReport";

        /// <summary>
        /// The travel report name is the claim report name with a DT prefix.
        /// </summary>
        public const string ReportName = "REPORTCLAIM";

        public const string TravelReportName = "DTREPORTCLAIM";

        public const string SelfSelectApproverList = "SelfSelectApproverList";

        public const string SelfSelectStandInList = "SelfSelectStandInList";

        public const string VsPromptExceeded = "VsPromptExceeded";

        public const string VsPostTransNo = "VsPostTransNo";

        public const string VsSkipValidation = "VsSkipValidation";

        public const string VsCurrentEmpNo = "VsCurrentEmpNo";

        /// <summary>
        /// Code and display form of the travel request prefix; the code is upper case and the
        /// description mixed case.
        /// </summary>
        public const string TravelRequestPrefixCode = "TRAVEL";

        public const string TravelRequestPrefixDesc = "Travel";

        public const string TravelTypeColumnName = "TRAVEL_TYPE";

        //Cancel and Submit
        public const string CancelSubmitEventNotification = "sCancelSubmitEventNotification";

        /// <summary>
        /// A string rather than one of the integer ClaimStatus values, so it cannot be compared
        /// directly with them.
        /// </summary>
        public const string StatusEntryByAdmin = "100";

        // Same Travel Request Template
        public const string MultipleSameTravelRequestText1 =
            "Travel Expenses Claim of the same Travel Request has been submitted before.";

        /// <summary>
        /// Ends with a colon, leaving the caller to append the transaction number.
        /// </summary>
        public const string MultipleSameTravelRequestText2 = "Previous Expenses Transaction No. Submitted :";

        public const string IxdazoMultipleLocationField = "REMARK";

        /// <summary>
        /// Code and description hold the same text.
        /// </summary>
        public const string IxdazoMultipleLocationCode = "MULTIPLE";

        public const string IxdazoMultipleLocationDesc = "MULTIPLE";

        public const string IxdazoGlTemplate = "Ixdazo_GL";

        //Special Template

        public const string CyvemexTransUniqueKey = "CYVEMEX_TRANS";

        public const string CyvemexOverseasUniqueKey = "CYVEMEX_OVERSEA";

        public const string CyvemexOverseasUserControlPage = @"ucCyvemexOversea.ascx";

        public const string CyvemexOverseasUserControlId = @"ucCyvemexOversea";

        /// <summary>
        /// This key's value does not follow the constant's name, so search by the value when
        /// tracing where it is stored.
        /// </summary>
        public const string C21OverseasUniqueKey = "ALTEMEX_OVERSEAS";

        public const string C21OverseasUserControlPage = @"ucC21Overseas.ascx";

        public const string C21OverseasUserControlId = @"ucC21Overseas";

        public const string CalvovelTravelUniqueKey = "CALVOVEL_TRAVEL";

        public const string CalvovelTravelUserControlPage = @"ucCalvovelTravel.ascx";

        public const string CalvovelTravelUserControlId = @"ucCalvovelTravel";

        //Prompt Before Submit

        public const string PromptBeforeSubmit = "PromptBeforeSubmit";

        public const string PromptBeforeSubmitUrl = "PromptBeforeSubmitUrl";

        //Rgs

        public const string RgsCpstUniqueKey = "RGS_CPST";

        public const string RgsLdsUniqueKey = "RGS_LDS";

        public const string RgsCpstUserControlId = @"ucRgsCpstSummary";

        public const string RgsCpstUserControlPage = @"ucRgsCpstSummary.ascx";

        /// <summary>
        /// Key names only; the values are held elsewhere under these keys.
        /// </summary>
        public const string RgsOffsetTransNo = "RgsOffsetTransNo";

        public const string RgsOffsetDataTable = "RgsOffsetDataTable";

        /// <summary>
        /// Column names reused by GetRgsOffsetDataTable, so renaming one renames the matching
        /// column there.
        /// </summary>
        public const string RgsTableClaimCodeColumn = "MEDICAL_CODE";

        public const string RgsTableClaimCodeDescColumn = "MEDICAL_DESC";

        public const string RgsTableReceiptAmountColumn = "RECEIPT_AMOUNT";

        public const string RgsTableClaimableAmountColumn = "EMPLOYER_AMOUNT";

        public const string RgsTableTransNoColumn = "TRANS_NO";

        public const string RgsMainTransNo = "RgsMainTransNo";

        //RGS Message

        public const string InsufficientFund = "Insufficient Fund. Amount exceed {0} {1}";

        public const string PostingFail = "GL Posting Fail";

        /// <summary>
        /// Returns a new empty DataTable on each read, with columns in the order trans no., code,
        /// description, receipt amount and claimable amount. The two amount columns are typed
        /// double, so rows must supply numbers or DBNull there.
        /// </summary>
        public static DataTable GetRgsOffsetDataTable
        {
            get
            {
                DataTable dtLeaveData = new DataTable();
                DataColumn dcTransNo = new DataColumn(RgsTableTransNoColumn, typeof(string)){Caption = "Trans No."};
                DataColumn dcClaimCode = new DataColumn(RgsTableClaimCodeColumn, typeof(string)){Caption = "Claim Code"};
                DataColumn dcClaimCodeDesc = new DataColumn(RgsTableClaimCodeDescColumn, typeof(string)){Caption = "Claim Code"};
                DataColumn dcReceiptAmount = new DataColumn(RgsTableReceiptAmountColumn, typeof(double)){Caption = "Receipt Amount"};
                DataColumn dcClaimableAmount = new DataColumn(RgsTableClaimableAmountColumn, typeof(double)){Caption = "Claimable Amount"};
                dtLeaveData.Columns.Add(dcTransNo);
                dtLeaveData.Columns.Add(dcClaimCode);
                dtLeaveData.Columns.Add(dcClaimCodeDesc);
                dtLeaveData.Columns.Add(dcReceiptAmount);
                dtLeaveData.Columns.Add(dcClaimableAmount);
                return dtLeaveData;
            }
        }

        //Global
        public static Dictionary<string, string> GetGlFieldMapping
        {
            get
            {
                // Maps display labels to column names in seven Desc/Code pairs. A repeated key
                // would make the initializer throw ArgumentException on every read, not at compile
                // time.
                Dictionary<string, string> glFieldMapping = new Dictionary<string, string>
                {
                    {"Company Desc", "COMPANY_CODE_DESC"},
                    {"Company Code", "COMPANY_CODE"},
                    {"Cost Centre Desc", "COST_CENTRE_CODE_DESC"},
                    {"Cost Centre Code", "COST_CENTRE_CODE"},
                    {"Job Grade Desc", "JOB_GRADE_CODE_DESC"},
                    {"Job Grade Code", "JOB_GRADE_CODE"},
                    {"Department Desc", "DEPARTMENT_CODE_DESC"},
                    {"Department Code", "DEPARTMENT_CODE"},
                    {"Location Desc", "LOCATION_CODE_DESC"},
                    {"Location Code", "LOCATION_CODE"},
                    {"Section Desc", "SECTION_CODE_DESC"},
                    {"Section Code", "SECTION_CODE"},
                    {"Division Desc", "DIVISION_CODE_DESC"},
                    {"Division Code", "DIVISION_CODE"}
                };

                return glFieldMapping;
            }
        }

        /// <summary>
        /// Travel Request Field Name - Header type Mapping
        /// </summary>
        public static Dictionary<string, string> GetTravelRequestField
        {
            get
            {
                // Keys are column names and every value is the type name string. The travel type
                // entry takes its key from TravelTypeColumnName, so the two change together.
                Dictionary<string, string> travelRequestField = new Dictionary<string, string>
                {
                    {"START_DATE", "string"},
                    {"END_DATE", "string"},
                    {"DEPARTURE_FROM", "string"},
                    {"DESTINATION", "string"},
                    {"AIRLINE_CLASS", "string"},
                    {"PURCHASE_INSURANCE", "string"},
                    {"NO_OF_NIGHT_STAY", "string"},
                    {"SEAT_LOCATION", "string"},
                    {"PREFERRED_HOTEL", "string"},
                    {"PREFERRED_AIRLINE", "string"},
                    {"CASH_ADVANCE", "string"},
                    {TravelTypeColumnName, "string"},
                    {"PURPOSE", "string"},
                    {"REMARKS", "string"},
                };

                return travelRequestField;
            }
        }

        public static Dictionary<string, string> GetGLOtherField
        {
            get
            {
                // Ten more label-to-column pairs, covering account fields, credit and debit, the
                // current date, vendor and two approval levels.
                Dictionary<string, string> glOtherField = new Dictionary<string, string>
                {
                    {"Account Desc", "ACCOUNT_CODE_DESC"},
                    {"Account Code", "ACCOUNT_CODE"},
                    {"Credit", "CREDIT"},
                    {"Debit", "DEBIT"},
                    {"Current Date", "CURRENT_DATE"},
                    {"Vendor Code", "VENDOR_CODE"},
                    {"Lv1 Approver Date", "SUP_1_DATE"},
                    {"Lv1 Approver Name", "SUP_1_NAME"},
                    {"Lv2 Approver Date", "SUP_2_DATE"},
                    {"Lv2 Approver Name", "SUP_2_NAME"},
                };

                return glOtherField;
            }
        }

        public static Dictionary<string, string> GetRennefenMapCode
        {
            get
            {
                // Maps labels to two-letter codes. Lookups are case-sensitive, so "hotel" finds
                // nothing.
                Dictionary<string, string> rennefenMapCode = new Dictionary<string, string>
                {
                    {"Hotel", "HL"},
                    {"Service Suite", "SS"},
                    {"Corp Office", "CO"},
                };
                return rennefenMapCode;
            }
        }

        public static Dictionary<string, string> GetRennefenField
        {
            get
            {
                // Maps labels to two-letter codes for the two centre kinds.
                Dictionary<string, string> rennefenField = new Dictionary<string, string>
                {
                    {"Cost Center", "CC"},
                    {"Profit Center", "PC"},
                };

                return rennefenField;
            }
        }

        public static Dictionary<string, string> GetRangeEntType
        {
            get
            {
                // Maps labels to upper-case codes; for example, Service Year maps to SERVICE_YEAR.
                Dictionary<string, string> rangeEntType = new Dictionary<string, string>
                {
                    {"Age", "AGE"},
                    {"Anniversary", "ANNIVERSARY"},
                    {"Service Year", "SERVICE_YEAR"},
                    {"Contract", "CONTRACT"}

                };

                return rangeEntType;
            }
        }

        public static Dictionary<string, string> GetDependency
        {
            get
            {
                // Runs the other way from its neighbours: the key is the short code and the value
                // is the label, so GetDependency["SD"] gives Self and Dependant.
                Dictionary<string, string> dependency = new Dictionary<string, string>
                {
                    {"S", "Self"},
                    {"D", "Dependant"},
                    {"SD", "Self and Dependant"}
                };

                return dependency;
            }
        }

        public static Dictionary<string, string> GetDayType
        {
            get
            {
                // Maps labels to codes; the Public Holiday code drops the space, giving
                // PUBLICHOLIDAY.
                Dictionary<string, string> daytype = new Dictionary<string, string>
                {
                    {"Weekday", "WEEKDAY"},
                    {"Weekend", "WEEKEND"},
                    {"Public Holiday", "PUBLICHOLIDAY"},
                };

                return daytype;
            }
        }

        public static Dictionary<string, string> GetOperator
        {
            get
            {
                // Key and value are the same symbol, so a list bound to it shows and submits the
                // same text. <> is the not-equal form, and there are no <= or >= entries.
                Dictionary<string, string> oper = new Dictionary<string, string>
                {
                    {"=", "="},
                    {"<>", "<>"},
                    {"<", "<"},
                    {">", ">"},
                };

                return oper;
            }
        }

        public static Dictionary<string, string> GetRelation
        {
            get
            {
                // Identity map of the two logical joiners, AND and OR.
                Dictionary<string, string> relation = new Dictionary<string, string>
                {
                    {"AND", "AND"},
                    {"OR", "OR"},
                };

                return relation;
            }
        }

        /// <summary>
        /// Plain data holder of five string properties with no logic; every property starts as
        /// null.
        /// </summary>
        public class GLProperties
        {
            public string ClaimType { get; set; }

            public string FieldName { get; set; }

            public string HeaderText { get; set; }

            public string TableName { get; set; }

            public string Format { get; set; }
        }

        /// <summary>
        /// Consecutive integers from 2 to 15, each distinct; none is 0 or 1.
        /// </summary>
        public const int IndexClaimType = 2;

        public const int IndexSubClaim = 3;

        public const int IndexTaxable = 4;

        public const int IndexCode = 5;

        public const int IndexMapCode = 6;

        public const int IndexField = 7;

        public const int IndexAccountCode = 8;

        public const int IndexCstCode = 9;

        public const int IndexProductCode = 10;

        public const int IndexAccountDesc = 11;

        public const int IndexDrCr = 12;

        public const int IndexGroup = 13;

        public const int IndexOrderNumber = 14;

        public const int IndexAdditionalAcctCode = 15;

        public const string GlAccount = "GLACC";

        public const string GlCstCtr = "GLCSTCTR";

        public const string OH = "OH";

        /// <summary>
        /// One-letter result codes E, X and S; because each is distinct, a single character tells
        /// the outcome apart.
        /// </summary>
        public const string ErrorCode = "E";

        public const string ExceedCode = "X";

        public const string SuccessCode = "S";

        /// <summary>
        /// Upper-case names grouped as ID/NAME and KEY/VALUE pairs.
        /// </summary>
        public const string DdlId = "ID";

        public const string DdlName = "NAME";

        public const string DdlKey = "KEY";

        public const string DdlValue = "VALUE";

        public const string Category = "eClaim";

        public const string DoType = "I2";

        public const string BusAct = "RFBU";

        /// <summary>
        /// Kept as a two-character string so the leading zero survives; as an int it would become
        /// 0.
        /// </summary>
        public const string CurrType = "00";

        /// <summary>
        /// Ends with space, dash, space so it can prefix text: EClaim + "Travel" gives E-Claim -
        /// Travel.
        /// </summary>
        public const string EClaim = "E-Claim - ";
    }
}
