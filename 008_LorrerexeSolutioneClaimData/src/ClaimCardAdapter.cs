#region Information
//=====================================================
//  GetClaimCard           : Get Claim Card
//  GetClaimRecId          : Get Claim Record Id
//  GetDraftClaimRecId     : Get Draft Claim Rec Id
//  GetResubmitClaimRecId  : Get Resubmit Claim Rec Id
//  RenameClaimTransNo     : Rename Claim TransNo by RecId
//  GetClaimTemplate       : Get Claim Template
//  IsFinalApprover        : Is Final Approver
//  UpdateResubmitRecord   : Update Resubmit Record
//  GetAuditrial           : Get Claim Audit Trial
//=====================================================
#endregion
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    /// <summary>
    /// ClaimCardAdapter Data class.
    /// </summary>
	public class ClaimCardAdapter : BaseAdapter
	{
		#region OrderBy enumeration

		/// <summary>
		/// OrderBy a column of a table.
		/// </summary>		
		public enum OrderBy
		{
			CategoryCode
		};

		#endregion

		#region Query class
		/// <summary>
		/// Query Parameter for calling object.
		/// </summary>
		public class Query
		{
            /// <summary>
            /// Query carries every flag and filter that the query builders below read. Each method
            /// reads only some of the fields. GetClaimCardToApprove uses SupervisorCode, Role,
            /// YearFilter and ClaimType. GetClaimCard uses RecId, Status, ClaimApproved and
            /// ColumnName.
            /// </summary>
            public bool EnabledTravelReqClaim;
			public bool IsEnableStandIn;
			public bool IsAdminApprove;
			public bool IsAdmin;
            public bool IsTravelExpenses;
            public bool IsTravelRequest;
			public bool IsTravelRequestDetail;
			public bool IsEntryOfficer;
			public string SupervisorCode;
			public DateTime LoginDate;
			public string Status;
			public string EmpNo;
			public string TransNo;
			/// <summary>
			/// GetClaimCard splits RecId on '@' and UpdateResubmitRecordByRecId splits it on ','.
			/// The same field therefore takes two list formats, depending on the method it is
			/// passed to.
			/// </summary>
			public string RecId;
			public string LoginUser;
			public string ClaimApproved;
			/// <summary>
			/// GetClaimRecId compares Level against the STATUS column. GetCurrentApproverLevel
			/// overwrites Level while it probes approval levels, so the caller's value may change
			/// after that call.
			/// </summary>
			public string Level;
			public string Role;
			/// <summary>
			/// ObjParam's contents are never read. GetCurrentApproverLevel only checks whether it
			/// is null or empty, to choose between its two filtering strategies.
			/// </summary>
			public object[] ObjParam;
		    /// <summary>
		    /// ColumnName is joined with commas into the SELECT list of GetClaimCard and
		    /// GetApprovedClaimCard, so it must hold at least one valid column name there.
		    /// </summary>
		    public string[] ColumnName;
			public bool ExcludeSubMedicalTransNo = false;
			/// <summary>
			/// YearFilter changes the approval query only when it equals "Previous1". Any other
			/// value adds no condition.
			/// </summary>
			public string YearFilter;
			/// <summary>
			/// An empty ClaimType or the value "All" leaves the claim code unfiltered. Any other
			/// value is bound as the MEDICAL_CODE to match.
			/// </summary>
			public string ClaimType;
			public Query() { }
		}
		#endregion

		#region Parameter class

		/// <summary>
		/// Parameter for calling Adapter object.
		/// </summary>
		public class Parameter
		{
			public Field Field;

			public GroupBy GroupBy;

			public OrderBy OrderBy;

            /// <summary>
            /// Query is created up front, so callers can set its fields on a new Parameter without
            /// building one themselves.
            /// </summary>
            public Query Query = new Query();
		}
		#endregion

        /// <summary>
        /// Get Claim To Approve
        /// </summary>
        /// <param name="dbConn">DbConnect class</param>
        /// <param name="prmClaimCard">Parameter class</param>
        /// <returns>DataTable</returns>
        public DataTable GetClaimCardToApprove(ref DbConnect dbConn, Parameter prmClaimCard)
        {
            // Bind values are collected here as each SQL fragment that needs one is appended.
            // Every key must be added at most once, because Dictionary.Add throws on a duplicate
            // key.
            var dicParam = new Dictionary<string, object>();


            // The {0}, {1} and {2} placeholders are filled by string.Format at the end of the
            // method, so any literal brace added to this text would have to be doubled.
            // CREATE_DATE is rebuilt from the first six characters of TRANS_NO: a TRANS_NO
            // beginning "240315" yields "15/03/24". The inner query sums rounded amounts per
            // transaction, for unapproved rows (CLAIM_APPROVED IS NULL) of MED category codes
            // only.
            string sSql = @"SELECT SUBSTRING(TRANS_NO,5,2) +  '/' + SUBSTRING(TRANS_NO,3,2) + '/' +  LEFT(TRANS_NO,2) AS CREATE_DATE, 
                            EMPCODE AS EMP_NO,EMP_NAME,TRANS_NO,TOTAL,ER_AMOUNT,CLAIM_APPROVED,CLAIM_CODE,CLAIM_TYPE{0} 
                            FROM 

                            (SELECT EMPCODE,TRANS_NO,SUM(ROUND(CLAIM_AMOUNT,2)) AS TOTAL,SUM(ROUND(EMPLOYER_AMOUNT,2)) AS ER_AMOUNT, 
                            CLAIM_APPROVED,MEDICAL.MEDICAL_CODE AS CLAIM_CODE,CODE.[DESC] AS CLAIM_TYPE {1}
                            FROM MEDICAL INNER JOIN CODE ON (MEDICAL.MEDICAL_CODE = CODE.CODE) 
                            WHERE CLAIM_APPROVED IS NULL AND CODE.CATEGORY = 'MED' ";


		    // With travel request claims enabled, the expense-form code is either the only code
		    // kept or the one code excluded. The scalar subquery behind "=" and "<>" must return
		    // at most one code.
		    if (prmClaimCard.Query.EnabledTravelReqClaim)
		    {
		        if (prmClaimCard.Query.IsTravelExpenses)
		            sSql += " AND MEDICAL.MEDICAL_CODE = (SELECT CODE FROM CODE WHERE CATEGORY ='MED' AND IS_REQUEST_EXP_FORM = 1) ";
		        else
		            sSql += " AND MEDICAL.MEDICAL_CODE <> (SELECT CODE FROM CODE WHERE CATEGORY ='MED' AND IS_REQUEST_EXP_FORM = 1) ";
		    }

				// This drops every transaction that has any row in SUBMEDICAL.
				if(prmClaimCard.Query.ExcludeSubMedicalTransNo)
				{
					sSql += @" AND MEDICAL.TRANS_NO NOT IN(SELECT TRANS_NO FROM MEDICAL WHERE EXISTS (SELECT * FROM SUBMEDICAL SUB WHERE SUB.TRANS_NO= MEDICAL.TRANS_NO)) ";
				}

            // Non-admin callers see only claims where they are the current approver. The admin
            // branch instead requires a positive numeric STATUS, and later appends the condition
            // built by Helper.GetAdminQuery.
            if (!prmClaimCard.Query.IsAdminApprove)
            {
                if (prmClaimCard.Query.IsEnableStandIn)
                {
                    switch (prmClaimCard.Query.Role)
                    {
                        case "sup":
                            dicParam.Add("CURR_SUPERVISOR_CODE", prmClaimCard.Query.SupervisorCode);
                            sSql += "AND CURR_SUPERVISOR_CODE = " + dbConn.ParamSyntax + "CURR_SUPERVISOR_CODE ";
                            break;
                        case "stin":
                            dicParam.Add("CURR_STANDIN", prmClaimCard.Query.SupervisorCode);
                            sSql += "AND CURR_STANDIN = " + dbConn.ParamSyntax + "CURR_STANDIN ";
                            break;
                        default:
                            dicParam.Add("CURR_SUPERVISOR_CODE", prmClaimCard.Query.SupervisorCode);
                            dicParam.Add("CURR_STANDIN", prmClaimCard.Query.SupervisorCode);
                            sSql += @"AND (CURR_SUPERVISOR_CODE = " + dbConn.ParamSyntax + @"CURR_SUPERVISOR_CODE 
                             OR CURR_STANDIN = " + dbConn.ParamSyntax + @"CURR_STANDIN) ";
                            break;
                    }
                }
                else
                {
                    dicParam.Add("CURR_SUPERVISOR_CODE", prmClaimCard.Query.SupervisorCode);
                    sSql += "AND CURR_SUPERVISOR_CODE = " + dbConn.ParamSyntax + "CURR_SUPERVISOR_CODE ";
                }
            }
            else
            {
				// STATUS is cast to an integer type chosen by Helper.SqlCast for the connection's
				// DbSource. A null STATUS counts as 0, so rows with no numeric status above zero
				// are excluded.
				sSql += " AND (COALESCE(CAST(MEDICAL.STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + ") , 0 ) > 0) ";
            }

            // "Previous1" keeps only transactions whose TRANS_NO starts with the last two digits
            // of the current year, taken from the server clock at call time.
            if (!string.IsNullOrEmpty(prmClaimCard.Query.YearFilter))
            {
                if (prmClaimCard.Query.YearFilter == "Previous1")
                    sSql += " AND LEFT(MEDICAL.TRANS_NO,2) = '" + System.DateTime.Now.ToString("yy") + "' ";
            }

            if (!string.IsNullOrEmpty(prmClaimCard.Query.ClaimType))
            {
                if (prmClaimCard.Query.ClaimType != "All")
                {
                    dicParam.Add("MEDICAL_CODE", prmClaimCard.Query.ClaimType);
                    sSql += " AND MEDICAL.MEDICAL_CODE = " + dbConn.ParamSyntax + "MEDICAL_CODE ";
                }
            }
            
            // This closes the inner query (alias T) and joins EMPLOYEE E on the employee code. {2}
            // later appends extra grouping columns, so every column added to the inner select must
            // also appear here.
            sSql += "GROUP BY EMPCODE,MEDICAL_CODE,TRANS_NO,CLAIM_APPROVED,MEDICAL_CODE,CODE.[DESC]{2}) T,EMPLOYEE E ";

            sSql += "WHERE T.EMPCODE = E.EMP_NO ";

            // The termination filter compares against today's date as a yyyy-MM-dd literal.
            // Employees with no termination date are always kept.
            if (!EClaimSession.ShowTerminatedEmp)
                sSql += "AND (E.TERMINATION_DATE >= '" + DateTime.Today.ToString("yyyy-MM-dd") + "' OR E.TERMINATION_DATE IS NULL) ";


            // This filter needs the issup and cnt columns, which exist only because {1} and {2}
            // are filled with them in the IsValrobex branch below. The filter and that branch must
            // therefore stay paired.
            if (EClaimSession.IsValrobex)
                sSql += " and (issup = true or (issup = false and cnt > 0)) ";

            // Helper.GetAdminQuery receives dicParam by reference and may add its own bind values.
            // A non-empty result is wrapped in AND ( … ); an empty result appends nothing.
            if (prmClaimCard.Query.IsAdminApprove)
            {
                var adminsql = Helper.GetAdminQuery(ref dbConn, ref dicParam, prmClaimCard.Query.SupervisorCode);
                sSql += !string.IsNullOrEmpty(adminsql) ? " AND (" + adminsql + ")" : adminsql;
            }

            sSql += "ORDER BY TRANS_NO DESC";

            // The travel request transaction number column is carried only when travel request
            // claims are enabled. Otherwise all placeholders receive an empty string.
            var sRptText = prmClaimCard.Query.EnabledTravelReqClaim ? " ,TRAVEL_REQ_TRANS_NO " : "";

            // For IsValrobex, {1} adds two inner columns. issup compares CURR_SUPERVISOR_CODE with
            // the caller's code. cnt counts that supervisor's approved leave rows dated today. {2}
            // groups by both columns so the outer filter can read them.
            if (EClaimSession.IsValrobex)
            {
                // CURR_SUPERVISOR_CODE may already have been added by the role branches above. The
                // check avoids a duplicate-key exception while making sure issup always has a
                // bound value.
                if (!dicParam.ContainsKey("CURR_SUPERVISOR_CODE"))
                    dicParam.Add("CURR_SUPERVISOR_CODE", prmClaimCard.Query.SupervisorCode);
                var strCurrSup = ",CURR_SUPERVISOR_CODE = " + dbConn.ParamSyntax + "CURR_SUPERVISOR_CODE " +
                                 " as issup, (select count(*) from leav_trx where leav_trx.empcode = medical.CURR_SUPERVISOR_CODE AND approved = 'Y' AND [DATE] =CURDATE( )) cnt";
                sSql = string.Format(sSql, sRptText, strCurrSup, ",cnt,issup");
            }
            else
                sSql = string.Format(sSql, sRptText, sRptText, sRptText);

            // On failure, the connection's error text is copied to ErrMsg and null is returned. On
            // success, the result is read back from the connection's shared data set under the
            // table name given here.
            if (!dbConn.OpenTable(sSql, false, "dtApproveClaim", dicParam))
            {
                ErrMsg = dbConn.ErrMsg;
                return null;
            }

            return dbConn.dbDataSet.Tables["dtApproveClaim"];
        }

        /// <summary>
        /// Get Claim Card Group
        /// </summary>
        /// <param name="dbConn">DbConnect class</param>
        /// <param name="prmClaimCard">parameter query class</param>
        /// <returns>DataTable</returns>
        public DataTable GetClaimCardGroup(ref DbConnect dbConn, Parameter prmClaimCard)
        {
            #region SQL
            // The login date's year bounds MEDICAL_DATE from January 1 to December 31 of that
            // year, as string literals.
            var iYear = prmClaimCard.Query.LoginDate.Year;
            // Helper.GetQueryStatus turns Query.Status into a ready SQL fragment, which is
            // appended as is when not empty.
            var sConditionAppCode = Helper.GetQueryStatus(prmClaimCard.Query.Status);
            // TRAVEL_REQ_TRANS_NO is appended at three points (outer select, inner select, GROUP
            // BY). All three must change together, or the grouped query no longer matches its
            // select list.
            string sSql = @"SELECT APPLY_DATE,EMPCODE,EMP_NAME,TRANS_NO,MEDICAL_CODE,SUM(ROUND(CLAIM_AMOUNT,2)) AS TOTAL,
                            SUM(ROUND(EMPLOYER_AMOUNT,2)) AS ER_AMOUNT,CLAIM_TYPE,CLAIM_APPROVED,STATUS ";

            if (prmClaimCard.Query.EnabledTravelReqClaim)
                sSql += " ,TRAVEL_REQ_TRANS_NO ";

            sSql += @" FROM (SELECT APPLY_DATE,EMPCODE,EMP.EMP_NAME,TRANS_NO,MEDICAL_CODE,CLAIM_AMOUNT,EMPLOYER_AMOUNT, ";

            // STATUS is collapsed to 0 for null or blank and 1 otherwise, so grouping splits draft
            // rows from submitted rows of the same transaction.
            sSql += " CMED.[DESC] AS CLAIM_TYPE,CLAIM_APPROVED,\r\n                       CASE WHEN LTRIM(RTRIM(STATUS)) IS NULL OR STATUS = '' THEN 0 ELSE 1 END AS STATUS ";

            if (prmClaimCard.Query.EnabledTravelReqClaim)
                sSql += " ,TRAVEL_REQ_TRANS_NO ";

            sSql += @"FROM MEDICAL INNER JOIN CODE CMED ON (MEDICAL.MEDICAL_CODE = CMED.CODE) AND CMED.CATEGORY = 'MED' ";
            // The LEFT JOIN keeps claims with no employee row. Such rows also pass the termination
            // filter, because their TERMINATION_DATE reads as null.
            sSql += "LEFT JOIN EMPLOYEE EMP ON MEDICAL.EMPCODE = EMP.EMP_NO ";
            sSql += "WHERE (MEDICAL_DATE >= '" + iYear + "-01-01' AND MEDICAL_DATE<='" + iYear + "-12-31') ";

            if (!EClaimSession.ShowTerminatedEmp)
                sSql += "AND (EMP.TERMINATION_DATE >= '" + DateTime.Today.ToString("yyyy-MM-dd") + "' OR EMP.TERMINATION_DATE IS NULL) ";

            if (!string.IsNullOrEmpty(sConditionAppCode))
                sSql += sConditionAppCode;

            // An entry officer without a chosen employee sees the employees returned for them by
            // EntryofficerAdapter, minus themselves. When EmpNo is set, or no rows come back, the
            // query falls back to the bound EMPCODE parameter.
            if (prmClaimCard.Query.IsEntryOfficer)
            {
                var oEntryofficerAdp = new EntryofficerAdapter();
                var dt = oEntryofficerAdp.GetEntryOfficer(ref dbConn, prmClaimCard.Query.LoginUser, prmClaimCard.Query.LoginDate, "TERMINATION_DATE");

                if (dt != null && dt.Rows.Count > 0 && string.IsNullOrEmpty(prmClaimCard.Query.EmpNo))
                {
                    // This filter drops the login user's own row. If that was the only row, the
                    // joined list is empty and no employee restriction is added at all.
                    var selectColumn = dt.Select("EMP_NO <> '" + prmClaimCard.Query.LoginUser + "'");

                    var list = selectColumn.Select(row => row["EMP_NO"].ToString()).ToList();

                    // Joining with "','" and wrapping the result in quotes builds the IN list. For
                    // example, E1 and E2 become 'E1','E2'.
                    var stringofDates = string.Join("','", list.ToArray());

                    if (!string.IsNullOrEmpty(stringofDates))
                        sSql += " AND EMPCODE IN ('" + stringofDates + "') ";
                }
                else
                    sSql += " AND EMPCODE IN (" + dbConn.ParamSyntax + "EMPCODE) ";
            }
            else if (prmClaimCard.Query.IsAdmin)
            {
                // Admins get every employee returned by ClmEmployeeAdapter.GetAllEmployee, without
                // excluding themselves. With no rows, the query falls back to the EMPCODE
                // parameter.
                var oEmpClm = new ClmEmployeeAdapter();
                var dt = oEmpClm.GetAllEmployee(ref dbConn, prmClaimCard.Query.LoginDate, prmClaimCard.Query.LoginUser, "TERMINATION_DATE");

                if (dt != null && dt.Rows.Count > 0)
                {
                    var selectColumn = dt.Select();
                    string[] valueOfAllEmpNos = selectColumn.Select(row => row["EMP_NO"].ToString()).ToArray();

                    var stringofDates = string.Join("','", valueOfAllEmpNos);

                    if (!string.IsNullOrEmpty(stringofDates))
                        sSql += " AND EMPCODE IN ('" + stringofDates + "') ";
                }
                else
                    sSql += " AND EMPCODE IN (" + dbConn.ParamSyntax + "EMPCODE) ";
            }
            else
            {
                // Ordinary users see only the claims of the employee in Query.EmpNo.
                sSql += " AND EMPCODE = " + dbConn.ParamSyntax + "EMPCODE ";
            }

            if (prmClaimCard.Query.EnabledTravelReqClaim)
            {
                if (prmClaimCard.Query.IsTravelExpenses)
                    sSql += " AND MEDICAL.MEDICAL_CODE = (SELECT CODE FROM CODE WHERE CATEGORY ='MED' AND IS_REQUEST_EXP_FORM = 1)";
                else
                    sSql += " AND MEDICAL.MEDICAL_CODE <> (SELECT CODE FROM CODE WHERE CATEGORY ='MED' AND IS_REQUEST_EXP_FORM = 1)";
            }

            // MEDICAL_CODE appears twice in this list. The STATUS grouped here is the 0/1 value
            // computed in the inner select.
            sSql += " ) T GROUP BY APPLY_DATE,EMPCODE,EMP_NAME,MEDICAL_CODE,TRANS_NO,MEDICAL_CODE,CLAIM_APPROVED,STATUS, CLAIM_TYPE ";

            if (prmClaimCard.Query.EnabledTravelReqClaim)
                sSql += " ,TRAVEL_REQ_TRANS_NO ";

            sSql += "ORDER BY TRANS_NO DESC";

            #endregion
            // EMPCODE is bound only when the text actually contains its marker, which happens only
            // in the fallback and ordinary-user branches. The IN-list branches need no bound
            // value.
            var dicParam = new Dictionary<string, object>();
            if (sSql.Contains(dbConn.ParamSyntax + "EMPCODE"))
                dicParam.Add("EMPCODE", prmClaimCard.Query.EmpNo.ToReplace());

            if (!dbConn.OpenTable(sSql, false, "dtClaim", dicParam))
            {
                ErrMsg = dbConn.ErrMsg;
                return null;
            }

            return dbConn.dbDataSet.Tables["dtClaim"];
        }

		
		/// <summary>
        /// Get Approved Claim
        /// </summary>
        /// <param name="dbConn">DbConnect class</param>
        /// <param name="prmClaimCard">parameter query class</param>
        /// <returns>DataView</returns>
        public DataView GetApprovedClaim(ref DbConnect dbConn, Parameter prmClaimCard)
        {
            // The year range is bound as two date strings rather than embedded, unlike
            // GetClaimCardGroup.
            int iYear = prmClaimCard.Query.LoginDate.Year;
            // The login user is bound three times under different names, because each placeholder
            // in the subquery needs its own key.
            var dictParam = new Dictionary<string, object>()
            {
                { "APPROVER", prmClaimCard.Query.LoginUser },
                { "STANDIN", prmClaimCard.Query.LoginUser },
                { "SUPERVISOR_CODE", prmClaimCard.Query.LoginUser },
                { "MEDICAL_DATE_FROM", iYear + "-01-01" },
                { "MEDICAL_DATE_TO",  iYear + "-12-31"}
            };

            string condClaimApprove = string.Empty;

            // ClaimApproved "1" keeps approved and still pending claims, and "0" keeps rejected
            // ones. Any other value adds no approval condition.
            if (prmClaimCard.Query.ClaimApproved.EqualsIgnoreCase("1"))
            {
                condClaimApprove = " AND (MED.CLAIM_APPROVED <> 0 OR (MED.CLAIM_APPROVED IS NULL)) ";
            }
            else if (prmClaimCard.Query.ClaimApproved.EqualsIgnoreCase("0"))
            {
                condClaimApprove = " AND MED.CLAIM_APPROVED = 0 ";
            }

			if(prmClaimCard.Query.ExcludeSubMedicalTransNo)
			{
				condClaimApprove += @" AND MED.TRANS_NO NOT IN(SELECT TRANS_NO FROM MEDICAL MED WHERE EXISTS (SELECT * FROM SUBMEDICAL SUB WHERE SUB.TRANS_NO= MED.TRANS_NO)) ";
			}

            string sSql = @"SELECT SUBSTRING(TRANS_NO,5,2) +  '/' + SUBSTRING(TRANS_NO,3,2) + '/' +  LEFT(TRANS_NO,2) AS CREATE_DATE,MEDICAL_CODE,
                            EMPCODE AS EMP_NO,EMP_NAME,TRANS_NO,SUM(CLAIM_AMOUNT) AS TOTAL,SUM(EMPLOYER_AMOUNT)AS ER_AMOUNT,CLAIM_APPROVED,STATUS,
                            CMED.[DESC] AS CLAIM_TYPE {0}
                
                            FROM MEDICAL MED 
                            INNER JOIN EMPLOYEE emp ON (med.EMPCODE = emp.EMP_NO)
                            INNER JOIN CODE CMED ON (MED.MEDICAL_CODE = CMED.CODE) AND (CMED.CATEGORY = 'MED') 

                            WHERE REC_ID IN

                            (SELECT DISTINCT REC_ID
                             FROM EMP_TRANS_FLOW 
                             WHERE (APPROVER=" + dbConn.ParamSyntax + "APPROVER OR \r" + @"
                             ((STANDIN = " + dbConn.ParamSyntax + "STANDIN OR SUPERVISOR_CODE = " + dbConn.ParamSyntax + @"SUPERVISOR_CODE) 
                             AND (APPROVER IS NOT NULL AND APPROVER <>''))) 
                             GROUP BY REC_ID)

                            AND (med.medical_date>= " + dbConn.ParamSyntax + "MEDICAL_DATE_FROM \r" + @"
                            AND med.medical_date <= " + dbConn.ParamSyntax + @"MEDICAL_DATE_TO)
                            AND (ISNULL(CAST(MED.STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0) " + condClaimApprove + @"
                            {1} {3}
                            GROUP BY EMPCODE,EMP_NAME,MEDICAL_CODE,TRANS_NO,CLAIM_APPROVED,STATUS,CMED.[DESC]{2}
                            ORDER BY TRANS_NO DESC ";


            // The extra column depends on IsTravelExpenses alone. It is placed both in the select
            // and in the GROUP BY so the grouped query stays valid.
            string sTravelExpTrans = prmClaimCard.Query.IsTravelExpenses ? " ,TRAVEL_REQ_TRANS_NO " : string.Empty;
            string sTravelRequest = string.Empty;

            if (prmClaimCard.Query.EnabledTravelReqClaim)
            {
                sTravelRequest = prmClaimCard.Query.IsTravelExpenses
                                     ? " AND MEDICAL_CODE = (SELECT CODE FROM CODE WHERE CATEGORY = 'MED' AND IS_REQUEST_EXP_FORM =1) " 
                                     : " AND MEDICAL_CODE <> (SELECT CODE FROM CODE WHERE CATEGORY = 'MED' AND IS_REQUEST_EXP_FORM =1) ";
            }

            // Despite its name, strRowFilter holds SQL conditions for placeholder {3}, not a
            // DataView filter.
            var strRowFilter = string.Empty;

            if (!EClaimSession.ShowTerminatedEmp)
                strRowFilter = "AND (emp.TERMINATION_DATE >= '" + DateTime.Today.ToString("yyyy-MM-dd") + "' OR emp.TERMINATION_DATE IS NULL) ";

            if (!string.IsNullOrEmpty(prmClaimCard.Query.ClaimType))
            {
                if (prmClaimCard.Query.ClaimType != "All")
                {
                    dictParam.Add("MEDICAL_CODE", prmClaimCard.Query.ClaimType);
                    strRowFilter += " AND med.MEDICAL_CODE = " + dbConn.ParamSyntax + "MEDICAL_CODE";
                }
            }

            // {0} and {2} receive the same value, so the selected travel column is always grouped
            // as well.
            sSql = string.Format(sSql, sTravelExpTrans, sTravelRequest, sTravelExpTrans, strRowFilter);



            if (!dbConn.OpenTable(sSql, false, "dtApprovedClaim", dictParam))
            {
                ErrMsg = dbConn.ErrMsg;
                return null;
            }

            // A new DataView is returned over the loaded table rather than the table itself.
            return new DataView(dbConn.dbDataSet.Tables["dtApprovedClaim"]);
        }
		/// <summary>
		/// Get Approved Claim Card
		/// </summary>
		/// <param name="dbConn">DbConnect class</param>
		/// <param name="prmClaimCard">parameter query class</param>
		/// <returns>DataTable</returns>
		public DataTable GetApprovedClaimCard(ref DbConnect dbConn, Parameter prmClaimCard)
		{
		    // Query.IsTravelRequest switches every query below between the travel request table
		    // and the MEDICAL table, keyed on the same TRANS_NO parameter.
		    var dicParam = new Dictionary<string, object>() { { "TRANS_NO", prmClaimCard.Query.TransNo } };
		    string sTbl = prmClaimCard.Query.IsTravelRequest ? "CLM_TRAVEL_TRX" : "MEDICAL";
		    string sSql = "SELECT {0} FROM " + sTbl +
		                    " WHERE TRANS_NO = " + dbConn.ParamSyntax + "TRANS_NO ";

            string sClmApproved = prmClaimCard.Query.ClaimApproved;
            string sStatus = prmClaimCard.Query.Status;
            string[] selectColumns = prmClaimCard.Query.ColumnName;

			// A non-empty ClaimApproved filters by approval: "TRUE" in any case maps to 1, and
			// every other value maps to 0. Otherwise only pending rows are kept, matching an exact
			// Status when given, or else any positive numeric status.
			if (!string.IsNullOrEmpty(sClmApproved))
			    sSql += " AND CLAIM_APPROVED = " + (sClmApproved.EqualsIgnoreCase("TRUE") ? "1" : "0");
			else
			{
                if (!string.IsNullOrEmpty(sStatus))
                {
                    dicParam.Add("STATUS", sStatus);
                    sSql += " AND CLAIM_APPROVED IS NULL AND STATUS = " + dbConn.ParamSyntax + "STATUS";
                }
                else
                    sSql += " AND CLAIM_APPROVED IS NULL AND COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0";
			}

            // Rejected non-travel claims also get the REASON column. Array.Resize assigns a new
            // array to the local variable, so the caller's ColumnName array is not extended and
            // repeated calls do not accumulate REASON.
            if (!prmClaimCard.Query.IsTravelRequest)
            {
                // Only the text "false" (any case) adds REASON. A value such as "0" still filters
                // CLAIM_APPROVED = 0 but returns no REASON column.
                if (!string.IsNullOrEmpty(sClmApproved) && sClmApproved.EqualsIgnoreCase("false"))
                {
                    Array.Resize(ref selectColumns, selectColumns.Length + 1);
                    selectColumns[selectColumns.Length - 1] = "REASON";
                }
            }
				
			sSql += " ORDER BY REC_ID";
			sSql = string.Format(sSql, String.Join(",", selectColumns));

			// This overload takes no boolean flag, and failure returns null without copying the
			// connection's error into ErrMsg.
			if (dbConn.OpenTable(sSql, "dtApprovedClaim", dicParam))
			{
				return dbConn.dbDataSet.Tables["dtApprovedClaim"];
			}
			return null;
		}

		/// <summary>
		/// Get Claim Record Id
		/// </summary>
		/// <param name="dbConn">DbConnect class</param>
		/// <param name="prmClaimCard">parameter query class</param>
		/// <returns>List of record ids</returns>
		public List<string> GetClaimRecId(ref DbConnect dbConn, Parameter prmClaimCard)
		{

            // Level is bound as the STATUS value, so this query can also check whether any row of
            // the transaction currently sits at a given approval level.
            var param = new Dictionary<string, object>() { { "TRANS_NO", prmClaimCard.Query.TransNo } };
            string sTbl = prmClaimCard.Query.IsTravelRequest ? "CLM_TRAVEL_TRX" : "MEDICAL";
		    if (!string.IsNullOrEmpty(prmClaimCard.Query.Level))
		        param.Add("STATUS", prmClaimCard.Query.Level);
       
            #region SQL
            string sSql = @"SELECT REC_ID FROM " + sTbl + @" 
                            WHERE TRANS_NO = " + dbConn.ParamSyntax + "TRANS_NO ";
            // Unless the session allows rejecting approved claims, only pending rows
            // (CLAIM_APPROVED IS NULL) are returned.
            if (!EClaimSession.RejectApprovedClaim)
                sSql += " AND CLAIM_APPROVED IS NULL ";

            if (!string.IsNullOrEmpty(prmClaimCard.Query.Level))
                sSql += " AND STATUS =" + dbConn.ParamSyntax + "STATUS ";

            sSql += " ORDER BY REC_ID ";
		    #endregion

            // An empty list means no matching rows, while null means the query failed. Callers
            // that read Count directly must not hit the failure case.
            List<string> lstRecIds = new List<string>();

            if (!dbConn.OpenTable(sSql, "dtClaimTable", param))
            {
                ErrMsg = dbConn.ErrMsg;
                return null;
            }

			var dt = dbConn.dbDataSet.Tables["dtClaimTable"];
			if (dt != null)
			{
                // Each REC_ID is converted to a string, in REC_ID order.
                lstRecIds.AddRange(from DataRow dr in dt.Rows select dr["REC_ID"].ToString());
			}
            return lstRecIds;
		}

        /// <summary>
        /// Get Draft Claim Rec Id
        /// </summary>
        /// <param name="dbConn">DbConnect class</param>
        /// <param name="prmClaimCard">parameter query class</param>
        /// <returns>List of record ids</returns>
        public List<string> GetDraftClaimRecId(ref DbConnect dbConn, Parameter prmClaimCard)
        {

            // Draft rows are those whose STATUS is blank or null, matching the draft test used in
            // GetClaimCard.
            var dicParam = new Dictionary<string, object>() { { "TRANS_NO", prmClaimCard.Query.TransNo } };

            string sTbl = prmClaimCard.Query.IsTravelRequest ? "CLM_TRAVEL_TRX" : "MEDICAL";
            string strSql = @"SELECT REC_ID FROM " + sTbl + @" WHERE TRANS_NO =" + dbConn.ParamSyntax + @"TRANS_NO 
                           AND (STATUS = '' OR STATUS IS NULL) ORDER BY REC_ID ";

            List<string> lstRecIds = new List<string>();

            if (!dbConn.OpenTable(strSql, "dtDraftClaimTable", dicParam))
            {
                ErrMsg = dbConn.ErrMsg;
                return null;
            }

            var dt = dbConn.dbDataSet.Tables["dtDraftClaimTable"];
            if (dt != null)
            {
                lstRecIds.AddRange(from DataRow dr in dt.Rows select dr["REC_ID"].ToString());
            }
            return lstRecIds;
        }

        /// <summary>
        /// Get Resubmit Claim Rec_id
        /// </summary>
        /// <param name="dbConn">DbConnect class</param>
        /// <param name="prmClaimCard">parameter query class</param>
        /// <returns>List of record ids</returns>
        public List<string> GetResubmitClaimRecId(ref DbConnect dbConn, Parameter prmClaimCard)
        {
            // Resubmittable rows are those rejected with CLAIM_APPROVED = 0.
            var dicParam = new Dictionary<string, object>() { { "TRANS_NO", prmClaimCard.Query.TransNo } };

            string sTbl = prmClaimCard.Query.IsTravelRequest ? "CLM_TRAVEL_TRX" : "MEDICAL";
            
            string strSql = @"SELECT REC_ID FROM " + sTbl + @" WHERE TRANS_NO = " + dbConn.ParamSyntax + @"TRANS_NO 
                            AND CLAIM_APPROVED = 0 ORDER BY REC_ID ";

            List<string> lstRecIds = new List<string>();

            if (!dbConn.OpenTable(strSql, "dtResubmitClaimTable", dicParam))
            {
                ErrMsg = dbConn.ErrMsg;
                return null;
            }

            var dt = dbConn.dbDataSet.Tables["dtResubmitClaimTable"];
            if (dt != null)
            {
                lstRecIds.AddRange(from DataRow dr in dt.Rows select dr["REC_ID"].ToString());
            }
            return lstRecIds;
        }
        
        
        
        /// <summary>
		/// Get Current Approver's Level
		/// </summary>
		/// <param name="dbConn">DbConnect class</param>
		/// <param name="prmClaimCard">ParmeterQuery class</param>
		/// <returns>Int</returns>
		public int GetCurrentApproverLevel(ref DbConnect dbConn, Parameter prmClaimCard)
        {
            // 0 is returned when no matching approval step is found.
            int iLevel = 0;
            // All approval-flow rows of every record in the transaction are loaded once. Each
            // branch below then narrows them with DefaultView.RowFilter.
            DataTable dt = GetCurrentApproval(ref dbConn, prmClaimCard);

            // The codes are passed through ToReplace before being embedded in the RowFilter
            // expressions built below.
            string sEmpNo = prmClaimCard.Query.EmpNo.ToReplace();
			string sSupervisorCode = prmClaimCard.Query.SupervisorCode.ToReplace();
			if (prmClaimCard.Query.IsAdmin)
			{
				// Admins do not use the flow table. Their level is the STATUS of the transaction
				// read by TRANS_NO and converted with ToInt.
				return GetCurrentApproverLevel(ref dbConn, "", prmClaimCard.Query.TransNo,prmClaimCard.Query.IsTravelRequest).ToInt();
			}
			else
			{
                if (prmClaimCard.Query.ObjParam == null || prmClaimCard.Query.ObjParam.Length < 1)
                {
                    if (dt.Rows.Count > 0)
                    {
                        if (prmClaimCard.Query.IsEnableStandIn)
                            dt.DefaultView.RowFilter = "EMP_NO = '" + sEmpNo + "' AND (SUPERVISOR_CODE = '" + sSupervisorCode +
                                                        "' OR STANDIN ='" + sSupervisorCode + "')";
                        else
                            dt.DefaultView.RowFilter = "EMP_NO = '" + sEmpNo + "' AND SUPERVISOR_CODE = '" +
                                                        sSupervisorCode + "'";

                        if (dt.DefaultView.Count > 0)
                        {
                            // Several matching steps mean the caller holds more than one level.
                            // For example, suppose the same supervisor holds levels 1 and 3 and
                            // the transaction's rows have STATUS 3. The loop first probes level 1
                            // and finds no record, then probes level 3 and returns 3.
                            if (dt.DefaultView.Count > 1)
                            {
                                for (int i = 0; i < dt.DefaultView.Count; i++)
                                {
                                    // Query.Level is overwritten on the caller's object, and keeps
                                    // the last level probed after the loop ends.
                                    prmClaimCard.Query.Level = dt.DefaultView[i].Row["LEVEL"].ToString();
                                    if (GetClaimRecId(ref dbConn, prmClaimCard).Count > 0)
                                    {
                                        iLevel = dt.DefaultView[i].Row["LEVEL"].ToInt();
                                        break;
                                    }

                                }
                            }
                            else
                                iLevel = dt.DefaultView[0].Row["LEVEL"].ToInt();
                        }
                    }
                }
                else
                {
                    dt.DefaultView.RowFilter = "EMP_NO = '" + sEmpNo + "' AND SUPERVISOR_CODE = '" + sSupervisorCode + "'";

                    if (dt.DefaultView.Count > 0)
                        iLevel = dt.DefaultView[0].Row["LEVEL"].ToInt();
                    else
                    {
                        if (prmClaimCard.Query.IsEnableStandIn)
                            dt.DefaultView.RowFilter = "EMP_NO = '" + sEmpNo + "' AND (STANDIN ='" + sSupervisorCode + "')";

                        if (dt.DefaultView.Count > 0)
                            iLevel = dt.DefaultView[0].Row["LEVEL"].ToInt();
                    }
                }
			}
            return iLevel;
        }

		/// <summary>
		/// Get Current Approver's Level
		/// </summary>
		/// <param name="dbConn">DbConnect class</param>
		/// <param name="sRecId">recid</param>
		/// <returns>string</returns>
		public string GetCurrentApproverLevel(ref DbConnect dbConn, string sRecId, string sTransNo, bool isTravelReq)
		{
			// A non-empty record id takes precedence over the transaction number. The chosen
			// column name doubles as the parameter key, so the query text and the bind value
			// always agree.
			var sIdName = !string.IsNullOrEmpty(sRecId) ? "REC_ID" : "TRANS_NO";
			var sIdValue= !string.IsNullOrEmpty(sRecId) ? sRecId : sTransNo;
			var dicParam = new Dictionary<string, object>() { { sIdName, sIdValue } };
		    var sTbl = isTravelReq ? "CLM_TRAVEL_TRX" : "MEDICAL";
		    var sSql = "SELECT STATUS FROM "+ sTbl + " WHERE " + sIdName + " = " + dbConn.ParamSyntax + sIdName;
		    string sLevel = "";
		    
		    // The ExecuteScalar result is not checked, so the caller receives whatever sLevel
		    // holds afterwards, starting from an empty string.
		    dbConn.ExecuteScalar(sSql, false, ref sLevel, dicParam);

			return sLevel;
		}

		public string GetCurrentApprover(ref DbConnect dbConn, string sRecId, bool isTravelReq)
		{
		    var dicParam = new Dictionary<string, object>() { { "REC_ID", sRecId } };
		    var sTbl = isTravelReq ? "CLM_TRAVEL_TRX" : "MEDICAL";
		    var sSql = "SELECT CURR_SUPERVISOR_CODE FROM " + sTbl + " WHERE REC_ID = " + dbConn.ParamSyntax + "REC_ID";
		    string supCode = string.Empty;
            // An empty string is returned when the scalar query reports failure.
            return dbConn.ExecuteScalar(sSql, false, ref supCode, dicParam) ? supCode : string.Empty;
		}
        
        public string GetCurrentStandInApprover(ref DbConnect dbConn, string sRecId, int iLevel)
        {
            var dicParam = new Dictionary<string, object>() { { "REC_ID", sRecId }, { "LEVEL", iLevel } };
            // LEVEL is bracketed here and in IsFinalApprover, as a quoted column name.
            var sSql = "SELECT STANDIN FROM EMP_TRANS_FLOW WHERE REC_ID = " + dbConn.ParamSyntax + "REC_ID AND [LEVEL] = " + dbConn.ParamSyntax + "LEVEL";

            string standIn = string.Empty;
            return dbConn.ExecuteScalar(sSql, false, ref standIn, dicParam) ? standIn : string.Empty;
        }

        /// <summary>
		/// Get Current Approval Level
		/// </summary>
		/// <param name="dbConn">DbConnect class</param>
		/// <param name="prmClaimCard">parameter query class</param>
		/// <returns>DataTable</returns>
		public DataTable GetCurrentApproval(ref DbConnect dbConn, Parameter prmClaimCard)
        {
            var sTbl = prmClaimCard.Query.IsTravelRequest ? "CLM_TRAVEL_TRX" : "MEDICAL";
            // This loads every approval-flow column for all records that share the transaction
            // number. GetCurrentApproverLevel depends on the EMP_NO, SUPERVISOR_CODE, STANDIN and
            // LEVEL columns.
            string sSql = @"SELECT * FROM EMP_TRANS_FLOW 
                            WHERE REC_ID IN (SELECT REC_ID FROM " + sTbl + " WHERE TRANS_NO = " + dbConn.ParamSyntax + "TRANS_NO)";

            var dicParam = new Dictionary<string, object>() { { "TRANS_NO", prmClaimCard.Query.TransNo } };

            if (!dbConn.OpenTable(sSql, false, "dtCurrentApproval", dicParam))
            {
                ErrMsg = dbConn.ErrMsg;
                return null;
            }

            return dbConn.dbDataSet.Tables["dtCurrentApproval"];

        }
		/// <summary>
		/// Get Travel Claim Expense Status by travel trans no
		/// </summary>
		/// <param name="dbConn">DbConnect class</param>
		/// <param name="sTransNo">transno</param>
		/// <returns>DataTable</returns>
		public DataTable GetTravelExpIdStatus(ref DbConnect dbConn, string sTransNo)
		{
			// Expense claims link back to their travel request through TRAVEL_REQ_TRANS_NO. One
			// row is returned per linked expense row.
			string sSql = @"SELECT CLAIM_APPROVED FROM MEDICAL 
                            WHERE TRAVEL_REQ_TRANS_NO = " + dbConn.ParamSyntax + "TRAVEL_REQ_TRANS_NO";

			var dicParam = new Dictionary<string, object>() { { "TRAVEL_REQ_TRANS_NO", sTransNo } };

			if (!dbConn.OpenTable(sSql, false, "dtTravelReqIdStatus", dicParam))
			{
				ErrMsg = dbConn.ErrMsg;
				return null;
			}

			return dbConn.dbDataSet.Tables["dtTravelReqIdStatus"];

		}

        /// <summary>
        /// Get Travel Request Status by trans no
        /// </summary>
        /// <param name="dbConn">DbConnect class</param>
        /// <param name="sTransNo">transno</param>
        /// <returns>DataTable</returns>
        public DataTable GetTravelReqIdStatus(ref DbConnect dbConn, string sTransNo)
        {
            // This reads the approval state of each row of the travel request itself.
            string sSql = @"SELECT CLAIM_APPROVED FROM CLM_TRAVEL_TRX 
                            WHERE TRANS_NO = " + dbConn.ParamSyntax + "TRANS_NO";

            var dicParam = new Dictionary<string, object>() { { "TRANS_NO", sTransNo } };

            if (!dbConn.OpenTable(sSql, false, "dtTravelReqIdStatus", dicParam))
            {
                ErrMsg = dbConn.ErrMsg;
                return null;
            }

            return dbConn.dbDataSet.Tables["dtTravelReqIdStatus"];

        }
        
        /// <summary>
		/// Get Selected Claim
		/// </summary>
		/// <param name="dbConn">DbConnect class</param>
        /// <param name="prmClaimCard">ParmeterQuery class</param>
		/// <returns>DataTable</returns>
		public DataTable GetClaimData(ref DbConnect dbConn, Parameter prmClaimCard)
        {
            var dicParam = new Dictionary<string, object>() { { "TRANS_NO", prmClaimCard.Query.TransNo } };
            string sTbl = prmClaimCard.Query.IsTravelRequest ? "CLM_TRAVEL_TRX" : "MEDICAL";
            // The table name is formatted in, while the transaction number stays a bound
            // parameter.
            string sSql = @"SELECT * FROM {0} WHERE TRANS_NO = " + dbConn.ParamSyntax + "TRANS_NO";
            sSql = string.Format(sSql, sTbl);

            if (!dbConn.OpenTable(sSql, false, "dtClaimData", dicParam))
            {
                ErrMsg = dbConn.ErrMsg;
                return null;
            }
            return dbConn.dbDataSet.Tables["dtClaimData"];
        }

		/// <summary>
		/// Get Claim Card
		/// </summary>
		/// <param name="dbConn">DbConnect class</param>
		/// <param name="prmClaimCard">parameter query class</param>
		/// <returns>DataTable</returns>
		public DataTable GetClaimCard(ref DbConnect dbConn, Parameter prmClaimCard)
        {
            // Travel request details switch to the detail table. They also clear ClaimApproved,
            // RecId and SupervisorCode on the caller's Query object, so only the TRANS_NO and
            // Status conditions apply, and the caller sees those fields emptied.
            string sTbl = prmClaimCard.Query.IsTravelRequest ? "CLM_TRAVEL_TRX" : "MEDICAL";
            if (prmClaimCard.Query.IsTravelRequestDetail)
            {
                sTbl = "CLM_TRAVEL_REQ_DETAIL";
                prmClaimCard.Query.ClaimApproved = string.Empty;
                prmClaimCard.Query.RecId = string.Empty;
                prmClaimCard.Query.SupervisorCode = string.Empty;
            }
			// Only SupervisorCode goes through ToReplace. It is bound as a parameter below, not
			// embedded.
			var sSupervisorCode = prmClaimCard.Query.SupervisorCode.ToReplace();
            var sStatus = prmClaimCard.Query.Status;
            var sRecId = prmClaimCard.Query.RecId;
            var sClmApproved = prmClaimCard.Query.ClaimApproved;
            var selectColumns = prmClaimCard.Query.ColumnName;
            var dicParam = new Dictionary<string, object>() { { "TRANS_NO", prmClaimCard.Query.TransNo } };

            string sSql = @"SELECT {0} FROM " + sTbl + @" WHERE TRANS_NO = " + dbConn.ParamSyntax + "TRANS_NO ";
			// RecId is an '@'-separated list. For example, "12@15@" binds REC_ID0=12 and
			// REC_ID1=15 and builds a two-entry list. Empty pieces are skipped but still consume
			// an index, so names never repeat.
			if (!string.IsNullOrEmpty(sRecId))
			{
				var sWhere = string.Empty;
				var dicRecParam = new Dictionary<string, object>();
				var arrRecId = sRecId.Split('@');
				for (var i = 0; i < arrRecId.Length; i++)
				{
					if (!string.IsNullOrEmpty(arrRecId[i]))
					{
						dicRecParam.Add("REC_ID" + i, arrRecId[i]);
						sWhere += dbConn.ParamSyntax + "REC_ID" + i + ",";
					}
				}
				// This removes the trailing comma. It assumes RecId held at least one non-empty
				// id.
				sWhere = sWhere.Substring(0, sWhere.Length - 1);

				if (!string.IsNullOrEmpty(sClmApproved) && !string.IsNullOrEmpty(sRecId)) {
				    if (sRecId.Contains("@"))
				    {
				        foreach (var recParam in dicRecParam) dicParam.Add(recParam.Key, recParam.Value);
				        sSql += " AND REC_ID IN (" + sWhere + ") ";
				    }
				    else
				    {
				    dicParam.Add("CURR_SUPERVISOR_CODE", sSupervisorCode);
				    dicParam.Add("CURR_STANDIN", sSupervisorCode);
				    sSql += " AND CLAIM_APPROVED = " + (sClmApproved.EqualsIgnoreCase("TRUE") ? "1" : "0") + @" 
                                   AND (CURR_SUPERVISOR_CODE=" + dbConn.ParamSyntax + @"CURR_SUPERVISOR_CODE 
                                   OR CURR_STANDIN=" + dbConn.ParamSyntax + "CURR_STANDIN)";
				    }
				}

				else {
				    if (sStatus.Equals("0") && !string.IsNullOrEmpty(sRecId))
				    {
				        foreach (var recParam in dicRecParam) dicParam.Add(recParam.Key, recParam.Value);
				        sSql += " AND REC_ID IN (" + sWhere + ") ";
				    }
				    else
				    {
				        dicParam.Add("CURR_SUPERVISOR_CODE", sSupervisorCode);
				        dicParam.Add("CURR_STANDIN", sSupervisorCode);
				        sSql += " AND CLAIM_APPROVED IS NULL  AND (CURR_SUPERVISOR_CODE=" + dbConn.ParamSyntax + @"CURR_SUPERVISOR_CODE 
                                   OR CURR_STANDIN=" + dbConn.ParamSyntax + "CURR_STANDIN)";
				    }
				}
			}
			else
			{
                // With no ids, the branches run in order. ClaimApproved filters by approval state;
                // Status "0" selects drafts; a blank Status with no supervisor selects pending
                // rows; a supervisor code selects that approver's rows in any approval state;
                // otherwise pending rows with a positive status are selected.
                if (!string.IsNullOrEmpty(sClmApproved))
                    sSql += " AND CLAIM_APPROVED = " + (sClmApproved.EqualsIgnoreCase("TRUE") ? "1" : "0");
                else
                {
                    if (sStatus.Equals("0"))
                        sSql += " AND (STATUS = '' OR STATUS IS NULL) ";
                    else if (string.IsNullOrEmpty(sStatus.Trim()) && string.IsNullOrEmpty(sSupervisorCode))
                        sSql += " AND CLAIM_APPROVED IS NULL ";
                    else if (!string.IsNullOrEmpty(sSupervisorCode))
                    {
                        dicParam.Add("CURR_SUPERVISOR_CODE", sSupervisorCode);
                        dicParam.Add("CURR_STANDIN", sSupervisorCode);
                        sSql += " AND (CURR_SUPERVISOR_CODE=" + dbConn.ParamSyntax + "CURR_SUPERVISOR_CODE OR CURR_STANDIN=" + dbConn.ParamSyntax + "CURR_STANDIN) ";
                    }
                    else
						sSql += " AND CLAIM_APPROVED IS NULL AND COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0";

                }
			}

            // REASON is added for rejected claims. The travel detail path never adds it, because
            // ClaimApproved was cleared above.
            if (!string.IsNullOrEmpty(sClmApproved) && sClmApproved.EqualsIgnoreCase("false"))
			{
				Array.Resize(ref selectColumns, selectColumns.Length + 1);
				selectColumns[selectColumns.Length - 1] = "REASON";
			}
				
			// Travel expenses and travel details are sorted by their ORDERING column first, then
			// by REC_ID, so lines come back in entry order.
			sSql += prmClaimCard.Query.IsTravelExpenses || prmClaimCard.Query.IsTravelRequestDetail ? " ORDER BY ORDERING,REC_ID" : " ORDER BY REC_ID";
			sSql = string.Format(sSql, String.Join(",", selectColumns));

			// Failure returns null without setting ErrMsg.
			if (dbConn.OpenTable(sSql, "dtClaimCard", dicParam))
			{
				return dbConn.dbDataSet.Tables["dtClaimCard"];
			}
			return null;
		}

        public string GetClaimCode(ref DbConnect dbConn, string sTemplateFile)
        {
            // The template file name is trimmed before lookup, and must not be null. An empty
            // string is returned when the scalar query fails.
            var dicParam = new Dictionary<string, object>() { { "TEMPLATE_FILE", sTemplateFile.Trim() } };
            var strSql = "SELECT CODE FROM CODE WHERE CATEGORY='MED' AND TEMPLATE_FILE = " + dbConn.ParamSyntax + "TEMPLATE_FILE";

            string sCode = string.Empty;
            return dbConn.ExecuteScalar(strSql, false, ref sCode, dicParam) ? sCode : string.Empty;
        }

		/// <summary>
		/// Rename Claim TransNo by RecId
		/// </summary>
		/// <param name="lstRecId">RecIds of the Claim transactions</param>
		/// <param name="sNewTransNo">New TransNo</param>
		/// <returns>Employee code of the renamed claim</returns>
		public string RenameClaimTransNo(ref DbConnect dbConn, List<string> lstRecId, string sNewTransNo)
		{
		    // Each record id gets its own parameter. Two ids build "rec_id = …REC_ID0 or rec_id =
		    // …REC_ID1", and an empty list builds a condition comparing against ''.
		    var dicRecParam = new Dictionary<string, object>() { { "NEW_TRANS_NO", sNewTransNo } };
		    var lstRecParams = new List<string>();
		    for (var i = 0; i < lstRecId.Count; i++)
		    {
		        dicRecParam.Add("REC_ID" + i, lstRecId[i]);
		        lstRecParams.Add("rec_id = " + dbConn.ParamSyntax + "REC_ID" + i);
		    }
		    var recId = lstRecParams.Count > 0 ? string.Join(" or ", lstRecParams) : "rec_id = ''";
		    // Only the MEDICAL table is renamed here, even for travel requests.
		    var strSql = @"update medical set trans_no = " + dbConn.ParamSyntax + "NEW_TRANS_NO where " + recId;
		    dbConn.ExecuteNonQuery(strSql, false, dicRecParam);
		    var empNo = "";
		    var dicParam = new Dictionary<string, object>() { { "TRANS_NO", sNewTransNo } };
	        // After the update, the employee code is read from one row now carrying the new
	        // transaction number. It stays empty if none is found.
	        dbConn.ExecuteScalar("select top 1 empcode from medical where trans_no = " + dbConn.ParamSyntax + "TRANS_NO", false, ref empNo, dicParam);
		    return empNo;
		}

        /// <summary>
        /// Check Duplicate Receipt No
        /// </summary>
        /// <param name="sEmpNo">Employee No</param>
        /// <param name="sTransNo">TransNo of the Claim transaction</param>
        /// <param name="sReceiptNo">Receipt No for the Claim transaction</param>
        /// <param name="dtExpired">Date after which receipts are checked</param>
        /// <param name="sRecId">RecId of the Claim transaction</param>
        /// <returns>DataTable</returns>
        public DataTable GetClaimByReceiptNo(ref DbConnect dbConn, string sEmpNo, string sTransNo, string sReceiptNo, DateTime dtExpired, string sRecId = "")
        {
            #region SQL
            // The receipt number is upper-cased and trimmed, and compared with UPPER(BILL_NO), so
            // " ab12 " matches a stored "AB12".
            var dictParam = new Dictionary<string, object>()
            {
				{ "EMPCODE", sEmpNo },
                { "BILL_NO", sReceiptNo.ToUpper().Trim() },
                { "MEDICAL_DATE", dtExpired }
            };

            // Only receipts dated strictly after dtExpired, and only approved or pending claims,
            // count as duplicates. Rejected claims do not block reuse of a receipt number.
            var strSql = @"SELECT MEDICAL_DATE,BILL_NO FROM MEDICAL WHERE UPPER(BILL_NO)=" + dbConn.ParamSyntax + "BILL_NO " +
                        "AND EMPCODE=" + dbConn.ParamSyntax + "EMPCODE " +
                        "AND MEDICAL_DATE>" +
                        dbConn.ParamSyntax + "MEDICAL_DATE " +
                        " AND (CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL)";


            // Exactly one of these two conditions is added. The default excludes the whole current
            // transaction. With ReceiptNoRepeatFull set to "1", only the current record is
            // excluded, so another line in the same transaction with the same receipt counts as a
            // duplicate.
            if (EClaimSession.ReceiptNoRepeatFull != "1")
            {
                strSql += " AND TRANS_NO <>" + dbConn.ParamSyntax + "TRANS_NO";
                dictParam.Add("TRANS_NO", sTransNo);
            }

            if (EClaimSession.ReceiptNoRepeatFull == "1")
            {
                strSql += " AND REC_ID <>" + dbConn.ParamSyntax + "REC_ID";
                dictParam.Add("REC_ID", sRecId);

            }
            #endregion

            // Null means the query failed. An empty table means no duplicate was found.
            if (dbConn.OpenTable(strSql, "dtClaimCard", dictParam))
            {
                return dbConn.dbDataSet.Tables["dtClaimCard"];
            }
            return null;
        }

		/// <summary>
		/// Get Claim Template
		/// </summary>
		/// <param name="dbConn">DbConnect class</param>
		/// <param name="prmClaimCard">parameter query class</param>
		/// <returns>DataTable</returns>
		public DataTable GetClaimTemplate(ref DbConnect dbConn, Parameter prmClaimCard)
        {
            var dictParam = new Dictionary<string, object>() { { "TRANS_NO", prmClaimCard.Query.TransNo } };

            string sTbl = prmClaimCard.Query.IsTravelRequest ? "CLM_TRAVEL_TRX" : "MEDICAL";
            // The template comes from the CODE row of the claim code used by the transaction. The
            // subquery must yield a single MEDICAL_CODE.
            string strSql = @"SELECT TEMPLATE_FILE FROM CODE WHERE CATEGORY = 'MED' 
                            AND CODE = (SELECT MEDICAL_CODE FROM {0} WHERE TRANS_NO = " + dbConn.ParamSyntax + "TRANS_NO)";
            strSql = string.Format(strSql, sTbl);

            string sTemplateFile = string.Empty;
            if (!dbConn.ExecuteScalar(strSql, false, ref sTemplateFile, dictParam))
            {
                ErrMsg = dbConn.ErrMsg;
                return null;
            }
            // When a template file is named, TemplateHelper loads its XML and ToTable converts it
            // into the returned table. With no file name, null is returned just as on failure.
            if (!string.IsNullOrEmpty(sTemplateFile))
            {
                var oTemplateHelper = new TemplateHelper();
                var xmlView = oTemplateHelper.GetTemplateXml(sTemplateFile.Trim());
                return xmlView.ToTable();
            }

            return null;
        }

		/// <summary>
		/// Check if is final approver
		/// </summary>
		/// <param name="supNo">Supervisor Code</param>
		/// <param name="recId">transaction record id</param>
		/// <returns>bool</returns>
		public bool IsFinalApprover(ref DbConnect dbConn, string supNo, string recId)
		{
			// The record id and the supervisor code are each bound twice, under separate keys,
			// because every placeholder needs its own entry.
			var dicParam = new Dictionary<string, object>()
			{
				{ "REC_ID", recId },
				{ "SUPERVISOR_CODE", supNo },
				{ "STANDIN", supNo },
				{ "MAX_REC_ID", recId }
			};
			var query = "select case when count(*) > 0 then 1 else 0 end from EMP_TRANS_FLOW where REC_ID=" + dbConn.ParamSyntax + "REC_ID and (SUPERVISOR_CODE=" + dbConn.ParamSyntax + "SUPERVISOR_CODE or STANDIN=" + dbConn.ParamSyntax + "STANDIN) and [LEVEL]=(select max([LEVEL]) from EMP_TRANS_FLOW where REC_ID=" + dbConn.ParamSyntax + "MAX_REC_ID)";
			string isApprover = string.Empty;
			dbConn.ExecuteScalar(query, false, ref isApprover, dicParam);
			return isApprover.ToInt() > 0;
		}

        /// <summary>
        /// Update STATUS,CLAIM_APPROVED of a claim by TransNo
        /// </summary>
        /// <param name="dbConn">DbConnect class</param>
        /// <param name="prmClaimCard">parameter query class</param>
        /// <returns>bool</returns>
        public bool UpdateResubmitRecord(ref DbConnect dbConn, Parameter prmClaimCard)
        {
            // Every row of the transaction is reset together. STATUS is set to the given value and
            // CLAIM_APPROVED to 0, and the ExecuteNonQuery result is returned.
            var dicParam = new Dictionary<string, object>() { { "STATUS", prmClaimCard.Query.Status }, { "TRANS_NO", prmClaimCard.Query.TransNo } };
            var sSql = @"UPDATE {0} SET STATUS = " + dbConn.ParamSyntax + @"STATUS,CLAIM_APPROVED = 0 ";
            sSql += "WHERE TRANS_NO = " + dbConn.ParamSyntax + "TRANS_NO ";
            sSql = string.Format(sSql, prmClaimCard.Query.IsTravelRequest ? "CLM_TRAVEL_TRX" : "MEDICAL");

            return dbConn.ExecuteNonQuery(sSql, false, dicParam);

        }

        /// <summary>
        /// Update STATUS,CLAIM_APPROVED of claims by RecId
        /// </summary>
        /// <param name="dbConn">DbConnect class</param>
        /// <param name="prmClaimCard">parameter query class</param>
        /// <returns>bool</returns>
        public bool UpdateResubmitRecordByRecId(ref DbConnect dbConn, Parameter prmClaimCard)
        {
            var dicParam = new Dictionary<string, object>() { { "STATUS", prmClaimCard.Query.Status } };
            // RecId is a comma list of ids, quoted or bare; each id is bound as its own parameter.
            var lstRecParams = new List<string>();
            var arrRecId = (prmClaimCard.Query.RecId ?? string.Empty).Split(',');
            for (var i = 0; i < arrRecId.Length; i++)
            {
                var sId = arrRecId[i].Trim();
                // A quoted id has its outer quotes stripped and doubled quotes collapsed, so
                // 'A''B' becomes A'B before binding.
                if (sId.Length >= 2 && sId.StartsWith("'") && sId.EndsWith("'"))
                    sId = sId.Substring(1, sId.Length - 2).Replace("''", "'");
                // Empty entries are skipped, but the loop index still advances, so parameter names
                // stay unique.
                if (string.IsNullOrEmpty(sId))
                    continue;
                dicParam.Add("REC_ID" + i, sId);
                lstRecParams.Add(dbConn.ParamSyntax + "REC_ID" + i);
            }
            var sSql = @"UPDATE {0} SET STATUS = " + dbConn.ParamSyntax + @"STATUS,CLAIM_APPROVED = FALSE ";
            sSql += "WHERE REC_ID IN ({1}) ";
            // With no usable ids, the list becomes '', which keeps the statement well-formed.
            sSql = string.Format(sSql, prmClaimCard.Query.IsTravelRequest ? "CLM_TRAVEL_TRX" : "MEDICAL",
                lstRecParams.Count > 0 ? string.Join(",", lstRecParams) : "''");

            return dbConn.ExecuteNonQuery(sSql, false, dicParam);

        }

        /// <summary>
		/// Get Claim Audit Trial
		/// </summary>
		/// <param name="dbConn">DbConnect class</param>
		/// <param name="rec_id">record id</param>
		/// <returns>DataTable</returns>
		public DataTable GetAuditrial(ref DbConnect dbConn, string rec_id)
        {
            #region SQL
            // The claim code is read first, so the audit columns can match the claim's type.
            var dicParam = new Dictionary<string, object>() { { "REC_ID", rec_id } };
            var qry = "select medical_code from medical where rec_id = " + dbConn.ParamSyntax + "REC_ID";
            var claimCode = "";
            dbConn.ExecuteScalar(qry, false, ref claimCode, dicParam);
            var showColumn = "";

            // The code is trimmed before matching. Unknown or empty codes add no extra columns,
            // leaving only actor, mail id, action and time.
            switch (claimCode.Trim())
            {
                case "MEDICAL":
                    showColumn = @",CURRENCY3 as [Amount($)]
                                    ,EXG_RATE as [Exchange Rate]
                                    ,EMPLOYER_AMOUNT as [Reimbursable Amount($)]";
                    break;
                case "TRANS":
                    showColumn = @",CURRENCY3 as [Amount with GST]
                                    ,Claim_Amount as [Claimable Amount]";
                    break;
                case "HOSPITAL":
                    showColumn = @",CURRENCY3 as [Ward Amount Reimbursable($)]
                                    ,CURRENCY4 as [Other Charges($)]
                                    ,CURRENCY5 as [Other Charges Reimbursable($)]
                                    ,EMPLOYER_AMOUNT as [Total to be Reimbursed($)]";
                    break;
                default:
                    break;
            }
            // The employee name is shown as By when the actor is an employee, otherwise the raw
            // actor value.
            qry = @"select a.*,isnull(e.emp_name,a.actor) as [By] from (select actor,mail_id as [Mail ID],Action,send_on as [Date/Time] 
                    " + showColumn + @" from clm_auditrial where rec_id = " + dbConn.ParamSyntax + @"REC_ID) 
                    a left join employee e  on a.actor = e.emp_no";
            dbConn.OpenTable(qry, "auditrial", dicParam);
            var dt = dbConn.dbDataSet.Tables["auditrial"];
            // The actor column is needed only for the join. It is dropped before returning when
            // the table was loaded.
            if (dt != null) dt.Columns.Remove("actor");
            #endregion
            return dbConn.dbDataSet.Tables["auditrial"];
        }

		/// <summary>
		/// Get Claim Audit Trial
		/// </summary>
		/// <param name="dbConn">DbConnect class</param>
		/// <param name="sClaimCode">claim code</param>
		/// <param name="sRecIds">record ids</param>
		/// <returns>DataTable</returns>
		public DataTable GetAuditrial1(ref DbConnect dbConn, string sClaimCode, List<string> sRecIds)
        {
            var showColumn = "";

		    // Unlike GetAuditrial, the caller supplies the claim code, and it is matched without
		    // trimming.
		    switch (sClaimCode)
            {
			    case "MEDICAL":
				    showColumn = @",CURRENCY3 as [Amount($)]
                                    ,EXG_RATE as [Exchange Rate]
                                    ,EMPLOYER_AMOUNT as [Reimbursable Amount($)]";
			        break;
			    case "TRANS":
				    showColumn = @",CURRENCY3 as [Amount with GST]
                                    ,CLAIM_AMOUNT as [Claimable Amount]";
			        break;
			    case "HOSPITAL":
				    showColumn = @",CURRENCY3 as [Ward Amount Reimbursable($)]
                                    ,CURRENCY4 as [Other Charges($)]
                                    ,CURRENCY5 as [Other Charges Reimbursable($)]
                                    ,EMPLOYER_AMOUNT as [Total to be Reimbursed($)]";
			        break;
			    default:
			        break;
		    }

		    // REC_ID is kept in the result so rows from several records can be told apart. ACTOR
		    // is removed after the join, as in GetAuditrial.
		    var qry = @"select A.*,isnull(E.EMP_NAME,A.ACTOR) as [By] from (select REC_ID,ACTOR,MAIL_ID as [Mail ID],ACTION,SEND_ON as [Date/Time] " + showColumn + @" from CLM_AUDITRIAL where REC_ID in ({0})) 
            A left join EMPLOYEE E  on A.ACTOR = E.EMP_NO";

		    var dicParam = new Dictionary<string, object>();
		    var lstRecParams = new List<string>();
		    // Each record id is bound under its own numbered parameter, and an empty list becomes
		    // IN (''), keeping the statement well-formed.
		    for (var i = 0; i < sRecIds.Count; i++)
		    {
		        dicParam.Add("REC_ID" + i, sRecIds[i]);
		        lstRecParams.Add(dbConn.ParamSyntax + "REC_ID" + i);
		    }

		    qry = string.Format(qry, lstRecParams.Count > 0 ? string.Join(",", lstRecParams) : "''");

            // The OpenTable result is not checked. The table is looked up by name, and the column
            // removal runs only when the table exists.
            dbConn.OpenTable(qry, "auditrial", dicParam);
		    var dt = dbConn.dbDataSet.Tables["auditrial"];
		    if (dt != null) dt.Columns.Remove("ACTOR");
		    return dbConn.dbDataSet.Tables["auditrial"];
		}

    }
}
