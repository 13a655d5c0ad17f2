/*
 * Reads and maintains PRORATE_ALLOCATE_DETAIL rows. Each public method calls OpenDB, turns its
 * Parameter into SQL text and a parameter dictionary through GenerateQuery, runs the statement on
 * the inherited DbConn and calls CloseDB before every return. Unset Query values are marked with
 * null rather than a sentinel number or an empty string. Any non-null value in a nullable field,
 * including 0 or an empty string, becomes part of the statement. Id and LinkId are plain integers,
 * and 0 marks them as unset.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.Engine.Leave.Adapter
{
    public class ProrateAllocateDetailAdapter : EngineLeavePage
    {
        /// <summary>
        /// Table name placed into every statement this adapter builds.
        /// </summary>
        const string sTable = "PRORATE_ALLOCATE_DETAIL";

        /// <summary>
        /// Define which fields are selected.
        /// </summary>
        public enum Field
        {
            All = 0
        }

        /// <summary>
        /// Define ORDER BY field.
        /// </summary>
        public enum OrderBy
        {
            /// <summary>
            /// Default is also the value of a new Parameter, and it adds no ORDER BY.
            /// </summary>
            Default = 0,
            /// <summary>
            /// Sorts on PRORATE, WHOSE_NAT, NATIONALITY, FORMULA and the three conditions, then
            /// NO_OF_MONTHS and ENTITLEMENT. Rows with the same settings end up adjacent, in month
            /// order.
            /// </summary>
            Bind = 1,
            NoOfMonths = 2
        }

        /// <summary>
        /// Define Query Properties.
        /// </summary>
        public class Query
        {
            /// <summary>
            /// 0 means unset. A non-zero Id filters only in the OPEN process, which Open and Delete
            /// use. Update uses it as the row key, and Insert never writes it.
            /// </summary>
            public Int32 Id = 0;
            /// <summary>
            /// 0 means unset. Any other value is included for every process, so Insert and Update
            /// both write LINK_ID, and Open and Delete filter on it.
            /// </summary>
            public Int32 LinkId = 0;
            /// <summary>
            /// Nullable fields are left out only when null. For example, NoOfMonths = 0 adds a
            /// NO_OF_MONTHS condition or column with value 0.
            /// </summary>
            public Double? NoOfMonths = null;
            public Double? Entitlement = null;
            public Int32? Unit = null;
            public Int32? WhoseNat = null;
            /// <summary>
            /// Only null means unset. There is no "NULL" marker, so the text is passed on as given,
            /// and an empty string still adds a NATIONALITY term.
            /// </summary>
            public string Nationality = null;
            public Int32? Formula = null;
            public Int32? Prorate = null;
            public string Condition1 = null;
            public string Condition2 = null;
            public string Condition3 = null;
        }

        /// <summary>
        /// Define the parameter when we make a Query Function.
        /// </summary>
        public class Parameter
        {
            public Field Field;
            public OrderBy OrderBy;
            public ProrateAllocateDetailAdapter.Query Query = new ProrateAllocateDetailAdapter.Query();
        }

        public bool Open(ref DataTable dt, ProrateAllocateDetailAdapter.Parameter prm)
        {
            try
            {
                this.OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sWhere = "";
                string csql = "";
                // The out parameter returns the WHERE text. csql is passed as the view string and
                // is overwritten below.
                if (!GenerateQuery(this.DbConn, prm, "OPEN", ref csql, out sWhere, ref dnParam))
                {
                    this.ErrMsg = "error : Generate Query Open PRORATE_ALLOCATE_DETAIL.#AdpProrateAllocate0064";
                    this.CloseDB();
                    return false;
                }
                // An empty filter adds no WHERE clause, so a new Parameter reads the whole table.
                if (sWhere.Trim() != "")
                    sWhere = " WHERE " + sWhere + " ";
                string sField = "*";
                // The switch has only the All case and leaves "*", so every read returns all
                // columns.
                switch (prm.Field)
                {
                    case Field.All:
                        break;
                }
                string sOrder = " ";
                // Any OrderBy other than Bind or NoOfMonths keeps the blank order text and leaves
                // the row order to the database.
                switch (prm.OrderBy)
                {
                    case OrderBy.Bind:
                        sOrder = " order by PRORATE,WHOSE_NAT,NATIONALITY,FORMULA,CONDITION1,CONDITION2,CONDITION3,NO_OF_MONTHS,ENTITLEMENT";
                        break;
                    case OrderBy.NoOfMonths:
                        sOrder = " order by NO_OF_MONTHS";
                        break;
                }

                csql = "select {0} from {1} {2} {3}";
                csql = String.Format(csql, sField, sTable, sWhere, sOrder);
                // Fills the caller's DataTable, which is passed by ref, then closes the connection
                // either way.
                bool bResult = this.DbConn.OpenTable(csql, ref dt, dnParam);
                if (!bResult)
                    this.ErrMsg = "error : " + this.DbConn.ErrMsg + ".#AdpProrateAllocate0097";

                this.CloseDB();
                return bResult;
            }
            catch (Exception exc)
            {
                this.ErrMsg = "error : " + exc.Message + ".#AdpProrateAllocate0105";
                this.CloseDB();
                return false;
            }
        }

        public bool Insert(ProrateAllocateDetailAdapter.Parameter prm)
        {
            try
            {
                this.OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sField = "";
                string sValues;

                // Id is never written, because GenerateQuery adds it only for OPEN. LinkId and
                // every non-null nullable field become columns, in the order GenerateQuery visits
                // them.
                if (!GenerateQuery(this.DbConn, prm, "INSERT", ref sField, out sValues, ref dnParam))
                {
                    this.ErrMsg = "error : Generate Query Insert PRORATE_ALLOCATE_DETAIL.#AdpProrateAllocate0125";
                    this.CloseDB();
                    return false;
                }
                // Parentheses are added only around non-empty lists. With nothing set, the text
                // becomes "INSERT INTO PRORATE_ALLOCATE_DETAIL VALUES".
                if (sField != "")
                    sField = " ( " + sField + " ) ";
                if (sValues != "")
                    sValues = " ( " + sValues + " ) ";

                string csql;
                csql = "INSERT INTO {0} {1} VALUES {2}";
                csql = String.Format(csql, sTable, sField, sValues);

                bool bResult = this.DbConn.ExecuteNonQuery(csql, false, dnParam);
                if (!bResult)
                    this.ErrMsg = "error : " + this.DbConn.ErrMsg + ".#AdpProrateAllocate0142";
                this.CloseDB();
                return bResult;
            }
            catch (Exception exc)
            {
                this.ErrMsg = "error : " + exc.Message + ".#AdpProrateAllocate0150";
                this.CloseDB();
                return false;
            }
        }

        public bool Update(ProrateAllocateDetailAdapter.Parameter prm)
        {
            try
            {
                this.OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string csql = "";
                string sFilter = "";
                string sContent;
                string sView = "";

                if (!GenerateQuery(this.DbConn, prm, "UPDATE", ref sView, out sContent, ref dnParam))
                {
                    this.ErrMsg = "error : Generate Query Update PRORATE_ALLOCATE_DETAIL.#AdpProrateAllocate0171";
                    this.CloseDB();
                    return false;
                }

                bool bResult = true;
                // When Id is 0 or nothing was set, no statement runs and true is returned.
                // Example: Id 7 with Entitlement 2.5 gives "UPDATE PRORATE_ALLOCATE_DETAIL SET
                // <ENTITLEMENT assignment> WHERE ID=<text of 7>".
                if (prm.Query.Id != 0 && sContent != "")
                {
                    sFilter = " WHERE ID=" + prm.Query.Id.ToTrim();
                    sContent = " " + sContent + " ";
                    csql = "UPDATE {0} SET {1} {2}";
                    csql = String.Format(csql, sTable, sContent, sFilter);
                    bResult = this.DbConn.ExecuteNonQuery(csql, false, dnParam);
                    if (!bResult)
                        this.ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpProrateAllocate0188";
                }

                this.CloseDB();
                return bResult;
            }
            catch (Exception exc)
            {
                this.ErrMsg = "error : " + exc.Message + ".#AdpProrateAllocate0196";
                this.CloseDB();
                return false;
            }
        }

        public bool Delete(ProrateAllocateDetailAdapter.Parameter prm)
        {
            try
            {
                this.OpenDB();

                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string csql;
                string sFilter;
                string sView = "";
                // Uses the OPEN process, so Id and every set field filter the DELETE the same way
                // they filter Open.
                if (!GenerateQuery(this.DbConn, prm, "OPEN", ref sView, out sFilter, ref dnParam))
                {
                    this.ErrMsg = "#error : Generate Query Delete PRORATE_ALLOCATE_DETAIL.#AdpProrateAllocate0216";
                    this.CloseDB();
                    return false;
                }

                // With nothing set, the filter is empty and every row of the table is deleted.
                if (sFilter.Trim() != "")
                    sFilter = " WHERE " + sFilter + " ";
                csql = "DELETE FROM {0} {1}";
                csql = String.Format(csql, sTable, sFilter);
                bool bResult = this.DbConn.ExecuteNonQuery(csql, false, dnParam);
                if (!bResult)
                    this.ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpProrateAllocate0230";
                this.CloseDB();
                return bResult;
            }
            catch (Exception exc)
            {
                this.ErrMsg = "error : " + exc.Message + ".#AdpProrateAllocate0238";
                this.CloseDB();
                return false;
            }
        }

        #region Generate Query Function
        private bool GenerateQuery(DbConnect dbConn, ProrateAllocateDetailAdapter.Parameter prm, string sProcess, ref string sViewTable, out string sQuery, ref Dictionary<string, object> dnParam)
        {
            // The out parameter must be assigned before the try, so sQuery is at least "" even
            // when an exception makes the method return false.
            sQuery = "";
            try
            {
                //--Id--
                if (prm.Query.Id != 0)
                    if (sProcess == "OPEN")
                        GetQueryToGenerate(ref dbConn, ref dnParam, ref sQuery, ref sViewTable, "ID", prm.Query.Id, sProcess);

                //--LinkId--
                if (prm.Query.LinkId != 0)
                    GetQueryToGenerate(ref dbConn, ref dnParam, ref sQuery, ref sViewTable, "LINK_ID", prm.Query.LinkId, sProcess);

                //--NoOfMonths--
                if (prm.Query.NoOfMonths.HasValue)
                    GetQueryToGenerate(ref dbConn, ref dnParam, ref sQuery, ref sViewTable, "NO_OF_MONTHS", prm.Query.NoOfMonths, sProcess);

                //--Entitlement--
                if (prm.Query.Entitlement.HasValue)
                    GetQueryToGenerate(ref dbConn, ref dnParam, ref sQuery, ref sViewTable, "ENTITLEMENT", prm.Query.Entitlement, sProcess);

                //--Unit--
                if (prm.Query.Unit.HasValue)
                    GetQueryToGenerate(ref dbConn, ref dnParam, ref sQuery, ref sViewTable, "UNIT", prm.Query.Unit, sProcess);

                //--WhoseNat--
                if (prm.Query.WhoseNat.HasValue)
                    GetQueryToGenerate(ref dbConn, ref dnParam, ref sQuery, ref sViewTable, "WHOSE_NAT", prm.Query.WhoseNat, sProcess);

                //--Nationality--
                if (prm.Query.Nationality != null)
                    GetQueryToGenerate(ref dbConn, ref dnParam, ref sQuery, ref sViewTable, "NATIONALITY", prm.Query.Nationality, sProcess);

                //--Formula--
                if (prm.Query.Formula.HasValue)
                    GetQueryToGenerate(ref dbConn, ref dnParam, ref sQuery, ref sViewTable, "FORMULA", prm.Query.Formula, sProcess);

                //--Prorate--
                if (prm.Query.Prorate.HasValue)
                    GetQueryToGenerate(ref dbConn, ref dnParam, ref sQuery, ref sViewTable, "PRORATE", prm.Query.Prorate, sProcess);

                //--Condition1--
                if (prm.Query.Condition1 != null)
                    GetQueryToGenerate(ref dbConn, ref dnParam, ref sQuery, ref sViewTable, "CONDITION1", prm.Query.Condition1, sProcess);

                //--Condition2--
                if (prm.Query.Condition2 != null)
                    GetQueryToGenerate(ref dbConn, ref dnParam, ref sQuery, ref sViewTable, "CONDITION2", prm.Query.Condition2, sProcess);

                //--Condition3--
                if (prm.Query.Condition3 != null)
                    GetQueryToGenerate(ref dbConn, ref dnParam, ref sQuery, ref sViewTable, "CONDITION3", prm.Query.Condition3, sProcess);
            }
            catch
            {
                // Exceptions from the helper become false, and the caller reports its own generic
                // "Generate Query" message.
                return false;
            }
            return true;
        }
        #endregion
    }
}
