/*
 * Supplies the parts a shared employee search page needs. Page setup hides the company cell and
 * labels the first filter "Emp Type". Fixed lookup tables feed that filter and the "filter by"
 * choice, and column templates are built for desktop and mobile grids. GetData loads the matching
 * employees, then loads requisitions and casual labour records for the whole month of the
 * request's date and fills two extra columns for each employee. GetTemplates and GetData test the
 * same request keys, reqmaxhrs and requisit, so a column is filled exactly when it is shown.
 * Changing the test in one method means changing it in the other.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Base.Approval;
using Lorrerex.Solution.Web.Controls;
using Lorrerex.Web.Misc.Utils;

namespace Lorrerex.Solution.CasualLabour.Web.Base.EmployeeDetailSearch
{
    public class EmployeeDetailSearch
    {
        /// <summary>
        /// Read from the current HTTP session on each access; the as-cast yields null when the key
        /// is absent or holds another type.
        /// </summary>
        protected CasualLabourToken CasualLabourToken
        {
            get { return HttpContext.Current.Session["CasualLabourToken"] as CasualLabourToken; }
        }

        /// <summary>
        /// Controls are looked up by ID inside the master page's "body" placeholder, and each one
        /// that is not found is skipped, so pages lacking them still load. The casts are direct, so
        /// a control with a matching ID but a different type throws InvalidCastException.
        /// </summary>
        public void InitControls(CredentialToken credential
                               , Page currentPage)
        {
            if (currentPage != null && currentPage.Master != null)
            {
                var body = (ContentPlaceHolder)currentPage.Master.FindControl("body");
                if (body != null)
                {
                    var tdCompany = (HtmlContainerControl)body.FindControl("tdCompany");
                    var tdFilter = (HtmlContainerControl)body.FindControl("tdFilter");
                    var lblFilter = (Label)body.FindControl("lblFilter1");
                    
                    if (tdCompany != null)
                    {
                        tdCompany.Visible = false;
                    }
                    if (tdFilter != null)
                    {
                        tdFilter.Visible = true;
                    }
                    if (lblFilter != null)
                    {
                        lblFilter.Text = "Emp Type";
                    }
                }
            }
        }

        /// <summary>
        /// Builds a CODE/DESC table with one row per employee type, where code and description are
        /// the same text; the "EXT" row, for example, has CODE "EXT" and DESC "EXT". GetData passes
        /// the chosen value, itmSearch.Filter1, as the employment type in its query.
        /// </summary>
        public DataTable GetFilter1(CredentialToken credential)
        {
            var empTypes = new List<string> { "INT", "EXT", "AGY" };
            var dt = new DataTable();
            dt.Columns.Add("CODE");
            dt.Columns.Add("DESC");

            foreach (var empType in empTypes)
            {
                var d = dt.NewRow();
                d["CODE"] = empType;
                d["DESC"] = empType;
                dt.Rows.Add(d); 
            }

            return dt;
        }

        /// <summary>
        /// The mobile grid shows only employee type and mobile number; unlike GetTemplates these
        /// items set no ColNum and ignore the request keys.
        /// </summary>
        public List<TemplateControlItem> GetMobileTemplates(CredentialToken credential
                                                          , RequestUtil requestKeys)
        {
            var listTemplate = new List<TemplateControlItem>();

            var item4 = new TemplateControlItem
            {
                HeaderText = "Emp Type"
                ,
                ColName = "TENURE_SERV"
                ,
                FieldType = TemplateFieldType.Label.ToString()
            };
            listTemplate.Add(item4);

            var item8 = new TemplateControlItem
            {
                HeaderText = "Mobile No"
                ,
                ColName = "MOBILE_PHONE"
                ,
                FieldType = TemplateFieldType.Label.ToString()
            };
            listTemplate.Add(item8);


            return listTemplate;
        }

        /// <summary>
        /// Columns 1 to 7 are added on every call, column 8 depends on the session token, and
        /// columns 9 and 10 depend on request keys. Each ColName must match a column in the table
        /// GetData returns, including the two columns GetData adds itself.
        /// </summary>
        public List<TemplateControlItem> GetTemplates(CredentialToken credential
                                                    , RequestUtil requestKeys)
        {
            var listTemplate = new List<TemplateControlItem>();

            var item1 = new TemplateControlItem
            {
                ColNum = 1,
                HeaderText = "Emp No",
                ColName = "EMP_NO",
                FieldType = TemplateFieldType.Label.ToString()
            };
            listTemplate.Add(item1);

            var item2 = new TemplateControlItem
            {
                ColNum = 2,
                HeaderText = "Emp Name",
                ColName = "EMP_NAME",
                FieldType = TemplateFieldType.Label.ToString()
            };
            listTemplate.Add(item2);

            var item3 = new TemplateControlItem
            {
                ColNum = 3,
                HeaderText = "Company",
                ColName = "COMPANY_CODE",
                FieldType = TemplateFieldType.Label.ToString()
            };
            listTemplate.Add(item3);

            var item4 = new TemplateControlItem
            {
                ColNum = 4,
                HeaderText = "Emp Type"
                ,
                ColName = "TENURE_SERV"
                ,
                FieldType = TemplateFieldType.Label.ToString()
            };
            listTemplate.Add(item4);

            var item5 = new TemplateControlItem
            {
                ColNum = 5,
                HeaderText = "Sex",
                ColName = "SEX",
                FieldType = TemplateFieldType.Label.ToString()
            };
            listTemplate.Add(item5);

            var item6 = new TemplateControlItem
            {
                ColNum = 6,
                HeaderText = "Tel No",
                ColName = "TEL_NO",
                FieldType = TemplateFieldType.Label.ToString()
            };
            listTemplate.Add(item6);

            var item7 = new TemplateControlItem
            {
                ColNum = 7,
                HeaderText = "Mobile No"
                ,
                ColName = "MOBILE_PHONE"
                ,
                FieldType = TemplateFieldType.Label.ToString()
            };
            listTemplate.Add(item7);

            // Any non-empty HideNric value drops the NRIC column; this line needs a
            // CasualLabourToken in session, since the property can return null.
            if (string.IsNullOrEmpty(CasualLabourToken.HideNric))
            {
                var item8 = new TemplateControlItem
                {
                    ColNum = 8,
                    HeaderText = "NRIC",
                    ColName = "NEW_IC",
                    FieldType = TemplateFieldType.Label.ToString()
                };
                listTemplate.Add(item8);
            }

            // Any non-empty reqmaxhrs value adds the column, the same test GetData uses before
            // filling REQ_MAX_HRS.
            if (!string.IsNullOrEmpty(requestKeys["reqmaxhrs"]))
            {
                var item9 = new TemplateControlItem
                {
                    ColNum = 9,
                    HeaderText = "Remaining Hours",
                    ColName = "REQ_MAX_HRS",
                    FieldType = TemplateFieldType.Label.ToString()
                };
                listTemplate.Add(item9);
            }

            // A missing requisit key counts as not requested. The match is
            // exact and case-sensitive, so "True" does not count.
            if ((requestKeys["requisit"] ?? string.Empty).Trim().Equals("true"))
            {
                var item10 = new TemplateControlItem
                {
                    ColNum = 10,
                    HeaderText = "Requisite Event",
                    ColName = "REQUISITE",
                    FieldType = TemplateFieldType.Label.ToString()
                };
                listTemplate.Add(item10);
            }

            return listTemplate;
        }

        /// <summary>
        /// Runs the employee query with the search box values, the credential's hired and
        /// terminated dates and the request's company. It then adds two columns and fills them per
        /// row from month-wide requisition and casual labour data. The "date" request key is
        /// converted on every call, even when neither extra column is requested.
        /// </summary>
        public DataTable GetData(CredentialToken credential
                               , IEnumerable<TemplateControlItem> templates
                               , Shared.Items.EmpSearchItem itmSearch
                               , RequestUtil requestKeys)
        {
            var param = new EmpParam
            {
                Field = EmpParam.Fields.EmpAll_,
                OrderBy = EmpParam.OrderBys.EmpNoAsc,
                Column = { CustomField = "EMP_NO,EMP_NAME,COMPANY_CODE,SEX,TEL_NO,MOBILE_PHONE,NEW_IC \n" },
                Query =
                    {
                        LikeEmpNo = itmSearch.FilterEmpNo,
                        LikeEmpName = itmSearch.FilterEmpName,
                        LikeIcNo = itmSearch.FilterIcNo,
                        HiredDate = credential.HiredDate,
                        TerminationDate = credential.TerminatedDate,
                        Company = requestKeys["company"]
                    },
                EmploymentParam = new EmploymentParam
                    {
                        Query =
                            {
                                EmpType = itmSearch.Filter1,
                            }
                    },
                Child = new Shared.Items.ChildItem()
            };

            // Department is the only filter field that narrows the query; any other
            // FilterFieldName is ignored, matching the single option in GetFilterByData.
            if (itmSearch.FilterFieldName == "DEPARTMENT_CODE")
            {
                param.Query.Department = itmSearch.FilterFieldValue;
            }

            var dt = new EmpHandler(credential).Get(param);
            // Both columns are added whether or not they are requested, so the grid's template
            // columns always find them; rows that are not filled stay DBNull.
            dt.Columns.Add("REQ_MAX_HRS");
            dt.Columns.Add("REQUISITE");

            // The range spans the calendar month of the request date, from the 1st to its last
            // day. For a date in February of a leap year, firstDate is the 1st and lastDate is the
            // 29th, both at midnight.
            var reqDate = requestKeys["date"].ToDateTime();
            var firstDate = new DateTime(reqDate.Year, reqDate.Month, 1);
            var lastDate = new DateTime(reqDate.Year, reqDate.Month, DateTime.DaysInMonth(reqDate.Year, reqDate.Month));

            var reqParam = new RequisitionParam
            {
                Query = { 
                    GreaterEqualDate = firstDate,
                    LesserEqualDate = lastDate
                }
            };

            // Requisitions and casual labour records are each fetched once for the whole month and
            // then filtered in memory per employee, rather than queried per row.
            var reqResult = new RequisitionHandler(credential).GetEntities(reqParam);

            var clParam = new CasualLabourParam
            {
                Query = {
                    GreaterEqualDate = firstDate,
                    LesserEqualDate = lastDate
                }
            };

            var clResult = new CasualLabourHandler(credential).GetEntities(clParam);

            foreach (DataRow dr in dt.Rows)
            {
                if (!string.IsNullOrEmpty(requestKeys["reqmaxhrs"]))
                {
                    // Records are matched to the row by trimmed EMP_NO, so padding on the row
                    // value does not break the match.
                    var hReqResult = reqResult.Where(r => r.EmpNo == dr["EMP_NO"].ToTrim());
                    var clResults = clResult.Where(c => c.EmpNo == dr["EMP_NO"].ToTrim());
                    double maxHrs = requestKeys["reqmaxhrs"].ToDouble();
                    // Sum skips null NormalHours; these are hours already recorded as casual
                    // labour this month.
                    double hasCatchedHrs = clResults.Sum(c => c.NormalHours) ?? 0;
                    // Requisitions that already have a casual labour record with the same event,
                    // shift (LinkId), employee and date are left out so their hours are not
                    // counted twice. For example, reqmaxhrs 100, recorded hours 30 and unmatched
                    // requisitions totalling 12 give 100 - 30 - 12 = 58 remaining.
                    double reqHours = 
                        hReqResult.Where(r => !clResults.Any(c => c.EventId == r.EventId && c.ShiftId == r.LinkId && c.EmpNo == r.EmpNo && c.Date == r.Date))
                                  .Sum(o => o.Hour) ?? 0;
                    dr["REQ_MAX_HRS"] = (maxHrs - hasCatchedHrs) - reqHours;
                }

                // Same test as in GetTemplates, so REQUISITE is filled exactly when its column is
                // shown.
                if ((requestKeys["requisit"] ?? string.Empty).Trim().Equals("true"))
                {
                    // Only requisitions whose Date equals the request date, time part included,
                    // are listed, joined by a comma with no space, as "08:00 - 12:00,13:00 -
                    // 17:00".
                    var reqs = reqResult.Where(o => o.EmpNo == dr["EMP_NO"].ToTrim() && o.Date == reqDate).Select(o => o.StartTime.ToTrim() + " - " + o.EndTime.ToTrim());
                    dr["REQUISITE"] = string.Join(",", reqs);
                }
            }

            return dt;
        }

        /// <summary>
        /// For "DEPARTMENT_CODE" returns the code table entries of category DEP, ordered by code
        /// descending. Any other value, null included, falls to default and gives an empty table
        /// with no columns.
        /// </summary>
        public DataTable GetFilterData(CredentialToken credential
                                     , string selected
                                     , RequestUtil requestKeys)
        {
            switch (selected)
            {
                case "DEPARTMENT_CODE":
                    var param = new CodeParam
                    {
                        Field = CodeParam.Fields.AllCode_,
                        OrderBy = CodeParam.OrderBys.CodeDesc,
                        Query =
                            {
                                Category = "DEP",
                            }
                    };
                    var dt = new CodeHandler(credential).Get(param);
                    return dt;
                default:
                    return new DataTable();
            }
        }

        /// <summary>
        /// One-row CODE/DESC list of filterable fields; its CODE is the value that GetData and
        /// GetFilterData recognise.
        /// </summary>
        public DataTable GetFilterByData(CredentialToken credential, RequestUtil requestKeys)
        {
            var dt = new DataTable();
            dt.Columns.Add("CODE");
            dt.Columns.Add("DESC");

            var d = dt.NewRow();
            d["CODE"] = "DEPARTMENT_CODE";
            d["DESC"] = "Department";
            dt.Rows.Add(d);

            return dt;
        }
    }
}
