/*
 * Supplies SQL pieces for the SETUP table, whose rows carry employee IDs, companies, names and
 * REPEMAIL values, and can rename them to employee-style columns. GetQuery adds a fragment and a
 * bound value for each SetupParam filter that is set, and NonCaseSensitive switches several of
 * them to upper-case comparisons. The two child-join methods add role columns and a role filter,
 * but only when the child table is CFG_ROLE.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Params;

#pragma warning disable CS1591

namespace Lorrerex.Solution.Shared.Adapters
{
    public class SetupAdapter : BaseAdapter
    {
        private string _tableName = "SETUP";

        public SetupAdapter(DbPointer dbPointer) : base(dbPointer)
        {
        }

        public override string TableName
        {
            get { return _tableName; }
            set { _tableName = value;}
        }

        /// <summary>
        /// The employee column here is always EMPID and assignments are ignored, so any join built
        /// on EmpNoField uses EMPID.
        /// </summary>
        public override string EmpNoField { get => "EMPID"; set { } }

        public override string GetField(IParam iparam)
        {
            var param = (SetupParam)iparam;
            const string str = "*";
            switch (param.Field)
            {
                case SetupParam.Fields.Basic:
                    return "ID, EMPID, EMPCOM, EMPNAME, SUBCOM, SUBCODE, REPEMAIL \n";
                // EmpFields renames columns to EMP_NO, EMP_NAME, EMP_ALIAS and EMAIL_AC_NO, so the
                // rows come back under those names.
                case SetupParam.Fields.EmpFields:
                    return "EMPID as EMP_NO,EMPNAME as EMP_NAME, ALIAS as EMP_ALIAS,Repemail as EMAIL_AC_NO,EMPCOM, SUBCOM \n ";
            }
            return str;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (SetupParam)iparam;
            if (param.Query.Id != null)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            if (!string.IsNullOrEmpty(param.Query.EmpNo))
            {
                // With NonCaseSensitive both the bound value and the column are upper-cased;
                // otherwise the value must match exactly as given. LoginId and EmpEmail below
                // follow the same rule.
                conditions.Add("EMPID", param.Query.NonCaseSensitive ? param.Query.EmpNo.ToUpper() : param.Query.EmpNo);
                queries.Add(param.Query.NonCaseSensitive
                    ? " UPPER(EMPID)={0}EMPID"
                    : " EMPID={0}EMPID");
            }
            if (param.Query.InEmpNo != null && param.Query.InEmpNo.Count > 0)
            {
                string strInBlock = "";
                for (var i = 0; i < param.Query.InEmpNo.Count; i++)
                {
                    if (strInBlock == "")
                        strInBlock = "{0}IN_EMPID_" + i.ToString(CultureInfo.InvariantCulture);
                    else
                        strInBlock = strInBlock + "," + "{0}IN_EMPID_" + i.ToString(CultureInfo.InvariantCulture);
                    conditions.Add("IN_EMPID_" + i.ToString(CultureInfo.InvariantCulture), param.Query.InEmpNo[i]);
                }
                queries.Add("EMPID in (" + strInBlock + ")  \n");
            }
            // The company value is always upper-cased, but the column is compared as stored.
            if (!string.IsNullOrEmpty(param.Query.EmpCompany))
            {
                conditions.Add("EMPCOM", param.Query.EmpCompany.ToUpper());
                queries.Add("EMPCOM = {0}EMPCOM \n");
            }
            if (!string.IsNullOrEmpty(param.Query.NotEmpCompany))
            {
                conditions.Add("NOTEMPCOM", param.Query.NotEmpCompany.ToUpper());
                queries.Add("EMPCOM <> {0}NOTEMPCOM \n");
            }
            if (!string.IsNullOrEmpty(param.Query.LoginId))
            {
                conditions.Add("REPLACED_USER", param.Query.NonCaseSensitive ? param.Query.LoginId.ToUpper() : param.Query.LoginId);
                queries.Add(param.Query.NonCaseSensitive
                    ? " UPPER(REPLACED_USER)={0}REPLACED_USER"
                    : " REPLACED_USER={0}REPLACED_USER");
            }
            if (!string.IsNullOrEmpty(param.Query.LikeEmpName))
            {
                // A contains-match: "lee" is bound as "%LEE%" and compared with the upper-cased
                // name, so case never matters.
                conditions.Add("LIKE_EMPNAME", "%" + param.Query.LikeEmpName.ToUpper() + "%");
                queries.Add("UPPER([EMPNAME]) LIKE {0}LIKE_EMPNAME \n");
            }
            if (!string.IsNullOrEmpty(param.Query.LikeEmpNo))
            {
                conditions.Add("LIKE_EMPID", "%" + param.Query.LikeEmpNo.ToUpper() + "%");
                queries.Add("UPPER([EMPID]) LIKE {0}LIKE_EMPID \n");
            }
            if (!string.IsNullOrEmpty(param.Query.EmpEmail))
            {
                conditions.Add("REPEMAIL", param.Query.NonCaseSensitive ? param.Query.EmpEmail.ToUpper() : param.Query.EmpEmail);
                queries.Add(param.Query.NonCaseSensitive
                    ? " UPPER(REPEMAIL)={0}REPEMAIL"
                    : " REPEMAIL={0}REPEMAIL");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            var param = (SetupParam)iparam;
            string orderBy = string.Empty;
            switch (param.OrderBy)
            {
                case SetupParam.OrderBys.EmpNo:
                    orderBy = "EMPID";
                    break;
                case SetupParam.OrderBys.EmpCom:
                    orderBy = "EMPCOM";
                    break;
                case SetupParam.OrderBys.EmpName:
                    orderBy = "EMPNAME";
                    break;
            }
            // An OrderBy value that matches no case gives an empty ordering.
            return orderBy;
        }
        /// <summary>
        /// With no child nothing is added. The child's table name is compared case-insensitively,
        /// and only CFG_ROLE contributes its QUERY, ROLE and MODULE columns, through the C alias.
        /// </summary>
        public override string JoinFieldWithChild(IParam iparam)
        {
            var param = (SetupParam)iparam;
            if (param.Child == null) return "";
            switch (param.Child.TableName.ToUpper())
            {
                case "CFG_ROLE":
                    return ", C.QUERY, C.ROLE, C.MODULE";
            }
            return "";
        }

        /// <summary>
        /// The role filter applies to the joined child's ROLE column, so it is added only when a
        /// CFG_ROLE child is attached and a Role is set.
        /// </summary>
        public override void JoinQueryWithChild(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (SetupParam)iparam;
            if (param.Child == null) return;
            if (param.Child.TableName.ToUpper() == "CFG_ROLE")
            {
                if (!string.IsNullOrEmpty(param.Query.Role))
                {
                    conditions.Add("ROLE", param.Query.Role);
                    queries.Add("C.ROLE = {0}ROLE \n");
                }
            }
            
        }
  
    }
}
