/*
 * Loads, resolves and saves shift definitions for the timesheet module. A shift row is read
 * through ShiftAdapter by work group, shift code and weekday, and GetEntity(DataTable, bool)
 * builds the full ShiftEntity from it, adding break, ratio, allowance and rounding rows that it
 * filters in memory from tables returned by the break, ratio, allowance and round handlers.
 * GetShift picks the shift for one timesheet day: it falls back to the employee calendar and then
 * the employee record for the work group, switches to a public-holiday shift on holidays, and
 * keeps results in a caller-owned cache keyed "workgroup-shift-weekday". Insert and Update write
 * the shift row first and then each child collection; Update compares the incoming entity with the
 * stored one by Id to decide which rows to insert, update or delete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.TimeSheet.Adapters;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Interfaces;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Data;
using System.Data.SqlClient;
using System.Data;
using System.Globalization;
using Lorrerex.Solution.Shared.Entities;
using CalendarEntity = Lorrerex.Solution.TimeSheet.Entities.CalendarEntity;

namespace Lorrerex.Solution.TimeSheet.Managers
{
    /// <summary>
    /// Manager for shift master data. Database access goes through the DbPointer inherited from
    /// BaseManager, and every helper handler or manager created here gets the same CredentialToken.
    /// </summary>
    [Handler("ShifttManager")]
    public class ShiftManager : BaseManager,IShiftManager
    {

        /// <summary>
        /// This overload passes no timesheet token to the base. GetShift reads
        /// TimeSheetToken.AutoPh when a day is a public holiday and no holiday shift has been found
        /// yet.
        /// </summary>
        public ShiftManager(CredentialToken credentialToken)
            : base(credentialToken)
        {

        }

        /// <summary>
        /// Supplies the timesheet token whose AutoPh setting GetShift checks before falling back to
        /// the generic "PH" shift.
        /// </summary>
        public ShiftManager(CredentialToken credentialToken, TimeSheetToken timeSheetToken)
            : base(credentialToken,timeSheetToken)
        {

        }

        /// <summary>
        /// Returns the Id of the first shift row that matches work group, shift and weekday, or
        /// null when no row matches. Insert and Update use it as their duplicate check. Only an
        /// empty weekday is replaced with the "_Blank" placeholder; work group and shift are passed
        /// exactly as given. For example ("A", "D1", "") queries WeekDay "_Blank".
        /// </summary>
        public int? GetShiftId(string workGroup, string shift,string weekDay)
        {
            ShiftParam param = new ShiftParam();
            param.Query.WorkGroup = workGroup;
            param.Query.Shift = shift;
            param.Query.WeekDay = string.IsNullOrEmpty(weekDay) ? "_Blank" : weekDay;
            // Restricts the query to the Id field, because the method only needs the key.
            param.Field = ShiftParam.Fields.Id;
            ShiftAdapter adapter = new ShiftAdapter(DbPointer);
            DataTable result = adapter.Open(param);
            if (result.Rows.Count > 0)
            {
                // When several rows match, the first row returned by the adapter decides the
                // result.
                return result.Rows[0]["Id"].ToIntNull();
            }
            return null;
        }

        /// <summary>
        /// Loads every row for the work group and shift, whatever the weekday, and then narrows
        /// them in memory. An exact WDAY match wins; otherwise the rows with a null or empty WDAY
        /// are used as the general definition; if neither exists the result is null. For example,
        /// with stored rows WDAY 'SAT' and '', a request for 'MON' uses the '' row and a request
        /// for 'SAT' uses the 'SAT' row.
        /// </summary>
        public ShiftEntity GetEntity(string workGroup, string shift,string weekDay, bool loadProfile = true)
        {
            ShiftParam param = new ShiftParam();
            // Empty work group or shift become the "_Blank" placeholder so the query always
            // carries a value for both.
            param.Query.WorkGroup = string.IsNullOrEmpty(workGroup) ? "_Blank" : workGroup;
            param.Query.Shift = string.IsNullOrEmpty(shift) ? "_Blank" : shift;
            ShiftAdapter adapter = new ShiftAdapter(DbPointer);
            DataTable dtShift = adapter.Open(param);

            // A null weekDay concatenates to "WDAY = ''", which matches only empty-string WDAY
            // values and not DBNull. The fallback below covers both.
            DataRow[] drowns = dtShift.Select("WDAY = '" + weekDay + "'");
            if (!drowns.Any())
            {
                // ISNULL maps DBNull to '' so that weekday-less rows stored as either null or
                // empty are found.
                drowns = dtShift.Select("ISNULL(WDAY,'') = ''");
            }
            if (drowns.Any())
            {
                // CopyToDataTable throws on an empty row set, which is why it sits behind the
                // Any() check. The narrowed table becomes the only input for the builder.
                dtShift = drowns.CopyToDataTable();
            }
            else
            {
                return null;
            }
            return this.GetEntity(dtShift, loadProfile);
        }

        /// <summary>
        /// Loads a shift by Id and builds it with loadProfile false, so profile ratios and rounds
        /// are not merged in. Update uses this as its "old" snapshot, which means the comparison
        /// there sees only rows keyed to the shift itself.
        /// </summary>
        public ShiftEntity GetEntity(int? id)
        {
            ShiftParam param = new ShiftParam();
            param.Query.Id = id;
            param.OrderBy = ShiftParam.OrderBys.Shift;
            ShiftAdapter adapter = new ShiftAdapter(DbPointer);
            DataTable dtShift = adapter.Open(param);
            return this.GetEntity(dtShift,false);
        }

        /// <summary>
        /// Builds the complete ShiftEntity from the shift rows in dt. Each sub-entity (calendar,
        /// meal, lateness, undertime, overtime and its variants, day rate, allowance and so on) is
        /// mapped from the same table and given a back-reference to the parent. After that, the
        /// child lists are loaded from the break, ratio, allowance and round tables, profile rows
        /// are merged in when loadProfile is set, and the type flags are derived. The sub-entities
        /// must exist before their Ratios properties are assigned further down.
        /// </summary>
        public ShiftEntity GetEntity(DataTable dt,bool loadProfile)
        {
            // Uses the overridable ToIEntity hook. The "as" cast means an override must return a
            // ShiftEntity, because the next line dereferences the result.
            ShiftEntity entity = ToIEntity(dt) as ShiftEntity;
            // These "_Blank"-substituted keys are used only for the BreakHandler call. The ratio,
            // allowance and round filters below concatenate the raw entity values, so a null
            // WeekDay there becomes '' and matches rows whose WDAY is null or empty.
            string workGroup = string.IsNullOrEmpty(entity.WorkGroup) ? "_Blank" : entity.WorkGroup;
            string shift = string.IsNullOrEmpty(entity.Shift) ? "_Blank" : entity.Shift;
            string weekDay = string.IsNullOrEmpty(entity.WeekDay) ? "_Blank" : entity.WeekDay;

            // All sub-entities read their columns from the same row set as the shift. The
            // ShiftEntity back-reference lets each one reach the parent's other settings.
            entity.Calendar = dt.ToClass<CalEntity>();
            entity.Calendar.ShiftEntity = entity;

            entity.Meal = dt.ToClass<MealEntity>();
            entity.Meal.ShiftEntity = entity;

            entity.Late = dt.ToClass<LatenessEntity>();
            entity.Late.ShiftEntity = entity;

            entity.Undertime = dt.ToClass<UndertimeEntity>();
            entity.Undertime.ShiftEntity = entity;

            entity.AutoMapping = dt.ToClass<AutoMappingEntity>();
            entity.AutoMapping.ShiftEntity = entity;

            entity.PublicHoliday = dt.ToClass<PublicHolidayEntity>();
            entity.PublicHoliday.ShiftEntity = entity;


            entity.Overtime = dt.ToClass<OvertimeEntity>();
            entity.Overtime.ShiftEntity = entity;

            // The nested overtime variants are attached after Overtime has been created, since
            // they hang off it.
            entity.Overtime.EarlyIn = dt.ToClass<OvertimeEarlyInEntity>();
            entity.Overtime.EarlyIn.ShiftEntity = entity;

            entity.Overtime.CrossNight = dt.ToClass<OvertimeCrossNightEntity>();
            entity.Overtime.CrossNight.ShiftEntity = entity;

            entity.Overtime.PublicHoliday = dt.ToClass<OvertimePublicHolidayEntity>();
            entity.Overtime.PublicHoliday.ShiftEntity = entity;

            entity.Overtime.CrossNightToPublicHoliday = dt.ToClass<OvertimeCrossNightToPublicHolidayEntity>();
            entity.Overtime.CrossNightToPublicHoliday.ShiftEntity = entity;

            entity.ProrateOvertime = dt.ToClass<ProrateOvertimeEntity>();
            entity.ProrateOvertime.ShiftEntity = entity;

            entity.DayRate = dt.ToClass<DayRateEntity>();
            entity.DayRate.ShiftEntity = entity;

            entity.DayRate.CrossNight = dt.ToClass<DayRateCrossNightEntity>();
            entity.DayRate.CrossNight.ShiftEntity = entity;
            entity.DayRate.PublicHoliday = dt.ToClass<DayRatePublicHolidayEntity>();
            entity.DayRate.PublicHoliday.ShiftEntity = entity;

            entity.Allowance = dt.ToClass<AlwEntity>();
            entity.Allowance.ShiftEntity = entity;

            // These start out as empty tables, so a category with no rows still yields a list,
            // built from an empty table, instead of leaving the property unset.
            DataTable dtNormal = new DataTable();
            DataTable dtOT = new DataTable();
            DataTable dtMeal = new DataTable();

            BreakHandler breakHandler = new BreakHandler(CredentialToken);
            // Returns all break rows for the shift. They are then split by CATEGORY into normal
            // ('NM'), overtime ('OT') and meal ('MEAL') lists; rows with any other category are
            // not loaded.
            DataTable dtBreak = breakHandler.Get(workGroup, shift, weekDay);
            DataRow[] normalRecords = dtBreak.Select("CATEGORY='NM'");
            if (normalRecords.Any())
            {
                dtNormal = normalRecords.CopyToDataTable();
            }

            var breakEntities = dtNormal.ToCollection<BreakEntity>();
            entity.NormalBreakList = breakEntities;

            // Overtime breaks come from the same break table, using the 'OT' category.
            DataRow[] otRecords = dtBreak.Select("CATEGORY='OT'");
            if (otRecords.Any())
            {
                dtOT = otRecords.CopyToDataTable();
            }
            var otBreakEntities = dtOT.ToCollection<BreakEntity>();
            entity.OtBreakList = otBreakEntities;

            // Meal breaks use the 'MEAL' category.
            DataRow[] mealRecords = dtBreak.Select("CATEGORY='MEAL'");
            if (mealRecords.Any())
            {
                dtMeal = mealRecords.CopyToDataTable();
            }
            var mealBreakEntities = dtMeal.ToCollection<BreakEntity>();
            entity.MealBreakList = mealBreakEntities;

            // One empty table per ratio group, with the same role as the break tables above: each
            // stays empty when its filter finds nothing.
            DataTable dtOTET = new DataTable();
            DataTable dtOTRatio = new DataTable();
            DataTable dtOT2 = new DataTable();
            DataTable dtOTTI = new DataTable();
            DataTable dtOTCN = new DataTable();
            DataTable dtOTPH = new DataTable();
            DataTable dtOTCNPH = new DataTable();

            DataTable dtPOT2 = new DataTable();
            DataTable dtDRDR = new DataTable();
            DataTable dtDRCN = new DataTable();
            DataTable dtDRPH = new DataTable();
            // RatioHandler.Get() takes no filter. Every ratio group below is selected in memory by
            // WORKGROUP, SHIFT, weekday (with null WDAY treated as ''), CATEGORY and GENRE, so one
            // database read serves all of them.
            DataTable dtRatio = new RatioHandler(CredentialToken).Get();

            // Entitlement ratios are overtime rows with GENRE 'ET'.
            DataRow[] etRecords = dtRatio.Select("WORKGROUP='" + entity.WorkGroup + "' AND SHIFT='" + entity.Shift + "' AND ISNULL(WDAY,'')='" + entity.WeekDay + "' AND CATEGORY='OT' AND GENRE='ET'");
            if (etRecords.Any())
            {
                dtOTET = etRecords.CopyToDataTable();
            }
            var otEntitlementRatioEnumerable = dtOTET.ToCollection<RatioEntity>();
            entity.Overtime.EntitlementRatios = otEntitlementRatioEnumerable;


            // Plain overtime ratios need GENRE to equal the empty string exactly. GENRE has no
            // ISNULL wrapper, so rows whose GENRE is DBNull are not selected here.
            DataRow[] ot2Records = dtRatio.Select("WORKGROUP='" + entity.WorkGroup + "' AND SHIFT='" + entity.Shift + "' AND ISNULL(WDAY,'')='" + entity.WeekDay + "' AND CATEGORY='OT' AND GENRE=''");
            if (ot2Records.Any())
            {
                dtOTRatio = ot2Records.CopyToDataTable();
            }
            var otRatio2Enumerable = dtOTRatio.ToCollection<RatioEntity>();
            entity.Overtime.Ratios = otRatio2Enumerable;


            // Early-in overtime ratios use GENRE 'TI'.
            DataRow[] otTIRecords = dtRatio.Select("WORKGROUP='" + entity.WorkGroup + "' AND SHIFT='" + entity.Shift + "' AND ISNULL(WDAY,'')='" + entity.WeekDay + "' AND CATEGORY='OT' AND GENRE='TI'");
            if (otTIRecords.Any())
            {
                dtOTTI = otTIRecords.CopyToDataTable();
            }
            var otTIRatioEnumerable = dtOTTI.ToCollection<RatioEntity>();
            entity.Overtime.EarlyIn.Ratios = otTIRatioEnumerable;

            // GENRE 'OTTI' rows go to Overtime.Total. Total is not assigned in this method, so the
            // OvertimeEntity mapped above must already hold it.
            DataRow[] otOTTIRecords = dtRatio.Select("WORKGROUP='" + entity.WorkGroup + "' AND SHIFT='" + entity.Shift + "' AND ISNULL(WDAY,'')='" + entity.WeekDay + "' AND CATEGORY='OT' AND GENRE='OTTI'");
            if (otOTTIRecords.Any())
            {
                dtOT2 = otOTTIRecords.CopyToDataTable();
            }
            var otTotalRatioEnumerable = dtOT2.ToCollection<RatioEntity>();
            entity.Overtime.Total.Ratios = otTotalRatioEnumerable;

            // Cross-night overtime ratios use GENRE 'CN'.
            DataRow[] otCNRecords = dtRatio.Select("WORKGROUP='" + entity.WorkGroup + "' AND SHIFT='" + entity.Shift + "' AND ISNULL(WDAY,'')='" + entity.WeekDay + "' AND CATEGORY='OT' AND GENRE='CN'");
            if (otCNRecords.Any())
            {
                dtOTCN = otCNRecords.CopyToDataTable();
            }
            var otCNRatioEnumerable = dtOTCN.ToCollection<RatioEntity>();
            entity.Overtime.CrossNight.Ratios = otCNRatioEnumerable;

            // Public-holiday overtime ratios use GENRE 'PH'.
            DataRow[] otPHRecords = dtRatio.Select("WORKGROUP='" + entity.WorkGroup + "' AND SHIFT='" + entity.Shift + "' AND ISNULL(WDAY,'')='" + entity.WeekDay + "' AND CATEGORY='OT' AND GENRE='PH'");
            if (otPHRecords.Any())
            {
                dtOTPH = otPHRecords.CopyToDataTable();
            }
            var otPHRatioEnumerable = dtOTPH.ToCollection<RatioEntity>();
            entity.Overtime.PublicHoliday.Ratios = otPHRatioEnumerable;

            // Cross-night-into-public-holiday overtime ratios use GENRE 'CNPH'.
            DataRow[] otCNPHRecords = dtRatio.Select("WORKGROUP='" + entity.WorkGroup + "' AND SHIFT='" + entity.Shift + "' AND ISNULL(WDAY,'')='" + entity.WeekDay + "' AND CATEGORY='OT' AND GENRE='CNPH'");
            if (otCNPHRecords.Any())
            {
                dtOTCNPH = otCNPHRecords.CopyToDataTable();
            }
            var otCNPHRatioEnumerable = dtOTCNPH.ToCollection<RatioEntity>();
            entity.Overtime.CrossNightToPublicHoliday.Ratios = otCNPHRatioEnumerable;


            // The filter matches the plain overtime ratios above, but the rows are copied into
            // their own table and mapped into separate RatioEntity objects for ProrateOvertime.
            DataRow[] pot2Records = dtRatio.Select("WORKGROUP='" + entity.WorkGroup + "' AND SHIFT='" + entity.Shift + "' AND ISNULL(WDAY,'')='" + entity.WeekDay + "' AND CATEGORY='OT' AND GENRE=''");
            if (pot2Records.Any())
            {
                dtPOT2 = pot2Records.CopyToDataTable();
            }
            var prorateOtRatioEnumerable = dtPOT2.ToCollection<RatioEntity>();
            entity.ProrateOvertime.Ratios = prorateOtRatioEnumerable;
            foreach (var item in entity.ProrateOvertime.Ratios)
            {
                // Replace changes every "_OT" in the field name. For example, "RATE_OT" becomes
                // "RATE_POT", so these prorate ratios point at different target fields from the
                // plain overtime ones.
                item.Field = item.Field.Replace("_OT", "_POT");
            }


            // Day-rate ratios have CATEGORY 'DR' and an empty GENRE.
            DataRow[] drDRRecords = dtRatio.Select("WORKGROUP='" + entity.WorkGroup + "' AND SHIFT='" + entity.Shift + "' AND ISNULL(WDAY,'')='" + entity.WeekDay + "' AND CATEGORY='DR' AND GENRE=''");
            if (drDRRecords.Any())
            {
                dtDRDR = drDRRecords.CopyToDataTable();
            }
            var drRatioEnumerable = dtDRDR.ToCollection<RatioEntity>();
            entity.DayRate.Ratios = drRatioEnumerable;

            // Day-rate cross-night ratios have CATEGORY 'DR' and GENRE 'CN'.
            DataRow[] drCNRecords = dtRatio.Select("WORKGROUP='" + entity.WorkGroup + "' AND SHIFT='" + entity.Shift + "' AND ISNULL(WDAY,'')='" + entity.WeekDay + "' AND CATEGORY='DR' AND GENRE='CN'");
            if (drCNRecords.Any())
            {
                dtDRCN = drCNRecords.CopyToDataTable();
            }
            var drCNRatioEnumerable = dtDRCN.ToCollection<RatioEntity>();
            entity.DayRate.CrossNight.Ratios = drCNRatioEnumerable;

            // Day-rate public-holiday ratios come from rows with CATEGORY 'PR' and an empty GENRE.
            DataRow[] drPHRecords = dtRatio.Select("WORKGROUP='" + entity.WorkGroup + "' AND SHIFT='" + entity.Shift + "' AND ISNULL(WDAY,'')='" + entity.WeekDay + "' AND CATEGORY='PR' AND GENRE=''");
            if (drPHRecords.Any())
            {
                dtDRPH = drPHRecords.CopyToDataTable();
            }
            var drPHRatioEnumerable = dtDRPH.ToCollection<RatioEntity>();
            entity.DayRate.PublicHoliday.Ratios = drPHRatioEnumerable;


            // When profiles are requested and RatioProfile is not blank after trimming, rows
            // tagged with that PROFILE are added. These rows are matched by profile alone, with no
            // work group, shift or weekday filter, and Concat puts them after the shift's own
            // rows.
            if (loadProfile && !string.IsNullOrEmpty(entity.RatioProfile.ToTrim()))
            {
                DataTable dtOtProfile = new DataTable();
                DataTable dtOtTiProfile = new DataTable();
                DataTable dtOtCnProfile = new DataTable();
                DataTable dtDrProfile = new DataTable();
                DataTable dtLIEU = new DataTable();

                // Profile overtime rows with an empty GENRE are appended to Overtime.Ratios.
                DataRow[] lieuRecords = dtRatio.Select("PROFILE='" + entity.RatioProfile + "' AND CATEGORY='OT' AND GENRE=''");
                if (lieuRecords.Any())
                {
                    dtOtProfile = lieuRecords.CopyToDataTable();
                }
                var lieuRatioEnumerable = dtOtProfile.ToCollection<RatioEntity>();
                entity.Overtime.Ratios = entity.Overtime.Ratios.Concat(lieuRatioEnumerable);

                // Profile early-in ('TI') rows are appended to the early-in ratios.
                DataRow[] otTIProfileRecords = dtRatio.Select("PROFILE='" + entity.RatioProfile + "' AND CATEGORY='OT' AND GENRE='TI'");
                if (otTIProfileRecords.Any())
                {
                    dtOtTiProfile = otTIProfileRecords.CopyToDataTable();
                }
                var otTIProfileRatioEnumerable = dtOtTiProfile.ToCollection<RatioEntity>();
                entity.Overtime.EarlyIn.Ratios = entity.Overtime.EarlyIn.Ratios.Concat(otTIProfileRatioEnumerable);

                // Profile cross-night ('CN') rows are appended to the cross-night overtime ratios.
                DataRow[] otCNProfileRecords = dtRatio.Select("PROFILE='" + entity.RatioProfile + "' AND CATEGORY='OT' AND GENRE='CN'");
                if (otCNProfileRecords.Any())
                {
                    dtOtCnProfile = otCNProfileRecords.CopyToDataTable();
                }
                var otCNProfileRatioEnumerable = dtOtCnProfile.ToCollection<RatioEntity>();
                entity.Overtime.CrossNight.Ratios = entity.Overtime.CrossNight.Ratios.Concat(otCNProfileRatioEnumerable);

                // Profile day-rate rows are appended to DayRate.Ratios.
                DataRow[] drDRProfileRecords = dtRatio.Select("PROFILE='" + entity.RatioProfile + "' AND CATEGORY='DR' AND GENRE=''");
                if (drDRProfileRecords.Any())
                {
                    dtDrProfile = drDRProfileRecords.CopyToDataTable();
                }
                var drDRProfileRatioEnumerable = dtDrProfile.ToCollection<RatioEntity>();
                entity.DayRate.Ratios = entity.DayRate.Ratios.Concat(drDRProfileRatioEnumerable);

                // Lieu ratios exist only through a profile. They come from CATEGORY 'LIEU'.
                DataRow[] lieuProfileRecords = dtRatio.Select("PROFILE='" + entity.RatioProfile + "' AND CATEGORY='LIEU' AND GENRE=''");
                if (lieuProfileRecords.Any())
                {
                    dtLIEU = lieuProfileRecords.CopyToDataTable();
                }
                var lieuProfileRatioEnumerable = dtLIEU.ToCollection<RatioEntity>();
                // This is an assignment, not a Concat, so Lieu.Ratios holds only profile rows.
                // When no profile is loaded, it keeps whatever the mapping gave it.
                entity.Lieu.Ratios = lieuProfileRatioEnumerable;
            }

            DataTable dtAlw = new DataTable();
            AllowanceHandler allowanceHandler = new AllowanceHandler(CredentialToken);
            // The allowance table is fetched once and filtered by work group, shift and weekday
            // only. No category filter applies, so every allowance row for the shift goes into
            // Allowance.Ratios.
            DataTable dtAllw = allowanceHandler.Get();
            DataRow[] drAllwRecords = dtAllw.Select("WORKGROUP='" + entity.WorkGroup + "' AND SHIFT='" + entity.Shift + "' AND ISNULL(WDAY,'')='" + entity.WeekDay + "'");
            if (drAllwRecords.Any())
            {
                dtAlw = drAllwRecords.CopyToDataTable();
            }

            var alwEnumerable = dtAlw.ToCollection<AllowanceEntity>();
            entity.Allowance.Ratios = alwEnumerable;

            // Allowance profile rows, matched by PROFILE alone, are appended after the shift's own
            // allowances.
            if (loadProfile && !string.IsNullOrEmpty(entity.AllowanceProfile.ToTrim()))
            {
                DataTable dtAlwBasic = new DataTable();
                DataRow[] drAlwBasicRecords = dtAllw.Select("PROFILE='" + entity.AllowanceProfile + "'");
                if (drAlwBasicRecords.Any())
                {
                    dtAlwBasic = drAlwBasicRecords.CopyToDataTable();
                }
                var alwBasicEnumerable = dtAlwBasic.ToCollection<AllowanceEntity>();
                entity.Allowance.Ratios = entity.Allowance.Ratios.Concat(alwBasicEnumerable);
            }

            DataTable dtTiRound = new DataTable();
            DataTable dtToRound = new DataTable();
            DataTable dtLtRound = new DataTable();
            DataTable dtUtRound = new DataTable();

            DataTable dtOtRound = new DataTable();
            DataTable dtOtTiRound = new DataTable();
            DataTable dtDrRound = new DataTable();
            DataTable dtAlwRound = new DataTable();
            RoundHandler roundHandler = new RoundHandler(CredentialToken);
            // The round table is fetched once and split by CATEGORY into time-in 'TI', time-out
            // 'TO', lateness 'LT', undertime 'UT', overtime 'OT', overtime time-in 'OTTI',
            // day-rate 'DR' and allowance 'ALW' rounding lists.
            DataTable dtRound = roundHandler.Get();

            DataRow[] drTIRecords = dtRound.Select("WORKGROUP='" + entity.WorkGroup + "' AND SHIFT='" + entity.Shift + "' AND ISNULL(WDAY,'')='" + entity.WeekDay + "' AND CATEGORY='TI'");
            if (drTIRecords.Any())
            {
                dtTiRound = drTIRecords.CopyToDataTable();
            }
            var tiRoundEnumerable = dtTiRound.ToCollection<RoundEntity>();
            entity.TimeInRounds = tiRoundEnumerable;

            DataRow[] drTORecords = dtRound.Select("WORKGROUP='" + entity.WorkGroup + "' AND SHIFT='" + entity.Shift + "' AND ISNULL(WDAY,'')='" + entity.WeekDay + "' AND CATEGORY='TO'");
            if (drTORecords.Any())
            {
                dtToRound = drTORecords.CopyToDataTable();
            }
            var toRoundEnumerable = dtToRound.ToCollection<RoundEntity>();
            entity.TimeOutRounds = toRoundEnumerable;

            DataRow[] drLTRecords = dtRound.Select("WORKGROUP='" + entity.WorkGroup + "' AND SHIFT='" + entity.Shift + "' AND ISNULL(WDAY,'')='" + entity.WeekDay + "' AND CATEGORY='LT'");
            if (drLTRecords.Any())
            {
                dtLtRound = drLTRecords.CopyToDataTable();
            }
            var ltRoundEnumerable = dtLtRound.ToCollection<RoundEntity>();
            entity.LtRounds = ltRoundEnumerable;

            DataRow[] drUTRecords = dtRound.Select("WORKGROUP='" + entity.WorkGroup + "' AND SHIFT='" + entity.Shift + "' AND ISNULL(WDAY,'')='" + entity.WeekDay + "' AND CATEGORY='UT'");
            if (drUTRecords.Any())
            {
                dtUtRound = drUTRecords.CopyToDataTable();
            }
            var utRoundEnumerable = dtUtRound.ToCollection<RoundEntity>();
            entity.UtRounds = utRoundEnumerable;

            DataRow[] drOTRecords = dtRound.Select("WORKGROUP='" + entity.WorkGroup + "' AND SHIFT='" + entity.Shift + "' AND ISNULL(WDAY,'')='" + entity.WeekDay + "' AND CATEGORY='OT'");
            if (drOTRecords.Any())
            {
                dtOtRound = drOTRecords.CopyToDataTable();
            }
            var otRoundEnumerable = dtOtRound.ToCollection<RoundEntity>();
            entity.OtRounds = otRoundEnumerable;

            DataRow[] drOTTIRecords = dtRound.Select("WORKGROUP='" + entity.WorkGroup + "' AND SHIFT='" + entity.Shift + "' AND ISNULL(WDAY,'')='" + entity.WeekDay + "' AND CATEGORY='OTTI'");
            if (drOTTIRecords.Any())
            {
                dtOtTiRound = drOTTIRecords.CopyToDataTable();
            }
            var otTiRoundEnumerable = dtOtTiRound.ToCollection<RoundEntity>();
            entity.OtTiRounds = otTiRoundEnumerable;

            DataRow[] drDRRoundRecords = dtRound.Select("WORKGROUP='" + entity.WorkGroup + "' AND SHIFT='" + entity.Shift + "' AND ISNULL(WDAY,'')='" + entity.WeekDay + "' AND CATEGORY='DR'");
            if (drDRRoundRecords.Any())
            {
                dtDrRound = drDRRoundRecords.CopyToDataTable();
            }
            var drRoundEnumerable = dtDrRound.ToCollection<RoundEntity>();
            entity.DrRounds = drRoundEnumerable;

            DataRow[] drALWRecords = dtRound.Select("WORKGROUP='" + entity.WorkGroup + "' AND SHIFT='" + entity.Shift + "' AND ISNULL(WDAY,'')='" + entity.WeekDay + "' AND CATEGORY='ALW'");
            if (drALWRecords.Any())
            {
                dtAlwRound = drALWRecords.CopyToDataTable();
            }
            var alwRoundEnumerable = dtAlwRound.ToCollection<RoundEntity>();
            entity.AlwRounds = alwRoundEnumerable;

            // The rounding profile adds only the 'OT' and 'OTTI' categories. The other rounding
            // lists always come from the shift's own rows.
            if (loadProfile && !string.IsNullOrEmpty(entity.RoundProfile.ToTrim()))
            {
                DataTable dtOtRoundProfile = new DataTable();
                DataRow[] drOTRoundProfileRecords = dtRound.Select("PROFILE='" + entity.RoundProfile + "' AND CATEGORY='OT'");
                if (drOTRoundProfileRecords.Any())
                {
                    dtOtRoundProfile = drOTRoundProfileRecords.CopyToDataTable();
                }
                var otRoundProfileEnumerable = dtOtRoundProfile.ToCollection<RoundEntity>();
                entity.OtRounds = entity.OtRounds.Concat(otRoundProfileEnumerable);

                DataTable dtOtTiRoundProfile = new DataTable();
                DataRow[] drOTTIRoundProfileRecords = dtRound.Select("PROFILE='" + entity.RoundProfile + "' AND CATEGORY='OTTI'");
                if (drOTTIRoundProfileRecords.Any())
                {
                    dtOtTiRoundProfile = drOTTIRoundProfileRecords.CopyToDataTable();
                }
                var otTiRoundProfileEnumerable = dtOtTiRoundProfile.ToCollection<RoundEntity>();
                entity.OtTiRounds = entity.OtTiRounds.Concat(otTiRoundProfileEnumerable);
            }

            // A ShiftType of "W" marks a weekly shift, and a weekly shift is never flagged as
            // flex. Any other shift that lacks TimeIn or TimeOut is flagged as flex.
            if (entity.ShiftType == "W")
            {
                entity.IsWeeklyShift = true;
            }
            else
            {
                if (!entity.TimeIn.HasValue || !entity.TimeOut.HasValue)
                {
                    entity.IsFlexShift = true;
                }
            }

            // TimeOut earlier than TimeIn means the shift ends the next day. For example, in 22:00
            // and out 06:00 is cross-night. If either time is null, the lifted comparison is
            // false, so flex shifts without both times are not marked cross-night.
            if (entity.TimeOut < entity.TimeIn)
            {
                entity.IsCrossNightShift = true;
            }
            // Any non-empty SplitShift value marks the shift as split.
            if (!string.IsNullOrEmpty(entity.SplitShift))
            {
                entity.IsSplitShift = true;
            }
            return entity;
        }

        /// <summary>
        /// Resolves the shift for one timesheet day. On entry shiftCode holds the code to use when
        /// the calendar shift is an auto ("%") or split ("$") marker. On exit shift, shiftKey and
        /// shiftCode describe the resolved shift, and shiftCache has been updated. The method
        /// returns false when no calendar entry exists, when no shift code can be determined, or
        /// when no shift is found; only the last case sets timesheet.Error. It also writes work
        /// group, shift, flags and IsOff back onto the timesheet.
        /// </summary>
        public virtual bool GetShift(TimeSheetEntity timesheet, ref ShiftEntity shift, ref string shiftKey, ref string shiftCode, ref Dictionary<string, ShiftEntity> shiftCache)
        {
            string workGroup = timesheet.Calendar.WorkGroup;//Calendar Field work group
            string shift1 = timesheet.Calendar.Shift;

            // With no work group or shift on the timesheet's calendar, the stored calendar entry
            // for that employee and date is read instead.
            if (string.IsNullOrEmpty(timesheet.Calendar.WorkGroup) || string.IsNullOrEmpty(timesheet.Calendar.Shift))
            {
                CalendarHandler calendarHandler = new CalendarHandler(CredentialToken);
                CalendarEntity calendar = calendarHandler.GetEntity(timesheet.EmpNo, timesheet.Date.Value, timesheet.Date.Value);
                // No calendar record: the method stops and leaves every ref argument unchanged.
                if (!calendar.Id.HasValue)
                {
                    return false;
                }
                workGroup = calendar.WorkGroup.ToTrim();
                shift1 = calendar.Shift.ToTrim();
                // When the calendar has no work group, the employee's work group is taken from the
                // first row returned by EmpManager.GetByRole for this employee in the "timesheet"
                // flow.
                if (string.IsNullOrEmpty(workGroup))
                {
                    QueryItem queryItem = new QueryItem();
                    queryItem.Emp = new EmpItem();
                    queryItem.Employees = timesheet.EmpNo;
                    queryItem.FlowType = "timesheet";
                    EmpManager empManager = new EmpManager(CredentialToken);
                    DataTable dt = empManager.GetByRole(queryItem);
                    if (dt.Rows.Count > 0)
                    {
                        workGroup = dt.Rows[0]["WorkGroup"].ToTrim();
                    }
                }
                // The resolved values are written back onto the timesheet's calendar, so a later
                // call for the same timesheet skips these lookups.
                timesheet.Calendar.WorkGroup = workGroup;
                timesheet.Calendar.Shift = shift1;
            }

            // A leading "%" marks an auto shift and a leading "$" marks a split shift. In both
            // cases the code supplied by the caller in shiftCode replaces the calendar value. For
            // example, calendar "%D" with shiftCode "D1" gives timesheet.Shift "D1".
            timesheet.IsAutoShift = shift1.StartsWith("%");
            timesheet.IsSplitShift = shift1.StartsWith("$");
            timesheet.WorkGroup = workGroup;
            timesheet.Shift = shift1;
            if (timesheet.IsAutoShift)
            {
                timesheet.Shift = shiftCode;
            }
            if (timesheet.IsSplitShift)
            {
                timesheet.Shift = shiftCode;
            }
            // A non-empty ActualShift, which is a shift actually worked, takes precedence over the
            // scheduled code for the lookup.
            shiftCode = timesheet.Shift;
            if (timesheet.ActualShift != "")
            {
                shiftCode = timesheet.ActualShift;
            }

            if (string.IsNullOrEmpty(shiftCode))
            {
                return false;
            }

            // Cache key example: work group "A", code "D1", weekday "MON" gives "A-D1-MON". The
            // same format is used for every cache read and write below.
            shiftKey = $"{timesheet.WorkGroup}-{shiftCode}-{timesheet.WeekDay}";

            // On a cache miss the shift is loaded with profiles. A null result is not cached,
            // because the cache write at the end happens only after the null check.
            shift = shiftCache.ContainsKey(shiftKey)
                         ? shiftCache[shiftKey]
                         : GetEntity(timesheet.WorkGroup, shiftCode,timesheet.WeekDay, true);


            // On the eve of a public holiday, an EveTimeOut configured on the shift replaces its
            // TimeOut. The object may be the cached instance, so the changed TimeOut is also seen
            // by later days that get it from the same cache key.
            if (timesheet.PublicHoliday.IsPhEve)
            {
                if (shift != null && shift.PublicHoliday.EveTimeOut.HasValue)
                {
                    shift.TimeOut = shift.PublicHoliday.EveTimeOut;
                }
            }

            // check is PH
            if (timesheet.PublicHoliday.IsPh)
            {
                // The holiday variant of a shift is named "PH@" followed by the code. For example,
                // "D1" becomes "PH@D1", and a code that already starts with "PH@" is kept as is.
                string newShift = timesheet.Shift.StartsWith("PH@") ? timesheet.Shift : "PH@" + timesheet.Shift;
                string newShiftKey = $"{timesheet.WorkGroup}-{newShift}-{timesheet.WeekDay}";

                ShiftEntity phShift = shiftCache.ContainsKey(newShiftKey) ? shiftCache[newShiftKey] : GetEntity(timesheet.WorkGroup, newShift, timesheet.WeekDay,true);
                // When no "PH@" variant exists and an actual shift was worked, the scheduled
                // shift's configured holiday shift is tried. Otherwise the branch below uses the
                // holiday shift configured on the shift resolved above.
                if (phShift == null && timesheet.ActualShift != "")
                {
                    // existing shift default public holiday shift if specified     
                    string shiftKey1 = $"{timesheet.WorkGroup}-{timesheet.Shift}-{timesheet.WeekDay}";
                    ShiftEntity shiftO = shiftCache.ContainsKey(shiftKey1) ? shiftCache[shiftKey1] : GetEntity(timesheet.WorkGroup, timesheet.Shift,timesheet.WeekDay,true);
                    if (shiftO != null && !string.IsNullOrEmpty(shiftO.PublicHoliday.Shift))
                    {
                        newShift = shiftO.PublicHoliday.Shift;
                        newShiftKey = $"{timesheet.WorkGroup}-{newShift}-{timesheet.WeekDay}";
                        phShift = shiftCache.ContainsKey(newShiftKey) ? shiftCache[newShiftKey] : GetEntity(timesheet.WorkGroup, newShift,timesheet.WeekDay,true);
                    }
                }
                else if (phShift == null && shift != null && !string.IsNullOrEmpty(shift.PublicHoliday.Shift))
                {
                    // check default ph shift                     
                    newShift = shift.PublicHoliday.Shift;
                    newShiftKey = $"{timesheet.WorkGroup}-{newShift}-{timesheet.WeekDay}";
                    phShift = shiftCache.ContainsKey(newShiftKey) ? shiftCache[newShiftKey] : GetEntity(timesheet.WorkGroup, newShift, timesheet.WeekDay, true);
                }

                // As a last resort, when the token's AutoPh setting is "1", a shift literally
                // coded "PH" is tried.
                if (phShift == null && TimeSheetToken.AutoPh == "1")
                {
                    // auto PH shift
                    newShift = "PH";
                    newShiftKey = $"{timesheet.WorkGroup}-{newShift}-{timesheet.WeekDay}";
                    phShift = shiftCache.ContainsKey(newShiftKey) ? shiftCache[newShiftKey] : GetEntity(timesheet.WorkGroup, newShift,timesheet.WeekDay,true);
                }

                // A holiday shift replaces the resolved shift only when there is no actual shift.
                // timesheet.Shift is renamed to the holiday code in either case.
                if (phShift != null)
                {
                    if (string.IsNullOrEmpty(timesheet.ActualShift))
                    {
                        shift = phShift;
                        shiftKey = newShiftKey;
                    }
                    timesheet.Shift = newShift;
                }
            }

            //check shifts
            if (shift == null)
            {
                // No usable shift: the auto and split flags are cleared and the error text is
                // recorded before returning false.
                timesheet.IsAutoShift = false;
                timesheet.IsSplitShift = false;
                timesheet.Error = "shift not found";
                return false;
            }
            // Only the final choice is cached, under its final key. Holiday shifts are therefore
            // stored under their holiday key, and candidates looked up but not chosen are not
            // cached.
            if (!shiftCache.ContainsKey(shiftKey))
            {
                shiftCache.Add(shiftKey, shift);
            }
            // The off-day setting of the resolved shift is copied onto the timesheet.
            timesheet.IsOff = shift.IsOff;

            return true;
        }

        /// <summary>
        /// Returns the distinct shift codes of a work group. When workGroup is empty, it is looked
        /// up in this order: the employee's calendar entry on the given date (GROUP_CODE of the
        /// first row, ordered by date), then the employee record (WORKGROUP). If both fail, an
        /// empty list is returned.
        /// </summary>
        public virtual List<string> GetShifts(string workGroup, string empNo, DateTime? date = null)
        {
            var dtl = new List<string>();
            // The calendar is consulted only when a date is supplied; without a date the lookup
            // goes straight to the employee record.
            if (string.IsNullOrEmpty(workGroup) && date!=null)
            {
                var param = new Lorrerex.Solution.TimeSheet.Params.CalendarParam();
                param.Query.Date = date;
                param.Query.EmpNo = empNo;
                param.OrderBy = Lorrerex.Solution.TimeSheet.Params.CalendarParam.OrderBys.Date;
                var calHandler = new CalendarHandler(CredentialToken);
                var dt = calHandler.Get(param);
                if (dt.Rows.Count > 0)
                {
                    workGroup = dt.Rows[0]["GROUP_CODE"].ToTrim();
                }
            }
            
            if (string.IsNullOrEmpty(workGroup) )
            {
                var empHandler = new EmpHandler(CredentialToken);
                var dt = empHandler.Get(empNo);
                if (dt.Rows.Count > 0)
                {
                    workGroup = dt.Rows[0]["WORKGROUP"].ToTrim();
                }

            }

            // Neither lookup found a work group, so the caller gets an empty list rather than
            // null.
            if (string.IsNullOrEmpty(workGroup))
            {
                return dtl;
            }

            var shiftHandler = new ShiftHandler(CredentialToken);

      
            dtl = shiftHandler.GetDistinct(workGroup); 
            return dtl;
        }

        /// <summary>
        /// The distinct shift codes of the work group.
        /// </summary>
        public virtual List<string> GetShifts(string workGroup)
        {
            return new ShiftHandler(CredentialToken).GetDistinct(workGroup);
        }

        /// <summary>
        /// Passes the query parameters straight through to ShiftHandler.Get.
        /// </summary>
        public virtual DataTable GetShifts(ShiftParam param)
        {
            ShiftHandler handler = new ShiftHandler(CredentialToken);
            return handler.Get(param);
        }

        /// <summary>
        /// Keeps only the rows for the given work group and drops weekly shifts (SHIFT_TYPE 'W');
        /// rows with a null SHIFT_TYPE are kept. workGroup2 is used only when workGroup is null,
        /// not when it is empty.
        /// </summary>
        public virtual DataTable FilterShifts(DataTable shifts, string empNo, string workGroup, string workGroup2)
        {
            DataRow[] drShifts = shifts.Select("WORKGROUP = '" + (workGroup ?? workGroup2) + "' AND ISNULL(SHIFT_TYPE,'') <> 'W'");
            if (drShifts.Length == 0)
            {
                // Clone returns the same columns with no rows. This avoids CopyToDataTable, which
                // throws on an empty set.
                return shifts.Clone();
            }
            return drShifts.CopyToDataTable();
        }

        /// <summary>
        /// Inserts a new shift and all its child rows. It returns -1 and sets ErrMsg when a row
        /// with the same work group, shift and weekday already exists; otherwise it returns the
        /// shift adapter's insert result.
        /// </summary>
        public int Insert(ShiftEntity ent, object obj = null)
        {
            if (GetShiftId(ent.WorkGroup, ent.Shift,ent.WeekDay).HasValue)
            {
                ErrMsg = $"Same record exists.";
                return -1;
            }
            // Audit preparation runs on the shift and on every required child list before anything
            // is written.
            PrepareRecordAudit(ent);
            PrepareRecordAudits(ent.NormalBreakList);
            PrepareRecordAudits(ent.Overtime.EntitlementRatios);
            PrepareRecordAudits(ent.Overtime.Ratios);
            PrepareRecordAudits(ent.Overtime.EarlyIn.Ratios);
            PrepareRecordAudits(ent.Overtime.CrossNight.Ratios);
            PrepareRecordAudits(ent.Overtime.PublicHoliday.Ratios);
            PrepareRecordAudits(ent.Overtime.CrossNightToPublicHoliday.Ratios);
            PrepareRecordAudits(ent.OtBreakList);
            PrepareRecordAudits(ent.MealBreakList);
            PrepareRecordAudits(ent.DayRate.Ratios);
            PrepareRecordAudits(ent.DayRate.CrossNight.Ratios);
            PrepareRecordAudits(ent.DayRate.PublicHoliday.Ratios);
            PrepareRecordAudits(ent.Allowance.Ratios);
            PrepareRecordAudits(ent.TimeInRounds);
            PrepareRecordAudits(ent.TimeOutRounds);

            RatioAdapter ratios = new RatioAdapter(DbPointer);
            BreakAdapter breaks = new BreakAdapter(DbPointer);
            AllowanceAdapter allowance = new AllowanceAdapter(DbPointer);
            RoundAdapter rounds = new RoundAdapter(DbPointer);

            // The shift row is written first, then each child list in a fixed order. The child
            // inserts do not change the returned value.
            var result = new ShiftAdapter(DbPointer).Insert(ent);
            breaks.Insert(ent.NormalBreakList);
            ratios.Insert(ent.Overtime.EntitlementRatios);
            ratios.Insert(ent.Overtime.Ratios);
            ratios.Insert(ent.Overtime.EarlyIn.Ratios);
            ratios.Insert(ent.Overtime.CrossNight.Ratios);
            ratios.Insert(ent.Overtime.PublicHoliday.Ratios);
            ratios.Insert(ent.Overtime.CrossNightToPublicHoliday.Ratios);
            breaks.Insert(ent.OtBreakList);
            breaks.Insert(ent.MealBreakList);
            ratios.Insert(ent.DayRate.Ratios);
            ratios.Insert(ent.DayRate.CrossNight.Ratios);
            ratios.Insert(ent.DayRate.PublicHoliday.Ratios);
            allowance.Insert(ent.Allowance.Ratios);
            rounds.Insert(ent.TimeInRounds);
            rounds.Insert(ent.TimeOutRounds);
            // The six optional rounding lists are prepared and inserted only when present; a null
            // list is skipped entirely.
            if (ent.LtRounds != null)
            {
                PrepareRecordAudits(ent.LtRounds);
                rounds.Insert(ent.LtRounds);
            }
            if (ent.UtRounds != null)
            {
                PrepareRecordAudits(ent.UtRounds);
                rounds.Insert(ent.UtRounds);
            }
            if (ent.OtRounds != null)
            {
                PrepareRecordAudits(ent.OtRounds);
                rounds.Insert(ent.OtRounds);
            }
            if (ent.OtTiRounds != null)
            {
                PrepareRecordAudits(ent.OtTiRounds);
                rounds.Insert(ent.OtTiRounds);
            }
            if (ent.DrRounds != null)
            {
                PrepareRecordAudits(ent.DrRounds);
                rounds.Insert(ent.DrRounds);
            }
            if (ent.AlwRounds != null)
            {
                PrepareRecordAudits(ent.AlwRounds);
                rounds.Insert(ent.AlwRounds);
            }

            return result;
        }

        /// <summary>
        /// Updates a shift and synchronises each child collection with the stored version. For each
        /// list, items whose Id is missing from the stored list are inserted, items found in both
        /// are updated, and stored items missing from the incoming list are deleted. For example,
        /// stored Ids {1,2} and incoming Ids {2,3} insert 3, update 2 and delete 1.
        /// </summary>
        public int Update(ShiftEntity ent, object obj = null)
        {
            // Another row with the same work group, shift and weekday but a different Id counts as
            // a duplicate, so the method returns -1. A match on the entity's own Id is allowed.
            int? id = GetShiftId(ent.WorkGroup, ent.Shift, ent.WeekDay);
            if (id.HasValue)
            {
                if (id != ent.Id)
                {
                    ErrMsg = $"Same record exists.";
                    return -1;
                }
            }

            RatioAdapter adapterratios = new RatioAdapter(DbPointer);
            BreakAdapter adapterbreaks = new BreakAdapter(DbPointer);
            AllowanceAdapter adapterallow = new AllowanceAdapter(DbPointer);
            RoundAdapter adapterrounds = new RoundAdapter(DbPointer);

            // The stored snapshot is read before the shift row is updated, and it is built without
            // profile rows, so the comparisons below run against the shift's own child rows only.
            var old = GetEntity(ent.Id);
            PrepareRecordAudit(ent);

            // The shift row's update result is what the method returns; the child writes do not
            // change it.
            var result = new ShiftAdapter(DbPointer).Update(ent);

            // These Where queries are deferred, so each one runs again every time it is
            // enumerated. PrepareRecordAudits and the adapter call therefore each evaluate it,
            // reading only Ids from lists this method does not modify.
            var entities = ent.NormalBreakList.Where(n => !old.NormalBreakList.Select(o=>o.Id).Contains(n.Id));
            PrepareRecordAudits(entities);
            adapterbreaks.Insert(entities);

            entities = ent.NormalBreakList.Where(n => old.NormalBreakList.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities);
            adapterbreaks.Update(entities);

            // Deletions are taken from the stored list, because they are the rows the caller has
            // dropped.
            entities = old.NormalBreakList.Where(n => !ent.NormalBreakList.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities);
            adapterbreaks.Delete(entities);

            // The same insert, update and delete pattern repeats for every ratio group, each
            // compared only with its own counterpart in the stored entity.
            var entities2 = ent.Overtime.EntitlementRatios.Where(n => !old.Overtime.EntitlementRatios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities2);
            adapterratios.Insert(entities2);

            entities2 = ent.Overtime.EntitlementRatios.Where(n => old.Overtime.EntitlementRatios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities2);
            adapterratios.Update(entities2);

            entities2 = old.Overtime.EntitlementRatios.Where(n => !ent.Overtime.EntitlementRatios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities2);
            adapterratios.Delete(entities2);

            entities2 = ent.Overtime.Ratios.Where(n => !old.Overtime.Ratios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities2);
            adapterratios.Insert(entities2);

            entities2 = ent.Overtime.Ratios.Where(n => old.Overtime.Ratios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities2);
            adapterratios.Update(entities2);

            entities2 = old.Overtime.Ratios.Where(n => !ent.Overtime.Ratios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities2);
            adapterratios.Delete(entities2);

            entities2 = ent.Overtime.EarlyIn.Ratios.Where(n => !old.Overtime.EarlyIn.Ratios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities2);
            adapterratios.Insert(entities2);

            entities2 = ent.Overtime.EarlyIn.Ratios.Where(n => old.Overtime.EarlyIn.Ratios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities2);
            adapterratios.Update(entities2);

            entities2 = old.Overtime.EarlyIn.Ratios.Where(n => !ent.Overtime.EarlyIn.Ratios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities2);
            adapterratios.Delete(entities2);

            entities2 = ent.Overtime.CrossNight.Ratios.Where(n => !old.Overtime.CrossNight.Ratios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities2);
            adapterratios.Insert(entities2);

            entities2 = ent.Overtime.CrossNight.Ratios.Where(n => old.Overtime.CrossNight.Ratios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities2);
            adapterratios.Update(entities2);

            entities2 = old.Overtime.CrossNight.Ratios.Where(n => !ent.Overtime.CrossNight.Ratios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities2);
            adapterratios.Delete(entities2);

            entities2 = ent.Overtime.PublicHoliday.Ratios.Where(n => !old.Overtime.PublicHoliday.Ratios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities2);
            adapterratios.Insert(entities2);

            entities2 = ent.Overtime.PublicHoliday.Ratios.Where(n => old.Overtime.PublicHoliday.Ratios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities2);
            adapterratios.Update(entities2);

            entities2 = old.Overtime.PublicHoliday.Ratios.Where(n => !ent.Overtime.PublicHoliday.Ratios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities2);
            adapterratios.Delete(entities2);

            entities2 = ent.Overtime.CrossNightToPublicHoliday.Ratios.Where(n => !old.Overtime.CrossNightToPublicHoliday.Ratios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities2);
            adapterratios.Insert(entities2);

            entities2 = ent.Overtime.CrossNightToPublicHoliday.Ratios.Where(n => old.Overtime.CrossNightToPublicHoliday.Ratios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities2);
            adapterratios.Update(entities2);

            entities2 = old.Overtime.CrossNightToPublicHoliday.Ratios.Where(n => !ent.Overtime.CrossNightToPublicHoliday.Ratios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities2);
            adapterratios.Delete(entities2);

            // Overtime and meal breaks are compared the same way through the break adapter.
            var entities3 = ent.OtBreakList.Where(n => !old.OtBreakList.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities3);
            adapterbreaks.Insert(entities3);

            entities3 = ent.OtBreakList.Where(n => old.OtBreakList.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities3);
            adapterbreaks.Update(entities3);

            entities3 = old.OtBreakList.Where(n => !ent.OtBreakList.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities3);
            adapterbreaks.Delete(entities3);

            entities3 = ent.MealBreakList.Where(n => !old.MealBreakList.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities3);
            adapterbreaks.Insert(entities3);

            entities3 = ent.MealBreakList.Where(n => old.MealBreakList.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities3);
            adapterbreaks.Update(entities3);

            entities3 = old.MealBreakList.Where(n => !ent.MealBreakList.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities3);
            adapterbreaks.Delete(entities3);

            // Day-rate ratio groups are compared through the ratio adapter in the same way.
            var entities4 = ent.DayRate.Ratios.Where(n => !old.DayRate.Ratios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities4);
            adapterratios.Insert(entities4);

            entities4 = ent.DayRate.Ratios.Where(n => old.DayRate.Ratios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities4);
            adapterratios.Update(entities4);

            entities4 = old.DayRate.Ratios.Where(n => !ent.DayRate.Ratios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities4);
            adapterratios.Delete(entities4);

            entities4 = ent.DayRate.CrossNight.Ratios.Where(n => !old.DayRate.CrossNight.Ratios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities4);
            adapterratios.Insert(entities4);

            entities4 = ent.DayRate.CrossNight.Ratios.Where(n => old.DayRate.CrossNight.Ratios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities4);
            adapterratios.Update(entities4);

            entities4 = old.DayRate.CrossNight.Ratios.Where(n => !ent.DayRate.CrossNight.Ratios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities4);
            adapterratios.Delete(entities4);

            entities4 = ent.DayRate.PublicHoliday.Ratios.Where(n => !old.DayRate.PublicHoliday.Ratios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities4);
            adapterratios.Insert(entities4);

            entities4 = ent.DayRate.PublicHoliday.Ratios.Where(n => old.DayRate.PublicHoliday.Ratios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities4);
            adapterratios.Update(entities4);

            entities4 = old.DayRate.PublicHoliday.Ratios.Where(n => !ent.DayRate.PublicHoliday.Ratios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities4);
            adapterratios.Delete(entities4);


            // Allowance rows use the allowance adapter but follow the same Id comparison.
            var entities5 = ent.Allowance.Ratios.Where(n => !old.Allowance.Ratios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities5);
            adapterallow.Insert(entities5);

            entities5 = ent.Allowance.Ratios.Where(n => old.Allowance.Ratios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities5);
            adapterallow.Update(entities5);

            entities5 = old.Allowance.Ratios.Where(n => !ent.Allowance.Ratios.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities5);
            adapterallow.Delete(entities5);

            // Time-in and time-out rounding lists are always compared, because they are required.
            var entities6 = ent.TimeInRounds.Where(n => !old.TimeInRounds.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities6);
            adapterrounds.Insert(entities6);

            entities6 = ent.TimeInRounds.Where(n => old.TimeInRounds.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities6);
            adapterrounds.Update(entities6);

            entities6 = old.TimeInRounds.Where(n => !ent.TimeInRounds.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities6);
            adapterrounds.Delete(entities6);

            entities6 = ent.TimeOutRounds.Where(n => !old.TimeOutRounds.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities6);
            adapterrounds.Insert(entities6);

            entities6 = ent.TimeOutRounds.Where(n => old.TimeOutRounds.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities6);
            adapterrounds.Update(entities6);

            entities6 = old.TimeOutRounds.Where(n => !ent.TimeOutRounds.Select(o => o.Id).Contains(n.Id));
            PrepareRecordAudits(entities6);
            adapterrounds.Delete(entities6);

            // The optional rounding lists are compared only when the incoming list is present. A
            // null list leaves the stored rows for that category untouched, so nothing is deleted.
            if (ent.LtRounds != null)
            {
                entities6 = ent.LtRounds.Where(n => !old.LtRounds.Select(o => o.Id).Contains(n.Id));
                PrepareRecordAudits(entities6);
                adapterrounds.Insert(entities6);

                entities6 = ent.LtRounds.Where(n => old.LtRounds.Select(o => o.Id).Contains(n.Id));
                PrepareRecordAudits(entities6);
                adapterrounds.Update(entities6);

                entities6 = old.LtRounds.Where(n => !ent.LtRounds.Select(o => o.Id).Contains(n.Id));
                PrepareRecordAudits(entities6);
                adapterrounds.Delete(entities6);
            }

            if (ent.UtRounds != null)
            {
                entities6 = ent.UtRounds.Where(n => !old.UtRounds.Select(o => o.Id).Contains(n.Id));
                PrepareRecordAudits(entities6);
                adapterrounds.Insert(entities6);

                entities6 = ent.UtRounds.Where(n => old.UtRounds.Select(o => o.Id).Contains(n.Id));
                PrepareRecordAudits(entities6);
                adapterrounds.Update(entities6);

                entities6 = old.UtRounds.Where(n => !ent.UtRounds.Select(o => o.Id).Contains(n.Id));
                PrepareRecordAudits(entities6);
                adapterrounds.Delete(entities6);
            }

            if (ent.OtRounds != null)
            {
                entities6 = ent.OtRounds.Where(n => !old.OtRounds.Select(o => o.Id).Contains(n.Id));
                PrepareRecordAudits(entities6);
                adapterrounds.Insert(entities6);

                entities6 = ent.OtRounds.Where(n => old.OtRounds.Select(o => o.Id).Contains(n.Id));
                PrepareRecordAudits(entities6);
                adapterrounds.Update(entities6);

                entities6 = old.OtRounds.Where(n => !ent.OtRounds.Select(o => o.Id).Contains(n.Id));
                PrepareRecordAudits(entities6);
                adapterrounds.Delete(entities6);
            }

            if (ent.OtTiRounds != null)
            {
                entities6 = ent.OtTiRounds.Where(n => !old.OtTiRounds.Select(o => o.Id).Contains(n.Id));
                PrepareRecordAudits(entities6);
                adapterrounds.Insert(entities6);

                entities6 = ent.OtTiRounds.Where(n => old.OtTiRounds.Select(o => o.Id).Contains(n.Id));
                PrepareRecordAudits(entities6);
                adapterrounds.Update(entities6);

                entities6 = old.OtTiRounds.Where(n => !ent.OtTiRounds.Select(o => o.Id).Contains(n.Id));
                PrepareRecordAudits(entities6);
                adapterrounds.Delete(entities6);
            }

            if (ent.DrRounds != null)
            {
                entities6 = ent.DrRounds.Where(n => !old.DrRounds.Select(o => o.Id).Contains(n.Id));
                PrepareRecordAudits(entities6);
                adapterrounds.Insert(entities6);

                entities6 = ent.DrRounds.Where(n => old.DrRounds.Select(o => o.Id).Contains(n.Id));
                PrepareRecordAudits(entities6);
                adapterrounds.Update(entities6);

                entities6 = old.DrRounds.Where(n => !ent.DrRounds.Select(o => o.Id).Contains(n.Id));
                PrepareRecordAudits(entities6);
                adapterrounds.Delete(entities6);
            }

            if (ent.AlwRounds != null)
            {
                entities6 = ent.AlwRounds.Where(n => !old.AlwRounds.Select(o => o.Id).Contains(n.Id));
                PrepareRecordAudits(entities6);
                adapterrounds.Insert(entities6);

                entities6 = ent.AlwRounds.Where(n => old.AlwRounds.Select(o => o.Id).Contains(n.Id));
                PrepareRecordAudits(entities6);
                adapterrounds.Update(entities6);

                entities6 = old.AlwRounds.Where(n => !ent.AlwRounds.Select(o => o.Id).Contains(n.Id));
                PrepareRecordAudits(entities6);
                adapterrounds.Delete(entities6);
            }

            // The update count of the shift row is returned; the child inserts, updates and
            // deletes do not change it.
            return result;
        }

        /// <summary>
        /// Overridable mapping from shift rows to the entity. GetEntity casts the result with "as
        /// ShiftEntity", so an override must return a ShiftEntity or a subclass of it.
        /// </summary>
        public virtual IShiftEntity ToIEntity(DataTable dt)
        {
            return dt.ToClass<ShiftEntity>();
        }
    }
}
