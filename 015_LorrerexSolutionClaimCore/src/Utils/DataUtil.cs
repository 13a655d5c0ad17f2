/*
 * Helpers that query and reshape ADO.NET DataTables and DataViews for claim screens and templates.
 * Most lookups wrap a table in a new DataView with a RowFilter expression and read the first
 * matching row, returning an empty string or null when the table, key or match is missing. Other
 * helpers build row-filter or SQL select text from status codes and column lists. Some subtract
 * reserved or default-template rows from a table using row comparers. The rest copy rows between
 * tables whose columns line up by position.
 */
using System;
using System.Data;
using System.Linq;

using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core.Control;

namespace Lorrerex.Solution.Claim.Core.Utils
{

    public static class DataUtil
    {
        /// <summary>
        /// Check whether the column name is exist or not
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="dv"></param>
        /// <returns></returns>
        public static bool GetColumnNameExisted(string columnName, DataView dv)
        {
            if (dv == null) return false;
            return dv.Table.Columns.Cast<DataColumn>().Any(item => item.ColumnName.EqualsIngoreCase(columnName));
        }

        /// <summary>
        /// Check whether the field name is exist or not in template
        /// </summary>
        /// <param name="fieldName"></param>
        /// <param name="dv"></param>
        /// <returns></returns>
        public static bool GetFieldNameExisted(string fieldName, DataView dv)
        {
            if (dv == null) return false;
            // Only rows visible through the view's current filter are scanned, and each must have
            // a FIELD column.
            for (var i = 0; i < dv.Count; i++)
            {
                if (dv[i].Row["FIELD"].ToTrim().EqualsIngoreCase(fieldName)) return true;
            }
            return false;
        }

