/*
 * Builds the ASP.NET controls for one claim-grid cell from a data row and its field settings, and
 * later reads values out of those controls or writes values into them. GetColumns collects field
 * names from a template table, and GetClaimColumns appends fixed claim and audit columns to that
 * list. GetControl switches on FieldType to create up to three controls. It calls caller-supplied
 * delegates for list data (through GetDropDownListData), travel-request tweaks and final
 * enablement. SetGetControlValue parses FieldType into ControlMode and either reads the cell's
 * controls by position or finds a control by ID prefix and writes to it. Attachment names carry
 * over between requests in Session, keyed by field name plus row index.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Claim.Core;
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.Claim.Web.Controls
{
    /// <summary>
    /// All members are static, so the helper is called without an instance even though it derives
    /// from ControlBagePage.
    /// </summary>
    public class ControlHelper : ControlBagePage
    {
        public static List<string> GetColumns(DataTable dtTemplate, bool bGetEClaimColumn, string module, bool isTravelRequest = false, bool isTravelRequestDetail = false)
        {
            // A null template yields an empty list here, so the result then holds only the columns
            // that GetClaimColumns adds.
            List<string> columns = new List<string>();
            if (dtTemplate != null)
            {
                // Each template row's UseField value, passed through ToTrimUp, becomes one column
                // name, in row order.
                columns = dtTemplate.Rows.Cast<DataRow>().Select(dr => dr["UseField"].ToTrimUp()).ToList();
            }
            // The list is changed in place through ref, so the returned value is not needed here.
            GetClaimColumns(ref columns, isTravelRequest, isTravelRequestDetail);
            return columns;
        }

        /// <summary>
        /// Appends to the caller's list and returns that same list. The claim-detail block runs for
        /// normal claims and for travel-request detail rows. For example, isTravelRequest true with
        /// isTravelRequestDetail false adds only the four audit columns.
        /// </summary>
        public static List<string> GetClaimColumns(ref List<string> columns, bool isTravelRequest, bool isTravelRequestDetail)
        {
            if (!isTravelRequest || isTravelRequestDetail)
            {
                // These five names are added without a duplicate check, unlike MEDICAL_DATE and
                // the audit columns, which are added only when the list lacks them. List.Contains
                // compares case-sensitively.
                columns.Add("CYEAR");
                columns.Add("ALLW_DED_CODE");
                columns.Add("IS_ALLOWANCE");
                columns.Add("TRAVEL_REQ_TRANS_NO");
                columns.Add("EMPLOYER_AMOUNT");
                if (!columns.Contains("MEDICAL_DATE"))
                    columns.Add("MEDICAL_DATE");
            }
            if (!columns.Contains("SUBMITTED_DATETIME"))
                    columns.Add("SUBMITTED_DATETIME");
            if (!columns.Contains("SUBMITTED_BY"))
                columns.Add("SUBMITTED_BY");
            if (!columns.Contains("MODIFIED_DATETIME"))
                columns.Add("MODIFIED_DATETIME");
            if (!columns.Contains("MODIFIED_BY"))
                columns.Add("MODIFIED_BY");

            return columns;
        }

        /// <summary>
        /// The delegate is called through DynamicInvoke with category, map code and a parameter
        /// dictionary, in that order. It must return a DataView or the cast throws. Exceptions
        /// raised inside the delegate arrive wrapped in TargetInvocationException.
        /// </summary>
        public static DataView GetDropDownListData(Delegate method, string category, string mapCode, string empNo, string transNo)
        {
            var parameters = new Dictionary<string, object>
            {
                {"EmpNo", empNo},
                {"TransNo", transNo}
            };
            DataView dvData = (DataView)method.DynamicInvoke(new object[] { category, mapCode, parameters });

            return dvData;
        }

        public static WebControl[] GetControl(string controlId, string empNo, DataRow dr, ControlPropertiesItem item, int uniqueId, int index, Delegate getList, Delegate travelRequestUi, Delegate getExpression, Delegate setControlStatus, ClaimToken claimToken, SignInToken signInToken, DataTable expressionTable)
        {
            // Slot 0 always holds the main control. Only attachment fields fill slots 1 and 2.
            WebControl[] wcs = new WebControl[3];
            // SUBCODE is optional. Without that column an empty sub type is passed to
            // setControlStatus.
            string subType = dr.Table.Columns.Contains("SUBCODE") ? dr["SUBCODE"].ToString() : string.Empty;
            // The ID combines control ID, field name and row index. For example, "grd", "AMOUNT"
            // and 3 give "grd_AMOUNT_3".
            string ctlKeyId = controlId + "_" + item.FieldName + "_" + index.ToString(CultureInfo.InvariantCulture);
            switch (item.FieldType)
            {
                case "DropDown":
                    // The row must contain MEDICAL_CODE and TRANS_NO columns, because the DataRow
                    // indexer throws on a missing column.
                    var mapCode = dr["MEDICAL_CODE"].ToTrim();
                    // ToTable copies the delegate's rows into a new table, so the sort applied
                    // below works on that copy.
                    var dvData = GetDropDownListData(getList, item.Category, mapCode, empNo,
                        dr["TRANS_NO"].ToTrim()).ToTable().DefaultView;
                    DropDownList ddl = new DropDownList { ID = ctlKeyId, Enabled = item.Editable };
                    // The blank first item means SelectedIndex 0 counts as nothing chosen, which
                    // the default check further down relies on.
                    var item1 = new ListItem("", "");
                    ddl.Items.Add(item1);

                    string codeCol = "CODE";
                    string descCol = "DESC";
                    if (dvData != null && dvData.Count > 0)
                    {
                        // The sField/sHeading column pair wins over sEmpID/sEmpName. If neither is
                        // present, CODE/DESC is used.
                        if (dvData.Table.Columns.IndexOf("sField") != -1)
                        {
                            codeCol = "sField";
                            descCol = "sHeading";
                        }
                        else if (dvData.Table.Columns.IndexOf("sEmpID") != -1)
                        {
                            codeCol = "sEmpID";
                            descCol = "sEmpName";
                        }

                        // Items are ordered by description text, not by code.
                        dvData.Sort = descCol;
                        for (int j = 0; j < dvData.Count; j++)
                        {
                            // The display text combines code and description according to the
                            // user's DdlCodeLayout, while the item value stays the trimmed code.
                            string itemText = WebUtil.GetDdlText(Misc.Extensions.ToTrim(dvData[j].Row[codeCol]), Misc.Extensions.ToTrim(dvData[j].Row[descCol]), signInToken.DdlCodeLayout);
                            item1 = new ListItem(itemText, dvData[j].Row[codeCol].ToTrim());
                            ddl.Items.Add(item1);
                        }
                    }

                    string v = dr[item.FieldName].ToTrim();
                    if (!string.IsNullOrEmpty(v))
                    {
                        WebUtil.SelectByValue(ddl, v.Trim());
                    }

                    // The default applies only when the stored value selected nothing or left the
                    // blank item selected.
                    if (ddl.SelectedIndex < 1 && !string.IsNullOrEmpty(item.DefaultValue))
                    {
                        WebUtil.SelectByValue(ddl, item.DefaultValue);
                    }

                    if (item.FieldName.Equals("CURRENCY_CODE"))
                    {
                        // The client handler receives the control's ClientID prefixed with
                        // "body_".
                        ddl.Attributes.Add("onchange", "OnCurrencyChange(body_" + ddl.ClientID + ")");
                    }

                    if (expressionTable != null)
                    {
                        // The expression applies only when the row has no stored value, and it can
                        // replace a default chosen above. The text after the first dot names a
                        // column of the first expression row. For example, "Emp.CURRENCY" reads
                        // column CURRENCY. An expression without a dot makes the index throw.
                        if (!string.IsNullOrEmpty(item.Expression) && string.IsNullOrEmpty(v))
                        {
                            if (expressionTable.Rows.Count > 0)
                            {
                                var expValue = expressionTable.Rows[0][item.Expression.Split('.')[1].Trim()].ToTrim();
                                WebUtil.SelectByValue(ddl, expValue.Trim());
                            }
                        }
                    }

                    // The optional delegate receives the row, the field settings, the new control
                    // and the Singapore country code. A null delegate is skipped.
                    travelRequestUi?.DynamicInvoke(dr, item, ddl, claimToken.SingaporeCountryCode);

                    wcs[0] = ddl;
                    break;
                case "Dollar":
                    var txt = new CustomTextBox
                    {
                        ID = ctlKeyId,
                        BorderWidth = 1,
                        Width = item.Width,
                        AutoPostBack = false,
                        InputType = CustomTextBox.TextBoxType.Numeric
                    };

                    // Exchange rates use the configured decimal places when that setting is
                    // positive, and 7 otherwise.
                    if (item.FieldName.Equals("EXCHANGE_RATE",
                        StringComparison.CurrentCultureIgnoreCase))
                        txt.DecimalPoint = claimToken.ExgRateDecimalPoint > 0
                            ? claimToken.ExgRateDecimalPoint
                            : 7;

                    // Amounts display with two decimals and grouping. For example, 1234.5
                    // shows as "1,234.50". Exchange rates use the decimal places chosen above.
                    if (!string.IsNullOrEmpty(dr[item.FieldName].ToTrim()))
                        txt.Text = item.FieldName.Equals("EXCHANGE_RATE", StringComparison.CurrentCultureIgnoreCase)
                            ? AppUtil.ReturnDecimal(dr[item.FieldName].ToDouble(), claimToken.ExgRateDecimalPoint > 0 ? claimToken.ExgRateDecimalPoint : 7)
                            : dr[item.FieldName].ToDouble().ToString("#,##0.00");

                    // The default fills in only when the row gave no value.
                    if (string.IsNullOrEmpty(txt.Text)) txt.Text = item.DefaultValue;

                    wcs[0] = txt;
                    break;
                case "Text":
                    // The tooltip states the length limit, so Length 50 shows "Max. Length: 50".
                    var text = new TextBox
                    {
                        ID = ctlKeyId,
                        BorderWidth = 1,
                        Width = item.Width,
                        AutoPostBack = false,
                        MaxLength = item.Length,
                        ToolTip = "Max. Length: " + item.Length,
                        EnableViewState = true
                    };

                    if (!string.IsNullOrEmpty(Misc.Extensions.ToTrim(dr[item.FieldName])))
                        text.Text = Misc.Extensions.ToTrim(dr[item.FieldName]);

                    if (string.IsNullOrEmpty(text.Text)) text.Text = item.DefaultValue;

                    // The delegate runs before Enabled is set, so Editable replaces any Enabled
                    // value the delegate chose.
                    travelRequestUi?.DynamicInvoke(dr, item, text, claimToken.SingaporeCountryCode);

                    text.Enabled = item.Editable;

                    wcs[0] = text;
                    break;
                case "Date":
                    // A stored value is shown in day/month/year form. An empty value leaves the
                    // picker text null.
                    UiDatePicker date = new UiDatePicker
                    {
                        ID = ctlKeyId,
                        CssClass = "zkpicker",
                        Text = string.IsNullOrEmpty(dr[item.FieldName].ToTrim()) ? null : dr[item.FieldName].ToDateTime().ToString("dd/MM/yyyy")
                    };
                    if (item.FieldName.Equals("MEDICAL_DATE"))
                    {
                        date.Attributes.Add("onclick", "SetMedicalDateEvent(body_" + date.ClientID + ")");
                    }

                    wcs[0] = date;
                    break;
                case "SelectAttachFileForm":
                    // Attachments use three controls: an upload box, a link to the current file
                    // and a "Remove?" box. SetGetControlValue later reads these by position 0, 1
                    // and 2.
                    var fu = new FileUpload { ID = ctlKeyId };
                    var hpl = new HyperLink { ID = ctlKeyId + "_hpl", CssClass = "middle" };
                    // The remove box gets the "hidden" class when there is no stored file.
                    var chk = new CheckBox { ID = ctlKeyId + "_chk", Text = "Remove?", CssClass = string.IsNullOrEmpty(dr[item.FieldName].ToTrim()) ? "hidden" : "middle nowrap" };
                    // Only the file-name part of the stored path is shown and linked.
                    var strValue = !string.IsNullOrEmpty(dr[item.FieldName].ToTrim()) ? System.IO.Path.GetFileName(dr[item.FieldName].ToTrim()) : string.Empty;
                    if (!string.IsNullOrEmpty(strValue))
                    {
                        hpl.NavigateUrl = "Attach.aspx?" + EncryptUtil.AesEncrypt("attach=" + strValue);
                        hpl.Target = "_blank";
                        hpl.Text = strValue;
                    }
                    wcs[0] = fu;
                    wcs[1] = hpl;
                    wcs[2] = chk;
                    break;
                case "Time":
                    // The tooltip shows the expected 24-hour hour:minute form.
                    var txtTime = new CustomTextBox { ID = ctlKeyId, BorderWidth = 1, Width = item.Width, AutoPostBack = false, InputType = CustomTextBox.TextBoxType.Time, ToolTip = "e.g. 13:59" };
                    if (!string.IsNullOrEmpty(dr[item.FieldName].ToTrim()))
                        txtTime.Text = dr[item.FieldName].ToTrim();

                    if (string.IsNullOrEmpty(txtTime.Text)) txtTime.Text = item.DefaultValue;

                    wcs[0] = txtTime;
                    break;
                case "Numeric":
                    // The decimal places for numeric input come from the exchange rate setting for
                    // every numeric field. The stored value is formatted below with those decimals.
                    var txtNum = new CustomTextBox { ID = ctlKeyId, BorderWidth = 1, Width = item.Width, AutoPostBack = false, InputType = CustomTextBox.TextBoxType.Numeric, DecimalPoint = claimToken.ExgRateDecimalPoint, EnableViewState = true };

                    // The stored number is formatted with the same exchange-rate decimal setting.
                    if (!string.IsNullOrEmpty(dr[item.FieldName].ToTrim()))
                        txtNum.Text = AppUtil.ReturnDecimal(dr[item.FieldName].ToDouble(), claimToken.ExgRateDecimalPoint);

                    if (string.IsNullOrEmpty(txtNum.Text)) txtNum.Text = item.DefaultValue;

                    wcs[0] = txtNum;
                    break;
                case "AutoRunningNumber":
                    var lblthis = new Label { ID = ctlKeyId };
                    var dt = dr.Table;
                    // The label shows the row's 1-based position in its table. For example, the
                    // first row shows "1".
                    var i = dt.Rows.IndexOf(dr);
                    lblthis.Text = (i + 1).ToString(CultureInfo.InvariantCulture);

                    wcs[0] = lblthis;
                    break;
                case "ReadOnly":
                    // This label has no ID. It shows "Auto Calc" until the row holds a value.
                    var lblRO = new Label { Text = "Auto Calc" };
                    if (!string.IsNullOrEmpty(dr[item.FieldName].ToTrim()))
                        lblRO.Text = $"{Math.Round(dr[item.FieldName].ToTrim().ToDouble(), 2):0.00}";

                    wcs[0] = lblRO;
                    break;
                case "CheckBox":
                    var checkBox = new CheckBox {ID = ctlKeyId};
                    if (!string.IsNullOrEmpty(dr[item.FieldName].ToTrim()))
                        checkBox.Checked = dr[item.FieldName].ToTrim().EqualsIngoreCase("TRUE") ||
                                           dr[item.FieldName].ToTrim().EqualsIngoreCase("YES");
                    
                    wcs[0] = checkBox;
                    break;
            }
            // setControlStatus must return a bool for the travel expense code, sub type and field
            // type. Its result is applied last, so it decides Enabled for slot 0 over the Editable
            // settings above. For attachments this covers only the upload box.
            wcs[0].Enabled
                = (bool)setControlStatus.DynamicInvoke(claimToken.TravelExpenseCode, subType, item.FieldType);

            return wcs;
        }

        /// <summary>
        /// With EventType.Value, reads the cell's controls by position into objValue. With any
        /// other event type, finds a control by prefix plus field name, expense code and uniqueId,
        /// and writes objInputValue into it. For example, AMOUNT, "TR" and 2 look up
        /// "txtAMOUNTTR2".
        /// </summary>
        public static void SetGetControlValue(int rowIndex, string empNo, string claimCode, SignInToken signInToken, ClaimToken claimToken, ControlPropertiesItem item, HtmlTableCell td, ref object objValue, object objInputValue = null, string expenseCode = "", int uniqueId = 0, EventType eventType = EventType.Value, bool saveAttach = true)
        {
            var fieldTag = item.FieldName.Trim();
            var ctlKeyId = fieldTag + expenseCode.Trim() + uniqueId;
            // Parsing ignores case. A FieldType that no ControlMode member matches throws
            // ArgumentException.
            ControlMode type = (ControlMode)Enum.Parse(typeof(ControlMode), item.FieldType, true);
            switch (type)
            {
                case ControlMode.Dollar:
                    if (eventType == EventType.Value)
                    {
                        var txt = td.Controls[0] as CustomTextBox;
                        // If the first control is not a CustomTextBox, objValue keeps its incoming
                        // value.
                        if (txt != null) objValue = txt.Text;
                        // A value that converts to NaN becomes 0.
                        if (double.IsNaN(objValue.ToDouble())) objValue = 0;
                        // Amounts are rounded to two places. Exchange rates are returned as the
                        // raw text instead.
                        if (!fieldTag.Equals("EXCHANGE_RATE")) objValue = Math.Round(objValue.ToDouble(), 2);
                        else if (txt != null) objValue = txt.Text;
                    }
                    else
                    {
                        if (objInputValue != null)
                        {
                            var txt = td.FindControl("txt" + ctlKeyId) as CustomTextBox;
                            if (txt != null)
                            {
                                // In write mode the exchange-rate text is never overwritten.
                                if (!fieldTag.Equals("EXCHANGE_RATE"))
                                    txt.Text = objInputValue.ToTrim();
                            }
                        }
                    }
                    break;
                case ControlMode.Text:
                    if (eventType == EventType.Value)
                    { objValue = ((TextBox)td.Controls[0]).Text.Trim(); }
                    else
                    {
                        var txt = td.FindControl("txt" + ctlKeyId) as TextBox;
                        if (txt != null)
                        { txt.Text = objInputValue.ToTrim(); }
                    }
                    break;
                case ControlMode.DropDown:
                    // Choosing the blank first item yields an empty string.
                    if (eventType == EventType.Value)
                    { objValue = ((DropDownList)td.Controls[0]).SelectedItem.Value; }
                    else
                    {
                        var ddl = td.FindControl("ddl" + ctlKeyId) as DropDownList;
                        if (ddl != null)
                        {
                            WebUtil.SelectByValue(ddl, objInputValue.ToTrim());
                        }
                    }
                    break;
                case ControlMode.Date:
                    if (eventType == EventType.Value)
                    {
                        objValue = ((UiDatePicker)td.Controls[0]).Text;
                        // Text that does not convert to a date, including empty text, is replaced
                        // by the current date and time. Otherwise the text is kept as a string.
                        objValue = objValue.ToDateTime() != DateTime.MinValue ? objValue : DateTime.Now;
                    }
                    else
                    {
                        var dteFather = td.FindControl("udp" + ctlKeyId) as UiDatePicker;
                        if (dteFather != null)
                        {
                            // A value that does not convert to a date clears the picker.
                            dteFather.Text = objInputValue.ToDateTime() != DateTime.MinValue ? objInputValue.ToString() : null;
                        }
                    }
                    break;
                case ControlMode.Time:
                    if (eventType == EventType.Value)
                    {
                        var val = ((CustomTextBox)td.Controls[0]).Text;
                        // A box holding only ":" is stored as an empty string.
                        objValue = val.Trim().Equals(":") ? string.Empty : val;
                    }
                    else
                    {
                        var txt = td.FindControl("txt" + ctlKeyId) as CustomTextBox;
                        if (txt != null)
                        {
                            txt.Text = objInputValue.ToTrim();
                        }
                    }
                    break;
                case ControlMode.Numeric:
                    if (eventType == EventType.Value)
                    {
                        objValue = ((CustomTextBox)td.Controls[0]).Text;

                        // The text is returned as a double, not as a string.
                        objValue = objValue.ToDouble();
                    }
                    else
                    {
                        var txt = td.FindControl("txt" + ctlKeyId) as CustomTextBox;
                        if (txt != null)
                        {
                            txt.Text = objInputValue.ToTrim();
                        }
                    }
                    break;
                case ControlMode.SelectAttachFileForm:
                    var fu = (FileUpload)td.Controls[0];
                    var hpl = (HyperLink)td.Controls[1];
                    var chk = (CheckBox)td.Controls[2];

                    if (eventType == EventType.Value)
                    {
                        // Sources are tried in order: a new upload, then the name remembered in
                        // Session for this field and row, then the current link text, then DBNull.
                        if (!string.IsNullOrEmpty(fu.PostedFile != null ? fu.PostedFile.FileName : null))
                        {
                            if (saveAttach)
                            {
                                // The file is stored only when saveAttach is true. A Status of 1
                                // means success, and Message then carries the stored name.
                                var uploadResult = WebUtil.SaveFile(fu, signInToken, claimToken, empNo, claimCode, false);
                                if (uploadResult.Status == 1)
                                {
                                    objValue = uploadResult.Message;
                                    hpl.NavigateUrl = "Attach.aspx?" + EncryptUtil.AesEncrypt("attach=" + objValue.ToTrim());
                                    hpl.Target = "_blank";
                                    hpl.Text = objValue.ToTrim();
                                    chk.CssClass = "middle nowrap";
                                    // The key is field name plus row index, such as "RECEIPT3", so
                                    // later requests without a new upload can recover the name.
                                    HttpContext.Current.Session[item.FieldName + rowIndex] = hpl.Text;
                                }
                            }
                        }
                        else if (HttpContext.Current.Session[item.FieldName + rowIndex.ToString()] != null)
                        {
                            objValue = HttpContext.Current.Session[item.FieldName + rowIndex];
                            if (!string.IsNullOrEmpty(objValue.ToTrim()))
                            {
                                hpl.NavigateUrl = "Attach.aspx?" + EncryptUtil.AesEncrypt("attach=" + objValue.ToTrim());
                                hpl.Target = "_blank";
                                hpl.Text = objValue.ToTrim();
                                chk.CssClass = "middle nowrap";
                            }
                        }
                        else if (!string.IsNullOrEmpty((item.FieldName).ToTrim()))
                        {
                            // The name comes from the link that GetControl filled from the stored
                            // row value.
                            objValue = ((HyperLink)td.Controls[1]).Text;
                            hpl.NavigateUrl = "Attach.aspx?" + EncryptUtil.AesEncrypt("attach=" + objValue.ToTrim());
                            hpl.Target = "_blank";
                            hpl.Text = objValue.ToTrim();
                            chk.CssClass = "middle nowrap";
                        }
                        else
                        {
                            objValue = DBNull.Value;
                        }

                        // A checked "Remove?" box overrides every source above, including an
                        // upload made in this same request. It also clears the remembered Session
                        // name so the file does not return on the next request.
                        if (chk.Checked)
                        {
                            if (HttpContext.Current.Session[item.FieldName + rowIndex.ToString(CultureInfo.InvariantCulture)] != null)
                                HttpContext.Current.Session.Remove(item.FieldName + rowIndex.ToString(CultureInfo.InvariantCulture));
                            objValue = DBNull.Value;
                        }
                    }
                    else
                    {
                        // For attachments the non-Value mode also reads, returning the link text
                        // instead of writing anything.
                        objValue = !string.IsNullOrEmpty(hpl.Text) ? hpl.Text : string.Empty;
                    }
                    break;
                case ControlMode.ReadOnly:
                    if (eventType == EventType.Value)
                    {
                        objValue = ((Label)td.Controls[0]).Text.Trim();
                    }
                    else
                    {
                        var lbl = td.FindControl("lbl" + ctlKeyId) as Label;
                        if (lbl != null) lbl.Text = objInputValue.ToTrim();
                    }
                    break;
                case ControlMode.AutoRunningNumber:
                    // The row index is used as passed, with no offset added.
                    var strIndex = rowIndex.ToString(CultureInfo.InvariantCulture);
                    if (eventType == EventType.Value)
                    {
                        objValue = strIndex;
                    }
                    else
                    {
                        var lbl = td.Controls[0] as Label;
                        if (lbl != null) lbl.Text = strIndex;
                    }
                    break;
                case ControlMode.CheckBox:
                    if (eventType == EventType.Value)
                    {
                        objValue = ((CheckBox)td.Controls[0]).Checked;
                    }
                    else
                    {
                        var chkBox = td.FindControl("chk" + ctlKeyId) as CheckBox;
                        // Write mode sets the label to Yes or No from the box's current state and
                        // does not use objInputValue.
                        if (chkBox != null) chkBox.Text = chkBox.Checked ? "Yes" : "No";
                    }
                    break;
                default:
                    // Reached only for ControlMode members not listed above. It expects a TextBox
                    // as the first control.
                    objValue = ((TextBox)td.Controls[0]).Text.Trim();
                    break;

            }
        }
    }
}
