/*
 * Reads rows from the EMP_CLD2 table, filtered by employee number and date. The first Open
 * overload owns its connection and returns a DataTable. The second runs on a DbConnect the caller
 * has already opened, loading the result into that connection's data set under a given table name.
 * Other adapters' tables can therefore collect in the same set. GenerateQuery turns the filled
 * Query fields into WHERE text through the inherited GetQueryToGenerate.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.Engine.Leave.Adapter
{
    public class EmpCld2Adapter : EngineLeavePage
    {

        #region Enum

        public enum Field
        {
            All,
            WORKCODE
        }

        public enum OrderBy
        {
            EmpNo = 1
        }
        #endregion

        #region Structure

        public class Query
        {
            #region Query

            public string EmpNo = string.Empty;
            public string Date = string.Empty;

            #endregion Query
        }

        #endregion

        #region Parameter

        public class Parameter
        {
            #region Parameter
            public Field Field;
            public OrderBy OrderBy;
            public Query Query = new Query();
            #endregion Parameter
        }

        #endregion


        #region Open
        public bool Open(ref DataTable dtEmpCld2, EmpCld2Adapter.Parameter prmEmpCld2)
        {
            OpenDB();

            // Fills a table named "dtEmpCld2Adp" in this adapter's own connection. The next line
            // reads that table back from dbDataSet by the same name, so the two strings must
            // match.
            if (!Open(ref DbConn, "dtEmpCld2Adp", prmEmpCld2))
            {
                CloseDB();
                return false;
            }

            dtEmpCld2 = DbConn.dbDataSet.Tables["dtEmpCld2Adp"];
            CloseDB();
            return true;
        }

        /// <summary>
        /// Does not open or close CrossDbConn; the caller must already have opened it and must
        /// close it. ErrMsg is set on failure.
        /// </summary>
        public bool Open(ref DbConnect CrossDbConn, string sTableName, EmpCld2Adapter.Parameter prmEmpCld2)
        {
            try
            {
                System.Collections.Generic.Dictionary<string, object> dnParam = new System.Collections.Generic.Dictionary<string, object>();


                string sQuery = "";
                string sViewTable = "";

                if (!GenerateQuery(CrossDbConn, prmEmpCld2, "OPEN", ref sViewTable, ref sQuery, ref dnParam))
                {
                    ErrMsg = "error : Generate Query Open " + sTable + ".#AdpEmpCld20053";
                    return false;
                }

                if (sQuery.Trim() != "")
                    sQuery = " WHERE " + sQuery + " ";

                string sField = "*";

                if (prmEmpCld2.Field != EmpCld2Adapter.Field.All)
                {
                    switch (prmEmpCld2.Field)
                    {
                        case EmpCld2Adapter.Field.WORKCODE:
                            sField = "WORKCODE";
                            break;
                    }
                }

                string sOR_sOR_sORDER_BY = " ";

                // OrderBy starts at 1, so the default of 0 gives no ORDER BY.
                if (prmEmpCld2.OrderBy == EmpCld2Adapter.OrderBy.EmpNo)
                    sOR_sOR_sORDER_BY = " order by EMP_NO ";

                string sCommandText = @"select {0} from {1} {2} {3}";

                sCommandText = string.Format(sCommandText, sField, sTable, sQuery, sOR_sOR_sORDER_BY);
                bool Result = CrossDbConn.OpenTable(sCommandText, sTableName, dnParam);

                if (!Result)
                    ErrMsg = "error : " + CrossDbConn.ErrMsg + ".#AdpEmpCld20087";

                return Result;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpEmpCld20087";
                return false;
            }
        }
        
        #endregion

        #region GenerateQuery

        /// <summary>
        /// Adds an EMP_NO condition and a DATE condition when those Query fields are non-empty, in
        /// that order. It returns false only if an exception is thrown.
        /// </summary>
        private bool GenerateQuery(DbConnect DbConn, EmpCld2Adapter.Parameter prmEmpCld2, string sProcess, ref string sViewTable, ref string sQuery, ref System.Collections.Generic.Dictionary<string, object> dnParam)
        {
            sQuery = "";

            try
            {
                if (!string.IsNullOrEmpty(prmEmpCld2.Query.EmpNo))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "EMP_NO", prmEmpCld2.Query.EmpNo, sProcess);
                if (!string.IsNullOrEmpty(prmEmpCld2.Query.Date))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "DATE", prmEmpCld2.Query.Date, sProcess);
            }
            catch
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Constant
        private string sTable = "EMP_CLD2";
        #endregion
    }
}
