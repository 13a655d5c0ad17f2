/*
 * Base page for leave screens that holds the error message set by helpers and builds SQL fragments
 * piece by piece. Callers call GetQueryToGenerate or GetLogicalToGenerate once per field, passing
 * the same ref strings each time. Each call appends to what the earlier calls built, choosing the
 * joining text by whether the string is still empty.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace Lorrerex.Engine.Leave
{
    public class EngineLeavePage : eSolution.Class.BasePage
    {
        public String ErrMsg { get; set; }

        /// <summary>
        /// Sort choice of an adapter that offers none of its own.
        /// </summary>
        public enum OrderBy { Default }

        /// <summary>
        /// OPEN appends conditions joined by AND, and UPDATE appends assignments joined by commas.
        /// INSERT adds the column to sViewTable and its placeholder to sQuery, and other process
        /// values only add the parameter. Dictionary.Add throws on a repeated key, so a field used
        /// twice needs its own sDicField.
        /// </summary>
        public void GetQueryToGenerate(ref Lorrerex.DbUtil.DbConnect DbConn, ref Dictionary<String, Object> dnParam, ref String sQuery,ref String sViewTable, String sField, String sDicField, Object sValue, String sProcess)
        {
            if (sDicField == "")
                sDicField = sField;
            dnParam.Add(sDicField, sValue);
            if (sProcess == "OPEN")
                sQuery = sQuery + (sQuery.Length > 0 ? " AND " + sField + "=" + DbConn.ParamSyntax + sDicField + " " : " " + sField + "=" + DbConn.ParamSyntax + sDicField + " ");
            else if (sProcess == "UPDATE")
                sQuery = sQuery + (sQuery.Length > 0 ? " ," + sField + "=" + DbConn.ParamSyntax + sDicField + " " : " " + sField + "=" + DbConn.ParamSyntax + sDicField + " ");
            else if (sProcess == "INSERT")
            {
                sViewTable = sViewTable + (sViewTable.Length > 0 ? " , " + sField + " " : " " + sField + " ");
                sQuery = sQuery + (sQuery.Length > 0 ? " , " + DbConn.ParamSyntax + sDicField + " " : " " + DbConn.ParamSyntax + sDicField + " ");
            }
        }

        public void GetQueryToGenerate(ref Lorrerex.DbUtil.DbConnect DbConn, ref Dictionary<String, Object> dnParam, ref String sQuery, ref String sViewTable, String sField, Object sValue, String sProcess)
        {
            GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, sField, "", sValue, sProcess);
        }

        /// <summary>
        /// Joins fragments the same way as GetQueryToGenerate, but writes sValue into the text as
        /// given and records no parameter.
        /// </summary>
        public void GetLogicalToGenerate(ref Lorrerex.DbUtil.DbConnect DbConn, ref String sQuery, ref String sViewTable, String sField, String sValue, String sProcess)
        {
            if (sProcess == "OPEN")
                sQuery = sQuery + (sQuery.Length > 0 ? " AND " + sField + "=" + sValue + " " : " " + sField + "=" + sValue + " ");
            else if (sProcess == "UPDATE")
                sQuery = sQuery + (sQuery.Length > 0 ? " ," + sField + "=" + sValue + " " : " " + sField + "=" + sValue + " ");
            else if (sProcess == "INSERT")
            {
                sViewTable = sViewTable + (sViewTable.Length > 0 ? " , " + sField + " " : " " + sField + " ");
                sQuery = sQuery + (sQuery.Length > 0 ? " , " + sValue + " " : " " + sValue + " ");
            }
        }
    }
}
