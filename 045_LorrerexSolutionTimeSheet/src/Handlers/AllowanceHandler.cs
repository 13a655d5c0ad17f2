/*
 * Computes allowance amounts for timesheet days and summary sheets from the allowance ratio rows
 * attached to a shift, and serves the allowance setup table with layout field names filled in.
 * Ratios can be extended with profile rows by GetAllowanceProfile and labelled with leave
 * descriptions by GetLeaveProfile. GetAllowance then walks them per code, group and component,
 * calling CalcAmount to add fixed or per-hour units and DoMatch to apply round tables. Clock-time
 * methods move any time earlier than the shift's day-two breakline (06:00 if unset) forward one
 * day, so night shifts compare on one scale. CalcTimeLine and GetCodeAllowance set amounts from
 * the timeline and from text entries, and every calculated amount is written into the
 * ComponentEntity values of the sheet's allowance items.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Adapters;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Handlers;
using static Lorrerex.Solution.TimeSheet.Core.Resource;
using Lorrerex.Solution.TimeSheet.Adapters;
using Lorrerex.Solution.TimeSheet.Interfaces;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Entities;

namespace Lorrerex.Solution.TimeSheet.Handlers {
   [Handler("AllowanceHandler")]
   public class AllowanceHandler :BaseHandler, IAllowanceHandler {

      #region Constructors
      public AllowanceHandler(CredentialToken credentialToken) : base(credentialToken) {
      }
      #endregion

      /// <summary>
      /// Loads the allowance rows ordered by work group, shift, weekday, code, sort number, ceiling
      /// and both times, then copies into each row's FIELD column the field name of the ALW
      /// timesheet layout entry whose identifier equals the row's code.
      /// </summary>
      public DataTable Get() {

         var aParam = new AllowanceParam() {
            OrderBy = AllowanceParam.OrderBys.WorkGroup_Shift_Weekday_Code_SortNo_Ceiling_Time1_Time2
         };
         DataTable dt = new AllowanceAdapter(DbPointer).Open(aParam);

         LayoutHandler layout = new LayoutHandler(CredentialToken);
         // The layout table is fetched once and scanned again for every allowance row.
         DataTable fields = layout.Get("", "ALW", "", "timesheet", "");

         foreach (DataRow dr in dt.Rows) {
            foreach (DataRow field in fields.Rows) {
               // Both sides go through ToTrim, so padding in either column does not stop a match;
               // the first matching layout field wins, and rows without a match keep their FIELD
               // value.
               if (dr["CODE"].ToTrim() == field["IDENTIFIER"].ToTrim()) {
                  dr["FIELD"] = field["FIELD_NAME"];
                  break;
               }
            }
         }

         // Marks the FIELD edits as unchanged, so callers that inspect row state or save changes
         // do not see them as pending modifications.
         dt.AcceptChanges();
         return dt;
      }

      /// <summary>
      /// The three sort-number methods each open a new adapter on DbPointer and return its integer
      /// result unchanged.
      /// </summary>
      public int UpdateSortNo(string profile, int sortNo) {
         return new AllowanceAdapter(DbPointer).UpdateSortNo(profile, sortNo);
      }
      public int UpdateSortNo_Up(string profile, int sortNo, int id) {
         return new AllowanceAdapter(DbPointer).UpdateSortNo_Up(profile, sortNo, id);
      }
      public int UpdateSortNo_Down(string profile, int sortNo, int id) {
         return new AllowanceAdapter(DbPointer).UpdateSortNo_Down(profile, sortNo, id);
      }

      /// <summary>
      /// Only ratios with a non-empty Lv are looked up; when several leave profiles share the code
      /// the first is used, and when none has it Leaves keeps its earlier value.
      /// </summary>
      public void GetLeaveProfile(ShiftEntity shift, IEnumerable<CodeEntity> leaveProfiles) {

         // วนหารายการขาดลา
         foreach (var alw in shift.Allowance.Ratios.Where(a => a.Lv != null && !a.Lv.Equals(string.Empty))) {

            // หาใน leave profiles
            var leaveProfile = leaveProfiles.Where(l => l.Code == alw.Lv).FirstOrDefault();

            // ถ้าเจอขาดลา
            if (leaveProfile != null) {

               // ให้ allowance รายการนี้แสดง อาการลามากสุดตาม leave profile
               alw.Leaves = leaveProfile.Description;
            }
         }

      }
      /// <summary>
      /// Appends rather than replaces: profile rows follow the shift's own ratios. Concat and Where
      /// are deferred, so the filter runs each time Ratios is enumerated, and calling this twice
      /// adds the profile rows twice. Only the shift's value is trimmed before comparing.
      /// </summary>
      public void GetAllowanceProfile(ShiftEntity shift, IEnumerable<AllowanceEntity> alwProfiles) {

         // หา list allowance ใน allowance profile
         var oldAlw = alwProfiles.Where(a => a.Profile == shift.AllowanceProfile.Trim());

         // รวม list allowance ใน shift กับ profile
         shift.Allowance.Ratios = shift.Allowance.Ratios.Concat(oldAlw);

         // จบการหา ratio จาก allowance profile
      }

      /// <summary>
      /// A leave day is processed only when OnLeave is exactly "Y". Each code's ratios are narrowed
      /// by FilterEmp and FilterLeave, then for every allowance component each distinct trimmed
      /// group is scanned, and scanning a group stops at the first ratio that reports it paid.
      /// </summary>
      public virtual void GetAllowance(TimeSheetEntity timesheet, ShiftEntity shift) {

         // ถ้า Leave (ลา) หรือ Absent (ขาดงาน) ให้ข้ามเพราะ allowance ไม่รวม leave
         if (timesheet.Leave.IsLeave && shift.Allowance.OnLeave != "Y") {
            return;
         }

         // วน ratio ตาม allownace profile
         foreach (var type in shift.Allowance.Ratios.GroupBy(items => items.Code).Select(g => g)) {

            // หา ratio ตาม code บรรทัดแรก
            var ratios = shift.Allowance.Ratios.Where(ratio => ratio.Code == type.Key);

            // กรอง ratio ตามกลุ่มพนักงาน
            var ratios2 = FilterEmp(timesheet, ratios);

            // กรอง ratio ตามรายการขาดลา
            var ratios3 = FilterLeave(timesheet, ratios2);

            // วน allowance.items
            foreach (var component in timesheet.Allowance.Items) {

               // วน Group เฉพาะ distinct
               foreach (var group in ratios3.Select(r => r.Group.ToTrim()).Distinct()) {

                  // วน ratios ตาม component
                  foreach (var ratio in ratios3.Where(r => r.Group.ToTrim() == group).Reverse()) {

                     // ถ้า field ใน ratio ตรงกับ allowance item และ method ตรงกับรายการยอดรวม แคลคุเลทเลย
                     if (component.Key == ratio.Field && Enum.TryParse(ratio.Method, out AllowanceMethod method)) {

                        // The single | evaluates both calls: CalcAmount runs first, and DoMatch
                        // then receives the amount CalcAmount just left in the component. Either
                        // one returning true ends this group's scan.
                        if (CalcAmount(method, component, ratio, timesheet, shift) |
                           DoMatch(method, component, ratio, timesheet, shift)) {
                           break;
                        }

                     }

                  }

               }


            }


         }

      }

      /// <summary>
      /// When a text item's key is in codeAllowances and its text equals a code's Description
      /// exactly, the component named by the entry's Identifier is overwritten with that code's
      /// Amount, or 0 when Amount is null. With several matching codes the last wins; unmatched
      /// text leaves amounts untouched.
      /// </summary>
      public virtual void GetCodeAllowance(TimeSheetEntity timesheet, Dictionary<string, CodeAllowanceItem> codeAllowances) {

         foreach (var text in timesheet.Text.Items) {
            if (codeAllowances.ContainsKey(text.Key)) {

               var codeAllowance = codeAllowances[text.Key];

               foreach (var code in codeAllowance.Codes) {
                  if (code.Description == text.Value.Text) {
                     timesheet.Allowance.Items[codeAllowance.Identifier].Amount = code.Amount.GetValueOrDefault();
                  }
               }

            }
         }
      }

      /// <summary>
      /// Summary-sheet pass with no leave check, grouping, filtering or break, so every ratio whose
      /// Field matches a component is applied in turn: additive methods accumulate, while the
      /// assigning ones leave only the last result.
      /// </summary>
      public void GetAllowance(SumSheetEntity sumsheet, ShiftEntity shift) {

         // วน allowance.items
         foreach (var component in sumsheet.Allowance.Items) {

            // วน ratio ตาม allownace profile
            foreach (var ratio in shift.Allowance.Ratios) {

               // ถ้า field ใน ratio ตรงกับ allowance item และ method ตรงกับรายการยอดรวม แคลคุเลทเลย
               if (component.Key == ratio.Field && Enum.TryParse(ratio.Method, out AllowanceMethod method)) {
                  this.CalcAmount(method, component, ratio, sumsheet);
               }
            }
         }
      }

      /// <summary>
      /// Applies one ratio to a day and reports whether it paid. Threshold methods add Unit once
      /// the measured hours reach Ceiling; Equivalent methods add the hours times Unit, using 1
      /// when Unit is null. Unhandled methods and unmet conditions return false.
      /// </summary>
      public virtual bool CalcAmount(AllowanceMethod method, KeyValuePair<string, ComponentEntity> component, AllowanceEntity allowance, TimeSheetEntity timesheet, ShiftEntity shift) {

         // Times below this breakline get 24 hours added: with the default 06:00, 02:00 becomes
         // 26:00 while 22:00 stays 22:00, keeping a night shift's times in order.
         TimeSpan day2Breakline = shift.Day2Breakline ?? new TimeSpan(6, 0, 0);

         switch (method) {

            case AllowanceMethod.WorkHours:
               if (timesheet.WorkHours >= allowance.Ceiling) {
                  component.Value.Amount += allowance.Unit.ToDouble();
                  return true;
               }
               break;

            case AllowanceMethod.NormalHours:
               if (timesheet.NormalHours >= allowance.Ceiling) {
                  component.Value.Amount += allowance.Unit.ToDouble();
                  return true;
               }
               break;

            case AllowanceMethod.OvertimeHours:
               // Sums regular, early-in and cross-night overtime; the sum-sheet overload and
               // DoMatch use Overtime.Hours alone.
               if ((timesheet.Overtime.Hours + timesheet.Overtime.EarlyIn.Hours + timesheet.Overtime.CrossNight.Hours) >= allowance.Ceiling) {
                  component.Value.Amount += allowance.Unit.ToDouble();
                  return true;
               }
               break;

            case AllowanceMethod.OvertimeHoursForTimeIn:
               if (timesheet.Overtime.EarlyIn.Hours >= allowance.Ceiling) {
                  component.Value.Amount += allowance.Unit.ToDouble();
                  return true;
               }
               break;

            case AllowanceMethod.OvertimeHoursForTimeOut:
               if (timesheet.Overtime.Hours >= allowance.Ceiling) {
                  component.Value.Amount += allowance.Unit.ToDouble();
                  return true;
               }
               break;

            // Can pay twice, once for time-out and once for early-in overtime. True is returned
            // only through the early-in check, so when only the first pays the caller gets false
            // and goes on to the next ratio.
            case AllowanceMethod.OvertimeHoursForTimeInOut:
               if (timesheet.Overtime.Hours >= allowance.Ceiling) {
                  component.Value.Amount += allowance.Unit.ToDouble();
               }
               if (timesheet.Overtime.EarlyIn.Hours >= allowance.Ceiling) {
                  component.Value.Amount += allowance.Unit.ToDouble();
                  return true;
               }
               break;

            // With WorkHours 8, Ceiling 4 and Unit 50 this adds 400; with Unit null it adds 8.
            case AllowanceMethod.WorkHoursEquivalent:
               if (timesheet.WorkHours >= allowance.Ceiling) {
                  component.Value.Amount += timesheet.WorkHours * ((double?)allowance.Unit ?? 1);
                  return true;
               }
               break;

            case AllowanceMethod.OvertimeHoursEquivalent: {
                  double oth = (timesheet.Overtime.Hours + timesheet.Overtime.EarlyIn.Hours + timesheet.Overtime.CrossNight.Hours);
                  if (oth >= allowance.Ceiling) {
                     component.Value.Amount += oth * ((double?)allowance.Unit ?? 1);
                     return true;
                  }
               }
               break;

            // Uses the sheet's overtime total instead of summing the parts as
            // OvertimeHoursEquivalent does.
            case AllowanceMethod.TotalOtHoursEquivalent: {
                  var h = timesheet.Overtime.Total.Hours;
                  if (h >= allowance.Ceiling) {
                     component.Value.Amount += h * ((double?)allowance.Unit ?? 1);
                     return true;
                  }
               }
               break;

            case AllowanceMethod.AccumHoursEquivalent:
               if (timesheet.AccumHours >= allowance.Ceiling) {
                  component.Value.Amount += timesheet.AccumHours * ((double?)allowance.Unit ?? 1);
                  return true;
               }
               break;

            case AllowanceMethod.TimeIn: {

                  if (allowance.Time1 == null) {
                     return false;
                  }

                  if (timesheet.TimeIn == null) {
                     return false;
                  }

                  TimeSpan? ctime1 = (allowance.Time1 >= day2Breakline ? allowance.Time1 : allowance.Time1 + new TimeSpan(1, 0, 0, 0));

                  TimeSpan? cTimeIn = (timesheet.TimeIn >= day2Breakline ? timesheet.TimeIn : timesheet.TimeIn + new TimeSpan(1, 0, 0, 0));

                  // With Time2 set, the clock-in must fall inside Time1..Time2 inclusive, and a
                  // miss returns false at once; Time2 is shifted by the breakline only and gets no
                  // extra day when it lands before Time1.
                  if (ctime1 != null && allowance.Time2 != null) {

                     TimeSpan? ctime2 = (allowance.Time2 >= day2Breakline ? allowance.Time2 : allowance.Time2 + new TimeSpan(1, 0, 0, 0));

                     if (cTimeIn >= ctime1 && cTimeIn <= ctime2) {
                        component.Value.Amount += allowance.Unit.ToDouble();
                        return true;
                     }

                     return false;
                  }

                  // Without Time2, Time1 is a latest arrival: with breakline 06:00 and Time1
                  // 07:00, a 06:45 clock-in pays and 07:10 does not.
                  if (cTimeIn <= ctime1) {
                     component.Value.Amount += allowance.Unit.ToDouble();
                     return true;
                  }


               }
               break;

            case AllowanceMethod.TimeOut: {

                  if (allowance.Time1 == null) {
                     return false;
                  }

                  if (timesheet.TimeOut == null) {
                     return false;
                  }

                  TimeSpan? ctime1 = (allowance.Time1 >= day2Breakline ? allowance.Time1 : allowance.Time1 + new TimeSpan(1, 0, 0, 0));

                  TimeSpan? cTimeOut = (timesheet.TimeOut >= day2Breakline ? timesheet.TimeOut : timesheet.TimeOut + new TimeSpan(1, 0, 0, 0));

                  if (ctime1 != null && allowance.Time2 != null) {

                     TimeSpan? ctime2 = (allowance.Time2 >= day2Breakline ? allowance.Time2 : allowance.Time2 + new TimeSpan(1, 0, 0, 0));

                     if (cTimeOut >= ctime1 && cTimeOut <= ctime2) {
                        component.Value.Amount += allowance.Unit.ToDouble();
                        return true;
                     }

                     return false;
                  }

                  // Without Time2, Time1 is an earliest departure: with Time1 20:00, a 01:30
                  // clock-out becomes 25:30 and pays.
                  if (cTimeOut >= ctime1) {
                     component.Value.Amount += allowance.Unit.ToDouble();
                     return true;
                  }

               }
               break;

            case AllowanceMethod.OutOfTimeRange: {

                  if (allowance.Time1 == null || allowance.Time2 == null) {
                     return false;
                  }

                  if (timesheet.TimeIn == null || timesheet.TimeOut == null) {
                     return false;
                  }

                  if (allowance.Time1 != null && allowance.Time2 != null) {

                     TimeSpan? ctime1 = (allowance.Time1 >= day2Breakline ? allowance.Time1 : allowance.Time1 + new TimeSpan(1, 0, 0, 0));
                     // The end uses > instead of >=, so an end exactly on the breakline counts as
                     // the next day: with breakline 06:00, Time2 06:00 becomes 30:00.
                     TimeSpan? ctime2 = (allowance.Time2 > day2Breakline ? allowance.Time2 : allowance.Time2 + new TimeSpan(1, 0, 0, 0));

                     // A window that still ends before it starts gets another day on its end, e.g.
                     // 22:00 to 20:00 becomes 22:00 to 44:00.
                     if (ctime1 > ctime2) {
                        ctime2 = ctime2.Value + new TimeSpan(1, 0, 0, 0);
                     }

                     TimeSpan? cTimeIn = (timesheet.TimeIn >= day2Breakline ? timesheet.TimeIn : timesheet.TimeIn + new TimeSpan(1, 0, 0, 0));
                     TimeSpan? cTimeOut = (timesheet.TimeOut > day2Breakline ? timesheet.TimeOut : timesheet.TimeOut + new TimeSpan(1, 0, 0, 0));

                     // Pays only when the worked span covers the whole window. With breakline
                     // 06:00 and window 22:00 to 02:00 (26:00), in 21:30 and out 03:00 (27:00)
                     // pays.
                     if (cTimeIn <= ctime1 && cTimeOut >= ctime2) {
                        component.Value.Amount += allowance.Unit.ToDouble();
                        return true;
                     }

                  }

               }
               break;

            case AllowanceMethod.OutOfTimeRangeEquivalent: {

                  if (allowance.Time1 == null || allowance.Time2 == null) {
                     return false;
                  }

                  if (timesheet.TimeIn == null || timesheet.TimeOut == null) {
                     return false;
                  }

                  if (allowance.Time1 != null && allowance.Time2 != null) {

                     // Unlike the methods above, the raw times are compared without the breakline
                     // shift, and Unit is not used.
                     if (timesheet.TimeIn <= allowance.Time1 && timesheet.TimeOut >= allowance.Time2) {

                        TimeSpan? r2 = (allowance.Time2 >= allowance.Time1 ? allowance.Time2 : allowance.Time2 + new TimeSpan(1, 0, 0, 0));

                        TimeSpan diff = r2.Value - allowance.Time1.Value;

                        // diff.Hours keeps only the whole-hours part: a 22:00 to 00:30 window
                        // gives 24:30 minus 22:00, 2 h 30 min, and adds 2.
                        component.Value.Amount += diff.Hours;
                        return true;
                     }

                  }

               }
               break;
         }
         return false;
      }

      /// <summary>
      /// Handles fewer methods and returns nothing; OvertimeHoursEquivalent and
      /// AccumHoursEquivalent assign instead of adding, replacing whatever earlier ratios put in
      /// the component, and unlisted methods change nothing.
      /// </summary>
      public void CalcAmount(AllowanceMethod method, KeyValuePair<string, ComponentEntity> component, AllowanceEntity allowance, SumSheetEntity sumsheet) {

         switch (method) {

            case AllowanceMethod.WorkHours:
               if (sumsheet.WorkHours >= allowance.Ceiling) {
                  component.Value.Amount += allowance.Unit.ToDouble();
                  return;
               }
               break;

            case AllowanceMethod.NormalHours:
               if (sumsheet.NormalHours >= allowance.Ceiling) {
                  component.Value.Amount += allowance.Unit.ToDouble();
                  return;
               }
               break;

            case AllowanceMethod.OvertimeHours:
               if (sumsheet.Overtime.Hours >= allowance.Ceiling) {
                  component.Value.Amount += allowance.Unit.ToDouble();
                  return;
               }
               break;

            case AllowanceMethod.WorkHoursEquivalent:
               if (sumsheet.WorkHours >= allowance.Ceiling) {
                  component.Value.Amount += sumsheet.WorkHours * ((double?)allowance.Unit ?? 1);
                  return;
               }
               break;

            case AllowanceMethod.OvertimeHoursEquivalent:
               if (sumsheet.Overtime.Hours >= allowance.Ceiling) {
                  component.Value.Amount = sumsheet.Overtime.Hours * ((double?)allowance.Unit ?? 1);
                  return;
               }
               break;

            case AllowanceMethod.AccumHoursEquivalent:
               if (sumsheet.AccumHours >= allowance.Ceiling) {
                  component.Value.Amount = sumsheet.AccumHours * ((double?)allowance.Unit ?? 1);
               }
               break;
         }
      }

      /// <summary>
      /// For each TimeLineEquivalent ratio that has both times and whose Field is an allowance
      /// item, records the ratio's window on that field's timeline item and sets the amount from
      /// the value ReadTimeLine returns for the shifted clock-in to clock-out span.
      /// </summary>
      public virtual void CalcTimeLine(ITimeSheetEntity itimesheet, ShiftEntity shift) {

         // Any ITimeSheetEntity that is not a TimeSheetEntity makes this cast throw
         // InvalidCastException.
         TimeSheetEntity timesheet = (TimeSheetEntity)itimesheet;

         // check time in/out
         if (timesheet.TimeIn == null || timesheet.TimeOut == null) {
            return;
         }

         var day2Breakline = shift.Day2Breakline ?? new TimeSpan(6, 0, 0);

         foreach (var ratio in shift.Allowance.Ratios) {

            if (timesheet.Allowance.Items.ContainsKey(ratio.Field)
               && Enum.TryParse(ratio.Method, out AllowanceMethod method) && method == AllowanceMethod.TimeLineEquivalent) {

               if (ratio.Time1 != null && ratio.Time2 != null) {

                  var allowance = timesheet.Allowance.Items[ratio.Field];
                  if (allowance != null) {

                     // Convert allow time1-2 to cTimeOut range
                     var ctime1 = (ratio.Time1 >= day2Breakline ? ratio.Time1 : ratio.Time1.Value + new TimeSpan(1, 0, 0, 0));
                     // Same conversion as OutOfTimeRange, including the strict > on the end, so
                     // the window and the clock times share one scale.
                     var ctime2 = (ratio.Time2 > day2Breakline ? ratio.Time2 : ratio.Time2.Value + new TimeSpan(1, 0, 0, 0));

                     if (ctime1 > ctime2) {
                        ctime2 = ctime2.Value + new TimeSpan(1, 0, 0, 0);
                     }

                     // The result goes back into the item ReadTimeLine reads below, so ratios
                     // sharing a Field all write into one timeline item.
                     timesheet.TimeLine.Allowance.Items[ratio.Field] = WriteTimeLine(ctime1.Value, ctime2.Value, timesheet.TimeLine.Allowance.Items[ratio.Field], true);

                     // เริ่มนับ breakline จะ +1 วัน
                     var cTimeIn = (timesheet.TimeIn >= day2Breakline ? timesheet.TimeIn : timesheet.TimeIn + new TimeSpan(1, 0, 0, 0));
                     // เทียบเงื่อนไขขั้น 24Hrs. จะ +1 วัน
                     var cTimeOut = (timesheet.TimeOut > day2Breakline ? timesheet.TimeOut : timesheet.TimeOut + new TimeSpan(1, 0, 0, 0));

                     // Keeps clock-out after clock-in when the shift leaves it earlier: with
                     // breakline 06:00, in 07:00 and out 06:30, the out time becomes 30:30.
                     if (cTimeIn > cTimeOut) {
                        cTimeOut = cTimeOut.Value + new TimeSpan(1, 0, 0, 0);
                     }

                     var hours = ReadTimeLine(cTimeIn.Value, cTimeOut.Value, timesheet.TimeLine.Allowance.Items[ratio.Field]);

                     // ปัดเวลาตาม ratio
                     if (ratio.Round == null) {
                        // Assigned, not added, so a later ratio on the same field replaces this
                        // result; Unit defaults to 1.
                        allowance.Amount = hours * (ratio.Unit ?? 1);
                     } else {
                        // The hours go to RoundTime as a TimeSpan with Round as a double, and the
                        // rounded hours times Unit are kept to two decimals, midpoints away from
                        // zero.
                        var round = RoundTime(hours.ToTimeSpan(), ratio.Round.ToDouble());
                        // ไม่ใช้ Round Amount เพราะผลที่ได้เป็น float อาจมี ตัวเลขเศษทศนิยมบางอัน
                        allowance.Amount = Math.Round(round.Value.TotalHours * (ratio.Unit ?? 1), 2, MidpointRounding.AwayFromZero);
                     }
                  }

               }

            }
         }
      }

      /// <summary>
      /// Sets the component amount from MatchHours using the shift's AlwRounds entries that pass
      /// FilterEmp, passing the hours, those rounds, the current amount and the ratio's Code. Only
      /// the six hour methods below are handled; other methods, or no matching rounds, change
      /// nothing and return false.
      /// </summary>
      public bool DoMatch(AllowanceMethod method, KeyValuePair<string, ComponentEntity> component, AllowanceEntity allowance, TimeSheetEntity timesheet, ShiftEntity shift) {

         var rounds = FilterEmp(timesheet, shift.AlwRounds);
         if (rounds.Any()) {
            switch (method) {

               case AllowanceMethod.WorkHours:
                  component.Value.Amount = MatchHours(timesheet.WorkHours, rounds, component.Value.Amount, allowance.Code);
                  return true;

               case AllowanceMethod.NormalHours:
                  component.Value.Amount = MatchHours(timesheet.NormalHours, rounds, component.Value.Amount, allowance.Code);
                  return true;

               case AllowanceMethod.OvertimeHours:
                  // Uses Overtime.Hours alone, not the summed overtime CalcAmount uses for this
                  // method.
                  component.Value.Amount = MatchHours(timesheet.Overtime.Hours, rounds, component.Value.Amount, allowance.Code);
                  return true;

               case AllowanceMethod.WorkHoursEquivalent:
                  component.Value.Amount = MatchHours(timesheet.WorkHours, rounds, component.Value.Amount, allowance.Code);
                  return true;

               case AllowanceMethod.OvertimeHoursEquivalent:
                  component.Value.Amount = MatchHours(timesheet.Overtime.Hours, rounds, component.Value.Amount, allowance.Code);
                  return true;

               case AllowanceMethod.AccumHoursEquivalent:
                  component.Value.Amount = MatchHours(timesheet.AccumHours, rounds, component.Value.Amount, allowance.Code);
                  return true;
            }
         }
         return false;
      }

   }
}
