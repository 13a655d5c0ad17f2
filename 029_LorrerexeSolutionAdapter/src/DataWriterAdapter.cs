/*
 * Writes rows to a table through a caller-owned DbConnect, one parameterised statement per row.
 * Single-row overloads wrap their dictionary into a one-element array and forward to the array
 * overloads. For each row, those ask DbConn for the SQL text and parameters, execute them, and
 * stop at the first failure after copying DbConn.ErrMsg into ErrMsg. Rows already written before a
 * failure are not undone here.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.Adapter
{
    public class DataWriterAdapter : BaseAdapter
    {
        /// <summary>
        /// Single-row form: the dictionary becomes element 0, so the batch path below does the
        /// work.
        /// </summary>
        public bool DoInsert(ref DbUtil.DbConnect DbConn, Boolean bWithTrans, string sTblName, Dictionary<string, object> dicValue)
        {
            Dictionary<string, object>[] dicValues = new Dictionary<string, object>[1];
            dicValues[0] = dicValue;

            return DoInsert(ref DbConn, bWithTrans, sTblName, dicValues);
        }

        /// <summary>
        /// Same wrapping, but it routes to the overload that reads a value back into oLastIdentity.
        /// </summary>
        public bool DoInsert(ref DbUtil.DbConnect DbConn, Boolean bWithTrans, ref object oLastIdentity, string sTblName, Dictionary<string, object> dicValue)
        {
            Dictionary<string, object>[] dicValues = new Dictionary<string, object>[1];
            dicValues[0] = dicValue;

            return DoInsert(ref DbConn, bWithTrans, ref oLastIdentity, sTblName, dicValues);
        }

        /// <summary>
        /// Passes false as the third argument of PrepareInsertStatement, unlike the identity
        /// overload, and runs each row with ExecuteNonQuery.
        /// </summary>
        public bool DoInsert(ref DbUtil.DbConnect DbConn, Boolean bWithTrans, string sTblName, Dictionary<string, object>[] dicValues)
        {
            bool check = false;
            for (int i = 0; i < dicValues.Length; i++)
            {
                string sSQL = DbConn.PrepareInsertStatement(sTblName, dicValues[i], false);
                Dictionary<string, object> dict = DbConn.GetParamDictionary(dicValues[i]);
                check = DbConn.ExecuteNonQuery(sSQL, bWithTrans, dict);
                if (check == false)
                {
                    this.ErrMsg = DbConn.ErrMsg;
                    return false;
                }
            }

            // Zero rows leave this at its initial false; otherwise reaching here means every row
            // succeeded.
            return check;
        }

        public bool DoInsert(ref DbUtil.DbConnect DbConn, Boolean bWithTrans, ref object oLastIdentity, string sTblName, Dictionary<string, object>[] dicValues)
        {
            bool check = false;
            for (int i = 0; i < dicValues.Length; i++)
            {
                // Uses the two-argument PrepareInsertStatement and ExecuteScalar, which receives
                // oLastIdentity by reference on every row; after a multi-row call the caller sees
                // whatever the last row's call left there.
                string sSQL = DbConn.PrepareInsertStatement(sTblName, dicValues[i]);
                Dictionary<string, object> dict = DbConn.GetParamDictionary(dicValues[i]);
                check = DbConn.ExecuteScalar(sSQL, bWithTrans, ref oLastIdentity, dict);
                if (check == false)
                {
                    this.ErrMsg = DbConn.ErrMsg;
                    return false;
                }
            }

            return check;
        }

        public bool DoUpdate(ref DbUtil.DbConnect DbConn, Boolean bWithTrans, string sTblName, Dictionary<string, object> values, Dictionary<string, object> conditions)
        {
            Dictionary<string, object>[] dicValues = new Dictionary<string, object>[1];
            Dictionary<string, object>[] dicConditions = new Dictionary<string, object>[1];
            dicValues[0] = values;
            dicConditions[0] = conditions;

            return DoUpdate(ref DbConn, bWithTrans, sTblName, dicValues, dicConditions);
        }

        public bool DoUpdate(ref DbUtil.DbConnect DbConn, Boolean bWithTrans, string sTblName, Dictionary<string, object>[] values, Dictionary<string, object>[] conditions)
        {
            object oResult = null;
            return DoUpdate(ref DbConn, bWithTrans, sTblName, ref oResult, values, conditions);
        }

        public bool DoUpdate(ref DbUtil.DbConnect DbConn, Boolean bWithTrans, string sTblName, ref object oResult, Dictionary<string, object>[] values, Dictionary<string, object>[] conditions)
        {
            bool check = false;
            for (int i = 0; i < values.Length; i++)
            {
                // Pairs values[i] with conditions[i] by index, so conditions must hold at least as
                // many entries as values or the indexing throws IndexOutOfRangeException; for
                // example, two value rows with one condition row execute the first update, then
                // throw at i = 1.
                string sSQL = DbConn.PrepareUpdateStatement(sTblName, values[i], conditions[i]);
                Dictionary<string, object> dict = DbConn.GetParamDictionary(values[i], conditions[i]);
                // oResult is passed by reference to each row's call; the caller sees whatever the
                // last call left in it.
                check = DbConn.ExecuteNonQuery(sSQL, bWithTrans, ref oResult, dict);
                if (check == false)
                {
                    this.ErrMsg = DbConn.ErrMsg;
                    return false;
                }

            }

            return check;
        }

        public bool DoDelete(ref DbUtil.DbConnect DbConn, Boolean bWithTrans, string sTblName)
        {
            // There is no where clause, so the statement removes every row of the named table, and
            // the name goes into the text as given.
            string sSQL = "delete from " + sTblName;
            bool check = DbConn.ExecuteNonQuery(sSQL, bWithTrans);

            if (check == false)
                this.ErrMsg = DbConn.ErrMsg;
            else
                return check;
            return check;

        }

        public bool DoDelete(ref DbUtil.DbConnect DbConn, Boolean bWithTrans, string sTblName, Dictionary<string, object> conditions)
        {
            Dictionary<string, object>[] dicConditions = new Dictionary<string, object>[1];
            dicConditions[0] = conditions;

            return DoDelete(ref DbConn, bWithTrans, sTblName, dicConditions);
        }

        public bool DoDelete(ref DbUtil.DbConnect DbConn, Boolean bWithTrans, string sTblName, Dictionary<string, object>[] conditions)
        {
            bool check = false;
            for (int i = 0; i < conditions.Length; i++)
            {
                string sSQL = DbConn.PrepareDeleteStatement(sTblName, conditions[i]);
                // GetParamConDictionary builds parameters from the conditions alone, since a
                // delete has no value columns.
                Dictionary<string, object> dict = DbConn.GetParamConDictionary(conditions[i]);
                check = DbConn.ExecuteNonQuery(sSQL, bWithTrans, dict);
                if (check == false)
                {
                    this.ErrMsg = DbConn.ErrMsg;
                    return false;
                }

            }

            return check;
        }
    }
}
