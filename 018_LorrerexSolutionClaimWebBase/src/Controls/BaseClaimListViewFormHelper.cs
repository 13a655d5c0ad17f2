/*
 * Builds and reads the per-row input controls of a claim list form, with a ControlPropertiesItem
 * whose FieldType picks the kind of control. GetControl creates up to three web controls for one
 * field of a DataRow and fills them from the row, the item's default or an expression table. It
 * returns them in a fixed-size array for the caller to place in a table cell. SetGetControlValue
 * later works on that cell: on Insert it reads the posted control back into objValue, and on other
 * events it writes objInputValue into the control found by field name. Insert reads td.Controls by
 * position, so both methods depend on the control order GetControl produces. Attachment fields
 * keep the saved file name in session, under the field name plus row index, between postbacks.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.IO;
using System.Web;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Core.Consts;
using Lorrerex.Solution.Claim.Core.Items;
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Controls;
using System.Globalization;

namespace Lorrerex.Solution.Claim.Web.Base.Controls
{
    /// <summary>
    /// The two members shown are static and declare no fields; the only state they share across
    /// requests is the ASP.NET session used by attachment fields.
    /// </summary>
    public class BaseClaimListViewFormHelper : BaseControlHelper
    {
        #region Set or Get Control Value

        /// <summary>
        /// On Insert, objValue is the output and is filled from the cell's controls; on other
        /// events, objInputValue is pushed into the control whose ID is the field name. FieldType
        /// is parsed into ControlMode ignoring case, so a type string with no matching enum name
        /// throws from Enum.Parse rather than reaching the default branch.
        /// </summary>
        public static void SetGetControlValue(int rowIndex, string empNo, string claimCode, SignInToken signInToken, ClaimToken claimToken, ControlPropertiesItem item, TableCell td, ref object objValue, object objInputValue, EventType eventType)
        {
            Type type = typeof(ControlMode);
            switch (((ControlMode)Enum.Parse(type, item.FieldType, true)))
            {
                case ControlMode.Dollar:
                    if (eventType == EventType.Insert)
                    {
                        CustomTextBox txt = td.Controls[0] as CustomTextBox;
                        if (txt != null) objValue = txt.Text;
                        // If the entered text converts to NaN, the amount is stored as 0.
                        if (double.IsNaN(objValue.ToDouble())) objValue = 0;
                        // Ordinary amounts are rounded to two places, e.g. 12.3456 becomes 12.35;
                        // an exchange rate instead keeps the raw text, so its longer precision is
                        // not cut.
                        if (!item.FieldName.Equals("EXCHANGE_RATE")) objValue = Math.Round(objValue.ToDouble(), 2);
                        else if (txt != null) objValue = txt.Text;
                    }
                    else
                    { 
                        if (objInputValue != null)
                        {
                            // Outside Insert, the textbox is found by its ID, which GetControl
                            // sets to the field name; an exchange rate field is left as it is.
                            CustomTextBox txt = td.FindControl(item.FieldName) as CustomTextBox;
                            if (txt != null)
                            {
                                if (!item.FieldName.Equals("EXCHANGE_RATE")) txt.Text = objInputValue.ToTrim();
                            }
                        }
                    }
                    break;
                // A pick-list drop-down falls through and is handled as a plain TextBox.
                case ControlMode.PickListDropDown: 
                case ControlMode.Text:
                    if (eventType == EventType.Insert)
                    {
                        // Insert reads by position, so Controls[0] must be the TextBox that
                        // GetControl put first; any other control there makes the cast throw.
                        objValue = ((TextBox)td.Controls[0]).Text.Trim();
                    }
                    else
                    {
                        var txt = td.FindControl(item.FieldName) as TextBox;
                        if (txt != null)
                        {
                            txt.Text = objInputValue.ToTrim();
                        }
                    }
                    break;
                case ControlMode.DropDown:
                    if (eventType == EventType.Insert)
                    {
                        // Takes the value of the selected item; the blank first item that
                        // GetControl adds yields an empty string.
                        objValue = ((DropDownList)td.Controls[0]).SelectedItem.Value;
                    }
                    else
                    {
                        var ddl = td.FindControl(item.FieldName) as DropDownList;
                        if (ddl != null)
                        {
                            WebUtil.SelectByValue(ddl, objInputValue.ToTrim());
                        }
                    }
                    break;
                case ControlMode.Date:
                    if (eventType == EventType.Insert)
                    {
                        objValue = ((UiDatePicker)td.Controls[0]).Text;
                        // A date that does not parse, so that ToDateTime gives DateTime.MinValue,
                        // is replaced by the current date and time, so an empty picker still
                        // stores a value.
                        objValue = objValue.ToDateTime() != DateTime.MinValue ? objValue : DateTime.Now;
                    }
                    else
                    {
                        var txt = td.FindControl(item.FieldName) as UiDatePicker;
                        if (txt != null)
                        {
                            // Empty or unparseable input clears the picker instead of showing a
                            // bad date.
                            txt.Text = objInputValue.ToDateTime() != DateTime.MinValue ? objInputValue.ToString() : null;
                        }
                    }
                    break;
                case ControlMode.Time:
                    if (eventType == EventType.Insert)
                    {
                        string strTimeValue = ((CustomTextBox)td.Controls[0]).Text;
                        // A lone colon, as an empty time box can post, is stored as an empty
                        // string; any other text is kept without trimming.
                        objValue = strTimeValue.Trim().Equals(":") ? string.Empty : strTimeValue;
                    }
                    else
                    {
                        var txt = td.FindControl(item.FieldName) as CustomTextBox;
                        if (txt != null)
                        {
                            txt.Text = objInputValue.ToTrim();
                        }
                    }

                    break;
                case ControlMode.Numeric:
                    if (eventType == EventType.Insert)
                    {
                        objValue = ((CustomTextBox)td.Controls[0]).Text;
                        // Converted to a double, so a number rather than text goes back to the
                        // caller.
                        objValue = objValue.ToDouble();
                    }
                    else
                    {
                        var txt = td.FindControl(item.FieldName) as CustomTextBox;
                        if (txt != null)
                        {
                            txt.Text = objInputValue.ToTrim();
                        }
                    } 
                    break;
                case ControlMode.SelectAttachFileForm:
                    // Attachment cells hold three controls in a fixed order: file upload, link,
                    // then remove checkbox. This matches positions 0 to 2 of GetControl's array.
                    FileUpload ful = (FileUpload)td.Controls[0];
                    HyperLink hpl = (HyperLink)td.Controls[1];
                    CheckBox chk = (CheckBox)td.Controls[2];
                    if (eventType == EventType.Insert)
                    {
                        // On Insert the value comes from the first source that has one: a newly
                        // posted file, then the name held in session for this field and row, then
                        // objInputValue, else DBNull.
                        if (!string.IsNullOrEmpty(ful.PostedFile != null ? ful.PostedFile.FileName : null))
                        {
                            // The saved name in ri.Message is used only when the status is
                            // Success; otherwise objValue keeps what it held on entry, and the
                            // link below is built from that.
                            ResultItem ri = WebUtil.SaveFile(ful, signInToken, claimToken, empNo, claimCode);
                            if(ri.Status == (int)StatusCode.Success) objValue = ri.Message;
                            // The query string is AES-encrypted, so the file name reaches the
                            // attachment page only as the encrypted form of attach=<name>.
                            hpl.NavigateUrl = "../Application/Attach.aspx?" + EncryptUtil.AesEncrypt("attach=" + objValue.ToTrim());
                            hpl.Target = "_blank";
                            hpl.Text = objValue.ToTrim();
                            chk.CssClass = "middle nowrap";
                            // Held under FieldName_rowIndex, e.g. field X in row 2 uses key X_2,
                            // so a later postback with no new upload keeps the same file.
                            HttpContext.Current.Session[item.FieldName + "_" + rowIndex.ToString()] = hpl.Text;
                        }
                        else if (HttpContext.Current.Session[item.FieldName + "_" + rowIndex.ToString()] != null)
                        {
                            // The session value restores both objValue and the link when no new
                            // file is posted.
                            objValue = HttpContext.Current.Session[item.FieldName + "_" + rowIndex.ToString()];

                            if (!string.IsNullOrEmpty(objValue.ToTrim()))
                            {
                                hpl.NavigateUrl = "../Application/Attach.aspx?" + EncryptUtil.AesEncrypt("attach=" + objValue.ToTrim());
                                hpl.Target = "_blank";
                                hpl.Text = objValue.ToTrim();
                                chk.CssClass = "middle nowrap";
                            }
                        }
                        else if (!string.IsNullOrEmpty(objInputValue.ToTrim()))
                        {
                            // Falls back to the value passed in by the caller when neither an
                            // upload nor a session entry exists.
                            objValue = objInputValue.ToTrim();
                            if (!string.IsNullOrEmpty(objValue.ToTrim()))
                            {
                                hpl.NavigateUrl = "../Application/Attach.aspx?" + EncryptUtil.AesEncrypt("attach=" + objValue.ToTrim());
                                hpl.Target = "_blank";
                                hpl.Text = objValue.ToTrim();
                                chk.CssClass = "middle nowrap";
                            }
                        }
                        else
                        {
                            // No file from any source stores a database null.
                            objValue = DBNull.Value;
                        }
                        // If check remove file, set object value = dbnull
                        if (chk.Checked)
                        {
                            // The session entry is dropped as well; otherwise the next postback
                            // would bring the file name back through the session branch above.
                            if (HttpContext.Current.Session[item.FieldName + "_" + rowIndex.ToString()] != null)
                                HttpContext.Current.Session.Remove(item.FieldName + "_" + rowIndex.ToString());
                            objValue = DBNull.Value;
                        }
                    }
                    else
                    {
                        // Edit View Event
                        objValue = !string.IsNullOrEmpty(hpl.Text) ? hpl.Text : string.Empty;
                    }
                    break;
                case ControlMode.ReadOnly:
                    if (eventType == EventType.Insert)
                    {
                        // Reads the label text, which is either the "Auto Calc" placeholder or the
                        // two-place amount set by GetControl.
                        objValue = ((Label)td.Controls[0]).Text.Trim();
                    }
                    else
                    {
                        var lb = td.FindControl(item.FieldName) as Label;
                        if (lb != null) lb.Text = objInputValue.ToTrim();
                    }
                    break;
                case ControlMode.CheckBoxYesNo:
                    if (eventType == EventType.Insert)
                    {
                        // Stored as a bool taken from the checkbox state.
                        objValue = ((CheckBox)td.Controls[0]).Checked;
                    }
                    else
                    {
                        var chkYesNo = td.FindControl(item.FieldName) as CheckBox;
                        // Outside Insert, only the checkbox caption changes, to Yes or No from its
                        // current checked state; objInputValue is not read here.
                        if (chkYesNo != null) chkYesNo.Text = chkYesNo.Checked ? "Yes" : "No";
                    }
                    break;
                case ControlMode.AutoRunningNoReadOnly:
                    // The running number is rowIndex as passed in, formatted with the invariant
                    // culture.
                    string strValue = rowIndex.ToString(CultureInfo.InvariantCulture);
                    if (eventType == EventType.Insert)
                    {
                        objValue = strValue;
                    }
                    else
                    {
                        // The label is found by position rather than by ID.
                        var lb = td.Controls[0] as Label;
                        if (lb != null) lb.Text = strValue;
                    }
                    break;
                default: 
                    // Any other mode is read as a trimmed TextBox at position 0, whatever the
                    // event type.
                    objValue = ((TextBox)td.Controls[0]).Text.Trim();
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Returns three slots. SelectAttachFileForm fills all three, every other matched type
        /// fills only slot 0, and a FieldType matching no case returns three nulls. FieldType is
        /// compared here as an exact, case-sensitive string, unlike the enum parse in
        /// SetGetControlValue.
        /// </summary>
        public static WebControl[] GetControl(string empNo, string claimCode, DataRow dr,
            ControlPropertiesItem item, Delegate getList, ClaimToken claimToken, SignInToken signInToken, DataTable dtExpression)
        {
            // Create the output control list
            WebControl[] arrWebControl = new WebControl[3];
            switch ((item.FieldType))
            {
                case "DropDown":
                        #region DropDownList
                        // Create ddl control
                        DataTable dtDdlSource = GetDropDownListData(getList, item.Category, claimCode, empNo, dr["TRANS_NO"].ToTrim()).ToTable();
                        DataView dv = dtDdlSource.DefaultView;
                        DropDownList ddl = new DropDownList { ID = item.FieldName, CssClass = "form-control" };
                        // A blank item goes first, so index 0 means nothing is chosen; the
                        // SelectedIndex < 1 test below depends on it.
                        ListItem li = new ListItem("", "");
                        ddl.Items.Add(li);     
                        string cd = "CODE";
                        string dn = "DESC";
                        // Column names depend on the source table: sField/sHeading if present,
                        // else sEmpID/sEmpName, else the default CODE/DESC.
                        if (dv != null && dv.Count > 0)
                        {
                            if (dv.Table.Columns.IndexOf("sField") != -1)
                            {
                                cd = "sField";
                                dn = "sHeading";
                            }
                            else if (dv.Table.Columns.IndexOf("sEmpID") != -1)
                            {
                                cd = "sEmpID";
                                dn = "sEmpName";
                            }
                            // Items are sorted by their description column, not by code.
                            dv.Sort = dn;
                            for (int i = 0; i < dv.Count; i++)
                            {
                                // The item text joins code and description through
                                // WebUtil.GetDdlText in the user's DdlCodeLayout, while the item
                                // value is the bare code.
                                string strText = WebUtil.GetDdlText(dv[i].Row[cd].ToTrim(), dv[i].Row[dn].ToTrim(), signInToken.DdlCodeLayout);
                                li = new ListItem(strText, dv[i].Row[cd].ToTrim());
                                ddl.Items.Add(li);
                            }
                        }
                        
                        // The first selection comes from the row's own value; item.DefaultValue is
                        // applied only if that left the blank item selected.
                        string strValue = dr[item.FieldName].ToTrim();
                        if (!string.IsNullOrEmpty(strValue)) WebUtil.SelectByValue(ddl, strValue.Trim());
                        if (ddl.SelectedIndex < 1 && !string.IsNullOrEmpty(item.DefaultValue))
                        {
                            WebUtil.SelectByValue(ddl, item.DefaultValue);
                        }

                        // The expression applies only when the row value is empty. It runs after
                        // the default, so it can replace it. The text is split on '.' and its
                        // second part names a column of the first expression row, e.g. "T.COL"
                        // reads column COL.
                        if (!string.IsNullOrEmpty(item.Expression) && dtExpression != null && string.IsNullOrEmpty(strValue))
                        {
                            if (dtExpression.Rows.Count > 0)
                                WebUtil.SelectByValue(ddl, dtExpression.Rows[0][item.Expression.Split('.')[1].Trim()].ToTrim());
                        }

                        if (item.FieldName.Equals("CURRENCY_CODE"))
                        {
                            // The currency list calls the page script OnCurrencyChange with an
                            // element id formed from the body_ prefix and the list's ClientID.
                            ddl.Attributes.Add("onchange", "OnCurrencyChange(body_" + ddl.ClientID + ")");
                        }
                        ddl.Enabled = item.Editable;
                        arrWebControl[0] = ddl;
                        #endregion
                    break;
                case "Dollar":
                        #region Dollar

                        CustomTextBox txtDollar = new CustomTextBox
                        {
                            ID = item.FieldName,
                            InputType = CustomTextBox.TextBoxType.Currency,
                            BorderWidth = 1,
                            AutoPostBack = false,
                            CssClass = "form-control",
                            AutoCompleteType = AutoCompleteType.Disabled
                        };
                        txtDollar.Attributes.Add("type", "number");
                        // An exchange rate uses the token's decimal places, or 7 when that setting
                        // is zero or less; other amounts keep the CustomTextBox default.
                        if (item.FieldName.Equals("EXCHANGE_RATE", StringComparison.CurrentCultureIgnoreCase)) txtDollar.DecimalPoint = claimToken.ExgRateDecimalPoint > 0 ? claimToken.ExgRateDecimalPoint : 7;
                        // Stored amounts are shown with 2 places and no thousand separators, e.g.
                        // 1234.5 as "1234.50". An exchange rate is shown with its configured
                        // places.
                        if (!string.IsNullOrEmpty(dr != null ? dr[item.FieldName].ToTrim() : null)) txtDollar.Text = dr[item.FieldName].ToDouble().ToString(item.FieldName.Equals("EXCHANGE_RATE", StringComparison.CurrentCultureIgnoreCase) ? "0." + new string('0', txtDollar.DecimalPoint) : "0.00", CultureInfo.InvariantCulture);
                        // An empty or absent row value falls back to item.DefaultValue.
                        if (string.IsNullOrEmpty(txtDollar.Text)) txtDollar.Text = item.DefaultValue;
                        txtDollar.Enabled = item.Editable;
                        arrWebControl[0] = txtDollar;
                        #endregion
                    break;
                case "Text":
                        #region Txt
                        TextBox txtBox = new TextBox
                        {
                            ID = item.FieldName,
                            BorderWidth = 1,
                            AutoPostBack = false,
                            MaxLength = item.Length,
                            ToolTip = "Max. Length: " + item.Length,
                            EnableViewState = true,
                            CssClass = "form-control",
                            AutoCompleteType = AutoCompleteType.Disabled
                        };
                        // The dr null check skips reading the row, leaving the text to the default
                        // on the next line.
                        if (!string.IsNullOrEmpty(dr != null ? dr[item.FieldName].ToTrim() : null)) txtBox.Text = dr[item.FieldName].ToTrim();
                        if (string.IsNullOrEmpty(txtBox.Text)) txtBox.Text = item.DefaultValue;
                        txtBox.Enabled = item.Editable;
                        arrWebControl[0] = txtBox;
                        #endregion
                    break;
                case "Date":
                        #region Date
                        UiDatePicker uiDate = new UiDatePicker
                        {
                            ID = item.FieldName,
                            CssClass = "zkpicker form-control"
                        };
                        uiDate.Attributes.Add("type", "text");
                        // An empty stored date leaves the picker blank; any other value is shown
                        // as day/month/year.
                        if (dr != null && string.IsNullOrEmpty(dr[item.FieldName].ToTrim())) uiDate.Text = null;
                        else if (dr != null) uiDate.Text = dr[item.FieldName].ToDateTime().ToString("dd/MM/yyyy");
                        // When the claim token disables future dates, MEDICAL_DATE gets range
                        // limits through the picker's MaxDate and MinDate strings.
                        if (claimToken.DisableClaimFutureDate)
                        {
                            if (item.FieldName.Equals("MEDICAL_DATE"))
                            {
                                uiDate.MaxDate = "+0D";
                                uiDate.MinDate = "-1Y";
                            }
                        }
                        if (item.FieldName.Equals("MEDICAL_DATE"))
                        {
                            // MEDICAL_DATE also wires the page script SetMedicalDateEvent on
                            // click, whether or not the limits above apply.
                            uiDate.Attributes.Add("onclick", "SetMedicalDateEvent(this)");    
                        }
                        uiDate.Enabled = item.Editable;
                        arrWebControl[0] = uiDate;
                        #endregion
                    break;
                case "SelectAttachFileForm":
                        #region SelectAttachFileForm
                        // The IDs add the prefixes ful, hpl and chk to the field name, so the
                        // three controls stay distinct within one cell.
                        FileUpload fileUpload = new FileUpload { ID = "ful" + item.FieldName };
                        HyperLink asplink = new HyperLink { ID = "hpl" + item.FieldName, CssClass = "middle" };
                        // The Remove checkbox gets the hidden class when the row has no file, so
                        // it shows only once something is attached.
                        CheckBox cbxOverwrite = new CheckBox
                        {
                            ID = "chk" + item.FieldName,
                            Text = "&nbsp;Remove?",
                            CssClass = string.IsNullOrEmpty(dr[item.FieldName].ToTrim()) ? "hidden" : "middle nowrap"
                        };
                        // Only the file name part of the stored path is shown and linked, e.g. a
                        // stored docs/a.pdf yields a.pdf.
                        string strAttachValue = !string.IsNullOrEmpty(dr[item.FieldName].ToTrim()) ? Path.GetFileName(dr[item.FieldName].ToTrim()) : string.Empty;
                        if (!string.IsNullOrEmpty(strAttachValue))
                        {
                            asplink.NavigateUrl = "../Application/Attach.aspx?" + EncryptUtil.AesEncrypt("attach=" + strAttachValue);
                            asplink.Target = "_blank";
                            asplink.Text = strAttachValue;

                        }
                        // This order must match positions 0, 1 and 2, which SetGetControlValue
                        // casts to FileUpload, HyperLink and CheckBox.
                        arrWebControl[0] = fileUpload;
                        arrWebControl[1] = asplink; 
                        arrWebControl[2] = cbxOverwrite;
                        #endregion
                    break;
                case "Time":
                        #region Time
                        
                        CustomTextBox txtControl = new CustomTextBox
                        {
                            ID = item.FieldName,
                            InputType = CustomTextBox.TextBoxType.Time,
                            BorderWidth = 1,
                            AutoPostBack = false,
                            ToolTip = "e.g. 13:59",
                            CssClass = "form-control",
                            AutoCompleteType = AutoCompleteType.Disabled
                        };
                        // The HTML time type lets the browser supply its own time entry; the
                        // tooltip shows the expected 24-hour form.
                        txtControl.Attributes.Add("type", "time");
                        if (!string.IsNullOrEmpty(dr != null ? dr[item.FieldName].ToTrim() : null)) txtControl.Text = dr[item.FieldName].ToTrim();
                        if (string.IsNullOrEmpty(txtControl.Text)) txtControl.Text = item.DefaultValue;
                        txtControl.Enabled = item.Editable;
                        arrWebControl[0] = txtControl;
                        #endregion
                    break;
                case "Numeric":
                        #region Numeric
                        // DecimalPoint comes from the exchange-rate setting for every numeric
                        // field, not only EXCHANGE_RATE.
                        CustomTextBox txtNumeric = new CustomTextBox
                        {
                            ID = item.FieldName,
                            InputType = CustomTextBox.TextBoxType.Numeric,
                            BorderWidth = 1,
                            AutoPostBack = false,
                            DecimalPoint = claimToken.ExgRateDecimalPoint,
                            EnableViewState = true,
                            CssClass = "form-control",
                            AutoCompleteType = AutoCompleteType.Disabled
                        };
                        txtNumeric.Attributes.Add("type", "number");
                        // Only EXCHANGE_RATE keeps those decimals when filled from the row; other
                        // numeric values are formatted by AppUtil.ReturnDecimal with 0 decimals.
                        if (!string.IsNullOrEmpty(dr != null ? dr[item.FieldName].ToTrim() : null)) txtNumeric.Text = item.FieldName == "EXCHANGE_RATE" ? AppUtil.ReturnDecimal(dr[item.FieldName].ToDouble(), claimToken.ExgRateDecimalPoint) : AppUtil.ReturnDecimal(dr[item.FieldName].ToDouble(), 0);
                        if (string.IsNullOrEmpty(txtNumeric.Text)) txtNumeric.Text = item.DefaultValue;
                        txtNumeric.Enabled = item.Editable;
                        arrWebControl[0] = txtNumeric;
                        #endregion
                    break;
                case "ReadOnly":
                        #region ReadOnly
                        // The label shows the "Auto Calc" placeholder until the row holds a value.
                        Label lblReadonly = new Label
                        {
                            ID = item.FieldName,
                            Text = "Auto Calc",
                            CssClass="text-muted"
                        };
                        if (!string.IsNullOrEmpty(dr != null ? dr[item.FieldName].ToTrim() : null))
                            lblReadonly.Text = $"{Math.Round(dr[item.FieldName].ToTrim().ToDouble(), 2):0.00}";
                        arrWebControl[0] = lblReadonly;

                        #endregion
                    break;
                case "CheckBox":
                        #region CheckBox
                        CheckBox cbx = new CheckBox { ID = item.FieldName };
                        // Checked when the stored text is TRUE or YES, ignoring case; any other
                        // text, such as 1, leaves it unchecked.
                        if (!string.IsNullOrEmpty(dr != null ? dr[item.FieldName].ToTrim() : null)) 
                            cbx.Checked = dr[item.FieldName].ToTrim().EqualsIngoreCase("TRUE") || 
                                dr[item.FieldName].ToTrim().EqualsIngoreCase("YES");
                        cbx.Enabled = item.Editable;
                        arrWebControl[0] = cbx;
                        #endregion
                    break;
                case "AutoRunningNumber":

                        #region Readonly
                        Label lblReadonly1 = new Label
                        {
                            ID = item.FieldName,
                            CssClass="text-muted"
                        };
                        if (dr != null)
                        {
                            DataTable tbl = dr.Table;
                            // Shows the row's one-based position in its table, e.g. the third row
                            // shows 3; a row not found in its table's Rows gives IndexOf -1 and
                            // shows 0.
                            int rowIndex = tbl.Rows.IndexOf(dr);
                            lblReadonly1.Text = (rowIndex + 1).ToString(CultureInfo.InvariantCulture);
                        }
                        arrWebControl[0] = lblReadonly1;
                        #endregion
                    break;
            }
            return arrWebControl;
        }
    }
}
