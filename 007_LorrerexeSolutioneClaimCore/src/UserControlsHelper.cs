/*
 * Builds the per-field input controls for a claim grid row, reads values back out of them, and
 * writes audit records when a row is edited or deleted. A template XML file is loaded into a table
 * sorted by ColNum (GetTemplateFile), and its UseField values become the column list (GetColumns,
 * optionally extended by GeteClaimColumns). GetControl creates one control per field according to
 * its ControlTypeEnum. It uses caller-supplied delegates for list data, employee-table defaults,
 * travel-request adjustments and enablement. SetGetControlValue later reads each cell by control
 * position, or writes into it by finding a child whose ID starts with the same prefix that
 * GetControl built, so the two ID schemes must stay in step. AuditUpdate and AuditDelete compare
 * DataRow versions, label fields through GetColFriendlyName, and insert one header item plus one
 * detail item per field through the audit adapters.
 */
using Infragistics.WebUI.WebDataInput;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using Lorrerex.Misc.Utils;
using System.IO;
using WebMaskEdit = Lorrerex.eSolution.Controls.WebMaskEdit;
using WebNumericEdit = Lorrerex.eSolution.Controls.WebNumericEdit;
using WebCurrencyEdit = Lorrerex.eSolution.Controls.WebCurrencyEdit;
using WebControl = System.Web.UI.WebControls.WebControl;

namespace Lorrerex.eSolution.eClaim.Core
{
    public static class UserControlsHelper
    {
        public static string DefaultSingaporeCode { get; set; }        

        /// <summary>
        /// Format to express a HtmlControl Table Layout
        /// </summary>
        /// <param name="ht"></param>
        /// <param name="sId"></param>
        /// <param name="attr"></param>
        public static void FormatHtmlTable(HtmlTable ht, string sId, params object[] attr)
        {
            // Applies the shared grid layout: the given ID, full width, and the grid_table CSS
            // class.
            ht.ID = sId;
            ht.Width = "100%";
            ht.Attributes.Add("class", "grid_table");

            // Only attr[0] is read, and its ToString() becomes the inline style; any further
            // arguments are ignored.
            if (attr != null && attr.Length != 0)
            {
                ht.Attributes.Add("style", attr[0].ToString());
            }
        }

        /// <summary>
        /// Removes the HTML table.
        /// </summary>
        /// <param name="vControl">The v control.</param>
        /// <param name="sControlId">The s control id.</param>
        public static void RemoveHtmlTable(VStyleHolder vControl, string sControlId)
        {
            // The lookup goes through vControl's FindControl, and the result is removed only when
            // it is an HtmlTable; a missing ID, or a control of another type, leaves the tree
            // unchanged.
            HtmlTable htTable = vControl.FindControl(sControlId) as HtmlTable;
            if (htTable != null)
            {
                vControl.Controls.Remove(htTable);
            }
        }

        /// <summary>
        /// Determines whether a record with the specified id exists.
        /// </summary>
        /// <param name="dt">The data table.</param>
        /// <param name="sFieldName">Name of the s field.</param>
        /// <param name="id">The id.</param>
        /// <returns>
        /// <c>true</c> if the record exists; otherwise, <c>false</c>.
        /// </returns>
        public static bool RecordIsExists(DataTable dt, string sFieldName, int id)
        {
            // A null or empty table returns false without building a view.
            if (dt != null && dt.Rows.Count > 0)
            {
                DataView dv = new DataView(dt);
                // The filter compares the column to the number as a literal, e.g. sFieldName
                // "REC_NO" and id 15 give "REC_NO=15", so only rows whose value equals 15 count.
                dv.RowFilter = sFieldName + "=" + id;
                return (dv.Count > 0);
            }
            return false;
        }

        /// <summary>
        /// Determines whether [is expenses] [the specified s input].
        /// </summary>
        /// <param name="sInput">The s input.</param>
        /// <returns>
        /// <c>true</c> if [is expenses] [the specified s input]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsExpenses(string sInput)
        {
            // The comparison is case-insensitive, so "expenses" and "Expenses" both return true.
            return sInput.EqualsIgnoreCase("EXPENSES");
        }

        /// <summary>
        /// Gets the E claim columns.
        /// </summary>
        /// <param name="columns">The columns.</param>
        /// <returns></returns>
        public static List<string> GeteClaimColumns(ref List<string> columns, bool bIsTravelRequest, bool bIsTravelRequestDetail)
        {
            // Columns are added unless this is a travel request header, that is bIsTravelRequest
            // true with bIsTravelRequestDetail false. columns must be non-null. The same list
            // instance is returned; the null return leaves the list unchanged.
            if (!bIsTravelRequest || bIsTravelRequestDetail)
            {
                // These five are appended without a duplicate check, so a second call on the same
                // list repeats them; only MEDICAL_DATE is guarded.
                columns.Add("CYEAR");
                columns.Add("ALLW_DED_CODE");
                columns.Add("IS_ALLOWANCE");
                columns.Add("TRAVEL_REQ_TRANS_NO");
                columns.Add("EMPLOYER_AMOUNT");
                if (!columns.Contains("MEDICAL_DATE"))
                    columns.Add("MEDICAL_DATE");
                return columns;
            }
            return null;
        }

        /// <summary>
        /// Creates the image button.
        /// </summary>
        /// <param name="imgButton">The img button.</param>
        /// <param name="sButtonType">Type of the s button.</param>
        /// <param name="id">The id.</param>
        /// <param name="index">The index.</param>
        /// <param name="sExpensesCode">The s expenses code.</param>
        /// <param name="sExpDesc">The s exp desc.</param>
        /// <param name="imageButtonCommand">The image button command.</param>
        public static void CreateImageButton(ref ImageButton imgButton, string sButtonType, int id, int index, string sExpensesCode, string sExpDesc, CommandEventHandler imageButtonCommand)
        {
            // The comparison with "ADD" is case-sensitive, and any other type, including "add",
            // gets the delete image, style, text and argument.
            imgButton.ImageUrl = sButtonType.Equals("ADD") ? "~/App_Themes/Default/images/add_white.gif" : "~/App_Themes/Default/images/delete_white.png";
            imgButton.Attributes.Add("style", sButtonType.Equals("ADD") ? "width:16px;height:16px;float:left;margin:3px 2px 3px 5px;text-align:Left;vertical-align:middle;" : "width:14px;height:14px;float:left;margin:3px 2px 3px 5px;text-align:Left;vertical-align:middle;");
            // Runs $.blockUI() in the browser before the postback, which blocks the page until the
            // response reloads it.
            imgButton.OnClientClick = "javascript:$.blockUI();";
            imgButton.AlternateText = sButtonType.Equals("ADD") ? "Add New Row For " + sExpDesc : "Delete Row";
            imgButton.Command += imageButtonCommand;
            imgButton.CommandName = sButtonType;
            // ADD carries the expense code to the handler, while delete carries "id;index", e.g.
            // id 12 and index 3 give "12;3", which the handler must split on ';'.
            imgButton.CommandArgument = sButtonType.Equals("ADD") ? sExpensesCode : id + ";" + index;
        }

