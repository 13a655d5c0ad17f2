/*
 * Builds the editable web controls for claim header and detail fields, and later reads their
 * values back or writes new values into them. GetColumns and GetClaimColumns collect the column
 * names a claim grid needs: the template's UseField values plus fixed claim and audit columns.
 * GetControl turns one ControlPropertiesItem and one data row into up to three controls, using
 * caller-supplied delegates for list data, expression defaults, travel-request adjustments and the
 * enabled state. SetGetControlValue works on a table cell that holds those controls. When
 * eventType is zero it copies the entered value into objValue, and otherwise it pushes
 * objInputValue into a control found by a prefixed ID. Attachment names are carried between
 * requests in session state under the field name plus row index.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Claim.Core.Items;
using static Lorrerex.Solution.Claim.Core.Resource;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Controls;
using System.Globalization;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Web.Base.Controls
{
    /// <summary>
    /// A static-only helper; none of its methods read or write instance state.
    /// </summary>
    public class BaseControlHelper : BaseControlBagePage
    {
        /// <summary>
        /// To Get the columns from the DataTable and re-arrange columns
        /// </summary>
        /// <param name="dtTemplate"></param>
        /// <param name="bGetEClaimColumn"></param>
        /// <param name="module"></param>
        /// <param name="isTravelRequest"></param>
        /// <param name="isTravelRequestDetail"></param>
        /// <returns></returns>
        public static List<string> GetColumns(DataTable dtTemplate, bool bGetEClaimColumn, string module, bool isTravelRequest,
            bool isTravelRequestDetail)
        {
            // Stays null when there is no template table and is passed on that way to
            // GetClaimColumns.
            List<string> columns = null;

            if (dtTemplate != null)
            {
                // Each template row contributes its UseField value through ToTrimUp, in row order;
                // duplicates in the template are kept.
                columns = dtTemplate.Rows.Cast<DataRow>().Select(dr => dr["UseField"].ToTrimUp()).ToList();
            }

            // Columns are appended in place, so the list built above is the one returned.
            GetClaimColumns(ref columns, isTravelRequest, isTravelRequestDetail);

            return columns;
        }

        public static List<string> GetClaimColumns(ref List<string> columns, bool isTravelRequest, bool isTravelRequestDetail)
        {
            // Runs when the call is not a travel request, or is a travel request detail; for
            // example isTravelRequest true with isTravelRequestDetail false skips this block,
            // leaving only the audit columns to be added. The first five names are added without a
            // Contains check, and only MEDICAL_DATE is checked.
            if (!isTravelRequest | isTravelRequestDetail)
            {
                columns.Add("CYEAR");
                columns.Add("ALLW_DED_CODE");
                columns.Add("IS_ALLOWANCE");
                columns.Add("TRAVEL_REQ_TRANS_NO");
                columns.Add("EMPLOYER_AMOUNT");
                if (!columns.Contains("MEDICAL_DATE")) columns.Add("MEDICAL_DATE");
            }

            //Submitted Time
            if (!columns.Contains("SUBMITTED_DATETIME")) columns.Add("SUBMITTED_DATETIME");
            if (!columns.Contains("SUBMITTED_BY")) columns.Add("SUBMITTED_BY");
            if (!columns.Contains("MODIFIED_DATETIME")) columns.Add("MODIFIED_DATETIME");
            if (!columns.Contains("MODIFIED_BY")) columns.Add("MODIFIED_BY");
            return columns;
        }

        ///////////////////TO GET VALUES/////////////////////////////

        /// <summary>
        /// To Get Data from the <method object, category, medical code, emp No, transaction No>
        /// </summary>
        /// <param name="method"></param>
        /// <param name="category"></param>
        /// <param name="mapCode"></param>
        /// <param name="empNo"></param>
        /// <param name="transNo"></param>
        /// <returns>DataView</returns>
        public static DataView GetDropDownListData(Delegate method, String category, String mapCode, String empNo,
                                                   String transNo)
        {
            // The third argument the delegate receives is this dictionary, keyed EmpNo and
            // TransNo.
            var ht = new Dictionary<string, object> { { "EmpNo", empNo }, { "TransNo", transNo } };
            // The delegate must accept (category, mapCode, dictionary) in that order and return a
            // DataView, or the invoke or the cast fails; exceptions thrown by the target come back
            // wrapped in a TargetInvocationException.
            return (DataView)method.DynamicInvoke(category, mapCode, ht);
        }

        #region Controls in Claim Header and Detail

        /// <summary>
        /// To Get the controls from the put the cell
        /// </summary>
        /// <param name="controlId"></param>
        /// <param name="empNo"></param>
        /// <param name="dr"></param>
        /// <param name="item"></param>
        /// <param name="uniqueId"></param>
        /// <param name="index"></param>
        /// <param name="getList">delegate to get value from the muster list</param>
        /// <param name="travelRequestUi"></param>
        /// <param name="getExpression"></param>
        /// <param name="setControlStatus"></param>
        /// <param name="claimToken"></param>
        /// <param name="signInToken"></param>
        /// <returns>Web Control Array (first element is the main object the following are other object that assigned custom if any)</returns>
        public static WebControl[] GetControl(string controlId, string empNo, DataRow dr, ControlPropertiesItem item,
            int uniqueId, int index, Delegate getList, Delegate travelRequestUi, Delegate getExpression, Delegate setControlStatus, ClaimToken claimToken, SignInToken signInToken)
        {
            // Slot 0 holds the main control, and slots 1 and 2 are filled only by the attachment
            // case; every other case leaves them null.
            var wcs = new WebControl[3];
            //< medical code - to set the control in claim detail is enable or not >

            var subCode = dr.Table.Columns.Contains("SUBCODE") ? dr["SUBCODE"].ToString() : string.Empty;

            // For example controlId "grd", FieldName "AMOUNT" and index 3 give "grd_AMOUNT_3"; the
            // invariant culture keeps the index as plain digits.
            var controlUniqueId = controlId + "_" + item.FieldName + "_" + index.ToString(CultureInfo.InvariantCulture);
            // The case labels are matched exactly and case-sensitively against item.FieldType.
            switch (item.FieldType)
            {
                #region DropDown

                case "DropDown":
                    {
                        // The row must have MEDICAL_CODE and TRANS_NO columns, because both are
                        // read before any list data exists.
                        String mapCode = dr["MEDICAL_CODE"].ToTrim();
                        // ToTable copies the view into a new table, so the sort applied below
                        // affects only this copy.
                        DataTable dt = GetDropDownListData(getList, item.Category, mapCode, empNo, dr["TRANS_NO"].ToTrim()).ToTable();
                        DataView dv = dt.DefaultView;

                        var ddl = new DropDownList { ID = controlUniqueId };

                        // The blank first item keeps index 0 meaning nothing chosen, which the
                        // SelectedIndex < 1 test further down relies on.
                        var ddlItem = new ListItem("", "");
                        ddl.Items.Add(ddlItem);

                        // These are the default value and text columns, replaced below when the
                        // returned table uses other column names.
                        String ddlValue = "CODE";
                        String ddlName = "DESC";


                        if (dv != null && dv.Count > 0)
                        {

                            // When a table has both sField and sEmpID, sField wins.
                            if (dv.Table.Columns.IndexOf("sField") != -1)
                            {
                                ddlValue = "sField";
                                ddlName = "sHeading";
                            }
                            else if (dv.Table.Columns.IndexOf("sEmpID") != -1)
                            {
                                ddlValue = "sEmpID";
                                ddlName = "sEmpName";
                            }

                            // Items are sorted by the display column, so they appear ordered by
                            // description rather than in source order.
                            dv.Sort = ddlName;

                            //Arranging the DropDownList in the code or description
                            for (var j = 0; j < dv.Count; j++)
                            {
                                // The visible text combines code and description according to the
                                // user's DdlCodeLayout, while the item value is always the bare
                                // code.
                                var value = WebUtil.GetDdlText(dv[j].Row[ddlValue].ToTrim(), dv[j].Row[ddlName].ToTrim(), signInToken.DdlCodeLayout);

                                ddlItem = new ListItem(value, dv[j].Row[ddlValue].ToTrim());
                                ddl.Items.Add(ddlItem);
                            }
                        }

                        // A value stored in the row takes priority over DefaultValue and over the
                        // expression lookup.
                        var ddlSelectValue = dr[item.FieldName].ToTrim();

                        if (!String.IsNullOrEmpty(ddlSelectValue)) WebUtil.SelectByValue(ddl, ddlSelectValue.Trim());

                        //Default to the dropdownlist
                        if (ddl.SelectedIndex < 1 && !String.IsNullOrEmpty(item.DefaultValue))
                        {
                            // The default applies only when nothing beyond the blank item is
                            // selected, that is, when the index is 0 or -1.
                            WebUtil.SelectByValue(ddl, item.DefaultValue);
                        }

                        if (item.FieldName.Equals("CURRENCY_CODE"))
                        {
                            // The script call receives "body_" plus the ClientID as a bare
                            // identifier, not as a quoted string.
                            ddl.Attributes.Add("onchange", "OnCurrencyChange(" + "body_" + ddl.ClientID + ")");
                        }

                        if (getExpression != null)
                        {
                            // The expression is consulted only when the row holds no value, and it
                            // may replace a selection already made from DefaultValue.
                            if (!String.IsNullOrEmpty(item.Expression) && String.IsNullOrEmpty(ddlSelectValue))
                            {
                                // The expression has the form "a.b". For example "EMPLOYEE.DEPT"
                                // invokes getExpression("EMPLOYEE", "DEPT", empNo) and then reads
                                // column DEPT of the first returned row. Any parts after the
                                // second are ignored.
                                var valueItemArray = item.Expression.Split('.');
                                if (valueItemArray.Length > 1)
                                {
                                    var expressionDataTable = (DataTable)getExpression.DynamicInvoke(valueItemArray[0].Trim(), valueItemArray[1].Trim(), empNo);
                                    // An empty result table leaves the current selection
                                    // unchanged.
                                    if (expressionDataTable.Rows.Count > 0)
                                    {
                                        var expressionValue =
                                            expressionDataTable.Rows[0][item.Expression.Split('.')[1].Trim()].ToTrim();
                                        WebUtil.SelectByValue(ddl, expressionValue.Trim());
                                    }
                                }
                            }

                        }
                        // This optional hook receives the row, the item, the new control and
                        // SingaporeCountryCode so that it can adjust the control; it is skipped
                        // when null.
                        travelRequestUi?.DynamicInvoke(dr, item, ddl, claimToken.SingaporeCountryCode);

                        wcs[0] = ddl;
                        break;
                    }

                #endregion

                #region Dollar

                case "Dollar":
                    {
                        // A currency-typed CustomTextBox that does not post back on change.
                        var dollar = new CustomTextBox
                        {
                            ID = controlUniqueId,
                            BorderWidth = 1,
                            Width = item.Width,
                            AutoPostBack = false,
                            InputType = BaseCustomTextBox.TextBoxType.Currency
                        };
                        // For EXCHANGE_RATE, compared ignoring case, the precision is
                        // ExgRateDecimalPoint when that is positive and 7 otherwise, so a setting
                        // of 0 gives 7 decimals.
                        if (item.FieldName.Equals("EXCHANGE_RATE", StringComparison.CurrentCultureIgnoreCase)) dollar.DecimalPoint = claimToken.ExgRateDecimalPoint > 0 ? claimToken.ExgRateDecimalPoint : 7;
                        // The stored value is redisplayed with thousands separators and two
                        // decimals, so 1234.5 shows as "1,234.50". The exchange rate keeps its
                        // own precision.
                        if (!String.IsNullOrEmpty(dr[item.FieldName].ToTrim())) dollar.Text = item.FieldName.Equals("EXCHANGE_RATE", StringComparison.CurrentCultureIgnoreCase)
                            ? AppUtil.ReturnDecimal(dr[item.FieldName].ToDouble(), claimToken.ExgRateDecimalPoint > 0 ? claimToken.ExgRateDecimalPoint : 7)
                            : dr[item.FieldName].ToDouble().ToString("#,##0.00");
                        // DefaultValue fills the box only when the row supplied nothing.
                        if (String.IsNullOrEmpty(dollar.Text)) dollar.Text = item.DefaultValue;
                        wcs[0] = dollar;
                        break;
                    }

                #endregion

                #region Text

                case "Text":
                    {
                        // MaxLength and the tooltip both come from item.Length, so a length of 50
                        // shows "Max. Length: 50".
                        var text = new TextBox
                        {
                            ID = controlUniqueId,
                            BorderWidth = 1,
                            Width = item.Width,
                            AutoPostBack = false,
                            MaxLength = item.Length,
                            ToolTip = "Max. Length: " + item.Length,
                            EnableViewState = true
                        };

                        if (!String.IsNullOrEmpty(dr[item.FieldName].ToTrim())) text.Text = dr[item.FieldName].ToTrim();
                        if (String.IsNullOrEmpty(text.Text)) text.Text = item.DefaultValue;
                        // The hook runs after the text is filled, so it sees the stored or default
                        // value.
                        travelRequestUi?.DynamicInvoke(dr, item, text, claimToken.SingaporeCountryCode);
                        text.Enabled = item.Editable;
                        wcs[0] = text;

                        break;
                    }

                #endregion

                #region Date

                case "Date":
                    {
                        // A stored value is shown as two-digit day, two-digit month and four-digit
                        // year separated by slashes, and an empty value leaves the picker blank.
                        var dateCalendar = new UiDatePicker
                        {
                            ID = controlUniqueId,
                            CssClass = "zkpicker",
                            Text = String.IsNullOrEmpty(dr[item.FieldName].ToTrim()) ? null : dr[item.FieldName].ToDateTime().ToString("dd/MM/yyyy")
                        };

                        // The MEDICAL_DATE bounds are set only when DisableClaimFutureDate is on;
                        // the picker receives the relative bounds "+0D" and "-1Y".
                        if (claimToken.DisableClaimFutureDate)
                        {
                            if (item.FieldName.Equals("MEDICAL_DATE"))
                            {
                                dateCalendar.MaxDate = "+0D";
                                dateCalendar.MinDate = "-1Y";
                            }
                        }

                        if (item.FieldName.Equals("MEDICAL_DATE"))
                        {
                            // The click handler is attached to MEDICAL_DATE whether or not the
                            // date bounds were set.
                            dateCalendar.Attributes.Add("onclick", "SetMedicalDateEvent(" + "body_" + dateCalendar.ClientID + ")");
                        }
                        wcs[0] = dateCalendar;
                        break;
                    }

                #endregion

                #region SelectAttachFileForm

                case "SelectAttachFileForm":
                    {
                        // The order FileUpload, HyperLink, CheckBox matters, because
                        // SetGetControlValue casts Controls[0], [1] and [2] to exactly these
                        // types.
                        var attachFile = new FileUpload { ID = controlUniqueId };
                        var fileNameLink = new HyperLink
                        {
                            ID = controlUniqueId + "_hpl",
                            CssClass = "middle"
                        };

                        //fileName
                        var fileName =
                            !String.IsNullOrEmpty(dr[item.FieldName].ToTrim()) ? Path.GetFileName(dr[item.FieldName].ToTrim()) : string.Empty;

                        // The Remove checkbox is given the "hidden" class when the row has no
                        // stored file.
                        var chk = new CheckBox
                        {
                            ID = controlUniqueId + "_chk",
                            Text = "Remove?"
                        };


                        chk.CssClass = string.IsNullOrEmpty(dr[item.FieldName].ToTrim()) ? "hidden" : "middle nowrap";
                        if (!String.IsNullOrEmpty(fileName))
                        {
                            // Only the file-name part of the stored path is used; for example a
                            // stored "C:\files\receipt.pdf" links as "receipt.pdf", with
                            // "attach=receipt.pdf" passed through EncryptUtil.AesEncrypt to form
                            // the query.
                            fileNameLink.NavigateUrl = "Attach.aspx?" + EncryptUtil.AesEncrypt("attach=" + fileName);
                            fileNameLink.Target = "_blank";
                            fileNameLink.Text = fileName;
                        }

                        wcs[0] = attachFile;
                        wcs[1] = fileNameLink;
                        wcs[2] = chk;
                        break;
                    }

                #endregion

                #region Time

                case "Time":
                    {
                        // Time input; the tooltip shows the expected hour:minute format.
                        var textDateTime = new CustomTextBox
                        {
                            ID = controlUniqueId,
                            BorderWidth = 1,
                            Width = item.Width,
                            AutoPostBack = false,
                            InputType = BaseCustomTextBox.TextBoxType.Time,
                            ToolTip = @"e.g. 13:59"
                        };
                        if (!String.IsNullOrEmpty(dr[item.FieldName].ToTrim())) textDateTime.Text = dr[item.FieldName].ToTrim();
                        if (String.IsNullOrEmpty(textDateTime.Text)) textDateTime.Text = item.DefaultValue;
                        wcs[0] = textDateTime;
                        break;
                    }

                #endregion
                #region Numeric

                case "Numeric":
                    {
                        // DecimalPoint is taken from ExgRateDecimalPoint directly, without the
                        // fallback to 7 used in the Dollar case.
                        var numericText = new CustomTextBox
                        {
                            ID = controlUniqueId,
                            BorderWidth = 1,
                            Width = item.Width,
                            AutoPostBack = false,
                            InputType = BaseCustomTextBox.TextBoxType.Numeric,
                            DecimalPoint = claimToken.ExgRateDecimalPoint,
                            EnableViewState = true
                        };

                        // Any stored value, whatever the field name, is formatted through
                        // AppUtil.ReturnDecimal with ExgRateDecimalPoint.
                        if (!String.IsNullOrEmpty(dr[item.FieldName].ToTrim())) numericText.Text =
                            item.FieldName == "EXCHANGE_RATE" ? AppUtil.ReturnDecimal(dr[item.FieldName].ToDouble(), claimToken.ExgRateDecimalPoint) : AppUtil.ReturnDecimal(dr[item.FieldName].ToDouble(), claimToken.ExgRateDecimalPoint);
                        if (String.IsNullOrEmpty(numericText.Text)) numericText.Text = item.DefaultValue;
                        wcs[0] = numericText;
                        break;
                    }

                #endregion

                #region ReadOnly

                case "ReadOnly":
                    {
                        // This Label gets no ID and shows "Auto Calc" until the row supplies a
                        // value.
                        var readOnlyText = new Label
                        {
                            Text = "Auto Calc"
                        };
                        // The stored value is rounded to two decimals and formatted with two
                        // places, for example 7.126 becomes "7.13".
                        if (!String.IsNullOrEmpty(dr[item.FieldName].ToTrim())) readOnlyText.Text = string.Format("{0:0.00}", Math.Round(dr[item.FieldName].ToTrim().ToDouble(), 2));
                        wcs[0] = readOnlyText;
                        break;
                    }

                #endregion

                #region CheckBox

                case "CheckBox":
                    {
                        var checkBox = new CheckBox { ID = controlUniqueId };
                        // The box is checked only for "True" or "Yes" in any letter case, and
                        // every other non-empty value leaves it unchecked.
                        if (!String.IsNullOrEmpty(dr[item.FieldName].ToTrim())) checkBox.Checked = (dr[item.FieldName].ToTrim().EqualsIngoreCase("True") || dr[item.FieldName].ToTrim().EqualsIngoreCase("Yes"));

                        wcs[0] = checkBox;
                        break;
                    }

                #endregion

                #region AutoRunningNumber

                case "AutoRunningNumber":
                    {
                        var runningNumberLabel = new Label { ID = controlUniqueId };
                        // The number shown is the row's position in its table counted from 1, so
                        // the third row shows "3".
                        var rowsIndexOf = dr.Table.Rows.IndexOf(dr);
                        runningNumberLabel.Text = (rowsIndexOf + 1).ToString(CultureInfo.InvariantCulture);
                        wcs[0] = runningNumberLabel;
                        break;
                    }

                #endregion
            }

            // setControlStatus receives TravelExpenseCode, the SUBCODE value (empty when the table
            // has no such column) and the field type, and must return a bool. That result sets
            // Enabled on the main control only, replacing any value set earlier in the case.
            wcs[0].Enabled = (bool)setControlStatus.DynamicInvoke(claimToken.TravelExpenseCode, subCode, item.FieldType);

            return wcs;
        }

        #endregion

        /// <summary>
        /// Set the value and get the value from a cell to send the parameter to update the database (MyRecord...)
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="empNo"></param>
        /// <param name="claimCode"></param>
        /// <param name="signInToken"></param>
        /// <param name="claimToken"></param>
        /// <param name="item"></param>
        /// <param name="td"></param>
        /// <param name="objValue"></param>
        /// <param name="objInputValue"></param>
        /// <param name="expenseCode"></param>
        /// <param name="uniqueId"></param>
        /// <param name="eventType"></param>
        /// <param name="saveAttach"></param>
        public static void SetGetControlValue(int rowIndex, String empNo, String claimCode, SignInToken signInToken,
            ClaimToken claimToken, ControlPropertiesItem item, HtmlTableCell td, ref object objValue, object objInputValue = null, String expenseCode = "", int uniqueId = 0, EventType eventType = EventType.Save, bool saveAttach = true)
        {
            // The field name is trimmed once and reused for the ID and every comparison below.
            var fieldName = item.FieldName.Trim();

            // For example "AMOUNT" with expense code "E01" and uniqueId 2 gives "AMOUNTE012". The
            // write branches prefix it with "txt", "ddl", "udp", "lbl" or "chk" to find the
            // control.
            var controlNameUniqueId = fieldName + expenseCode.Trim() + uniqueId;

            var controleMode = typeof(ControlMode);
            // FieldType is parsed into ControlMode ignoring case; a name that is not a ControlMode
            // member makes Enum.Parse throw ArgumentException.
            switch ((ControlMode)Enum.Parse(controleMode, item.FieldType, true))
            {
                case ControlMode.Num:
                    // With eventType zero the control's value is read into objValue; otherwise
                    // objInputValue is written into a control located by ID.
                    if (eventType == 0)
                    {
                        // The as-cast means a different control type leaves objValue at whatever
                        // the caller passed in.
                        var txtValue = td.Controls[0] as CustomTextBox;
                        if (txtValue != null) objValue = txtValue.Text;
                        // A NaN result becomes 0.
                        if (double.IsNaN(objValue.ToDouble())) objValue = 0;
                        // Values other than the exchange rate are rounded to two decimals, so
                        // "3.456" becomes 3.46. The exchange rate is returned as its raw text.
                        if (!fieldName.Equals("EXCHANGE_RATE")) objValue = Math.Round(objValue.ToDouble(), 2);
                        else if (txtValue != null) objValue = txtValue.Text;
                    }
                    else
                    {
                        // Nothing is written when no input is given, and an EXCHANGE_RATE box is
                        // never overwritten here.
                        if (objInputValue != null)
                        {
                            var txtNumeric = td.FindControl("txt" + controlNameUniqueId) as CustomTextBox;
                            if (txtNumeric != null)
                            {
                                if (!fieldName.Equals("EXCHANGE_RATE")) txtNumeric.Text = objInputValue.ToTrim();
                            }
                        }
                    }

                    break;

                case ControlMode.Txt:
                    if (eventType == 0)
                    {
                        // These direct casts throw InvalidCastException if the cell's first
                        // control is of another type.
                        objValue = ((TextBox)(td.Controls[0])).Text.Trim();
                    }
                    else
                    {
                        var txtText = td.FindControl("txt" + controlNameUniqueId) as TextBox;
                        if (txtText != null)
                        {
                            txtText.Text = objInputValue.ToTrim();
                        }
                    }
                    break;

                case ControlMode.DD:
                    if (eventType == 0)
                    {
                        // The blank first item added by GetControl yields an empty string when
                        // nothing else is chosen.
                        objValue = ((DropDownList)(td.Controls[0])).SelectedItem.Value;
                    }
                    else
                    {
                        var ddlText = td.FindControl("ddl" + controlNameUniqueId) as DropDownList;
                        if (ddlText != null)
                        {
                            WebUtil.SelectByValue(ddlText, objInputValue.ToTrim());
                        }
                    }
                    break;

                case ControlMode.Date:
                    if (eventType == 0)
                    {
                        // When ToDateTime yields DateTime.MinValue, for instance for an empty
                        // picker, the current time is stored instead.
                        objValue = ((UiDatePicker)td.Controls[0]).Text;

                        objValue = objValue.ToDateTime() != DateTime.MinValue ? objValue : DateTime.Now;
                    }
                    else
                    {
                        var datePicker = td.FindControl("udp" + controlNameUniqueId) as UiDatePicker;
                        if (datePicker != null)
                        {
                            // Input that converts to DateTime.MinValue clears the picker; any
                            // other input is written as the input's own ToString text.
                            datePicker.Text = objInputValue.ToDateTime() != DateTime.MinValue ? objInputValue.ToString() : null;
                        }
                    }
                    break;

                case ControlMode.Time:
                    if (eventType == 0)
                    {
                        var objValue1 = ((CustomTextBox)(td.Controls[0])).Text;
                        // A bare ":" is saved as an empty string.
                        objValue = objValue1.Trim().Equals(":") ? string.Empty : objValue1;
                    }
                    else
                    {
                        var txtTime = td.FindControl("txt" + controlNameUniqueId) as CustomTextBox;
                        if (txtTime != null)
                        {
                            txtTime.Text = objInputValue.ToTrim();
                        }
                    }
                    break;

                case ControlMode.Dollar:
                    if (eventType == 0)
                    {
                        objValue = ((CustomTextBox)(td.Controls[0])).Text;
                        objValue = objValue.ToDouble();
                    }
                    else
                    {
                        var textBox = td.FindControl("txt" + controlNameUniqueId) as CustomTextBox;
                        if (textBox != null)
                        {
                            textBox.Text = objInputValue.ToTrim();
                        }
                    }
                    break;

                case ControlMode.Attach:
                    // All three casts run for both event types and assume the order in which
                    // GetControl built the cell.
                    var uploadAttach = (FileUpload)(td.Controls[0]);
                    var linkAttach = (HyperLink)(td.Controls[1]);
                    var chkAttach = (CheckBox)(td.Controls[2]);

                    if (eventType == 0)
                    {
                        //New Logic to Get Value First time 
                        if (!String.IsNullOrEmpty(uploadAttach.PostedFile?.FileName))
                        {
                            if (saveAttach)
                            {

                                // A Status of 1 makes the returned message the value. Otherwise
                                // objValue keeps the caller's value, and the link is still rebuilt
                                // from it.
                                var result = WebUtil.SaveFile(uploadAttach, signInToken, claimToken, empNo, claimCode);

                                if (result.Status == 1) objValue = result.Message;
                                linkAttach.NavigateUrl = "Attach.aspx?" + EncryptUtil.AesEncrypt("attach=" + objValue.ToTrim());
                                linkAttach.Target = "_blank";
                                linkAttach.Text = objValue.ToTrim();

                                chkAttach.CssClass = "middle nowrap";

                                // The session key is the field name plus the row index, for
                                // example "RECEIPT" and 2 give "RECEIPT2", so a later postback
                                // without a new file still finds the name.
                                HttpContext.Current.Session[item.FieldName + rowIndex] = linkAttach.Text;
                            }
                        }
                        else if (HttpContext.Current.Session[item.FieldName + rowIndex] != null)
                        {
                            objValue = HttpContext.Current.Session[item.FieldName + rowIndex];

                            if (!String.IsNullOrEmpty(objValue.ToTrim()))
                            {
                                linkAttach.NavigateUrl = "Attach.aspx?" + EncryptUtil.AesEncrypt("attach=" + objValue.ToTrim());
                                linkAttach.Target = "_blank";
                                linkAttach.Text = objValue.ToTrim();

                                chkAttach.CssClass = "middle nowrap";
                            }
                        }
                        else
                        {

                            // The test is on FieldName, not on the link, so a non-empty field name
                            // reads the link text even when that text is empty.
                            if (!String.IsNullOrEmpty(item.FieldName.ToTrim()))
                            {
                                objValue = ((HyperLink)(td.Controls[1])).Text;
                                linkAttach.NavigateUrl = "Attach.aspx?" + EncryptUtil.AesEncrypt("attach=" + objValue.ToTrim());
                                linkAttach.Target = "_blank";
                                linkAttach.Text = objValue.ToTrim();

                                chkAttach.CssClass = "middle nowrap";
                            }
                            else objValue = DBNull.Value;
                        }

                        // A checked Remove box overrides every branch above: it drops the session
                        // entry and stores DBNull.
                        if (chkAttach.Checked)
                        {
                            if (HttpContext.Current.Session[item.FieldName + rowIndex] != null)
                                HttpContext.Current.Session.Remove(item.FieldName + rowIndex);

                            objValue = DBNull.Value;
                        }
                    }
                    else
                    {
                        // When eventType is not zero nothing is written; the current link text, or
                        // an empty string, is returned.
                        objValue = !String.IsNullOrEmpty(linkAttach.Text) ? linkAttach.Text : string.Empty;
                    }
                    break;


                case ControlMode.Lbl:
                    if (eventType == 0)
                    {
                        objValue = ((Label)(td.Controls[0])).Text.Trim();
                    }
                    else
                    {
                        var label = td.FindControl("lbl" + controlNameUniqueId) as Label;
                        if (label != null) label.Text = objInputValue.ToTrim();
                    }
                    break;

                case ControlMode.Chk:
                    if (eventType == 0)
                    {
                        objValue = ((CheckBox)(td.Controls[0])).Checked;
                    }
                    else
                    {
                        var chkText = td.FindControl("chk" + controlNameUniqueId) as CheckBox;
                        // The write branch ignores objInputValue and only sets the caption to Yes
                        // or No from the box's current state.
                        if (chkText != null) chkText.Text = chkText.Checked ? "Yes" : "No";
                    }
                    break;

                case ControlMode.RunN:
                    // rowIndex is used as given, without the +1 that GetControl applies to the row
                    // position.
                    var counter = rowIndex.ToString(CultureInfo.InvariantCulture);
                    if (eventType == 0)
                    {
                        objValue = counter;
                    }
                    else
                    {
                        var txtRunning = td.Controls[0] as Label;
                        if (txtRunning != null) txtRunning.Text = counter;
                    }
                    break;

                default:
                    // Any ControlMode member not listed above is read as a TextBox, and the cast
                    // throws if the cell holds something else.
                    objValue = ((TextBox)(td.Controls[0])).Text.Trim();
                    break;
            }
        }
    }
}
