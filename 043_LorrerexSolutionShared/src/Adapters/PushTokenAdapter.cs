/*
 * Builds the SQL pieces a base adapter needs to read the push-token table: the column list,
 * optional WHERE clauses with named values, and joins to the employee table or a child table. Each
 * join method appends its clause to the shared TableName, so every call on the same instance makes
 * that value longer. It also runs raw SQL carried on an item, after filling numbered placeholders
 * in that SQL.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class PushTokenAdapter : BaseAdapter
    {
        /// <summary>
        /// Starts as the bare table; the join methods append to this value directly.
        /// </summary>
        private string _tableName = "SYS_PUSH_TOKEN";

        public PushTokenAdapter(Lorrerex.Shared.Items.DbPointer dbPointer) : base(dbPointer)
        {

        }

        public override string TableName
        {
            get
            {
                return this._tableName;
            }
            set
            {
                this._tableName = value;
            }
        }

        public override string GetField(IParam iparam)
        {
            PushTokenParam param = (PushTokenParam)iparam;

            // The distinct variant narrows the select to employee number and subscription flag, so
            // each pair appears once; every other field setting selects all columns.
            if (param.Field == PushTokenParam.Fields.DistinctEmpNoDepartment)
            {
                return "distinct EMP_NO,SUBSCRIBE";
            }
            else
            {
                return "*";
            }
        }
        /// <summary>
        /// get all query you need to query
        /// </summary>
        /// <param name="iparam"></param>
        /// <param name="queries">your query</param>
        /// <param name="conditions">your condition</param>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {

            PushTokenParam param = (PushTokenParam)iparam;
           

            // Id, IsActive and IsSubscribe are tested only for null, so false or zero still
            // filters. The string filters skip both null and empty. Each key goes into the
            // dictionary with Add, which throws if the caller already put the same key there.
            if (param.Query.Id != null)
            {
                conditions.Add("ID", param.Query.Id);
                // The {0} slot is left unformatted here, and the key after it matches the
                // dictionary entry.
                queries.Add("ID={0}ID \n");
            }
            if (!string.IsNullOrEmpty(param.Query.EmpNo))
            {
                conditions.Add("EMP_NO", param.Query.EmpNo);
                queries.Add("EMP_NO={0}EMP_NO \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Device))
            {
                conditions.Add("DEVICE", param.Query.Device);
                queries.Add("DEVICE={0}DEVICE \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Token))
            {
                conditions.Add("TOKEN", param.Query.Token);
                queries.Add("TOKEN={0}TOKEN \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Module))
            {
                conditions.Add("MODULE", param.Query.Module);
                queries.Add("MODULE={0}MODULE \n");
            }
            if (param.Query.IsActive != null)
            {
                conditions.Add("IS_ACTIVE", param.Query.IsActive);
                queries.Add("IS_ACTIVE={0}IS_ACTIVE \n");
            }
            if (param.Query.IsSubscribe != null)
            {
                conditions.Add("SUBSCRIBE", param.Query.IsSubscribe);
                queries.Add("SUBSCRIBE={0}SUBSCRIBE \n");
            }
        }

        public override string JoinFieldWithEmp(IParam iparam)
        {
            // The cast throws for a param that is not a BaseParam, even though the result never
            // uses it. The department code column from alias E is always added.
            BaseParam param = (BaseParam)iparam;

            return ", E.DEPARTMENT_CODE ";
        }

        public override void JoinTableWithEmp(IParam iparam)
        {
            PushTokenParam param = (PushTokenParam)iparam;

            // Inner gives "inner join EMPLOYEE…", Right gives "right join EMPLOYEE…", and any
            // other value falls back to "left join EMPLOYEE…".
            var t = param.JoinType == BaseParam.JoinTypes.Inner ? "inner join" : param.JoinType == BaseParam.JoinTypes.Right ? "right" : "left";
            if (param.JoinType == BaseParam.JoinTypes.Inner)
                this.TableName += string.Format("{0} EMPLOYEE E ON T.EMP_NO = E.EMP_NO", t);
            else
                this.TableName += string.Format("{0} join EMPLOYEE E ON T.EMP_NO = E.EMP_NO", t);
        }


        public override void JoinQueryWithEmp(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {

            
            base.JoinQueryWithEmp(iparam, ref queries, ref conditions);
        }

        /// <summary>
        /// [JOIN] get the field you want to query
        /// </summary>
        /// <param name="iparam"></param>
        /// <returns></returns>
        public override string JoinFieldWithChild(IParam iparam)
        {
            PushTokenParam param = (PushTokenParam)iparam;

            // Extra columns come only for a SYS_PUSH_DEVICE child. A null child or any other table
            // adds nothing.
            if (param.Child == null) return "";
            switch (param.Child.TableName)
            {
                case "SYS_PUSH_DEVICE":
                    return ", C.FAIL, C.SUCCESS";

            }

            return "";
        }
        /// <summary>
        /// [JOIN] get all query you need to query
        /// </summary>
        /// <param name="iparam"></param>
        /// <param name="queries">your query</param>
        /// <param name="conditions">your condition</param>
        public override void JoinQueryWithChild(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            PushTokenParam param = (PushTokenParam)iparam;

            if (param.Child == null) return;

            if (param.Child.TableName == "SYS_PUSH_DEVICE")
            {
                if (param.Query.NotInFailMessage != null)
                {
                    // Single quotes are doubled so each message stays inside its literal. For
                    // example, ["a", "b'c"] becomes " [FAIL] not in ('a','b''c') \n". A null entry
                    // passes through, and string.Join writes it as an empty string, which gives
                    // ''.
                    var messages = ((IEnumerable<string>)param.Query.NotInFailMessage)
                        .Select(m => m == null ? m : m.Replace("'", "''"));
                    queries.Add(" [FAIL] not in ('" + string.Join("','", messages) + "') \n");
                }
            }

        }
        /// <summary>
        /// [JOIN] * join your table with child
        /// </summary>
        /// <param name="iparam"></param>
        public override void JoinTableWithChild(IParam iparam)
        {
            PushTokenParam param = (PushTokenParam)iparam;

            // Non-inner joins take the enum name, so Left yields "Left join SYS_PUSH_DEVICE C ON
            // T.x = C.y" with the child's parent and child fields.
            var t = param.JoinType == BaseParam.JoinTypes.Inner ? "inner join" : param.JoinType.ToString() + " join";
            this.TableName += string.Format(t + " {0} C ON T.{1} = C.{2}", param.Child.TableName, param.Child.ParentField, param.Child.ChildField);

        }

        public DataTable GetData<T>(IItem iitem, string tableName = null)
        {
            if (string.IsNullOrEmpty(tableName)) tableName = "TRANS";

            // Builds the query on the item before reading its SqlData.
            this.GetQuery<T>(iitem);
            dynamic paramer = (T)(object)iitem;

            var sql = paramer.SqlData;
            var vars = paramer.Arguments;
            // Fills #P1, #P2 and so on with Arguments[0], Arguments[1] and so on. With "…#P1…#P2"
            // and two arguments, the loop replaces both and stops at i=3. It also stops at the
            // first missing number or when the arguments run out, so a later placeholder can stay
            // in the text.
            for (int i = 1; true; i++)
            {
                if (!sql.Contains(string.Format("#P{0}", i))) break;

                if (vars.Length < i) break;

                sql = sql.Replace(string.Format("#P{0}", i), vars[i - 1]);
            }
            return DbHelperFactory.Instance(this.DbConnToken).OpenTable(sql, tableName);
        }

        public DataTable GetVariable<T>(IItem iitem, string tableName = null)
        {
            if (string.IsNullOrEmpty(tableName)) tableName = "VARIABLE";

            // Runs the item's SqlVariable text as it is, with no placeholder filling, into a table
            // named "VARIABLE" by default.
            dynamic paramer = (T)(object)iitem;
            return DbHelperFactory.Instance(this.DbConnToken).OpenTable(
              paramer.SqlVariable,
              tableName);
        }

        public virtual void GetQuery<T>(IItem iitem)
        {
            // Casting to T and then to dynamic makes the runtime type of the item pick the
            // GetQuery overload that gets called.
            dynamic paramer = (T)(object)iitem;
            GetQuery(paramer);
        }
    }

}
