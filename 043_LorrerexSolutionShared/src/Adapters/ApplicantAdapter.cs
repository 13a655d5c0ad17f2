/*
 * Reads and writes applicant rows in RECR_APP. The select hooks turn an ApplicantParam into where
 * fragments whose values go into the conditions dictionary under the names written after
 * DbConnToken.ParamSyntax, with ID ordering and an optional top-one field. InitializeNewApplicant
 * sends one batch that creates the applicant row plus empty RECR_APP_EDUCATION, RECR_APP_OTHER and
 * RECR_APP_WORK rows keyed by the same APP_NO, each behind a NOT EXISTS test, and
 * ActivateApplicant sets IS_ACTIVATED; both run through a helper built from DbConnToken.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using Lorrerex.Data;
using Lorrerex.Data.Helpers;

using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;

using Lorrerex.Misc;

using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Items;

using Lorrerex.Solution.Language;


namespace Lorrerex.Solution.Shared.Adapters
{
    public class ApplicantAdapter : BaseAdapter
    {
        public ApplicantAdapter(DbPointer dbPointer)
            : base(dbPointer)
    	{
        }

        public override string TableName
        {
            get
            {
                return "RECR_APP";
			}
        }


        public override string GetField(IParam iparam)
        {
            ApplicantParam eparam = (ApplicantParam)iparam;

            string query = "*";
            switch (eparam.Field)
            {
                // With the default ID order this yields the lowest ID; with Id_Desc, the highest.
                case ApplicantParam.Fields.TopMostRecord:
                    query = " Top 1 *";
                    break;

            }
            return query;
        }


        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            ApplicantParam eparam = (ApplicantParam)iparam;

            if (eparam.Query.Id.HasValue)
            {
                conditions.Add("ID", eparam.Query.Id);
                queries.Add("[ID]=" + DbConnToken.ParamSyntax + "ID \n ");
            }
            if (!string.IsNullOrEmpty(eparam.Query.AppNo))
            {
                conditions.Add("APP_NO", eparam.Query.AppNo);
                queries.Add("[APP_NO]=" + DbConnToken.ParamSyntax + "APP_NO \n ");
            }
            // Each entry gets its own numbered name, so two numbers produce conditions IN_APP_NO_0
            // and IN_APP_NO_1 and the fragment APP_NO in (<syntax>IN_APP_NO_0,
            // <syntax>IN_APP_NO_1). An empty list adds nothing rather than an empty IN.
            if (eparam.Query.InAppNo != null && eparam.Query.InAppNo.Count > 0)
            {
                StringBuilder inQuery = new StringBuilder();
                int index = 0;

                foreach(string sAppNo in eparam.Query.InAppNo)
                {
                    string key = "IN_APP_NO_" + index++;
                    // Values are trimmed before binding, so padded numbers still match.
                    conditions.Add(key, sAppNo.Trim());

                    // The builder is empty only before the first entry, so only later entries get
                    // the leading comma.
                    if (inQuery.ToString() == "")
                        inQuery.Append(DbConnToken.ParamSyntax + key);
                    else
                        inQuery.Append(", " + DbConnToken.ParamSyntax + key);
                }

                queries.Add("APP_NO  in ("+ inQuery + ") \n");
            }

            // Only a true flag filters; false leaves activated and inactive applicants alike.
            if (eparam.Query.OnlyActivatedapplicant )
            {
                conditions.Add("IS_ACTIVATED", eparam.Query.OnlyActivatedapplicant);
                queries.Add("IS_ACTIVATED=" + DbConnToken.ParamSyntax + "IS_ACTIVATED ");
            }
            // Both sides are upper-cased, so the e-mail match ignores case.
            if (!string.IsNullOrEmpty(eparam.Query.Email1.Trim()))
            {
                conditions.Add("EMAIL1", eparam.Query.Email1.Trim().ToUpper());
                queries.Add("UPPER([EMAIL1])=" + DbConnToken.ParamSyntax + "EMAIL1 ");
            }

            if (!string.IsNullOrEmpty(eparam.Query.Nric.Trim()))
            {
                conditions.Add("NRIC", eparam.Query.Nric.Trim());
                queries.Add("[NRIC]=" + DbConnToken.ParamSyntax + "NRIC \n ");
            }

            // Picks the APP_NO of the RECR_APP_OTHER row with the highest ID among those with
            // IS_DECLARED = 1; no bound value is needed.
            if (eparam.Query.LastCompleteApplicant == true)
            {
                queries.Add(" APP_NO IN (SELECT TOP 1 APP_NO FROM RECR_APP_OTHER " + GetNoLockFunction() + 
                    "WHERE IS_DECLARED = 1 ORDER BY ID DESC) \n ");
            }
        }


        public override string GetOrderBy(IParam iparam)
        {
            ApplicantParam eparam = (ApplicantParam)iparam;

            string query = "ID";
            // Only Id_Desc reverses the default ascending ID order.
            switch (eparam.OrderBy)
            {
                case ApplicantParam.OrderBys.Id_Desc:
                    query = "ID DESC";
                    break;

            }
            return query;
        }

        public int InitializeNewApplicant(string name, string phoneNo,string email,string password, string empNo, bool isAgreeCondition)
        {
            StringBuilder sbSql = new StringBuilder();
            Dictionary<string, object> daParam = new Dictionary<string, object>();

            // Each insert sits between PrepareIfCondition, given a NOT EXISTS test on the same
            // APP_NO, and PrepareEndCondition, so a number that already has a row in that table
            // gets no second insert.
            sbSql.Append(DbConnToken.PrepareIfCondition(" NOT EXISTS (SELECT * FROM RECR_APP " + GetNoLockFunction() + 
                "WHERE APP_NO = " + DbConnToken.ParamSyntax + "APP_NO   ) "));
            sbSql.Append("INSERT INTO RECR_APP(NAME, MOBILE_NO, EMAIL1, PASSWORD, APP_NO, CREATED_DATE, IS_AGREE_CONDITION) VALUES " +
                " (  " + DbConnToken.ParamSyntax + "NAME,     " + DbConnToken.ParamSyntax + "MOBILE_NO,     " +
                     DbConnToken.ParamSyntax + "EMAIL1,     " + DbConnToken.ParamSyntax + "PASSWORD,     "+
                     DbConnToken.ParamSyntax + "APP_NO_1,     " + 
                     DbConnToken.ParamSyntax + "CREATED_DATE,     "+
                     DbConnToken.ParamSyntax + "IS_AGREE_CONDITION  );  \n ");
            sbSql.Append(DbConnToken.PrepareEndCondition() + "  \n ");

            // 5) RECRUIT_APP_EDUCATION
            sbSql.Append(DbConnToken.PrepareIfCondition("  NOT EXISTS (SELECT * FROM RECR_APP_EDUCATION " + GetNoLockFunction() + 
                "WHERE APP_NO = " + DbConnToken.ParamSyntax + "APP_NO_2   ) "));
            sbSql.Append("INSERT INTO RECR_APP_EDUCATION(APP_NO) VALUES (" + DbConnToken.ParamSyntax + "APP_NO_3 );  \n ");
            sbSql.Append(DbConnToken.PrepareEndCondition() + "  \n ");

            // 6) RECRUIT_APP_OTHER
            sbSql.Append(DbConnToken.PrepareIfCondition("  NOT EXISTS (SELECT * FROM RECR_APP_OTHER " + GetNoLockFunction() + 
                "WHERE APP_NO = " + DbConnToken.ParamSyntax + "APP_NO_4   ) "));
            sbSql.Append("INSERT INTO RECR_APP_OTHER(APP_NO) VALUES (" + DbConnToken.ParamSyntax + "APP_NO_5 );  \n ");
            sbSql.Append(DbConnToken.PrepareEndCondition() + "  \n ");

            // 7) RECRUIT_APP_WORK
            sbSql.Append(DbConnToken.PrepareIfCondition("  NOT EXISTS (SELECT * FROM RECR_APP_WORK "+ GetNoLockFunction() + 
                "WHERE APP_NO = " + DbConnToken.ParamSyntax + "APP_NO_6   ) "));
            sbSql.Append("INSERT INTO RECR_APP_WORK(APP_NO) VALUES (" + DbConnToken.ParamSyntax + "APP_NO_7 ); \n ");
            sbSql.Append(DbConnToken.PrepareEndCondition() + "  \n ");

            daParam.Add("NAME", name);
            daParam.Add("MOBILE_NO", phoneNo);
            daParam.Add("EMAIL1", email);
            daParam.Add("PASSWORD", password);
            // CREATED_DATE is the local clock of the machine running this code at call time, not a
            // database default.
            daParam.Add("CREATED_DATE",DateTime.Now);
            daParam.Add("IS_AGREE_CONDITION", isAgreeCondition);

            // Every APP_NO placeholder in the batch has its own name, APP_NO through APP_NO_7, and
            // each is bound to empNo, so all four tables key on that one value.
            daParam.Add("APP_NO", empNo);
            daParam.Add("APP_NO_1", empNo);
            daParam.Add("APP_NO_2", empNo);
            daParam.Add("APP_NO_3", empNo);
            daParam.Add("APP_NO_4", empNo);
            daParam.Add("APP_NO_5", empNo);
            daParam.Add("APP_NO_6", empNo);
            daParam.Add("APP_NO_7", empNo);

            string query = sbSql.ToString();
            IDbHelper dbHelper = DbHelperFactory.Instance(this.DbConnToken);
            // The whole batch goes in one ExecuteNonQuery call, and the method returns whatever
            // count that call reports.
            int iValue=dbHelper.ExecuteNonQuery(CommandType.Text, query, daParam);
 
            return iValue;

        }
        public int ActivateApplicant(string appNo)
        {
            StringBuilder sbSql = new StringBuilder();
            Dictionary<string, object> daParam = new Dictionary<string, object>();
            daParam.Add("APP_NO", appNo);
            
            // Rows already activated are excluded by the WHERE, so a second call for the same
            // number updates nothing.
            sbSql.Append(" UPDATE RECR_APP SET IS_ACTIVATED = 1 WHERE ( IS_ACTIVATED IS NULL OR IS_ACTIVATED = 0 ) AND " +
                " APP_NO = " + DbConnToken.ParamSyntax + "APP_NO ");

            string query = sbSql.ToString();
            IDbHelper dbHelper = DbHelperFactory.Instance(this.DbConnToken);
            // The returned count lets a caller tell a fresh activation from an unknown or already
            // active number, since both of those match no row.
            int iValue = dbHelper.ExecuteNonQuery(CommandType.Text, query, daParam);

            return iValue;

        }
    }
}
