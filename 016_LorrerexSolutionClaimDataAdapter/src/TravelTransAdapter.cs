/*
 * Builds SQL for travel request rows in TRV_TRANS in two ways. The overrides return column lists,
 * WHERE fragments with their parameter values, ORDER BY text and join text from a
 * TravelTransParam, and the inherited BaseAdapter combines them. The join methods append to
 * TableName, so a join stays on the instance for later calls. The remaining public methods each
 * write a complete statement, gather its parameter values in a dictionary, and run it through the
 * inherited Open, which returns a DataTable under the given name. Those statements cover rows a
 * user has approved or rejected, calendar entries, and requests that are pending or linked to
 * approved MEDICAL claims.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Lorrerex.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Interfaces;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Params;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    public sealed class TravelTransAdapter : BaseAdapter
    {
        /// <summary>
        /// Starts as the bare table name. JoinTableWithEmp and JoinTableWithCode append join text
        /// to it in place, so joins build up on this instance.
        /// </summary>
        private string _tableName = "TRV_TRANS";

        public TravelTransAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        public override string GetField(IParam iparam)
        {
            // A param of any other type makes this cast throw InvalidCastException. A Field value
            // not listed below keeps the "*" default.
            TravelTransParam prmTravelTrans = (TravelTransParam)iparam;
            string fields = "*";

            switch (prmTravelTrans.Field)
            {
                case TravelTransParam.Fields.All:
                    // EMP_NAME and CLAIM_TYPE come from correlated subqueries here and are null
                    // when no matching EMPLOYEE or CODE row exists. AllWithoutEmp below qualifies
                    // ID with T and leaves those two columns to the join methods.
                    fields = "ID as DATE_SERIALNUM,EMPCODE,MEDICAL_CODE,TRANS_NO,REC_ID,CLAIM_APPROVED,DEPARTURE,DESTINATION,START_DATE,END_DATE,APPLY_DATE,REMARK,(select EMP_NAME from EMPLOYEE where EMP_NO=EMPCODE) as EMP_NAME,(select [DESC] from CODE where CODE=MEDICAL_CODE and CATEGORY='MED') as CLAIM_TYPE,STATUS";
                    break;
                case TravelTransParam.Fields.AllWithoutEmp:
                    fields = "T.ID as DATE_SERIALNUM,EMPCODE,MEDICAL_CODE,TRANS_NO,REC_ID,CLAIM_APPROVED,DEPARTURE,DESTINATION,START_DATE,END_DATE,APPLY_DATE,REMARK,STATUS";
                    break;
                case TravelTransParam.Fields.RecordId:
                    fields = "REC_ID \n";
                    break;
                case TravelTransParam.Fields.Status:
                    fields = "STATUS \n";
                    break;
                case TravelTransParam.Fields.CurrentSupervisor:
                    fields = "CURR_SUP_NO \n";
                    break;
                case TravelTransParam.Fields.ClaimApproved:
                    fields = "CLAIM_APPROVED \n";
                    break;
                case TravelTransParam.Fields.AllForTravelRpt:
                    // APPLY_DATE is returned under the name MEDICAL_DATE, together with the
                    // approval and supervisor columns.
                    fields = "APPLY_DATE AS MEDICAL_DATE,TRANS_NO,STATUS,CLAIM_APPROVED,CURR_SUP_NO \n";
                    break;
                case TravelTransParam.Fields.CountTransNo:
                    // Several rows that share one TRANS_NO count once, for example three rows over
                    // two transaction numbers give 2.
                    fields = "count(distinct TRANS_NO) as COUNT_TRANS_NO \n";
                    break;
            }

            return fields;
        }

        /// <summary>
        /// Each property that is set appends one fragment to queries and, where it has a value, one
        /// entry to conditions; the fragments carry no and/or connective themselves. NotEmpNo uses
        /// its own key, NOT_EMPCODE, so it can be combined with EmpNo. NotRecordId, NotTransNo and
        /// CurrentSupervisorOrStandIn reuse the keys of RecordId, TransNo and CurrentSupervisor, so
        /// setting both members of such a pair makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            TravelTransParam prmTravelTrans = (TravelTransParam)iparam;

            if (prmTravelTrans.Query.Id != null)
            {
                conditions.Add("ID", prmTravelTrans.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            if (prmTravelTrans.Query.Year != null)
            {
                conditions.Add("APPLY_YEAR", prmTravelTrans.Query.Year);
                // Year is compared with the year part of APPLY_DATE, and StartYear below does the
                // same with START_DATE. Each uses its own key, so both can be set together.
                queries.Add("(YEAR([APPLY_DATE])={0}APPLY_YEAR) \n");
            }
            if (prmTravelTrans.Query.StartYear != null)
            {
                conditions.Add("START_YEAR", prmTravelTrans.Query.StartYear);
                queries.Add("(YEAR([START_DATE])={0}START_YEAR) \n");
            }
            if (!string.IsNullOrEmpty(prmTravelTrans.Query.RecordId))
            {
                conditions.Add("REC_ID", prmTravelTrans.Query.RecordId);
                queries.Add("REC_ID={0}REC_ID \n");
            }
            // An empty or null list adds nothing. Each value is trimmed, so a null element throws.
            // With two ids and ParamSyntax p, the text becomes "REC_ID in (pREC_ID_0,pREC_ID_1)".
            if (prmTravelTrans.Query.InRecordId != null && prmTravelTrans.Query.InRecordId.Count > 0)
            {
                string paramName = "";

                for (int i = 0; i < prmTravelTrans.Query.InRecordId.Count; i++)
                {
                    if (paramName == "")
                        paramName = DbConnToken.ParamSyntax + "REC_ID_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        paramName = paramName + "," + DbConnToken.ParamSyntax + "REC_ID_" + i.ToString(CultureInfo.InvariantCulture);

                    conditions.Add("REC_ID_" + i.ToString(CultureInfo.InvariantCulture), prmTravelTrans.Query.InRecordId[i].Trim());
                }
                queries.Add("REC_ID in (" + paramName + ")  \n");
            }
            if (!string.IsNullOrEmpty(prmTravelTrans.Query.NotRecordId))
            {
                conditions.Add("REC_ID", prmTravelTrans.Query.NotRecordId);
                queries.Add("REC_ID<>{0}REC_ID \n");
            }
            if (!string.IsNullOrEmpty(prmTravelTrans.Query.EmpNo))
            {
                conditions.Add("EMPCODE", prmTravelTrans.Query.EmpNo);
                queries.Add("EMPCODE={0}EMPCODE \n");
            }
            if (prmTravelTrans.Query.InEmpNo != null && prmTravelTrans.Query.InEmpNo.Count > 0)
            {
                string paramName = "";

                for (int i = 0; i < prmTravelTrans.Query.InEmpNo.Count; i++)
                {
                    if (paramName == "")
                        paramName = DbConnToken.ParamSyntax + "EMPCODE_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        paramName = paramName + "," + DbConnToken.ParamSyntax + "EMPCODE_" + i.ToString(CultureInfo.InvariantCulture);

                    conditions.Add("EMPCODE_" + i.ToString(CultureInfo.InvariantCulture), prmTravelTrans.Query.InEmpNo[i].Trim());
                }
                queries.Add("EMPCODE in (" + paramName + ")  \n");
            }
            if (!string.IsNullOrEmpty(prmTravelTrans.Query.NotEmpNo))
            {
                conditions.Add("NOT_EMPCODE", prmTravelTrans.Query.NotEmpNo);
                queries.Add("EMPCODE<>{0}NOT_EMPCODE \n");
            }
            if (!string.IsNullOrEmpty(prmTravelTrans.Query.TransNo))
            {
                conditions.Add("TRANS_NO", prmTravelTrans.Query.TransNo);
                queries.Add("TRANS_NO={0}TRANS_NO \n");
            }
            if (!string.IsNullOrEmpty(prmTravelTrans.Query.LikeTransNo))
            {
                // Wildcards are added on both sides, so a value of "12" matches any TRANS_NO that
                // contains 12 anywhere.
                conditions.Add("LIKE_TRANS_NO", "%" + prmTravelTrans.Query.LikeTransNo + "%");
                queries.Add("TRANS_NO like {0}LIKE_TRANS_NO \n");
            }
            if (prmTravelTrans.Query.InTransNo != null && prmTravelTrans.Query.InTransNo.Count > 0)
            {
                string paramName = "";

                for (int i = 0; i < prmTravelTrans.Query.InTransNo.Count; i++)
                {
                    if (paramName == "")
                        paramName = DbConnToken.ParamSyntax + "TRANS_NO_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        paramName = paramName + "," + DbConnToken.ParamSyntax + "TRANS_NO_" + i.ToString(CultureInfo.InvariantCulture);

                    conditions.Add("TRANS_NO_" + i.ToString(CultureInfo.InvariantCulture), prmTravelTrans.Query.InTransNo[i].Trim());
                }
                queries.Add("TRANS_NO in (" + paramName + ")  \n");
            }
            if (!string.IsNullOrEmpty(prmTravelTrans.Query.NotTransNo))
            {
                conditions.Add("TRANS_NO", prmTravelTrans.Query.NotTransNo);
                queries.Add("TRANS_NO<>{0}TRANS_NO \n");
            }
            if (prmTravelTrans.Query.InDeparture != null && prmTravelTrans.Query.InDeparture.Count > 0)
            {
                string paramName = "";

                for (int i = 0; i < prmTravelTrans.Query.InDeparture.Count; i++)
                {
                    if (paramName == "")
                        paramName = DbConnToken.ParamSyntax + "DEPARTURE_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        paramName = paramName + "," + DbConnToken.ParamSyntax + "DEPARTURE_" + i.ToString(CultureInfo.InvariantCulture);

                    conditions.Add("DEPARTURE_" + i.ToString(CultureInfo.InvariantCulture), prmTravelTrans.Query.InDeparture[i].Trim());
                }
                queries.Add("DEPARTURE in (" + paramName + ")  \n");
            }
            if (prmTravelTrans.Query.InDestination != null && prmTravelTrans.Query.InDestination.Count > 0)
            {
                string paramName = "";

                for (int i = 0; i < prmTravelTrans.Query.InDestination.Count; i++)
                {
                    if (paramName == "")
                        paramName = DbConnToken.ParamSyntax + "DESTINATION_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        paramName = paramName + "," + DbConnToken.ParamSyntax + "DESTINATION_" + i.ToString(CultureInfo.InvariantCulture);

                    conditions.Add("DESTINATION_" + i.ToString(CultureInfo.InvariantCulture), prmTravelTrans.Query.InDestination[i].Trim());
                }
                queries.Add("DESTINATION in (" + paramName + ")  \n");
            }
            if (!string.IsNullOrEmpty(prmTravelTrans.Query.CurrentSupervisor))
            {
                conditions.Add("CURR_SUP_NO", prmTravelTrans.Query.CurrentSupervisor);
                queries.Add("CURR_SUP_NO={0}CURR_SUP_NO \n");
            }
            if (!string.IsNullOrEmpty(prmTravelTrans.Query.CurrentSupervisorOrStandIn))
            {
                conditions.Add("CURR_SUP_NO", prmTravelTrans.Query.CurrentSupervisorOrStandIn);
                conditions.Add("CURR_STANDIN", prmTravelTrans.Query.CurrentSupervisorOrStandIn);
                queries.Add("(CURR_SUP_NO={0}CURR_SUP_NO or CURR_STANDIN={0}CURR_STANDIN) \n");
            }
            if (!string.IsNullOrEmpty(prmTravelTrans.Query.Level))
            {
                // Level is matched against the STATUS column.
                conditions.Add("STATUS", prmTravelTrans.Query.Level);
                queries.Add("STATUS={0}STATUS \n");
            }
            if (prmTravelTrans.Query.GreaterEqualApplyDate != null)
            {
                // Both bounds are inclusive, and each can be set without the other.
                conditions.Add("APPLY_DATE_G", prmTravelTrans.Query.GreaterEqualApplyDate);
                queries.Add("APPLY_DATE>={0}APPLY_DATE_G \n");
            }
            if (prmTravelTrans.Query.LessEqualApplyDate != null)
            {
                conditions.Add("APPLY_DATE_L", prmTravelTrans.Query.LessEqualApplyDate);
                queries.Add("APPLY_DATE<={0}APPLY_DATE_L \n");
            }
            // Applied only when both dates are set. It keeps every trip that overlaps the range: a
            // trip from day 5 to day 10 against a range from day 8 to day 20 has END_DATE<8 false
            // and START_DATE>20 false, so the row is kept. The START_DATE key holds
            // LesserStartDate and the END_DATE key holds GreaterEndDate.
            if (prmTravelTrans.Query.LesserStartDate != null && prmTravelTrans.Query.GreaterEndDate != null)
            {
                conditions.Add("START_DATE", prmTravelTrans.Query.LesserStartDate);
                conditions.Add("END_DATE", prmTravelTrans.Query.GreaterEndDate);
                queries.Add("(NOT(END_DATE<{0}START_DATE or START_DATE>{0}END_DATE)) \n");
            }
            if (prmTravelTrans.Query.IsNullStatus)
            {
                // Treats an empty string and null as the same unset status.
                queries.Add("(STATUS='' or STATUS is null) \n");
            }
            if (prmTravelTrans.Query.IsNullClaimApproved)
            {
                queries.Add("CLAIM_APPROVED is null \n");
            }
            if (prmTravelTrans.Query.PendingOrApprovedClaim)
            {
                // Keeps undecided rows (null) and approved rows (1), and drops 0 and any other
                // value.
                queries.Add("(CLAIM_APPROVED is null or CLAIM_APPROVED=1) \n");
            }
            if (prmTravelTrans.Query.StatusGreaterZero)
            {
                // The integer type name comes from DbConnToken, so the cast follows the connected
                // database. isnull turns a null STATUS into 0, which this test drops.
                queries.Add("(isnull(cast(STATUS as " + DbConnToken.GetSqlIntegerDataType() + "),0)>0) \n");
            }
            if (prmTravelTrans.Query.IsNullSubmitted)
            {
                queries.Add("(SUBMITTED_BY='' or SUBMITTED_BY is null) \n");
            }

            if (prmTravelTrans.Query.ClaimApproved != null)
            {
                conditions.Add("CLAIM_APPROVED", prmTravelTrans.Query.ClaimApproved);
                queries.Add("CLAIM_APPROVED={0}CLAIM_APPROVED \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            TravelTransParam prmTravelTrans = (TravelTransParam)iparam;
            string orderBy = string.Empty;

            // Any other OrderBy value returns an empty string, meaning no ordering text.
            switch (prmTravelTrans.OrderBy)
            {
                case TravelTransParam.OrderBys.Id:
                    orderBy = "ID \n";
                    break;
                case TravelTransParam.OrderBys.RecordId:
                    orderBy = "REC_ID \n";
                    break;
                case TravelTransParam.OrderBys.TransNoDesc:
                    orderBy = "TRANS_NO desc \n";
                    break;
            }

            return orderBy;
        }

        public override string JoinFieldWithEmp(IParam iparam)
        {
            return ",E.EMP_NAME \n";
        }

        public override void JoinQueryWithEmp(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            BaseParam prmTravelTrans = (BaseParam)iparam;

            // Without Emp, or without a TerminationDate, no employment filter is added. The date
            // is written into the text as a yyyy-MM-dd literal rather than as a parameter.
            // Employees with no termination date, or one on or after it, are kept.
            if (prmTravelTrans.Emp != null)
            {
                if (prmTravelTrans.Emp.TerminationDate != null)
                {
                    queries.Add(string.Format("(TERMINATION_DATE is null or TERMINATION_DATE >= '{0}') \n", prmTravelTrans.Emp.TerminationDate.ToDateTime().ToString("yyyy-MM-dd")));
                }
            }
            // The SubQuery text is trimmed, wrapped in parentheses and added as a single condition
            // with no parameter values.
            if (!string.IsNullOrEmpty(prmTravelTrans.Base.SubQuery))
            {
                queries.Add("(" + prmTravelTrans.Base.SubQuery.Trim() + ") \n");
            }
        }

        public override void JoinTableWithEmp(IParam iparam)
        {
            // Concatenates onto whatever TableName currently holds, so calling this twice adds the
            // join twice.
            this.TableName = this.TableName + "left join EMPLOYEE E ON T.EMPCODE = E.EMP_NO \n";
        }

        public override string JoinFieldWithCode()
        {
            // Reads CLAIM_TYPE through the C alias that JoinTableWithCode introduces.
            return ",C.[DESC] as CLAIM_TYPE \n";
        }

        public override string JoinGroupByWithCode()
        {
            return string.Empty;
        }

        public override void JoinTableWithCode(IParam iparam)
        {
            // As a left join it keeps rows whose MEDICAL_CODE has no MED code, and CLAIM_TYPE is
            // null for them.
            this.TableName = this.TableName + "left join CODE C ON C.CODE=T.MEDICAL_CODE and C.CATEGORY='MED' \n";
        }

        /// <summary>
        /// Fills two string.Format slots in cmdtext. {0} gets the approval and year filters and {1}
        /// gets the employment, list and transaction number filters. approved must not be null,
        /// because approved.Equals is called on it.
        /// </summary>
        public DataTable OpenApproved(List<string> empNos, List<string> departures, List<string> destinations, string loginUser, string likeTransNo, string approved, string year, DateTime terminationDate)
        {
            var dParam = new Dictionary<string, object>();
            string cmdtextWhere = string.Empty;

            dParam.Add("APPROVER", loginUser);

            // "A" keeps rows whose CLAIM_APPROVED is anything but 0, null included, and "R" keeps
            // only 0. Any other value leaves the approval column unfiltered.
            if (approved.Equals("A"))
            {
                cmdtextWhere = cmdtextWhere + "and (MED.CLAIM_APPROVED<>0 or MED.CLAIM_APPROVED is null) ";
            }
            else if (approved.Equals("R"))
            {
                cmdtextWhere = cmdtextWhere + "and MED.CLAIM_APPROVED=0 ";
            }

            if (!string.IsNullOrEmpty(year))
            {
                dParam.Add("YEAR_MED", year);

                // The year is passed as the YEAR_MED parameter and compared with the year part of
                // APPLY_DATE.
                cmdtextWhere = cmdtextWhere + "and (year(MED.APPLY_DATE) = " + this.DbConnToken.ParamSyntax + "YEAR_MED) ";
            }

            // The subquery picks the LINK_ID values under which the APPROVER user has an approval
            // entry with a role other than 'emp' and status A or R. Only TRV_TRANS rows with those
            // IDs are returned. The inner joins also drop rows with no matching EMPLOYEE or MED
            // code. The {0} and {1} slots are the only format tokens in the text.
            var cmdtext = @"select APPLY_DATE,EMPCODE as EMP_NO,rtrim(ltrim(EMP.EMP_NAME)) as EMP_NAME,MEDICAL_CODE,CMED.[DESC] as CLAIM_TYPE,
                           TRANS_NO,CLAIM_APPROVED,STATUS,DEPARTURE,DESTINATION,START_DATE,END_DATE
                            
                           from TRV_TRANS MED
                           inner join EMPLOYEE EMP on MED.EMPCODE=EMP.EMP_NO
                           inner join CODE CMED on MED.MEDICAL_CODE=CMED.CODE and CMED.CATEGORY = 'MED'

                           where MED.ID in

                            (select distinct LINK_ID
                            from CLM_APPROVAL 
                            where EMP_NO=" + this.DbConnToken.ParamSyntax + @"APPROVER
                            and ROLE<>'emp'
                            and (STATUS='A' or STATUS='R')
                            group by LINK_ID)

                            {0} {1}
                            order by TRANS_NO desc";

            string cmdtextLikeTransNoOrNames = string.Empty;
            // The employment filter is always applied, with terminationDate written as a
            // yyyy-MM-dd literal.
            cmdtextLikeTransNoOrNames = cmdtextLikeTransNoOrNames + "and (EMP.TERMINATION_DATE>='" + terminationDate.ToString("yyyy-MM-dd") + "' or EMP.TERMINATION_DATE is null) ";

            // Each list goes through AddInParams with its own prefix, so the keys of different
            // lists never collide. A null or empty list adds no clause.
            if (empNos != null && empNos.Count > 0)
                cmdtextLikeTransNoOrNames = cmdtextLikeTransNoOrNames + "and MED.EMPCODE in (" + AddInParams(dParam, "EMPCODE", empNos) + ") ";
            if (departures != null && departures.Count > 0)
                cmdtextLikeTransNoOrNames = cmdtextLikeTransNoOrNames + "and MED.DEPARTURE in (" + AddInParams(dParam, "DEPARTURE", departures) + ") ";
            if (destinations != null && destinations.Count > 0)
                cmdtextLikeTransNoOrNames = cmdtextLikeTransNoOrNames + "and MED.DESTINATION in (" + AddInParams(dParam, "DESTINATION", destinations) + ") ";
            if (!string.IsNullOrEmpty(likeTransNo))
            {
                // Wildcards on both sides make this a contains match on TRANS_NO.
                dParam.Add("LIKE_TRANS_NO", "%" + likeTransNo + "%");
                cmdtextLikeTransNoOrNames = cmdtextLikeTransNoOrNames + "and MED.TRANS_NO like " + this.DbConnToken.ParamSyntax + "LIKE_TRANS_NO ";
            }

            // Formatting happens last, after both filter strings and all dictionary entries are
            // complete.
            cmdtext = string.Format(cmdtext, cmdtextWhere, cmdtextLikeTransNoOrNames);

            return Open(cmdtext, "ApproveClaimData", dParam);
        }

        /// <summary>
        /// Adds one dictionary entry per value and returns the comma-joined parameter names. With
        /// prefix DEPARTURE, two values and ParamSyntax p, it adds DEPARTURE_0 and DEPARTURE_1 and
        /// returns "pDEPARTURE_0,pDEPARTURE_1". Values are stored as given, without trimming. An
        /// empty list returns an empty string, and reusing a prefix on the same dictionary makes
        /// Add throw.
        /// </summary>
        private string AddInParams(Dictionary<string, object> dParam, string prefix, List<string> values)
        {
            var paramNames = new List<string>();

            for (int i = 0; i < values.Count; i++)
            {
                string key = prefix + "_" + i.ToString(CultureInfo.InvariantCulture);
                dParam.Add(key, values[i]);
                paramNames.Add(this.DbConnToken.ParamSyntax + key);
            }

            return String.Join(",", paramNames);
        }

        public DataTable GetTravelTrxForCalendar(TravelQueryItem prmTravel)
        {
            // A missing start or end date becomes an empty string, and that turns off the date
            // range filter below.
            string strStartDate = prmTravel.StartDate != null ? prmTravel.StartDate.ToDateTime().ToString("yyyy-MM-dd") : "";
            string strEndDate = prmTravel.EndDate != null ? prmTravel.EndDate.ToDateTime().ToString("yyyy-MM-dd") : "";
            
            var cmdtext = @"select TRV.*,CCTY.[DESC] as DEPARTURE_DESC,CCTYTO.[DESC] as DESTINATION_DESC,EMP.EMP_NAME 
                           from TRV_TRANS TRV 
                           inner join EMPLOYEE EMP on TRV.EMPCODE=EMP.EMP_NO
                           inner join CODE CCTY ON (CCTY.CODE=TRV.DEPARTURE 
                            and CCTY.CATEGORY='CTY')
                           inner join CODE CCTYTO on (CCTYTO.CODE = TRV.DESTINATION 
                            and CCTYTO.CATEGORY='CTY')
                           where CLAIM_APPROVED=1 ";

            // The range filter applies only when both ends are given. It keeps trips that start
            // inside the range, end inside it, or span it entirely. A trip from day 1 to day 30
            // against a range from day 10 to day 12 passes only the last test.
            if (!string.IsNullOrEmpty(strStartDate) && !string.IsNullOrEmpty(strEndDate))
            {
                cmdtext = cmdtext + "and ((START_DATE>='" + strStartDate + "' and START_DATE<='" + strEndDate + "') ";
                cmdtext = cmdtext + "or (START_DATE between '" + strStartDate + "' and '" + strEndDate + "') ";
                cmdtext = cmdtext + "or (END_DATE between '" + strStartDate + "' and '" + strEndDate + "') ";
                cmdtext = cmdtext + "or (START_DATE<='" + strStartDate + "' and END_DATE>='" + strEndDate + "'))";
            }

            // An Id of zero or less means no ID filter, and a positive Id is appended as number
            // text.
            if (prmTravel.Id > 0)
            {
                cmdtext = cmdtext + " and TRV.ID=" + prmTravel.Id;
            }

            // The statement carries no parameters, so no dictionary is passed.
            return Open(cmdtext, "TravelRequestData", null);
        }

        public DataTable GetPendingClaimTravelRequest(string empNo, string travelExpenseCode)
        {
            // Returns the employee's approved travel requests for which no MEDICAL claim with the
            // given code exists that has CLAIM_APPROVED=1 and a STATUS above 0 and refers to the
            // request's TRANS_NO. The employee number and expense code are passed as parameters.
            var cmdtext = "select * from TRV_TRANS CLM where not exists (select TRAVEL_REQ_TRANS_NO from MEDICAL where MEDICAL.TRAVEL_REQ_TRANS_NO=CLM.TRANS_NO and MEDICAL.MEDICAL_CODE=" + DbConnToken.ParamSyntax + "MEDICAL_CODE and (isnull(cast(STATUS as " + DbConnToken.GetSqlIntegerDataType() + "),0)>0) and MEDICAL.CLAIM_APPROVED is not null and MEDICAL.CLAIM_APPROVED=1) and EMPCODE=" + DbConnToken.ParamSyntax + "EMPCODE and CLM.CLAIM_APPROVED is not null AND CLM.CLAIM_APPROVED=1";

            var dParam = new Dictionary<string, object> { { "EMPCODE", empNo }, { "MEDICAL_CODE", travelExpenseCode } };

            return Open(cmdtext, "TravelRequestData", dParam);
        }

        public DataTable GetPendingTravelRequest()
        {
            // Returns requests from all employees with no approval value yet and a STATUS above 0
            // after null is treated as 0.
            var cmdtext = @"select * from TRV_TRANS where CLAIM_APPROVED is null and isnull(cast(STATUS as " + DbConnToken.GetSqlIntegerDataType() + @"),0)>0";

            return Open(cmdtext, "TravelRequestData", null);
        }

        public DataTable GetApprovedTravelRequest(string empNo, string transNo)
        {
            // Returns the distinct TRANS_NO, DEPARTURE and DESTINATION of the given transaction
            // when an approved MEDICAL row of the given employee refers to it. Otherwise the table
            // is empty.
            var cmdtext = "select distinct TRV.TRANS_NO,TRV.DEPARTURE,TRV.DESTINATION from TRV_TRANS TRV inner join MEDICAL MED on MED.TRAVEL_REQ_TRANS_NO=TRV.TRANS_NO and MED.CLAIM_APPROVED is not null and MED.CLAIM_APPROVED=1 and MED.EMPCODE=" + DbConnToken.ParamSyntax + "EMPCODE and MED.TRAVEL_REQ_TRANS_NO=" + DbConnToken.ParamSyntax + "TRANS_NO";
            var dParam = new Dictionary<string, object> { { "EMPCODE", empNo }, { "TRANS_NO", transNo } };

            return Open(cmdtext, "TravelRequestData", dParam);
        }
    }
}
