/*
 * Lets a user list, search, add, edit, delete and toggle the active flag of code entries in one
 * category, through CodeAdapter and the DbConn that OpenDB opens and CloseDB closes around each
 * handler. A MultiView switches between the list (view 0) and the input form (view 1). The
 * category comes from the "category" query string when given, otherwise from ddlCodeCategory.
 * Every reload goes through BindData, which fills the grid from the adapter's "dtCode" table and
 * wires each row's client script. Saving and the active toggle build CodeItem values through
 * GetCodeItem, and deletion is gated by IsCodeInUsed.
 */
using System;
using System.Data.Common;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.Misc;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using Infragistics.WebUI.UltraWebGrid;

namespace eSolution.Tool
{
    public partial class CodeListSetup : BasePage
    {
        /// <summary>
        /// One adapter instance serves every query, write and in-use check on this page; its ErrMsg
        /// is read after each failed call.
        /// </summary>
        CodeAdapter adpCode = new CodeAdapter();

        /// <summary>
        /// sCode and sDescr are plain fields, not kept in ViewState, so they hold values only for
        /// the current request.
        /// </summary>
        private string sCode = string.Empty;
        private string sCodeText = "Code";
        private string sDescr = string.Empty;

        /// <summary>
        /// Refilled from the category query string on every request in Page_Load. When it is empty,
        /// GetCodeItem and btnDelete_Click fall back to the dropdown's selected value. BindData
        /// queries by the dropdown but passes this field to the client select script.
        /// </summary>
        private string sCategory = string.Empty;

        /// <summary>
        /// Grid column indexes: column 1 is hidden in full-iframe mode, and column 5 is where
        /// BindData's visible-column count stops.
        /// </summary>
        private int _iSelectCol = 1;
        private int _iActiveCol = 5;

        public string CodeText
        {
            get { return sCodeText; }
            set { sCodeText = value; }
        }

        public string Description
        {
            get { return sDescr; }
            set { sDescr = value; }
        }

        public string Category
        {
            get { return sCategory; }
            set { sCategory = value; }
        }

        /// <summary>
        /// Stored in ViewState so the sub code read from the query string survives postbacks;
        /// returns an empty string when nothing was stored.
        /// </summary>
        private string sSubCode
        {
            get
            {
                if (this.ViewState["SubCode"] == null)
                    return "";
                else
                    return this.ViewState["SubCode"].ToString();
            }
            set { this.ViewState["SubCode"] = value; }
        }

        private string sHideSelect = string.Empty;
        public string HideSelect
        {
            get { return sHideSelect; }
            set { sHideSelect = value;  }
        } 

        protected void Page_Load(object sender, EventArgs e)
        {
            // These query-string reads run on every request, before the postback check, so the
            // category field is set each time. A given category also locks the dropdown.
            if (!string.IsNullOrEmpty(Request.QueryString["category"]))
            {
                //Query String for Category.
                sCategory = Request.QueryString["category"];
                ddlCodeCategory.Enabled = false;
            }

            if (!string.IsNullOrEmpty(Request.QueryString["sub_code"]))
            {
                //Query String for Sub Code
                sSubCode = Request.QueryString["sub_code"];
            }            

            // First load only: later requests rely on ViewState for the dropdown and grid, and
            // each handler rebinds itself.
            if (!IsPostBack)
            {
                this.mvCodeList.ActiveViewIndex = 0;
                OpenDB();

                // Runs before the category is selected because, for eCrew and eCert, it clears and
                // replaces the dropdown items, which would drop an earlier selection.
                InitializeControl();

                FillDDLCategory(ref DbConn);
                // The query-string category is applied only when the list has a matching value;
                // otherwise the dropdown keeps its default selection, and BindData lists that
                // category.
                if (ddlCodeCategory.Items.FindByValue(sCategory) != null )
                    ddlCodeCategory.SelectedValue = sCategory;
                BindData(ref DbConn);

                CloseDB();
            }
        }

