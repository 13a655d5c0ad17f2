/*
 * Fills one dashboard box: it reads an id from RequestKeys, loads that box's definition row, shows
 * the count row or the detail row by box type, and runs the row's SQL through AdvanceReportHandler
 * limited by the user's employee numbers, the credential's month and a role sub-query. The result
 * gives a row count, or a percentage or fixed value when its INDICATOR column asks for it, and is
 * bound to the grid, with date columns reformatted by a format carried in their column names. The
 * box text gets its period placeholder replaced and the count a random colour, and the count's
 * client click is disabled when it is "0" or a fixed value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Data;
using System.Drawing;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Misc.Utils;

namespace Lorrerex.Solution.Web.Base
{
    public class BaseLoadBoxDashboardPage : BaseDashboardPage
    {
        // controls
        protected LinkButton lbtnCount;
        protected Lorrerex.Web.Controls.BaseCustomGridView gv;
        protected HtmlContainerControl trDetail;
        protected HtmlContainerControl trCount;
        protected Label lblText;

        public void LoadBoxDashboardData()
        {
            // default
            lbtnCount.Text = "0";
            gv.Visible = false;

            int? id;
            // Any failure, whether a missing key, blank text, non-numeric text or overflow, is
            // caught and turned into null.
            try { id = int.Parse(RequestKeys["id"].Trim()); }
            catch { id = null; }

            if (!id.HasValue)  return;

            // get data
            DashboardHandler handler = new DashboardHandler(Credential);
            DashboardParam param = new DashboardParam();
            param.Query.Id = id;
            DataTable dt = handler.Get(param);

            bool isInd = false;
            string ind = "";
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];

                string module = row["MODULE"].ToString().Trim();
                string role = row["ROLE"].ToString().Trim();
                string type = row["TYPE"].ToString().Trim();
                string flow = row["FLOW"].ToString().Trim();
                string name = row["NAME"].ToString().Trim();
                string sql = row["SQL"].ToString().Trim();
                string text = row["TEXT"].ToString().Trim();

                // Type is compared case-insensitively: "box" hides the count row and shows the
                // detail row, "cbox" does the reverse, and any other type leaves both styles
                // untouched.
                if (type.ToUpper().Equals("box".ToUpper()))
                {
                    trCount.Style.Add("display", "none");
                    trDetail.Style.Add("display", "normal");
                }
                else if (type.ToUpper().Equals("cbox".ToUpper()))
                {
                    trCount.Style.Add("display", "normal");
                    trDetail.Style.Add("display", "none");
                }

                // get data
                AdvanceReportParam ReportParam = new AdvanceReportParam();

                // EmpNo is a comma-separated list split without trimming, so "E1,E2" gives two
                // entries; an empty EmpNo adds no employee filter.
                if (!string.IsNullOrEmpty(Credential.EmpNo))
                    ReportParam.Query.InEmpNo = Credential.EmpNo.Split(',').ToList();

                ReportParam.Query.Sql = sql;
                ReportParam.Query.UserId = Credential.UserId;

                DateTime PeriodDate = DateTime.Parse(Credential.Year + "-" + Credential.Month + "-01");
                // One minute before the first day of the next month lands on the last day of the
                // month, so the formatted range runs from day 01 to the month's last day, such as
                // day 28 for month 2 in a non-leap year.
                DateTime EndMonthDate = PeriodDate.AddMonths(1).AddMinutes(-1);

                ReportParam.Query.GreaterEqualDate = PeriodDate.ToString("yyyy-MM-dd");
                ReportParam.Query.LesserEqualDate = EndMonthDate.ToString("yyyy-MM-dd");

                Lorrerex.Solution.Shared.Core.Handlers.ModuleHandler ModuleHandler = new Lorrerex.Solution.Shared.Core.Handlers.ModuleHandler(Credential, false);
                // The token copies the user's credential but carries the box's module, so the role
                // query below is built for that module; Location comes from this page's own
                // Location member.
                Lorrerex.Solution.Shared.Tokens.CredentialToken CredentialToken = new Lorrerex.Solution.Shared.Tokens.CredentialToken()
                {
                    Company = Credential.Company,
                    DbType = Credential.DbType,
                    LoginId = Credential.LoginId,
                    EmpNo = Credential.EmpNo,
                    EmpName = Credential.EmpName,
                    EmpField = Credential.EmpField,
                    Ip = Credential.Ip,
                    Location = Location,
                    Period = Credential.Period,
                    SolutionName = Credential.SolutionName,
                    Language = (!string.IsNullOrEmpty(Credential.Language)) ? Credential.Language : "En",
                    LogDateTime = SignInToken.LogDateTime.ToDateTime(),
                    Module = module
                };

                object obj = ModuleHandler.InitializeToken(CredentialToken);
                // The initialized token is cast to BaseToken and its role supplies the query code
                // for this box's role and flow.
                string Query = ((BaseToken)obj).Role.GetRoleQueryCode(role, flow);

                ReportParam.Query.SubQuery = (new Lorrerex.Solution.Shared.Managers.QueryManager(Credential)).GetExpression(Query, "E");

                Lorrerex.Solution.Shared.Handlers.AdvanceReportHandler ReportHandler = new Lorrerex.Solution.Shared.Handlers.AdvanceReportHandler(Credential);
                DataTable dtResult = ReportHandler.Get(ReportParam, "DATA");

                if (dtResult != null)
                {
                    // Indicator mode is entered only when the result has an INDICATOR column, at
                    // least one row and a first-row value of "P" or "F".
                    if (dtResult.Columns.Contains("INDICATOR") && dtResult.Rows.Count > 0)
                    {
                        ind = dtResult.Rows[0]["INDICATOR"].ToTrim();
                        if (ind.Equals(Indicators.Percentage) || ind.Equals(Indicators.Fixed))
                            isInd = true;
                    }

                    lbtnCount.Text = dtResult.Rows.Count.ToString();

                    if (isInd)
                    {
                        if (ind.Equals(Indicators.Percentage))
                        {
                            // Rows count as completed against the first row's TOTAL, for example 3
                            // rows with TOTAL 8 show "37.50%"; a TOTAL of zero gives infinity from
                            // the double division rather than an exception.
                            double completed = dtResult.Rows.Count.ToDouble();
                            double total = dtResult.Rows[0]["TOTAL"].ToDouble();
                            double percentage = (completed / total) * 100;

                            lbtnCount.Text = string.Format("{0:N2}%", percentage);
                        }
                        else if (ind.Equals(Indicators.Fixed))
                        {
                            // A fixed indicator shows the first cell of the first row as is.
                            lbtnCount.Text = dtResult.Rows[0][0].ToString();
                        }
                    }

                    #region Format Date Columns

                    int colIndex = 0;
                    List<FormatColInfo> formatCols = new List<FormatColInfo>();
                    foreach (DataColumn col in dtResult.Columns)
                    {
                        string colName = col.ColumnName.Trim();
                        // A DateTime column named like "Start Date %{dd MMM}%" gets the format
                        // between the markers, "dd MMM", and is renamed to the text before %{
                        // minus one more character, "Start Date", so the name needs a separating
                        // character before the marker; marked columns of other types keep their
                        // names.
                        if (colName.Contains("%{") && colName.Contains("}%"))
                        {
                            if (col.DataType == typeof(DateTime))
                            {
                                int startIndex = colName.IndexOf("%{");
                                int endIndex = colName.IndexOf("}%");
                                string format = colName.Substring(startIndex + 2, endIndex - startIndex - 2);

                                col.ColumnName = colName.Substring(0, startIndex - 1);
                                formatCols.Add(
                                    new FormatColInfo { Index = colIndex, Format = format, DataType = typeof(DateTime) }
                                    );
                            }
                        }
                        // The index counts every column, marked or not, so it matches the column's
                        // position in the table.
                        colIndex++;
                    }

                    #endregion

                    if (isInd)
                    {
                        // Copy then Clear keeps the schema without rows, giving a stable list of
                        // names to remove while dtResult's own columns shift; the loop leaves only
                        // the first column.
                        DataTable dtCopy = dtResult.Copy();
                        dtCopy.Clear();
                        for (int i = 1; i < dtCopy.Columns.Count; i++)
                        {
                            dtResult.Columns.Remove(dtCopy.Columns[i].ColumnName);
                            dtResult.AcceptChanges();
                        }
                    }

                    gv.Visible = true;
                    gv.DataSource = dtResult;
                    gv.DataBind();

                    #region Format Date Columns

                    // Cells are addressed by the table's column index, so this relies on grid
                    // cells lining up with table columns.
                    foreach (GridViewRow row2 in gv.Rows)
                    {
                        foreach (FormatColInfo col in formatCols)
                        {
                            if (col.DataType == typeof(DateTime))
                            {
                                // The cell text is parsed with the current culture and rewritten
                                // in the column's format; a parse failure or an index past the
                                // remaining cells leaves the cell unchanged.
                                try { row2.Cells[col.Index].Text = DateTime.Parse(row2.Cells[col.Index].Text).ToString(col.Format); }
                                catch { }
                            }
                        }
                    }

                    #endregion
                }

                #region Random Color
                // A new Random is made per call and picks any KnownColor value for the count's
                // text colour.
                Random r = new Random();
                KnownColor[] values = (KnownColor[])Enum.GetValues(typeof(KnownColor));
                KnownColor randomColorName = values[r.Next(values.Length)];
                Color randomColor = Color.FromKnownColor(randomColorName);
                #endregion

                #region Replace Period Date

                // The <#PERIOD_TEXT> placeholder becomes the month description of the credential's
                // month followed by its year.
                var periodText = Lorrerex.Misc.Utils.DateUtil.GetMonthDescription(int.Parse(Credential.Month)) + " " + Credential.Year;
                text = text.Replace("<#PERIOD_TEXT>", periodText);

                #endregion

                lbtnCount.ForeColor = randomColor;
                lblText.Text = text;
            }

            // Only the exact text "0" disables the click, so a "0.00%" percentage still opens the
            // content; fixed-indicator boxes never open it.
            if (lbtnCount.Text == "0")
            {
                lbtnCount.OnClientClick = "return false;";
            }
            else
            {
                // The try/catch keeps a missing or failing ShowContent from raising a script
                // error, and returning false stops the postback.
                lbtnCount.OnClientClick = "try { ShowContent(); } catch(err) {} return false;";
                if (isInd && ind.Equals(Indicators.Fixed))
                    lbtnCount.OnClientClick = "return false;";
            }
        }

        /// <summary>
        /// Records, in the pass before binding, which column to reformat and with which format, for
        /// use on the bound grid rows afterwards.
        /// </summary>
        public class FormatColInfo
        {
            public int Index { get; set; }
            public string Format { get; set; }
            public Type DataType { get; set; }
        }

        /// <summary>
        /// Codes matched against the trimmed INDICATOR value of the first result row.
        /// </summary>
        private static class Indicators
        {
            public const string Percentage = "P";
            public const string Fixed = "F";
        }
    }
}
