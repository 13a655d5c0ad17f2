/*
 * Reads claim form templates stored as XML files and looks up template file names in CODE table
 * rows of category 'MED'. GetTemplate turns one template file into a TemplateInfo listing its
 * visible columns in ColNum order; GetTemplateXml, GetXml and GetUniqueKey find their file through
 * PathHelper.AssembleTemplatePath and so need a live HTTP request. Queries run on the caller's
 * DbConnect, and both table-returning lookups hand back the dbConn.dbDataSet table named
 * dtTemplate.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.eClaim.Core
{
    public class TemplateHelper
    {
        private DataTable Load(string template)
        {
            // A missing file gives null, which GetTemplate turns into an empty TemplateInfo; an
            // existing file that yields no table throws at Tables[0].
            if (!new FileInfo(template).Exists) return null;
            DataSet ds = new DataSet();
            ds.ReadXml(template);
            return ds.Tables[0];
        }

        public TemplateInfo GetTemplate(string sTemplatePath)
        {
            TemplateInfo vTpl = new TemplateInfo();
            DataTable dt = Load(sTemplatePath);
            DataView dv = null;
            if (dt != null)
            {
                DataTable dt1 = dt.Clone();
                // A column's type can only change while its table holds no rows, hence the Clone;
                // as Int32, ColNum sorts 2 before 10, where text would put 10 first.
                dt1.Columns["ColNum"].DataType = typeof(Int32);
                foreach (DataRow dr in dt.Rows)
                {
                    DataRow drNew = dt1.NewRow();
                    // Assigning ItemArray converts each ColNum text to Int32, so a non-numeric
                    // ColNum fails here.
                    drNew.ItemArray = dr.ItemArray;
                    dt1.Rows.Add(drNew);
                }
                dv = dt1.DefaultView;
            }

            if (dv != null)
            {
                dv.Sort = "ColNum";
                // ToTable copies the rows in sorted order into a new table, which replaces dt for
                // the loop below.
                dt = dv.ToTable();
            }

            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Only rows whose ViewFolder reads True add to the result; Header, Columns and
                    // Alignment grow together, so index i names the same column in all three.
                    if (dr["ViewFolder"].ToString().EqualsIgnoreCase("True"))
                    {
                        vTpl.Header.Add(dr["HeaderText"].ToString().Trim());
                        vTpl.Columns.Add(dr["UseField"].ToString().Trim());
                        vTpl.Alignment.Add(dr["Align"].ToString().Trim());
                        // FooterCal holds the UseField of summed columns only, so it is a subset
                        // of Columns and not aligned with it by index.
                        if (dr["SumTotal"].ToString().EqualsIgnoreCase("True"))
                            vTpl.FooterCal.Add(dr["UseField"].ToString().Trim());
                    }
                }
            }

            return vTpl;
        }

        public string GetTemplateFileName(ref DbConnect dbConn, string sClaimCode)
        {
            // sClaimCode is trimmed and sent as a parameter named CODE, prefixed by
            // dbConn.ParamSyntax; a null code throws here.
            var parm = new Dictionary<string, object>
            {
                {"CODE", sClaimCode.Trim()}
            };
            string sqlSelect = "SELECT TEMPLATE_FILE FROM CODE WHERE CATEGORY='MED' AND CODE = " + dbConn.ParamSyntax + "CODE";
            string sTplName = string.Empty;
            if (!dbConn.ExecuteScalar(sqlSelect, false, ref sTplName, parm))
                return string.Empty;
            else
                return sTplName.Trim();
        }

        public DataTable GetAllTemplateCode(ref DbConnect dbConn)
        {
            if (!dbConn.OpenTable(
                "SELECT TEMPLATE_FILE,CODE FROM CODE WHERE CATEGORY = 'MED' ",
                "dtTemplate"))
                return null;
            return dbConn.dbDataSet.Tables["dtTemplate"];
        }

        public DataTable GetTravelTemplateCode(ref DbConnect dbConn)
        {
            var parm = new Dictionary<string, object>
            {
                {"IS_REQUEST_FORM",true},
                {"IS_REQUEST_EXP_FORM",true}
            };

            // Both flags are bound to true, so a MED row qualifies when either IS_REQUEST_FORM or
            // IS_REQUEST_EXP_FORM is set.
            string sqlSelect = "SELECT TEMPLATE_FILE,CODE FROM CODE WHERE CATEGORY = 'MED' AND (IS_REQUEST_FORM=" + dbConn.ParamSyntax + "IS_REQUEST_FORM OR IS_REQUEST_EXP_FORM=" + dbConn.ParamSyntax + "IS_REQUEST_EXP_FORM)";

            if (!dbConn.OpenTable(
                sqlSelect,
                "dtTemplate",parm))
                return null;
            return dbConn.dbDataSet.Tables["dtTemplate"];
        }
        /// <summary>
        /// Get table schema
        /// </summary>
        /// <param name="sFileName"></param>
        /// <returns></returns>
        public DataView GetTemplateXml(string sFileName)//just 1 table
        {
            DataSet ds = new DataSet();
            // Directory and extension are stripped before AssembleTemplatePath adds .xml, so
            // forms/T1.XML and T1 both map to XML/T1.xml.
            string xmlPath = PathHelper.AssembleTemplatePath(Path.GetFileNameWithoutExtension(sFileName));
            if (new FileInfo(xmlPath).Exists)
            {
                ds = new DataSet();
                ds.ReadXml(xmlPath);
            }
            // Never null: a missing file or a file with no tables yields a view over an empty
            // DataTable.
            return new DataView(ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable());
        }

        public DataSet GetXml(string sFileName)//Get Table Form Setup - Data Entry and Setting Up
        {
            DataSet ds = new DataSet();
            string xmlPath = PathHelper.AssembleTemplatePath(Path.GetFileNameWithoutExtension(sFileName));
            if (new FileInfo(xmlPath).Exists)
            {
                ds = new DataSet();
                ds.ReadXml(xmlPath);
            }
            // A missing file yields an empty DataSet, not null.
            return ds;
        }
        public string GetUniqueKey(string sTemplateName)
        {
            string xmlPath = PathHelper.AssembleTemplatePath(Path.GetFileNameWithoutExtension(sTemplateName.Trim()));
            if (new FileInfo(xmlPath).Exists)
            {
                DataSet ds = new DataSet();
                ds.ReadXml(xmlPath);
                // The unique key sits in the first row of the file's second table; a file with
                // fewer than two tables throws here, and an empty second table gives an empty
                // string.
                DataTable dt = ds.Tables[1];
                if (dt.Rows.Count > 0)
                {
                    return dt.Rows[0]["UniqueKey"].ToString().Trim();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Load report XML template
        /// </summary>
        /// <param name="sFileName"></param>
        /// <returns></returns>
        public DataSet GetReportTemplate(string sFileName)
        {
            // The name is passed unchanged, so it must come without extension; a missing file
            // returns null, unlike GetXml.
            string xmlPath = PathHelper.AssembleReportTemplatePath(sFileName);
            if (new FileInfo(xmlPath).Exists)
            {
                DataSet ds = new DataSet();
                ds.ReadXml(xmlPath);
                return ds;
            }
            return null;
        }
    }
}