        #region "Function"

        private void InitializeControl()
        {
            // In full-iframe mode the select column and its header cell are hidden, and the grid
            // area fills 90% of the height.
            if (!string.IsNullOrEmpty(Request.QueryString["fulliframe"]))
            {
                gvCodeList.Columns[_iSelectCol].Visible = false;
                tdSelect.Visible = false;

                //Full iframe... get the actual Height.
                dvGridDetails.Style.Remove("height");
                dvGridDetails.Style.Add("height", "90%");
            }

            // Only eCrew and eCert get a fixed category list; any other application returns here,
            // so the 350px height below never applies to it. Example: with fulliframe under eCrew
            // the height goes to 90% and then to 350px; under another application it stays at 90%.
            switch (LoginSession.EApplication.Trim().ToUpper())
            {
                case "ECREW":
                    ddlCodeCategory.Items.Clear();
                    ddlCodeCategory.Items.Add(new ListItem(CodeUtil.GetCategoryDescription(CodeCategory.PrivilegeCategory), CodeUtil.GetCategory(CodeCategory.PrivilegeCategory)));
                    ddlCodeCategory.Items.Add(new ListItem(CodeUtil.GetCategoryDescription(CodeCategory.MappingIntoMilitaryLngRank), CodeUtil.GetCategory(CodeCategory.MappingIntoMilitaryLngRank)));
                    ddlCodeCategory.Items.Add(new ListItem(CodeUtil.GetCategoryDescription(CodeCategory.ApplyToCode), CodeUtil.GetCategory(CodeCategory.ApplyToCode)));
                    ddlCodeCategory.Items.Add(new ListItem(CodeUtil.GetCategoryDescription(CodeCategory.PositionCategory), CodeUtil.GetCategory(CodeCategory.PositionCategory)));
                    ddlCodeCategory.Items.Add(new ListItem(CodeUtil.GetCategoryDescription(CodeCategory.NationalityCode), CodeUtil.GetCategory(CodeCategory.NationalityCode)));
                    ddlCodeCategory.Items.Add(new ListItem(CodeUtil.GetCategoryDescription(CodeCategory.AwardType), CodeUtil.GetCategory(CodeCategory.AwardType)));
                    ddlCodeCategory.Items.Add(new ListItem("Company", CodeUtil.GetCategory(CodeCategory.CompanyCode)));
                    break;
                case "ECERT":
                    ddlCodeCategory.Items.Clear();
                    ddlCodeCategory.Items.Add(new ListItem(CodeUtil.GetCategoryDescription(CodeCategory.CertificatePrivilegeCategory), CodeUtil.GetCategory(CodeCategory.CertificatePrivilegeCategory)));
                    ddlCodeCategory.Items.Add(new ListItem(CodeUtil.GetCategoryDescription(CodeCategory.PositionCategory), CodeUtil.GetCategory(CodeCategory.PositionCategory)));
                    ddlCodeCategory.Items.Add(new ListItem(CodeUtil.GetCategoryDescription(CodeCategory.NationalityCode), CodeUtil.GetCategory(CodeCategory.NationalityCode)));
                    ddlCodeCategory.Items.Add(new ListItem(CodeUtil.GetCategoryDescription(CodeCategory.AwardType), CodeUtil.GetCategory(CodeCategory.AwardType)));
                    ddlCodeCategory.Items.Add(new ListItem("Company", CodeUtil.GetCategory(CodeCategory.CompanyCode)));
                    break;
                default:
                    return;
            }

            if (!string.IsNullOrEmpty(Request.QueryString["fulliframe"]))
            {
                dvGridDetails.Style.Remove("height");
                dvGridDetails.Style.Add("height", "350px");
            }
        }

        protected void FillDDLCategory(ref DbConnect prmDbConn)
        {
        }
        
