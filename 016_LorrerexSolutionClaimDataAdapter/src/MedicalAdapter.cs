/*
 * Reads and writes claim rows in the MEDICAL table, and for travel-request screens in TRV_TRANS
 * and TRV_TRANS_DTL, by building SQL text and running it through the Open, ExecuteScalar and
 * ExecuteNonQuery helpers. The three overrides turn a MedicalParam into a select list, a list of
 * condition fragments with matching parameter values, and an ORDER BY list. The public methods
 * build whole statements themselves: claim-card listings for owners, pending approvers and
 * approval history, single and batch record lookups, approver reassignment, submission-date
 * syncing, and row-by-row insert, update and delete. Values enter the SQL in one of two ways: as
 * named parameters, written with DbConnToken.ParamSyntax and collected in a conditions dictionary,
 * or as quoted literals with single quotes doubled. DbConnToken also supplies the integer cast
 * type and the DbSource value that selects the date-formatting SQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    /// <summary>
    /// Every override casts its IParam to MedicalParam, so passing any other parameter type throws
    /// InvalidCastException. Many public queries name MEDICAL literally. GetEmpMedicalField, Delete
    /// and the generated insert and update statements use the TableName property instead.
    /// </summary>
    public sealed class MedicalAdapter : BaseAdapter
    {
        /// <summary>
        /// Settable, so the TableName-based statements can be pointed at another table; queries
        /// that spell out MEDICAL ignore it.
        /// </summary>
        public override string TableName { get; set; } = "MEDICAL";

        public MedicalAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        #region override
        /// <summary>
        /// Maps MedicalParam.Field to a select list. A Field value with no case here keeps the
        /// default of every column. Aggregate cases alias their result so callers can read it by
        /// name; Count and CountTransNo share the COUNT_TRANS_NO alias, so a reader of that column
        /// works with either.
        /// </summary>
        public override string GetField(IParam iparam)
        {
            MedicalParam param = (MedicalParam)iparam;
            string query = "*";

            switch (param.Field)
            {
                case MedicalParam.Fields.Max:
                    query = "DATE_SERIALNUM,MEDICAL_CODE,TRANS_NO,REC_ID,EMPLOYER_AMOUNT,STATUS,CLAIM_APPROVED,MEDICAL_DATE \n";    
                    break;
                case MedicalParam.Fields.Count:
                    query = "count(*) as COUNT_TRANS_NO \n";
                    break;
                case MedicalParam.Fields.CountTransNo:
                    query = "count(distinct TRANS_NO) as COUNT_TRANS_NO \n";
                    break;
                case MedicalParam.Fields.CountStatus:
                    query = "count(distinct STATUS) as COUNT_STATUS \n";
                    break;
                case MedicalParam.Fields.TotalEmployerAmount:
                    query = "sum(EMPLOYER_AMOUNT) as TOTAL_EMPLOYER_AMOUNT \n";
                    break;
                // The generic CURRENCY3 column is summed under the TOTAL_MILEAGE alias, and
                // CURRENCY2 below under OTHOURS.
                case MedicalParam.Fields.TotalMileage:
                    query = "sum(CURRENCY3) as TOTAL_MILEAGE \n";
                    break;
                case MedicalParam.Fields.Id:
                    query = "REC_ID \n";
                    break;
                case MedicalParam.Fields.Status:
                    query = "STATUS \n";
                    break;
                case MedicalParam.Fields.CurrentSupervisor:
                    query = "CURR_SUP_NO \n";
                    break;
                case MedicalParam.Fields.CheckAmend:
                    query = "CLAIM_APPROVED \n";
                    break;
                case MedicalParam.Fields.TransNoLatest:
                    // untuk user yg jalankan dalam satu tempoh masa, maka akan dapat transno yg terkini
                    query = "MEDICAL_DATE,APPLY_DATE,TRANS_NO,STATUS,CLAIM_APPROVED,CURR_SUP_NO \n";
                    break;
                case MedicalParam.Fields.Othours:
                    query = "sum(CURRENCY2) as OTHOURS \n";
                    break;
                case MedicalParam.Fields.DistinctTransNo:
                    query = "distinct TRANS_NO \n";
                    break;
                case MedicalParam.Fields.TravelRequestId:
                    query = "TRAVEL_REQ_TRANS_NO \n";
                    break;
                case MedicalParam.Fields.Dependant:
                    // The correlated subquery fetches EMP_NAME for each row's EMPCODE. It yields
                    // null when no employee matches, and it must find at most one EMPLOYEE row per
                    // EMP_NO.
                    query = "EMPCODE,(select EMP_NAME from EMPLOYEE where EMP_NO=EMPCODE) as EMP_NAME,MEDICAL_CODE,SUBCODE,TRANS_NO,MEDICAL_DATE,BILL_NO,RECEIPT_AMOUNT,EMPLOYER_AMOUNT,EXCEEDED_AMOUNT \n";
                    break;
                case MedicalParam.Fields.Medical:
                    // STATUS is cast to the provider's integer type with null read as 0. EE_DEP is
                    // returned twice, the second time under the DEPENDANT alias.
                    query = "EMPCODE,MEDICAL_CODE,SUBCODE,MEDICAL_DATE,APPROVED_DATE,TRANS_NO,REMARK,RECEIPT_AMOUNT,GST_AMOUNT,EMPLOYER_AMOUNT, REJECTED_LEVEL,CLAIM_APPROVED," 
                              + "isnull(cast(STATUS as " + this.DbConnToken.GetSqlIntegerDataType() + "),0) as STATUS,CLAIM_APPROVED,EE_DEP,EE_DEP as DEPENDANT";
                    break;
                case MedicalParam.Fields.DistinctReceiptNo:
                    query = "distinct BILL_NO \n";
                    break;
            }
            return query;
        }

        /// <summary>
        /// Adds one WHERE fragment per populated filter to queries. For parameterised fragments it
        /// also adds the value to conditions under the name written after the {0} marker, so the
        /// two collections must stay in step. conditions.Add throws on a repeated key, so these
        /// pairs cannot be set together: TransNo with NotTransNo, RecordId with NotRecordId, Level
        /// with GreaterStatus, and GreaterReceiptDate with GreaterEqualReceiptDate.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            MedicalParam param = (MedicalParam)iparam;

            // Id filters on DATE_SERIALNUM, not on REC_ID.
            if (param.Query.Id.HasValue)
            {
                conditions.Add("DATE_SERIALNUM", param.Query.Id);
                queries.Add("DATE_SERIALNUM={0}DATE_SERIALNUM \n");
            }

            // Year and month are matched separately, so ReceiptMonth alone matches that month in
            // every year.
            if (param.Query.ReceiptYear.HasValue)
            {
                conditions.Add("YEAR", param.Query.ReceiptYear);
                queries.Add("year(MEDICAL_DATE)={0}YEAR \n");
            }

            if (param.Query.ReceiptMonth.HasValue)
            {
                conditions.Add("MONTH", param.Query.ReceiptMonth);
                queries.Add("month(MEDICAL_DATE)={0}MONTH \n");
            }

            if (!string.IsNullOrEmpty(param.Query.TransNo))
            {
                conditions.Add("TRANS_NO", param.Query.TransNo);
                queries.Add("TRANS_NO={0}TRANS_NO \n");
            }

            // Creates one named parameter per list entry: TRANS_NO_0, TRANS_NO_1 and so on. For
            // three entries the fragment is TRANS_NO in (pTRANS_NO_0,pTRANS_NO_1,pTRANS_NO_2),
            // where p is DbConnToken.ParamSyntax. Each value is trimmed before binding, so a null
            // entry throws on Trim.
            if (param.Query.InTransNo != null && param.Query.InTransNo.Count > 0)
            {
                string paramSyntax = "";
                for (int i = 0; i < param.Query.InTransNo.Count; i++)
                {
                    if (paramSyntax == "")
                        paramSyntax = this.DbConnToken.ParamSyntax + "TRANS_NO_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        paramSyntax = paramSyntax + "," + this.DbConnToken.ParamSyntax + "TRANS_NO_" + i.ToString(CultureInfo.InvariantCulture);
                    conditions.Add("TRANS_NO_" + i.ToString(CultureInfo.InvariantCulture), param.Query.InTransNo[i].Trim());
                }
                queries.Add("TRANS_NO in (" + paramSyntax + ")  \n");
            }
            if (!string.IsNullOrEmpty(param.Query.NotTransNo))
            {
                conditions.Add("TRANS_NO", param.Query.NotTransNo);
                queries.Add("TRANS_NO<>{0}TRANS_NO \n");
            }

            if (!string.IsNullOrEmpty(param.Query.RecordId))
            {
                conditions.Add("REC_ID", param.Query.RecordId);
                queries.Add("REC_ID={0}REC_ID \n");
            }

            // Uses the same numbered-parameter scheme as InTransNo, with names REC_ID_0, REC_ID_1
            // and so on. The prefixes differ, so both lists can be set together without key
            // clashes.
            if (param.Query.InRecordId != null && param.Query.InRecordId.Count > 0)
            {
                string paramSyntax = "";
                for (int i = 0; i < param.Query.InRecordId.Count; i++)
                {
                    if (paramSyntax == "")
                        paramSyntax = this.DbConnToken.ParamSyntax + "REC_ID_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        paramSyntax = paramSyntax + "," + this.DbConnToken.ParamSyntax + "REC_ID_" + i.ToString(CultureInfo.InvariantCulture);
                    conditions.Add("REC_ID_" + i.ToString(CultureInfo.InvariantCulture), param.Query.InRecordId[i].Trim());
                }
                queries.Add("REC_ID in (" + paramSyntax + ")  \n");
            }

            if (!string.IsNullOrEmpty(param.Query.NotRecordId))
            {
                conditions.Add("REC_ID", param.Query.NotRecordId);
                queries.Add("REC_ID<>{0}REC_ID \n");
            }

            // EmpNo, TravelExpenseId, ClaimCode, SubClaim and CurrentSupervisor each match their
            // column exactly against a bound value.
            if (!string.IsNullOrEmpty(param.Query.EmpNo))
            {
                conditions.Add("EMPCODE", param.Query.EmpNo);
                queries.Add("EMPCODE={0}EMPCODE \n");
            }

            if (!string.IsNullOrEmpty(param.Query.TravelExpenseId))
            {
                conditions.Add("TRAVEL_REQ_TRANS_NO", param.Query.TravelExpenseId);
                queries.Add("TRAVEL_REQ_TRANS_NO={0}TRAVEL_REQ_TRANS_NO \n");
            }

            if (!string.IsNullOrEmpty(param.Query.ClaimCode))
            {
                conditions.Add("MEDICAL_CODE", param.Query.ClaimCode);
                queries.Add("MEDICAL_CODE={0}MEDICAL_CODE \n");
            }

            if (!string.IsNullOrEmpty(param.Query.SubClaim))
            {
                conditions.Add("SUBCODE", param.Query.SubClaim);
                queries.Add("SUBCODE={0}SUBCODE \n");
            }

            if (!string.IsNullOrEmpty(param.Query.CurrentSupervisor))
            {
                conditions.Add("CURR_SUP_NO", param.Query.CurrentSupervisor);
                queries.Add("CURR_SUP_NO={0}CURR_SUP_NO \n");
            }

            // Level is compared with STATUS as stored, with no integer cast, unlike GreaterStatus
            // below.
            if (!string.IsNullOrEmpty(param.Query.Level))
            {
                conditions.Add("STATUS", param.Query.Level);
                queries.Add("STATUS={0}STATUS \n");
            }

            // For BILL_NO here and PROCESS_STATE below, only the column side is upper-cased; the
            // bound value is passed as given.
            if (!string.IsNullOrEmpty(param.Query.ReceiptNo))
            {
                conditions.Add("BILL_NO", param.Query.ReceiptNo);
                queries.Add("upper(BILL_NO)={0}BILL_NO \n");
            }

            if (!string.IsNullOrEmpty(param.Query.ProcessState))
            {
                conditions.Add("PROCESS_STATE", param.Query.ProcessState);
                queries.Add("upper(PROCESS_STATE)={0}PROCESS_STATE \n");
            }

            // Compares the integer-cast status, with null read as 0, against the bound value, so
            // GreaterStatus 1 keeps statuses 2 and above.
            if (!string.IsNullOrEmpty(param.Query.GreaterStatus))
            {
                conditions.Add("STATUS", param.Query.GreaterStatus);
                queries.Add("isnull(cast(STATUS as " + this.DbConnToken.GetSqlIntegerDataType() + "),0)>{0}STATUS \n");
            }

            // CustomField serves both as the column name in the SQL text and as the parameter key,
            // so it must be a plain column identifier. The fragment is added only when CustomValue
            // is also non-empty.
            if (!string.IsNullOrEmpty(param.Query.CustomField) && !string.IsNullOrEmpty(param.Query.CustomValue))
            {
                conditions.Add(param.Query.CustomField, param.Query.CustomValue);
                queries.Add(param.Query.CustomField + "={0}" + param.Query.CustomField + " \n");
            }

            if (param.Query.ReceiptDate.HasValue)
            {
                conditions.Add("MEDICAL_DATE", param.Query.ReceiptDate);
                queries.Add("MEDICAL_DATE={0}MEDICAL_DATE \n");
            }

            // The strict and inclusive lower bounds both bind MEDICAL_DATE_G, while the upper
            // bound uses MEDICAL_DATE_L. A range made of GreaterEqualReceiptDate and
            // LessEqualReceiptDate therefore binds two separate values.
            if (param.Query.GreaterReceiptDate.HasValue)
            {
                conditions.Add("MEDICAL_DATE_G", param.Query.GreaterReceiptDate);
                queries.Add("MEDICAL_DATE>{0}MEDICAL_DATE_G \n");
            }

            if (param.Query.GreaterEqualReceiptDate.HasValue)
            {
                conditions.Add("MEDICAL_DATE_G", param.Query.GreaterEqualReceiptDate);
                queries.Add("MEDICAL_DATE>={0}MEDICAL_DATE_G \n");
            }

            if (param.Query.LessEqualReceiptDate.HasValue)
            {
                conditions.Add("MEDICAL_DATE_L", param.Query.LessEqualReceiptDate);
                queries.Add("MEDICAL_DATE<={0}MEDICAL_DATE_L \n");
            }

            // The apply-date bounds use their own APPLY_DATE_G and APPLY_DATE_L keys, so they
            // combine with the receipt-date bounds without clashing.
            if (param.Query.GreaterEqualApplyDate.HasValue)
            {
                conditions.Add("APPLY_DATE_G", param.Query.GreaterEqualApplyDate);
                queries.Add("APPLY_DATE>={0}APPLY_DATE_G \n");
            }

            if (param.Query.LessEqualApplyDate.HasValue)
            {
                conditions.Add("APPLY_DATE_L", param.Query.LessEqualApplyDate);
                queries.Add("APPLY_DATE<={0}APPLY_DATE_L \n");
            }

            // The custom date range applies its bounds to whichever column CustomField names,
            // through the fixed START_DATE and END_DATE keys. If CustomValue is also set, an
            // equality on the same column is added as well.
            if (!string.IsNullOrEmpty(param.Query.CustomField) && param.Query.GreaterEqualCustomDate.HasValue)
            {
                conditions.Add("START_DATE", param.Query.GreaterEqualCustomDate);
                queries.Add(param.Query.CustomField + ">={0}START_DATE \n");
            }

            if (!string.IsNullOrEmpty(param.Query.CustomField) && param.Query.LessEqualCustomDate.HasValue)
            {
                conditions.Add("END_DATE", param.Query.LessEqualCustomDate);
                queries.Add(param.Query.CustomField + "<={0}END_DATE \n");
            }

            // From here on the flags add literal fragments with no bound value. DraftClaim keeps
            // rows whose STATUS is empty or null.
            if (param.Query.DraftClaim)
            {
                queries.Add("(STATUS='' or STATUS is null) \n");
            }

            // PendingClaim keeps rows with no decision yet. PendingOrApprovedClaim also admits
            // approved rows (1) and excludes only rejected rows (0).
            if (param.Query.PendingClaim)
            {
                queries.Add("CLAIM_APPROVED is null \n");
            }

            if (param.Query.PendingOrApprovedClaim)
            {
                queries.Add("(CLAIM_APPROVED is null or CLAIM_APPROVED=1) \n");
            }

            if (param.Query.StatusGreaterZero)
            {
                queries.Add("isnull(cast(STATUS as " + this.DbConnToken.GetSqlIntegerDataType() + "),0)>0 \n");
            }

            // Keeps rows whose MEDICAL_DATE text shares its first seven characters with the text
            // of the server clock's now().
            if (param.Query.IsEqualServerDate)
            {
                queries.Add("left(cast(MEDICAL_DATE as SQL_VARCHAR),7)=(select left(cast(now() as SQL_VARCHAR),7) from system.iota) \n");
            }

            if (param.Query.IsNullSubmitted)
            {
                queries.Add("(SUBMITTED_BY='' or SUBMITTED_BY is null) \n");      
            }

            // Approved is read through ToBoolean. The true and false branches exclude each other,
            // and a null Approved adds neither.
            if (param.Query.Approved != null && param.Query.Approved.ToBoolean() == true)
            {
                queries.Add("CLAIM_APPROVED=1 \n");
            }

            if (param.Query.Approved != null && param.Query.Approved.ToBoolean() == false)
            {
                queries.Add("CLAIM_APPROVED=0 \n");
            }

            if (param.Query.Copied.HasValue)
            {
                conditions.Add("IS_COPIED", param.Query.Copied);
                queries.Add("IS_COPIED={0}IS_COPIED \n");
            }

            // Base.SubQuery is wrapped in parentheses and added as one more fragment, so any
            // or-clauses inside it stay grouped.
            if (!string.IsNullOrEmpty(param.Base.SubQuery))
            {
                queries.Add(" (" + param.Base.SubQuery + ") \n ");
            }
        }

        /// <summary>
        /// Returns the ORDER BY list for the chosen OrderBys value, or an empty string when none
        /// matches. CreatedDatetimeDesc sorts by DATE_SERIALNUM descending. ClaimSub needs a
        /// SORT_NO column in the queried table.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            MedicalParam param = (MedicalParam)iparam;
            string query = string.Empty;
            switch (param.OrderBy)
            {
                case MedicalParam.OrderBys.Id:
                    query = "ID \n";
                    break;
                case MedicalParam.OrderBys.RecordId:
                    query = "REC_ID \n";
                    break;
                case MedicalParam.OrderBys.ClaimSub:
                    query = "SORT_NO,SUBCODE,REC_ID \n";
                    break;
                case MedicalParam.OrderBys.CreatedDatetimeDesc:
                    query = "DATE_SERIALNUM DESC \n";
                    break;
            }
            return query;
        }
        #endregion

        #region public method

        /// <summary>
        /// Returns one column from the employee's most recent approved claim for the given claim
        /// code: the query takes the top 1 row by MEDICAL_DATE descending among rows with
        /// CLAIM_APPROVED=1. fieldName is placed into the SQL text as given, so it must name a
        /// column or expression of TableName.
        /// </summary>
        public string GetEmpMedicalField(string empNo, string claimCode, string fieldName)
        {
            string field = "top 1 " + fieldName + " \n";

            Dictionary<string, object> conditions = new Dictionary<string, object>
            {
                { "EMPCODE", empNo },
                { "MEDICAL_CODE", claimCode }
            };

            // Each fragment names its parameter after the {0} marker using the same key as in
            // conditions; JoinQuery combines the list into the condition part of the statement.
            List<string> queries = new List<string>
            {
                "EMPCODE={0}EMPCODE \n",
                "MEDICAL_CODE={0}MEDICAL_CODE \n",
                "CLAIM_APPROVED=1 \n"  
            };

            string query = "select " + field + " from " + TableName + " " + JoinQuery(queries) + " order by MEDICAL_DATE desc \n";

            string result =  ExecuteScalar(query, conditions).ToTrim();

            return result;
        }

        /// <summary>
        /// Loads the rows of one transaction for the claim card. It picks the table from the travel
        /// flags, then narrows rows by record ids, approval state, level and approver.
        /// prm.ColumnName supplies the select list, which fills the {0} placeholder at the end.
        /// </summary>
        public DataTable GetClaimCard(TransQueryItem prm)
        {
            // Change table name if travel request
            string tblName = prm.IsTravelRequest ? "TRV_TRANS" : "MEDICAL";
            // Approved, RecordId and SupNo are cleared on the caller's own prm, so the item keeps
            // those empty values after the call. The filters below then take the no-record,
            // no-approval branch.
            if (prm.IsTravelRequestDetail)
            {
                tblName = "TRV_TRANS_DTL";   // Override current selected table name for travel request sub category listing sequence
                prm.Approved = string.Empty;
                prm.RecordId = string.Empty;
                prm.SupNo = string.Empty;                
            }

            Dictionary<string, object> conditions = new Dictionary<string, object>
            {
                { "TRANS_NO", prm.TransNo }
            };

            // rep, the supervisor number after ToReplace, goes into the SQL text as a quoted
            // literal in the supervisor branches below.
            string rep = Lorrerex.Solution.Claim.Core.Extensions.ToReplace(prm.SupNo);  // Just to prevent SQL Injection. Get values from property into variable.
            string level = prm.Level;
            string recordId = prm.RecordId;
            string approved = prm.Approved;
            string[] column = prm.ColumnName;

            string query = "SELECT {0} FROM " + tblName + " WHERE TRANS_NO=" + this.DbConnToken.ParamSyntax + "TRANS_NO ";

            // recordId holds either one id or several ids joined by '@'.
            if (!string.IsNullOrEmpty(recordId))
            {
                string whereIdsStr = string.Empty;
                // If user select only specific row to be view, include it in the query
                string[] whereIds = recordId.Split(new[] { '@' });
                // Splits on '@', drops empty pieces, wraps each id in single quotes with inner
                // quotes doubled, and adds a trailing comma that the next line removes. For R1@R2@
                // the pieces are R1, R2 and an empty one, which gives 'R1','R2'. A recordId made
                // only of '@' leaves an empty string; Substring then receives length -1 and
                // throws.
                whereIdsStr = whereIds.Where(t => !string.IsNullOrEmpty(t)).Aggregate(whereIdsStr, (current, t) => current + ("'" + t.Replace("'", "''") + "',"));
                whereIdsStr = whereIdsStr.Substring(0, whereIdsStr.Length - 1);  // Remove last char
                
                // Combine both condition, 1) if view current supervisor record, 2) if view specific record
                if (!string.IsNullOrEmpty(approved) && !string.IsNullOrEmpty(recordId))
                {                    
                    if (recordId.Contains("@"))  // View selected record - free without condition check
                        query += "and REC_ID in (" + whereIdsStr + ") ";
                    else  // If not, it mean is to view from approval flow, check the claim status &  approval level                   
                        query += "and CLAIM_APPROVED=" + (approved.EqualsIngoreCase("TRUE") == true ? "1" : "0") + " and (CURR_SUP_NO='" + rep + "' or CURR_STANDIN='" + rep + "') ";
                }
                else
                {                                        
                    // With no approval state, the id list is applied only when level is empty; a
                    // non-empty level leaves only the TRANS_NO filter.
                    if (string.IsNullOrEmpty(level) && !string.IsNullOrEmpty(recordId))
                        query += "and REC_ID in (" + whereIdsStr + ") ";
                }
            }
            else
            {
                
                // No record ids: an approval state filters on the stored decision, where TRUE (any
                // case) gives 1 and any other value gives 0.
                if (!string.IsNullOrEmpty(approved))
                    query += "and CLAIM_APPROVED=" + (approved.EqualsIngoreCase("TRUE") == true ? "1 " : "0 ");
                else
                {                    
                    if (level == "0") // Show all transaction in Draft
                        query += "and (STATUS='' or STATUS is null) ";
                    else if (string.IsNullOrEmpty(level) && string.IsNullOrEmpty(rep))
                        query += "and CLAIM_APPROVED is null ";
                    else
                    {                       
                        if (!string.IsNullOrEmpty(rep))                        
                            query += "and (CURR_SUP_NO='" + rep + "' or CURR_STANDIN='" + rep + "') ";                        
                        else
                            query += "and CLAIM_APPROVED is null and isnull(cast(STATUS as "+ this.DbConnToken.GetSqlIntegerDataType() +"),0)>0 ";
                    }
                }
            }

            // Rejected listings get REASON_REJECTION appended. Array.Resize allocates a new array
            // for the local column variable, so prm.ColumnName keeps its original contents.
            if (!string.IsNullOrEmpty(approved) && approved.EqualsIngoreCase("FALSE"))
            {
                Array.Resize(ref column, column.Length + 1);
                column[column.Length - 1] = "REASON_REJECTION";
            }

            // Travel expense and travel request detail rows are ordered by SORT_NO before REC_ID,
            // so the queried table must have SORT_NO in those cases.
            query += prm.IsTravelExpense || prm.IsTravelRequestDetail ? "order by SORT_NO,REC_ID" : "order by REC_ID";
            // Fills {0} with the comma-joined column names, last of all, after every filter has
            // been appended.
            query = string.Format(query, string.Join(",", column));

            return Open(query, "ClaimData", conditions);
        }

        /// <summary>
        /// Lists the claim transactions visible to the login user, one row per transaction with
        /// summed amounts. Three nested selects do the work. The innermost joins MEDICAL to its MED
        /// code and employee and applies every filter. The middle one groups by transaction and
        /// sums amounts rounded to two decimals. The outer one adds FIRST_ID, the lowest
        /// DATE_SERIALNUM in that transaction, and then sorts.
        /// </summary>
        public DataTable GetClaimCardGroup(TransQueryItem prm)
        {
            // statusCode comes from DataUtil.GetQueryStatus and, when non-empty, is appended
            // verbatim after ' and '.
            string statusCode = DataUtil.GetQueryStatus(prm.Status);

            Dictionary<string, object> conditions = new Dictionary<string, object>();
            // The optional TRAVEL_REQ_TRANS_NO column is added in three places, the middle select,
            // the inner select and the GROUP BY, under the same pair of flags. Changing one
            // without the others leaves the grouping and the select list out of step.
            string query = "SELECT TBL.* ,(SELECT TOP 1 SM.DATE_SERIALNUM FROM MEDICAL SM WHERE SM.TRANS_NO = TBL.TRANS_NO ORDER BY DATE_SERIALNUM ) AS FIRST_ID " +
                                $" FROM ( select APPLY_DATE,EMPCODE,EMP_NAME,EMP_ALIAS,TRANS_NO,MEDICAL_CODE,STATUS_CODE,sum(round(CLAIM_AMOUNT,2)) as TOTAL,sum(round(EMPLOYER_AMOUNT,2)) as ER_AMOUNT," +
                                $"CLAIM_TYPE,CLAIM_APPROVED,STATUS,SUBMITTED_BY,LAST_ACTION_BY,APPROVED_DATE,SUBMITTED_DATE ";
            // To add travel request column
            if (prm.IsEnableTravelRequest && prm.IsTravelExpense) 
                query += ",TRAVEL_REQ_TRANS_NO ";

            // APPLY_DATE is rebuilt from TRANS_NO by joining characters 5-6, 3-4 and 1-2 with
            // slashes, so a TRANS_NO beginning 240315 gives 15/03/24.
            query += "from (select substring(TRANS_NO,5,2) +  '/' + substring(TRANS_NO,3,2) + '/' +  left(TRANS_NO,2) as APPLY_DATE," +
                     "EMPCODE,EMP.EMP_NAME,EMP.EMP_ALIAS,TRANS_NO,MEDICAL_CODE,CLAIM_AMOUNT,EMPLOYER_AMOUNT, ";
            
            query += "CMED.[DESC] as CLAIM_TYPE,CLAIM_APPROVED,STATUS,STATUS_CODE,SUBMITTED_BY,LAST_ACTION_BY,APPROVED_DATE";
            // Each DbSource value appends its own SUBMITTED_DATE expression, and a value other
            // than 1, 2 or 3 adds none. Convert style 103 renders the datetime as dd/mm/yyyy text.
            switch (this.DbConnToken.DbSource)
            {
                case 1:
                    query += ",convert(varchar, SUBMITTED_DATETIME,103) as SUBMITTED_DATE ";
                    break;
                case 2: // Oracle not supported yet
                    query += ",convert(varchar, SUBMITTED_DATETIME,103) as SUBMITTED_DATE ";
                    break;
                case 3:
                    query += ",cast(SUBMITTED_DATETIME AS SQL_DATE) as SUBMITTED_DATE ";
                    break;
            }

            // To add travel request column
            if (prm.IsEnableTravelRequest && prm.IsTravelExpense)
                query += ",TRAVEL_REQ_TRANS_NO ";

            // CODE is inner-joined on the MED category, so claims whose code has no MED entry are
            // dropped. EMPLOYEE is left-joined; a row with no matching employee has a null
            // TERMINATION_DATE and still passes the termination filter below.
            query += "from MEDICAL inner join CODE CMED on (MEDICAL.MEDICAL_CODE=CMED.CODE) and CMED.CATEGORY='MED' ";
            query += "left join EMPLOYEE EMP on MEDICAL.EMPCODE=EMP.EMP_NO ";
           
            // 'where 1=1' lets every later filter start with 'and'.
            query += "where 1=1 ";
            // Users who are neither admin nor entry officer see only their own claims, bound
            // through the LOGIN_USER parameter.
            if (!prm.IsAdmin&&!prm.IsEntryOfficer)
            {
                conditions.Add("LOGIN_USER", prm.LoginUser);
                query = query + "and EMPCODE=" + this.DbConnToken.ParamSyntax + "LOGIN_USER ";
            }
            // Every '[' in RoleQuery becomes 'EMP.[', which qualifies its bracketed column names
            // with the employee alias; RoleQuery must therefore bracket the employee columns it
            // refers to.
            if (!string.IsNullOrEmpty(prm.RoleQuery))
                query = query + "and (" + prm.RoleQuery.Replace("[", "EMP.[") + ") ";  // For resigned emp case

            // TerminationDate is written as a yyyy-MM-dd literal. Employees terminated on or after
            // that date, or never terminated, remain.
            query = query + "and (EMP.TERMINATION_DATE>='" + prm.TerminationDate.ToString("yyyy-MM-dd") + "' or EMP.TERMINATION_DATE is null) ";

            // A set LoginDate limits MEDICAL_DATE to that calendar year; for example, 2024 gives
            // 2024-01-01 to 2024-12-31 inclusive, written as literals.
            if (prm.LoginDate.ToDateTime() != DateTime.MinValue)
                query = query + "and (MEDICAL_DATE>='" + prm.LoginDate.Year + "-01-01' and MEDICAL_DATE<='" + prm.LoginDate.ToDateTime().Year + "-12-31') ";
            if (!string.IsNullOrEmpty(statusCode))
                query = query + " and " + statusCode;
            // EmpNos and ClaimCodes become quoted IN lists through EscapeList, which doubles
            // single quotes and supplies the separators between items.
            if (prm.EmpNos != null && prm.EmpNos.Count > 0)
                query = query + "and EMPCODE in ('" + EscapeList(prm.EmpNos) + "') ";
            if (prm.ClaimCodes != null && prm.ClaimCodes.Count > 0)
                query = query + "and MEDICAL_CODE in ('" + EscapeList(prm.ClaimCodes) + "') ";
            if (!string.IsNullOrEmpty(prm.TransNo))
            {
                conditions.Add("TRANS_NO", prm.TransNo);
                query = query + "and TRANS_NO=" + this.DbConnToken.ParamSyntax + "TRANS_NO ";
            }
            // The like filters wrap the value in % on both sides, so LikeTransNo 0315 matches any
            // TRANS_NO that contains it.
            if (!string.IsNullOrEmpty(prm.LikeTransNo))
            {
                conditions.Add("LIKE_TRANS_NO", "%" + prm.LikeTransNo + "%");
                query = query + "and TRANS_NO like " + this.DbConnToken.ParamSyntax + "LIKE_TRANS_NO ";
            }
            if (!string.IsNullOrEmpty(prm.RequestId))
            {
                conditions.Add("TRAVEL_REQ_TRANS_NO", prm.RequestId);
                query = query + "and TRAVEL_REQ_TRANS_NO=" + this.DbConnToken.ParamSyntax + "TRAVEL_REQ_TRANS_NO ";
            }
            if (!string.IsNullOrEmpty(prm.LikeRequestId))
            {
                conditions.Add("LIKE_REQ_TRANS_NO", "%" + prm.LikeRequestId + "%");
                query = query + "and TRAVEL_REQ_TRANS_NO like " + this.DbConnToken.ParamSyntax + "LIKE_REQ_TRANS_NO ";
            }

            // To add travel request column
            if (prm.IsEnableTravelRequest)
            {
                // The expense view keeps only the claim code flagged IS_REQUEST_EXP_FORM=1, and
                // the normal view excludes it. Both compare against a scalar subquery, so it must
                // find at most one flagged MED code. With none flagged, the comparison is null and
                // both views return no rows.
                if (prm.IsTravelExpense)
                    query += "and MEDICAL.MEDICAL_CODE=(select CODE from CODE where CATEGORY='MED' and IS_REQUEST_EXP_FORM=1) ";
                else
                    query += "and MEDICAL.MEDICAL_CODE<>(select CODE from CODE where CATEGORY='MED' and IS_REQUEST_EXP_FORM=1) ";
            }
            query += ") T group by APPLY_DATE,EMPCODE,EMP_NAME,EMP_ALIAS,MEDICAL_CODE,TRANS_NO,MEDICAL_CODE,CLAIM_APPROVED,STATUS,CLAIM_TYPE,STATUS_CODE,SUBMITTED_BY,LAST_ACTION_BY,APPROVED_DATE, SUBMITTED_DATE ";
            if (prm.IsEnableTravelRequest)
            {
                if (prm.IsTravelExpense)
                    query += ",TRAVEL_REQ_TRANS_NO ";
            }
            // ViewClaimSorting, with semicolons stripped, is used only if IsSortList accepts every
            // comma-separated term; otherwise the listing falls back to newest TRANS_NO first.
            query += " ) TBL WHERE 1 = 1 ";

            // To add sorting
            if (!string.IsNullOrEmpty(prm.ViewClaimSorting) && IsSortList(prm.ViewClaimSorting.Replace(";", "")))
                query += "order by " + prm.ViewClaimSorting.Replace(";", "");
            else
                query += "order by TRANS_NO desc";

            return Open(query, "ClaimData", conditions);
        }

        /// <summary>
        /// Lists transactions waiting for the current approver: rows with no decision yet,
        /// submitted (integer STATUS above 0) and with null STATUS_CODE, grouped per transaction
        /// with rounded amounts summed, then joined to EMPLOYEE for names and filters. The {0}, {1}
        /// and {2} placeholders hold the optional TRAVEL_REQ_TRANS_NO column in the outer select,
        /// the inner select and the GROUP BY, and one string.Format at the end fills all three.
        /// </summary>
        public DataTable GetClaimCardGroupPending(TransQueryItem prm)
        {
            Dictionary<string, object> conditions = new Dictionary<string, object>();

            // CREATE_DATE uses the same TRANS_NO slicing as APPLY_DATE in GetClaimCardGroup, and
            // FIRST_ID uses the same lowest-DATE_SERIALNUM lookup.
            string query = "select substring(TRANS_NO,5,2) +  '/' + substring(TRANS_NO,3,2) + '/' +  left(TRANS_NO,2) as CREATE_DATE,\r\n" +
                "                            (SELECT TOP 1 SM.DATE_SERIALNUM FROM MEDICAL SM WHERE SM.TRANS_NO = T.TRANS_NO ORDER BY DATE_SERIALNUM ) AS FIRST_ID ,\r\n" +
                "                            EMPCODE as EMP_NO,EMP_NAME,EMP_ALIAS,TRANS_NO,TOTAL,ER_AMOUNT,CLAIM_APPROVED,CLAIM_CODE,CLAIM_TYPE,STATUS,STATUS_CODE,SUBMITTED_BY,LAST_ACTION_BY,APPROVED_DATE,SUBMITTED_DATE{0}\r\n" +
                "                            from\r\n" +
                "                            (select EMPCODE,TRANS_NO,sum(round(CLAIM_AMOUNT,2)) as TOTAL,sum(round(EMPLOYER_AMOUNT,2)) as ER_AMOUNT,\r\n" +
                "                            STATUS,STATUS_CODE,CLAIM_APPROVED,MEDICAL.MEDICAL_CODE as CLAIM_CODE,CODE.[DESC] as CLAIM_TYPE,SUBMITTED_BY,LAST_ACTION_BY,APPROVED_DATE";

            // DbSource picks the SUBMITTED_DATE expression here, and the GROUP BY switch further
            // down must pick the matching one. Grouping uses the converted text for sources 1 and
            // 2 and the SUBMITTED_DATE name for source 3.
            switch (this.DbConnToken.DbSource)
            {
                case 1:
                    query += ",convert(varchar, SUBMITTED_DATETIME,103) as SUBMITTED_DATE {1}";
                    break;
                case 2: // Oracle not supported yet
                    query += ",convert(varchar, SUBMITTED_DATETIME,103) as SUBMITTED_DATE {1}";
                    break;
                case 3:
                    query += ",cast(SUBMITTED_DATETIME AS SQL_DATE) as SUBMITTED_DATE {1}";
                    break;
            }

            // Filtering of the ungrouped rows starts here: undecided rows in the MED category.
            query += "from MEDICAL inner join CODE on (MEDICAL.MEDICAL_CODE=CODE.CODE) where CLAIM_APPROVED is null and CODE.CATEGORY='MED' ";

            // To add travel request column
            if (prm.IsEnableTravelRequest)
            {
                if (prm.IsTravelExpense)
                    query += "and MEDICAL.MEDICAL_CODE=(select CODE from CODE where CATEGORY='MED' and IS_REQUEST_EXP_FORM=1) ";
                else
                    query += "and MEDICAL.MEDICAL_CODE<>(select CODE from CODE where CATEGORY='MED' and IS_REQUEST_EXP_FORM=1) ";
            }
            if (!prm.IsAdminApprove)
            {
                if (prm.IsEnableStandIn)
                {
                    switch(prm.ApproverRole)
                    {
                        case "sup":
                            conditions.Add("CURR_SUP_NO", prm.SupNo);
                            query = query + "and CURR_SUP_NO=" + this.DbConnToken.ParamSyntax + "CURR_SUP_NO ";
                            break;
                        case "stin":
                            conditions.Add("CURR_STANDIN", prm.SupNo);
                            query = query + "and CURR_STANDIN=" + this.DbConnToken.ParamSyntax + "CURR_STANDIN ";
                            break;
                        default:
                            conditions.Add("CURR_SUP_NO", prm.SupNo);
                            conditions.Add("CURR_STANDIN", prm.SupNo);
                            query = query + "and (CURR_SUP_NO=" + this.DbConnToken.ParamSyntax + "CURR_SUP_NO or CURR_STANDIN=" + this.DbConnToken.ParamSyntax + "CURR_STANDIN) ";
                            break;
                    }
                }
                else
                {
                    conditions.Add("CURR_SUP_NO", prm.SupNo);
                    query = query + "and CURR_SUP_NO=" + this.DbConnToken.ParamSyntax + "CURR_SUP_NO ";
                }
            }
            // Keeps submitted rows only. STATUS is cast to the provider integer type with null
            // read as 0, so drafts at 0 or null are excluded.
            query += "and (isnull(cast(MEDICAL.STATUS as " + this.DbConnToken.GetSqlIntegerDataType() + "),0)>0) ";

            query += "and STATUS_CODE is null ";
            query += "group by EMPCODE,MEDICAL_CODE,TRANS_NO,STATUS,STATUS_CODE,CLAIM_APPROVED,MEDICAL_CODE,SUBMITTED_BY,LAST_ACTION_BY,APPROVED_DATE";
            // Must mirror the SUBMITTED_DATE expression chosen in the select switch above.
            switch (this.DbConnToken.DbSource)
            {
                case 1:
                    query += ",convert(varchar, SUBMITTED_DATETIME,103)";
                    break;
                case 2: // Oracle not supported yet
                    query += ",convert(varchar, SUBMITTED_DATETIME,103)";
                    break;
                case 3:
                    query += ",SUBMITTED_DATE";
                    break;
            }
            // T is joined to EMPLOYEE E through the WHERE clause below, so transactions whose
            // EMPCODE has no employee row are dropped.
            query += ",CODE.[DESC]{2}) T,EMPLOYEE E ";
            query += "where T.EMPCODE=E.EMP_NO ";
            // Here RoleQuery's bracketed columns are qualified with the E alias.
            if (!string.IsNullOrEmpty(prm.RoleQuery))
                query = query + "and (" + prm.RoleQuery.Replace("[", "E.[") + ") ";  // For resigned emp case

            if (prm.EmpNos != null && prm.EmpNos.Count > 0)
                query = query + " and T.EMPCODE in ('" + EscapeList(prm.EmpNos) + "') ";
            if (prm.ClaimCodes != null && prm.ClaimCodes.Count > 0)
                query = query + " and T.CLAIM_CODE in ('" + EscapeList(prm.ClaimCodes) + "') ";
            // DepartmentCodes filters on the employee's DEPARTMENT_CODE.
            if (prm.DepartmentCodes != null && prm.DepartmentCodes.Count > 0)
                query = query + " and E.DEPARTMENT_CODE in ('" + EscapeList(prm.DepartmentCodes) + "') ";

            // Each MapFieldGrouping item adds E.<Field> in (...) built from its non-empty values,
            // quoted with single quotes doubled. For values KL and O'X the list is ('KL','O''X').
            // Items whose Values is null, or holds only empty values, add nothing. Field goes into
            // the SQL unquoted and must name an EMPLOYEE column.
            foreach (MapFieldItem item in prm.MapFieldGrouping??new List<MapFieldItem>())
            {
                if (item.Values == null)
                    continue;
                string valueItem = "";
                foreach (string val in item.Values)
                {
                    if (string.IsNullOrEmpty(val))
                        continue;
                    if (valueItem != "")
                        valueItem += ",";
                    valueItem = valueItem + "'" + val.Replace("'", "''") + "'";
                }
                if (!string.IsNullOrEmpty(valueItem))
                    query = query + "and E."+item.Field+" in (" + valueItem + ") \n";
            }

            // From here on, filters apply to the grouped rows through the T alias.
            if (!string.IsNullOrEmpty(prm.TransNo))
            {
                conditions.Add("TRANS_NO", prm.TransNo);
                query = query + "and T.TRANS_NO=" + this.DbConnToken.ParamSyntax + "TRANS_NO ";
            }
            if (!string.IsNullOrEmpty(prm.LikeTransNo))
            {
                conditions.Add("LIKE_TRANS_NO", "%" + prm.LikeTransNo + "%");
                query = query + "and T.TRANS_NO like " + this.DbConnToken.ParamSyntax + "LIKE_TRANS_NO ";
            }
            // The T.TRAVEL_REQ_TRANS_NO filters refer to a column that T exposes only when
            // IsEnableTravelRequest and IsTravelExpense are both set.
            if (!string.IsNullOrEmpty(prm.RequestId))
            {
                conditions.Add("TRAVEL_REQ_TRANS_NO", prm.RequestId);
                query = query + "and T.TRAVEL_REQ_TRANS_NO=" + this.DbConnToken.ParamSyntax + "TRAVEL_REQ_TRANS_NO ";
            }
            if (!string.IsNullOrEmpty(prm.LikeRequestId))
            {
                conditions.Add("LIKE_REQ_TRANS_NO", "%" + prm.LikeRequestId + "%");
                query = query + "and T.TRAVEL_REQ_TRANS_NO like " + this.DbConnToken.ParamSyntax + "LIKE_REQ_TRANS_NO ";
            }
            // Level is matched against the grouped STATUS as stored, without the integer cast.
            if (!string.IsNullOrEmpty(prm.Level))
            {
                conditions.Add("STATUS", prm.Level);
                query = query + "and T.STATUS=" + this.DbConnToken.ParamSyntax + "STATUS ";
            }            

            // To add sorting
            if (!string.IsNullOrEmpty(prm.ViewClaimSorting) && IsSortList(prm.ViewClaimSorting.Replace(";", "")))
                query += "order by " + prm.ViewClaimSorting.Replace(";", "");
            else
                query += "order by TRANS_NO desc ";

            // vTemp fills all three placeholders, and it is empty unless both travel flags are
            // set.
            string vTemp = prm.IsEnableTravelRequest && prm.IsTravelExpense ? ",TRAVEL_REQ_TRANS_NO " : "";

            // This runs last, so every fragment appended above passes through string.Format; the
            // text must therefore contain no braces other than {0}, {1} and {2}.
            query = string.Format(query, vTemp, vTemp, vTemp);

            return Open(query, "ApproveClaimData", conditions);
        }

        /// <summary>
        /// Lists transactions the login user has already acted on as approver, drawn from
        /// CLM_APPROVAL history, with optional year, decision and travel filters, then wraps them
        /// to add FIRST_ID and sort. Placeholders {0} to {4} take, in order: the travel column, the
        /// travel code filter, the travel GROUP BY column, the employee and transaction filters,
        /// and the withdraw filter.
        /// </summary>
        public DataTable GetClaimCardGroupApprove(TransQueryItem prm)
        {
            Dictionary<string, object> conditions = new Dictionary<string, object>
            {
                { "APPROVER", prm.LoginUser }
            };

            string queries = string.Empty;
            // The year bounds are bound as text parameters, for example 2024-01-01 and 2024-12-31,
            // unlike GetClaimCardGroup, which writes them as literals.
            if (prm.LoginDate.ToDateTime() != DateTime.MinValue)
            {
                conditions.Add("MEDICAL_DATE_FROM", prm.LoginDate.Year + "-01-01");
                conditions.Add("MEDICAL_DATE_TO", prm.LoginDate.Year + "-12-31");
                queries = queries + "and (MED.MEDICAL_DATE>=" + this.DbConnToken.ParamSyntax + "MEDICAL_DATE_FROM and MED.MEDICAL_DATE<=" + this.DbConnToken.ParamSyntax + "MEDICAL_DATE_TO) ";
            }
            // prm.Approved must be non-null, since Equals is called on it. A keeps rows that are
            // not rejected (CLAIM_APPROVED other than 0, or null), R keeps rejected rows, and any
            // other value adds no decision filter.
            if (prm.Approved.Equals("A"))
            {
                queries = queries + "and (MED.CLAIM_APPROVED<>0 or (MED.CLAIM_APPROVED is null)) ";
            }
            else if (prm.Approved.Equals("R"))
            {
                queries = queries + "and MED.CLAIM_APPROVED=0 ";
            }

            // Tracing in user role only - Line Level, Admin (HR)
            string userRole;
            switch (prm.ApproverRole)
            {
                case "stin":
                    userRole = "STANDIN_LEVEL IS NOT NULL ";
                    break;
                case "sup":
                    userRole = "STANDIN_LEVEL IS NULL ";
                    break;
                default:
                    userRole = "1=1 ";  // No role condition for any other role
                    break;
            }

            string query = "select substring(TRANS_NO,5,2) +  '/' + substring(TRANS_NO,3,2) + '/' +  left(TRANS_NO,2) as CREATE_DATE,\r\n" +
                "                           EMPCODE as EMP_NO,EMP_NAME,TRANS_NO,sum(CLAIM_AMOUNT) as TOTAL,sum(EMPLOYER_AMOUNT) as ER_AMOUNT,CLAIM_APPROVED,STATUS,STATUS_CODE,\r\n" +
                "                           MED.MEDICAL_CODE,CMED.[DESC] as CLAIM_TYPE,SUBMITTED_BY,LAST_ACTION_BY,APPROVED_DATE";

            switch (this.DbConnToken.DbSource)
            {
                case 1:
                    query += ",convert(varchar, SUBMITTED_DATETIME,103) as SUBMITTED_DATE {0}";
                    break;
                case 2: // Oracle not supported yet
                    query += ",convert(varchar, SUBMITTED_DATETIME,103) as SUBMITTED_DATE {0}";
                    break;
                case 3:
                    query += ",cast(SUBMITTED_DATETIME AS SQL_DATE) as SUBMITTED_DATE {0}";
                    break;
            }

            // DATE_SERIALNUM must appear as a LINK_ID in the union of two sets. The first finds
            // link and level pairs where a sup row is A or R, and keeps those where this approver
            // has a row at the same link and level. The second finds links where an admin or hr
            // row is A or R, and keeps those where this approver has any row. Both sets apply the
            // userRole condition to the approver's own row.
            query = query + "from MEDICAL MED\r\n" +
                           "                           inner join EMPLOYEE EMP on (MED.EMPCODE=EMP.EMP_NO)\r\n" +
                           "                           inner join CODE CMED on (MED.MEDICAL_CODE=CMED.CODE) and (CMED.CATEGORY='MED')\r\n" +
                           "\r\n" +
                           "                           where DATE_SERIALNUM in\r\n" +
                           "\r\n" +
                           "                           (select distinct LINK_ID from\r\n" +
                           "                           (select A.LINK_ID\r\n" +
                           "                           from CLM_APPROVAL A,\r\n" +
                           "                           (select LINK_ID,[LEVEL]\r\n" +
                           "                           from CLM_APPROVAL\r\n" +
                           "                           where ROLE='sup'\r\n" +
                           "                           and (STATUS='A' or STATUS='R')\r\n" +
                           "                           group by LINK_ID,[LEVEL]) B\r\n" +
                           "                           where A.LINK_ID=B.LINK_ID\r\n" +
                           "                           and A.[LEVEL]=B.[LEVEL]\r\n" +
                           "                           and EMP_NO=" + this.DbConnToken.ParamSyntax + "APPROVER\r\n" +
                           "                           and " + userRole + "\r\n" +
                           "                           union\r\n" +
                           "                           select A.LINK_ID\r\n" +
                           "                           from CLM_APPROVAL A,\r\n" +
                           "                           (select LINK_ID\r\n" +
                           "                           from CLM_APPROVAL\r\n" +
                           "                           where (ROLE='admin' or ROLE='hr')\r\n" +
                           "                           and (STATUS='A' or STATUS='R')\r\n" +
                           "                           group by LINK_ID) B\r\n" +
                           "                           where A.LINK_ID=B.LINK_ID\r\n" +
                           "                           and EMP_NO=" + this.DbConnToken.ParamSyntax + "APPROVER\r\n" +
                           "                           and " + userRole + ") C)\r\n" +
                           "\r\n" +
                           "                           and (isnull(cast(MED.STATUS as "+ this.DbConnToken.GetSqlIntegerDataType() +"),0)>0) " + queries + "\r\n" +
                            "                           {1} {3} {4}\r\n" +  // <- Condition query with associate value come after this line
                           "                           group by EMPCODE,EMP_NAME,MEDICAL_CODE,TRANS_NO,CLAIM_APPROVED,STATUS,STATUS_CODE,SUBMITTED_BY,LAST_ACTION_BY,APPROVED_DATE";

            // Mirrors the SUBMITTED_DATE expression chosen for the select list.
            switch (this.DbConnToken.DbSource)
            {
                case 1:
                    query += ",convert(varchar, SUBMITTED_DATETIME,103)";
                    break;
                case 2: // Oracle not supported yet
                    query += ",convert(varchar, SUBMITTED_DATETIME,103)";
                    break;
                case 3:
                    query += ",SUBMITTED_DATE";
                    break;
            }
            // {2} adds TRAVEL_REQ_TRANS_NO to the GROUP BY whenever {0} put it in the select list.
            query += ",CMED.[DESC]{2} ";

            // To add travel request column
            string vTemp = prm.IsTravelExpense ? ",TRAVEL_REQ_TRANS_NO " : string.Empty;

            // vTemp depends on IsTravelExpense alone, while the code filter in vTempGg also needs
            // IsEnableTravelRequest. In travel-expense mode with requests disabled,
            // TRAVEL_REQ_TRANS_NO is still returned but every claim code is kept.
            string vTempGg = string.Empty;
            if (prm.IsEnableTravelRequest)
            {
                if (prm.IsTravelExpense)
                    vTempGg = "and MEDICAL_CODE=(select CODE from CODE where CATEGORY='MED' and IS_REQUEST_EXP_FORM=1) ";
                else
                    vTempGg = "and MEDICAL_CODE<>(select CODE from CODE where CATEGORY='MED' and IS_REQUEST_EXP_FORM=1) ";
            }

            string vStatusCode = string.Empty;
            // IsWithdraw keeps only rows whose STATUS_CODE is null.
            if (prm.IsWithdraw)
                vStatusCode = "and STATUS_CODE is null ";

            string query1 = string.Empty;
            // query1 collects the filters for {3}: the termination cut-off, RoleQuery with
            // EMP-qualified columns, the EscapeList IN lists, and the parameterised TRANS_NO and
            // travel id matches, with the like forms wrapped in %.
            query1 = "and (EMP.TERMINATION_DATE>='" + prm.TerminationDate.ToString("yyyy-MM-dd") + "' or EMP.TERMINATION_DATE is null) ";
            if (!string.IsNullOrEmpty(prm.RoleQuery))
            {
                query1 = query1 + "and (" + prm.RoleQuery.Replace("[", "EMP.[") + ") ";
            }

            if (prm.EmpNos != null && prm.EmpNos.Count > 0)
                query1 = query1 + " and EMPCODE in ('" + EscapeList(prm.EmpNos) + "') ";
            if (prm.ClaimCodes != null && prm.ClaimCodes.Count > 0)
                query1 = query1 + " and MEDICAL_CODE in ('" + EscapeList(prm.ClaimCodes) + "') ";
            if (!string.IsNullOrEmpty(prm.TransNo))
            {
                conditions.Add("TRANS_NO", prm.TransNo);
                query1 = query1 + "and TRANS_NO=" + this.DbConnToken.ParamSyntax + "TRANS_NO ";
            }
            if (!string.IsNullOrEmpty(prm.LikeTransNo))
            {
                conditions.Add("LIKE_TRANS_NO", "%" + prm.LikeTransNo + "%");
                query1 = query1 + "and TRANS_NO like " + this.DbConnToken.ParamSyntax + "LIKE_TRANS_NO ";
            }
            if (!string.IsNullOrEmpty(prm.RequestId))
            {
                conditions.Add("TRAVEL_REQ_TRANS_NO", prm.RequestId);
                query1 = query1 + "and TRAVEL_REQ_TRANS_NO=" + this.DbConnToken.ParamSyntax + "TRAVEL_REQ_TRANS_NO ";
            }
            if (!string.IsNullOrEmpty(prm.LikeRequestId))
            {
                conditions.Add("LIKE_REQ_TRANS_NO", "%" + prm.LikeRequestId + "%");
                query1 = query1 + "and TRAVEL_REQ_TRANS_NO like " + this.DbConnToken.ParamSyntax + "LIKE_REQ_TRANS_NO ";
            }

            // vTemp is passed twice, for {0} and {2}, which keeps the select list and GROUP BY in
            // step.
            query = string.Format(query, vTemp, vTempGg, vTemp, query1, vStatusCode);  

            // The outer wrapper adds FIRST_ID, the first DATE_SERIALNUM of each transaction, and
            // applies the sorting, so ViewClaimSorting must name columns of the grouped result.
            string queryW = " select tbl.*,  (SELECT TOP 1 SM.DATE_SERIALNUM FROM MEDICAL SM WHERE SM.TRANS_NO = tbl.TRANS_NO ORDER BY SM.DATE_SERIALNUM) AS FIRST_ID " +
                            " from ( " + query + " ) as tbl where 1 = 1 ";
            if (!string.IsNullOrEmpty(prm.ViewClaimSorting) && IsSortList(prm.ViewClaimSorting.Replace(";", "")))
                queryW += "order by " + prm.ViewClaimSorting.Replace(";", "");
            else
                queryW += "order by TRANS_NO desc ";

            return Open(queryW, "ApproveClaimData", conditions);
        }

        /// <summary>
        /// Loads the rows of one transaction for an approver's view, from TRV_TRANS for travel
        /// requests and from MEDICAL otherwise, selecting prm.ColumnName. A non-empty Approved
        /// filters on the decision: TRUE gives 1, anything else 0. Otherwise rows must have no
        /// decision, and either sit at exactly the bound STATUS level or, with no level, be
        /// submitted with integer STATUS above 0.
        /// </summary>
        public DataTable GetClaimCardApprove(TransQueryItem prm)
        {
            // To add travel request column
            string tblName = prm.IsTravelRequest ? "TRV_TRANS" : "MEDICAL";

            Dictionary<string, object> conditions = new Dictionary<string, object>
            {
                { "TRANS_NO", prm.TransNo }
            };

            string query = "select {0} from " + tblName + " where TRANS_NO=" + this.DbConnToken.ParamSyntax + "TRANS_NO ";

            string level = prm.Level;
            string approved = prm.Approved;
            string[] column = prm.ColumnName;


            if (!string.IsNullOrEmpty(approved))
                query = query + "and CLAIM_APPROVED=" + (approved.EqualsIngoreCase("TRUE") == true ? "1 " : "0 ");
            else
            {
                if (!string.IsNullOrEmpty(level))
                {
                    conditions.Add("STATUS", level);
                    query = query + "and CLAIM_APPROVED is null and STATUS = " + this.DbConnToken.ParamSyntax + "STATUS ";
                }
                else
                    query = query + "and CLAIM_APPROVED is null and isnull(cast(STATUS as "+ this.DbConnToken.GetSqlIntegerDataType() +"),0)>0 ";
            }

            // For claim rows only, not travel requests, rejected views get REASON_REJECTION
            // appended. Array.Resize replaces the local array and leaves prm.ColumnName as it was.
            if (!prm.IsTravelRequest)
            {
                if (!string.IsNullOrEmpty(approved) && approved.EqualsIngoreCase("FALSE"))
                {
                    Array.Resize(ref column, column.Length + 1);
                    column[column.Length - 1] = "REASON_REJECTION";
                }
            }
            query += "order by REC_ID ";
            // The joined column list fills {0} after the ORDER BY is in place.
            query = string.Format(query, string.Join(",", column));

            return Open(query, "ApproveClaimData", conditions);
        }

        /// <summary>
        /// Fetches one record's workflow columns by REC_ID. For travel requests the same shape is
        /// read from TRV_TRANS: ID is aliased as DATE_SERIALNUM, and MEDICAL_CODE is taken from the
        /// first MED code flagged IS_REQUEST_FORM=1. The travel shape has no MESSAGE or
        /// REJECTED_LEVEL columns.
        /// </summary>
        public DataTable GetClaimCard(string recordId, bool isTravelRequest)
        {
            Dictionary<string, object> conditions = new Dictionary<string, object> {
                {"REC_ID", recordId}
            };
            string query = "select DATE_SERIALNUM,EMPCODE,MEDICAL_CODE,TRANS_NO,REC_ID,CLAIM_APPROVED,STATUS,CURR_SUP_NO,CURR_STANDIN,\r\n" +
                            "                        AMENDED_BY,REASON_AMENDMENT,REASON_REJECTION,MESSAGE,APPLY_DATE,SUBMITTED_BY,SUBMITTED_DATETIME,MODIFIED_BY,MODIFIED_DATETIME,REJECTED_LEVEL\r\n" +
                            "                        from MEDICAL where REC_ID=" + this.DbConnToken.ParamSyntax + "REC_ID";

            if (isTravelRequest)
            {
                query = "select ID as DATE_SERIALNUM,EMPCODE,TRANS_NO,REC_ID,CLAIM_APPROVED,STATUS,CURR_SUP_NO,CURR_STANDIN,\r\n" +
                            "                        AMENDED_BY,REASON_AMENDMENT,REASON_REJECTION,APPLY_DATE,SUBMITTED_BY,SUBMITTED_DATETIME,MODIFIED_BY,MODIFIED_DATETIME,\r\n" +
                            "                        (select top 1 CODE from CODE where CATEGORY='MED' and IS_REQUEST_FORM=1) as MEDICAL_CODE\r\n" +
                            "                        from TRV_TRANS where REC_ID=" + this.DbConnToken.ParamSyntax + "REC_ID";
            }
            return Open(query, "ClaimCardData", conditions);
        }

        /// <summary>
        /// Fetches the workflow columns of every row in a transaction, optionally at one STATUS
        /// level, ordered by REC_ID. isTravelRequest takes precedence over isTravelRequestDetail.
        /// The detail form reads TRV_TRANS_DTL rows whose TRAVEL_REQ_TRANS_NO equals the transNo
        /// bound under the TRANS_NO key.
        /// </summary>
        public DataTable GetClaimCardBatch(string transNo, string level, bool isTravelRequest, bool isTravelRequestDetail)
        {
            Dictionary<string, object> conditions = new Dictionary<string, object> {
                {"TRANS_NO", transNo}
            };
            string query = "select DATE_SERIALNUM,EMPCODE,MEDICAL_CODE,TRANS_NO,REC_ID,CLAIM_APPROVED,STATUS,REASON_REJECTION,REASON_AMENDMENT,MESSAGE,PERIOD_TO_TRANSFER,REJECTED_LEVEL\r\n" +
                            "                        from MEDICAL where TRANS_NO=" + this.DbConnToken.ParamSyntax + "TRANS_NO ";

            if (isTravelRequest)
            {
                query = "select ID as DATE_SERIALNUM,EMPCODE,TRANS_NO,REC_ID,CLAIM_APPROVED,STATUS,REASON_AMENDMENT,\r\n" +
                         "                        (select top 1 CODE from CODE where CATEGORY='MED' and IS_REQUEST_FORM=1) as MEDICAL_CODE\r\n" +
                         "                        from TRV_TRANS where TRANS_NO=" + this.DbConnToken.ParamSyntax + "TRANS_NO ";
            }
            
            else if (isTravelRequestDetail)
            {
                query = "select ID as DATE_SERIALNUM,EMPCODE,TRANS_NO,REC_ID,CLAIM_APPROVED,STATUS,REASON_AMENDMENT,\r\n" +
                         "                        (select top 1 CODE from CODE where CATEGORY='MED' and IS_REQUEST_FORM=1) as MEDICAL_CODE\r\n" +
                         "                        from TRV_TRANS_DTL where TRAVEL_REQ_TRANS_NO=" + this.DbConnToken.ParamSyntax + "TRANS_NO ";
            }

            // Each base query ends with a space, which separates it from this 'and'. The level
            // filter applies to all three table shapes.
            if (!string.IsNullOrEmpty(level))
            {
                conditions.Add("STATUS", level);
                query = query + "and STATUS=" + this.DbConnToken.ParamSyntax + "STATUS ";
            }

            query += "order by REC_ID";
            return Open(query, "ClaimCardBatchData", conditions);
        }

        /// <summary>
        /// Returns every MEDICAL row linked to the given travel request id through
        /// TRAVEL_REQ_TRANS_NO, reusing the TRANS_NO parameter name. An empty table means no claim
        /// refers to that id.
        /// </summary>
        public DataTable GetByRequestId(string requestId)
        {
            Dictionary<string, object> conditions = new Dictionary<string, object> {
                {"TRANS_NO", requestId}
            };
            string query = "SELECT * FROM MEDICAL WHERE TRAVEL_REQ_TRANS_NO = " + this.DbConnToken.ParamSyntax + "TRANS_NO";
            return Open(query, "IsRequestIdInUsed", conditions);
        }

        /// <summary>   
        /// In the Claim module, find all the claim form, where is the claim status is with this approver in database, if is with the old approver,
        /// replace the old approver with the new supervisor number, save to database
        /// </summary>
        /// <param name="fromSupNo">Old supervisor number.</param>
        /// <param name="toSupNo">New supervisor number.</param>
        /// <param name="category">Category</param>
        /// <param name="mainTableName">Main table name.</param>
        /// <param name="query">Query.</param>
        /// <param name="filterColumn">Filter column.</param>
        /// <param name="filterValue">Filter value.</param>
        /// <param name="specificEmpNo">Specific Employee Number</param>
        /// <returns>The number of affected rows.</returns>
        public int UpdateApprover(string fromSupNo, string toSupNo, string category, string mainTableName, string query, string filterColumn = null, string filterValue = null, string specificEmpNo = "")
        {
            // Only rows with no decision, submitted (integer STATUS above 0) and currently with
            // fromSupNo are moved. CURR_STANDIN is left untouched.
            StringBuilder strBui = new StringBuilder();
            Dictionary<string, object> conditions = new Dictionary<string, object> {
                {"TO_SUP_NO", toSupNo},
                {"FROM_SUP_NO", fromSupNo},
            };

            strBui.Append(" UPDATE " + mainTableName + " SET CURR_SUP_NO = " + this.DbConnToken.ParamSyntax + "TO_SUP_NO \n");
            strBui.Append(" WHERE CLAIM_APPROVED IS NULL \n");
            strBui.Append(" AND CURR_SUP_NO = " + this.DbConnToken.ParamSyntax + "FROM_SUP_NO \n");
            strBui.Append(" AND (ISNULL(CAST(STATUS AS " + this.DbConnToken.GetSqlIntegerDataType() + "),0)>0) \n");
            // category is matched against MEDICAL_CODE.
            if (!string.IsNullOrEmpty(category))
            {
                conditions.Add("MEDICAL_CODE", category);
                strBui.Append(" AND MEDICAL_CODE = " + this.DbConnToken.ParamSyntax + "MEDICAL_CODE \n");
            }

            // FILTER_VALUE is bound whenever both filter arguments are set. The fragment that uses
            // it is written into whichever of the two employee subqueries below applies.
            if (!string.IsNullOrEmpty(filterColumn) && !string.IsNullOrEmpty(filterValue))
                conditions.Add("FILTER_VALUE", filterValue);

            // query is placed inside a subquery over EMPLOYEE aliased E, so it must refer to
            // employee columns. With no query, a column filter alone gets its own EMPLOYEE
            // subquery.
            if (!string.IsNullOrEmpty(query))
            {
                strBui.Append(" AND EMPCODE IN ( SELECT E.EMP_NO FROM EMPLOYEE E WHERE 1 = 1 ");
                if (!string.IsNullOrEmpty(filterColumn) && !string.IsNullOrEmpty(filterValue))
                    strBui.Append("AND " + filterColumn + "=" + this.DbConnToken.ParamSyntax + "FILTER_VALUE ");

                strBui.Append("AND (" + query + ") ) \n");
            }
            else if (!string.IsNullOrEmpty(filterColumn) && !string.IsNullOrEmpty(filterValue))
            {
                strBui.Append(" AND EMPCODE IN ( SELECT E.EMP_NO FROM EMPLOYEE E WHERE 1 = 1 AND " + filterColumn + "=" + this.DbConnToken.ParamSyntax + "FILTER_VALUE ) \n");
            }
            // To filter specific employee numbers
            if (!string.IsNullOrEmpty(specificEmpNo))
            {
                // specificEmpNo is a comma-separated list: A1,B2 becomes 'A1','B2' after any
                // single quotes are doubled. Spaces are kept, so A1, B2 yields ' B2' with a
                // leading space.
                string empValues = "'" + specificEmpNo.Replace("'", "''").Replace(",", "','") + "'";
                strBui.Append(" AND EMPCODE IN (" + empValues + ") ");
            }

            return ExecuteNonQuery(strBui.ToString(), conditions);
        }

        /// <summary>
        /// Makes every row of a multi-row transaction agree on SUBMITTED_DATETIME, SUBMITTED_BY,
        /// APPROVED_DATE, LAST_ACTION_BY and APPLY_DATE, copying them from the row with the lowest
        /// DATE_SERIALNUM. Only transactions whose rows carry more than one distinct
        /// SUBMITTED_DATETIME in the current year are touched, and within them only rows with a
        /// non-null SUBMITTED_DATETIME.
        /// </summary>
        public int SyncSubmittedDate()
        {
            StringBuilder strBui = new StringBuilder();

            strBui.Append(" UPDATE M1 SET M1.SUBMITTED_DATETIME = (SELECT TOP 1 M.SUBMITTED_DATETIME FROM MEDICAL M WHERE M.TRANS_NO = TBL2.TRANS_NO ORDER BY DATE_SERIALNUM), ");
            strBui.Append(" \t          M1.SUBMITTED_BY = (SELECT TOP 1 M.SUBMITTED_BY FROM MEDICAL M WHERE M.TRANS_NO = TBL2.TRANS_NO ORDER BY DATE_SERIALNUM),     ");
            strBui.Append(" \t          M1.APPROVED_DATE = (SELECT TOP 1 M.APPROVED_DATE FROM MEDICAL M WHERE M.TRANS_NO = TBL2.TRANS_NO ORDER BY DATE_SERIALNUM),     ");
            strBui.Append(" \t          M1.LAST_ACTION_BY = (SELECT TOP 1 M.LAST_ACTION_BY FROM MEDICAL M WHERE M.TRANS_NO = TBL2.TRANS_NO ORDER BY DATE_SERIALNUM),     ");
            strBui.Append(" \t          M1.APPLY_DATE = (SELECT TOP 1 M.APPLY_DATE FROM MEDICAL M WHERE M.TRANS_NO = TBL2.TRANS_NO ORDER BY DATE_SERIALNUM)     ");
            strBui.Append(" FROM MEDICAL M1 INNER JOIN ( ");
            strBui.Append(" \t SELECT TRANS_NO ");
            strBui.Append(" \t FROM  ");
            // TBL1 reduces each transaction to its distinct submitted timestamps in the year given
            // by DateTime.Now on the application side; TBL2 keeps transactions with two or more.
            // Rows stamped 09:00 and 09:05 under one TRANS_NO give a count of 2, so both rows
            // receive the first row's values.
            strBui.Append(" \t ( \t SELECT TRANS_NO, SUBMITTED_DATETIME FROM MEDICAL WHERE SUBMITTED_DATETIME IS NOT NULL AND YEAR(SUBMITTED_DATETIME) = " + DateTime.Now.ToString("yyyy"));
            strBui.Append(" \t\t GROUP BY TRANS_NO, SUBMITTED_DATETIME ");
            strBui.Append(" \t ) AS TBL1 GROUP BY TRANS_NO HAVING COUNT(1) > 1 ");
            strBui.Append(" ) AS TBL2 ON M1.TRANS_NO = TBL2.TRANS_NO WHERE M1.SUBMITTED_DATETIME IS NOT NULL ");

            return ExecuteNonQuery(strBui.ToString(), null);
        }

        /// <summary>
        /// Deletes every row of the given transactions from TableName. When audit is set and ent is
        /// supplied, it first writes an audit entry with the trans numbers joined by commas under
        /// 'Trans No'. A null or empty list adds no TRANS_NO fragment to the condition list.
        /// </summary>
        public int Delete(List<string> transNos, bool audit = false, MedicalEntity ent = null)
        {
            if (audit && ent != null)
            {
                Dictionary<string, object> vLat = new Dictionary<string, object>();
                if (transNos != null && transNos.Count > 0)
                    vLat.Add("Trans No", string.Join(",",transNos));
                AuditForDelete(ent, vLat);
            }

            List<string> queries = new List<string>();

            if (transNos != null && transNos.Count>0)
            {
                // EscapeList doubles quotes and the outer quotes close the first and last items,
                // so T1 and T2 give TRANS_NO in ('T1','T2').
                queries.Add("TRANS_NO in ('" + EscapeList(transNos) + "') \n");
            }

            string query = "delete from " + TableName + " " + JoinQuery(queries);

            int result = ExecuteNonQuery(query, null);

            return result;
        }

        /// <summary>
        /// Writes row i of dt back to TableName as one UPDATE keyed by that row's DATE_SERIALNUM.
        /// GenerateUpdateQuery returns an empty string for a null or empty table.
        /// </summary>
        public int Save(DataTable dt, int i, bool audit = false, MedicalEntity ent = null)
        {            
            string query = GenerateUpdateQuery(dt, i);
            return ExecuteNonQuery(query, null);
        }

        /// <summary>
        /// Writes row i of dt as one INSERT into TableName, after auditing when audit is set and
        /// ent is supplied. ID and DATE_SERIALNUM are left out of the insert.
        /// </summary>
        public int Import(DataTable dt, int i, bool audit = false, MedicalEntity ent = null)
        {
            if (audit && ent != null)
            {
                AuditForInsert(ent);
            }

            string query = GenerateInsertQuery(dt, i);
            int result = ExecuteNonQuery(query, null);

            return result;
        }

        /// <summary>
        /// Reports whether a transaction with no decision can still be edited, reading only the
        /// first row returned. The query gives 1 when the integer STATUS (null read as 0) is 0 or
        /// 1, and 0 when it is higher. STATUS 1 gives true, STATUS 2 gives false, and no undecided
        /// rows gives false. transNo must be non-null, since it is trimmed first.
        /// </summary>
        public bool GetClaimEditStatus(string transNo, bool isTravelRequest)
        {
            Dictionary<string, object> conditions = new Dictionary<string, object> {
                {"TRANS_NO", transNo.Trim()}
            };
            string tblName = isTravelRequest ? "TRV_TRANS" : "MEDICAL";
            bool result = false;
            string query = "select case when isnull(cast(STATUS as "+ this.DbConnToken.GetSqlIntegerDataType() +"),0)>1 then 0 else 1 end as BSTATUS " +
                            "from "+ tblName +" where TRANS_NO = "+ this.DbConnToken.ParamSyntax +"TRANS_NO and CLAIM_APPROVED is null ";
            DataTable dt = Open(query, "EditClaimData", conditions);
            if (dt.Rows.Count > 0)
                result = Lorrerex.Misc.Extensions.ToBoolean(dt.Rows[0]["BSTATUS"]);

            return result;
        }

        /// <summary>
        /// Returns the DATE_SERIALNUM of the first row found for the trimmed transaction number, or
        /// 0 when none exists. There is no ORDER BY, so when several rows match, the database
        /// decides which comes first.
        /// </summary>
        public int GetTransId(string transNo, bool isTravelRequest)
        {
            Dictionary<string, object> conditions = new Dictionary<string, object> {
                {"TRANS_NO", transNo.Trim()}
            };
            string tblName = isTravelRequest ? "TRV_TRANS" : "MEDICAL";
            string query = "select DATE_SERIALNUM from " + tblName + " where TRANS_NO = " + this.DbConnToken.ParamSyntax + "TRANS_NO ";
            DataTable dt = Open(query, "ClaimData", conditions);

            return dt.Rows.Count > 0 ? Lorrerex.Misc.Extensions.ToInt(dt.Rows[0]["DATE_SERIALNUM"]) : 0;
        }

        /// <summary>
        /// Accepts a sort list only if every comma-separated term is an identifier, optionally
        /// bracketed and optionally qualified by one dot, followed by an optional ASC or DESC in
        /// any case. TRANS_NO desc, EMP.[EMP_NAME] passes; TRANS_NO desc-- fails, as does a term
        /// with parentheses. An empty string fails because its single empty term does not match.
        /// </summary>
        private static bool IsSortList(string sorting)
        {
            return sorting.Split(',').All(t => Regex.IsMatch(t.Trim(),
                @"^\[?[A-Za-z_][A-Za-z0-9_]*\]?(\.\[?[A-Za-z_][A-Za-z0-9_]*\]?)?(\s+(?i:asc|desc))?$"));
        }

        /// <summary>
        /// Builds the inner part of a quoted IN list: nulls become empty strings, single quotes are
        /// doubled, and items are joined by ','. Callers add the outer quotes, so A and O'B end up
        /// as ('A','O''B'). An empty sequence yields an empty string, which callers avoid by
        /// checking Count first.
        /// </summary>
        private static string EscapeList(IEnumerable<string> values)
        {
            return string.Join("','", values.Select(v => (v ?? string.Empty).Replace("'", "''")));
        }

        /// <summary>
        /// Converts a boolean's invariant text, True or False, into 1 or 0. Any other value keeps
        /// its invariant-culture text, so decimals use '.' whatever the current culture.
        /// </summary>
        private static string ToBitText(object value)
        {
            string text = Convert.ToString(value, CultureInfo.InvariantCulture);
            return text == "True" ? "1" : text == "False" ? "0" : text;
        }

        /// <summary>
        /// Builds the VALUES list for one row in column order. It skips ID and DATE_SERIALNUM
        /// exactly as GenerateInsertQuery skips them in the column list, so the two must change
        /// together. Blank values become null, number fields go in unquoted, time and date fields
        /// are quoted as yyyy-MM-dd HH:mm:ss or yyyy-MM-dd, and everything else is quoted after
        /// ToReplace. Checks run in that order, so a column matching several TemplateUtil tests
        /// takes the first. Each item ends with a comma that the caller strips.
        /// </summary>
        private string GenerateValues(DataRow dr, DataColumnCollection dcs)
        {
            string valueParams = string.Empty;
            foreach (DataColumn dc in dcs)
            {
                if (dc.ColumnName == "ID" || dc.ColumnName == "DATE_SERIALNUM")
                {
                    continue;
                }
                else if (string.IsNullOrEmpty(dr[dc.ColumnName].ToTrim()))
                {
                    valueParams = valueParams + "null,";
                }
                else if (TemplateUtil.IsNumberField(dc.ColumnName))
                {
                    valueParams = valueParams + ToBitText(dr[dc.ColumnName]) + ",";
                }
                else if (TemplateUtil.IsTimeField(dc.ColumnName))
                {
                    valueParams = valueParams + "'" + dr[dc.ColumnName].ToDateTime().ToString("yyyy-MM-dd HH:mm:ss") + "',";
                }
                else if (TemplateUtil.IsDateField(dc.ColumnName))
                {
                    valueParams = valueParams + "'" + dr[dc.ColumnName].ToDateTime().ToString("yyyy-MM-dd") + "',";
                }
                else
                {
                    valueParams = valueParams + "'" + ToBitText(dr[dc.ColumnName].ToReplace()) + "',";
                }
            }
            return valueParams;
        }

        /// <summary>
        /// Builds the SET list for an update using the same value forms as GenerateValues. It also
        /// skips TRANS_NO, EMPCODE and MEDICAL_CODE, so an update never changes a row's
        /// transaction, employee or claim code. Each assignment ends with a comma that the caller
        /// strips.
        /// </summary>
        private string GenerateFields(DataRow dr, DataColumnCollection dcs)
        {
            string fieldParams = string.Empty;
            foreach (DataColumn dc in dcs)
            {
                if (dc.ColumnName == "DATE_SERIALNUM" || dc.ColumnName == "TRANS_NO" || dc.ColumnName == "EMPCODE" || dc.ColumnName == "MEDICAL_CODE" || dc.ColumnName == "ID")
                {
                    continue;
                }
                else if (string.IsNullOrEmpty(dr[dc.ColumnName].ToTrim()))
                {
                    fieldParams = fieldParams + dc.ColumnName + "=null,";
                }
                else if (TemplateUtil.IsNumberField(dc.ColumnName))
                {
                    fieldParams = fieldParams + dc.ColumnName + "=" + ToBitText(dr[dc.ColumnName]) + ",";
                }
                else if (TemplateUtil.IsTimeField(dc.ColumnName))
                {
                    fieldParams = fieldParams + dc.ColumnName + "='" + dr[dc.ColumnName].ToDateTime().ToString("yyyy-MM-dd HH:mm:ss") + "',";
                }
                else if (TemplateUtil.IsDateField(dc.ColumnName))
                {
                    fieldParams = fieldParams + dc.ColumnName + "='" + dr[dc.ColumnName].ToDateTime().ToString("yyyy-MM-dd") + "',";
                }
                else
                {
                    fieldParams = fieldParams + dc.ColumnName + "='" + ToBitText(dr[dc.ColumnName].ToReplace()) + "',";
                }
            }
            return fieldParams;
        }

        /// <summary>
        /// Returns an empty string for a null or empty table; otherwise i must be a valid row
        /// index. The column list and GenerateValues drop the same two columns, so names and values
        /// line up. At least one other column must exist, because removing the trailing comma from
        /// an empty list throws.
        /// </summary>
        private string GenerateInsertQuery(DataTable dt, int i)
        {
            string query = string.Empty;
            if (dt != null && dt.Rows.Count > 0)
            {
                string fieldParams = string.Join(",", dt.Columns.Cast<DataColumn>().Where(dc => dc.ColumnName != "ID" && dc.ColumnName!="DATE_SERIALNUM")
                    .Select(dc => dc.ColumnName).ToList());

                string valueParams = GenerateValues(dt.Rows[i], dt.Columns);
                valueParams = valueParams.Remove(valueParams.Length - 1);

                string subQuery = "insert into {0} ({1}) values ({2}); \n";
                subQuery = string.Format(subQuery, TableName, fieldParams, valueParams);
                query = query + subQuery;
            }
            return query;
        }

        /// <summary>
        /// Has the same preconditions as GenerateInsertQuery. At least one column outside the five
        /// skipped ones must exist for the trailing-comma removal. The WHERE clause writes the
        /// row's DATE_SERIALNUM unquoted, so it must hold a number.
        /// </summary>
        private string GenerateUpdateQuery(DataTable dt, int i)
        {
            string query = string.Empty;
            if (dt != null && dt.Rows.Count > 0)
            {
                string fieldParams = GenerateFields(dt.Rows[i], dt.Columns);
                fieldParams = fieldParams.Remove(fieldParams.Length - 1);

                string conditionQuery = "DATE_SERIALNUM=" + dt.Rows[i]["DATE_SERIALNUM"];
                string subQuery = "update {0} set {1} where {2}; \n";
                subQuery = string.Format(subQuery, TableName, fieldParams, conditionQuery);
                query = query + subQuery;
            }

            return query;
        }
        #endregion
    }
}
