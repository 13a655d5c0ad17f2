/*
 * Serves browser script calls for a timesheet screen, turning handler and manager results into
 * JSON text by string concatenation. Every method builds a fresh credential from the sign-in token
 * held in session, so a session without that token fails on first use. Lookup methods return
 * arrays of {"option":{value,text}} objects for dropdowns. SaveTimeSheet and SaveJobSheet rebuild
 * posted grid fields into tables or a session-cached table. UpdateStatus applies bulk workflow
 * actions and hands rejected ids to SendMailReject; flags on the manager's TimeSheetToken (Route,
 * ImportJob, LieuCode, JobNoDesc and others) decide which branches run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Services;
using Lorrerex.Misc;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Interfaces;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Notify;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Web.Base.WebService
{
    /// <summary>
    /// ScriptService lets page script call these methods directly, and each method sets
    /// EnableSession because Credential and SaveJobSheet read Session.
    /// </summary>
    [System.Web.Services.WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
    public class TimeSheetService : System.Web.Services.WebService
    {
        /// <summary>
        /// Form keys shaped breakType[X] are split off from the main timesheet fields and become
        /// column X of the break table in SaveTimeSheet.
        /// </summary>
        public const string BreakType = "breakType";

        /// <summary>
        /// Builds a new token on every read by copying the session sign-in token, with Module fixed
        /// to "TimeSheet"; each handler constructed below gets its own copy. When the session holds
        /// no token, SignInToken is null and reading any field throws NullReferenceException.
        /// </summary>
        protected CredentialToken Credential
        {
            get
            {
                return new CredentialToken
                {
                    Company = SignInToken.Company,
                    Module = "TimeSheet",
                    Period = SignInToken.Period,
                    LoginId = SignInToken.LoginId,
                    EmpNo = SignInToken.EmpNo,
                    EmpName = SignInToken.EmpName,
                    Role = SignInToken.Role,
                    Ip = SignInToken.Ip,
                    Location = SignInToken.Location,
                    DbType = SignInToken.DbType,
                    EmpField = SignInToken.EmpField
                };
            }
        }

        protected Solution.Shared.Tokens.SignInToken SignInToken
        {
            // The as-cast yields null both when the key is absent and when the stored object is of
            // another type.
            get { return Session["SignInToken"] as Solution.Shared.Tokens.SignInToken; }
        }

        [WebMethod(EnableSession = true)]
        public string SearchWorkGroup(string workGroup)
        {
            // Searches code category "WGP" by a partial code match on the trimmed input, ordered
            // by code; a null workGroup throws on Trim before any query runs.
            var param = new CodeParam
            {
                Query = { Category = "WGP", LikeCode = workGroup.Trim() },
                OrderBy = CodeParam.OrderBys.Code
            };
            var handler = new CodeHandler(Credential);
            var dt = handler.Get(param);
            if (dt != null)
            {
                // The text starts with "result:[" and is not a full JSON object, so the caller
                // must wrap or strip the prefix; two rows give result:[{...},{...}].
                var json = "result:[";
                var items = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    items++;
                    json += "{\"WorkGroup\":\"" + dr["CODE"].ToTrim() + "\"" +
                            ",\"WorkGroupDesc\":\"" + dr["DESC"].ToTrim() + "\"}";
                    // A comma follows every row except the last: with three rows the counter only
                    // equals the row count on the third, so no trailing comma is written.
                    if (items < dt.Rows.Count)
                    {
                        json += ",";
                    }
                }
                json += "]";
                return json;
            }
            // "Error" comes back only for a null table; an empty table still yields "result:[]".
            return "Error";
        }


        [WebMethod(EnableSession = true)]
        public string SearchShift(string workgroup, string shift)
        {
            string str = string.Empty;
            // Shift is trimmed before searching but workgroup is passed as given; a null shift
            // throws on Trim.
            DataTable dtShift = new ShiftPatternHandler(this.Credential).Search(workgroup, shift.Trim());
            if (dtShift != null)
            {
                int num = 0;
                str = "result:[";
                foreach (DataRow row in dtShift.Rows)
                {
                    num++;
                    str = str + "{\"ShiftCode\":\"" + row["CODE"].ToTrim() + "\"}";
                    if (num < dtShift.Rows.Count)
                    {
                        str = str + ",";
                    }
                }
                str = str + "]";
            }
            // Unlike SearchWorkGroup, a null table gives an empty string here rather than "Error".
            return str;
        }


        [WebMethod(EnableSession = true)]
        public string SearchShift2(string workgroup)
        {
            string str = string.Empty;
            // Same output shape as SearchShift, but lists every shift of the workgroup from the
            // SHIFT column with no search text.
            DataTable dtShift = new ShiftHandler(this.Credential).Get(workgroup);
            if (dtShift != null)
            {
                int num = 0;
                str = "result:[";
                foreach (DataRow row in dtShift.Rows)
                {
                    num++;
                    str = str + "{\"Shift\":\"" + row["SHIFT"].ToTrim() + "\"}";
                    if (num < dtShift.Rows.Count)
                    {
                        str = str + ",";
                    }
                }
                str = str + "]";
            }
            return str;
        }


        [WebMethod(EnableSession = true)]
        public string GetShifts(string workGroup, string empNo, string date)
        {
            // Same as GetShiftsWithSearch with no extra shift to inject and no filtering of
            // special codes.
            return GetShiftsExcludeSpecial(workGroup, "", empNo, date, false);
        }

        [WebMethod(EnableSession = true)]
        public string GetShiftsWithSearch(string workGroup, string shift, string empNo, string date)
        {
            return GetShiftsExcludeSpecial(workGroup, shift, empNo, date, false);
        }

        [WebMethod(EnableSession = true)]
        public string GetShiftsExcludeSpecial(string workGroup, string shift, string empNo, string date, bool exclude)
        {
            var handler = new ShiftManager(Credential);
            // LoadDll returns an object that must implement IShiftManager; otherwise the cast
            // throws InvalidCastException.
            var manager = (IShiftManager)handler.LoadDll();

            DateTime dt;
            // The date must be day-first dd/MM/yyyy; the TryParseExact result is ignored, so an
            // unparsable date silently becomes DateTime.MinValue and is still passed to GetShifts.
            DateTime.TryParseExact(date, "dd/MM/yyyy", null, DateTimeStyles.None, out dt);

            var list = manager.GetShifts(workGroup, empNo, dt);

            #region add shift code that not in result list

            // Inserts the searched shift as the first option when the manager did not return it;
            // an empty or null shift adds nothing, and an existing entry is not duplicated.
            if (!list.Contains(shift) && !string.IsNullOrEmpty(shift))
            {
                list.Insert(0, shift);
            }

            #endregion

            // An empty list yields an empty string rather than "[]".
            if (list.Count > 0)
            {
                var json = "[";
                var items = list.Count;
                foreach (var str in list)
                {
                    items--;
                    // With exclude set, codes starting with $ or % are dropped. If the dropped
                    // code is the last one, the comma written after the previous entry is trimmed:
                    // for [A, $B], A leaves items at 1 and appends a comma, then $B brings items
                    // to 0 and the comma is removed, giving one option.
                    if (exclude && (str.StartsWith("$") || str.StartsWith("%")))
                    {
                        if (items == 0) json = json.TrimEnd(',');
                        continue;
                    }
                    json += "{\"option\":{";
                    json += "\"value\":\"" + str + "\",";
                    json += "\"text\":\"" + str + "\"}}";

                    if (items > 0)
                    {
                        json += ",";
                    }
                }
                json += "]";
                return json;
            }
            return string.Empty;
        }


        [WebMethod(EnableSession = true)]
        public void GetTimeSheet(string deptValue, string secValue, string empNo, string startDate, string endDate,
            string status)
        {
            // Writes the JSON directly to the current HTTP response instead of returning it, which
            // is why the method is void.
            var Response = HttpContext.Current.Response;

            // Convert.ToDateTime parses with the current culture and throws FormatException on
            // unparsable input.
            var startDate1 = Convert.ToDateTime(startDate);
            var endDate1 = Convert.ToDateTime(endDate);

            // The grid envelope reports total, page and records as a fixed "1" whatever the row
            // count; rows are added as {"id":..,"cell":{..}} objects.
            var json = "{\"total\": \"1\",\"page\": \"1\",\"records\": \"1\",\"rows\":[";
            var handler = new TimeSheetManager(Credential);
            // The query is narrowed only by the date range and employee number.
            var dt = handler.Get(startDate1, endDate1, empNo, "", "", false);
            var items = 0;

            foreach (DataRow dr in dt.Rows)
            {
                items++;
                json += "{\"id\": \"" + dr["ID"].ToTrim() + "\",";
                json += "\"cell\":{";
                json += "\"ID\":\"" + dr["ID"].ToTrim() + "\",";
                json += "\"EMP_NO\":\"" + dr["EMP_NO"].ToTrim() + "\",";
                json += "\"EMP_NAME\":\"" + dr["EMP_NO"].ToTrim() + "\",";
                // DATE is reformatted to yyyy-MM-dd; a DBNull date makes Convert.ToDateTime throw
                // InvalidCastException.
                json += "\"DATE\":\"" + Convert.ToDateTime(dr["DATE"]).ToString("yyyy-MM-dd") + "\",";
                json += "\"TIMEIN\":\"" + dr["TIMEIN"].ToTrim() + "\",";
                json += "\"TIMEOUT\":\"" + dr["TIMEOUT"].ToTrim() + "\"";
                json += "}}";

                if (items < dt.Rows.Count)
                {
                    json += ",";
                }
            }

            // A max-age of zero makes the browser fetch fresh grid data on every request.
            Response.Cache.SetMaxAge(new TimeSpan(0));
            Response.ContentType = "application/json";
            // Closes the rows array and the outer object opened in the header string.
            Response.Write(json + "]}");
        }


        [WebMethod(EnableSession = true)]
        public string SaveTimeSheet()
        {
            // oper picks edit, add or del; any other value performs nothing and still returns the
            // success JSON.
            var oper = System.Web.HttpContext.Current.Request.Form["oper"];

            //Check if sumRow or weekRow
            var isSumRow = HttpContext.Current.Request.Form["isSumRow"].ToBoolean();
            var isWeekRow = HttpContext.Current.Request.Form["isWeekRow"].ToBoolean();

            #region Timesheet

            //timesheet main columns
            var tsTable = new DataTable("timesheet");

            // Every posted form key except breakType[...] becomes a string column of a one-row
            // table, so control keys such as oper, isSumRow and recordId travel along as columns
            // too.
            foreach (string s in HttpContext.Current.Request.Form)
            {
                if (s.Contains(BreakType + "[")) continue;
                tsTable.Columns.Add(new DataColumn(s));
            }

            //Timesheet main row
            var tsRow = tsTable.NewRow();
            foreach (DataColumn dc in tsTable.Columns)
            {
                tsRow[dc.ColumnName] = HttpContext.Current.Request.Form[dc.ColumnName];
            }
            tsTable.Rows.Add(tsRow);

            var tsBreakTable = new DataTable("timesheet_break");

            foreach (string s in HttpContext.Current.Request.Form)
            {
                if (!s.Contains(BreakType + "[")) continue;
                // breakType[B1] becomes column B1; the value is read back below by rebuilding the
                // original bracketed key from the column name.
                tsBreakTable.Columns.Add(new DataColumn(s.Replace(BreakType + "[", "").Replace("]", "")));
            }

            //Timesheet break list
            var tsBreakRow = tsBreakTable.NewRow();
            foreach (DataColumn dc in tsBreakTable.Columns)
            {
                tsBreakRow[dc.ColumnName] =
                    HttpContext.Current.Request.Form[BreakType + "[" + dc.ColumnName + "]"];
            }
            tsBreakTable.Rows.Add(tsBreakRow);

            // The DataSet holds copies of both tables, timesheet first and timesheet_break second;
            // tsTable itself is passed separately to the job sheet update.
            var entity = new DataSet();
            entity.Tables.Add(tsTable.Copy());
            entity.Tables.Add(tsBreakTable.Copy());

            #endregion

            try
            {
                var manager = new TimeSheetManager(Credential);
                // Both managers are resolved through LoadDll and cast to their interfaces; a
                // loaded object lacking the interface makes the cast throw.
                var tsManager = (ITimeSheetManager)manager.LoadDll();
                var jobSheetManager = (IJobSheetManager)(new JobSheetManager(Credential)).LoadDll();

                int? id;
                switch (oper)
                {
                    case "edit":
                        // Request[...] searches query string, form, cookies and server variables
                        // together; a missing or non-numeric recordId leaves id null and the edit
                        // is skipped while success is still returned.
                        id = HttpContext.Current.Request["recordId"].ToIntNull();
                        if (!id.HasValue) break;

                        // When a lieu code is configured, Verify returning -1 aborts the edit with
                        // a plain Exception, which is not caught below and reaches the caller
                        // unchanged.
                        if (!string.IsNullOrEmpty(manager.TimeSheetToken.LieuCode) &&
                            ((ILieuManager)new LieuManager(Credential).LoadDll()).Verify(id) == -1)
                        {
                            throw new Exception("Not allowed to perform this action. OIL Leave has been utilized.");
                        }

                        // Sum and weekly rows go to their own managers and skip routing, job
                        // import and lieu approval entirely.
                        if (isSumRow)
                        {
                            new SumSheetManager(Credential).UpdateChanges(id.Value, entity, Context.Request);
                            break;
                        }
                        if (isWeekRow)
                        {
                            new WeeklySheetManager(Credential).UpdateChanges(id.Value, entity, Context.Request);
                            break;
                        }

                        // Regular rows are saved with status "Pending"; when Route is "1" the
                        // record is then routed and marked pending, in that order.
                        tsManager.UpdateChanges(id.Value, "Pending", entity, Context.Request, null, null);
                        if (manager.TimeSheetToken.Route == "1")
                        {
                            tsManager.Route(id.Value, Context.Request);
                            tsManager.Pending(id.Value);
                        }
                        // With ImportJob "1", the job sheet is updated from the raw single-row
                        // timesheet table keyed by the same record id.
                        if (manager.TimeSheetToken.ImportJob == "1")
                        {
                            jobSheetManager.Update(id.Value, Context.Request, tsTable, "", "", "");
                        }
                        // After a successful save the linked lieu entry is approved whenever a
                        // lieu code is configured.
                        if (!string.IsNullOrEmpty(manager.TimeSheetToken.LieuCode))
                        {
                            ((ILieuManager)new LieuManager(Credential).LoadDll()).Approve(id);
                        }
                        break;
                    case "add":
                        id = HttpContext.Current.Request["recordId"].ToIntNull();
                        // recordId must be numeric here: Value on a null id throws
                        // InvalidOperationException. Insert returns a link id, which keys the job
                        // sheet update instead of the posted id.
                        var linkId = tsManager.Insert(id.Value, "Pending", entity, Context.Request);
                        if (manager.TimeSheetToken.ImportJob == "1")
                        {
                            jobSheetManager.Update(linkId, Context.Request, tsTable, "", "", "");
                        }
                        break;
                    case "del":
                        // The comma-separated ids are first all verified, so one record with used
                        // lieu leave blocks the whole batch before anything is deleted; a
                        // non-numeric entry ends the loop at that point, leaving later ids
                        // unchecked.
                        string[] strIds = HttpContext.Current.Request["recordId"].Split(new char[] { ',' });
                        foreach (string strId in strIds)
                        {
                            id = strId.ToIntNull();
                            if (!id.HasValue) break;

                            if (!string.IsNullOrEmpty(manager.TimeSheetToken.LieuCode) &&
                                ((ILieuManager)new LieuManager(Credential).LoadDll()).Verify(id) == -1)
                            {
                                throw new Exception("Not allowed to perform this action. OIL Leave has been utilized.");
                            }
                        }

                        // The second pass deletes in the same order and stops at the same
                        // non-numeric entry the check pass stopped at.
                        foreach (string strId in strIds)
                        {
                            id = strId.ToIntNull();
                            if (!id.HasValue) break;

                            // Linked job sheet rows are removed by link id before the timesheet
                            // row itself is deleted.
                            if (manager.TimeSheetToken.ImportJob == "1")
                            {
                                new JobSheetManager(Credential).DeleteByLinkId(id.Value);
                            }
                            tsManager.Delete(id, Context.Request);

                            // delete line of oilleave too
                            if (!string.IsNullOrEmpty(manager.TimeSheetToken.LieuCode))
                            {
                                new LieuHandler(Credential).Delete(id.Value);
                            }
                        }
                        break;
                }
            }
            catch (CustomException ex)
            {
                // A CustomException is flattened into a plain Exception joining its message with
                // the inner exception's message; with no inner exception the text ends with a
                // trailing space.
                throw new Exception(string.Format("{0} {1}", ex.Message, ex.Exception?.Message ?? string.Empty));
            }
            return "{\"result\":\"Success\",\"Msg\" :\"\"}";
        }


        [WebMethod(EnableSession = true)]
        public string SaveWeeklyTimeSheet()
        {
            return "{\"result\":\"Success\",\"Msg\" :\"\"}";
        }


        [WebMethod(EnableSession = true)]
        public string UpdateStatus(object[] ids, string action, string reason)
        {
            // Placeholders <#STATUS> and <#MSG> are replaced later. Once the first failure writes
            // them, every later Replace finds nothing, so the first error recorded survives even
            // the final "true"/"Success." replacement.
            var json = "{\"status\":<#STATUS>,\"msg\":\"<#MSG>\"}";
            var token = new BaseHandler(Credential).TimeSheetToken;

            var handler = new TimeSheetManager(Credential);

            var oilLeaveHandler = new LieuManager(Credential);
            var oilLeaveCode = oilLeaveHandler.TimeSheetToken.LieuCode;
            // The lieu manager is loaded with the base handler's TimeSheetToken, while the lieu
            // code itself comes from the lieu handler's own token.
            var oilLeaveManager = (ILieuManager)oilLeaveHandler.LoadDll(token);

            // status persists across iterations: a value left by Verify or an earlier id can still
            // be in place when the reject mail check runs.
            var status = -1;
            var identifier = 0;
            var countUsedLieu = 0;
            var rejectIds = new List<object>();
            try
            {
                // An empty array reports "No record(s) to process."; a null array throws
                // NullReferenceException, which the catch simply rethrows.
                if (ids.Length > 0)
                {
                    foreach (var id in ids)
                    {
                        // Only when a lieu code is configured: Verify returning -1 counts the id
                        // as used lieu leave and skips every action for it.
                        if (!string.IsNullOrEmpty(oilLeaveCode))
                        {
                            status = oilLeaveManager.Verify(id.ToIntNull());
                            if (status == -1)
                            {
                                countUsedLieu++;
                                continue;
                            }
                        }
                        // The action is upper-cased, so matching ignores case; a null action
                        // throws NullReferenceException.
                        switch (action.ToUpper())
                        {
                            case "APPROVE":
                                #region Approve
                                // With routing on, approval goes through the "sup" step by integer
                                // id; otherwise the record is approved directly and its lieu entry
                                // approved as well.
                                if (handler.TimeSheetToken.Route == "1")
                                {
                                    handler.Approve("sup", id.ToInt(), "");
                                }
                                else
                                {
                                    handler.Approve(id.ToIntNull());
                                    if (!string.IsNullOrEmpty(oilLeaveCode))
                                    {
                                        status = oilLeaveManager.Approve(id.ToIntNull());
                                        if (status == -1)
                                        {
                                            json = json.Replace("<#STATUS>", "false");
                                            json = json.Replace("<#MSG>", oilLeaveHandler.ErrMsg);
                                        }
                                    }
                                }
                                #endregion
                                break;

                            case "REJECT":
                                #region Reject
                                if (handler.TimeSheetToken.Route == "1")
                                {
                                    var result = handler.Reject("sup", id.ToInt(), reason);
                                    // Only a routed reject reporting Status 1 sets status to 1;
                                    // any other result leaves status at whatever value it already
                                    // had.
                                    if (result.Status == 1)
                                    {
                                        status = 1;
                                    }
                                }
                                else
                                {
                                    // Without routing, the timesheet reject result is overwritten
                                    // by the lieu reject result when a lieu code is set.
                                    status = handler.Reject(id.ToIntNull(), reason);
                                    if (!string.IsNullOrEmpty(oilLeaveCode))
                                    {
                                        status = oilLeaveManager.Reject(id.ToIntNull());
                                        if (status == -1)
                                        {
                                            json = json.Replace("<#STATUS>", "false");
                                            json = json.Replace("<#MSG>", oilLeaveHandler.ErrMsg);
                                        }
                                    }
                                }

                                // An id is queued for mail when the TimeSheetMail setting is
                                // non-empty and contains "Reject", and status is not negative.
                                if (!string.IsNullOrEmpty(handler.TimeSheetToken.TimeSheetMail) &&
                                    token.TimeSheetMail.Contains("Reject") && status > -1)
                                {
                                    rejectIds.Add(id);
                                }

                                #endregion
                                break;

                            case "RESET":
                                #region Reset

                                // A negative reset result reports "Not allowed to reset.";
                                // otherwise, with a lieu code configured, the lieu entry is
                                // rejected too.
                                var reset = handler.Reset(id.ToIntNull());
                                if (reset >= 0 && !string.IsNullOrEmpty(oilLeaveCode))
                                {
                                    reset = oilLeaveManager.Reject(id.ToIntNull());
                                    if (reset == -1)
                                    {
                                        json = json.Replace("<#STATUS>", "false");
                                        json = json.Replace("<#MSG>", oilLeaveHandler.ErrMsg);
                                    }
                                }
                                else if (reset < 0)
                                {
                                    json = json.Replace("<#STATUS>", "false");
                                    json = json.Replace("<#MSG>", "Not allowed to reset.");
                                }

                                #endregion
                                break;

                            // Recalculate re-saves the record with an empty DataSet and blank
                            // status; like the remark cases it uses continue, so it never adds to
                            // identifier.
                            case "RECALCULATE":
                                #region Recalculate
                                handler.UpdateChanges(id.ToInt(), "", new DataSet(), null, null, null);
                                #endregion
                                continue;

                            // reason is passed as the employee remark, the fifth argument, and the
                            // record is saved as "Pending".
                            case "EMPREMARK":
                                #region EmpRemark
                                handler.UpdateChanges(id.ToInt(), "Pending", new DataSet(), null, reason, null);
                                #endregion
                                continue;

                            // reason is passed as the supervisor remark, the sixth argument,
                            // instead.
                            case "SUPREMARK":
                                #region SupRemark
                                handler.UpdateChanges(id.ToInt(), "Pending", new DataSet(), null, null, reason);
                                #endregion
                                continue;

                            // Unrecognised actions skip the id silently and are not counted.
                            default:
                                continue;
                        }
                        // identifier counts only ids handled by APPROVE, REJECT or RESET, whether
                        // or not they failed.
                        identifier++;
                    }
                    // All queued reject mails go out in one call after the loop.
                    if (rejectIds.Count > 0)
                    {
                        SendMailReject(rejectIds.ToArray(), "Reject");
                    }
                    // Reports a partial result when some ids were skipped for used lieu leave.
                    // Example: three ids approved with one skipped gives "2 record(s) approve
                    // successfully.  Fail to approve 1 records(s) (OIL leave has been utilized)."
                    // with status false.
                    if (!string.IsNullOrEmpty(oilLeaveCode) && countUsedLieu > 0)
                    {
                        string strMsg = string.Empty;
                        if (identifier > 0)
                        {
                            strMsg = string.Format("{0} record(s) {1} successfully. ", identifier, action.ToLower());
                        }
                        strMsg = string.Format("{0} Fail to {1} {2} records(s) (OIL leave has been utilized).", strMsg, action.ToLower(), countUsedLieu);
                        json = json.Replace("<#STATUS>", "false");
                        json = json.Replace("<#MSG>", strMsg);
                        return json;
                    }
                    // Has no effect if an earlier failure already replaced the placeholders.
                    json = json.Replace("<#STATUS>", "true");
                    json = json.Replace("<#MSG>", "Success.");
                }
                else
                {
                    json = json.Replace("<#STATUS>", "false");
                    json = json.Replace("<#MSG>", "No record(s) to process.");
                }
            }
            catch (Exception)
            {
                throw;
            }
            return json;
        }

        [WebMethod(EnableSession = true)]
        public string SaveJobSheet()
        {
            var recordId = System.Web.HttpContext.Current.Request.Form["id"];
            var oper = System.Web.HttpContext.Current.Request.Form["oper"];
            // The grid works on a DataTable cached in session under "CacheJobSheet"; a missing
            // cache leaves dt null and the resulting exception is returned as a Failed message.
            var dt = (DataTable)HttpContext.Current.Session["CacheJobSheet"];
            try
            {
                var manager = new JobSheetManager(Credential);
                switch (oper)
                {
                    case "edit":
                        // First throws when no row has the posted ID; the catch below turns that
                        // into a Failed response.
                        var row = dt.Select("ID=" + recordId).First();
                        foreach (
                            DataColumn col in
                                dt.Columns.Cast<DataColumn>().Where(dc => dc.ColumnName != "ID"))
                        {
                            // Every column but ID takes its posted value, and an empty or absent
                            // form value becomes DBNull.
                            row[col.ColumnName] = string.IsNullOrEmpty(HttpContext.Current.Request.Form[col.ColumnName]) ? (object)DBNull.Value : HttpContext.Current.Request.Form[col.ColumnName];
                        }
                        break;

                    case "add":
                        var row1 = dt.NewRow();
                        foreach (DataColumn dc in dt.Columns)
                        {
                            // New rows get a temporary negative ID one below the current lowest
                            // negative ID, or -1 when none is negative: with IDs 12 and 15 the
                            // first add gets -1 and the next gets -2.
                            row1[dc.ColumnName] = dc.ColumnName == "ID"
                                ? dt.Compute("min(ID)", string.Empty).ToInt() < 0
                                    ? dt.Compute("min(ID)", string.Empty).ToInt() - 1
                                    : -1
                                : string.IsNullOrEmpty(HttpContext.Current.Request.Form[dc.ColumnName])
                                    ? (object)DBNull.Value
                                    : HttpContext.Current.Request.Form[dc.ColumnName];
                        }
                        dt.Rows.Add(row1);
                        break;

                    case "del":
                        // The ID list is put straight into an IN filter; matched rows are deleted
                        // and AcceptChanges removes them from the cached table before each id is
                        // deleted through the manager, negative temporary ids included.
                        var rows = dt.Select("ID in (" + recordId + ")");
                        for (var i = 0; i < rows.Length; i++)
                        {
                            rows[i].Delete();
                        }
                        dt.AcceptChanges();
                        foreach (var delId in recordId.Split(','))
                        {
                            manager.Delete(delId.ToInt(), true);
                        }
                        break;
                }
                // Edits and adds change only the session cache; del alone also calls the manager.
                HttpContext.Current.Session["CacheJobSheet"] = dt;
            }
            catch (Exception ex)
            {
                // Line breaks are stripped from the error message so the JSON string value stays
                // on one line.
                return "{\"result\":\"Failed\",\"Msg\" :\"Error:" + ex.Message.Replace("\n", "").Replace("\r", "") + "\"}";
            }
            return "{\"result\":\"Success\",\"Msg\" :\"\"}";
        }

        [WebMethod(EnableSession = true)]
        public string GetBreakMealList(string id)
        {
            var result = string.Empty;

            var list = new TimeSheetManager(Credential).GetBreak(id.ToInt());
            
            if (list != null)
            {
                foreach (var item in list)
                {
                    // A comma is prefixed to every entry after the first, using an empty result as
                    // the test for being first.
                    result += string.IsNullOrEmpty(result) ? "" : ",";
                    var value = string.Empty;
                    // Keys and values use single quotes, so the caller must read this as a
                    // JavaScript literal rather than strict JSON.
                    value = value + "'CODE':'" + item.Code + "'";
                    value = value + ",'BREAK_MINUTES':'" + item.BreakMinutes + "'";
                    // CHECKED is true whenever Unit, formatted with the invariant culture, is
                    // anything other than "0".
                    value = value + ",'CHECKED':" + (item.Unit.ToString(CultureInfo.InvariantCulture) != "0").ToString().ToLower();
                    result = result + "{" + value + "}";
                }

                // A null list yields an empty string, while an empty list yields "[]".
                result = "[" + result + "]";
            }
            return result;
        }

        [WebMethod(EnableSession = true)]
        public string GetJobNoList()
        {
            var handler = new TimeSheetManager(Credential);
            // JobNoKey names the code category that holds job numbers.
            var field = handler.TimeSheetToken.JobNoKey;
            var flagDesc = handler.TimeSheetToken.JobNoDesc == "1";
            if (!string.IsNullOrEmpty(handler.TimeSheetToken.JobNoDisplayFormat))
            {
                // A display format whose {code} comes after {desc} switches ordering to
                // description. IndexOf returns -1 when a token is absent, so a format holding only
                // {code} (0 > -1) also orders by description.
                if (handler.TimeSheetToken.JobNoDisplayFormat.IndexOf("{code}" , StringComparison.Ordinal) > handler.TimeSheetToken.JobNoDisplayFormat.IndexOf("{desc}" , StringComparison.Ordinal))
                    flagDesc = true;
            }
            var pm = new CodeParam
            {
                Query = { Category = field, IsActive = true },
                OrderBy = flagDesc ? CodeParam.OrderBys.Description : CodeParam.OrderBys.Code
            };
            var list = new CodeHandler(Credential).GetEntities(pm).ToList();
            if (list.Any())
            {
                var json = "[";
                var items = list.Count;
                foreach (var item in list)
                {
                    // Codes with IsActive false are skipped even though the query asked for active
                    // ones; a null IsActive is kept.
                    if (item.IsActive != null)
                        if (!item.IsActive.Value)
                            continue;

                    var value = item.Code;
                    string text = string.Empty;
                    // The display format replaces {code} and {desc}: with "{code} - {desc}", code
                    // J1 and description Alpha show as "J1 - Alpha". Without a format, JobNoDesc
                    // "1" shows the description, anything else the code.
                    if (!string.IsNullOrEmpty(handler.TimeSheetToken.JobNoDisplayFormat))
                        text = handler.TimeSheetToken.JobNoDisplayFormat.Replace("{code}", item.Code).Replace("{desc}", item.Description);
                    else
                        text = handler.TimeSheetToken.JobNoDesc == "1" ? item.Description : value;

                    items--;
                    json += "{\"option\":{";
                    // JavaScriptStringEncode escapes quotes, backslashes and control characters so
                    // values stay inside the JSON strings.
                    json += "\"value\":\"" + HttpUtility.JavaScriptStringEncode(value) + "\",";
                    json += "\"text\":\"" + HttpUtility.JavaScriptStringEncode(text) + "\"}}";

                    if (items > 0)
                    {
                        json += ",";
                    }
                }
                json += "]";
                return json;
            }
            return string.Empty;
        }

        [WebMethod(EnableSession = true)]
        public string GetActivityNoList(string job)
        {
            var handler = new TimeSheetManager(Credential);
            var param = new CodeParam
            {
                Field = CodeParam.Fields.Code,
                Query = { Category = handler.TimeSheetToken.ActivityNoKey, IsActive = true },
                OrderBy = handler.TimeSheetToken.ActivityNoDesc == "1" ? CodeParam.OrderBys.Description : CodeParam.OrderBys.Code
            };
            // The code table is turned into a CodeEntity list so it can be filtered by MapCode
            // below.
            var codes = new CodeHandler(Credential).Get(param).ToCollection<CodeEntity>(false, true, false).ToList();

            // Filtering by job happens only when at least one code carries a MapCode; otherwise
            // every active activity code is returned whatever the job.
            if (codes.Any(c => !string.IsNullOrEmpty(c.MapCode)))
            {
                // With JobNoDesc "1" the job arrives as a description, so its code is looked up
                // first; if no parent is found, parent is null and the filter throws
                // NullReferenceException.
                if (handler.TimeSheetToken.JobNoDesc == "1")
                {
                    var wm = new CodeParam();
                    wm.Query.Category = handler.TimeSheetToken.JobNoKey;
                    wm.Query.Description = job;
                    var parent = new CodeHandler(Credential).GetEntity(wm);
                    codes = codes.Where(c => c.MapCode == parent.Code).ToList();
                }
                else
                {
                    codes = codes.Where(c => c.MapCode == job).ToList();
                }
            }

            // An empty result after filtering yields an empty string rather than "[]".
            if (codes.Any())
            {
                var json = "[";
                var items = codes.Count;
                foreach (var code in codes)
                {
                    var value = code.Code;
                    var text = handler.TimeSheetToken.ActivityNoDesc == "1" ? code.Description : value;
                    items--;
                    json += "{\"option\":{";
                    json += "\"value\":\"" + HttpUtility.JavaScriptStringEncode(value) + "\",";
                    json += "\"text\":\"" + HttpUtility.JavaScriptStringEncode(text) + "\"}}";


                    if (items > 0)
                    {
                        json += ",";
                    }
                }
                json += "]";
                return json;
            }
            return string.Empty;
        }

        [WebMethod(EnableSession = true)]
        public string GetTaskNoList(string job)
        {
            var handler = new TimeSheetManager(Credential);
            var param = new CodeParam
            {
                Field = CodeParam.Fields.Code,
                Query = { Category = handler.TimeSheetToken.TaskNoKey, IsActive = true },
                OrderBy = handler.TimeSheetToken.ActivityNoDesc == "1" ? CodeParam.OrderBys.Description : CodeParam.OrderBys.Code
            };
            // Same lookup as GetActivityNoList but over the TaskNoKey category.
            var codes = new CodeHandler(Credential).Get(param).ToCollection<CodeEntity>(false, true, false).ToList();

            // Same MapCode rule: tasks are narrowed to the job only when some task has a MapCode,
            // and a job description is first resolved to its code.
            if (codes.Any(c => !string.IsNullOrEmpty(c.MapCode)))
            {
                if (handler.TimeSheetToken.JobNoDesc == "1")
                {
                    var wm = new CodeParam();
                    wm.Query.Category = handler.TimeSheetToken.JobNoKey;
                    wm.Query.Description = job;
                    var parent = new CodeHandler(Credential).GetEntity(wm);
                    codes = codes.Where(c => c.MapCode == parent.Code).ToList();
                }
                else
                {
                    codes = codes.Where(c => c.MapCode == job).ToList();
                }
            }

            if (codes.Any())
            {
                var json = "[";
                var items = codes.Count;
                foreach (var code in codes)
                {
                    var value = code.Code;
                    // Option text follows TaskNoDesc, separately from the flag used for ordering.
                    var text = handler.TimeSheetToken.TaskNoDesc == "1" ? code.Description : value;
                    items--;
                    json += "{\"option\":{";
                    json += "\"value\":\"" + HttpUtility.JavaScriptStringEncode(value) + "\",";
                    json += "\"text\":\"" + HttpUtility.JavaScriptStringEncode(text) + "\"}}";


                    if (items > 0)
                    {
                        json += ",";
                    }
                }
                json += "]";
                return json;
            }
            return string.Empty;
        }

        [WebMethod(EnableSession = true)]
        public string GetAdjList(string colKey)
        {
            var handler = new TimeSheetManager(Credential);
            // The column key's number picks an entry of the comma-separated AdjustCategory list:
            // "3_ADJ" with "A,B,C" picks C. A non-numeric key falls back to 1, and a number beyond
            // the list throws IndexOutOfRangeException.
            var idx = colKey.Replace("_ADJ", "").ToIntNull() ?? 1;
            var cat = handler.TimeSheetToken.AdjustCategory.Split(',')[idx - 1];
            var param = new CodeParam
            {
                Field = CodeParam.Fields.Code,
                Query = { Category = cat, Code = "_NotBlank" }
            };
            var dt = new CodeHandler(Credential).Get(param);
            if (dt != null && dt.Rows.Count > 0)
            {
                var json = "[";
                var items = dt.Rows.Count;
                foreach (DataRow row in dt.Rows)
                {
                    var cell = row["CODE"].ToTrim();

                    items--;
                    json += "{\"option\":{";
                    json += "\"value\":\"" + cell + "\",";
                    json += "\"text\":\"" + cell + "\"}}";

                    if (items > 0)
                    {
                        json += ",";
                    }
                }
                json += "]";
                return json;
            }
            return string.Empty;
        }

        [WebMethod(EnableSession = true)]
        public string GetValList(string colKey)
        {
            // Looks up the layout definition of column colKey to find which code category feeds
            // its dropdown.
            var param = new Solution.Shared.Params.LayoutParam
            {
                Query =
                {
                    Module = "TimeSheet",
                    Type = "timesheet",
                    FieldName = colKey,
                    TableName = "BRIRENEX_TRANS"
                }
            };
            var dt = new Solution.Shared.Handlers.LayoutHandler(Credential).Get(param);
            if (dt.Rows.Count == 0)
            {
                return string.Empty;
            }
            // Only the first layout row is used; its CATEGORY selects the codes, listed by code
            // with code as both value and text.
            var cat = dt.Rows[0]["CATEGORY"].ToTrim();
            var code = new CodeParam
            {
                Field = CodeParam.Fields.Code,
                Query = { Category = cat },
                OrderBy = CodeParam.OrderBys.Code
            };
            var dt2 = new CodeHandler(Credential).Get(code);
            if (dt2 != null && dt2.Rows.Count > 0)
            {
                var json = "[";
                var items = dt2.Rows.Count;
                foreach (DataRow row in dt2.Rows)
                {
                    var cell = row["CODE"].ToTrim();

                    items--;
                    json += "{\"option\":{";
                    json += "\"value\":\"" + cell + "\",";
                    json += "\"text\":\"" + cell + "\"}}";

                    if (items > 0)
                    {
                        json += ",";
                    }
                }
                json += "]";
                return json;
            }
            return string.Empty;
        }

        [WebMethod(EnableSession = true)]
        public string GetTxtList(string id, string colKey)
        {
            var param = new Solution.Shared.Params.LayoutParam
            {
                Query =
                {
                    Module = "TimeSheet",
                    Type = "timesheet",
                    FieldName = colKey,
                    TableName = "BRIRENEX_TRANS"
                }
            };
            var dt = new Solution.Shared.Handlers.LayoutHandler(Credential).Get(param);
            if (dt.Rows.Count == 0)
            {
                return string.Empty;
            }
            var cat = dt.Rows[0]["CATEGORY"].ToTrim();
            //get emp_no first
            var brirenexParam = new TimeSheetParam { Query = { Id = id.ToIntNull() } };
            // Loads the timesheet record by id so its employee fields and current column value can
            // be used below.
            var brirenex = new TimeSheetHandler(Credential).Get(brirenexParam, new Solution.Shared.Items.EmpItem());
            var code = new CodeParam
            {
                Field = CodeParam.Fields.Code,
                Query = { Category = cat },
                OrderBy = CodeParam.OrderBys.Description
            };
            //get only cost center of department/section
            if (!string.IsNullOrEmpty(dt.Rows[0]["EMP_FIELD"].ToTrim()) && brirenex.Rows.Count > 0)
            {
                // The layout's EMP_FIELD names a column of the timesheet record whose value
                // becomes the code filter.
                code.Query.Filter = brirenex.Rows[0][dt.Rows[0]["EMP_FIELD"].ToTrim()].ToTrim();
            }
            var dt2 = new CodeHandler(Credential).Get(code);
            //insert the text if not exits
            var txt = string.Empty;
            if (brirenex.Rows.Count > 0)
            {
                txt = brirenex.Rows[0][colKey].ToTrim();
            }
            // A saved text missing from the DESC values is appended as a row holding only DESC, so
            // the current value stays among the options.
            if (!string.IsNullOrEmpty(txt) && !dt2.AsEnumerable().Any(e => e.Field<string>("DESC").ToTrim() == txt))
            {
                var row = dt2.NewRow();
                row["DESC"] = txt;
                dt2.Rows.Add(row);
            }
            if (dt2 != null && dt2.Rows.Count > 0)
            {
                var json = "[";
                var items = dt2.Rows.Count;
                foreach (DataRow row in dt2.Rows)
                {
                    var cell = row["DESC"].ToTrim();

                    items--;
                    json += "{\"option\":{";
                    json += "\"value\":\"" + HttpUtility.JavaScriptStringEncode(cell) + "\",";
                    json += "\"text\":\"" + HttpUtility.JavaScriptStringEncode(cell) + "\"}}";

                    if (items > 0)
                    {
                        json += ",";
                    }
                }
                json += "]";
                return json;
            }
            return string.Empty;
        }

        [WebMethod(EnableSession = true)]
        public string GetRouteList(string id, string colKey)
        {
            var token = new BaseHandler(Credential).TimeSheetToken;
            var handler = (IEmpManager)new EmpManager(Credential).LoadDll(token);
            // GetRoute returns a table of EMP_NO and EMP_NAME rows plus the value to preselect.
            var route = handler.GetRoute(id, colKey);
            var dtResult = route.Item1;
            var selected = route.Item2;
            if (dtResult.Rows.Count > 0)
            {
                var json = "[";
                var items = dtResult.Rows.Count;
                foreach (DataRow row in dtResult.Rows)
                {
                    var value = row["EMP_NO"].ToTrim();
                    var text = row["EMP_NAME"].ToTrim();

                    items--;
                    json += "{\"option\":{";
                    // Every option carries the same selected value, so the caller must compare it
                    // with each option's value.
                    json += "\"selected\":\"" + selected + "\",";
                    json += "\"value\":\"" + value + "\",";
                    json += "\"text\":\"" + text + "\"}}";


                    if (items > 0)
                    {
                        json += ",";
                    }
                }
                json += "]";
                return json;
            }
            return string.Empty;
        }

        [WebMethod(EnableSession = true)]
        public int Scan(string authToken, string empNo, string inOut, string date, string time)
        {
            // Forwards to the Service-namespace TimeSheetService with the caller's authToken
            // rather than the session credential, and returns its integer result.
            var webservice = new Solution.TimeSheet.Web.Base.Service.TimeSheetService();
            var item = new ScanItem();
            item.EmpNo = empNo;
            item.InOut = inOut;
            item.Date = date;
            item.Time = time;
            item.ShowJobNo = false;
            item.ShowActivityNo = false;
            item.ShowTaskNo = false;
            // Job, activity and task numbers are hidden and a fixed Windows time zone identifier
            // is sent with every scan.
            item.Timezone = "Singapore Standard Time";
            return webservice.Scan(authToken, item);
        }

        [WebMethod(EnableSession = true)]
        public string SendMailReject(object[] ids, string action)
        {
            var json = "{\"status\":<#STATUS>,\"msg\":\"<#MSG>\"}";
            var timesheetManager = new TimeSheetManager(Credential);
            var mailManager = new NotifyManager(Credential, timesheetManager.TimeSheetToken);

            //go retrieve timesheet record
            var lsIds = new List<int?>();
            // Ids are converted with ToInt and collected into one list so all records load in a
            // single InId query.
            foreach (var id in ids)
            {
                lsIds.Add(id.ToInt());
            }
            // Loads every requested record at once; rows come back as a DataTable read by column
            // name below.
            var dt = timesheetManager.Get<TimeSheetEntity>(new TimeSheetParam
            {
                Query =
                {
                    InId = lsIds
                }
            });

            try
            {
                var brirenex = new List<TimeSheetItem>();
                var empNoList = new List<string>();
                foreach (DataRow dr in dt.Rows)
                {
                    var item = new TimeSheetItem();
                    // Time in and out fall back to OTIMEIN and OTIMEOUT when the primary column
                    // yields no time.
                    item.TimeSheet = new TimeSheetEntity
                    {
                        TimeIn =
                            dr["TIMEIN"].ToTrim().ToTimeNull() ??
                            dr["OTIMEIN"].ToTrim().ToTimeNull(),
                        TimeOut =
                            dr["TIMEOUT"].ToTrim().ToTimeNull() ??
                            dr["OTIMEOUT"].ToTrim().ToTimeNull(),
                        EmpNo = dr["EMP_NO"].ToTrim(),
                        WorkGroup = dr["WORKGROUP"].ToTrim(),
                        Shift = dr["SHIFT"].ToTrim(),
                        ActualShift = dr["ACTUAL_SHIFT"].ToTrim(),
                        Date = dr["DATE"].ToDateTimeNull(),
                        SubmittedBy = dr["SUBMITTED_BY"].ToTrim(),
                        SupRemark = dr["SUP_REMARK"].ToTrim()
                    };
                    brirenex.Add(item);

                    // Collects distinct employee numbers in first-seen order.
                    if (!empNoList.Contains(dr["EMP_NO"].ToTrim()))
                        empNoList.Add(dr["EMP_NO"].ToTrim());
                }

                // One BatchNotify call goes out per employee with only that employee's records:
                // rows for E1, E2, E1 give two calls, the first carrying two items. Blank employee
                // numbers are skipped.
                foreach (var no in empNoList)
                {
                    if (string.IsNullOrEmpty(no)) continue;
                    var tmss = brirenex.AsEnumerable().Where(x => x.TimeSheet.EmpNo == no.ToTrim()).ToList();
                    mailManager.BatchNotify(tmss, action);
                }
            }
            catch (Exception)
            {
                throw;
            }
            return json;
        }

        [WebMethod(EnableSession = true)]
        public string GetJobEmpNoList(string empNo)
        {
            var handler = new TimeSheetManager(Credential);
            var field = handler.TimeSheetToken.JobNoKey;
            var jobEmpManager = (IJobEmpManager)new JobEmpManager(Credential).LoadDll(handler.TimeSheetToken);
            // The job codes available to the employee come from the JobNoKey category.
            var codes = jobEmpManager.GetJobNo(field, empNo);

            if (codes.Any())
            {
                if (handler.TimeSheetToken.JobNoDesc == "1")
                {
                    // With JobNoDesc "1" codes are re-sorted by description; otherwise the
                    // manager's order is kept.
                    codes = codes.AsEnumerable().OrderBy(x => x.Description).ToList();
                }

                var json = "[";
                var items = codes.Count;
                foreach (var code in codes)
                {
                    // Inactive codes still count down the items counter, and when the last code is
                    // inactive the comma left by the previous entry is trimmed: [A, B inactive]
                    // yields a single option.
                    if (code.IsActive != null)
                        if (!code.IsActive.Value)
                        {
                            items--;
                            if (items == 0) json = json.TrimEnd(',');
                            continue;
                        }

                    var value = code.Code;
                    var text = handler.TimeSheetToken.JobNoDesc == "1" ? code.Description : value;
                    items--;
                    json += "{\"option\":{";
                    json += "\"value\":\"" + HttpUtility.JavaScriptStringEncode(value) + "\",";
                    json += "\"text\":\"" + HttpUtility.JavaScriptStringEncode(text) + "\"}}";

                    if (items > 0)
                    {
                        json += ",";
                    }
                }
                json += "]";
                return json;
            }
            return string.Empty;
        }

        [WebMethod(EnableSession = true)]
        public string GetActivityNo2List(string job)
        {
            var handler = new TimeSheetManager(Credential);
            var param = new CodeParam
            {
                Field = CodeParam.Fields.Code,
                Query = { Category = handler.TimeSheetToken.ActivityNoKey },
                OrderBy = handler.TimeSheetToken.ActivityNoDesc == "1" ? CodeParam.OrderBys.Description : CodeParam.OrderBys.Code
            };
            var codes = new CodeHandler(Credential).Get(param).ToCollection<CodeEntity>(false, true, false).ToList();

            // Unlike GetActivityNoList, inactive codes are not excluded and job is compared to
            // MapCode directly, with no description lookup.
            if (codes.Any(c => !string.IsNullOrEmpty(c.MapCode)))
            {
                codes = codes.Where(c => c.MapCode == job).ToList();
            }

            if (codes.Any())
            {
                var json = "[";
                var items = codes.Count;
                foreach (var code in codes)
                {
                    var value = code.Code;
                    var text = handler.TimeSheetToken.ActivityNoDesc == "1" ? code.Description : value;
                    items--;
                    json += "{\"option\":{";
                    json += "\"value\":\"" + HttpUtility.JavaScriptStringEncode(value) + "\",";
                    json += "\"text\":\"" + HttpUtility.JavaScriptStringEncode(text) + "\"}}";

                    if (items > 0)
                    {
                        json += ",";
                    }
                }
                json += "]";
                return json;
            }
            return string.Empty;
        }

        [WebMethod(EnableSession = true)]
        public string GetJobNo2List(string empno, string job)
        {
            var handler = new TimeSheetManager(Credential);
            var jobEmpManager = (IJobEmpManager)new JobEmpManager(Credential).LoadDll();
            // GetJobNo2 supplies the codes for this employee and job; display and trailing-comma
            // handling match GetJobEmpNoList.
            var codes = jobEmpManager.GetJobNo2(empno, job);

            if (codes.Any())
            {
                if (handler.TimeSheetToken.JobNoDesc == "1")
                {
                    codes = codes.AsEnumerable().OrderBy(x => x.Description).ToList();
                }

                var json = "[";
                var items = codes.Count;
                foreach (var code in codes)
                {
                    // Same inactive-code rule as GetJobEmpNoList: the counter still drops so the
                    // last visible entry gets no trailing comma.
                    if (code.IsActive != null)
                        if (!code.IsActive.Value)
                        {
                            items--;
                            if (items == 0) json = json.TrimEnd(',');
                            continue;
                        }

                    var value = code.Code;
                    var text = handler.TimeSheetToken.JobNoDesc == "1" ? code.Description : value;
                    items--;
                    json += "{\"option\":{";
                    json += "\"value\":\"" + HttpUtility.JavaScriptStringEncode(value) + "\",";
                    json += "\"text\":\"" + HttpUtility.JavaScriptStringEncode(text) + "\"}}";

                    if (items > 0)
                    {
                        json += ",";
                    }
                }
                json += "]";
                return json;
            }
            return string.Empty;
        }
    }
}