        /// <summary>
        /// Rebuilds the grid for the selected category with the chosen sort and search, then
        /// decorates each row. Returns the adapter's result. On failure ErrMsg takes the adapter's
        /// message, and the grid is not rebound, so it keeps its previous data.
        /// </summary>
        private bool BindData(ref DbConnect prmDbConn)
        {
            // The header check-all boxes are cleared because the rows they applied to are being
            // replaced.
            chkSelectAll.Checked = false;
            chkActiveAll.Checked = false;
            CodeAdapter.Parameter p = new CodeAdapter.Parameter();

			p.Field = CodeAdapter.Field.All;
            p.Query.Category = ddlCodeCategory.SelectedValue;
            // A sort value other than DESC or CODE leaves OrderBy unset here.
            if (ddlSortBy.SelectedValue == "DESC")
				p.OrderBy = CodeAdapter.OrderBy.Description;
            else if (ddlSortBy.SelectedValue == "CODE")
				p.OrderBy = CodeAdapter.OrderBy.Code;

            // The search text goes to lkDescriptionlk or lkCodelk depending on ddlSearchBy; any
            // other search-by value adds no text filter, even when txtSearch has text.
            if (ddlSearchBy.SelectedValue == "DESC")
                p.Query.lkDescriptionlk = txtSearch.Text.Trim();
            else if (ddlSearchBy.SelectedValue == "CODE")
                p.Query.lkCodelk = txtSearch.Text.Trim();

            bool bRet = adpCode.Open(ref prmDbConn, "dtCode", p);
            if (bRet)
            {
                gvCodeList.DataSource = prmDbConn.dbDataSet.Tables["dtCode"];
                gvCodeList.DataBind();
                // For eCrew and eCert, a HideActiveColInCodeSetup token of "1" hides the active
                // column and its header cell.
                if ((LoginSession.EApplication.ToUpper() == "ECREW") || (LoginSession.EApplication.ToUpper() == "ECERT"))
                {
                    if (eCrewUtil.GetTokenValue("HideActiveColInCodeSetup") == "1")
                    {
                        tdActiveAll.Visible = false;
                        gvCodeList.Columns[5].Visible = false;
                    }
                }
                lblMessage.Text =string.Format("Total {0} records found.",prmDbConn.dbDataSet.Tables["dtCode"].Rows.Count.ToString());

                foreach (GridViewRow row in gvCodeList.Rows)
                {
                    // set the color of the status check box
                    CheckBox chkActive = (CheckBox)row.FindControl("chkActive");
                    // A hidStatus value of "1", or "true" in any case, checks the box; anything
                    // else, including blank, leaves it unchecked.
                    HiddenField hidStatus = (HiddenField)row.FindControl("hidStatus");

                    // the value may have been saved as the checkbox value which is "false" or "true"
                    chkActive.Checked = (hidStatus.Value.Trim().Equals("1") || hidStatus.Value.Trim().ToUpper().Equals("TRUE"))? true : false;

                    // retrieve the code from the label 
                    Label lblcode = (Label)row.FindControl("lblCode");
                    // set the onclick event of the select button 
                    ImageButton imbSelect = (ImageButton)row.FindControl("ibtnSelect");
                    // The select button calls the client-side setCodeInfo with the code, the
                    // query-string category and the sub code, each JavaScript-string encoded so
                    // quotes in a code cannot end the literal. It then returns false, so no
                    // postback follows.
                    string sOnClick = "javascript:setCodeInfo('" + HttpUtility.JavaScriptStringEncode(lblcode.Text) + "','" + HttpUtility.JavaScriptStringEncode(sCategory) + "','" + HttpUtility.JavaScriptStringEncode(sSubCode) + "'); return false;";
                    imbSelect.Attributes.Add("onclick", sOnClick);

                    row.Attributes["onmouseover"] = "this.className='Grid-SelectedRow'";
                    // Mouse-out restores the class by data item parity: even indexes go back to
                    // Grid-Row, odd ones to Grid-AlternatingRow.
                    if (row.DataItemIndex % 2 == 0)
                        row.Attributes["onmouseout"] = "this.className='Grid-Row'";
                    else
                        row.Attributes.Add("onmouseout", "this.className='Grid-AlternatingRow'");
                }

                // Counts the visible columns before column _iActiveCol so client script can find
                // the active checkbox by its visible cell position. Example: with all columns
                // visible the value is 5; in full-iframe mode column 1 is hidden, so it is 4.
                if (gvCodeList.Rows.Count > 0)
                {
                    int iActiveChkLocation = 0;
                    for (int i = 0; i < gvCodeList.Columns.Count; i++)
                    {
                        if (i == _iActiveCol)
                        {
                            break;
                        }
                        else
                        {
                            if (gvCodeList.Columns[i].Visible)
                            {
                                iActiveChkLocation++;
                            }
                        }
                    }
                    hidActiveChkLocation.Value = iActiveChkLocation.ToString();
                }
            }
            else
                ErrMsg = adpCode.ErrMsg;

            return bRet;
        }

