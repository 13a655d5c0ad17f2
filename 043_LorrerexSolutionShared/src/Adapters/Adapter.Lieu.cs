/*
 * Builds the SQL pieces that the BaseAdapter-derived lieu adapter uses to read and delete rows of
 * EMPLIEU. GetQuery turns each set filter of a LieuParam into a WHERE fragment in queries and adds
 * the matching named values to conditions. GetField and GetOrderBy pick the select list and the
 * sort order. The join methods extend the select list, the filters and TableName so that rows can
 * carry employee and approval-route columns. TableName is mutable state: the join-table methods
 * append to it, so it stays changed for later queries on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Interfaces;
namespace Lorrerex.Solution.Shared.Adapters
{
    public class LieuAdapter : BaseAdapter
    {
        public LieuAdapter(Lorrerex.Shared.Items.DbPointer dbPointer)
            : base(dbPointer)
        {

        }
        /// <summary>
        /// Starts as the bare table name. JoinTableWithEmp and JoinTableWithRoute append join
        /// clauses to it, and nothing here resets it.
        /// </summary>
        private string _tableName = "EMPLIEU";

        public override string TableName
        {
            get
            {
                return _tableName;
            }
            set
            {
                _tableName = value;
            }
        }


        /// <summary>
        /// Each set filter adds one text fragment to queries. Where a filter takes a value, the
        /// fragment's {0}NAME placeholder pairs with the NAME key added to conditions. Filters that
        /// are not set (null, empty string or empty list) add nothing. Keys are added with
        /// Dictionary.Add, so a key already present in conditions throws ArgumentException.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (Params.LieuParam)iparam;


            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID = {0}ID \n");


            }

            // List filters give each item its own numbered key. Example: InId of [5, 7, 9] adds
            // InId_0, InId_1 and InId_2, and the fragment ID in ({0}InId_0, {0}InId_1, {0}InId_2).
            if (param.Query.InId != null && param.Query.InId.Any())
            {
                string inId = "";
                for (int i = 0; i < param.Query.InId.Count; i++)
                {
                    if (inId == "")
                        inId = "{0}InId_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        inId = inId + ", {0}InId_" + i.ToString(CultureInfo.InvariantCulture);

                    conditions.Add("InId_" + i.ToString(CultureInfo.InvariantCulture), param.Query.InId[i]);
                }
                queries.Add("ID  in (" + inId + ") \n");
            }

            if (param.Query.LinkId.HasValue)
            {
                conditions.Add("LINK_ID", param.Query.LinkId);
                queries.Add("LINK_ID = {0}LINK_ID \n");


            }

            // Uses the same numbered-key scheme as InId but excludes the listed LINK_ID values,
            // and items are passed as given.
            if (param.Query.NotInLinkId != null && param.Query.NotInLinkId.Any())
            {
                string inlinkid = "";
                for (int i = 0; i < param.Query.NotInLinkId.Count; i++)
                {
                    if (inlinkid == "")
                        inlinkid = "{0}NotInLinkId_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        inlinkid = inlinkid + ", {0}NotInLinkId_" + i.ToString(CultureInfo.InvariantCulture);

                    conditions.Add("NotInLinkId_" + i.ToString(CultureInfo.InvariantCulture), param.Query.NotInLinkId[i]);
                }
                queries.Add("LINK_ID  not in (" + inlinkid + ") \n");
            }

            if (!string.IsNullOrEmpty(param.Query.EmpNo))
            {
                conditions.Add("EMP_NO", param.Query.EmpNo);
                queries.Add("EMP_NO = {0}EMP_NO \n");


            }

            // The From and To bounds are independent. Setting both gives an inclusive range on
            // EMP_NO, and setting either one alone gives an open-ended range.
            if (!string.IsNullOrEmpty(param.Query.FromEmpNo))
            {
                conditions.Add("FROM_EMP_NO", param.Query.FromEmpNo);
                queries.Add("EMP_NO>={0}FROM_EMP_NO \n");


            }

            if (!string.IsNullOrEmpty(param.Query.ToEmpNo))
            {
                conditions.Add("TO_EMP_NO", param.Query.ToEmpNo);
                queries.Add("EMP_NO<={0}TO_EMP_NO \n");


            }
            // Null items are sent as empty strings rather than skipped, so they still take a
            // numbered key.
            if (param.Query.InEmpNo != null && param.Query.InEmpNo.Count > 0)
            {
                string inempno = "";
                for (int i = 0; i < param.Query.InEmpNo.Count; i++)
                {
                    if (inempno == "")
                        inempno = "{0}InEmpNo_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        inempno = inempno + ", {0}InEmpNo_" + i.ToString(CultureInfo.InvariantCulture);

                    conditions.Add("InEmpNo_" + i.ToString(CultureInfo.InvariantCulture), param.Query.InEmpNo[i] ?? "");
                }
                queries.Add("EMP_NO  in (" + inempno + ") \n");
            }

            if (param.Query.Date.HasValue)
            {
                conditions.Add("LEAVE_DATE", param.Query.Date);
                queries.Add("LEAVE_DATE = {0}LEAVE_DATE \n");


            }



            // START_DATE and END_DATE are only key names. Both bound the LEAVE_DATE column, and
            // both bounds are inclusive.
            if (param.Query.GreaterEqualDate.HasValue)
            {
                conditions.Add("START_DATE", param.Query.GreaterEqualDate);
                queries.Add("LEAVE_DATE >= {0}START_DATE \n");
            }

            if (param.Query.LesserEqualDate.HasValue)
            {
                conditions.Add("END_DATE", param.Query.LesserEqualDate);
                queries.Add("LEAVE_DATE <= {0}END_DATE \n");
            }

            // Rows with no EXPIRED_DATE pass this test, while the LesserEqualExpired test below
            // excludes them.
            if (param.Query.GreaterEqualExpiredNull.HasValue)
            {
                conditions.Add("EXPIREDNULL_DATE", param.Query.GreaterEqualExpiredNull);
                queries.Add("( EXPIRED_DATE is null or EXPIRED_DATE >= {0}EXPIREDNULL_DATE ) \n");
            }

            if (param.Query.LesserEqualExpired.HasValue)
            {
                conditions.Add("EXPIRED_LESSERDATE", param.Query.LesserEqualExpired);
                queries.Add("( EXPIRED_DATE is NOT null AND EXPIRED_DATE <= {0}EXPIRED_LESSERDATE ) \n");
            }


            // A year of zero or less is treated as not set.
            if (param.Query.YearDate.HasValue && param.Query.YearDate > 0)
            {
                conditions.Add("YEAR_DATE", param.Query.YearDate);
                queries.Add("YEAR(LEAVE_DATE) = {0}YEAR_DATE  \n");
            }

            if (param.Query.GeYearDate.HasValue && param.Query.GeYearDate > 0)
            {
                conditions.Add("GEYEAR_DATE", param.Query.GeYearDate);
                queries.Add("YEAR(LEAVE_DATE) >= {0}GEYEAR_DATE  \n");
            }


            if (!string.IsNullOrEmpty(param.Query.LeaveCode))
            {
                conditions.Add("LEAVE_CODE", param.Query.LeaveCode);
                queries.Add("LEAVE_CODE = {0}LEAVE_CODE \n");


            }

            if (param.Query.InLeaveCode != null && param.Query.InLeaveCode.Count > 0)
            {
                string inleavecode = "";
                for (int i = 0; i < param.Query.InLeaveCode.Count; i++)
                {
                    if (inleavecode == "")
                        inleavecode = "{0}InLeaveCode_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        inleavecode = inleavecode + ", {0}InLeaveCode_" + i.ToString(CultureInfo.InvariantCulture);

                    conditions.Add("InLeaveCode_" + i.ToString(CultureInfo.InvariantCulture), param.Query.InLeaveCode[i] ?? "");
                }
                queries.Add("LEAVE_CODE  in (" + inleavecode + ") \n");
            }

            if (!string.IsNullOrEmpty(param.Query.AdjuType))
            {

                // Blank1Null is a sentinel. Instead of matching that text, it adds a literal
                // fragment with no condition value that accepts ADJU_TYPE '1', empty or NULL.
                if (param.Query.AdjuType == "Blank1Null")
                    queries.Add("(ADJU_TYPE='1' or ADJU_TYPE='' OR ADJU_TYPE IS NULL) \n");
                else
                {
                    conditions.Add("ADJU_TYPE_", param.Query.AdjuType);
                    queries.Add("ADJU_TYPE = {0}ADJU_TYPE_ \n");
                }

            }

            // Items are trimmed, so a null item throws. The keys here are ADJU_TYPE_0, ADJU_TYPE_1
            // and so on, which differ from the ADJU_TYPE_ key used above, so both filters can be
            // set together.
            if (param.Query.NotInType != null && param.Query.NotInType.Count > 0)
            {
                string inType = "";
                for (int i = 0; i < param.Query.NotInType.Count; i++)
                {
                    if (inType == "")
                        inType = "{0}ADJU_TYPE_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        inType = inType + ", {0}ADJU_TYPE_" + i.ToString(CultureInfo.InvariantCulture);

                    conditions.Add("ADJU_TYPE_" + i.ToString(CultureInfo.InvariantCulture), param.Query.NotInType[i].Trim());
                }
                queries.Add("ADJU_TYPE  not in (" + inType + ") \n");
            }

            // Also trims each item, and uses InType_ keys so it can be combined with NotInType.
            if (param.Query.InType != null && param.Query.InType.Count > 0)
            {
                string inType = "";
                for (int i = 0; i < param.Query.InType.Count; i++)
                {
                    if (inType == "")
                        inType = "{0}InType_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        inType = inType + ", {0}InType_" + i.ToString(CultureInfo.InvariantCulture);

                    conditions.Add("InType_" + i.ToString(CultureInfo.InvariantCulture), param.Query.InType[i].Trim());
                }
                queries.Add("ADJU_TYPE  in (" + inType + ") \n");
            }

            if (!string.IsNullOrEmpty(param.Query.EtcLink))
            {
                conditions.Add("ETC_LINK", param.Query.EtcLink);
                queries.Add("ETC_LINK = {0}ETC_LINK \n");
            }


            // Extended and NotExtendedNull are sentinels that compare against the literal
            // '@Extended' without a condition value, and the second one also keeps rows whose
            // REMARKS is NULL. Any other text is matched exactly.
            if (!string.IsNullOrEmpty(param.Query.Remarks))
            {
                if (param.Query.Remarks == "Extended")
                    queries.Add("REMARKS = '@Extended' \n");
                else if (param.Query.Remarks == "NotExtendedNull")
                    queries.Add("(REMARKS is null or REMARKS <> '@Extended') \n");
                else
                {
                    conditions.Add("REMARKS_", param.Query.Remarks);
                    queries.Add("REMARKS = {0}REMARKS_ \n");
                }

            }


            // Handles the same sentinels as Remarks, applied to REMARKS2.
            if (!string.IsNullOrEmpty(param.Query.Remarks2))
            {
                if (param.Query.Remarks2 == "Extended")
                    queries.Add("REMARKS2 = '@Extended' \n");
                else if (param.Query.Remarks2 == "NotExtendedNull")
                    queries.Add("(REMARKS2 is null or REMARKS2 <> '@Extended') \n");
                else
                {
                    conditions.Add("REMARKS2_", param.Query.Remarks2);
                    queries.Add("REMARKS2 = {0}REMARKS2_ \n");
                }
            }


            if (!string.IsNullOrEmpty(param.Query.Reference))
            {
                conditions.Add("REFERENCE_", param.Query.Reference);
                queries.Add("REFERENCE = {0}REFERENCE_ \n");


            }

            // One value is bound once and tested against both APPROVAL and STATUS, so a row
            // matches when either column equals it.
            if (!string.IsNullOrEmpty(param.Query.Status))
            {
                conditions.Add("APPROVAL_", param.Query.Status);
                queries.Add("([APPROVAL] = {0}APPROVAL_ or [STATUS] = {0}APPROVAL_ ) \n");


            }


            if (param.Query.Stage.HasValue)
            {
                conditions.Add("STAGE_", param.Query.Stage);
                queries.Add("[STAGE] = {0}STAGE_  \n");


            }


            if (!string.IsNullOrEmpty(param.Query.Type))
            {
                conditions.Add("TYPE_", param.Query.Type);
                queries.Add("[TYPE] = {0}TYPE_  \n");


            }

            // Empty or null items are not bound; they turn on a blank/NULL test instead. Bound
            // keys take their item's position as the index, so gaps can occur. Example: ["", "A"]
            // binds only INAPRROVAL_1 and gives (APPROVAL = '' or APPROVAL is null or APPROVAL in
            // ({0}INAPRROVAL_1)).
            if (param.Query.InStatus != null && param.Query.InStatus.Count > 0)
            {


                string instatus = "";
                var existBlank = false;
                for (int i = 0; i < param.Query.InStatus.Count; i++)
                {

                    if (string.IsNullOrEmpty(param.Query.InStatus[i]))
                    {
                        existBlank = true;
                        continue;
                    }


                    if (instatus == "")
                        instatus = "{0}INAPRROVAL_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        instatus = instatus + ", {0}INAPRROVAL_" + i.ToString(CultureInfo.InvariantCulture);

                    conditions.Add("INAPRROVAL_" + i.ToString(CultureInfo.InvariantCulture), param.Query.InStatus[i]);
                }

                // If every item is blank, instatus stays empty and only the blank/NULL test is
                // added.
                if (existBlank && instatus == "")
                    queries.Add("(APPROVAL = '' or APPROVAL is null) \n");
                else if (existBlank)
                    queries.Add("(APPROVAL = '' or APPROVAL is null or APPROVAL  in (" + instatus + ")) \n");
                else
                    queries.Add("APPROVAL  in (" + instatus + ") \n");

            }


            // _Blank is a sentinel that matches an empty or NULL AMPM with no condition value.
            if (!string.IsNullOrEmpty(param.Query.AmPm))
            {
                if (param.Query.AmPm == "_Blank")
                    queries.Add("(AMPM = '' or AMPM is null) \n");
                else
                {
                    conditions.Add("AMPM_", param.Query.AmPm);
                    queries.Add("AMPM = {0}AMPM_ \n");
                }

            }





            // The test is strictly greater, so a BALANCE equal to the given value is excluded.
            if (param.Query.GreaterBalance.HasValue)
            {
                conditions.Add("BALANCE_", param.Query.GreaterBalance);
                queries.Add("BALANCE > {0}BALANCE_ \n");
            }


        }



        /// <summary>
        /// Returns the select list. Each sum choice returns one aggregated column. SumDayHour
        /// treats NULL as 0 before summing both columns, so LVDAY 1 and NULL with LVHOUR 2 and 3
        /// give 1 + 5 = 6 as BALANCE. Custom returns the caller's text unchanged, and any other
        /// value selects every column.
        /// </summary>
        public override string GetField(IParam iparam)
        {
            var param = (Params.LieuParam)iparam;



            switch (param.Field)
            {

                case Params.LieuParam.Fields.SumTaken:
                    return "SUM([TAKEN]) as [TAKEN]";

                case Params.LieuParam.Fields.SumBalance:
                    return "SUM([BALANCE]) as [BALANCE]";

                case Params.LieuParam.Fields.SumDayHour:
                    return "(sum(COALESCE(LVDAY,0)) +  SUM(COALESCE(LVHOUR,0))) AS [BALANCE]";



                case Params.LieuParam.Fields.Custom:
                    return param.Column.CustomField;

                default:
                    return "*";
            }

        }

        /// <summary>
        /// Returns the ORDER BY text, or an empty string when no ordering is chosen. Custom passes
        /// the caller's text through unchanged.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            var param = (Params.LieuParam)iparam;


            switch (param.OrderBy)
            {
                case Params.LieuParam.OrderBys.LeaveDate:
                    return "LEAVE_DATE ";

                case Params.LieuParam.OrderBys.Custom:
                    return param.Column.CustomOrderBy;

            }

            return "";
        }

        /// <summary>
        /// These extra select columns are read through alias E, which JoinTableWithEmp introduces.
        /// The leading comma lets them follow the main field list.
        /// </summary>
        public override string JoinFieldWithEmp(IParam iparam)
        {
            return ", E.EMP_NAME, E.EMP_ALIAS, E.DEPARTMENT_CODE, E.SECTION_CODE, E.CATEGORY_CODE";
        }

        /// <summary>
        /// Appends the join to TableName on every call, so calling it twice on the same instance
        /// leaves two joins.
        /// </summary>
        public override void JoinTableWithEmp(IParam iparam)
        {
            this.TableName = this.TableName + string.Format("left join EMPLOYEE E ON T.EMP_NO = E.EMP_NO");
        }


        /// <summary>
        /// Route columns are read through alias A, which JoinTableWithRoute introduces.
        /// </summary>
        public override string JoinFieldWithRoute(IParam iparam)
        {
            return ", A.EMP_NO, A.LEVEL, A.STANDIN_LEVEL ";
        }

        /// <summary>
        /// Base filters are added first, then the inbox filters. Both inbox filters require the
        /// approval row's LEVEL to be one above the record's STAGE and A.STATUS to be 'P'. Each one
        /// ORs a case where T.STATUS is 'P' with a case where A.[TYPE] is 'C' and T.STATUS is 'A'
        /// or 'P'.
        /// </summary>
        public override void JoinQueryWithRoute(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (Params.LieuParam)iparam;

            base.JoinQueryWithRoute(iparam, ref queries, ref conditions);


            if (param.Query.IsSupInbox)
            {
                var queryInbox = "(A.LEVEL=T.STAGE+1 and A.STANDIN_LEVEL is null and A.STATUS='P' and T.STATUS='P')";

                var queryShare = "(A.LEVEL=T.STAGE+1 and A.STANDIN_LEVEL is null and A.STATUS='P' and (T.STATUS='A' or T.STATUS='P') and A.[TYPE]='C')";
                queries.Add(string.Format("({0} or {1}) \n", queryInbox, queryShare));
            }

            // Has the same shape as the supervisor inbox, except the approval row must carry a
            // STANDIN_LEVEL of at least 1 instead of none.
            if (param.Query.IsStandInSupInbox)
            {
                var queryInbox = "(A.LEVEL=T.STAGE+1 and A.STANDIN_LEVEL>=1 and A.STANDIN_LEVEL is not null and A.STATUS='P' and T.STATUS='P')";
                var queryShare = "(A.LEVEL=T.STAGE+1 and A.STANDIN_LEVEL>=1 and A.STANDIN_LEVEL is not null and A.STATUS='P' and (T.STATUS='A' or T.STATUS='P') and A.[TYPE]='C')";
                queries.Add(string.Format("({0} or {1}) \n", queryInbox, queryShare));
            }



        }

        /// <summary>
        /// Joins the approval rows whose LINK_ID is the record ID. With IsApplyLieu, the FLOW test
        /// is appended to the same ON clause, so approval rows that don't match drop out of the
        /// join rather than removing result rows.
        /// </summary>
        public override void JoinTableWithRoute(IParam iparam)
        {
            this.TableName = this.TableName + "left join LV_APPROVAL A ON T.ID = A.LINK_ID";

            var param = (Params.LieuParam)iparam;
            if (param.Query.IsApplyLieu)
            {

                this.TableName = this.TableName + " AND A.FLOW='lieu' ";



            }


        }


        /// <summary>
        /// Deletes by LINK_ID, not ID, so every row linked to the given id is removed. The base
        /// Delete result is returned as it is.
        /// </summary>
        public int Delete(int id)
        {
            var conditions = new Dictionary<string, object>
                {
                { "LINK_ID", id }
                };

            var result = base.Delete(conditions, null);
            return result;

        }



    }
}
