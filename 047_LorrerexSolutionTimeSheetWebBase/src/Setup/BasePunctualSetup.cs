/*
 * Edits numbered punctuality rule sets in a grid, where each set N is stored as several
 * ParamEntity records with Category "PunctualN", Module "TimeSheet" and one Code per field.
 * GetData reads those records, pivots them into one DataTable row per number and keeps the table
 * in ViewState under "dtPunctual". The grid events read and write that same table, and BindData
 * rebinds the grid from it. Inserts and edits run Validate, then BindRowData copies the text boxes
 * into a DataRow, and SaveData writes each field back as its own record. GetData must have run on
 * the first request before any grid event reads the ViewState table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.WebControls;

using Lorrerex.Misc;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Shared.Items;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Shared.Entities;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using System.Data;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Setup
{
    public class BasePunctualSetup : BasePage
    {
        #region Control Declaration

        /// <summary>
        /// The footer row serves as the insert form, and the delete and update handlers compare
        /// each row's first data key value with the "no" column.
        /// </summary>
        protected GridView gvPunctual;

        #endregion

        #region Page Events

        protected void Page_Load(object sender, EventArgs e)
        {
            // Loading only on the first request keeps postbacks from overwriting the ViewState
            // table and any pending edits.
            if (!Page.IsPostBack)
            {
                GetData();
            }
        }

        protected void gvPunctual_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // Add only reveals the footer input row; nothing is stored until an Insert command
            // arrives.
            if (e.CommandName.Equals("Add"))
            {
                gvPunctual.ShowFooter = true;
                gvPunctual.FooterRow.Visible = true;
            }
            else
            {
                if (e.CommandName.Equals("CancelInsert"))
                {
                    if (gvPunctual.FooterRow != null)
                    {
                        gvPunctual.ShowFooter = false;
                        gvPunctual.FooterRow.Visible = false;
                    }
                }

                if (e.CommandName.Equals("Insert"))
                {
                    DataTable dt = (DataTable)ViewState["dtPunctual"];
                    // Without a footer row, the first row of the grid's own table is used as the
                    // input row instead.
                    GridViewRow gvr = gvPunctual.FooterRow != null ? gvPunctual.FooterRow : (gvPunctual.Controls[0].Controls[0] as GridViewRow);

                    if (!Validate(gvr))
                        return;

                    // The number goes through ToInt before the duplicate check, so "07" is
                    // compared as "7", the same form GetData writes.
                    string newNo = ((TextBox)gvr.FindControl("txtNo")).Text.ToInt().ToString();
                    if (dt.Rows.Cast<DataRow>().Any(r => r.Field<string>("no") == newNo))
                    {
                        MsgBox.Prompt(this, "No " + newNo + " already exists.");
                        return;
                    }

                    DataRow dr = dt.NewRow();
                    BindRowData(ref dr, gvr);
                    dt.Rows.Add(dr);

                    // SaveData returns the first positive write count, 0 when no field produced a
                    // write, or -1 after it has already shown its own message.
                    int setup = SaveData(dt, dr);

                    if (setup == 0)
                    {
                        // Rejecting changes on a newly added row removes it from the table again,
                        // so the ViewState table stays as it was.
                        dr.RejectChanges();
                        MsgBox.Prompt(this, "Please key in at least one input.");
                        return;
                    }

                    if (gvPunctual.FooterRow != null)
                    {
                        gvPunctual.ShowFooter = false;
                        gvPunctual.FooterRow.Visible = false;
                    }

                    // AcceptChanges marks the new row unchanged before the table goes back into
                    // ViewState and the grid is rebound from it.
                    dt.AcceptChanges();
                    ViewState["dtPunctual"] = dt;
                    BindData();
                }
            }
        }

        protected void gvPunctual_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            DataTable dt = (DataTable)ViewState["dtPunctual"];
            DataKey key = gvPunctual.DataKeys[e.RowIndex];
            // Finds the table row whose "no" equals the clicked grid row's first data key value.
            DataRow[] drDelete = dt.Rows.Cast<DataRow>().Where(dr => key != null && key.Values != null && dr.Field<string>("no") == key.Values[0].ToTrim()).ToArray();
            // With only Category and Module as conditions, one call removes every Code record of
            // that number, e.g. all fields of "Punctual3".
            ParamEntity paramEntity = new ParamEntity() { Conditions = new ConditionItem[]{new ConditionItem(){Name="Category", Value="Punctual"+drDelete[0]["no"].ToTrim()}
                    ,new ConditionItem(){Name="Module", Value="TimeSheet"}}};
            // Only a negative result counts as failure; on success the row is dropped locally
            // rather than re-read from the store.
            if (BaseHandler.Delete<ParamEntity>(paramEntity) < 0)
            {
                MsgBox.Prompt(this, "Fail to delete record.");
                return;
            }

            dt.Rows.Remove(drDelete[0]);
            ViewState["dtPunctual"] = dt;
            BindData();
        }

        protected void gvPunctual_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // Editing and cancelling only move EditIndex and rebind from the ViewState table,
            // without touching the store.
            gvPunctual.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvPunctual_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvPunctual.EditIndex = -1;
            BindData();
        }
        protected void gvPunctual_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            DataTable dt = (DataTable)ViewState["dtPunctual"];
            DataKey key = gvPunctual.DataKeys[e.RowIndex];
            DataRow[] dr = dt.Rows.Cast<DataRow>().Where(drCast => key != null && key.Values != null && drCast.Field<string>("no") == key.Values[0].ToTrim()).ToArray();

            // Validation runs on the row in edit mode; on failure the edit stays open with the
            // message shown.
            if (!Validate(gvPunctual.Rows[e.RowIndex]))
                return;

            // BindRowData writes into the DataRow held in the ViewState table, including the
            // number typed in the edit row.
            BindRowData(ref dr[0], gvPunctual.Rows[e.RowIndex]);

            SaveData(dt, dr[0]);

            gvPunctual.EditIndex = -1;

            // Reloading with GetData rebuilds the table from the stored records, so fields cleared
            // during the edit, whose records SaveData deleted, also come back empty.
            GetData();
        }

        #endregion

        #region Event Methods

        /// <summary>
        /// Builds the grid's table from the stored records; numbers with no records are skipped, so
        /// the table can have gaps.
        /// </summary>
        private void GetData()
        {
            int maxCount = 0;

            // One query returns the records for all numbers; the loop below splits them by exact
            // category.
            DataTable dt = BaseHandler.Get<ParamEntity>(new ParamParam()
            {
                Query =
                {
                    LikeCategory = "Punctual",
                    Module = "TimeSheet"
                }
            }, null);

            // The highest number sets the loop bound: "Punctual1", "Punctual3" and "Punctual10"
            // are ordered by their numeric suffix 1, 3, 10, so maxCount becomes 10.
            string category = dt.AsEnumerable().Select(s => s.Field<string>("CATEGORY").Trim()).OrderBy(s => s.Replace("Punctual", "").ToInt()).LastOrDefault();
            if (category != null)
            {
                maxCount = category.Replace("Punctual", "").ToInt();
            }

            DataTable dtPunctual = new DataTable();
            dtPunctual.Columns.Add("no", typeof(string));
            dtPunctual.Columns.Add("amount", typeof(string));
            dtPunctual.Columns.Add("work_days", typeof(string));
            dtPunctual.Columns.Add("late_hrs", typeof(string));
            dtPunctual.Columns.Add("ut_hrs", typeof(string));
            dtPunctual.Columns.Add("late_count", typeof(string));
            dtPunctual.Columns.Add("ut_count", typeof(string));
            dtPunctual.Columns.Add("npl_count", typeof(string));

            dtPunctual.Columns.Add("sick_count", typeof(string));
            dtPunctual.Columns.Add("hosp_count", typeof(string));
            dtPunctual.Columns.Add("mate_count", typeof(string));
            dtPunctual.Columns.Add("absent_count", typeof(string));
            dtPunctual.Columns.Add("other_count_leave", typeof(string));
            dtPunctual.Columns.Add("other_count_total", typeof(string));
            dtPunctual.Columns.Add("filter", typeof(string));

            // With maxCount 10 the loop tries Punctual1 through Punctual10; with no records
            // maxCount stays 0 and the table is left empty.
            for (int i = 1; i < maxCount + 1; i++)
            {
                var view = dt.AsDataView();
                // The filter is an exact match, so "Punctual1" does not pick up the records of
                // "Punctual10".
                view.RowFilter = string.Format("CATEGORY = '{0}'", "Punctual" + i);
                DataTable dtView = view.ToTable();

                DataRow drPunctual = dtPunctual.NewRow();
                if (dtView.Rows.Count > 0)
                {
                    drPunctual["no"] = i;
                    // Each field takes VALUE1 of the record whose CODE equals its column name, or
                    // an empty string when that record is missing.
                    drPunctual["amount"] = dtView.Select("CODE='amount'").FirstOrDefault() != null ? dtView.Select("CODE='amount'").FirstOrDefault().Field<string>("VALUE1").ToTrim() : string.Empty;
                    drPunctual["work_days"] = dtView.Select("CODE='work_days'").FirstOrDefault() != null ? dtView.Select("CODE='work_days'").FirstOrDefault().Field<string>("VALUE1").ToTrim() : string.Empty;
                    drPunctual["late_hrs"] = dtView.Select("CODE='late_hrs'").FirstOrDefault() != null ? dtView.Select("CODE='late_hrs'").FirstOrDefault().Field<string>("VALUE1").ToTrim() : string.Empty;
                    drPunctual["ut_hrs"] = dtView.Select("CODE='ut_hrs'").FirstOrDefault() != null ? dtView.Select("CODE='ut_hrs'").FirstOrDefault().Field<string>("VALUE1").ToTrim() : string.Empty;
                    drPunctual["late_count"] = dtView.Select("CODE='late_count'").FirstOrDefault() != null ? dtView.Select("CODE='late_count'").FirstOrDefault().Field<string>("VALUE1").ToTrim() : string.Empty;
                    drPunctual["ut_count"] = dtView.Select("CODE='ut_count'").FirstOrDefault() != null ? dtView.Select("CODE='ut_count'").FirstOrDefault().Field<string>("VALUE1").ToTrim() : string.Empty;
                    drPunctual["npl_count"] = dtView.Select("CODE='npl_count'").FirstOrDefault() != null ? dtView.Select("CODE='npl_count'").FirstOrDefault().Field<string>("VALUE1").ToTrim() : string.Empty;

                    drPunctual["sick_count"] = dtView.Select("CODE='sick_count'").FirstOrDefault() != null ? dtView.Select("CODE='sick_count'").FirstOrDefault().Field<string>("VALUE1").ToTrim() : string.Empty;
                    drPunctual["hosp_count"] = dtView.Select("CODE='hosp_count'").FirstOrDefault() != null ? dtView.Select("CODE='hosp_count'").FirstOrDefault().Field<string>("VALUE1").ToTrim() : string.Empty;
                    drPunctual["mate_count"] = dtView.Select("CODE='mate_count'").FirstOrDefault() != null ? dtView.Select("CODE='mate_count'").FirstOrDefault().Field<string>("VALUE1").ToTrim() : string.Empty;
                    drPunctual["absent_count"] = dtView.Select("CODE='absent_count'").FirstOrDefault() != null ? dtView.Select("CODE='absent_count'").FirstOrDefault().Field<string>("VALUE1").ToTrim() : string.Empty;
                    // The other_count record carries two fields: VALUE3 holds the leave code and
                    // VALUE1 the total, matching how SaveData writes them.
                    drPunctual["other_count_leave"] = dtView.Select("CODE='other_count'").FirstOrDefault() != null ? dtView.Select("CODE='other_count'").FirstOrDefault().Field<string>("VALUE3").ToTrim() : string.Empty;
                    drPunctual["other_count_total"] = dtView.Select("CODE='other_count'").FirstOrDefault() != null ? dtView.Select("CODE='other_count'").FirstOrDefault().Field<string>("VALUE1").ToTrim() : string.Empty;
                    // filter is the only field kept in VALUE2.
                    drPunctual["filter"] = dtView.Select("CODE='filter'").FirstOrDefault() != null ? dtView.Select("CODE='filter'").FirstOrDefault().Field<string>("VALUE2").ToTrim() : string.Empty;

                    dtPunctual.Rows.Add(drPunctual);
                }
            }

            ViewState["dtPunctual"] = dtPunctual;
            BindData();
        }

        #endregion

        #region Common Method

        /// <summary>
        /// Every handler that changes the table or EditIndex calls this so the grid reflects the
        /// ViewState table.
        /// </summary>
        private void BindData()
        {
            DataTable dt = (DataTable)ViewState["dtPunctual"];
            // Sorting is on a string column, so rows appear in text order, e.g. "10" before "2".
            dt.DefaultView.Sort = "no";

            gvPunctual.DataSource = dt;
            gvPunctual.DataBind();
        }

        private void BindRowData(ref DataRow dr, GridViewRow gvRow)
        {
            dr["no"] = ((TextBox)gvRow.FindControl("txtNo")).Text.ToInt();
            dr["amount"] = ((TextBox)gvRow.FindControl("txtAmount")).Text.ToDoubleNull() ?? Convert.DBNull;
            dr["work_days"] = ((TextBox)gvRow.FindControl("txtWorkDays")).Text.ToDoubleNull() ?? Convert.DBNull;
            dr["late_hrs"] = ((TextBox)gvRow.FindControl("txtLateHrs")).Text.ToDoubleNull() ?? Convert.DBNull;
            dr["ut_hrs"] = ((TextBox)gvRow.FindControl("txtUndertimeHrs")).Text.ToDoubleNull() ?? Convert.DBNull;
            dr["late_count"] = ((TextBox)gvRow.FindControl("txtLate")).Text.ToDoubleNull() ?? Convert.DBNull;
            dr["ut_count"] = ((TextBox)gvRow.FindControl("txtUndertime")).Text.ToDoubleNull() ?? Convert.DBNull;
            dr["npl_count"] = ((TextBox)gvRow.FindControl("txtNPL")).Text.ToDoubleNull() ?? Convert.DBNull;

            dr["sick_count"] = ((TextBox)gvRow.FindControl("txtSick")).Text.ToDoubleNull() ?? Convert.DBNull;
            dr["hosp_count"] = ((TextBox)gvRow.FindControl("txtHosp")).Text.ToDoubleNull() ?? Convert.DBNull;
            dr["mate_count"] = ((TextBox)gvRow.FindControl("txtMate")).Text.ToDoubleNull() ?? Convert.DBNull;
            dr["absent_count"] = ((TextBox)gvRow.FindControl("txtAbsent")).Text.ToDoubleNull() ?? Convert.DBNull;
            // Leave code and filter are free text and are stored trimmed, not parsed.
            dr["other_count_leave"] = ((TextBox)gvRow.FindControl("txtLeaveCode")).Text.ToTrim() ?? Convert.DBNull;
            dr["other_count_total"] = ((TextBox)gvRow.FindControl("txtTotal")).Text.ToDoubleNull() ?? Convert.DBNull;
            dr["filter"] = ((TextBox)gvRow.FindControl("txtFilter")).Text.ToTrim() ?? Convert.DBNull;
        }

        /// <summary>
        /// Returns false after a prompt at the first broken rule: No and Amount are required when
        /// their boxes exist, and leave code and total must be both filled or both empty.
        /// </summary>
        private bool Validate(GridViewRow gvr)
        {
            TextBox txtNo = (TextBox)gvr.FindControl("txtNo");
            TextBox txtAmount = (TextBox)gvr.FindControl("txtAmount");
            TextBox txtLeaveCode = (TextBox)gvr.FindControl("txtLeaveCode");
            TextBox txtTotal = (TextBox)gvr.FindControl("txtTotal");
            
            if (txtNo != null && string.IsNullOrEmpty(txtNo.Text.Trim()))
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireInput, "No"));
                return false;
            }

            if (txtAmount != null && string.IsNullOrEmpty(txtAmount.Text.Trim()))
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireInput, "Amount"));
                return false;
            }
            
            // A leave code with an empty total, or a total with no leave code, is rejected; both
            // empty passes.
            if ((!string.IsNullOrEmpty(txtLeaveCode.Text.Trim()) && string.IsNullOrEmpty(txtTotal.Text.Trim()))
                || (string.IsNullOrEmpty(txtLeaveCode.Text.Trim()) && !string.IsNullOrEmpty(txtTotal.Text.Trim())))
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireInput, "Other Leave... | Total (<=)"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes one ParamEntity per column except "no", keyed by Category "Punctual" plus the
        /// number and by Code, then updates, deletes or inserts depending on whether a record
        /// exists and whether its value is empty.
        /// </summary>
        private int SaveData(DataTable dt, DataRow dr)
        {
            int res = 0;

            foreach (DataColumn dc in dt.Columns)
            {
                if (!dc.ColumnName.Equals("no"))
                {
                    ParamEntity paramEntity = new ParamEntity();
                    paramEntity.Category = "Punctual" + dr["no"].ToTrim();
                    paramEntity.Module = "TimeSheet";
                    paramEntity.Code = dc.ColumnName.ToTrim();
                    // other_count_leave and other_count_total both map to the single Code
                    // "other_count", so the same record is visited twice, once per column, each
                    // pass setting a different value field.
                    if (dc.ColumnName.ToTrim().Contains("other_count"))
                        paramEntity.Code = "other_count";

                    // Value3 takes the leave code, Value2 the filter and Value1 every other field;
                    // the other two stay unset on that pass.
                    switch (dc.ColumnName.ToTrim())
                    {
                        case "other_count_leave":
                            paramEntity.Value3 = dr[dc.ColumnName].ToTrim();
                            break;
                        case "filter":
                            paramEntity.Value2 = dr[dc.ColumnName].ToTrim();
                            break;
                        default:
                            paramEntity.Value1 = dr[dc.ColumnName].ToTrim();
                            break;
                    }

                    // A blank number skips all writes, leaving res at 0.
                    if (!string.IsNullOrEmpty(dr["no"].ToTrim()))
                    {
                        // GetEntity gives an empty entity, never null, when no record matches.
                        if (BaseHandler.Get<ParamEntity>(new ParamParam()
                        {
                            Query =
                            {
                                Category = paramEntity.Category.ToTrim(),
                                Code = paramEntity.Code,
                                Module = "TimeSheet"
                            }
                        }).Rows.Count > 0)
                        {
                            // Update and delete target the record by Category and Code together.
                            paramEntity.Conditions = new[] 
                            {
                                new ConditionItem(){Name="Category", Value=paramEntity.Category.ToTrim()},
                                new ConditionItem(){Name="Code", Value=paramEntity.Code.ToTrim()}
                            };
                            // An existing record whose value is now empty is deleted rather than
                            // stored empty, so clearing a field in the grid removes its record.
                            int resUpdate = !string.IsNullOrEmpty(paramEntity.Value1) || !string.IsNullOrEmpty(paramEntity.Value2) || !string.IsNullOrEmpty(paramEntity.Value3) ?
                                BaseHandler.Update<ParamEntity>(paramEntity) : BaseHandler.Delete<ParamEntity>(paramEntity);
                            if (resUpdate < 0)
                            {
                                MsgBox.Prompt(this, "Unable to update information code - " + dc.ColumnName.ToTrim());
                                return -1;
                            }

                            // res keeps only the first positive count; later results do not change
                            // it.
                            if (res == 0 && resUpdate > 0)
                                res = resUpdate;
                        }
                        else
                        {
                            // A missing record with an empty value is not inserted and counts as
                            // 0, so a row whose fields are all empty makes SaveData return 0.
                            int resInsert = !string.IsNullOrEmpty(paramEntity.Value1) || !string.IsNullOrEmpty(paramEntity.Value2) || !string.IsNullOrEmpty(paramEntity.Value3) ?
                                BaseHandler.Insert<ParamEntity>(paramEntity) : 0;
                            if (resInsert < 0)
                            {
                                MsgBox.Prompt(this, "Unable to insert information code - " + dc.ColumnName.ToTrim());
                                return -1;
                            }

                            if (res == 0 && resInsert > 0)
                                res = resInsert;
                        }
                    }
                }
            }

            // A result of 0 tells the Insert handler that nothing was stored.
            return res;
        }

        #endregion
    }
}