        /// <summary>
        /// Gets the template file.
        /// </summary>
        /// <param name="sTemplatePath">The s template path.</param>
        /// <returns></returns>
        public static DataTable GetTemplateFile(string sTemplatePath)
        {
            DataSet dsTemplate = new DataSet();
            // ReadXml throws if the path cannot be read; the first table it infers is the
            // template.
            dsTemplate.ReadXml(sTemplatePath);

            if (dsTemplate.Tables.Count > 0)
            {
                // Clone copies only the schema, so the first column's type can be changed to int
                // before any rows exist; a DataColumn's DataType cannot be changed once the table
                // holds data.
                DataTable myDataTable = dsTemplate.Tables[0].DefaultView.Table.Clone();
                myDataTable.Columns[0].DataType = typeof(int);
                foreach (DataRow dr in dsTemplate.Tables[0].Rows)
                {
                    DataRow newRow = myDataTable.NewRow();
                    // Assigning ItemArray converts each value to the new column types, so a
                    // non-numeric value in the first column throws here.
                    newRow.ItemArray = dr.ItemArray;
                    myDataTable.Rows.Add(newRow);
                }

                // ToTable materialises the view, so the returned table is a new table whose rows
                // are physically in ColNum order.
                myDataTable.DefaultView.Sort = "ColNum";
                return myDataTable.DefaultView.ToTable();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the columns.
        /// </summary>
        /// <param name="dtTemplateTable">The dt template table.</param>
        /// <param name="bGetEClaimColumn">if set to <c>true</c> [b get E claim column].</param>
        /// <param name="sModuleName">Name of the s module.</param>
        /// <param name="bIsTravelRequest">if set to <c>true</c> [b is travel request].</param>
        /// <returns></returns>
        public static List<string> GetColumns(DataTable dtTemplateTable, bool bGetEClaimColumn, string sModuleName, bool bIsTravelRequest, bool IsTravelRequestDetail)
        {
            List<string> TableColumns = null;

            if (dtTemplateTable != null)
            {
                // Each UseField is trimmed and upper-cased, e.g. " amount " becomes "AMOUNT"; a
                // null template leaves TableColumns null.
                TableColumns = dtTemplateTable.Rows.Cast<DataRow>().Select(dr => dr["UseField"].ToString().Trim().ToUpper()).ToList();
            }

            if (bGetEClaimColumn)
            {
                if (sModuleName.EqualsIgnoreCase("ECLAIM") || sModuleName.EqualsIgnoreCase("ETRAVEL"))
                {
                    // The return value is ignored because the list is extended in place; with a
                    // null template the list passed here is null, so bGetEClaimColumn requires a
                    // template.
                    GeteClaimColumns(ref TableColumns, bIsTravelRequest, IsTravelRequestDetail);
                }
            }

            return TableColumns;
        }

        /// <summary>
        /// Gets the drop down list data.
        /// </summary>
        /// <param name="dbConn">The db conn.</param>
        /// <param name="delMethod">The master adapter user control forms.</param>
        /// <param name="sCategory">The s category.</param>
        /// <param name="sMapCode">The s map code.</param>
        /// <returns></returns>
        public static DataView GetDropDownListData(ref DbConnect dbConn, Delegate delMethod, string sCategory, string sMapCode)
        {
            // The delegate is called late-bound with (DbConnect, category, map code) and its
            // result is cast to DataView. A signature mismatch fails only at run time, and
            // exceptions thrown inside the target arrive wrapped in TargetInvocationException.
            return (DataView)delMethod.DynamicInvoke(dbConn, sCategory, sMapCode);
        }

        /// <summary>
        /// Gets the control.
        /// </summary>
        /// <param name="dbConn">The db conn.</param>
        /// <param name="sEmpNo">The s emp no.</param>
        /// <param name="dr">The dr.</param>
        /// <param name="ctrlPty">The CTRL pty.</param>
        /// <param name="iUniqueId">The i unique id.</param>
        /// <param name="index">The index.</param>
        /// <param name="delGetListData">The del get list data.</param>
        /// <param name="delTravelReqUi">The del travel req UI.</param>
        /// <param name="delGetExp">The del get exp.</param>
        /// <param name="delGetControlStatus">The del get control status.</param>
        /// <param name="bDisabledFutureDate">if set to <c>true</c> [b disabled future date].</param>
        /// <returns></returns>
        public static WebControl[] GetControl(ref DbConnect dbConn, string sEmpNo, DataRow dr, ControlProperties ctrlPty, int iUniqueId, int index, Delegate delGetListData, Delegate delTravelReqUi, Delegate delGetExp, Delegate delGetControlStatus, bool bDisabledFutureDate = false)
        {
            // Three slots are returned: most types fill only slot 0, while the attachment type
            // fills all three, in the cell order that SetGetControlValue reads by position.
            WebControl[] wControl = new WebControl[3];

            // SUBCODE is optional; without that column the expense part of the ID is empty.
            string sExpensesCode = dr.Table.Columns.Contains("SUBCODE") ? dr["SUBCODE"].ToString() : string.Empty;
            // Example: FieldName "AMOUNT", SUBCODE "TX01", iUniqueId 5 and index 2 give
            // "AMOUNTTX015_2". Each type then adds its prefix, such as "txt". FindRowControl
            // relies on the "_" before the index.
            string sCtrlId = ctrlPty.FieldName.Trim() + sExpensesCode.Trim() + iUniqueId + "_" + index;

            // When FieldType is null no branch runs, so slot 0 stays empty.
            if (ctrlPty.FieldType != null)
            {
                switch ((ControlTypeEnum)ctrlPty.FieldType)
                {
                    case ControlTypeEnum.DropDown:
                        // The row must have a MEDICAL_CODE column; its trimmed value is the map
                        // code passed to the list delegate.
                        string sMapCode = dr["MEDICAL_CODE"].ToString().Trim();

                        DataTable dt1 = GetDropDownListData(ref dbConn, delGetListData, ctrlPty.CodeCategory, sMapCode).ToTable();

                        DropDownList ddl = new DropDownList();
                        ddl.ID = "ddl" + sCtrlId;
                        ddl.Attributes.Add("class", "SegoeUiLabel");
                        ddl.DataTextField = "Name";
                        ddl.DataValueField = "ID";
                        ddl.DataSource = Helper.TrimDt(dt1);
                        ddl.DataBind();
                        // The blank item is inserted after DataBind so it stays first. A
                        // SelectedIndex below 1 therefore means nothing was chosen, or the blank
                        // entry is selected.
                        ddl.Items.Insert(0, new ListItem("", ""));

                        string sValue = dr[ctrlPty.FieldName].ToString();

                        if (!string.IsNullOrEmpty(sValue))
                        {
                            ControlUtil.SelectByValue(ddl, sValue.Trim());
                        }

                        // The configured default applies only when the row value did not select a
                        // real item.
                        if (ddl.SelectedIndex < 1 && !string.IsNullOrEmpty(ctrlPty.DefaultValue))
                        {
                            ControlUtil.SelectByValue(ddl, ctrlPty.DefaultValue.Trim());
                        }

                        #region Trigger Change Currency Exchange Rate
                        if (ctrlPty.FieldName.EqualsIgnoreCase("CURRENCY_CODE"))
                        {
                            ddl.Attributes.Add("onchange", "CurrencyOnChangeValue(" + ddl.ClientID + ")");
                        }
                        #endregion

                        // The employee-table lookup runs only when the row had no stored value,
                        // and it can replace a selection made by DefaultValue.
                        if (delGetExp != null && !string.IsNullOrEmpty(ctrlPty.Expression) && string.IsNullOrEmpty(sValue))
                        {
                            // Expression has the form "TABLE.FIELD", e.g. "EMPLOYEE.DEPT_CODE"
                            // calls delGetExp with ("EMPLOYEE", "DEPT_CODE", sEmpNo) and then
                            // reads DEPT_CODE from the first returned row. GetExpressionTable in
                            // this class has that parameter shape.
                            string[] sExpression = ctrlPty.Expression.Split('.');

                            if (sExpression.Length > 1)
                            {
                                DataTable GetEmployeeTable = ((DataTable)delGetExp.DynamicInvoke(dbConn, sExpression[0].Trim(), sExpression[1].Trim(), sEmpNo));

                                if (GetEmployeeTable.Rows.Count > 0)
                                {
                                    string sFieldValue = GetEmployeeTable.Rows[0][ctrlPty.Expression.Split('.')[1].Trim()].ToString().Trim();
                                    ControlUtil.SelectByValue(ddl, sFieldValue.Trim());
                                }
                            }
                        }

                        // The travel-request hook runs after all selections above, so any changes
                        // it makes to the list are not overwritten by defaults.
                        if (delTravelReqUi != null)
                        {
                            delTravelReqUi.DynamicInvoke(dbConn, dr, ctrlPty, ddl, EClaimSession.SingaporeCountryCode);
                        }

                        wControl[0] = ddl;

                        break;

                    case ControlTypeEnum.Dollar:
                        WebCurrencyEdit txtCurr = new WebCurrencyEdit();
                        txtCurr.ID = "wne" + sCtrlId;
                        // Fixes the decimal separator to "." and removes the currency symbol, so
                        // the value shows as a plain number.
                        txtCurr.NumberFormat.CurrencyDecimalSeparator = ".";
                        txtCurr.NumberFormat.CurrencySymbol = "";

                        int minDecimal = 2;

                        if (ctrlPty.FieldName.Equals("EXG_RATE", StringComparison.CurrentCultureIgnoreCase))
                        {
                            // Exchange rates use the session's decimal setting when it is
                            // positive, and 7 otherwise; all other amounts use 2.
                            minDecimal = EClaimSession.ExgRateDecimalPoint > 0 ? EClaimSession.ExgRateDecimalPoint : 7;
                        }

                        // Enum.Parse accepts the numeric string, so minDecimal 7 becomes the
                        // MinDecimalPlaces value whose underlying number is 7.
                        txtCurr.MinDecimalPlaces = (MinDecimalPlaces)(Enum.Parse(typeof(MinDecimalPlaces), minDecimal.ToString(), true));
                        txtCurr.NullText = Helper.GenerateNullText(minDecimal);

                        if (dr != null && !string.IsNullOrEmpty(dr[ctrlPty.FieldName].ToString()))
                        {
                            txtCurr.Value = dr[ctrlPty.FieldName].ToString();
                        }

                        // When Value reads as NaN after the row value has been applied, the
                        // field's DefaultValue is used instead.
                        if (Double.IsNaN((double)txtCurr.Value))
                        {
                            txtCurr.Value = ctrlPty.DefaultValue;
                        }

                        wControl[0] = txtCurr;
                        break;

                    case ControlTypeEnum.Text:
                        TextBox txt = new TextBox();
                        txt.ID = "txt" + sCtrlId;

                        // Length drives both the input limit and the tooltip, e.g. 50 gives
                        // MaxLength 50 and "Max. Length: 50".
                        txt.MaxLength = ctrlPty.Length;
                        txt.Width = ctrlPty.Width;
                        txt.ToolTip = "Max. Length: " + ctrlPty.Length;

                        if (dr != null && !string.IsNullOrEmpty(dr[ctrlPty.FieldName].ToString()))
                        {
                            txt.Text = dr[ctrlPty.FieldName].ToString().Trim();
                        }

                        if (string.IsNullOrEmpty(txt.Text))
                        {
                            txt.Text = ctrlPty.DefaultValue;
                        }

                        if (delTravelReqUi != null)
                        {
                            delTravelReqUi.DynamicInvoke(dbConn, dr, ctrlPty, txt, EClaimSession.SingaporeCountryCode);
                        }

                        // This Enabled setting is later replaced by the result of
                        // delGetControlStatus at the end of the method.
                        txt.Enabled = ctrlPty.Editable;                        

                        wControl[0] = txt;
                        break;

                    case ControlTypeEnum.Date:
                        WebDateChooser wdc = new WebDateChooser();
                        wdc.ID = "wdc" + sCtrlId;
                        wdc.SkinID = "sknWebDateChooser";

                        #region Trigger Change Currency Exchange Rate
                        wdc.ClientSideEvents.InitializeDateChooser = "initDateChooser";
                        #endregion

                        // An empty stored value leaves the chooser blank. When dr is null, Value
                        // is not touched at all.
                        if (dr != null && string.IsNullOrEmpty(dr[ctrlPty.FieldName].ToString().Trim()))
                        {
                            wdc.Value = null;
                        }
                        else if (dr != null)
                        {
                            wdc.Value = dr[ctrlPty.FieldName].ToString().ToDateTime();
                        }

                        // Future dates are blocked only for MEDICAL_DATE and only when the caller
                        // passes bDisabledFutureDate.
                        if (bDisabledFutureDate && ctrlPty.FieldName.EqualsIgnoreCase("MEDICAL_DATE"))
                        {
                            wdc.MaxDate = DateTime.Today;                                                        
                        }

                        if (ctrlPty.FieldName.EqualsIgnoreCase("MEDICAL_DATE"))
                        {
                            wdc.Attributes.Add("onclick", "SetMedicalDateEvent(" + wdc.ClientID + ")");
                        }

                        wControl[0] = wdc;
                        break;

                    case ControlTypeEnum.SelectAttachFileForm:
                        FileUpload FileUpload1 = new FileUpload();
                        FileUpload1.ID = "FileUpload" + sCtrlId;

                        Label lbl = new Label();
                        lbl.ID = "lblFilePath_" + ctrlPty.FieldName + sCtrlId;

                        // Only the file name part of the stored value is kept, so any directory
                        // prefix in the row is dropped before display and storage.
                        string sPath = dr != null && !string.IsNullOrEmpty(dr[ctrlPty.FieldName].ToString()) ? System.IO.Path.GetFileName(dr[ctrlPty.FieldName].ToString()).Trim() : string.Empty;

                        if (!string.IsNullOrEmpty(sPath))
                        {
                            // Zipped attachments are served through Download2.aspx. The query
                            // carries a string with the folder, module, FileAttachUtil.Password
                            // and file name, encrypted with EncryptUtil.AesEncrypt. Other files
                            // are linked directly under xml_attachments with the name URL-escaped.
                            if (sPath.ToUpper().Contains(".ZIP"))
                            {
                                string fnInfo = "f=xml_attachments&m=" + "eClaim.New" + "&p=" + FileAttachUtil.Password + "&file=" + sPath;
                                string a = EncryptUtil.AesEncrypt(fnInfo);
                                lbl.Text = "<br/><a href='../../../Download2.aspx?" + System.Web.HttpUtility.HtmlAttributeEncode(a) + "' target=_blank>" + System.Web.HttpUtility.HtmlEncode(sPath) +"</a> ";
                            }
                            else
                            {
                                lbl.Text = "<br/><a href='../../xml_attachments/" + System.Web.HttpUtility.HtmlAttributeEncode(Uri.EscapeDataString(sPath)) + "' target=_blank>" + System.Web.HttpUtility.HtmlEncode(sPath) + "</a> ";
                            }
                        }

                        // The hidden textbox holds the stored file name, which SetGetControlValue
                        // returns when no new file is posted.
                        TextBox txt1 = new TextBox { Text = sPath, Visible = false };

                        wControl[0] = FileUpload1;
                        wControl[1] = lbl;
                        wControl[2] = txt1;
                        break;

                    case ControlTypeEnum.Time:
                        WebMaskEdit wME = new WebMaskEdit();
                        wME.MaxLength = 5;
                        // Input is masked to "##:##" with a maximum of 5 characters, and DataMode
                        // DisplayText makes the value the text as displayed.
                        wME.InputMask = "##:##";
                        wME.DisplayMode = MaskDisplayMode.Raw;
                        wME.DataMode = MaskDataMode.DisplayText ;
                        wME.ToolTip = "e.g 13:59";
                        wME.CssClass = "c-component";
                        wME.Width = 50;
                        wME.AutoPostBack = false;
                        
                        wME.ID = "wme" + sCtrlId;

                        #region Trigger Change Currency Exchange Rate
                        wME.ClientSideEvents.ValueChange = "textBoxChanged";
                        #endregion

                        if (dr != null && !string.IsNullOrEmpty(dr[ctrlPty.FieldName].ToString()))
                        {
                            wME.Value = dr[ctrlPty.FieldName].ToString().Trim();
                        }

                        // Any value that converts to zero time is replaced by DefaultValue, so a
                        // stored "00:00" also shows the default.
                        if (wME.Value.ToTime() == TimeSpan.Zero)
                        {
                            wME.Value = ctrlPty.DefaultValue;
                        }

                        wControl[0] = wME;
                        break;

                    case ControlTypeEnum.Numeric:
                        WebNumericEdit wNE = new WebNumericEdit();
                        // Numeric and Dollar controls share the "wne" prefix, so only the field
                        // name distinguishes their IDs.
                        wNE.ID = "wne" + sCtrlId;

                        if (dr != null && !string.IsNullOrEmpty(dr[ctrlPty.FieldName].ToString()))
                        {
                            wNE.Value = dr[ctrlPty.FieldName].ToString().Trim();
                        }

                        if (Double.IsNaN((double)wNE.Value))
                        {
                            wNE.Value = ctrlPty.DefaultValue;
                        }

                        wControl[0] = wNE;
                        break;

                    case ControlTypeEnum.ReadOnly:
                        Label lblReadOnly = new Label();

                        // "Auto Calc" shows when the row has no value. Otherwise the value is
                        // rounded to two places and formatted, e.g. "7.5" shows as "7.50". This
                        // label gets no ID.
                        lblReadOnly.Text = "Auto Calc";

                        if (dr != null && !string.IsNullOrEmpty(dr[ctrlPty.FieldName].ToString()))
                        {
                            lblReadOnly.Text = string.Format("{0:0.00}", Math.Round(dr[ctrlPty.FieldName].ToString().ToDouble(), 2));
                        }

                        wControl[0] = lblReadOnly;
                        break;

                    case ControlTypeEnum.CheckBox:
                        CheckBox checkBox = new CheckBox();
                        checkBox.ID = "chk" + sCtrlId;

                        if (dr != null && !string.IsNullOrEmpty(dr[ctrlPty.FieldName].ToString()))
                        {
                            // Only "TRUE" or "YES", in any case, tick the box; any other value
                            // leaves it unticked.
                            checkBox.Checked = dr[ctrlPty.FieldName].ToString().Equals("TRUE", StringComparison.CurrentCultureIgnoreCase) || dr[ctrlPty.FieldName].ToString().Equals("YES", StringComparison.CurrentCultureIgnoreCase);
                        }

                        wControl[0] = checkBox;
                        break;

                    case ControlTypeEnum.AutoRunningNumber:
                        Label lblRunningNumber = new Label();
                        lblRunningNumber.ID = "lblRn" + sCtrlId;

                        if (dr != null)
                        {
                            // The number is the row's 1-based position in its own table, e.g. the
                            // third row shows "3".
                            int iOrder = dr.Table.Rows.IndexOf(dr);
                            lblRunningNumber.Text = (iOrder + 1).ToString();
                        }

                        wControl[0] = lblRunningNumber;
                        break;
                }
            }

            // Every control's enablement is finally decided by delGetControlStatus for the
            // session's travel expense code, this row's SUBCODE and the field. Only slot 0 is
            // affected, and this overrides Enabled values set above.
            wControl[0].Enabled = (bool)delGetControlStatus.DynamicInvoke(dbConn, EClaimSession.TravelExpCode, sExpensesCode, ctrlPty.FieldName);

            return wControl;
        }

        /// <summary>
        /// Sets the get control value.
        /// </summary>
        /// <param name="iRowIndex">Index of the i row.</param>
        /// <param name="sTransNo">The s trans no.</param>
        /// <param name="ctrlPty">The CTRL pty.</param>
        /// <param name="td">The td.</param>
        /// <param name="objValue">The obj value.</param>
        /// <param name="objInputValue">The obj input value.</param>
        /// <param name="sExpCode">The s exp code.</param>
        /// <param name="iUniqueId">The i unique id.</param>
        /// <param name="vEventType">Type of the v event.</param>
        public static void SetGetControlValue(int iRowIndex, string sTransNo, ControlProperties ctrlPty, HtmlTableCell td, ref object objValue, object objInputValue, string sExpCode, int iUniqueId, VStyleEventType vEventType)
        {
            // Get mode reads the control at a fixed position in td. Set mode searches td by the ID
            // prefix built here plus "_", matching the index suffix from GetControl.
            string sFieldName = ctrlPty.FieldName.Trim();
            string sCtrlId = sFieldName + sExpCode.Trim() + iUniqueId;

            // sFieldType is parsed by name, ignoring case; a name that is not in ControlTypeEnum
            // throws here.
            switch ((ControlTypeEnum)(Enum.Parse(typeof(ControlTypeEnum), ctrlPty.sFieldType, true)))
            {
                case ControlTypeEnum.Dollar:
                    if (vEventType == VStyleEventType.Get)
                    {
                        WebCurrencyEdit txt = td.Controls[0] as WebCurrencyEdit;

                        if (txt != null)
                        {
                            objValue = txt.Value;
                        }

                        // NaN becomes 0. If the cell holds no currency control, the caller's
                        // incoming objValue is used unchanged.
                        if (double.IsNaN(objValue.ToDouble()))
                        {
                            objValue = 0;
                        }

                        if (!sFieldName.EqualsIgnoreCase("EXG_RATE"))
                        {
                            // Amounts are rounded to two places, e.g. 10.456 becomes 10.46.
                            // EXG_RATE instead returns the control's text, so all entered decimals
                            // are kept.
                            objValue = Math.Round(objValue.ToDouble(), 2);
                        }
                        else
                        {
                            if(txt != null)
                            objValue = txt.Text;
                        }
                    }
                    else
                    {
                        if (objInputValue != null)
                        {
                            WebCurrencyEdit txt = FindRowControl(td, "wne" + sCtrlId) as WebCurrencyEdit;

                            if (txt != null)
                            {
                                // Set mode never overwrites an exchange rate; only other currency
                                // fields take the incoming number.
                                if (!sFieldName.EqualsIgnoreCase("EXG_RATE"))
                                {
                                    txt.Value = objInputValue.ToDouble();
                                }
                            }
                        }
                    }
                    break;

                case ControlTypeEnum.Text:
                    if (vEventType == VStyleEventType.Get)
                    {
                        objValue = ((TextBox)td.Controls[0]).Text.Trim();
                    }
                    else
                    {
                        TextBox txt = FindRowControl(td, "txt" + sCtrlId) as TextBox;

                        if (txt != null)
                        {
                            // objInputValue must be non-null here, since ToString is called on it
                            // directly.
                            txt.Text = objInputValue.ToString().Trim();
                        }
                    }
                    break;

                case ControlTypeEnum.DropDown:

                    if (vEventType == VStyleEventType.Get)
                    {
                        // The blank first item inserted by GetControl yields an empty string.
                        objValue = ((DropDownList)td.Controls[0]).SelectedItem.Value;
                    }
                    else
                    {
                        DropDownList ddl = FindRowControl(td, "ddl" + sCtrlId) as DropDownList;

                        if (ddl != null)
                        {
                            ControlUtil.SelectByValue(ddl, objInputValue.ToString().Trim());
                        }
                    }
                    break;

                case ControlTypeEnum.Date:
                    if (vEventType == VStyleEventType.Get)
                    {
                        objValue = ((WebDateChooser)td.Controls[0]).Value;

                        //#TW0048520 - document date must be always in datatime type.
                        objValue = objValue.ToDateTime() != DateTime.MinValue ? objValue : DateTime.Now;
                    }
                    else
                    {
                        WebDateChooser wdc = FindRowControl(td, "wdc" + sCtrlId) as WebDateChooser;

                        if (wdc != null)
                        {
                            // Input that does not convert to a date clears the chooser instead of
                            // storing DateTime.MinValue.
                            wdc.Value = (objInputValue.ToDateTime() != DateTime.MinValue ? objInputValue.ToString() : null);
                        }
                    }
                    break;

                case ControlTypeEnum.Time:
                    if (vEventType == VStyleEventType.Get)
                    {
                        string _val = ((WebMaskEdit)td.Controls[0]).Value.ToString();
                        // An empty mask reports just ":", which is returned as an empty string.
                        objValue = _val.Trim().Equals(":") ? string.Empty : _val;
                    }
                    else
                    {
                        WebMaskEdit wmc = FindRowControl(td, "wme" + sCtrlId) as WebMaskEdit;

                        if (wmc != null)
                        {
                            wmc.Value = objInputValue.ToString().Trim();
                        }
                    }
                    break;

                case ControlTypeEnum.Numeric:
                    if (vEventType == VStyleEventType.Get)
                    {
                        objValue = ((WebNumericEdit)td.Controls[0]).Value;
                        // The numeric value is returned as an int through ToInt, not as the
                        // control's raw value.
                        objValue = objValue.ToInt();
                    }
                    else
                    {
                        WebNumericEdit wne = FindRowControl(td, "wne" + sCtrlId) as WebNumericEdit;

                        if (wne != null)
                        {
                            wne.Value = objInputValue.ToString().Trim();
                        }
                    }
                    break;

                case ControlTypeEnum.SelectAttachFileForm:
                    {
                        // The label and hidden textbox are read by position, so the cell must hold
                        // exactly the FileUpload, label and textbox order that GetControl
                        // returned.
                        Label lbl = (Label)td.Controls[1];
                        TextBox txt1 = (TextBox)td.Controls[2];

                        if (vEventType == VStyleEventType.Get)
                        {
                            FileUpload fu = (FileUpload)td.Controls[0];
                            if (fu.PostedFile != null && !String.IsNullOrEmpty(fu.PostedFile.FileName))
                            {
                                // Uploads of 4194304 bytes or more are not saved. In that case
                                // objValue keeps the value the caller passed in, and the label and
                                // textbox are unchanged.
                                if (((FileUpload)(td.Controls[0])).PostedFile.ContentLength < 4194304)
                                {
                                    string dir = System.Web.HttpContext.Current.Server.MapPath("../../xml_attachments/");
                                    string sFileName = System.IO.Path.GetFileName(((FileUpload)(td.Controls[0])).PostedFile.FileName);
                                    string ext = Path.GetExtension(sFileName);
                                    // The stored name is the transaction number, an underscore,
                                    // the base name with special characters removed, and the
                                    // original extension, e.g. sTransNo "TR100" and "receipt.pdf"
                                    // give "TR100_receipt.pdf".
                                    sFileName = sTransNo + "_" + Path.GetFileNameWithoutExtension(sFileName).RemoveAllSpecialCharacters() + ext;

                                    if (!string.IsNullOrEmpty(sFileName))
                                    {
                                        // An existing file with the same name is deleted so the
                                        // new upload replaces it.
                                        if (File.Exists(dir + sFileName))
                                        {
                                            System.IO.File.Delete(dir + sFileName);
                                        }
                                    }

                                    if (sFileName.Length > 50)
                                    {
                                        // Long names are cut so the result is exactly 50
                                        // characters with the extension kept, e.g. ".pdf" keeps
                                        // the first 46 characters followed by ".pdf".
                                        sFileName = System.IO.Path.GetFileName(sFileName).Substring(0, 50 - ext.Length) + ext;
                                    }

                                    string sTargetFile = sFileName;
                                    string sTargetZipFile = Path.GetFileNameWithoutExtension(sFileName) + ".zip";
                                    string m_pFilepath = Path.Combine(dir, sTargetFile);
                                    string m_pZipfile = Path.Combine(dir, sTargetZipFile);
                                    bool isErrorOccured = false;

                                    try
                                    {
                                        ((FileUpload)(td.Controls[0])).PostedFile.SaveAs(m_pFilepath);
                                        // When Upload returns true the flag is set: the
                                        // uncompressed copy is then deleted and the zip name is
                                        // stored. Any exception from saving or uploading is
                                        // swallowed and leaves the flag false, so the plain file
                                        // name is stored.
                                        if (FileAttachUtil.Upload(m_pFilepath, m_pZipfile, FileAttachUtil.Password, true))
                                        {
                                            isErrorOccured = true;
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }

                                    if (isErrorOccured)
                                    {
                                        try
                                        {
                                            System.IO.File.Delete(m_pFilepath);
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }

                                    // The stored value is always a bare file name, the zip name or
                                    // the plain name, so the links built below and in GetControl
                                    // resolve it relative to xml_attachments.
                                    objValue = System.IO.Path.GetFileName(isErrorOccured ? sTargetZipFile : sFileName); //#TW0058682 - removing path prefix here (same as below which is not given the full path)
                                    if (objValue != null)
                                    {
                                        string sPath = objValue.ToString().Trim();
                                        if (sPath.ToUpper().Contains(".ZIP"))
                                        {
                                            string fnInfo = "f=xml_attachments&m=" + "eClaim.New" + "&p=" + FileAttachUtil.Password + "&file=" + sPath;
                                            string a = EncryptUtil.AesEncrypt(fnInfo);
                                            lbl.Text = "<br/><a href='../../../Download2.aspx?" + System.Web.HttpUtility.HtmlAttributeEncode(a) + "' target=_blank>" + System.Web.HttpUtility.HtmlEncode(sPath) + "</a> ";
                                        }
                                        else
                                        {
                                            lbl.Text = "<br/><a href='../../xml_attachments/" + System.Web.HttpUtility.HtmlAttributeEncode(Uri.EscapeDataString(sPath)) + "' target=_blank>" + System.Web.HttpUtility.HtmlEncode(sPath) + "</a> ";
                                        }
                                        // Updating the hidden textbox makes later reads without a
                                        // new upload return this new name.
                                        txt1.Text = sPath;
                                    }
                                }
                            }
                            else
                            {
                                objValue = !string.IsNullOrEmpty(txt1.Text) ? txt1.Text.Trim() : string.Empty;
                            }
                        }
                        else
                        {
                            // Set mode does not change the attachment; like Get without a posted
                            // file, it reports the stored name.
                            objValue = !string.IsNullOrEmpty(txt1.Text) ? txt1.Text.Trim() : string.Empty;
                        }
                    }
                    break;

                case ControlTypeEnum.ReadOnly:
                    if (vEventType == VStyleEventType.Get)
                    {
                        objValue = ((Label)td.Controls[0]).Text.Trim();
                    }
                    else
                    {
                        // The label is found by ID prefix, so only labels whose ID follows that
                        // prefix pattern are updated.
                        Label lbl = FindRowControl(td, "lbl" + sCtrlId) as Label;

                        if (lbl != null)
                        {
                            lbl.Text = objInputValue.ToString().Trim();
                        }
                    }
                    break;

                case ControlTypeEnum.CheckBox:
                    if (vEventType == VStyleEventType.Get)
                    {
                        objValue = ((CheckBox)td.Controls[0]).Checked;
                    }
                    else
                    {
                        CheckBox cb = FindRowControl(td, "chk" + sCtrlId) as CheckBox;

                        if (cb != null)
                        {
                            // Set mode ignores objInputValue and only labels the box "Yes" or "No"
                            // from its current checked state.
                            cb.Text = cb.Checked ? "Yes" : "No";
                        }
                    }
                    break;

                case ControlTypeEnum.AutoRunningNumber:
                    // The running number is iRowIndex exactly as passed, without the +1 that
                    // GetControl adds.
                    string sRn = iRowIndex.ToString();

                    if (vEventType == VStyleEventType.Get)
                    {
                        objValue = sRn;
                    }
                    else
                    {
                        Label lbl = td.Controls[0] as Label;

                        if (lbl != null)
                        {
                            lbl.Text = sRn;
                        }
                    }
                    break;

                default:
                    // Types with no case of their own are read as a TextBox at position 0, in both
                    // modes.
                    objValue = ((TextBox)td.Controls[0]).Text.Trim();
                    break;
            }
        }
        private static Control FindRowControl(HtmlTableCell td, string sIdPrefix)
        {
            // Only direct children of the cell are searched, and the first match wins. For
            // example, the prefix "txtAMOUNTTX015" matches "txtAMOUNTTX015_2", and the required
            // "_" keeps it from matching "txtAMOUNTTX0151_2".
            foreach (Control c in td.Controls)
            {
                if (c.ID != null && c.ID.StartsWith(sIdPrefix + "_"))
                {
                    return c;
                }
            }
            return null;
        }

        public static int? GetRecordOrderingId(string sSubCode, DataTable dtTravelExp)
        {
            // An empty or null code returns null without querying the table.
            if (!String.IsNullOrEmpty(sSubCode))
            {
                DataView dv = new DataView(dtTravelExp);
                // The expense code is quoted as a string literal in the filter, and ORDERING is
                // taken from the first matching row.
                dv.RowFilter = "EXPENSES_CODE='" + sSubCode + "'";

                if (dv.Count > 0)
                {
                    return (dv[0]["ORDERING"].ToInt());
                }
            }
            return null;
        }
        #region New Method
        public static string GetColFriendlyName(DataTable dtTemplate, string sColName)
        {
            if (dtTemplate != null)
            {
                DataView dv = new DataView(dtTemplate);
                // The column name is trimmed and matched against the template's UseField, and
                // HeaderText of the first match is the label. An empty result means the column is
                // not in the template, which AuditDelete uses to skip that column.
                dv.RowFilter = "UseField = '" + sColName.Trim() + "'";

                if (dv.Count > 0)
                {
                    return (dv[0].Row["HeaderText"].ToString().Trim());
                }
            }
            return string.Empty;
        }

        public static void AuditUpdate(ref DbConnect dbConn, string sLoginUser, string sModule, DataTable dataAdapter, DataTable dtTemplate, AuditDETItem itmAuditDet, int iIndex)
        {
            // ModifiedOriginal returns the rows that were edited; each value is then read
            // explicitly in its Original or Current version.
            DataRow[] modifiedRows = dataAdapter.Select(null, null, DataViewRowState.ModifiedOriginal);
            DataRow[] originalRows = dataAdapter.Select(null, null, DataViewRowState.OriginalRows);

            for (int i = 0; i < modifiedRows.Length; i++)
            {
                // iIndex is a position in the modified-rows array, not in the table. Only that row
                // is audited, and only when its original STATUS is above 0.
                if ((i == iIndex) && modifiedRows[i]["STATUS", DataRowVersion.Original].ToInt() > 0)
                {
                    GenericList<AuditDTLItem> audit_Detail = new GenericList<AuditDTLItem>();

                    string sEmpNo = modifiedRows[i]["EMPCODE", DataRowVersion.Original].ToString().Trim();
                    string sRecordId = modifiedRows[i]["REC_ID", DataRowVersion.Original].ToString().Trim();

                    if (!string.IsNullOrEmpty(sRecordId))
                    {
                        // The key is the rightmost nine characters of REC_ID as an int, e.g.
                        // "REC000000123" gives 123.
                        int iKey_Id = sRecordId.Right(9).ToInt32();

                        for (int i2 = 0; i2 < modifiedRows[i].ItemArray.Length; i2++)
                        {
                            // Old and new values are compared as trimmed strings, so a change in
                            // surrounding whitespace alone produces no detail.
                            string sOldValue = modifiedRows[i][i2, DataRowVersion.Original].ToString().Trim();
                            string sNewValue = modifiedRows[i][i2, DataRowVersion.Current].ToString().Trim();

                            if (!String.Equals(sOldValue, sNewValue))
                            {
                                string sField = modifiedRows[i].Table.Columns[i2].ColumnName;

                                // Columns missing from the template are still recorded, with an
                                // empty field label.
                                AuditDTLItem itmDtl = new AuditDTLItem { NewValue = sNewValue, OldValue = sOldValue, Field = UserControlsHelper.GetColFriendlyName(dtTemplate, sField) };
                                audit_Detail.Add(itmDtl);
                            }
                        }

                        if (audit_Detail.Any())
                        {
                            itmAuditDet.UserId = sLoginUser;
                            itmAuditDet.KeyId = iKey_Id;
                            itmAuditDet.EmpCode = sEmpNo;
                            itmAuditDet.Date = DateTime.Now.Date;
                            itmAuditDet.Time = DateTime.Now.ToString("HH:mm:ss");
                            itmAuditDet.Period = DateTime.Now.ToString("yyyyMM");
                            itmAuditDet.Category = sModule;
                            // itmAuditDet belongs to the caller and is modified here; Operation is
                            // appended to, so passing the same item again appends the record ID a
                            // second time.
                            itmAuditDet.Operation += sRecordId;

                            // The header is inserted first because its returned transaction number
                            // is stamped onto every detail item before the details are inserted.
                            int iTRNNo = AuditDETAdapter.Instance.Insert(ref dbConn, false, itmAuditDet);

                            if (audit_Detail.Count > 0)
                            {
                                foreach (AuditDTLItem audit_Dtl in audit_Detail)
                                {
                                    audit_Dtl.TRNNo = iTRNNo;
                                    AuditDTLAdapter.Instance.Insert(ref dbConn, false, audit_Dtl);
                                }
                            }
                        }
                    }
                }
            }
        }

        public static void AuditDelete(ref DbConnect dbConn, string sLoginUser, string sModule, DataTable dataAdapter, DataTable dtTemplate, AuditDETItem itmAuditDet, int iIndex, bool ignoreDraft)
        {
            DataRow[] originalRows = dataAdapter.Select(null, null, DataViewRowState.OriginalRows);
            int iRow = iIndex;
            // An added row is used as is. Otherwise the same row object is located among the
            // original-version rows, since Select returns the table's own DataRow objects.
            DataRow dr = (dataAdapter.Rows[iRow].RowState == DataRowState.Added) ? dataAdapter.Rows[iRow] : originalRows[Array.IndexOf(originalRows, dataAdapter.Rows[iRow])];

            if (dr != null)
            {
                // ignoreDraft audits the row regardless of STATUS; otherwise only rows with STATUS
                // above 0 are recorded.
                if (ignoreDraft || (dr["STATUS"].ToInt() > 0))
                {
                    GenericList<AuditDTLItem> audit_Detail = new GenericList<AuditDTLItem>();

                    string sEmpNo = dr["EMPCODE"].ToString().Trim();
                    string sRecordId = dr["REC_ID"].ToString().Trim();
                    string sTransNo = dr["TRANS_NO"].ToString().Trim();
                    int iKey_Id = sRecordId.Right(9).ToInt32();

                    foreach (DataColumn dc in dr.Table.Columns)
                    {
                        string sColValue = dr[dc.ColumnName].ToString().Trim();

                        if (!string.IsNullOrEmpty(sColValue))
                        {
                            string sColName = UserControlsHelper.GetColFriendlyName(dtTemplate, dc.ColumnName);

                            if (!string.IsNullOrEmpty(sColName))
                            {
                                // Exclusion is by the template label, not the column name. Each
                                // recorded field has its value as OldValue and an empty NewValue.
                                if (!sColName.EqualsIgnoreCase("EMPLOYEE_AMOUNT") && !sColName.EqualsIgnoreCase("AMENDED_BY"))
                                {
                                    AuditDTLItem itmDtl = new AuditDTLItem { NewValue = "", OldValue = sColValue, Field = sColName };
                                    audit_Detail.Add(itmDtl);
                                }
                            }
                        }
                    }

                    if (audit_Detail.Any())
                    {
                        itmAuditDet.UserId = sLoginUser;
                        itmAuditDet.KeyId = iKey_Id;
                        itmAuditDet.EmpCode = sEmpNo;
                        itmAuditDet.Date = DateTime.Now.Date;
                        itmAuditDet.Time = DateTime.Now.ToString("HH:mm:ss");
                        itmAuditDet.Period = DateTime.Now.ToString("yyyyMM");
                        itmAuditDet.Category = sModule;
                        // Deletions append TRANS_NO to Operation, while AuditUpdate appends
                        // REC_ID; the caller's item is modified as in AuditUpdate.
                        itmAuditDet.Operation += sTransNo;

                        int iTRNNo = AuditDETAdapter.Instance.Insert(ref dbConn, false, itmAuditDet);

                        if (audit_Detail.Count > 0)
                        {
                            foreach (AuditDTLItem audit_Dtl in audit_Detail)
                            {
                                audit_Dtl.TRNNo = iTRNNo;
                                AuditDTLAdapter.Instance.Insert(ref dbConn, false, audit_Dtl);
                            }
                        }
                    }
                }
            }
        }

        public static DataTable GetExpressionTable(ref DbConnect DbConn, string sTable, string sFieldName, string sEmpNo)
        {
            string sWhere = "";
            DataTable dtableResult = null;
            Dictionary<string, object> paramList = new Dictionary<string, object>();

            // A query is built only for the EMPLOYEE table and a field name that is a plain
            // identifier, e.g. "DEPT_CODE" passes while "DEPT CODE" or "A;B" do not. Any other
            // input returns null.
            if (sTable != null && sTable == "EMPLOYEE" && !string.IsNullOrEmpty(sFieldName) && Regex.IsMatch(sFieldName, "^[A-Za-z_][A-Za-z0-9_]*$"))
            {
                paramList.Add("EMP_NO", sEmpNo);
                // The field name is concatenated into the SQL after the regex check, while the
                // employee number is bound as a parameter using the connection's ParamSyntax
                // prefix.
                sWhere += "SELECT " + sFieldName + " FROM " + sTable + " WHERE EMP_NO = " + DbConn.ParamSyntax + "EMP_NO";
            }

            if (!string.IsNullOrEmpty(sWhere) && (DbConn.OpenTable(sWhere, false, sTable, paramList)))
            {
                // OpenTable loads the result into dbDataSet under the table name; when it returns
                // false the method returns null.
                dtableResult = DbConn.dbDataSet.Tables[sTable];
            }
            return dtableResult;
        }        
        #endregion
    }
}