        /// <summary>
        /// Validates the form, then inserts or updates the code in the current category, with a
        /// lookup by category and code deciding which. Returns false, with ErrMsg set, on blank
        /// input, a failed lookup or a failed write.
        /// </summary>
        private bool SaveData(ref DbConnect prmDbConn)
        {
            bool bRet = true;

            if (bRet)
            {
                // Code is checked before description, so when both are blank ErrMsg names only the
                // missing code.
                if (string.IsNullOrEmpty(txtInputCode.Text.Trim()))
                {
                    ErrMsg = "Please input code. Code can't not be blank.";
                    bRet = false;
                }
            }

            if (bRet)
            {
                if (string.IsNullOrEmpty(txtInputDesc.Text.Trim()))
                {
                    ErrMsg = "Please input description.";
                    bRet = false;
                }
            }
            bool bCheck = false;
            // A null code makes GetCodeItem copy the input controls, so no query runs here even
            // when validation has failed.
            CodeItem item = GetCodeItem(ref prmDbConn, null);
            if (bRet)
            {
                CodeAdapter.Parameter p = new CodeAdapter.Parameter();
                p.Query.Category = item.Category;
                p.Query.Code = item.Code;
                string sKeyName = "dtCheckCode";
                bRet = adpCode.Open(ref prmDbConn, sKeyName, p);
                if (!bRet)
                {
                    ErrMsg = adpCode.ErrMsg;
                    return false;
                }
                // An existing row with this category and code turns the save into an update.
                // Editing disables txtInputCode, so saving an edited row finds its code here and
                // updates it.
                bCheck = prmDbConn.dbDataSet.Tables[sKeyName] != null && prmDbConn.dbDataSet.Tables[sKeyName].Rows.Count > 0;
            }
            if (bRet)
            {
                if (bCheck)
                    bRet = adpCode.UpadateTableCodeProfile(ref prmDbConn, true, item);
                else
                    bRet = adpCode.InsertTableCodeProfile(ref prmDbConn, true, item);

                if (!bRet)
                {
                    ErrMsg = adpCode.ErrMsg;
                }
                return bRet;
            }
            else
                return bRet;
        }

