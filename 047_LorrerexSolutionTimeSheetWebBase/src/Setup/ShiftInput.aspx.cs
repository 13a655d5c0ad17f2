/*
 * Sets up a shift entry page: reads the workgroup and id from the request, shows or hides sections
 * and grid columns according to TimeSheetToken settings, and fills dropdown lists. InitControls
 * resolves the workgroup into valWorkGroup.Text, and FillDdlPhShift later uses that text as its
 * query filter, so it must run after InitControls. The profile lists are loaded through Handler
 * queries. The employee field and leave profile lists instead read DataTables kept in ViewState
 * under "dtEmpField" and "dtLeaveProfile". Most lists end up with an empty first item so that
 * nothing has to be chosen.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Web.Controls;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Setup
{
    public partial class BaseShiftInput : BasePage
    {
        /// <summary>
        /// Each section or column is switched on only by its own setting. Anything not switched on
        /// here keeps the visibility it already had, apart from divMeal, which is hidden when
        /// NormalBreak is set.
        /// </summary>
        private void InitControls()
        {

            // The "wg" request value is decoded and trimmed before use, so the description match
            // below compares trimmed text on both sides.
            string queryString = Decode(RequestKeys["wg"].ToTrim());

            // With this flag on, the "wg" value is treated as a workgroup description and swapped
            // for the code whose description it is. Without such a code the raw value is kept.
            if (TimeSheetToken.WorkgroupDesc == "1")
            {
                // A like search on descriptions in the WGP category can return several codes, so
                // the exact comparison below picks among them.
                var param = new CodeParam
                {
                    Query = { Category = "WGP", LikeDescription = queryString },
                    OrderBy = CodeParam.OrderBys.Code_Asc,
                };

                var dt = new CodeHandler(Credential).Get(param);
                // For example, "North" may like-match rows described "North" and "North East";
                // only the row whose trimmed DESC equals "North" is taken. With codes in ascending
                // order, the lowest code wins if two rows share that description.
                DataRow match = dt.AsEnumerable().FirstOrDefault(r => r["DESC"].ToTrim() == queryString);
                if (match != null)
                {
                    queryString = match["CODE"].ToTrim();
                }
            }
            valWorkGroup.Text = queryString;

            // A non-empty id disables txtShift, so the shift value cannot be changed on the page;
            // an empty or missing id leaves it editable.
            hidId.Value = RequestKeys["id"];
            if (!string.IsNullOrEmpty(hidId.Value))
            {
                txtShift.Enabled = false;
            }

            // WeeklyShift only makes divShiftType visible. The shift type list is filled only when
            // ShiftType has a value, so with WeeklyShift alone the section shows whatever items
            // the list already had.
            if (TimeSheetToken.WeeklyShift == "1")
            {
                divShiftType.Visible = true;
            }

            if (!string.IsNullOrEmpty(TimeSheetToken.ShiftType))
            {
                divShiftType.Visible = true;
                FillDdlShiftType();
            }

            if (TimeSheetToken.PhEveSetup == "1")
            {
                divPhEve.Visible = true;
            }

            if (TimeSheetToken.CalSync == "1")
            {
                divWorkCode.Visible = true;
            }

            if (!string.IsNullOrEmpty(TimeSheetToken.OtReq))
            {
                divOtReq.Visible = true;
            }

            // Any non-empty ImportMeal shows tblImportMeal; only the value "2" also shows
            // divImportMeal2.
            if (!string.IsNullOrEmpty(TimeSheetToken.ImportMeal))
            {
                tblImportMeal.Visible = true;
                if (TimeSheetToken.ImportMeal == "2")
                {
                    divImportMeal2.Visible = true;
                }
            }

            // NormalBreak swaps the meal section for the normal break section. A value of "1"
            // shows column 3 and hides columns 4 and 5; any other non-empty value does the
            // opposite, so the two column sets never show together.
            if (!string.IsNullOrEmpty(TimeSheetToken.NormalBreak))
            {
                divMeal.Visible = false;
                divNormalBreak.Visible = true;

                bool showBreakOTHr = TimeSheetToken.NormalBreak == "1";
                gvNormalBreak.Columns[3].Visible = showBreakOTHr;
                gvNormalBreak.Columns[4].Visible = !showBreakOTHr;
                gvNormalBreak.Columns[5].Visible = !showBreakOTHr;
            }

            if (TimeSheetToken.PhShiftSetup == "1")
            {
                divPh.Visible = true;
            }

            if (!string.IsNullOrEmpty(TimeSheetToken.OtMax))
            {
                divOtLimit.Visible = true;
            }

            if (TimeSheetToken.MealBreak == "1")
            {
                divMealBreak.Visible = true;
                // Column 7 of the meal break grid appears only when MealBreakRate is "1";
                // otherwise it is hidden.
                gvMealBreak.Columns[7].Visible = TimeSheetToken.MealBreakRate == "1";
            }

            if (TimeSheetToken.OtEntitlement == "1")
            {
                divOtEntitlement.Visible = true;
            }

            if (TimeSheetToken.PhOvertime == "1")
            {
                divOtPh.Visible = true;
            }

            if (!string.IsNullOrEmpty(TimeSheetToken.EmpFilter))
            {
                GetEmpField();
                // EmpFilter is a comma list, and Contains matches whole entries exactly. For
                // example, "OT,DR" shows the OT and DR columns but not the OTTI ones. An entry
                // written with a space, as in "OT, DR", gives " DR", which matches nothing.
                string[] empFilter = TimeSheetToken.EmpFilter.Split(',');
                if (empFilter.Contains("OT"))
                {
                    gvOtRatio.Columns[5].Visible = true;
                    gvOtRatio.Columns[6].Visible = true;
                }
                if (empFilter.Contains("OTTI"))
                {
                    gvOtTiRatio.Columns[5].Visible = true;
                    gvOtTiRatio.Columns[6].Visible = true;
                }
                if (empFilter.Contains("OTCN"))
                {
                    gvOtCnRatio.Columns[5].Visible = true;
                    gvOtCnRatio.Columns[6].Visible = true;
                }
                if (empFilter.Contains("OTPH"))
                {
                    gvOtPhRatio.Columns[5].Visible = true;
                    gvOtPhRatio.Columns[6].Visible = true;
                }
                if (empFilter.Contains("OTCNPH"))
                {
                    gvOtCnPhRatio.Columns[5].Visible = true;
                    gvOtCnPhRatio.Columns[6].Visible = true;
                }

                // The DR, DRCN and PR grids show their filter columns at positions 4 and 5, not 5
                // and 6 as in the OT grids.
                if (empFilter.Contains("DR"))
                {
                    gvDrRatio.Columns[4].Visible = true;
                    gvDrRatio.Columns[5].Visible = true;
                }
                if (empFilter.Contains("DRCN"))
                {
                    gvDrCnRatio.Columns[4].Visible = true;
                    gvDrCnRatio.Columns[5].Visible = true;
                }
                if (empFilter.Contains("PR"))
                {
                    gvPrRatio.Columns[4].Visible = true;
                    gvPrRatio.Columns[5].Visible = true;
                }
                if (empFilter.Contains("ALW"))
                {
                    gvAllowance.Columns[9].Visible = true;
                    gvAllowance.Columns[10].Visible = true;
                }
                if (empFilter.Contains("RND"))
                {
                    // Along with showing liRound, RND removes the inline visibility style from f7,
                    // so f7 falls back to its default visibility.
                    liRound.Visible = true;
                    f7.Style.Remove("visibility");
                }
            }

            if (TimeSheetToken.PhDayRate == "1")
            {
                divPrRatio.Visible = true;
            }

            if (TimeSheetToken.AllowanceGroup == "1")
            {
                // Columns 11 and 12 are switched independently of the ALW filter columns 9 and 10,
                // so any mix of them can be shown.
                gvAllowance.Columns[11].Visible = true;
            }

            if (TimeSheetToken.AllowanceRound == "1")
            {
                gvAllowance.Columns[12].Visible = true;
            }

            if (TimeSheetToken.AutoShift == "1")
            {
                divAutoShift.Visible = true;
            }

            if (TimeSheetToken.SplitShift == "1")
            {
                divSplitShift.Visible = true;
            }
        }

        /// <summary>
        /// The three fixed options are added without clearing the list first, so calling this twice
        /// on one control lists each option twice.
        /// </summary>
        private void FillDdlOtOnLeave(BaseUiMultiSelect ddl)
        {
            ddl.Items.Add(new ListItem { Value = "F", Text = "Full" });
            ddl.Items.Add(new ListItem { Value = "A", Text = "AM" });
            ddl.Items.Add(new ListItem { Value = "P", Text = "PM" });
        }

        /// <summary>
        /// ShiftProfile is a comma list; each of ALW, RATIO and RND both shows its section and
        /// loads its dropdown, and entries are matched exactly.
        /// </summary>
        private void FillDdlProfile()
        {
            string[] profile = TimeSheetToken.ShiftProfile.Split(',');
            if (profile.Contains("ALW"))
            {
                divAllowanceProfile.Visible = true;
                FillDdlAllowanceProfile();
            }

            if (profile.Contains("RATIO"))
            {
                divRatioProfile.Visible = true;
                FillDdlRatioProfile();
            }

            if (profile.Contains("RND"))
            {
                divRoundProfile.Visible = true;
                FillDdlRoundProfile();
            }
        }

        /// <summary>
        /// The list is rebuilt from the distinct profile field: each row gives one item whose value
        /// and text are the same trimmed PROFILE. An empty item is then put first unless one is
        /// already there.
        /// </summary>
        private void FillDdlAllowanceProfile()
        {
            AllowanceParam p1 = new AllowanceParam() { Field = AllowanceParam.Fields.Profile };
            DataTable dt = Handler.Get<AllowanceEntity>(p1);

            ddlAllowanceProfile.Items.Clear();
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    ddlAllowanceProfile.Items.Add(new ListItem
                    {
                        Value = dr["PROFILE"].ToString().Trim(),
                        Text = dr["PROFILE"].ToString().Trim()
                    });
                }
            }
            // ListItem equality compares both text and value, so a row with an empty PROFILE
            // already counts as the blank item and stops a second one being inserted.
            if (!ddlAllowanceProfile.Items.Contains(new ListItem(string.Empty, string.Empty)))
                ddlAllowanceProfile.Items.Insert(0, new ListItem(string.Empty, string.Empty));
        }

        /// <summary>
        /// Same pattern as the allowance list, but loading ratio profiles: clear, add one item per
        /// trimmed PROFILE, then ensure an empty first item.
        /// </summary>
        private void FillDdlRatioProfile()
        {
            RatioParam p1 = new RatioParam() { Field = RatioParam.Fields.Profile };
            DataTable dt = Handler.Get<RatioEntity>(p1);

            ddlRatioProfile.Items.Clear();
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    ddlRatioProfile.Items.Add(new ListItem
                    {
                        Value = dr["PROFILE"].ToString().Trim(),
                        Text = dr["PROFILE"].ToString().Trim()
                    });
                }
            }
            if (!ddlRatioProfile.Items.Contains(new ListItem(string.Empty, string.Empty)))
                ddlRatioProfile.Items.Insert(0, new ListItem(string.Empty, string.Empty));
        }

        /// <summary>
        /// Same pattern again, for round profiles; a null table leaves just the empty item.
        /// </summary>
        private void FillDdlRoundProfile()
        {
            RoundParam p1 = new RoundParam() { Field = RoundParam.Fields.Profile };
            DataTable dt = Handler.Get<RoundEntity>(p1);

            ddlRoundProfile.Items.Clear();
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    ddlRoundProfile.Items.Add(new ListItem
                    {
                        Value = dr["PROFILE"].ToString().Trim(),
                        Text = dr["PROFILE"].ToString().Trim()
                    });
                }
            }
            if (!ddlRoundProfile.Items.Contains(new ListItem(string.Empty, string.Empty)))
                ddlRoundProfile.Items.Insert(0, new ListItem(string.Empty, string.Empty));
        }

        private void FillDdlPhShift()
        {
            // Shifts are limited to the workgroup code now in valWorkGroup.Text and sorted by
            // shift in ascending order. If the workgroup has not been set yet, the filter value is
            // whatever the label holds.
            ShiftParam p1 = new ShiftParam()
            {
                Field = ShiftParam.Fields.LgtCode,
                Query = { WorkGroup = valWorkGroup.Text },
                OrderBy = ShiftParam.OrderBys.Shift_Asc
            };
            DataTable dt = Handler.Get<ShiftEntity>(p1);

            ddlPhShift.Items.Clear();
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    ddlPhShift.Items.Add(new ListItem
                    {
                        Value = dr["SHIFT"].ToString().Trim(),
                        Text = dr["SHIFT"].ToString().Trim()
                    });
                }
            }
            if (!ddlPhShift.Items.Contains(new ListItem(string.Empty, string.Empty)))
                ddlPhShift.Items.Insert(0, new ListItem(string.Empty, string.Empty));
        }

        /// <summary>
        /// The list always starts with an empty item, then adds the options in a fixed order of W
        /// before S, whatever the order in the setting. For example, "S,W" gives the empty item,
        /// Weekly-Based, then Split Shift.
        /// </summary>
        private void FillDdlShiftType()
        {
            String[] shiftType = TimeSheetToken.ShiftType.Split(',');

            ddlShiftType.Items.Clear();
            ddlShiftType.Items.Add(new ListItem { Value = string.Empty, Text = string.Empty});
            if (shiftType.Contains("W"))
            {
                ddlShiftType.Items.Add(new ListItem { Value = "W", Text = "Weekly-Based" });
            }
            if (shiftType.Contains("S"))
            {
                ddlShiftType.Items.Add(new ListItem { Value = "S", Text = "Split Shift" });
            }
        }

        /// <summary>
        /// Items are appended without clearing, so any existing entries remain. Each row gives an
        /// item whose value is CODE and whose text is DESC, and a missing ViewState table leaves
        /// only the empty item. A non-empty value is selected by matching it against the codes.
        /// </summary>
        private void FillDdlEmpField(DropDownList ddl, string value)
        {
            var dt = (DataTable)ViewState["dtEmpField"];
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    ddl.Items.Add(new ListItem
                    {
                        Value = dr["CODE"].ToString().Trim(),
                        Text = dr["DESC"].ToString().Trim()
                    });
                }
            }
            if (!ddl.Items.Contains(new ListItem(string.Empty, string.Empty))) ddl.Items.Insert(0, new ListItem(string.Empty, string.Empty));
            if (!string.IsNullOrEmpty(value)) ddl.SelectedValue = value;
        }

        private void FillDdlLeaveProfile(DropDownList ddl, string value)
        {
            // A null control is skipped silently, so callers can pass the result of a lookup that
            // may find nothing.
            if (ddl == null) return;

            var dt = (DataTable)ViewState["dtLeaveProfile"];

            // The list is rebuilt only when the stored table has rows; with zero rows its existing
            // items stay as they are. Adding a string makes the code both the text and the value
            // of each item, after an empty first item.
            if (dt.Rows.Count > 0)
            {
                ddl.Items.Clear();
                ddl.Items.Add(string.Empty);
                foreach (DataRow dr in dt.Rows)
                {
                    ddl.Items.Add(dr["CODE"].ToTrim());
                }
            }

            if (!string.IsNullOrEmpty(value)) ddl.SelectedValue = value;
        }
    }
}
