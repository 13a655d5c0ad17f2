/*
 * Base page for the TimeSheet web module. It reads the TimeSheetToken from session state and
 * derives the date range, the employee selection and the grouping fields from that token and from
 * the ddlGrouping filter control. DateFrom and DateTo pass the token's relative date codes to
 * CovertDate, which resolves them against the signed-in year and month. The employee properties
 * return empty defaults until ddlGrouping is assigned. A static web method builds query strings
 * for AES encryption, and Upload stores posted files as zip archives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;

using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Handlers;
using BaseHandler = Lorrerex.Solution.TimeSheet.Handlers.BaseHandler;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Core
{
    public class BasePage : Solution.Web.Base.BasePage
    {
        public TimeSheetToken TimeSheetToken
        {
            get
            {
                // Returns null when the session holds no entry under this key; otherwise the
                // stored object is cast, so it must be a TimeSheetToken.
                if (HttpContext.Current.Session["TimeSheetToken"] != null)
                {
                    return (TimeSheetToken)HttpContext.Current.Session["TimeSheetToken"];
                }
                return null;
            }           
        }

        private BaseHandler _handler;
        protected BaseHandler Handler
        {
            // Built once per page instance on first access, so it keeps the credential and token
            // it saw at that moment.
            get { return _handler ?? (_handler = new BaseHandler(Credential, TimeSheetToken)); }
        }

        public BaseDataFilter ddlGrouping;

        public virtual List<MapFieldItem> Grouping
        {
            get
            {
                // Unlike Handler, this builds a new handler without the token on every read and
                // passes two empty strings; derived pages can override it.
                return new BaseHandler(Credential).GetGrouping("", "");
            }
        }

        protected List<MapFieldItem> MapFieldGrouping
        {
            get { return ddlGrouping == null ? null : ddlGrouping.MapFieldGrouping; }
        }

        protected string SelectedEmployees
        {
            get
            {
                if (ddlGrouping == null)
                {
                    return string.Empty;
                }

                // Joins the employee numbers with commas. Selected ["E1","E2"] gives "E1,E2"; with
                // no selection and an empno request key of " 7 ", it gives "7"; with neither, it
                // gives "NAN".
                List<string> list = ((BaseDataFilter)ddlGrouping).FilterItem.EmpSelectedValues;

                if (list == null)
                {
                    if (!string.IsNullOrEmpty(RequestKeys["empno"].ToTrim()))
                    {
                        list = new List<string> {RequestKeys["empno"].ToTrim()};
                    }
                }

                if (list != null)
                {
                    return string.Join(",", list);
                }

                return "NAN";
            }
        }

        protected List<string> Employees
        {
            get
            {
                if (ddlGrouping == null)
                {
                    return new List<string>();
                }

                // Falls back to the unselected values only when the selected list is null.
                List<string> list = ((BaseDataFilter)ddlGrouping).FilterItem.EmpSelectedValues ?? ((BaseDataFilter)ddlGrouping).FilterItem.EmpUnSelectedValues;

                var isFilter = false;
                // isFilter becomes true as soon as any map-field multi-select has a selection.
                for (int i = 0; i < ((BaseDataFilter)ddlGrouping).MapFieldGrouping.Count; i++)
                {
                    if (((BaseDataFilter)ddlGrouping).GetMapFieldMultiSelect(i).SelectedIndex > -1)
                    {
                        isFilter = true;
                        break;
                    }
                }

                // With no employee list, an active map-field filter yields ["NAN"] instead of an
                // empty list, so a filter that matched nobody differs from no filter at all.
                if (list == null)
                {
                    if (isFilter)
                    {
                        return new List<string> { "NAN" };
                    }

                    return new List<string>();
                }

                return list;
            }
        }

        protected DateTime? DateFrom
        {
            // Null when the token's DateFrom is empty; otherwise the trimmed code goes through
            // CovertDate, which throws on an unknown format.
            get { return string.IsNullOrEmpty(TimeSheetToken.DateFrom) ? (DateTime?)null : CovertDate(TimeSheetToken.DateFrom.Trim()); }
        }
        protected DateTime? DateTo
        {
            get { return string.IsNullOrEmpty(TimeSheetToken.DateTo) ? (DateTime?)null : CovertDate(TimeSheetToken.DateTo.Trim()); }
        }

        protected override void OnInit(EventArgs e)
        {
            // Set before base.OnInit so the base initialisation already sees the module.
            SignInToken.Module = "TimeSheet";

            base.OnInit(e);
        }

        public string Encode(string s)
        {
            // Replaces every "&" with "-n-" and Decode reverses it; a round trip restores the text
            // only if it held no "-n-" to begin with.
            return s.Replace("&", "-n-");
        }

        public string Decode(string s)
        {
            return s.Replace("-n-", "&");
        }

        [System.Web.Services.WebMethod]
        public static string Encrypt(string paramValue, List<object> list)
        {
            var str = string.Empty;
            // An unknown paramValue leaves str empty, and the empty string is still encrypted. The
            // list needs at least as many entries as the chosen format uses, or indexing throws;
            // values go in unescaped.
            switch (paramValue)
            {
                case "ValuePopup":
                    str = String.Format("value={0}&popup={1}", list[0], list[1]);
                    break;
                case "Id":
                    str = String.Format("id={0}", list[0]);
                    break;
                case "IdIds":
                    str = String.Format("id={0}&ids={1}", list[0], list[1]);
                    break;
                case "WorkgroupShift":
                    str = String.Format("wg={0}&shift={1}", list[0], list[1]);
                    break;
                case "IdRange":
                    str = String.Format("fromId={0}&toId={1}", list[0], list[1]);
                    break;
                case "OtReq":
                    str = string.Format("id={0}&date={1}&empno={2}&row={3}&shift={4}&workgroup={5}&selected={6}", list[0], list[1], list[2], list[3], list[4], list[5], list[6]);
                    break;
                case "Role":
                    str = String.Format("role={0}", list[0]);
                    break;
                case "Workgroup":
                    str = String.Format("wg={0}", list[0]);
                    break;
            }
            return EncryptUtil.AesEncrypt(str);
        }

        public DateTime CovertDate(string sDate)
        {
            var date = DateTime.MinValue;
            // The three-character form is a two-digit day plus a month letter: L means the
            // previous month, N the next, and anything else keeps the signed-in month. The day is
            // clamped to the month's length, so "31L" with March signed in gives the last day of
            // February.
            if (sDate.Length == 3)
            {
                var date1 = sDate.Substring(0, 2);
                var sign1 = sDate.Substring(2, 1);

                // Starts from the first day of the signed-in month, parsed from a year-month-01
                // string.
                date = Convert.ToDateTime(string.Format("{0}-{1}-{2}", SignInToken.Year, SignInToken.Month, "01"));
                switch (sign1)
                {
                    case "L": date = date.AddMonths(-1); break;
                    case "N": date = date.AddMonths(1); break;
                }
                date = new DateTime(date.Year, date.Month, Math.Min(date1.ToInt(), DateTime.DaysInMonth(date.Year, date.Month)));
            }
            else if (sDate.Length > 4 && (sDate.Contains("+") || sDate.Contains("-")))
            {
                // The longer form adds a sign and a day count after the same day and month steps.
                // With the signed-in month current, "15C-3" gives day 12 and "05N+10" gives day 15
                // of the next month. Any character other than "+" in the fourth position
                // subtracts.
                var date1 = sDate.Substring(0, 2);
                var sign1 = sDate.Substring(2, 1);
                var sign2 = sDate.Substring(3, 1);
                var date2 = sDate.Substring(4, sDate.Length - 4).ToInt();

                date = Convert.ToDateTime(string.Format("{0}-{1}-{2}", SignInToken.Year, SignInToken.Month, "01"));
                switch (sign1)
                {
                    case "L": date = date.AddMonths(-1); break;
                    case "N": date = date.AddMonths(1); break;
                }
                date = new DateTime(date.Year, date.Month, Math.Min(date1.ToInt(), DateTime.DaysInMonth(date.Year, date.Month)));

                date = sign2 == "+" ? date.AddDays(date2) : date.AddDays(-date2);
            }
            else
            {
                // Every other length, or a longer code with no sign, ends here.
                throw new Exception(sDate + " - Date is the wrong format!");
            }

            return date;
        }

        public void GetEmpSearch(BaseDataFilter ddl, string category, bool setting = false)
        {
            // Only runs when the token's EmpSearch is "1". The first row's VALUE1 of the
            // emp_search_setup parameter for this category picks the lookup mode, and an empty
            // value leaves ddl unchanged.
            if (TimeSheetToken.EmpSearch == "1")
            {
                var param = new ParamParam
                {
                    Field = ParamParam.Fields.VALUE1,
                    Query = {Code = "emp_search_setup", Category = category, Module = "TimeSheet"},
                    OrderBy = ParamParam.OrderBys.VALUE1
                };

                var dt = new ParamHandler(Credential).Get(param);
                if (dt.Rows.Count > 0)
                {
                    var lookup = dt.Rows[0]["VALUE1"].ToTrim();
                    if (!string.IsNullOrEmpty(lookup))
                    {
                        ddl.EmpLookUp = lookup;
                        // Mode "3" clears the grouping setting only when the caller passes setting
                        // as true. Mode "4" enables the employee number box when VALUE2 is "1".
                        if (lookup == "3" & setting)
                        {
                            ddl.MapFieldGroupingSetting = null;
                        }
                        if (lookup == "4")
                        {
                            ddl.EnabledEmpNoTextBox = dt.Rows[0]["VALUE2"].ToTrim() == "1";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the uploaded file zipped as folder\fileName.zip. A file without an allowed
        /// extension or over maxSize bytes is refused.
        /// </summary>
        protected ResultItem Upload(System.Web.UI.WebControls.FileUpload fileUpload, string folder, string fileName, string originalName, string[] allowExtensions, int maxSize)
        {
            // The extension comes from originalName, without its dot and lowercased, so
            // allowExtensions must list lowercase names without dots. A null name gives an empty
            // extension.
            var extension = System.IO.Path.GetExtension(originalName ?? "").TrimStart('.').ToLower();
            if (!fileUpload.HasFile || !allowExtensions.Contains(extension))
                return new ResultItem { Status = (int)ResultItem.Statuses.Error, Message = Lorrerex.Shared.Resource.Messages.Error.InvalidFileFormat };
            if (fileUpload.PostedFile.ContentLength > maxSize)
                return new ResultItem { Status = (int)ResultItem.Statuses.Error, Message = Lorrerex.Shared.Resource.Messages.Error.ExceedFileSize };
            // The raw file is saved first and then zipped beside it; deleting the raw copy
            // afterwards leaves only the .zip in the folder.
            System.IO.Directory.CreateDirectory(folder);
            var file = System.IO.Path.Combine(folder, fileName + "." + extension);
            fileUpload.SaveAs(file);
            AttachUtil.Upload(file, System.IO.Path.Combine(folder, fileName + ".zip"));
            System.IO.File.Delete(file);
            return new ResultItem { Status = (int)ResultItem.Statuses.Ok };
        }
    }
}