        /// <summary>
        /// Builds a CodeItem for the current category. Given a code, it loads that row from the
        /// database; given a null or empty code, it copies the input form. The local sCategory and
        /// the parameter sCode hide the fields of the same names.
        /// </summary>
        private CodeItem GetCodeItem(ref DbConnect prmDbConn, string sCode)
        {
            CodeItem item = new CodeItem();
            string sCategory = string.IsNullOrEmpty(this.sCategory) ? ddlCodeCategory.SelectedValue.Trim() : this.sCategory;

            if (!string.IsNullOrEmpty(sCode))
            {
                CodeAdapter.Parameter p = new CodeAdapter.Parameter();
                p.Field = CodeAdapter.Field.All;
                p.Query.Category = sCategory;
                p.Query.Code = sCode;

                bool bRet = adpCode.Open(ref prmDbConn, "dtCode", p);
                
                if (!bRet)
                    ErrMsg = ((BaseAdapter)adpCode).ErrMsg;

                // When no row matches, the item is returned with its defaults and no category set.
                if (prmDbConn.dbDataSet.Tables["dtCode"].Rows.Count > 0)
                {
                    item.Code = prmDbConn.dbDataSet.Tables["dtCode"].Rows[0]["CODE"].ToString().Trim();
                    item.Description = prmDbConn.dbDataSet.Tables["dtCode"].Rows[0]["DESC"].ToString().Trim();
                    item.MapCode = prmDbConn.dbDataSet.Tables["dtCode"].Rows[0]["MAPCODE"].ToString().Trim();
                    item.MCode = prmDbConn.dbDataSet.Tables["dtCode"].Rows[0]["MCODE"].ToString().Trim();
                    item.IsActive = prmDbConn.dbDataSet.Tables["dtCode"].Rows[0]["ISACTIVE"].ToString().Trim();

                    // ISACTIVE may come back as True or False; it is normalised to "1" or "0" so
                    // callers compare against "1" only. Other values, such as "1", pass through
                    // unchanged.
                    if (item.IsActive.Trim().ToUpper().Equals("TRUE"))
                    {
                        item.IsActive = "1";
                    }
                    if (item.IsActive.Trim().ToUpper().Equals("FALSE"))
                    {
                        item.IsActive = "0";
                    }

                    item.Category = sCategory;
                }
            }
            else
            {
                item.Code = txtInputCode.Text.Trim();
                item.Description = txtInputDesc.Text.Trim();
                item.IsActive = rblStatus.SelectedValue.Trim();
                item.MapCode = hidInputMapCode.Value.Trim();
                item.MCode = hidInputMCode.Value.Trim();
                item.Category = sCategory;
            }
            return item;
        }
        #endregion
		
		/// <summary>
		/// Returns true when the code must not be deleted, either because it is referenced or
		/// because the check itself failed; ErrMsg then holds the reason. Lookups run only for the
		/// categories RIG, SHF and CRW, and only when LoginSession.RuneCrew is set.
		/// </summary>
		private bool IsCodeInUsed(string sCode)
		{

            // Starts as true, so for RIG, SHF or CRW with an empty LoginSession.RuneCrew no lookup
            // runs and the code is reported as in use.
            bool bIsInUsed=true;
            bool bRet = false;
            // ErrMsg gets the in-use message before any check, so it still holds that text when
            // the method returns false.
            string msg = ErrMsg = "System is not allow to delete " + ddlCodeCategory.SelectedItem.Text + " which is currently in used code.";
            
			// The switch reads the dropdown's value, not the query-string category.
			switch (ddlCodeCategory.SelectedValue)
			{
				case "RIG":
                    if (!string.IsNullOrEmpty(LoginSession.RuneCrew))
                    {
                        bRet = adpCode.IsCodeInUsed(ref DbConn, ref bIsInUsed, "CREW_EMP_CLD", "RIG_CODE", sCode);
                        if (!bRet)
                        {
                            ErrMsg = adpCode.ErrMsg;
                            // The lookup failed, so the method returns true and the delete is
                            // refused.
                            return true;
                        }

                        if (bIsInUsed)
						{
							ErrMsg = msg;
							return bIsInUsed;
						}
                    }
					break;

				// SHF codes are checked against two tables in turn; a reference in the first
				// returns before the second is queried.
				case "SHF":
                    if (!string.IsNullOrEmpty(LoginSession.RuneCrew))
                    {
                        bRet = adpCode.IsCodeInUsed(ref DbConn, ref bIsInUsed, "CREW_GRP_HDR", "SHIFT_CODE", sCode);
                        if (!bRet)
                        {
                            ErrMsg = adpCode.ErrMsg;
                            return true;
                        }
                        if (bIsInUsed)
                        {
                            ErrMsg = msg;
                            return bIsInUsed;
                        }

                        bRet = adpCode.IsCodeInUsed(ref DbConn, ref bIsInUsed, "CREW_EMP_CLD", "SHIFT_CODE", sCode);
                        if (!bRet)
                        {
                            ErrMsg = adpCode.ErrMsg;
                            return true;
                        }
                        if (bIsInUsed)
                        {
                            ErrMsg = msg;
                            return bIsInUsed;
                        }
                    }
					break;

				case "CRW":
                    if (!string.IsNullOrEmpty(LoginSession.RuneCrew))
                    {
                        bRet = adpCode.IsCodeInUsed(ref DbConn, ref bIsInUsed, "CREW_EMP_CLD", "CREW_GROUP", sCode);
                        if (!bRet)
                        {
                            ErrMsg = adpCode.ErrMsg;
                            return true;
                        }

                        if (bIsInUsed)
                        {
                            ErrMsg = msg;
                            return bIsInUsed;
                        }
                    }
					break;

				default:
					//Allow all.
					bIsInUsed=false;
					break;
			}


			return bIsInUsed;
		} 

