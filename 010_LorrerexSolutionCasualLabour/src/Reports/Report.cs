/*
 * Builds the data behind the casual-labour reports and fills their FlexCel header values.
 * ReportItem is the shared base: its GetControls turns on grouping and the employee filter, and
 * its LoadData returns a DataSet holding a CODES table. Requisition and CasualLabour each call
 * that base LoadData, copy the ReportParam filters into a handler parameter, and narrow the query
 * by role. They then add the fetched rows as a DATA table. CasualLabour also fetches approval
 * route rows for every fetched ID in one call, then fills each row's allowance total, status text
 * and up to four approver slots from that table through GetRoute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using FlexCel.Report;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.CasualLabour.Managers;
using Lorrerex.Solution.CasualLabour.Managers.Approval;
using Lorrerex.Solution.CasualLabour.Items;
using RouteManager = Lorrerex.Solution.CasualLabour.Managers.Approval.RouteManager;
using CodeParam = Lorrerex.Solution.CasualLabour.Params.CodeParam;
using CodeHandler = Lorrerex.Solution.CasualLabour.Handlers.CodeHandler;

namespace Lorrerex.Solution.CasualLabour.Reports
{
    /// <summary>
    /// Report registered under the name "Requisition". It lists event requisitions with the base
    /// code tables.
    /// </summary>
    [ReportAttribute("Requisition")]
    public class Requisition : ReportItem
    {
        /// <summary>
        /// Takes the base controls, which already carry grouping and the employee flag for known
        /// roles, and adds the date range, event, employee type and format filters.
        /// </summary>
        public override IControl GetControls<T>()
        {
            ReportControl m = (ReportControl)base.GetControls<T>();
            m.DateRange = true;
            m.Event = true;
            m.EmpType = true;
            m.Format = true;
            return m;
        }

        public override DataSet LoadData(IParam iparam)
        {
            ReportParam p = (ReportParam)iparam;
            DataSet _ds = base.LoadData(iparam);
            RequisitionHandler _handler = new RequisitionHandler(base.CredentialToken);

            // The Basic field set is used under module CasualLabour and flow type "event". The
            // role lookups below also use "event".
            RequisitionParam _param = new RequisitionParam()
            {
                Field = RequisitionParam.Fields.Basic
            };
            _param.Base.Module = "CasualLabour";
            _param.Base.FlowType = "event";

            _param.Query.GreaterEqualDate = p.StartDate;
            _param.Query.LesserEqualDate = p.EndDate;
            _param.Query.EventId = p.EventId;
            _param.Query.EmpType = p.EmpType;
            _param.Query.MapFieldGrouping = p.MapFieldGrouping;
            _param.Query.InCompany = p.InCompanies;
            _param.Emp = new EmpItem();
            // Unlike the CasualLabour report, CL_EVENT is named here without ParentField or
            // ChildField.
            _param.Child = new ChildItem() { TableName = "CL_EVENT" };

            // EmpNo is a comma-separated list, so "E01,E02" becomes ["E01","E02"]. Parts are not
            // trimmed, so "E01, E02" keeps the leading space on " E02".
            if (!String.IsNullOrEmpty(p.EmpNo))
            {
                _param.Query.InEmpNo = p.EmpNo.Split(',').ToList();
            }

            // Only sup, hr and entry are narrowed here. Any other role, admin included, queries
            // without a cost-centre limit.
            switch (base.CredentialToken.Role)
            {
                case "sup":
                    // The sup profile code is read as a comma-separated cost-centre list, for
                    // example "C1,C2" gives ["C1","C2"].
                    String _sup = base.Token.Role.GetRoleProfileCode("sup", "event");
                    if (!String.IsNullOrEmpty(_sup))
                        _param.Query.InCostCentre = _sup.Split(',').ToList();
                    break;
                case "hr":
                case "entry":
                    String _code = base.Token.Role.GetRoleQueryCode(base.CredentialToken.Role, "event");
                    if (!String.IsNullOrEmpty(_code))
                    {
                        // The employee lookup runs under flow type "casualLabour", while the role
                        // query code above was fetched for "event".
                        QueryItem _item = new QueryItem()
                        {
                            FlowType = "casualLabour",
                            QueryCode = _code
                        };

                        EmpManager _empManager = new EmpManager(base.CredentialToken);

                        DataTable _empTable = _empManager.Get(_item);
                        // Gathers the trimmed, distinct cost-centre codes of the matched
                        // employees, so rows "C1 ", "C1" and "C2" give ["C1","C2"].
                        List<string> _costCentre = _empTable.AsEnumerable().Select(e => e.Field<string>("COST_CENTRE_CODE").ToTrim()).Distinct().ToList();

                        // If no cost centre was found, admins and PayrollLogin users stay
                        // unrestricted. Everyone else gets the always-false SubQuery 1=0.
                        if (_costCentre.Any())
                            _param.Query.InCostCentre = _costCentre;
                        else if (!(base.CredentialToken.IsAdmin || base.CredentialToken.LoginMethod == "PayrollLogin"))
                            _param.Base.SubQuery = "1=0";
                    }
                    else
                    {
                        // With no query code for the role, the same admin or PayrollLogin
                        // exemption decides whether 1=0 is set.
                        if (!(base.CredentialToken.IsAdmin || base.CredentialToken.LoginMethod == "PayrollLogin"))
                            _param.Base.SubQuery = "1=0";
                    }
                    break;
            }

            // TableName is set before Copy so that the copy placed in the DataSet carries the name
            // DATA. The original table is then disposed.
            DataTable _dt = _handler.Get(_param);
            _dt.TableName = "DATA";
            _ds.Tables.Add(_dt.Copy());
            _dt.Dispose();

            return _ds;
        }
    }

    /// <summary>
    /// Report registered under the name "CasualLabour". Each casual-labour record gets its totals,
    /// status text and approver columns.
    /// </summary>
    [ReportAttribute("CasualLabour")]
    public class CasualLabour : ReportItem
    {
        /// <summary>
        /// Same controls as Requisition plus the Status filter.
        /// </summary>
        public override IControl GetControls<T>()
        {
            ReportControl m = (ReportControl)base.GetControls<T>();
            m.DateRange = true;
            m.Event = true;
            m.EmpType = true;
            m.Status = true;
            m.Format = true;


            return m;
        }

        public override DataSet LoadData(IParam iparam)
        {
            ReportParam p = (ReportParam)iparam;
            DataSet _ds = base.LoadData(iparam);
            CasualLabourHandler _handler = new CasualLabourHandler(base.CredentialToken);

            // The same role scoping as Requisition applies, but under flow type "casualLabour" for
            // both the profile and query code lookups.
            CasualLabourParam _param = new CasualLabourParam();
            _param.Base.Module = "CasualLabour";
            _param.Base.FlowType = "casualLabour";

            _param.Query.Status = p.Status;
            _param.Query.GreaterEqualDate = p.StartDate;
            _param.Query.LesserEqualDate = p.EndDate;
            _param.Query.EventId = p.EventId;
            _param.Query.EmpType = p.EmpType;
            _param.Query.MapFieldGrouping = p.MapFieldGrouping;
            _param.Query.InCompany = p.InCompanies;
            _param.Emp = new EmpItem();
            // Joins each record to CL_EVENT by matching its EVENT_ID to the event's ID.
            _param.Child = new ChildItem() { TableName = "CL_EVENT", ParentField = "EVENT_ID", ChildField = "ID" };

            if (!String.IsNullOrEmpty(p.EmpNo))
            {
                _param.Query.InEmpNo = p.EmpNo.Split(',').ToList();
            }

            switch (base.CredentialToken.Role)
            {
                case "sup":
                    String _sup = base.Token.Role.GetRoleProfileCode("sup", "casualLabour");
                    if (!String.IsNullOrEmpty(_sup))
                        _param.Query.InCostCentre = _sup.Split(',').ToList();
                    break;
                case "hr":
                case "entry":
                    String _code = base.Token.Role.GetRoleQueryCode(base.CredentialToken.Role, "casualLabour");
                    if (!String.IsNullOrEmpty(_code))
                    {
                        QueryItem _item = new QueryItem()
                        {
                            FlowType = "casualLabour",
                            QueryCode = _code
                        };

                        EmpManager _empManager = new EmpManager(base.CredentialToken);

                        DataTable _empTable = _empManager.Get(_item);
                        List<string> _costCentre = _empTable.AsEnumerable().Select(e => e.Field<string>("COST_CENTRE_CODE").ToTrim()).Distinct().ToList();

                        if (_costCentre.Any())
                            _param.Query.InCostCentre = _costCentre;
                        else if (!(base.CredentialToken.IsAdmin || base.CredentialToken.LoginMethod == "PayrollLogin"))
                            _param.Base.SubQuery = "1=0";
                    }
                    else
                    {
                        if (!(base.CredentialToken.IsAdmin || base.CredentialToken.LoginMethod == "PayrollLogin"))
                            _param.Base.SubQuery = "1=0";
                    }
                    break;
            }

            DataTable _dt = _handler.Get(_param);

            // Collects each non-empty ID once, in first-seen order, so IDs 5, 5, 7 give [5,7].
            // These feed a single route query.
            List<Int32> _ids = new List<Int32>();
            if (_dt.Rows.Count > 0)
                foreach (DataRow _parentRow in _dt.Rows)
                {
                    if (String.IsNullOrEmpty(_parentRow["ID"].ToTrim()))
                        continue;

                    int _id = _parentRow["ID"].ToInt();
                    if (_ids.Contains(_id))
                        continue;
                    _ids.Add(_id);

                }

            // One RouteItem with TransIds gets the route rows for all collected IDs at once.
            // GetRoute later filters this table by LINK_ID for each row.
            RouteItem _item1 = new RouteItem()
            {
                Module = "CasualLabour",
                FlowType = "casualLabour",
                Role = base.CredentialToken.Role,
                TransIds = _ids
            };

            DataTable _paRoute = new RouteManager(base.CredentialToken).GetRoute(_item1);

                // Columns added without a type are string columns, so the approver names and
                // date-times are stored as text.
                _dt.Columns.Add("TOTAL_ALW", typeof(Double));
                _dt.Columns.Add("STATUS_TEXT");
                _dt.Columns.Add("APPROVED_BY_NAME1");
                _dt.Columns.Add("APPROVED_BY_NAME2");
                _dt.Columns.Add("APPROVED_BY_NAME3");
                _dt.Columns.Add("APPROVED_BY_NAME4");
                _dt.Columns.Add("APPROVED_DATETIME1");
                _dt.Columns.Add("APPROVED_DATETIME2");
                _dt.Columns.Add("APPROVED_DATETIME3");
                _dt.Columns.Add("APPROVED_DATETIME4");

                foreach (DataRow _row in _dt.Rows)
                {
                    // The total allowance is the sum of the five amount columns, for example 10 +
                    // 0 + 5 + 0 + 2.5 = 17.5.
                    _row["TOTAL_ALW"] = _row["_AMT1"].ToDouble() +
                                        _row["_AMT2"].ToDouble() +
                                        _row["_AMT3"].ToDouble() +
                                        _row["_AMT4"].ToDouble() +
                                        _row["_AMT5"].ToDouble();

                    // The status text is looked up by the trimmed STATUS code in
                    // Resource.ApprovalStatusText.
                    _row["STATUS_TEXT"] = Resource.ApprovalStatusText[_row["STATUS"].ToTrim()];

                    // Returns null only when the route table itself is null. In that case the else
                    // branch below copies the record's own approval fields into slot 1.
                    List<Approver> _approvers = GetRoute(_row["ID"].ToInt(), _row["STATUS"].ToTrim(), "casualLabour", _paRoute);

                    if (_approvers != null)
                    {
                        // Route step i fills slot i+1, so the third step writes APPROVED_BY_NAME3
                        // and APPROVED_DATETIME3. Steps after the fourth are ignored.
                        for (int index = 0; index < _approvers.Count; index++)
                        {
                            int _searchIndex = index + 1;

                            if (_searchIndex > 4)
                                break;

                            // For a grouped step, the first group member with status A or R stands
                            // for the step. Otherwise the step's own approver is used.
                            Approver _app = (_approvers[index].Group != null && _approvers[index].Group.Any(o => o.Status == "A" || o.Status == "R"))
                                                ? _approvers[index].Group.Where(o => o.Status == "A" || o.Status == "R").FirstOrDefault()
                                                : _approvers[index];

                            Approver _real = _app;

                            // An ad hoc list overrides the step's approver and takes its first "A"
                            // or "R" entry; if the list has none, the slot stays blank.
                            if (_approvers[index].Adhoc != null)
                                _real = _approvers[index].Adhoc.Where(o => o.Status == "A" || o.Status == "R").FirstOrDefault();

                            // A slot is filled only when the chosen approver has status A or R.
                            // The name falls back to EmpNo when EmpName is empty, and the time is
                            // the Date plus the Time.
                            if (_real != null && (_real.Status == "A" || _real.Status == "R"))
                            {
                                _row["APPROVED_BY_NAME" + _searchIndex] = String.IsNullOrEmpty(_real.EmpName) ? _real.EmpNo : _real.EmpName;
                                _row["APPROVED_DATETIME" + _searchIndex] = _real.Date.ToDateTime().Add(_real.Time.ToTime());
                            }
                        }
                    }
                    else
                    {
                        _row["APPROVED_BY_NAME1"] = _row["APPROVED_BY"];
                        _row["APPROVED_DATETIME1"] = _row["APPROVED_DATETIME"];
                    }
                }
            
            // Marks all filled values as unchanged before the table is copied into the DataSet.
            _dt.AcceptChanges();
            _dt.TableName = "DATA";
            _ds.Tables.Add(_dt.Copy());
            _dt.Dispose();
            _paRoute.Dispose();

            return _ds;
        }
    }

    /// <summary>
    /// Flags for which query inputs to show, with titles for the section and category inputs. All
    /// flags start false and titles empty.
    /// </summary>
    public class QueryParam
    {
        public Boolean Department = false;
        public Boolean Section = false;
        public string SectionTitle = String.Empty;
        public Boolean Category = false;
        public string CategoryTitle = String.Empty;
        public Boolean Employee = false;
        public Boolean DateRange = false;
        public Boolean YearMonth = false;
        public Boolean Week = false;
        public Boolean ReportType = false;
        public Boolean Format = false;
        public Boolean Status = false;
    }

    /// <summary>
    /// Adds the event, employee type, cost centre and free-text filter switches to the base
    /// controls. Only DataFilter is on by default.
    /// </summary>
    public class ReportControl : BaseReportControl
    {
        public Boolean Event = false;
        public Boolean EmpType = false;
        public Boolean CostCentres = false;
        
        public Boolean FreeTextFilter = false;
        public String FreeTextDisplayText = "";
        public Boolean DataFilter = true;
    }

    /// <summary>
    /// Shared base for this module's reports. It supplies grouping, code tables, FlexCel header
    /// values and approver route lookup.
    /// </summary>
    public class ReportItem : BaseReportItem
    {
        /// <summary>
        /// Each read creates a new handler and fetches the grouping for module CasualLabour and
        /// type "report". The Token must be a CasualLabourToken or the cast throws.
        /// </summary>
        public List<MapFieldItem> Grouping
        {
            get
            {
                return ((Lorrerex.Solution.Shared.Handlers.BaseHandler)new Handlers.BaseHandler(base.CredentialToken)).GetGrouping((CasualLabourToken)base.Token, "CasualLabour", "report", true);
            }
        }

        /// <summary>
        /// Sets the grouping list on the controls. For admin, hr, sup and entry it also turns on
        /// the employee filter; other roles keep the base value.
        /// </summary>
        public override IControl GetControls<T>()
        {
            ReportControl m = (ReportControl)base.GetControls<T>();
            m.MapFieldGrouping = this.Grouping;

            switch (base.CredentialToken.Role)
            {
                case "admin":
                case "hr":
                case "sup":
                case "entry":
                m.Employee = true;
                break;
            }
            return m;
        }

        /// <summary>
        /// Starts a fresh DataSet with one CODES table holding the COM, DEP, CST, SEC and CAT code
        /// categories. The derived reports add DATA to this same set.
        /// </summary>
        public override DataSet LoadData(IParam iparam)
        {
            DataSet _ds = new DataSet();
            CodeParam _p = new CodeParam()
            {
                Field = CodeParam.Fields.Basic,
                Query =
                {
                    InCategory = new List<String>()
                    {
                        "COM",
                        "DEP",
                        "CST",
                        "SEC",
                        "CAT"
                }
                }
            };

            DataTable _codeTable = new CodeHandler(base.CredentialToken).Get(_p);
            _codeTable.TableName = "CODES";
            _ds.Tables.Add(_codeTable.Copy());

            return _ds;
        }

        /// <summary>
        /// Writes the header values. A missing start or end date shows today's date.
        /// </summary>
        public override void AddObjectToFlexcell(IParam iparam, ref FlexCelReport FlexObj, DataSet ds)
        {
            ReportParam p = (ReportParam)iparam;
            DateTime _dateFrom = p.StartDate == null ? DateTime.Now : p.StartDate.Value;
            DateTime _dateTo = p.EndDate == null ? DateTime.Now : p.EndDate.Value;
            // Add custom object and rows
            FlexObj.SetValue("START_DATE", _dateFrom.ToShortDateString());
            FlexObj.SetValue("END_DATE", _dateTo.ToShortDateString());
            // hh is the 12-hour clock and no AM/PM marker is written, so 14:05:09 prints as
            // 02:05:09.
            FlexObj.SetValue("TIMESTAMP", DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss"));
            FlexObj.SetValue("EMP_TYPE", p.EmpType);

            // Uses COMPANY from the first PayPara1 row when the table has that column and at least
            // one row. Otherwise it uses the credential's company.
            PayPara1Handler _handler = new PayPara1Handler(base.CredentialToken);
            DataTable _dt = _handler.Get(String.Empty);
            if (_dt != null && _dt.Columns.Contains("COMPANY") && _dt.Rows.Count > 0)
                FlexObj.SetValue("COMPANY_NAME", _dt.Rows[0]["COMPANY"].ToTrim());
            else
                FlexObj.SetValue("COMPANY_NAME", base.CredentialToken.Company);
        }

        /// <summary>
        /// Builds the approver list for one transaction from the route rows whose LINK_ID equals
        /// id. It returns null when dt is null.
        /// </summary>
        protected List<Approver> GetRoute(int id, String status, String flow, DataTable dt)
        {
            RouteItem _route = new RouteItem()
            {
                Module = "CasualLabour",
                Role = base.CredentialToken.Role,
                FlowType = flow,
                TransId = id
            };

            RouteManager _rHandler = new RouteManager(base.CredentialToken)
            {
                RouteItem = _route
            };

            DataTable _dtRoute = null;

            if (dt != null)
            {
                string _filter = "";
                // TransId is always set from id here, so id 42 gives the filter " LINK_ID = 42".
                // An empty filter would make Select return every row.
                if (_route.TransId != null)
                    _filter = " LINK_ID = " + _route.TransId;
                DataRow[] _rows = dt.Select(_filter);
                if (_rows.Any())
                    _dtRoute = _rows.CopyToDataTable();
                else
                {
                    _rows = dt.Select(_filter);
                    if (_rows.Any())
                        _dtRoute = _rows.CopyToDataTable();
                }
                // When no row matches, _dtRoute is still null when it is passed to
                // InitRouteApprovers.
                _rHandler.InitRouteApprovers(_dtRoute);
                return _rHandler.Approvers;
            }
            else
                return null;
        }

        /// <summary>
        /// FlexCel user function that returns its first argument as trimmed text, so "  ab " gives
        /// "ab". A null or empty argument gives null, and whitespace-only text gives "".
        /// </summary>
        protected class TrimImp : TFlexCelUserFunction
        {
            public override object Evaluate(object[] parameters)
            {
                if (parameters[0] != null && !String.IsNullOrEmpty(parameters[0].ToString()))
                {
                    return parameters[0].ToString().Trim();
                }
                else
                    return null;
            }
        }
    }

    /// <summary>
    /// Report manager for this module. The second constructor also stores the given token.
    /// </summary>
    public class ReportManager : BaseReportManager
    {
        public ReportManager(CredentialToken credentialToken) : base(credentialToken) { }
        public ReportManager(CredentialToken credentialToken, BaseToken token) : base(credentialToken) { this.Token = token; }
    }

    /// <summary>
    /// Class-only attribute that records a report type string passed to its constructor.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ReportModule : Attribute
    {
        public String ReportType { get; set; }
        public ReportModule(string type)
        {
            this.ReportType = type;
        }
    }

    /// <summary>
    /// Filters read by the reports above. EventId, StartDate and EndDate are nullable; null dates
    /// print as today in the header.
    /// </summary>
    public class ReportParam : BaseReportParam
    {
        public string Role { get; set; }
        public string Department { get; set; }
        public string CostCentre { get; set; }
        public Int32? EventId { get; set; }
        public String EmpType { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public Boolean Adjusted { get; set; }
        public List<String> InCompanies { get; set; }
        public List<String> InCostCentres { get; set; }
        public String FreeTextFilter { get; set; }
    }
}
