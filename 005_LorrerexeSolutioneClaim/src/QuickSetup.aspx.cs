/*
 * Builds the quick-setup grid of standard claim types from InstallStd.XML and lets a user install
 * a row as a new claim code or remove one that is already installed. Page_Load checks that a
 * benefit scheme exists and, outside the limit-approach mode, that a flow group exists. Only then,
 * on first load, does it read existing codes into dtMed and bind the grid. RowDataBound prefills
 * each row from dtMed and turns the row's button into Remove when the record already exists.
 * RowCommand then either inserts the claim, its XML template, add-settings, sub-claims, group
 * fields and email defaults, or deletes them. Every database step shares the DbConn opened by the
 * base page.
 */
using System;
using System.Linq;
using System.Collections;
using System.Data;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim
{
public partial class QuickSetup : FrontEndBasePage
{
    /// <summary>
    /// Installed codes from GetMedCode, set only on the first load; RowDataBound matches each grid
    /// row to it by INSTALL_KEY during the same request's binding.
    /// </summary>
    private DataTable dtMed;
    /// <summary>
    /// Read from session in InitializeControl; its Company value prefixes the template and XML file
    /// names built on install.
    /// </summary>
    private LoginToken logintoken;
    public DataTable dtFlowGroup;

    protected void Page_Load(object sender, EventArgs e)
    {
        InitializeControl();
        
        base.OpenDB();


        #region To Check if BenefitScheme had been setup
        // Without a benefit scheme the page stops here and the grid is never bound, because
        // install writes one add-setting row per scheme.
        bool isBenSchemeFound = (new BenefitSchemeAdapter()).IsBenSchemeFound(ref DbConn);
        if (!isBenSchemeFound)
        {
            MsgBox.MsgPrompt(Page, "No Benefit Scheme Found! Please Create Benefit Scheme Before Proceed To Quick Setup.");
            base.CloseDB();
            return;
        }

        // Flow groups are required only outside the limit-approval-flow mode, the same mode that
        // hides the grid's flow column.
        if (!EClaimSession.IsLimitApprovalFlowApproach)
        {
            bool isFlowGroupFound = (new ApprovalFlowGroupAdapter().IsFlowGroupFound(ref DbConn));
            if (!isFlowGroupFound)
            {
                MsgBox.MsgPrompt(Page, "No Flow Group Found! Please Create Flow Group Before Proceed To Quick Setup.");
                base.CloseDB();
                return;
            }
        }
        #endregion

        if (!IsPostBack)
        {
            QuickSetupAdapter adp = new QuickSetupAdapter();
            dtMed = adp.GetMedCode(ref DbConn);


            //approval flow setup
            var apf = new ApprovalFlowGroupAdapter();
            var flograp = apf.Open(ref DbConn, string.Empty);
            // An empty or null result leaves dtFlowGroup null instead of an empty table.
            dtFlowGroup = flograp != null && flograp.Any() ? flograp.IEnumToDt() : null;//Convert to Datatable dtFlowGroup


            // Must run after dtMed is filled, because binding raises RowDataBound, which reads
            // dtMed.
            LoadDataGrid();
        }

        base.CloseDB();
    }

    protected void InitializeControl()
    {
        WebHelper.SetNoCache(this);

        logintoken = Session["LoginToken"] as LoginToken;
    }

    public void LoadDataGrid()
    {
        DataSet dsStd = new DataSet();
        // The standard claim list comes from a file, not the database; only its first table is
        // bound.
        dsStd.ReadXml(Server.MapPath("../QuickSetup/InstallStd.XML"));

        gvQuickSetup.DataSource = dsStd.Tables[0];
        gvQuickSetup.DataBind();

        //flow approach
        if (EClaimSession.IsLimitApprovalFlowApproach)
        {
            // Column 3 is hidden in limit mode, where no flow group is chosen.
            gvQuickSetup.Columns[3].Visible = false;
        }
    }

    public void BindData(ref CodeSetupAdapter adpCode)
    {

    }

    protected void gvQuickSetup_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            // Key value 0 is the row's install key (for example TRANS); it is matched against
            // INSTALL_KEY and later sent as the claim's Key.
            var code = gvQuickSetup.DataKeys[e.Row.DataItemIndex].Values[0].ToString().Trim();
            var claimCode = ((TextBox) (e.Row.Cells[1].FindControl("txtClaimCode")));
            var description = ((TextBox) (e.Row.Cells[1].FindControl("txtDescription")));
            var chkWithGST = ((CheckBox) (e.Row.Cells[1].FindControl("chkWithGST")));
            var chkWithSubClaim = ((CheckBox) (e.Row.Cells[1].FindControl("chkWithSubClaim")));
            var ddlFlowGroup = ((DropDownList) (e.Row.Cells[1].FindControl("ddlFlowGroup")));
              
            if (dtMed != null && dtMed.Rows.Count > 0)
            {
                DataView view = dtMed.DefaultView;
                // Selects the installed record for this standard row; with no match the inputs
                // keep their template values.
                view.RowFilter = "INSTALL_KEY='" + code + "'";
                if (view.Count > 0)
                {
                    if (claimCode != null) claimCode.Text = view[0].Row["CODE"].ToString().Trim();
                    if (description != null) description.Text = view[0].Row["DESC"].ToString().Trim();

                    if (ddlFlowGroup != null)
                    {
                        // The stored flow group becomes the selected dropdown value.
                        ddlFlowGroup.SelectedValue = view[0].Row["FLOW_GROUP"].ToString().Trim();
                    }

                    // An empty WITHGST value leaves the box unchecked instead of being converted.
                    if (chkWithGST!=null) chkWithGST.Checked=!string.IsNullOrEmpty(view[0].Row["WITHGST"].ToString()) && view[0].Row["WITHGST"].ToBoolean();
                    if (chkWithSubClaim!=null) chkWithSubClaim.Checked = !string.IsNullOrEmpty(view[0].Row["WITHSUBCLAIM"].ToString()) && view[0].Row["WITHSUBCLAIM"].ToBoolean();
                }
            }

            if (claimCode != null)
            {
                // Transport rows always use sub-claims, so the box is forced on and locked.
                if (code.ToUpper().Equals("TRANS"))
                {
                    chkWithSubClaim.Enabled = false;
                    chkWithSubClaim.Checked = true;
                }
    
                QuickSetupAdapter adp = new QuickSetupAdapter();
                base.OpenDB();
    
                //To Check if current record already on the table - change to remove then
                if (adp.RecordExist(ref DbConn, claimCode.Text.Trim(), code.Trim()))
                {
                    claimCode.Enabled = false;
                    description.Enabled = false;
                    chkWithGST.Enabled = false;
                    chkWithSubClaim.Enabled = false;
                    ddlFlowGroup.Enabled = false;

                    Button cmdInstall = (Button)(e.Row.Cells[6].Controls[0]);
                    cmdInstall.Text = "Remove";
                    cmdInstall.CommandName = "Remove";
                }
                base.CloseDB();
            }
        }
    }

    protected void gvQuickSetup_RowUpdating(object sender, GridViewUpdateEventArgs e)
    {
        
    }

    protected void gvQuickSetup_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        base.OpenDB();
        try
        {

        // CommandArgument carries the grid row index; every control and data key below is read
        // from that row.
        TextBox txtClaimCode =
            (TextBox)(gvQuickSetup.Rows[e.CommandArgument.ToInt32()].Cells[1].FindControl("txtClaimCode"));
        
        TextBox txtClaimDesc =((TextBox)
                (gvQuickSetup.Rows[
            e.CommandArgument.ToInt32()].Cells[1].
                FindControl("txtDescription")));

        DropDownList ddlFlowGrp = (DropDownList) (gvQuickSetup.Rows[e.CommandArgument.ToInt32()].Cells[1]
                .FindControl("ddlFlowGroup"));

        CheckBox chkWithGST =
            (CheckBox) (gvQuickSetup.Rows[e.CommandArgument.ToInt32()].Cells[1].FindControl("chkWithGST"));
        CheckBox chkWithSubClaim =
            (CheckBox) (gvQuickSetup.Rows[e.CommandArgument.ToInt32()].Cells[1].FindControl("chkWithSubClaim"));
           
        // Key value 1 names the template XML to copy; value 0 is the install key used as the
        // process method.
        string sInstallKey = gvQuickSetup.DataKeys[e.CommandArgument.ToInt32()].Values[1].ToString().Trim();
        string sProcessMethod =
            gvQuickSetup.DataKeys[e.CommandArgument.ToInt32()].Values[0].ToString().Trim();

        QuickSetupAdapter adp = new QuickSetupAdapter();

        #region Install   

        // The command name is compared ignoring case; the Remove branch is reached only from rows
        // changed by RowDataBound.
        if (e.CommandName.EqualsIgnoreCase("Install"))
        {
            //---Check if empty code claim---
            if (string.IsNullOrEmpty(txtClaimCode.Text.Trim()))
            {
                // Each early return still closes the connection through the finally block.
                MsgBox.MsgPrompt(Page, "Please input claim code.");
                return;
            }

            //---Check for characters not allowed in a file name; a backslash is a separator too (Windows, MONO_IOMAP)---
            if (txtClaimCode.Text.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || txtClaimCode.Text.Contains("\\"))
            {
                MsgBox.MsgPrompt(Page, "Claim code contains invalid characters.");
                return;
            }

            //---Check if empty desc claim---
            if (string.IsNullOrEmpty(txtClaimDesc.Text.Trim()))
            {
                MsgBox.MsgPrompt(Page, "Please input claim description.");
                return;
            }

        

            //**If same claim code in table wont be allowed to proceed
            if (adp.IsClaimCodeExist(ref DbConn, txtClaimCode.Text.Trim()))
            {
                // Codes must be unique across all claims, not only among quick-setup rows.
                MsgBox.MsgPrompt(Page, "Same claim code found. Please use another code.");
                return;
            }

            QuickSetupAdapter.Parameter p = new QuickSetupAdapter.Parameter();
            p.Query.Code = txtClaimCode.Text.Trim();
            p.Query.Desc = txtClaimDesc.Text.Trim();
            p.Query.Category = "MED";
            p.Query.Method = "C"; //only support manual claim
            
            // GetFileNameWithoutExtension drops anything after the last dot, so company C1 with
            // code DENT gives C1_DENT.
            p.Query.TemplateFile = Path.GetFileNameWithoutExtension(logintoken.Company + "_" + txtClaimCode.Text);
            p.Query.FlowGroup = ddlFlowGrp.SelectedValue.Trim();
            p.Query.ProcessMehtod = "Default"; //special process method
            p.Query.IncludePending = false;
            // Any install key equal to TRANS, in any case, marks a transport claim, which also
            // drives sub-claim and group-field creation below.
            p.Query.IsTransportClaim = sProcessMethod.ToUpper()=="TRANS" ? true : false;

            p.Query.Key = sProcessMethod;
            p.Query.WithGst = chkWithGST.Checked;
            p.Query.WithSubClaim = chkWithSubClaim.Checked;

            //Insert new claim code to database
            if (!adp.InsertClaim(ref DbConn, p))
            {
                MsgBox.MsgPrompt(Page, DbConn.ErrMsg);
                return;
            }

            // The new XML is named company_code.xml in the XML folder beside the page folder, for
            // example C1_DENT.xml.
            string sNewXml = HttpContext.Current.Server.MapPath("").Trim() + "/../XML/" + logintoken.Company + "_" +
                         txtClaimCode.Text + ".xml";
            // Reuses sInstallKey to hold the full path of the template being copied.
            sInstallKey = HttpContext.Current.Server.MapPath("").Trim() + "/../XML/" + sInstallKey;

            //check for existing xml file or not
            if (!File.Exists(sNewXml))
                File.Copy(sInstallKey, sNewXml);
            else
            {
                // An older file with the same name is deleted first, because File.Copy without
                // overwrite fails on an existing target.
                File.Delete(sNewXml);
                File.Copy(sInstallKey, sNewXml);
            }
            // ProcessXml edits the copied file in place, using the same GST and sub-claim flags
            // saved with the claim.
            adp.ProcessXml(sNewXml, chkWithGST.Checked, chkWithSubClaim.Checked, logintoken.Company,
                           txtClaimCode.Text);

            InsertAddSettings(txtClaimCode.Text.Trim(), chkWithGST.Checked, chkWithSubClaim.Checked
                              , p.Query.IsTransportClaim);

            // Transport claims get sub-claims even if the box were unchecked.
            if(chkWithSubClaim.Checked || p.Query.IsTransportClaim) adp.InsertSubClaim(ref DbConn, txtClaimCode.Text.Trim(), chkWithGST.Checked, p.Query.IsTransportClaim);
            if(p.Query.IsTransportClaim) InsertGroupField(ref DbConn, txtClaimCode.Text.Trim(), chkWithGST.Checked);
            
            //---Insert Email Default for QuickSetup/InstallCodeSetup---
            PopulateEmailTemplate(ref DbConn, Page, txtClaimCode.Text.Trim(),
                                  txtClaimDesc.Text.Trim());
            PopulateEmailMapping(ref DbConn, txtClaimCode.Text);
            //---End Email---
            MsgBox.PromptAndRedirect(Page, "Record Added Successfully.", Request.RawUrl);
        }

        #endregion
        else if(e.CommandName.EqualsIgnoreCase("Remove"))
        {
            #region UnInstall

            // Deletes by the claim code and the install key together.
            adp.DeleteClaim(ref DbConn, txtClaimCode.Text.Trim(), sProcessMethod.Trim());

            #region remove the default setting row
            string sBenScheme = string.Empty;
            var data = new BenefitSchemeAdapter().GetBenefitScheme(ref DbConn, string.Empty);
            if (data != null && data.Rows.Count > 0)
            {
                foreach (DataRow dr in data.Rows)
                {
                    // Builds a quoted list for DeleteAddSetting, doubling embedded quotes: schemes
                    // A and B'X give 'A','B''X',.
                    sBenScheme += "'" + dr["CODE"].ToString().Trim().Replace("'", "''") + "',";
                }

                if (!string.IsNullOrEmpty(sBenScheme))
                {
                    // Removes the trailing comma; an empty list skips the delete.
                    sBenScheme = sBenScheme.Substring(0, sBenScheme.Length - 1);
                    adp.DeleteAddSetting(ref DbConn, txtClaimCode.Text.Trim(), sBenScheme);
                }
            }
            #endregion

            // Sub-claims are deleted only when the row's sub-claim box is checked, while group
            // fields are always deleted.
            if (chkWithSubClaim.Checked) adp.DeleteSubClaim(ref DbConn, txtClaimCode.Text.Trim(), "SUB");
            adp.DeleteGroupField(ref DbConn, txtClaimCode.Text.Trim());
            
            
            //---Start Email Delete---
            var adp1=new EmailMappingAdapter();


            // Takes the first mapping whose claim code equals the entered code exactly, case
            // included.
            var codeMapping =
                adp1.GetEmailMappingItem(ref DbConn).ToArray().Where(
                    vM => vM.sClaimCode.Equals(txtClaimCode.Text.Trim())).FirstOrDefault();
            
            if (codeMapping!=null)
            {
                // The mapping is deleted first, then the template it points to through
                // iEmailTemplateFID.
                adp1.Delete(ref DbConn, codeMapping.iEmailMappingID.ToString());
                new EmailTemplateAdapter().Delete(ref DbConn, codeMapping.iEmailTemplateFID);
            }
          
          
            //---End Email Delete---


            base.CloseDB();
            MsgBox.PromptAndRedirect(Page, "Record Deleted Successfully.", Request.RawUrl);
            #endregion
        }
        }
        finally
        {
            // Runs on every exit path, including the validation returns in the Install branch.
            base.CloseDB();
        }
    }

    public void InsertAddSettings(string sClaimCode,bool bWithGst,bool bWithSubClaim,bool bIsTransportClaim)
    {
        DataSet dsDefault = new DataSet();
        // Each template row gives one setting key, its DEFAULT value and a Remove flag.
        dsDefault.ReadXml(Server.MapPath("../Settings/AddSettingTemplate.xml".Trim()));
        DataView dvDefault = new DataView(dsDefault.Tables[0]);
        var adpBen = new BenefitSchemeAdapter();
        var adp = new AddSettingAdapter();

        DataTable dtBen = adpBen.GetBenefitScheme(ref DbConn, string.Empty);
        if (dtBen != null && dtBen.Rows.Count > 0)
        {
            // Writes one setting per benefit scheme for each template row whose Remove flag is
            // present and false; rows with an empty Remove value are skipped.
            for (int i = 0; i < dtBen.Rows.Count; i++)
            {
                for (int j = 0; j < dvDefault.Count; j++)
                {
                    if (!string.IsNullOrEmpty(dvDefault[j].Row["Remove"].ToString().Trim()))
                    {
                        if (!dvDefault[j].Row["Remove"].ToDbBoolean().Value)
                        {
                            AddSettingItem item = new AddSettingItem();
                            item.sCategory = "CLM";
                            item.sCategoryCode = "MED";
                            item.sBenefitScheme = dtBen.Rows[i]["CODE"].ToString().Trim();
                            item.sCode = sClaimCode;
                            item.sSettingKey = dvDefault[j].Row["SETTINGKEY"].ToString().Trim();
                            string sDefaultValue = dvDefault[j].Row["DEFAULT"].ToString().Trim();

                            #region Exception
                            // Only the final-claim-calculation key has its default overridden,
                            // depending on claim code and flags.
                            if(dvDefault[j].Row["SETTINGKEY"].ToInt32() ==(int)AddSettingDescription.Description.AddSetting_FinalClaimCalculation)
                            {
                                if(sClaimCode.Trim().ToUpper().Equals("PUBTRANS"))
                                {
                                    // For PUBTRANS the placeholder takes +GST_AMOUNT when GST is
                                    // on, giving
                                    // CURRENCY2+CURRENCY3+GST_AMOUNT=CURRENCY1;CURRENCY1=EMPLOYER_AMOUNT;.
                                    sDefaultValue= @"CURRENCY2+CURRENCY3{0}=CURRENCY1;CURRENCY1=EMPLOYER_AMOUNT;";
                                    sDefaultValue = string.Format(sDefaultValue, (bWithGst ? "+GST_AMOUNT" : string.Empty));
                                }
                                else if (bWithGst && !bWithSubClaim)
                                {
                                    // The GST formula applies when GST is on and either there are
                                    // no sub-claims or the claim is transport; otherwise the
                                    // template default stays.
                                    sDefaultValue = "CURRENCY1+GST_AMOUNT=EMPLOYER_AMOUNT;";
                                }
                                else if(bWithGst & bIsTransportClaim)
                                {
                                    sDefaultValue = "CURRENCY1+GST_AMOUNT=EMPLOYER_AMOUNT;";
                                }

                                // An empty formula means this key gets no setting row for this
                                // scheme.
                                if (string.IsNullOrEmpty(sDefaultValue.Trim())) continue;
                            }
                            #endregion

                            item.sSettingValue =sDefaultValue;
                            item.bApplyToAll = false;

                            adp.Insert(ref DbConn, item);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// One group-field column for a transport sub-code: which sub-claim it belongs to, its display
    /// name and the currency column it reads.
    /// </summary>
    public struct StructGroupField
    {
        public string ClaimCode;
        public string SubCode;
        public string GroupName;
        public string ColumnName;
    }

    /// <summary>
    /// Adds transport group fields: ERP on CURRENCY1, ERP GST on GST_AMOUNT only when GST is on,
    /// mileage on CURRENCY3 and parking on CURRENCY1, so three or four inserts.
    /// </summary>
    public void InsertGroupField(ref DbConnect dbConn, string sClaimCode,bool bWithGst)
    {
        ArrayList arrList = new ArrayList();

        StructGroupField sg = new StructGroupField();
        sg.ClaimCode = sClaimCode;
        sg.SubCode = "TRS_ERP";
        sg.ColumnName = "CURRENCY1";
        sg.GroupName = "ERP Amount";
        arrList.Add(sg);

        if (bWithGst)
        {
            // A new struct value is made for each entry; the list holds boxed copies, so entries
            // already added are not changed.
            sg = new StructGroupField();
            sg.ClaimCode = sClaimCode;
            sg.SubCode = "TRS_ERP";
            sg.ColumnName = "GST_AMOUNT";
            sg.GroupName = "ERP GST Amount";
            arrList.Add(sg);
        }

        sg = new StructGroupField();
        sg.ClaimCode = sClaimCode;
        sg.SubCode = "TRS_MIL";
        sg.ColumnName = "CURRENCY3";
        sg.GroupName = "Mileage Amount";
        arrList.Add(sg);
       
        sg = new StructGroupField();
        sg.ClaimCode = sClaimCode;
        sg.SubCode = "TRS_PAR";
        sg.ColumnName = "CURRENCY1";
        sg.GroupName = "Parking Amount";
        arrList.Add(sg);

        QuickSetupAdapter adp = new QuickSetupAdapter();
        // Each entry is inserted separately, and a failed insert does not stop the rest.
        foreach (StructGroupField grpField in arrList)
        {
            adp.InsertNewGroupFieldColumn(ref dbConn, grpField.ClaimCode, grpField.SubCode, grpField.GroupName,grpField.ColumnName);    
        }

              
    }
}
}