        #region "GridView Event"

        /// <summary>
        /// Rebinds at the new page index and reselects the list view.
        /// </summary>
        protected void gvCodeList_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            OpenDB();
            gvCodeList.PageIndex = e.NewPageIndex;
            BindData(ref DbConn);
            CloseDB();

            mvCodeList.ActiveViewIndex = 0;
        }

        protected void gvCodeList_RowEditing(object sender, GridViewEditEventArgs e)
        {
        }

        protected void gvCodeList_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            OpenDB();

            // The code is looked up and locked only for the edit command; the input view opens
            // whatever the command is.
            if (e.CommandName.ToUpper() == "EDIT")
            {
                // CommandArgument carries the row's code. The loaded values fill the form, and the
                // code box is disabled so the save updates this code instead of adding a new one.
                CodeItem item = GetCodeItem(ref DbConn, e.CommandArgument.ToString());
                txtInputCode.Text = item.Code;
                txtInputDesc.Text = item.Description;
                hidInputMCode.Value = item.MCode.Trim();
                hidInputMapCode.Value = item.MapCode.Trim();
                // Any status other than "1" shows as inactive.
                rblStatus.SelectedValue = item.IsActive.Trim().Equals("1") ? "1" : "0";
                sCode = item.Code;
                sDescr = item.Description;
                txtInputCode.Enabled = false;
            }

