/*
 * Reads and changes rows of the SETUP table through a connection that each public method opens and
 * closes on every path. Open, Insert, Update and Delete each call GenerateQuery, which fills two
 * text fragments and a parameter dictionary from the Query values. Each method then splices those
 * fragments into a statement and runs it with the dictionary. Failures are reported by returning
 * false and storing a message with a distinct suffix in ErrMsg.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil;


namespace Lorrerex.Engine.Leave.Adapter
{
    public partial class SetupAdapter : EngineLeavePage
    {
        /// <summary>
        /// Fills dtSetup with matching SETUP rows. The generator's second fragment, held in the
        /// local sViewTable, becomes the WHERE body. Its first output, Condition, is not used here.
        /// </summary>
        public bool Open(ref DataTable dtSetup, Parameter prmSetup)
        {
            try
            {
                this.OpenDB();

                Dictionary<string, Object> dnParam = new Dictionary<string, object>();
                string sViewTable = string.Empty;

                string Condition = string.Empty;

                if (!GenerateQuery(DbConn, prmSetup, "OPEN", ref Condition, ref sViewTable, ref dnParam))
                {
                    this.ErrMsg = "error : Generate Query Open " + sTable + ".#AdpSetup0056";
                    this.CloseDB();
                    return false;
                }

                // WHERE is added only when the generator produced a condition, so with no filters
                // every row is selected.
                if (sViewTable.Trim() != "") sViewTable = " WHERE " + sViewTable + " ";

                string ReadFields = "*";

                // Field.EMPNO maps to column EMPID, not EMPNO. All, the default 0, keeps *.
                if (prmSetup.Field != Field.All)
                {
                    switch (prmSetup.Field)
                    {
                        case Field.EMPNO: ReadFields = "EMPID"; break;
                        case Field.QUERYRP: ReadFields = "QUERYRP"; break;
                        case Field.EMPCOM: ReadFields = "EMPCOM"; break;
                    }
                }

                string OrderBy = " ";

                // For example, Field.EMPCOM with OrderBy.EmpNo and no filters yields select EMPCOM
                // from SETUP order by EmpID.
                if (prmSetup.OrderBy == SetupAdapter.OrderBy.EmpNo)
                    OrderBy = " order by EmpID ";
 
                string sQuery = "select {0} from {1} {2} {3}";
                sQuery = string.Format(sQuery, ReadFields, sTable, sViewTable, OrderBy);

                // dnParam carries whatever values GenerateQuery registered, alongside the spliced
                // text.
                bool isSuccess = this.DbConn.OpenTable(sQuery, ref dtSetup, dnParam);
                if (!isSuccess)
                    this.ErrMsg = "error : " + this.DbConn.ErrMsg + ".#AdpSetup0096";

                this.CloseDB();
                return isSuccess;
            }
            catch (Exception Ex)
            {
                this.ErrMsg = "error : " + Ex.Message + ".#AdpSetup0104";
                this.CloseDB();
                return false;
            }
        }

        /// <summary>
        /// Builds INSERT INTO SETUP (columns) VALUES (values). The generator's first fragment
        /// becomes the column list and the second becomes the value list.
        /// </summary>
        public bool Insert(Parameter prmSetup)
        {
            try
            {
                this.OpenDB();

                Dictionary<string, Object> dnParam = new Dictionary<string, object>();
                string sField = string.Empty;
                string sValues = string.Empty;

                if (!GenerateQuery(DbConn, prmSetup, "INSERT", ref sField, ref sValues, ref dnParam))
                {
                    this.ErrMsg = "error : Generate Query Insert " + sTable + ".#AdpSetup0124";
                    this.CloseDB();
                    return false;
                }

                // Parentheses are added only around non-empty fragments.
                if (sField != "") sField = " ( " + sField + " ) ";
                if (sValues != "") sValues = " ( " + sValues + " ) ";

                string sQuery = "INSERT INTO {0} {1} VALUES {2}";
                sQuery = string.Format(sQuery, sTable, sField, sValues);
                bool isSuccess = this.DbConn.ExecuteNonQuery(sQuery, false, dnParam);
                if (!isSuccess) this.ErrMsg = "error : " + this.DbConn.ErrMsg + ".#AdpSetup0141";

                this.CloseDB();
                return isSuccess;
            }
            catch (Exception Ex)
            {
                this.ErrMsg = "error : " + Ex.Message + ".#AdpSetup0149";
                this.CloseDB();
                return false;
            }

        }

        /// <summary>
        /// Updates rows whose EMPID equals Query.EmpNo, with the SET list built from EmpCom and
        /// EmpName. GenerateQuery skips EmpNo for UPDATE, so EmpNo appears only in the WHERE.
        /// </summary>
        public bool Update(Parameter prmSetup)
        {
            try
            {
                this.OpenDB();

                Dictionary<string, Object> dnParam = new Dictionary<string, object>();
                string sQuery = string.Empty;
                string sField = string.Empty;
                string sWhere = string.Empty;
                string sViewTable = string.Empty; 

                if (!GenerateQuery(DbConn, prmSetup, "UPDATE", ref sViewTable, ref sField, ref dnParam))
                {
                    this.ErrMsg = "error : Generate Query Update " + sTable + ".#AdpSetup0170";
                    this.CloseDB();
                    return false;
                }

                // Starts as true, so when EmpNo or the SET list is empty, no statement runs and
                // the method still reports success.
                bool isSuccess = true;

                if (!string.IsNullOrEmpty(prmSetup.Query.EmpNo) && !string.IsNullOrEmpty(sField))
                {
                    // EmpNo is written as a literal with each single quote doubled, for example
                    // O'Neil becomes 'O''Neil'. It is not placed in dnParam.
                    sWhere = " WHERE EMPID='" + prmSetup.Query.EmpNo.Replace("'", "''") + "' ";
                    sField = " " + sField + " ";
                    
                    sQuery = "UPDATE {0} SET {1} {2}";                    
                    sQuery = string.Format(sQuery, sTable, sField, sWhere);
                    isSuccess = this.DbConn.ExecuteNonQuery(sQuery, false, dnParam);
                    if (!isSuccess) this.ErrMsg = "error : " + this.DbConn.ErrMsg + ".#AdpSetup0187";
                }
                
                this.CloseDB();                    
                return isSuccess;
            }
            catch (Exception Ex)
            {
                this.ErrMsg = "error : " + Ex.Message + ".#AdpSetup0195";
                this.CloseDB();
                return false;
            }

        }

        /// <summary>
        /// Passes OPEN as the process, so the delete filter is built the same way as Open's WHERE
        /// condition.
        /// </summary>
        public bool Delete(Parameter prmSetup)
        {
            try
            {
                this.OpenDB();

                Dictionary<string, Object> dnParam = new Dictionary<string, object>();
                string sQuery = string.Empty;
                string sWhere = string.Empty;
                string sViewTable = string.Empty;

                if (!GenerateQuery(DbConn, prmSetup, "OPEN", ref sViewTable, ref sWhere, ref dnParam))
                {
                    this.ErrMsg = "#error : Generate Query Delete " + sTable + ".#AdpSetup0215";
                    this.CloseDB();
                    return false;
                }

                bool isSuccess = true;

                // With no filters, the WHERE is omitted and the statement removes every row of
                // SETUP.
                if (sWhere.Trim() != "") sWhere = " WHERE " + sWhere + " ";
                sQuery = "DELETE FROM {0} {1}";
                sQuery = string.Format(sQuery, sTable, sWhere);
                isSuccess = this.DbConn.ExecuteNonQuery(sQuery, false, dnParam);
                if (!isSuccess) this.ErrMsg = "error : " + this.DbConn.ErrMsg + ".#AdpSetup0229";
                
                this.CloseDB();
                return isSuccess;
            }
            catch (Exception Ex)
            {
                this.ErrMsg = "error : " + Ex.Message + ".#AdpSetup0237";
                this.CloseDB();
                return false;
            }
        }



        /// <summary>
        /// Table name used in every statement and error message in this class.
        /// </summary>
        string sTable = "SETUP";

        /// <summary>
        /// Checks the filters in a fixed order: EmpNo as EMPID, then EmpCom, then EmpName. Each
        /// non-empty one is passed to GetQueryToGenerate with its column name and the process,
        /// along with both fragments and dnParam by ref. Only sQuery is reset here, so sViewTable
        /// keeps whatever the caller passed in. Any exception returns false, and the caller then
        /// sets ErrMsg and closes the connection.
        /// </summary>
        private bool GenerateQuery(DbConnect DbConn, Parameter prmSetup, string sProcess, ref string sViewTable, ref string sQuery, ref Dictionary<string, Object> dnParam)
        {
            sQuery = "";
            
            try
            {
                if (!string.IsNullOrEmpty(prmSetup.Query.EmpNo))
                {
                    if (sProcess != "UPDATE") GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "EMPID", prmSetup.Query.EmpNo, sProcess);
                }

                if (!string.IsNullOrEmpty(prmSetup.Query.EmpCom)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "EMPCOM", prmSetup.Query.EmpCom, sProcess);
                if (!string.IsNullOrEmpty(prmSetup.Query.EmpName)) GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "EMPNAME", prmSetup.Query.EmpName, sProcess);

            }
            catch { return false; }

            return true;
        }
    }
}
