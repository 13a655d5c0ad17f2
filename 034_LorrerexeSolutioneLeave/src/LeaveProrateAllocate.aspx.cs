/*
 * Edits prorated leave allocation rows: a master record looked up by year, company, leave scheme
 * and leave code, and its detail rows (months of service, entitlement, unit, prorate basis,
 * nationality, formula and three conditions) shown in clGridView. On first load it fills the
 * selector dropdowns, the nationality template list ddlNat and the grid; changing a selector
 * rebinds the lists that depend on it, then the grid. Every grid path first calls GetId with the
 * four current selections, so those selected values are the shared state that ties the handlers
 * together. Add and Copy insert a master record when none exists and then call themselves again,
 * and RowDataBound copies hidden field values into each row's dropdowns.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.Engine.Leave.Adapter;
using Lorrerex.Misc;

namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveProrateAllocate : ELeaveBasePage
    {
        /// <summary>
        /// Shared adapter that sets up the enterprise layout and fills the year, company, scheme
        /// and leave code lists; its ErrMsg is read after a failed binding call.
        /// </summary>
        private readonly LeaveAdapter _adpLeave = new LeaveAdapter();
        /// <summary>
        /// Replaced in BindLeaveCode on every call with the current company and scheme before being
        /// passed to the leave code binding.
        /// </summary>
        private LeaveClass _objLeaveClass = new LeaveClass();

        /// <summary>
        /// Cell indexes into each clGridView row, used with Cells[i].FindControl; btnSave_Click
        /// uses the literals 2 and 3 for the same months and entitlement cells, so moving a column
        /// means changing both.
        /// </summary>
        private const int _iId = 0;
        private const int _iProrate = 1;
        private const int _iNoOfMonths = 2;
        private const int _iEntitlement = 3;
        private const int _iWhoseNat = 4;
        private const int _iNationality = 5;
        private const int _iSpecial = 6;
        private const int _iCond1 = 7;
        private const int _iCond2 = 8;
        private const int _iCond3 = 9;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Lists are filled only on the first request; on postbacks the change handlers below
            // rebind whatever depends on the changed selection.
            if (!IsPostBack)
            {
                // Later branches test Visible and Enabled on ddlCompany and ddlLvSchm, which are
                // passed here by ref, so this call has to run before them.
                _adpLeave.HideUnhideForEnterprise(ref trEntpSetup, ref trEntpSetup2, ref lblCompany, ref lblLvSchm1, ref ddlCompany, ref ddlLvSchm);

                // Opens DbConn for the ref DbConn calls below; each early failure path closes it
                // again, either here or inside BindLeaveScheme and BindLeaveCode.
                OpenDB();

                DataTable dtb = new DataTable();
                // Reads the leave year rows, passing LeaveSetCol.LeaveYear as the column argument;
                // on failure the message comes from DbConn, not from the adapter.
                if (!_adpLeave.OpenTableLeaveSet(ref DbConn, "", ref dtb, (int)LeaveAdapter.LeaveSetCol.LeaveYear))
                {
                    ErrMsg = DbConn.ErrMsg;
                    CloseDB();
                    return;
                }

                ddlYear.Items.Clear();
                foreach (DataRow dr in dtb.Rows)
                {
                    // The trimmed PERIOD value serves as both the value and the text of the year
                    // item.
                    ListItem li = new ListItem{Value = dr["PERIOD"].ToString().Trim(), Text = dr["PERIOD"].ToString().Trim()};
                    ddlYear.Items.Add(li);

                    // Preselects the session's year; if no period matches, the dropdown reports
                    // its first item as selected.
                    if (dr["PERIOD"].ToString().Trim() == LoginSession.Year)
                        ddlYear.SelectedValue = dr["PERIOD"].ToString().Trim();
                }
                // The caption names the year before the selection: a selected value of N gives N −
                // 1, the same year btnCopy_Click reads from.
                btnCopy.Text = "Copy all settings from " + Convert.ToString(ddlYear.SelectedValue.ToInt() - 1) + " year";


                // An empty-valued "<default>" item always comes first; real companies are added
                // only when the dropdown is enabled, and the default is then selected.
                if (ddlCompany.Visible)
                {
                    ddlCompany.Items.Clear();
                    ListItem liCom = new ListItem {Value = "", Text = "<default>"};
                    ddlCompany.Items.Add(liCom);

                    if (ddlCompany.Enabled)
                    {
                        if (!_adpLeave.BindDataDDLEntpGrp1(ref DbConn, ref ddlCompany))
                        {
                            ErrMsg = _adpLeave.ErrMsg;
                            CloseDB();
                            return;
                        }
                        ddlCompany.SelectedValue = "";
                    }
                }
                // On failure these helpers have already set ErrMsg and closed DbConn, so the
                // method returns without calling CloseDB again.
                if (!BindLeaveScheme())
                    return;

                if (!BindLeaveCode())
                    return;

                // Asks for code and description of the "NAT" category, ordered by code.
                LvCodeAdapter.Parameter param = new LvCodeAdapter.Parameter
                                                    {
                                                        Field = LvCodeAdapter.Field.Code | LvCodeAdapter.Field.Desc,
                                                        Query = { Category = "NAT" },
                                                        OrderBy = LvCodeAdapter.OrderBy.Code
                                                    };

                dtb = new DataTable();
                // The result of Open is not checked, so an empty table leaves only the "<default>"
                // nationality.
                new LvCodeAdapter().Open(ref dtb, param);

                // ddlNat is the template that RowDataBound copies into every row's nationality
                // dropdown, so it must be filled before BindData runs.
                ddlNat.Items.Clear();
                ListItem li1 = new ListItem {Value = "", Text = "<default>"};
                ddlNat.Items.Add(li1);

                foreach (DataRow dr in dtb.Rows)
                {
                    li1 = new ListItem {Value = dr["CODE"].ToTrim(), Text = dr["DESC"].ToTrim()};
                    ddlNat.Items.Add(li1);
                }

                // BindData always returns true, so this branch never returns early and CloseDB
                // below always runs.
                if (!BindData())
                    return;

                CloseDB();
            }
        }

        /// <summary>
        /// A year change touches neither the scheme nor the leave code list; BindData uses its own
        /// adapters rather than DbConn, so no OpenDB is needed here.
        /// </summary>
        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnCopy.Text = "Copy all settings from " + Convert.ToString(ddlYear.SelectedValue.ToInt() - 1) + " year";
            BindData();
        }

        /// <summary>
        /// The cascade order matters: the scheme list depends on the company, the leave code list
        /// on the company and scheme, and the grid on all four selections.
        /// </summary>
        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            BindLeaveScheme();
            BindLeaveCode();
            BindData();
            CloseDB();
        }

        /// <summary>
        /// Only the leave code list and the grid depend on the scheme, so the scheme list itself is
        /// left as it is.
        /// </summary>
        protected void ddlLvSchm_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            BindLeaveCode();
            BindData();
            CloseDB();
        }

        /// <summary>
        /// Only the grid depends on the leave code, and BindData needs no open DbConn.
        /// </summary>
        protected void ddlLvCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        /// <summary>
        /// Every row is checked before anything is written; the first non-numeric months or
        /// entitlement value shows a prompt and the method returns without saving any row.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            for (int i = 0; i <= clGridView.Rows.Count - 1; i++)
            {
                TextBox txtNoOfMonths = clGridView.Rows[i].Cells[2].FindControl("txtService") as TextBox;
                if (txtNoOfMonths != null)
                {
                    if (!txtNoOfMonths.Text.IsDouble())
                    {
                        MsgBox.MsgPrompt(this, "No. of Months of service completed must be numeric.");
                        return;
                    }
                }

                TextBox txtEntitlement = clGridView.Rows[i].Cells[3].FindControl("txtEntitlement") as TextBox;
                if (txtEntitlement != null)
                {
                    if (!txtEntitlement.Text.IsDouble())
                    {
                        MsgBox.MsgPrompt(this, "Leave Entitlement (days) must be numeric.");
                        return;
                    }
                }
            }

            // Rebinding reloads the saved rows from the store, sorted by months of service.
            Save();
            BindData();
            MsgBox.MsgPrompt(this, "Your data has been successfully saved.");
        }

        /// <summary>
        /// Adds one blank detail row under the master record for the current selections, creating
        /// the master first if GetId finds none.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            ProrateAllocateMasterAdapter objMaster = new ProrateAllocateMasterAdapter();
            int linkId = objMaster.GetId(ddlYear.SelectedValue, ddlCompany.SelectedValue, ddlLvSchm.SelectedValue, ddlLvCode.SelectedValue);
            if (linkId > 0)
            {
                // The current grid edits are written before the insert, because BindData reloads
                // the grid from the store and would drop unsaved values.
                Save();

                // The new row starts with 0 months and 0 entitlement; its other fields keep the
                // Parameter defaults.
                ProrateAllocateDetailAdapter.Parameter param = new ProrateAllocateDetailAdapter.Parameter {Query = {LinkId = linkId, NoOfMonths = 0, Entitlement = 0}};
                new ProrateAllocateDetailAdapter().Insert(param);

                BindData();
            }
            else
            {
                // With no master record yet, one is inserted with NoAfterHired 0; the repeated
                // call then looks up the id again and takes the first branch when it is positive.
                ProrateAllocateMasterAdapter.Parameter param = new ProrateAllocateMasterAdapter.Parameter
                                                                   {
                                                                       Query =
                                                                           {
                                                                               Year = ddlYear.SelectedValue,
                                                                               CompanyCode = ddlCompany.SelectedValue,
                                                                               LeaveScheme = ddlLvSchm.SelectedValue,
                                                                               LeaveCode = ddlLvCode.SelectedValue,
                                                                               NoAfterHired = 0
                                                                           }
                                                                   };
                objMaster.Insert(param);

                btnAdd_Click(sender, e);
            }
        }

        /// <summary>
        /// Replaces the detail rows of the current selection with copies of the rows under the same
        /// company, scheme and leave code for the previous year, creating the current master first
        /// when it is missing.
        /// </summary>
        protected void btnCopy_Click(object sender, EventArgs e)
        {
            ProrateAllocateMasterAdapter objMaster = new ProrateAllocateMasterAdapter();
            // Used only in the branch that creates the master record.
            ProrateAllocateMasterAdapter.Parameter param;
            int linkId = new ProrateAllocateMasterAdapter().GetId(ddlYear.SelectedValue, ddlCompany.SelectedValue, ddlLvSchm.SelectedValue, ddlLvCode.SelectedValue);
            if (linkId > 0)
            {
                ProrateAllocateDetailAdapter objDetail = new ProrateAllocateDetailAdapter();
                string year = Convert.ToString(ddlYear.SelectedValue.ToInt() - 1);

                ProrateAllocateDetailAdapter.Parameter param1 = new ProrateAllocateDetailAdapter.Parameter{Query = {LinkId = linkId}};
                // The current rows are deleted before the previous year is even looked up, so if
                // that year has no master the grid ends up empty and the success prompt still
                // shows.
                objDetail.Delete(param1);

                // Same company, scheme and code, with the year one lower: a selection of N reads N
                // − 1, matching the button caption.
                int linkIdOld = new ProrateAllocateMasterAdapter().GetId(year, ddlCompany.SelectedValue, ddlLvSchm.SelectedValue, ddlLvCode.SelectedValue);
                if (linkIdOld > 0)
                {
                    param1 = new ProrateAllocateDetailAdapter.Parameter {Query = {LinkId = linkIdOld}};

                    DataTable dtb = new DataTable();
                    objDetail.Open(ref dtb, param1);

                    foreach (DataRow dr in dtb.Rows)
                    {
                        // Each copied row is attached to the current master id. Months,
                        // entitlement, unit, nationality, formula, conditions and prorate come
                        // from the old row.
                        param1 = new ProrateAllocateDetailAdapter.Parameter
                                     {
                                         Query =
                                             {
                                                 LinkId = linkId,
                                                 NoOfMonths = dr["NO_OF_MONTHS"].ToDouble(),
                                                 Entitlement = dr["ENTITLEMENT"].ToDouble(),
                                                 Unit = dr["UNIT"].ToInt(),
                                                 WhoseNat = dr["WHOSE_NAT"].ToInt(),
                                                 Nationality = dr["NATIONALITY"].ToTrim(),
                                                 Formula = dr["FORMULA"].ToInt(),
                                                 Condition1 = dr["CONDITION1"].ToTrim(),
                                                 Condition2 = dr["CONDITION2"].ToTrim(),
                                                 Condition3 = dr["CONDITION3"].ToTrim(),
                                                 Prorate = dr["PRORATE"].ToInt()
                                             }
                                     };
                        objDetail.Insert(param1);
                    }
                }

                BindData();

                MsgBox.MsgPrompt(this, "Your data has been successfully copied.");
            }
            else
            {
                // Creates the missing master with NoAfterHired 0, then repeats the copy so the
                // first branch can run with the new id.
                param = new ProrateAllocateMasterAdapter.Parameter
                            {
                                Query =
                                    {
                                        Year = ddlYear.SelectedValue,
                                        CompanyCode = ddlCompany.SelectedValue,
                                        LeaveScheme = ddlLvSchm.SelectedValue,
                                        LeaveCode = ddlLvCode.SelectedValue,
                                        NoAfterHired = 0
                                    }
                            };
                objMaster.Insert(param);

                btnCopy_Click(sender, e);
            }
        }

        /// <summary>
        /// Deletes one detail row at once by the id in its lblID label; edits in other rows are not
        /// saved first and are replaced when BindData reloads the grid.
        /// </summary>
        protected void clGridView_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            Label lblId = clGridView.Rows[e.RowIndex].Cells[_iId].FindControl("lblID") as Label;
            if (lblId != null)
            {
                ProrateAllocateDetailAdapter.Parameter param = new ProrateAllocateDetailAdapter.Parameter{Query = {Id = lblId.Text.ToInt()}};
                new ProrateAllocateDetailAdapter().Delete(param);

                BindData();
            }
        }

        /// <summary>
        /// Runs for each row during DataBind; the stored values sit in hidden fields, and each one
        /// is put into its dropdown only when the list has an item with that value, since setting
        /// SelectedValue to a missing value throws.
        /// </summary>
        protected void clGridView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DropDownList ddlProrateOn = e.Row.Cells[_iProrate].FindControl("ddlProrateOn") as DropDownList;
                if (ddlProrateOn != null)
                {
                    HiddenField hfProrate = e.Row.Cells[_iProrate].FindControl("hfProrateOn") as HiddenField;
                    if (hfProrate != null)
                    {
                        if (ddlProrateOn.Items.FindByValue(hfProrate.Value.ToTrim()) != null)
                            ddlProrateOn.SelectedValue = hfProrate.Value.ToTrim();
                    }
                }

                DropDownList ddlWhose = e.Row.Cells[_iWhoseNat].FindControl("ddlWhose") as DropDownList;
                if (ddlWhose != null)
                {
                    HiddenField hfWhose = e.Row.Cells[_iWhoseNat].FindControl("hfWhose") as HiddenField;
                    if (hfWhose != null)
                    {
                        if (ddlWhose.Items.FindByValue(hfWhose.Value.ToTrim()) != null)
                            ddlWhose.SelectedValue = hfWhose.Value.ToTrim();
                    }
                }

                // Each row gets new ListItem copies of ddlNat's items instead of shared instances,
                // so selecting a nationality in one row does not change the selection in the
                // others.
                DropDownList ddlNationality = e.Row.Cells[_iNationality].FindControl("ddlNationality") as DropDownList;
                if (ddlNationality != null)
                {
                    ddlNationality.Items.Clear();
                    foreach (ListItem li in ddlNat.Items)
                    {
                        ddlNationality.Items.Add(new ListItem(li.Text, li.Value));
                    }

                    HiddenField hfNat = e.Row.Cells[_iNationality].FindControl("hfNationality") as HiddenField;
                    if (hfNat != null)
                    {
                        if (ddlNationality.Items.FindByValue(hfNat.Value.ToTrim()) != null)
                            ddlNationality.SelectedValue = hfNat.Value.ToTrim();
                    }
                }

                DropDownList ddlSpecial = e.Row.Cells[_iSpecial].FindControl("ddlSpecial") as DropDownList;
                if (ddlSpecial != null)
                {
                    HiddenField hfFormula = e.Row.Cells[_iSpecial].FindControl("hfFormula") as HiddenField;
                    if (hfFormula != null)
                    {
                        if (ddlSpecial.Items.FindByValue(hfFormula.Value.ToTrim()) != null)
                            ddlSpecial.SelectedValue = hfFormula.Value.ToTrim();
                    }
                }

                // Trims stored text for display only; Save writes the condition text back exactly
                // as the user left it.
                TextBox txtNoOfMonths = e.Row.Cells[_iNoOfMonths].FindControl("txtService") as TextBox;
                if (txtNoOfMonths != null)
                    txtNoOfMonths.Text = txtNoOfMonths.Text.ToTrim();

                TextBox txtEntitlement = e.Row.Cells[_iEntitlement].FindControl("txtEntitlement") as TextBox;
                if (txtEntitlement != null)
                    txtEntitlement.Text = txtEntitlement.Text.ToTrim();

                // The unit dropdown sits in the entitlement cell, next to the entitlement text
                // box.
                DropDownList ddlUnit = e.Row.Cells[_iEntitlement].FindControl("ddlUnit") as DropDownList;
                if (ddlUnit != null)
                {
                    HiddenField hfUnit = e.Row.Cells[_iEntitlement].FindControl("hfUnit") as HiddenField;
                    if (hfUnit != null)
                    {
                        if (ddlUnit.Items.FindByValue(hfUnit.Value.ToTrim()) != null)
                            ddlUnit.SelectedValue = hfUnit.Value.ToTrim();
                    }
                }

                TextBox txtCondition1 = e.Row.Cells[_iCond1].FindControl("txtCondition1") as TextBox;
                if (txtCondition1 != null)
                    txtCondition1.Text = txtCondition1.Text.ToTrim();

                TextBox txtCondition2 = e.Row.Cells[_iCond2].FindControl("txtCondition2") as TextBox;
                if (txtCondition2 != null)
                    txtCondition2.Text = txtCondition2.Text.ToTrim();

                TextBox txtCondition3 = e.Row.Cells[_iCond3].FindControl("txtCondition3") as TextBox;
                if (txtCondition3 != null)
                    txtCondition3.Text = txtCondition3.Text.ToTrim();

            }
        }

        /// <summary>
        /// Binds the detail rows of the master found for the four selections, sorted by months of
        /// service, or an empty grid when GetId returns 0 or less; it always returns true.
        /// </summary>
        private bool BindData()
        {
            int linkId = new ProrateAllocateMasterAdapter().GetId(ddlYear.SelectedValue, ddlCompany.SelectedValue, ddlLvSchm.SelectedValue, ddlLvCode.SelectedValue);
            if (linkId > 0)
            {
                ProrateAllocateDetailAdapter.Parameter param = new ProrateAllocateDetailAdapter.Parameter
                                                                   {
                                                                       Query = {LinkId = linkId},
                                                                       OrderBy = ProrateAllocateDetailAdapter.OrderBy.NoOfMonths
                                                                   };

                DataTable dtb = new DataTable();
                new ProrateAllocateDetailAdapter().Open(ref dtb, param);

                clGridView.DataSource = dtb;
                clGridView.DataBind();
            }
            else
            {
                clGridView.DataSource = null;
                clGridView.DataBind();
            }

            return true;
        }


        /// <summary>
        /// Rebuilds the scheme list for the selected company and keeps the earlier scheme when the
        /// new list still contains it; it needs an open DbConn and returns false after closing it
        /// on failure.
        /// </summary>
        private bool BindLeaveScheme()
        {
            if (ddlLvSchm.Visible)
            {
                // Saved before Items.Clear, which would otherwise discard the selection.
                string selected = ddlLvSchm.SelectedValue;

                ddlLvSchm.Items.Clear();
                ListItem liSchm = new ListItem {Value = "", Text = "<default>"};
                ddlLvSchm.Items.Add(liSchm);

                if (ddlLvSchm.Enabled)
                {
                    if (!_adpLeave.BindDataDDLEntpGrp2(ref DbConn, ddlCompany.SelectedValue.Trim(), ref ddlLvSchm))
                    {
                        ErrMsg = _adpLeave.ErrMsg;
                        CloseDB();
                        return false;
                    }
                    // Resetting to the default first means an earlier scheme missing from the new
                    // company's list leaves "<default>" selected.
                    ddlLvSchm.SelectedValue = "";

                    if (ddlLvSchm.Items.FindByValue(selected) != null)
                        ddlLvSchm.SelectedValue = selected;
                }
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the leave code list for the current company and scheme, with no
        /// "&lt;default&gt;" item; it needs an open DbConn and closes it before returning false on
        /// failure.
        /// </summary>
        private bool BindLeaveCode()
        {
            _objLeaveClass = new LeaveClass
                                 {
                                     Company = ddlCompany.SelectedValue,
                                     lblLeaveScheme = ddlLvSchm.SelectedValue
                                 };

            string selected = ddlLvCode.SelectedValue;

            ddlLvCode.Items.Clear();
            if (!_adpLeave.BindDDLEntpAllLeaveCode(ref DbConn, _objLeaveClass, ref ddlLvCode))
            {
                ErrMsg = _adpLeave.ErrMsg;
                CloseDB();
                return false;
            }

            // The saved selected value is matched against the new items' text; when an item's text
            // equals it, that item's value is selected, and otherwise the first item stays
            // selected.
            if (ddlLvCode.Items.FindByText(selected) != null)
                ddlLvCode.SelectedValue = ddlLvCode.Items.FindByText(selected).Value;

            return true;
        }

        /// <summary>
        /// Writes every grid row back by its id; a field whose control is not found in the row
        /// keeps the Parameter default in the update.
        /// </summary>
        private void Save()
        {
            ProrateAllocateDetailAdapter objDetail = new ProrateAllocateDetailAdapter();
            ProrateAllocateDetailAdapter.Parameter param;
            for (int i = 0; i <= clGridView.Rows.Count - 1; i++)
            {
                Label lblId = clGridView.Rows[i].Cells[_iId].FindControl("lblID") as Label;
                if (lblId != null)
                {
                    param = new ProrateAllocateDetailAdapter.Parameter{Query = {Id = lblId.Text.ToInt()}};

                    TextBox txtNoOfMonths = clGridView.Rows[i].Cells[_iNoOfMonths].FindControl("txtService") as TextBox;
                    if (txtNoOfMonths != null)
                    {
                        param.Query.NoOfMonths = txtNoOfMonths.Text.ToDouble();
                    }

                    TextBox txtEntitlement = clGridView.Rows[i].Cells[_iEntitlement].FindControl("txtEntitlement") as TextBox;
                    if (txtEntitlement != null)
                    {
                        param.Query.Entitlement = txtEntitlement.Text.ToDouble();
                    }

                    DropDownList ddlUnit = clGridView.Rows[i].Cells[_iEntitlement].FindControl("ddlUnit") as DropDownList;
                    if (ddlUnit != null)
                    {
                        // An empty selected value becomes 0 and any other value is parsed: ""
                        // gives 0 and "2" gives 2; prorate, nationality owner and formula below
                        // follow the same rule.
                        param.Query.Unit = ddlUnit.SelectedValue == "" ? 0 : ddlUnit.SelectedValue.ToInt();
                    }

                    DropDownList ddlProrateOn = clGridView.Rows[i].Cells[_iProrate].FindControl("ddlProrateOn") as DropDownList;
                    if (ddlProrateOn != null)
                    {
                        param.Query.Prorate = ddlProrateOn.SelectedValue == "" ? 0 : ddlProrateOn.SelectedValue.ToInt();
                    }

                    DropDownList ddlWhose = clGridView.Rows[i].Cells[_iWhoseNat].FindControl("ddlWhose") as DropDownList;
                    if (ddlWhose != null)
                    {
                        param.Query.WhoseNat = ddlWhose.SelectedValue == "" ? 0 : ddlWhose.SelectedValue.ToInt();
                    }

                    DropDownList ddlNationality = clGridView.Rows[i].Cells[_iNationality].FindControl("ddlNationality") as DropDownList;
                    if (ddlNationality != null)
                    {
                        // Stored as the code string, so the "<default>" item saves an empty
                        // string.
                        param.Query.Nationality = ddlNationality.SelectedValue;
                    }

                    DropDownList ddlSpecial = clGridView.Rows[i].Cells[_iSpecial].FindControl("ddlSpecial") as DropDownList;
                    if (ddlSpecial != null)
                    {
                        param.Query.Formula = ddlSpecial.SelectedValue == "" ? 0 : ddlSpecial.SelectedValue.ToInt();
                    }

                    TextBox txtCondition1 = clGridView.Rows[i].Cells[_iCond1].FindControl("txtCondition1") as TextBox;
                    if (txtCondition1 != null)
                    {
                        // Condition text is saved untrimmed; RowDataBound trims it only when
                        // showing it.
                        param.Query.Condition1 = txtCondition1.Text;
                    }

                    TextBox txtCondition2 = clGridView.Rows[i].Cells[_iCond2].FindControl("txtCondition2") as TextBox;
                    if (txtCondition2 != null)
                    {
                        param.Query.Condition2 = txtCondition2.Text;
                    }

                    TextBox txtCondition3 = clGridView.Rows[i].Cells[_iCond3].FindControl("txtCondition3") as TextBox;
                    if (txtCondition3 != null)
                    {
                        param.Query.Condition3 = txtCondition3.Text;
                    }

                    // Sends one Update per row, so a grid of n rows makes n separate calls.
                    objDetail.Update(param);
                }
            }
        }
    }
}