            CloseDB();
            mvCodeList.ActiveViewIndex = 1;
        }

        #endregion

        #region "Button Event"

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            mvCodeList.ActiveViewIndex = 1;
        }

        /// <summary>
        /// Deletes each checked row whose code IsCodeInUsed allows. The first code found in use
        /// ends the handler with no rebind and no prompt here; deletions made before it stay done,
        /// and ErrMsg holds the reason.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            bool bRet = false;
            OpenDB();
            bool bChk = false;
            foreach (GridViewRow row in gvCodeList.Rows)
            {
                Label code = (Label)row.FindControl("lblCode");
                Label desc = (Label)row.FindControl("lblDesc");
                CheckBox chk = (CheckBox)row.FindControl("chkSelect");
                if (chk.Checked)
                {
                    bChk = true;
                    if (!IsCodeInUsed(code.Text)) //This method will not delete the code if it is already in used.
                    {
                        CodeItem item = new CodeItem();
                        item.Code = code.Text;
                        item.Description = desc.Text;
                        // Uses the same category rule as GetCodeItem, so the delete targets the
                        // same category a save would.
                        item.Category = string.IsNullOrEmpty(this.sCategory) ? ddlCodeCategory.SelectedValue.Trim() : this.sCategory;
                        bRet = adpCode.DeleteTableCodeProfile(ref DbConn, false, item);
                        if (!bRet)
                        {
                            MsgBox.ErrPrompt(this.Page, adpCode.ErrMsg);
                            // Returning here skips the rebind, and the grid still
                            // shows the rows that were already removed.
                            CloseDB();
                            return;
                        }
                    }
					else
					{
						CloseDB();
						return;
					}
                }
            }
            // Reaching this point with a selection means every checked row was deleted, so the
            // grid is rebound before the success prompt.
            if (bChk)
            {
                BindData(ref DbConn);
                MsgBox.MsgPrompt(this.Page, "Yor data hase been deleted successfully.");
            }
            else
                MsgBox.MsgPrompt(this.Page, "Please select record(s) first before you delete.");

            CloseDB();
        }

        /// <summary>
        /// Clears the form, re-enables the code box and resets the status to active, then reloads
        /// the list and shows it.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            txtInputCode.Text = "";
            txtInputDesc.Text = "";
            txtInputCode.Enabled = true;
            hidInputMCode.Value = "";
            hidInputMapCode.Value = "";
            rblStatus.SelectedValue = "1";


            OpenDB();
            BindData(ref DbConn);
            CloseDB();

            mvCodeList.ActiveViewIndex = 0;
        }

        /// <summary>
        /// On success the list is rebound and shown with a cleared form. On failure the input view
        /// stays open with the entered values, so the user can correct them.
        /// </summary>
        protected void btnSaveView_Click(object sender, EventArgs e)
        {
            OpenDB();

            bool b = SaveData(ref DbConn);
            if (b)
            {
                BindData(ref DbConn);
                CloseDB();

                txtInputCode.Text = "";
                txtInputDesc.Text = "";
                hidInputMapCode.Value = "";
                hidInputMCode.Value = "";
                txtInputCode.Enabled = true;
                mvCodeList.ActiveViewIndex = 0;
            }
            else
                CloseDB();
        }

        /// <summary>
        /// Saves and clears the form for the next entry while staying on the input view. The form
        /// is cleared whatever SaveData returns, and the grid is not rebound here.
        /// </summary>
        protected void btnSaveContinue_Click(object sender, EventArgs e)
        {
            OpenDB();
            SaveData(ref DbConn);
            CloseDB();

            txtInputCode.Text = "";
            txtInputDesc.Text = "";
            hidInputMapCode.Value = "";
            hidInputMCode.Value = "";
            rblStatus.SelectedValue = "1";
            txtInputCode.Enabled = true;
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            OpenDB();
            BindData(ref DbConn);
            CloseDB();
        }

        protected void ddlCodeCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            BindData(ref DbConn);
            CloseDB();
        }

        /// <summary>
        /// Delegates to the search handler, which ignores its arguments, so a sort change rebinds
        /// with the current search text.
        /// </summary>
        protected void ddlSortBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            btnSearch_Click(null, null);
        }

        /// <summary>
        /// Writes the active checkbox of each selected row. Each code is reloaded from the database
        /// so its other fields keep their stored values, and only IsActive changes. The first
        /// failed update stops the loop, but the grid is still rebound, so later rows show their
        /// stored state.
        /// </summary>
        protected void btnSaveActive_Click(object sender, EventArgs e)
        {
            OpenDB();
            foreach (GridViewRow row in gvCodeList.Rows)
            {
                CheckBox chkActive = (CheckBox)row.FindControl("chkActive");
                CheckBox chkSelect = (CheckBox)row.FindControl("chkSelect");
                Label code = (Label)row.FindControl("lblCode");
                bool bRet = true;
                // Rows with a blank code are skipped.
                if (chkSelect.Checked && !string.IsNullOrEmpty(code.Text.Trim()))
                {
                    CodeItem item = GetCodeItem(ref DbConn, code.Text.Trim());
                    item.IsActive = chkActive.Checked ? "1" : "0";
                    bRet = adpCode.UpadateTableCodeProfile(ref DbConn, true, item);
                    if (!bRet)
                    {
                        MsgBox.ErrPrompt(this.Page, adpCode.ErrMsg);
                        break;
                    }
                }
            }
            BindData(ref DbConn);
            CloseDB();
        }
        #endregion
    }
}