        public static bool IsRecordExist(this DataTable dt, string fieldName, int id)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                // The filter compares numerically, e.g. fieldName "REC_ID" and id 5 give
                // "REC_ID=5"; a null or empty table returns false without building a view.
                var dv = new DataView(dt) { RowFilter = fieldName + "=" + id };
                return dv.Count > 0;
            }
            return false;
        }


        /// <summary>
        /// Returns the SORT_NO of the first row whose SUB_CLAIM equals subClaim, or null when
        /// subClaim is empty or nothing matches; the table itself is not checked for null.
        /// </summary>
        public static int? GetRecordIdOrder(string subClaim, DataTable dtTravelExpense)
        {
            if (!string.IsNullOrEmpty(subClaim))
            {
                var dv = new DataView(dtTravelExpense) { RowFilter = "SUB_CLAIM='" + subClaim + "'" };
                if (dv.Count > 0)
                {
                    return dv[0]["SORT_NO"].ToInt();
                }

            }
            return null;
        }


        public static string GetEmpName(DataTable dt, string empNo)
        {
            if (dt != null && dt.Rows.Count > 0 && !string.IsNullOrEmpty(empNo))
            {
                var dv = new DataView(dt) { RowFilter = "EMP_NO='" + empNo + "'" };
                if (dv.Count > 0) return dv[0]["EMP_NAME"].ToTrim();
            }
            return string.Empty;
        }

        public static string GetCodeDesc(DataTable dt, string code)
        {
            if (dt != null && dt.Rows.Count > 0 && !string.IsNullOrEmpty(code))
            {
                var dv = new DataView(dt) { RowFilter = "CODE='" + code + "'" };
                if (dv.Count > 0) return dv[0]["DESC"].ToTrim();
            }
            return string.Empty;
        }

        public static string GetColFriendlyName(DataTable dt, string columnName)
        {
            if (dt != null)
            {
                // columnName is trimmed before matching UseField, so it must not be null; with no
                // match, the result is an empty string.
                var dv = new DataView(dt) { RowFilter = "UseField='" + columnName.Trim() + "'" };

                if (dv.Count > 0)
                {
                    return dv[0].Row["HeaderText"].ToTrim();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Turns a status code into a row-filter fragment: D needs an empty STATUS, P a non-empty
        /// STATUS, both with CLAIM_APPROVED null; A and R need CLAIM_APPROVED 1 and 0; W needs
        /// STATUS_CODE W and no approval; AP and ANP need approval with TRANSFER_TO_PAYROLL 1 or
        /// null. Blank input returns null, an unlisted code returns an empty string, and codes are
        /// case-sensitive.
        /// </summary>
        public static string GetQueryStatus(string status)
        {
            var filterBy = string.Empty;

            if (!string.IsNullOrEmpty(status.Trim()))
            {
                switch (status.Trim())
                {
                    case "D":
                        filterBy = "(STATUS is null or STATUS='') and CLAIM_APPROVED is null ";
                        break;
                    case "P":
                        filterBy = "(STATUS is not null and STATUS<>'') and CLAIM_APPROVED is null ";
                        break;
                    case "A":
                        filterBy = "CLAIM_APPROVED=1 ";
                        break;
                    case "R":
                        filterBy = "CLAIM_APPROVED=0 ";
                        break;
                    case "W":
                        filterBy = "STATUS_CODE  ='W' and CLAIM_APPROVED is null ";
                        break;
                    case "AP":
                        filterBy = "CLAIM_APPROVED=1 AND TRANSFER_TO_PAYROLL=1 ";
                        break;
                    case "ANP":
                        filterBy = "CLAIM_APPROVED=1 AND TRANSFER_TO_PAYROLL IS NULL ";
                        break;
                }
            }
            else return null;

            return filterBy;
        }

        /// <summary>
        /// Builds "select cols from table", adds "where condition" when given, and defaults
        /// ordering to REC_ID. An empty table name or column array yields an empty string. For
        /// approvers it keeps only rows whose CURR_SUP_NO or CURR_STANDIN equals supNo and
        /// CLAIM_APPROVED is null, joined by "where" or "and" depending on whether a condition
        /// exists.
        /// </summary>
        public static string GetSelectCommand(string[] columns, string table, string condition, string order = null, bool forApprover = false, string supNo = null)
        {
            if (string.IsNullOrEmpty(table) || columns.Length == 0) return string.Empty;
            var sql = "select " + string.Join(",", columns) + " from " + table;
            if (!string.IsNullOrEmpty(condition)) sql += " where " + condition;

            if (forApprover)
            {
                // supNo must be non-null when forApprover is set; single quotes are doubled, as
                // SQL string literals require.
                var safeSupNo = supNo.Trim().Replace("'", "''");
                sql += (string.IsNullOrEmpty(condition) ? " where" : " and") + " (CURR_SUP_NO='" + safeSupNo + "' or CURR_STANDIN='" + safeSupNo + "') ";
                sql += " and CLAIM_APPROVED IS NULL ";
            }

            sql += !string.IsNullOrEmpty(order) ? " order by " + order : " order by REC_ID ";

            return sql;
        }


        /// <summary>
        /// Returns null when the column is absent, otherwise the trimmed value; i must be a valid
        /// row index.
        /// </summary>
        public static string GetColumnValue(DataTable dt, int i, string column)
        {
            return dt.Columns.Contains(column) ? dt.Rows[i][column].ToTrim() : null;
        }


        /// <summary>
        /// Gives an empty table with the same CODE/DESC shape that GetCodeDesc reads.
        /// </summary>
        public static DataTable GetCodeTable()
        {
            var dt = new DataTable();
            dt.Columns.Add(new DataColumn("CODE", typeof(string)));
            dt.Columns.Add(new DataColumn("DESC", typeof(string)));
            return dt;
        }


        /// <summary>
        /// Builds a CODE/DESC table listing each reserved and removed column name as both code and
        /// description. It removes those rows from dtTrans with MedicalDataRowComparer and returns
        /// the remainder sorted by DESC.
        /// </summary>
        public static DataTable FilterMedicalTableField(DataTable dtTrans)
        {
            var dtCode = new DataTable();
            var col1 = new DataColumn("CODE", typeof(string));
            var col2 = new DataColumn("DESC", typeof(string));
            dtCode.Columns.Add(col1);
            dtCode.Columns.Add(col2);

            foreach (var reservedColumn in Resource.GetReservedColumns)
            {
                var dr = dtCode.NewRow();
                dr["CODE"] = reservedColumn;
                dr["DESC"] = reservedColumn;
                dtCode.Rows.Add(dr);
            }

            foreach (var removedColumn in Resource.GetRemovedColumns)
            {
                var dr = dtCode.NewRow();
                dr["CODE"] = removedColumn;
                dr["DESC"] = removedColumn;
                dtCode.Rows.Add(dr);
            }

            // If every row is removed, CopyToDataTable on the line below throws because the
            // sequence is empty.
            var difference = dtTrans.AsEnumerable().Except(dtCode.AsEnumerable(), new MedicalDataRowComparer());
            var view = difference.CopyToDataTable().DefaultView;
            view.Sort = "DESC";

            return view.ToTable();
        }


        /// <summary>
        /// Keeps only template rows that differ from DefaultTemplate.xml under
        /// TemplateDataRowComparer, so filePath must end with a separator. The result is sorted by
        /// ColNum, or null when the template is empty or nothing differs.
        /// </summary>
        public static DataTable FilterInvisibleColumn(DataTable template, string filePath)
        {
            DataView dv = null;

            if (template != null && template.Rows.Count > 0)
            {
                var defXml = new DataSet();
                defXml.ReadXml(filePath + "DefaultTemplate.xml");
                var defaultTemplate = defXml.Tables["Template"];

                var difference = template.AsEnumerable().Except(defaultTemplate.AsEnumerable(), new TemplateDataRowComparer()).ToList();
                // The Any check avoids CopyToDataTable on an empty sequence, which would throw.
                if (difference.Any())
                    dv = ImportRow(template.Clone(), difference.CopyToDataTable()); // Export difference tables
            }
            if (dv != null) dv.Sort = "ColNum";
            return dv != null ? dv.ToTable() : null;
        }

        /// <summary>
        /// Adds string year and month columns derived from MEDICAL_DATE, so a March date stores
        /// "3", not "03"; calling it twice on one table throws on the duplicate column names.
        /// </summary>
        public static DataTable AddFilterColumn(this DataTable dt)
        {
            var yearCol = new DataColumn("year", typeof(string));
            var monthCol = new DataColumn("month", typeof(string));

            if (dt != null)
            {
                dt.Columns.Add(yearCol);
                dt.Columns.Add(monthCol);

                for (var i = 0; i < dt.Rows.Count; i++)
                {
                    dt.Rows[i]["year"] = dt.Rows[i]["MEDICAL_DATE"].ToDateTime().Year;
                    dt.Rows[i]["month"] = dt.Rows[i]["MEDICAL_DATE"].ToDateTime().Month;
                }
            }

            return dt;
        }

        public static DataView TemplateDv(DataTable template, string sortBy = "", string filterBy = "")
        {
            if (template != null)
            {
                // An int expression column over ColNum makes sorting numeric, so ColNum 10 follows
                // 9 instead of 1; it is added to the caller's table itself.
                if (sortBy == "ColNumInt" && !template.Columns.Contains("ColNumInt"))
                {
                    template.Columns.Add("ColNumInt", typeof(int), "ColNum");
                }

                var view = new DataView(template);

                if (!string.IsNullOrEmpty(sortBy))
                {
                    view.Sort = sortBy;
                }

                if (!string.IsNullOrEmpty(filterBy))
                {
                    view.RowFilter = filterBy;
                }

                return view;
            }
            return null;
        }


        /// <summary>
        /// Copies each dtFinal row into dtNew's schema by position, so the column order must match.
        /// It re-converts Balance, YTD Used and Current Month Used to double, and then replaces the
        /// caller's dtFinal with a copy named DATA.
        /// </summary>
        public static void ReGenerateTable(ref DataTable dtFinal, DataTable dtNew)
        {
            if (dtFinal != null && dtNew != null)
            {
                dtNew.TableName = "DATA";

                foreach (DataRow dr in dtFinal.Rows)
                {
                    var row = dtNew.NewRow();
                    row.ItemArray = dr.ItemArray;

                    row["Balance"] = dr["Balance"].ToDouble();
                    row["YTD Used"] = dr["YTD Used"].ToDouble();
                    row["Current Month Used"] = dr["Current Month Used"].ToDouble();

                    dtNew.Rows.Add(row);
                }

                dtFinal = dtNew.Copy();
            }
        }


        public static void CopyData(DataTable dt, DataTable dtCopy)
        {
            // ImportRow keeps each row's values and state; dt must have compatible columns.
            foreach (DataRow row in dtCopy.Rows)
                dt.ImportRow(row);
        }



        #region Pravite Methods

        private static DataView ImportRow(DataTable template, DataTable import)
        {
            if (template != null && import != null)
            {
                // A column's DataType can only change while the table holds no rows, which holds
                // here because callers pass an empty clone.
                template.Columns["ColNum"].DataType = typeof(int);

                foreach (DataRow dr in import.Rows)
                {
                    var row = template.NewRow();
                    row.ItemArray = dr.ItemArray;
                    template.Rows.Add(row);
                }

                return template.DefaultView;
            }
            return null;
        }

        #endregion

    }

}
