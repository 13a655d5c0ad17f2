using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Shared.Entities;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Managers.Approval
{
    /// <summary>
    /// Each instance holds the approver chain of one code plus the token and category it was built
    /// with. GetSetup creates nested instances, one per grid row, to load each code's chain.
    /// </summary>
    public class ApprovalGroupManager : BaseHandler
    {
        /// <summary>
        /// Supplies Role, ApprovalGroup and ApprovalGroupByRole, which GetSetup and Save read.
        /// </summary>
        protected BaseToken Token { get; set; }
        protected string Category { get; set; }
        /// <summary>
        /// Defaults to false. The constructor calls InitApprovers before any caller can set this
        /// flag, so the employee slot at index 0 appears only when InitApprovers is called again
        /// after the flag is set.
        /// </summary>
        private bool _isEmpIsFirstApprover;
        public bool IsEmpIsFirstApprover
        {
            get => _isEmpIsFirstApprover;
            set => _isEmpIsFirstApprover = value;
        }
        /// <summary>
        /// Starts as an empty string, so a manager built with the short constructor has an empty
        /// FlowType unless one is assigned.
        /// </summary>
        private string _flowType = "";
        public string FlowType
        {
            get => _flowType;
            set => _flowType = value;
        }

        /// <summary>
        /// Ordered chain with one entry per filled supervisor level, plus the employee at index 0
        /// when IsEmpIsFirstApprover is set. Each entry can carry a StandIn list and a Group of
        /// parallel supervisors.
        /// </summary>
        public List<Approver> Approvers { get; set; }

        /// <summary>
        /// Raw approval-group rows from the last InitApprovers call, kept next to the Approvers
        /// list built from them.
        /// </summary>
        public DataTable ApprovalTable { get; set; }
        /// <summary>
        /// One-based position in Approvers. Zero makes CurrentApprover fall back to matching the
        /// logged-in employee, and makes NextApprover return the first entry.
        /// </summary>
        private int _currentLevel;
        public int CurrentLevel
        {
            get => _currentLevel;
            set => _currentLevel = value;
        }
        private int? _currentStandInLevel;
        public int? CurrentStandInLevel
        {
            get => _currentStandInLevel;
            set => _currentStandInLevel = value;
        }


        //Constructor
        public ApprovalGroupManager(CredentialToken credentialToken, BaseToken token, string category) : base(credentialToken)
        {
            // Sets only the token and category. Approvers stays null here, so the position lookups
            // need InitApprovers or the other constructor first, while GetSetup, Save and the
            // query methods work without it.
            Token = token;
            Category = category;
        }

        //Init Approvers
        public ApprovalGroupManager(CredentialToken credentialToken, BaseToken token, string category, string code = null, ApprovalItem item = null) : base(credentialToken)
        {
            Token = token;
            Category = category;
            // Takes the item's flow when it has one, otherwise the module in lower case. For
            // example, module "Leave" with a null item gives "leave".
            FlowType = item == null || string.IsNullOrEmpty(item.FlowType) ? CredentialToken.Module.ToLower() : item.FlowType;
            _currentLevel = 0;
            Approvers = new List<Approver>();
            // With an empty category nothing is loaded, and Approvers stays an empty list.
            if (!string.IsNullOrEmpty(category))
            {
                // The substitute item carries the module in its original case, and it is this
                // item's FlowType, not the FlowType property, that GetApproval filters on. Its
                // Category stays empty, so GetApproval queries the "_Blank" category.
                if (item == null) item = new ApprovalItem { FlowType = CredentialToken.Module };
                // InitDetails must run second because it looks up names and e-mail addresses for
                // the entries InitApprovers just created.
                InitApprovers(code, item);
                InitDetails();
            }
        }

        /// <summary>
        /// Builds the query parameters for ApprovalHandler from a query item. The base module is
        /// always set to "Leave", whatever module the credential holds.
        /// </summary>
        public ApprovalParam GetParam(BaseQueryItem itm)
        {

            // The nested initializers set properties on the Base, Filter and Query objects that
            // ApprovalParam already holds and create none of them, so those members must be
            // non-null after construction.
            var param = new ApprovalParam
            {
                Emp = GetEmpItem(itm),
                Base =
                {
                    EmpNo = CredentialToken.EmpNo,
                    Module = "Leave"
                },
                Filter =
                {
                    Top = itm.Top,
                    StartAt = itm.StartAt
                },
                Query =
                {
                    Flow = itm.FlowType
                }
            };

            // A list with more than one comma-separated entry becomes an IN filter, and a single
            // value becomes an equality filter. For example, "A01,A02" gives InEmpNo [A01, A02],
            // while "A01" gives EmpNo "A01". Entries are not trimmed, and a trailing comma such as
            // "A01," yields two entries, one of them empty.
            if (!string.IsNullOrEmpty(itm.Employees))
            {
                if (itm.Employees.Split(',').Length > 1)
                    param.Query.InEmpNo = new List<string>(itm.Employees.Split(','));
                else
                    param.Query.EmpNo = itm.Employees;
            }
            // Supervisors follow the same rule: several numbers go to InSupNo and one goes to
            // SupNo.
            if (!string.IsNullOrEmpty(itm.Supervisors))
            {
                if (itm.Supervisors.Split(',').Length > 1)
                    param.Query.InSupNo = new List<string>(itm.Supervisors.Split(','));
                else
                    param.Query.SupNo = itm.Supervisors;
            }
            return param;
        }

        /// <summary>
        /// Runs the parameters from GetParam unchanged through ApprovalHandler.
        /// </summary>
        public DataTable Get(BaseQueryItem itm)
        {
            var param = GetParam(itm);
            var row = new ApprovalHandler(CredentialToken).Get(param);
            return row;
        }

        /// <summary>
        /// Adds a code category join and uses one employee column as the select, group and order
        /// expression. When Emp is set, the column is written with an "E." prefix, so field DEPT
        /// becomes E.DEPT in all three places.
        /// </summary>
        public DataTable GetMapCustom(BaseQueryItem itm, string field, string category)
        {
            var param = GetParam(itm);


            param.Code = new CodeItem
            {
                Category = category
            };

            // The join column links the code category's rows to the employee column given in
            // field.
            param.Column.JoinField = field;

            param.Field = ApprovalParam.Fields.Custom;

            param.Emp.CustomField = param.Emp != null
                ? $"E.{field}"
                : field;

            param.GroupBy = ApprovalParam.GroupBys.Custom;
            param.Emp.CustomGroupBy = param.Emp != null
                ? $"E.{field}"
                : field;
            param.OrderBy = ApprovalParam.OrderBys.Custom;
            param.Emp.CustomOrderBy = param.Emp != null
                ? $"E.{field}"
                : field;

            var row = new ApprovalHandler(CredentialToken).Get(param);
            return row;
        }

        /// <summary>
        /// Same as GetMapCustom, except that mapKey is the code category and mapField is used as
        /// given with no "E." prefix.
        /// </summary>
        public DataTable GetMapField(BaseQueryItem itm, string mapKey, string mapField)
        {
            var param = GetParam(itm);


            param.Code = new CodeItem
            {
                Category = mapKey
            };

            param.Column.JoinField = mapField;

            param.Field = ApprovalParam.Fields.Custom;

            param.Emp.CustomField = mapField;

            param.GroupBy = ApprovalParam.GroupBys.Custom;
            param.Emp.CustomGroupBy = mapField;
            param.OrderBy = ApprovalParam.OrderBys.Custom;
            param.Emp.CustomOrderBy = mapField;

            var row = new ApprovalHandler(CredentialToken).Get(param);
            return row;
        }

        public int InsertByApprover(string code, Approver approver, string module, string flow, string category = "")
        {
            var handler = new ApprovalGroupHandler(CredentialToken);

            var item = new ApprovalGroupEntity
            {
                Code = code,
                SupNo = approver.EmpNo,
                Level = approver.Level,
                Module = module
            };

            if (!string.IsNullOrEmpty(category))
            {
                item.Category = category;
            }

            if(!string.IsNullOrEmpty(flow))
            {
                item.Flow = flow;
            }

            if (approver.StandInLevel != null)
            {
                item.StinLevel = approver.StandInLevel;
            }
            return handler.Insert(item);
        }

        /// <summary>
        /// Delegates the removal of a code's flow to the handler. An empty category is passed
        /// through as it is.
        /// </summary>
        public int DeleteFlow(string code, string module, string flowType, string category = "")
        {
            var handler = new ApprovalGroupHandler(CredentialToken);
            return handler.DeleteFlow(code, module, flowType, category);
        }
        /// <summary>
        /// The employee entry is added first because ToApprovers reads Approvers[0] when
        /// IsEmpIsFirstApprover is set. ToApprovers then replaces the whole list with a new one
        /// that carries that entry over.
        /// </summary>
        public void InitApprovers(string code, ApprovalItem item)
        {
            if (IsEmpIsFirstApprover) Approvers.Add(new Approver { EmpNo = code, Level = 0, Role = "emp" });
            // Loads the stored rows of this code for the item's flow and category.
            var dt = GetApproval(code, item);
            ApprovalTable = dt;
            Approvers = ToApprovers(dt);
        }

        /// <summary>
        /// Reads the rows of one code in the current module. An empty flow or category is queried
        /// as the literal "_Blank". Ordering by ID means that when a level has several rows,
        /// rows[0] in ToApprovers is the one with the lowest ID.
        /// </summary>
        public DataTable GetApproval(string code, ApprovalItem item)
        {
            var param = new ApprovalGroupParam
            {
                Query =
                {
                    Code = code,
                    Module = CredentialToken.Module,
                    Flow = string.IsNullOrEmpty(item.FlowType) ? "_Blank" : item.FlowType,
                    Category = string.IsNullOrEmpty(item.Category) ? "_Blank" : item.Category
                },
                OrderBy = ApprovalGroupParam.OrderBys.Custom,
                Column = {CustomOrderBy = "ID"}
            };
            var row = new ApprovalGroupHandler(CredentialToken).Get(param);
            return row;
        }

        /// <summary>
        /// Rejects a grid in which two adjacent supervisor levels of a row share a supervisor. An
        /// empty cell resets the comparison, and an absent column leaves it unchanged. For example,
        /// SUP1 "A,B" and SUP2 "B" fail. SUP1 "A", SUP2 "", SUP3 "A" pass. If the SUPERVISOR_CODE2
        /// column is missing, SUP1 and SUP3 are compared directly. The method returns false with
        /// ErrMsg set at the first clash, and returns false on an empty table.
        /// </summary>
        public bool Validate(DataTable dt, ApprovalItem item)
        {
            if (dt == null || dt.Rows.Count == 0)
            {
                ErrMsg = "No Data.";
                return false;
            }
            // Only MaxSup from the template is used here, to decide how many SUPERVISOR_CODE
            // columns to check.
            var data = GetXmlData(item.Request);

            foreach (DataRow r in dt.Rows)
            {
                var checkSup = string.Empty;
                // Used only to name the offending code in the error message.
                var code = r["CODE"].ToTrim();
                for (int sup = 1; sup <= data.MaxSup; sup++)
                {
                    if (dt.Columns.Contains(XmlSup(sup)))
                    {
                        if (r[XmlSup(sup)].ToTrim() != "")
                        {
                            // Whole-cell equality is checked first. Mixed lists are compared entry
                            // by entry below.
                            if (checkSup == r[XmlSup(sup)].ToTrim())
                            {
                                ErrMsg = "Please do not set the same supervisor consecutively.[" + code + "]";
                                return false;
                            }
                            else
                            {
                                // Cells are trimmed as a whole but their entries are not, so "A,
                                // B" splits into "A" and " B", and " B" does not match "B".
                                if (checkSup.Contain(",") || r[XmlSup(sup)].ToTrim().Contain(","))
                                {
                                    if (r[XmlSup(sup)].ToTrim().Split(',').ToList().Any(a => checkSup.Split(',').Contains(a)))
                                    {
                                        ErrMsg = "Please do not set the same supervisor consecutively.[" + code + "]";
                                        return false;
                                    }
                                }
                                // The current cell becomes the value the next level is compared
                                // with.
                                checkSup = r[XmlSup(sup)].ToTrim();
                            }
                        }
                        else checkSup = "";
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Scans the ColName values of the template. SUPERVISOR_CODEn raises MaxSup to n, and
        /// STINm_... raises MaxStin to m. Names ending in _QUERY or _MENU add their upper-cased
        /// prefix to Query. For example, SUPERVISOR_CODE1, SUPERVISOR_CODE3 and STIN2_SUP1 give
        /// MaxSup 3 and MaxStin 2.
        /// </summary>
        private XmlData GetXmlData(string request = null)
        {
            var result = new XmlData();

            var dt = ReadXml;

            foreach (var colName in dt.Rows.Cast<DataRow>().Select(dr => dr["ColName"].ToTrim()))
            {
                if (colName.StartsWith("SUPERVISOR_CODE"))
                {
                    // The number after the prefix is parsed twice: once to compare with MaxSup and
                    // once to store it.
                    if (result.MaxSup < colName.Replace("SUPERVISOR_CODE", "").ToInt()) result.MaxSup = colName.Replace("SUPERVISOR_CODE", "").ToInt();
                }
                else if (colName.StartsWith("STIN"))
                {
                    var temp = colName.Replace("STIN", "");
                    int i;
                    try
                    {
                        // Takes the digits before the first underscore: "STIN2_SUP1" becomes
                        // "2_SUP1", then "2". A name with no underscore makes Substring throw, and
                        // the catch counts it as 0, which leaves MaxStin unchanged.
                        i = temp.Substring(0, temp.IndexOf("_", StringComparison.Ordinal)).ToInt();
                    }
                    catch (Exception)
                    {
                        i = 0;
                    }
                    if (result.MaxStin < i) result.MaxStin = i;
                }
                else if (colName.EndsWith("_QUERY")) result.Query.Add(colName.Replace("_QUERY", "").ToUpper());
                else if (colName.EndsWith("_MENU")) result.Query.Add(colName.Replace("_MENU", "").ToUpper());
            }
            // HR_QUERY and HR_MENU both yield "HR", so duplicates are removed here.
            result.Query = result.Query.Distinct().ToList();
            return result;
        }

        /// <summary>
        /// Loads the approval template from the application's base directory, trying in order the
        /// company folder, the company-suffixed file name, and then, only when a language is set,
        /// the language-under-company folder and the language folder. The default path is read
        /// without an existence check, so a missing default template makes DataSet.ReadXml throw
        /// its file-not-found error.
        /// </summary>
        public DataTable ReadXml
        {
            get
            {
                var dataSet = new DataSet();
                if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + TemplateCompanyFolder))
                    dataSet.ReadXml(AppDomain.CurrentDomain.BaseDirectory + TemplateCompanyFolder);
                else if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + TemplateCompanyName))
                    dataSet.ReadXml(AppDomain.CurrentDomain.BaseDirectory + TemplateCompanyName);
                else if (!string.IsNullOrEmpty(CredentialToken.Language.ToTrim()) && File.Exists(AppDomain.CurrentDomain.BaseDirectory + LanguageTemplateCompanyFolder))
                    dataSet.ReadXml(AppDomain.CurrentDomain.BaseDirectory + LanguageTemplateCompanyFolder);
                else if (!string.IsNullOrEmpty(CredentialToken.Language.ToTrim()) && File.Exists(AppDomain.CurrentDomain.BaseDirectory + LanguageTemplateName))
                    dataSet.ReadXml(AppDomain.CurrentDomain.BaseDirectory + LanguageTemplateName);
                else dataSet.ReadXml(AppDomain.CurrentDomain.BaseDirectory + TemplateName);

                var dt = new DataTable();
                // Only the first table of the XML is used. An XML file with no tables gives an
                // empty table.
                if (dataSet.Tables.Count > 0) dt = dataSet.Tables[0];
                // Guarantees an EXPORT column on the returned table.
                if (dt != null && !dt.Columns.Contains("EXPORT"))
                    dt.Columns.Add("EXPORT");
                return dt;
            }
        }

        /// <summary>
        /// Loads the stored rows of every code flagged IS_CHANGED '1' in one query. Save uses these
        /// rows as the old values for its diff and audit record. Unlike the single-code overload,
        /// this one sets no ordering.
        /// </summary>
        public DataTable GetApproval(DataTable dt, ApprovalItem item)
        {
            var codes = dt.Select("IS_CHANGED='1'").Select(x => x["CODE"].ToTrim()).ToList();
            var param = new ApprovalGroupParam
            {
                Query =
                {
                    InCode = codes,
                    Module = CredentialToken.Module,
                    Flow = string.IsNullOrEmpty(item.FlowType) ? "_Blank" : item.FlowType,
                    Category = string.IsNullOrEmpty(item.Category) ? "_Blank" : item.Category
                }
            };
            var dt2 = new ApprovalGroupHandler(CredentialToken).Get(param);
            return dt2;
        }
        public void InitApprovers(int linkId)
        {

        }
        /// <summary>
        /// Replaces Approvers with the same list after its names, e-mail addresses and levels are
        /// filled in.
        /// </summary>
        public void InitDetails()
        {
            Approvers = GetDetails(Approvers);
        }


        public List<Approver> GetDetails(List<Approver> apprs)
        {
            if (apprs == null) return apprs;

            for (int i = 0; i < apprs.Count; i++)
            {
                if (!string.IsNullOrEmpty(apprs[i].EmpNo))
                {
                    var param = new EmpParam
                    {
                        Query = { EmpNo = apprs[i].EmpNo }
                    };
                    // Each approver costs one employee query. The EmpNo comparison below decides
                    // whether the lookup found the employee.
                    var entity = new EmpHandler(CredentialToken).Get(param).ToClass<EmpEntity>();

                    if (entity.EmpNo == apprs[i].EmpNo)
                    {
                        apprs[i].EmpName = entity.EmpName;
                        apprs[i].Email = entity.EmailAddress;
                        if (IsEmpIsFirstApprover) apprs[i].Level = i; else apprs[i].Level = i + 1;
                        if (apprs[i].StandIn != null && apprs[i].StandIn.Count > 0)
                            apprs[i].StandIn = GetDetails(apprs[i].StandIn);
                    }
                }
            }

            return apprs;
        }

        public List<Approver> ToApprovers(DataTable dt)
        {
            var apprs = new List<Approver>();
            var data = GetXmlData();

            //of course have to get level 0 if IsEmpIsFirstApprover = TRUE
            if (IsEmpIsFirstApprover)
            {
                // Takes the employee number from the entry InitApprovers added, so Approvers must
                // already hold that entry.
                apprs.Add(new Approver { EmpNo = Approvers[0].EmpNo, Level = 0, Role = "emp" });
            }

            //If below 1 then return 
            if (dt.Rows.Count <= 0) return apprs;
            for (int sup = 1; sup <= data.MaxSup; sup++)
            {
                var selectSup = "LEVEL=" + sup;
                var rows = dt.Select(selectSup + " AND (STANDIN_LEVEL is null or STANDIN_LEVEL=0)");
                if (rows.Length == 0)
                {
                    continue;
                }

                var standIns = new List<Approver>();
                var status = string.Empty;

                List<Approver> group = null;
                // Several supervisor rows at one level form a Group. Each member gets status "P",
                // and the main entry still takes its fields from the first row.
                if (rows.Length > 1)
                {
                    group = new List<Approver>();
                    foreach (var r in rows)
                    {
                        var x = new Approver { EmpNo = r["SUP_NO"].ToTrim(), Status = "P", Level = r["LEVEL"].ToInt(), Role = r["LEVEL"].ToInt() == 0 ? "emp" : "sup", Category = r["CATEGORY"].ToTrim() };
                        group.Add(x);

                    }
                }


                for (int standIn = 1; standIn <= data.MaxStin; standIn++)
                {
                    var stinRows = dt.Select(selectSup + " AND STANDIN_LEVEL=" + standIn);

                    // When a slot has no row or the table has no STATUS column, the status found
                    // for the previous slot, or empty, is carried into this slot.
                    if (dt.Columns.Contains("STATUS") && stinRows.Length != 0) status = stinRows[0]["STATUS"].ToTrim();

                    if (stinRows.Length != 0)
                        standIns.Add(new Approver { EmpNo = stinRows[0]["SUP_NO"].ToTrim(), Status = status, Level = stinRows[0]["LEVEL"].ToInt(), StandInLevel = stinRows[0]["STANDIN_LEVEL"].ToIntNull() });
                    else if (standIn < data.MaxStin) standIns.Add(new Approver { EmpNo = "" });
                }

                // STANDIN_LEVEL IS NULL picks the main supervisor row. A level whose rows carry 0
                // instead reaches the later branches.
                var supRows = dt.Select(selectSup + " AND STANDIN_LEVEL IS NULL");
                status = string.Empty;
                if (dt.Columns.Contains("STATUS")) status = supRows[0]["STATUS"].ToTrim();

                if (supRows.Any())
                    apprs.Add(new Approver { EmpNo = supRows[0]["SUP_NO"].ToTrim(), StandIn = standIns, Status = status, Level = supRows[0]["LEVEL"].ToInt(), StandInLevel = supRows[0]["STANDIN_LEVEL"].ToIntNull(), Role = "sup", Group = group });
                else if (standIns.Any())
                    apprs.Add(new Approver { EmpNo = "", StandIn = standIns, Status = status });
                else apprs.Add(new Approver());
            }

            return apprs;
        }
        /// <summary>
        /// True only when empNo matches the last entry in the chain. With [A, B, A], A is final and
        /// B is not. An empty chain gives false.
        /// </summary>
        public bool IsFinalApprover(string empNo)
        {
            var result = false;
            var count = 0;
            foreach (var appr in Approvers)
            {
                count += 1;
                if (appr.EmpNo == empNo && count == Approvers.Count)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Finds the first entry with this employee number and compares its one-based position to
        /// CurrentLevel. With [A, B, A] and CurrentLevel 3, A gives false because the match at
        /// position 1 decides the result.
        /// </summary>
        public bool IsCurrentApprover(string empNo)
        {
            if (Approvers.Count > 0)
            {
                var count = 0;
                foreach (var appr in Approvers)
                {
                    count += 1;
                    if (appr.EmpNo == empNo) return count == CurrentLevel;
                }
            }
            return false;
        }
        /// <summary>
        /// Needs a non-empty Approvers, because NextApprover is null for an empty list.
        /// </summary>
        public bool IsNextApprover(string empNo)
        {
            return empNo == NextApprover.EmpNo;
        }
        public bool IsCurrentApproverApproved()
        {
            return true;
        }
        /// <summary>
        /// Counts every entry, including the employee slot and the blank entries ToApprovers adds
        /// for levels with no supervisor.
        /// </summary>
        public int TotalLevel => Approvers.Count;
        public Approver CurrentApprover
        {
            get
            {
                // A CurrentLevel within 1..Count selects that entry. For example, with Count 3 and
                // level 3 this is Approvers[2]. Level 0 or a level beyond the count falls back to
                // the first entry held by the logged-in employee, and null is returned when there
                // is none.
                if (Approvers.Count >= _currentLevel && _currentLevel > 0) return Approvers[_currentLevel - 1];
                var groups = Approvers.Where(r => r.EmpNo == CredentialToken.EmpNo).ToList();
                if (groups != null && groups.Count > 0)
                    return groups[0];

                return null;
            }
        }
        public Approver NextApprover
        {
            get
            {
                if (Approvers.Count == 0) return null;
                // With a one-based CurrentLevel, Approvers[CurrentLevel] is the entry after the
                // current one. Past the end, the last entry is returned. With Count 3: level 0
                // gives [0], level 2 gives [2], and level 3 also gives [2].
                return CurrentLevel + 1 <= Approvers.Count ? Approvers[CurrentLevel] : Approvers[Approvers.Count - 1];
            }
        }
        /// <summary>
        /// Skips the employee slot when it is present. This needs two entries with the flag on, or
        /// one with it off.
        /// </summary>
        public Approver FirstApprover => IsEmpIsFirstApprover ? Approvers[1] : Approvers[0];
        /// <summary>
        /// Returns null when the chain has no employee slot.
        /// </summary>
        public Approver Employee => IsEmpIsFirstApprover ? Approvers[0] : null;
        public Approver GetApprover(int level)
        {
            // A one-based level; anything outside 1..Count gives null.
            if (Approvers.Count >= level && level > 0) return Approvers[level - 1];
            return null;
        }
        public DataTable GetSetup(ApprovalItem item)
        {
            var data = GetXmlData();
            //get cat
            var codeParam = new CodeParam
            {
                Field = CodeParam.Fields.Basic,
                Query = { Category = Category },
                Base = { SubQuery = new QueryManager(CredentialToken).GetExpression(item.Query, null, null) }
            };
            // Code rows for this manager's Category, restricted by the SubQuery built from
            // item.Query.
            var ct = new CodeHandler(CredentialToken).Get(codeParam);
            if (!CredentialToken.IsAdmin)
            {
                //not admin
                var query = Token.Role.GetRoleQueryCode("admin", FlowType);
                // For a non-admin, the admin-role query code for FlowType selects employees, and
                // only the codes those employees hold in the approval-group column are kept. When
                // no such query exists, all codes stay.
                if (!string.IsNullOrEmpty(query))
                {
                    var query2 = new BaseQueryItem() { FlowType = FlowType, QueryCode = query };
                    var dt = new EmpManager(CredentialToken).Get(query2);
                    // Resource.EmpCodes maps the token's ApprovalGroup to the employee column that
                    // holds the group code.
                    var empCode = Resource.EmpCodes[Token.ApprovalGroup];
                    var code = dt.AsEnumerable().Select(e => e.Field<string>(empCode).ToTrim()).Distinct().ToArray();
                    var rows = ct.AsEnumerable().Where(t => code.Contains(t.Field<string>("CODE").ToTrim()));
                    // CopyToDataTable throws on an empty sequence. Clear empties the table instead
                    // and keeps its columns, so the column additions below still work.
                    if (rows.Any())
                        ct = rows.CopyToDataTable();
                    else
                        ct.Clear();
                }
            }


            //create sup col, stin col
            for (int sup = 1; sup <= data.MaxSup; sup++)
            {
                // For sup 2 and stin 1 this adds SUPERVISOR_CODE2 and STIN1_SUP2. Outside the
                // System module it also adds _System_SUPERVISOR_CODE2 and _System_STIN1_SUP2 for
                // the fallback chain.
                ct.Columns.Add(XmlSup(sup));
                if (CredentialToken.Module != "System") ct.Columns.Add(XmlSystemSup(sup));
                for (int stin = 1; stin <= data.MaxStin; stin++)
                {
                    ct.Columns.Add(XmlStin(sup, stin));
                    if (CredentialToken.Module != "System") ct.Columns.Add(XmlSystemStin(sup, stin));
                }
            }

            // One column per role from the template. For example, role "HR" gets "HR_QUERY".
            foreach (var query in data.Query) ct.Columns.Add(XmlQuery(query));

            // Role rows that carry a category for this module and flow are fetched once and
            // filtered per code inside the loop.
            var param = new RoleParam
            {
                Query =
                {
                    Module = CredentialToken.Module,
                    Flow = string.IsNullOrEmpty(item.FlowType) ? "_Blank" : item.FlowType,
                    HasCategory = true
                },
                OrderBy = RoleParam.OrderBys.EmpNo
            };

            var dt2 = new RoleHandler(CredentialToken).Get(param);

            for (int i = 0; i < ct.Rows.Count; i++)
            {
                // A nested manager loads this code's chain with the same item, so its flow and
                // category decide which stored rows are read.
                var apprs = new ApprovalGroupManager(CredentialToken, Token, Category, ct.Rows[i]["CODE"].ToTrim(), item).Approvers;
                if (apprs != null && apprs.Count > 0)
                {
                    for (int sup = 1; sup <= data.MaxSup; sup++)
                    {
                        if (sup >= apprs.Count + 1)
                            break;
                        var getSup = apprs.FirstOrDefault(q => q.Level == sup);
                        if (getSup == null)
                            continue;
                        if (getSup.Group != null && getSup.Group.Count > 0)
                            ct.Rows[i][XmlSup(sup)] = string.Join(",", getSup.Group.Select(a => a.EmpNo));
                        else
                            ct.Rows[i][XmlSup(sup)] = apprs[sup - 1].EmpNo;
                        if (apprs[sup - 1].StandIn != null && apprs[sup - 1].StandIn.Count > 0)
                        {
                            for (int stin = 1; stin <= data.MaxStin; stin++)
                            {
                                if (stin >= apprs[sup - 1].StandIn.Count + 1)
                                    break;
                                if (!string.IsNullOrEmpty(apprs[sup - 1].StandIn[stin - 1].EmpNo)) ct.Rows[i][XmlStin(sup, stin)] = apprs[sup - 1].StandIn[stin - 1].EmpNo;
                                else ct.Rows[i][XmlStin(sup, stin)] = "";
                            }
                        }
                    }
                }
                else if (CredentialToken.Module != "System")
                {
                    // Temporarily points the item and the shared CredentialToken at the System
                    // module and the "system" flow, because the nested constructor and GetApproval
                    // read the module from the token. The values are restored right after the
                    // load, before the remaining rows and queries use the token again.
                    var module = item.Module;
                    var flow = item.FlowType;
                    var tm = CredentialToken.Module;

                    item.Module = "System";
                    item.FlowType = "system";
                    CredentialToken.Module = "System";

                    var getSup = new ApprovalGroupManager(CredentialToken, Token, Category, ct.Rows[i]["CODE"].ToTrim(), item).Approvers;

                    item.Module = module;
                    item.FlowType = flow;
                    CredentialToken.Module = tm;

                    // The System chain is copied into the _System_ columns by the same rules as
                    // the main chain.
                    if (getSup != null && getSup.Count > 0)
                    {
                        for (int sup = 1; sup <= data.MaxSup; sup++)
                        {
                            if (sup >= getSup.Count + 1)
                                break;
                            var row = getSup.FirstOrDefault(q => q.Level == sup);
                            if (row == null)
                                continue;
                            if (row.Group != null && row.Group.Count > 0)
                                ct.Rows[i][XmlSystemSup(sup)] = string.Join(",", row.Group.Select(a => a.EmpNo));
                            else
                                ct.Rows[i][XmlSystemSup(sup)] = getSup[sup - 1].EmpNo;
                            if (getSup[sup - 1].StandIn != null && getSup[sup - 1].StandIn.Count > 0)
                            {
                                for (int stin = 1; stin <= data.MaxStin; stin++)
                                {
                                    if (stin >= getSup[sup - 1].StandIn.Count + 1)
                                        break;
                                    if (!string.IsNullOrEmpty(getSup[sup - 1].StandIn[stin - 1].EmpNo)) ct.Rows[i][XmlSystemStin(sup, stin)] = getSup[sup - 1].StandIn[stin - 1].EmpNo;
                                    else ct.Rows[i][XmlSystemStin(sup, stin)] = "";
                                }
                            }
                        }
                    }
                }


                // Role columns are filled only when role-based approval groups are switched on
                // with the string "1".
                if (Token.ApprovalGroupByRole == "1")
                {
                    if (data.Query.Any())
                    {
                        if (dt2 != null && dt2.Rows.Count > 0)
                        {
                            // Selects the role rows whose CATEGORY equals this code.
                            var rows = dt2.Select("CATEGORY = '" + ct.Rows[i]["CODE"].ToTrim() + "'");
                            DataTable temp = null;
                            if (rows != null && rows.Any())
                            {
                                temp = rows.CopyToDataTable();
                            }
                            foreach (var query in data.Query)
                            {
                                var baseRole = string.Empty;
                                var role = string.Empty;
                                // "HR@ADMIN" becomes role "hr" and base role "admin". A name
                                // without "@" sets only the role. Both are lower-cased because
                                // Query holds upper-cased names.
                                if (query.Contain("@"))
                                {
                                    var split = query.Split('@');
                                    baseRole = split[1].ToLower();
                                    role = split[0].ToLower();
                                }
                                else
                                {
                                    role = query.ToLower();
                                }
                                var result = false;
                                if (temp != null)
                                {
                                    if (!string.IsNullOrEmpty(baseRole))
                                        result = temp.Select("ROLE='" + @role + "' and BASE_ROLE ='" + baseRole + "'").Any();
                                    else
                                        result = temp.Select("ROLE='" + @role + "'").Any();
                                }

                                if (result)
                                {
                                    // Re-runs the same filter that was just found to be non-empty,
                                    // so CopyToDataTable cannot fail. The cell becomes the
                                    // comma-joined EMP_NO values, such as "E01,E02".
                                    var result2 = !string.IsNullOrEmpty(baseRole) ? temp.Select("ROLE='" + @role + "' and BASE_ROLE = '" + @baseRole + "'").CopyToDataTable() : temp.Select("ROLE='" + @role + "'").CopyToDataTable();
                                    ct.Rows[i][XmlQuery(query)] = string.Join(",", result2.AsEnumerable().Select(a => a["EMP_NO"].ToTrim()));
                                }
                                else
                                {
                                    ct.Rows[i][XmlQuery(query)] = "";
                                }
                            }
                        }
                    }
                }
            }

            return ct;
        }

        public void Save(DataTable dt, ApprovalItem item)
        {
            // An empty or null grid writes nothing.
            if (dt == null || dt.Rows.Count == 0) return;
            // Old rows of every changed code, used as the previous values in the diff and the
            // audit.
            var dsOld = GetApproval(dt, item);
            var data = GetXmlData();
            var hdlrGroup = new ApprovalGroupHandler(CredentialToken);

            //need to save to role to set query if code got query


            var roleEntities = new List<RoleEntity>();

            var roleHandler = new RoleHandler(CredentialToken);


            DataTable dtRole = null;
            // dtRole is loaded only in role mode. Every later use is guarded by the same flag.
            if (Token.ApprovalGroupByRole == "1")
            {
                var param = new RoleParam
                {
                    Query =
                    {
                        Module = CredentialToken.Module,
                        Flow = string.IsNullOrEmpty(item.FlowType) ? "_Blank" : item.FlowType,
                        HasCategory = true
                    },
                    OrderBy = RoleParam.OrderBys.EmpNo
                };
                dtRole = roleHandler.Get(param);
            }

            foreach (DataRow r in dt.Rows)
            {
                if (!r["IS_CHANGED"].ToString().Trim().Equals("1"))
                    continue;

                // Audit header for the row. For example, code "D01" gives Key1 "D01 (cat : "
                // followed by the ApprovalGroup value and ")". In role mode with role columns, the
                // loop below overwrites Key1, RecordId and Action on this same object before it is
                // written.
                var item2 = new RecordEntity
                {
                    Date = DateTime.Now.Date,
                    Time = DateTime.Now.TimeOfDay,
                    Module = CredentialToken.Module,
                    Key1 = r["CODE"].ToTrim() + " (cat : " + Token.ApprovalGroup + ")",
                    Key2 = string.IsNullOrEmpty(item.FlowType) ? "_Blank" : item.FlowType,
                    Key3 = string.IsNullOrEmpty(item.Category) ? "_Blank" : item.Category,
                    TableName = "CFG_APPROVAL_GRP",
                    Location = "Approval Group Setup",
                    Action = "Update",
                    LoginId = CredentialToken.LoginId,
                    EmpNo = CredentialToken.EmpNo,
                    Role = CredentialToken.Role,
                    Ip = CredentialToken.Ip
                };
                // Narrows the old rows to this code, so the GetRow calls below see only its rows.
                var rows = dsOld.Select("CODE='" + r["CODE"].ToTrim() + "'");
                var itmDetails = new List<RecordDetailEntity>();

                //for each sup
                for (int sup = 1; sup <= data.MaxSup; sup++)
                {
                    var entity = new ApprovalGroupEntity { Code = r["CODE"].ToTrim(), Module = CredentialToken.Module, Level = sup };
                    if (!string.IsNullOrEmpty(item.FlowType)) entity.Flow = item.FlowType;
                    if (!string.IsNullOrEmpty(item.Category)) entity.Category = item.Category;
                    // GetRow returns an empty table rather than null when nothing matches, so the
                    // null checks below pass and length becomes 0.
                    var dr = GetRow(rows, sup, -1);
                    entity.Id = GetId(dr);
                    var itmDetail = new RecordDetailEntity
                    {
                        Field = "SUP_NO",
                        Name = XmlSup(sup)
                    };
                    // Three cases: the column has a value, which is diffed; the column is empty,
                    // which deletes all old rows; or the column is absent, which also deletes them
                    // but records the new value as "-".
                    if (dt.Columns.Contains(XmlSup(sup)))
                    {
                        if (r[XmlSup(sup)].ToTrim() != "")
                        {
                            entity.SupNo = r[XmlSup(sup)].ToTrim();
                            var length = 0;
                            if (dr != null)
                            {
                                length = dr.Rows.Count;
                                itmDetail.OldValue = string.Join(",", dr.AsEnumerable().Select(a => a["SUP_NO"].ToTrim()).ToArray());
                            }
                            itmDetail.NewValue = entity.SupNo;

                            // Each comma entry is one stored row at this level, so "A,B" makes two
                            // rows.
                            var sups = entity.SupNo.Split(',').ToList();
                            // No old rows: each non-blank entry is inserted as a new row with a
                            // null Id.
                            if (length == 0)
                            {
                                foreach (var id in sups)
                                {
                                    if (string.IsNullOrEmpty(id.ToTrim()))
                                    {
                                        continue;
                                    }
                                    entity.Id = null;
                                    entity.SupNo = id.ToTrim();
                                    hdlrGroup.Insert(entity);
                                }
                            }
                            else
                            {
                                // More old rows than new entries: the first entries update old
                                // rows in order and the extra old rows are deleted. Old rows A, B,
                                // C with IDs 10, 11, 12 and the new list "A,D" give: update 10 to
                                // A, update 11 to D, delete 12. A blank entry deletes its paired
                                // row.
                                if (length > sups.Count)
                                {
                                    for (int no = 0; no < length; no++)
                                    {
                                        if (no < sups.Count)
                                        {
                                            entity.Id = dr.Rows[no]["ID"].ToInt();
                                            entity.SupNo = sups[no];
                                            if (entity.SupNo.ToTrim() == "") hdlrGroup.Delete(entity);
                                            else hdlrGroup.Update(entity);
                                        }
                                        else
                                        {
                                            entity.Id = dr.Rows[no]["ID"].ToInt();
                                            hdlrGroup.Delete(entity);
                                        }
                                    }
                                }
                                else
                                {
                                    // At least as many new entries as old rows: paired rows are
                                    // updated and the remaining entries are inserted. Old row A
                                    // with ID 10 and the new list "B,C" give: update 10 to B,
                                    // insert C.
                                    for (int no = 0; no < sups.Count; no++)
                                    {
                                        if (no < length)
                                        {
                                            entity.Id = dr.Rows[no]["ID"].ToInt();
                                            entity.SupNo = sups[no];
                                            if (entity.SupNo.ToTrim() == "") hdlrGroup.Delete(entity);
                                            else hdlrGroup.Update(entity);
                                        }
                                        else
                                        {
                                            entity.Id = null;
                                            entity.SupNo = sups[no];
                                            if (entity.SupNo.ToTrim() != "") hdlrGroup.Insert(entity);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (dr != null)
                            {
                                itmDetail.OldValue = string.Join(",", dr.AsEnumerable().Select(a => a["SUP_NO"].ToTrim()).ToArray());
                                itmDetail.NewValue = "";

                                // The cell was cleared, so every old row of this level is deleted.
                                foreach (DataRow dr4 in dr.Rows)
                                {
                                    entity.Id = dr4["ID"].ToInt();
                                    hdlrGroup.Delete(entity);
                                }
                            }
                        }
                    }
                    //no input for it.
                    else
                    {
                        if (dr != null)
                        {
                            itmDetail.OldValue = string.Join(",", dr.AsEnumerable().Select(a => a["SUP_NO"].ToTrim()).ToArray());
                            itmDetail.NewValue = "-";
                            foreach (DataRow rw in dr.Rows)
                            {
                                entity.Id = rw["ID"].ToInt();
                                hdlrGroup.Delete(entity);
                            }
                        }
                    }
                    // An audit detail is added only when the joined old and new values differ as
                    // strings.
                    if (itmDetail.OldValue != itmDetail.NewValue)
                        itmDetails.Add(itmDetail);


                    for (int stin = 1; stin <= data.MaxStin; stin++)
                    {
                        dr = GetRow(rows, sup, stin);
                        entity.Id = GetId(dr);
                        entity.StinLevel = stin;
                        itmDetail = new RecordDetailEntity
                        {
                            Field = "SUP_NO",
                            Name = XmlStin(sup, stin)
                        };
                        if (dt.Columns.Contains(XmlStin(sup, stin)))
                        {
                            // Cleared so that a value from the previous slot is not carried into
                            // this one.
                            entity.SupNo = null;
                            if (r[XmlStin(sup, stin)].ToTrim() != "")
                            {
                                entity.SupNo = r[XmlStin(sup, stin)].ToTrim();
                                if (dr != null)
                                {
                                    foreach (DataRow dr2 in dr.Rows)
                                    {
                                        entity.Id = dr2["ID"].ToInt();
                                        // Collects the old values as a comma list for the audit
                                        // while each old row is deleted.
                                        itmDetail.OldValue += itmDetail.OldValue.ToTrim() == "" ? dr2["SUP_NO"].ToTrim() : "," + dr2["SUP_NO"].ToTrim();
                                        hdlrGroup.Delete(entity);
                                    }
                                }
                                itmDetail.NewValue = entity.SupNo;
                                // A comma list is inserted as one row per non-blank entry, and a
                                // single value as one row.
                                if (entity.SupNo.Contains(","))
                                {
                                    var sups = entity.SupNo.Split(',').ToList();
                                    foreach (var id in sups)
                                    {
                                        if (string.IsNullOrEmpty(id.ToTrim()))
                                        {
                                            continue;
                                        }
                                        entity.Id = null;
                                        entity.SupNo = id.ToTrim();
                                        hdlrGroup.Insert(entity);
                                    }
                                }
                                else
                                {
                                    entity.Id = null;
                                    hdlrGroup.Insert(entity);
                                    itmDetail.OldValue = itmDetail.OldValue ?? "";
                                    itmDetail.NewValue = entity.SupNo;
                                }
                            }
                            else
                            {
                                // Empty cell: the store is queried for the slot's first ID, 0 when
                                // there is none, and that row is deleted. The old value for the
                                // audit comes from dsOld.
                                entity.Id = GetId(r["CODE"].ToTrim(), sup, stin, item);
                                hdlrGroup.Delete(entity);
                                itmDetail.OldValue = GetSup(dsOld, r["CODE"].ToTrim(), sup, stin);
                                itmDetail.NewValue = "";
                            }
                        }
                        else
                        {
                            // Column missing from the grid: the same delete runs, and "-" records
                            // that the column was absent.
                            entity.Id = GetId(r["CODE"].ToTrim(), sup, stin, item);
                            hdlrGroup.Delete(entity);
                            itmDetail.OldValue = GetSup(dsOld, r["CODE"].ToTrim(), sup, stin);
                            itmDetail.NewValue = "-";
                        }
                        if (itmDetail.OldValue != itmDetail.NewValue)
                            itmDetails.Add(itmDetail);
                    }
                }

                // Role sync works on dtRole in memory first. Rows to add are marked PROFILE "+1"
                // and rows to drop "-1", while reassigned rows are edited in place with their
                // previous EMP_NO kept in MENU_PROFILE. The database is written after all grid
                // rows are processed.
                if (Token.ApprovalGroupByRole == "1")
                {
                    if (data.Query.Any())
                    {
                        foreach (var query in data.Query)
                        {
                            var baseRole = string.Empty;
                            var role = string.Empty;
                            if (query.Contain("@"))
                            {
                                var split = query.Split('@');
                                baseRole = split[1].ToLower();
                                role = split[0].ToLower();
                            }
                            else
                            {
                                role = query.ToLower();
                            }

                            var id = 0;
                            item2.Key1 = "Role";
                            item2.RecordId = 0;
                            item2.Action = "Update";

                            var result = false;
                            DataTable temp = null;

                            // Existing role rows for this code, role and, when given, base role.
                            var roleRows = !string.IsNullOrEmpty(baseRole)
                                ? dtRole.Select("CATEGORY ='" + r["CODE"].ToTrim() + "' and ROLE='" + role + "' and BASE_ROLE = '" + baseRole + "'")
                                : dtRole.Select("CATEGORY ='" + r["CODE"].ToTrim() + "' and ROLE='" + role + "'");

                            result = roleRows.Any();

                            if (result)
                            {
                                temp = roleRows.CopyToDataTable();
                                // Holds how many role rows already exist, not an ID, and is used
                                // as the count in the pairing below.
                                id = roleRows.Length;
                            }

                            if (!string.IsNullOrEmpty(r[XmlQuery(query)].ToTrim()))
                            {
                                var sups = r[XmlQuery(query)].ToTrim().Split(',').ToList();
                                // No existing rows: each listed employee gets a new row marked
                                // "+1". Entries are not trimmed.
                                if (!result)
                                {
                                    foreach (var sup in sups)
                                    {
                                        var row = dtRole.NewRow();
                                        row["CATEGORY"] = r["CODE"].ToTrim();
                                        row["MODULE"] = CredentialToken.Module;
                                        row["ROLE"] = role;
                                        row["FLOW"] = !string.IsNullOrEmpty(item.FlowType) ? item.FlowType : "";
                                        row["EMP_NO"] = sup;
                                        row["PROFILE"] = "+1";
                                        dtRole.Rows.Add(row);
                                        item2.Action = "Insert";
                                        var itmDetail2 = new RecordDetailEntity { OldValue = "", NewValue = sup, Field = "EMP_NO", Name = XmlQuery(query) };
                                        itmDetails.Add(itmDetail2);
                                    }
                                }
                                else
                                {
                                    // More existing rows than listed employees: the first rows are
                                    // reassigned in order and the extra rows are marked "-1".
                                    if (id > sups.Count)
                                    {
                                        for (int no = 0; no < id; no++)
                                        {
                                            if (no < sups.Count)
                                            {

                                                item2.RecordId = temp.Rows[no]["ID"].ToInt();
                                                //rewrite sup
                                                foreach (DataRow rw in dtRole.Rows)
                                                {
                                                    if (rw["ID"].ToTrim() == temp.Rows[no]["ID"].ToTrim())
                                                    {
                                                        rw["CATEGORY"] = r["CODE"].ToTrim();
                                                        rw["MODULE"] = CredentialToken.Module;
                                                        rw["ROLE"] = role;
                                                        rw["FLOW"] = !string.IsNullOrEmpty(item.FlowType) ? item.FlowType : "";
                                                        // Keeps the employee who held this row, so the later
                                                        // pass can clear that employee's query.
                                                        rw["MENU_PROFILE"] = rw["EMP_NO"];
                                                        rw["EMP_NO"] = sups[no];
                                                        // AcceptChanges marks the edited row as unchanged in
                                                        // the table.
                                                        rw.AcceptChanges();
                                                    }
                                                }
                                                var itmDetail2 = new RecordDetailEntity { OldValue = temp.Rows[no]["EMP_NO"].ToTrim(), NewValue = sups[no], Field = "EMP_NO", Name = XmlQuery(query) };
                                                if (itmDetail2.OldValue != itmDetail2.NewValue) itmDetails.Add(itmDetail2);
                                            }
                                            else
                                            {
                                                item2.RecordId = temp.Rows[no]["ID"].ToInt();
                                                item2.Action = "Delete";
                                                foreach (DataRow rw in dtRole.Rows)
                                                {
                                                    if (rw["ID"].ToTrim() == temp.Rows[no]["ID"].ToTrim())
                                                    {
                                                        rw["ID"] = temp.Rows[no]["ID"].ToInt();
                                                        rw["PROFILE"] = "-1";
                                                        break;
                                                    }
                                                }
                                                var itmDetail2 = new RecordDetailEntity { OldValue = temp.Rows[no]["EMP_NO"].ToTrim(), NewValue = "", Field = "EMP_NO", Name = XmlQuery(query) };
                                                itmDetails.Add(itmDetail2);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // At least as many listed employees as existing rows:
                                        // paired rows are reassigned and the remaining employees
                                        // get new "+1" rows.
                                        for (int no = 0; no < sups.Count; no++)
                                        {
                                            if (no < id)
                                            {
                                                item2.RecordId = temp.Rows[no]["ID"].ToInt();
                                                //rewrite sup
                                                foreach (DataRow rw in dtRole.Rows)
                                                {
                                                    if (rw["ID"].ToTrim() == temp.Rows[no]["ID"].ToTrim())
                                                    {
                                                        rw["CATEGORY"] = r["CODE"].ToTrim();
                                                        rw["MODULE"] = CredentialToken.Module;
                                                        rw["ROLE"] = role;
                                                        rw["FLOW"] = !string.IsNullOrEmpty(item.FlowType) ? item.FlowType : "";
                                                        rw["MENU_PROFILE"] = rw["EMP_NO"].ToTrim();
                                                        rw["EMP_NO"] = sups[no];
                                                        rw.AcceptChanges();
                                                    }
                                                }
                                                var itmDetail2 = new RecordDetailEntity { OldValue = temp.Rows[no]["EMP_NO"].ToTrim(), NewValue = sups[no], Field = "EMP_NO", Name = XmlQuery(query) };
                                                if (itmDetail2.OldValue != itmDetail2.NewValue) itmDetails.Add(itmDetail2);
                                            }
                                            else
                                            {
                                                var row = dtRole.NewRow();
                                                row["CATEGORY"] = r["CODE"].ToTrim();
                                                row["MODULE"] = CredentialToken.Module;
                                                row["ROLE"] = role;
                                                row["FLOW"] = !string.IsNullOrEmpty(item.FlowType) ? item.FlowType : "";
                                                row["EMP_NO"] = sups[no];
                                                row["PROFILE"] = "+1";
                                                dtRole.Rows.Add(row);
                                                item2.Action = "Insert";
                                                var itmDetail2 = new RecordDetailEntity { NewValue = sups[no], Field = "EMP_NO", Name = XmlQuery(query) };
                                                itmDetails.Add(itmDetail2);
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // An empty role cell marks every existing row of this role "-1"
                                // for deletion.
                                if (result)
                                {
                                    for (int no = 0; no < id; no++)
                                    {
                                        foreach (DataRow rw in dtRole.Rows)
                                        {
                                            if (rw["ID"].ToTrim() == temp.Rows[no]["ID"].ToTrim())
                                            {
                                                rw["ID"] = temp.Rows[no]["ID"].ToInt();
                                                rw["PROFILE"] = "-1";
                                                break;
                                            }
                                        }
                                        item2.Action = "Delete";
                                        var itmDetail2 = new RecordDetailEntity { OldValue = temp.Rows[no]["EMP_NO"].ToTrim(), NewValue = "", Field = "EMP_NO", Name = XmlQuery(query), LinkId = temp.Rows[no]["ID"].ToInt() };
                                        itmDetails.Add(itmDetail2);
                                    }
                                }
                            }
                        }
                    }
                }


                // One audit record per grid row, written only when at least one field changed.
                if (itmDetails.Any())
                {
                    new RecordManager(CredentialToken).Insert(item2, itmDetails);
                }

            }
            //save role base on code approval group
            if (Token.ApprovalGroupByRole == "1")
            {
                // Applies the marks. "-1" rows are deleted, "+1" rows are inserted, and every
                // other row loaded into dtRole is updated, whether or not it was edited. The
                // employees involved are collected so their queries can be cleared and rebuilt.
                var queryHdlr = new QueryHandler(CredentialToken);
                var profiles = new List<string>();
                var menuProfiles = new List<string>();
                foreach (DataRow r in dtRole.Rows)
                {
                    // dtRole must have QUERY, PROFILE and MENU_PROFILE columns, since every row is
                    // read through them.
                    var data2 = new RoleEntity
                    {
                        Id = r["ID"].ToIntNull(),
                        Category = r["CATEGORY"].ToTrim(),
                        Query = r["QUERY"].ToTrim(),
                        Module = r["MODULE"].ToTrim(),
                        Role = r["ROLE"].ToTrim(),
                        Flow = r["FLOW"].ToTrim(),
                        EmpNo = r["EMP_NO"].ToTrim(),
                        Profile = r["PROFILE"].ToTrim(),
                        MenuProfile = r["MENU_PROFILE"].ToTrim()
                    };
                    roleEntities.Add(data2);
                }

                foreach (var r in roleEntities)
                {
                    var empNo = r.EmpNo;
                    var menuProfile = r.MenuProfile;
                    // A deleted row's employee goes on the clear list only. An inserted or updated
                    // row's employee goes on the rebuild list, and its Query becomes "_%" plus the
                    // employee number, for example "_%E01".
                    if (r.Profile == "-1")
                    {
                        if (!menuProfiles.Contain(empNo))
                            menuProfiles.Add(empNo);
                        roleHandler.Delete(r, false);
                    }
                    else if (r.Profile == "+1")
                    {
                        if (!profiles.Contain(empNo)) profiles.Add(empNo);
                        r.Query = "_%" + empNo;
                        r.Profile = "";
                        r.MenuProfile = "";
                        roleHandler.Insert(r, false);
                    }
                    else
                    {
                        if (!profiles.Contain(empNo)) profiles.Add(empNo);
                        // On an updated row, the previous holder kept in MENU_PROFILE is queued
                        // for clearing.
                        if (!string.IsNullOrEmpty(menuProfile) && !menuProfiles.Contain(menuProfile))
                            menuProfiles.Add(menuProfile);
                        r.Query = "_%" + empNo;
                        r.Profile = "";
                        r.MenuProfile = "";
                        roleHandler.Update(r, false);
                    }

                }

                // Clears the named query of each employee on the clear list. On SQL these are
                // REPORTMAIN and REPORTDETAIL rows found by report name, and elsewhere the query
                // handler deletes by code. An employee on both lists is cleared here first and
                // rebuilt below.
                foreach (var profile in menuProfiles)
                {
                    var result = "_%" + profile;

                    if (CredentialToken.DbType == "SQL")
                    {
                        var reportMainHdlr = new ReportMainHandler(CredentialToken);
                        var reportDetailHdlr = new ReportDetailHandler(CredentialToken);
                        var param = new ReportMainParam();
                        param.Query.ReportName = result;
                        var reports = reportMainHdlr.Get(param);
                        if (reports != null && reports.Rows.Count > 0)
                        {
                            var baseAdpt = new BaseAdapter(DbPointer);
                            foreach (DataRow dr in reports.Rows)
                            {
                                var ri = dr["REPORTID"].ToInt();
                                var w = new System.Collections.Generic.Dictionary<string, object> { { "REPORTID", ri } };
                                baseAdpt.Delete("REPORTMAIN", w);
                                baseAdpt.Delete("REPORTDETAIL", w);
                            }
                        }
                    }
                    else
                        queryHdlr.Delete(false, result, null);
                }

                // Rebuilds one query per employee from that employee's remaining role rows, one
                // condition per category. The filter runs lazily after the loop above changed the
                // "+1" markers to "", so newly inserted rows are included and only "-1" rows are
                // excluded.
                foreach (var empNo in profiles)
                {
                    var index = 0;
                    var profile = "_%" + empNo;
                    var aa = roleEntities.Where(r => r.EmpNo == empNo && r.Profile != "-1");
                    for (int i = 0; i < aa.Count(); i++)
                    {
                        if (CredentialToken.DbType == "SQL")
                        {
                            var reportMainHdlr = new ReportMainHandler(CredentialToken);
                            var reportDetailHdlr = new ReportDetailHandler(CredentialToken);
                            // The first row of an employee replaces any existing report of the
                            // same name, takes a new report ID from GetMaxReportId and inserts the
                            // header. Later rows reuse that ID.
                            if (index == 0)
                            {
                                var param = new ReportMainParam();
                                param.Query.ReportName = profile;
                                var reports = reportMainHdlr.Get(param);
                                if (reports != null && reports.Rows.Count > 0)
                                {
                                    var baseAdpt = new BaseAdapter(DbPointer);
                                    foreach (DataRow dr in reports.Rows)
                                    {
                                        var ri = dr["REPORTID"].ToInt();
                                        var w = new System.Collections.Generic.Dictionary<string, object> { { "REPORTID", ri } };
                                        baseAdpt.Delete("REPORTMAIN", w);
                                        baseAdpt.Delete("REPORTDETAIL", w);
                                    }
                                }
                                index = reportMainHdlr.GetMaxReportId();
                                var item2 = new ReportMainEntity
                                {
                                    UserId = "ADMIN",
                                    ReportName = profile,
                                    ReportDescr = profile,
                                    IsShared = 0,
                                    Selection = "XQUERY",
                                    ReportType = "Q",
                                    ReportId = index
                                };
                                reportMainHdlr.Insert(item2);
                            }
                            // Conditions are ORed inside brackets. With three categories the rows
                            // get "(", "", "" as the left flag, "", "", ")" as the right flag, and
                            // "OR", "OR", "---" as the relation. A single category gets no
                            // brackets and "---".
                            var item3 = new ReportDetailEntity
                            {
                                FieldId = i,
                                ReportId = index,
                                UserId = "ADMIN",
                                LeftFlag = aa.Count() == 1 ? "" :
                                    i == 0 ? "(" : "",
                                Header = profile,
                                ColumnDescr = profile,
                                OperateFlag = "=",
                                FieldValue = aa.ElementAt(i).Category,
                                RightFlag = aa.Count() == 1 ? "" :
                                    i == aa.Count() - 1 ? ")" : "",
                                RelType = aa.Count() == 1 ? "---" :
                                    i == 0 ? "OR" :
                                    i == aa.Count() - 1 ? "---" : "OR",
                                TableName = "EMPLOYEE",
                                ColumnName = Resource.EmpCodes[Token.ApprovalGroup],
                                FieldType = "A"
                            };
                            reportDetailHdlr.Insert(item3);
                        }
                        else
                        {
                            // Outside SQL the person's whole query is deleted on the first row,
                            // and then every row is inserted.
                            if (i == 0) queryHdlr.Delete(false, profile, null);
                            // Same bracket scheme as the SQL branch, but the last condition's
                            // relation is empty instead of "---". For two categories: first Status
                            // "(" and Relation "OR", then Status2 ")" and Relation "".
                            var item2 = new QueryEntity
                            {
                                Code = profile,
                                Field = Resource.EmpCodes[Token.ApprovalGroup],
                                Op = "=",
                                Type = "A",
                                Value = aa.ElementAt(i).Category,
                                Status = aa.Count() == 1 ? "" :
                                    i == 0 ? "(" : "",
                                Status2 = aa.Count() == 1 ? "" :
                                    i == aa.Count() - 1 ? ")" : "",
                                Relation = aa.Count() == 1 ? "" :
                                    i == 0 ? "OR" :
                                    i == aa.Count() - 1 ? "" : "OR",
                                Description = Resource.EmpCodes[Token.ApprovalGroup]
                            };
                            queryHdlr.Insert(item2, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when any approval row in the current module lists empNo as supervisor, with the
        /// StandIn filter set to -1.
        /// </summary>
        public bool IsSup(string empNo)
        {
            var param = new ApprovalParam
            {
                Query =
                {
                    SupNo = empNo,
                    StandIn = -1,
                    Module = CredentialToken.Module
                }
            };
            var dt = new ApprovalHandler(CredentialToken).Get(param);
            return dt.Rows.Count > 0;
        }

        public bool IsStin(string empNo)
        {
            var param = new ApprovalParam
            {
                Query =
                {
                    SupNo = empNo,
                    GreaterEqualStandIn = 1,
                    Module = CredentialToken.Module
                }
            };
            var dt = new ApprovalHandler(CredentialToken).Get(param);
            return dt.Rows.Count > 0;
        }

        private string GetSup(DataTable dt, string code, int sup, int? stin)
        {
            var standInFilter = stin == null ? "AND STANDIN_LEVEL IS NULL" : "AND STANDIN_LEVEL =" + stin;
            return dt.Select("CODE='" + code + "' and LEVEL=" + sup + "  " + standInFilter).Select(x => x["SUP_NO"].ToTrim()).FirstOrDefault().ToTrim();
        }

        private int GetId(string code, int sup, int stin, ApprovalItem item)
        {
            var params2 = new ApprovalGroupParam
            {
                Field = ApprovalGroupParam.Fields.Id,
                Query =
                {
                    Code = code,
                    Module = CredentialToken.Module,
                    Level = sup > 0 ? sup : -1,
                    StandIn = stin > 0 ? stin : -1,
                    Flow = string.IsNullOrEmpty(item.FlowType) ? "_Blank" : item.FlowType,
                    Category = string.IsNullOrEmpty(item.Category) ? "_Blank" : item.Category
                }
            };
            var dt = new ApprovalGroupHandler(CredentialToken).Get(params2);
            return dt.Rows.Count > 0 ? dt.Rows[0]["ID"].ToInt() : 0;
        }

        private DataTable GetRow(IEnumerable<DataRow> rows, int sup, int stin)
        {
            var result = new DataTable();
            if (rows.Any())
            {
                var x = sup > 0 ? "[LEVEL]=" + sup : "[LEVEL] is null";
                var y = stin > 0 ? "[STANDIN_LEVEL]=" + stin : "[STANDIN_LEVEL] is null";
                var d = rows.CopyToDataTable().Select(x + " and " + y);
                if (d.Any())
                    result = d.CopyToDataTable();
            }

            return result;
        }

        /// <summary>
        /// Returns the first row's ID, or 0 for an empty table.
        /// </summary>
        private int GetId(DataTable dt)
        {
            return dt.Rows.Count > 0 ? dt.Rows[0]["ID"].ToInt() : 0;
        }

        /// <summary>
        /// Counterpart of GetXmlData(string), used by ToApprovers, GetSetup and Save. It skips the
        /// company-suffixed template name and collects only _QUERY names without removing
        /// duplicates, so when only that company template exists it reads a different file than
        /// Validate and ReadXml do.
        /// </summary>
        private XmlData GetXmlData()
        {
            var result = new XmlData();
            //CompanyTemplate
            //Language
            var dataSet = new DataSet();
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + TemplateCompanyFolder))
                dataSet.ReadXml(AppDomain.CurrentDomain.BaseDirectory + TemplateCompanyFolder);
            else if (!string.IsNullOrEmpty(CredentialToken.Language.ToTrim()) && File.Exists(AppDomain.CurrentDomain.BaseDirectory + LanguageTemplateCompanyFolder))
                dataSet.ReadXml(AppDomain.CurrentDomain.BaseDirectory + LanguageTemplateCompanyFolder);
            else if (!string.IsNullOrEmpty(CredentialToken.Language.ToTrim()) && File.Exists(AppDomain.CurrentDomain.BaseDirectory + LanguageTemplateName))
                dataSet.ReadXml(AppDomain.CurrentDomain.BaseDirectory + LanguageTemplateName);
            else dataSet.ReadXml(AppDomain.CurrentDomain.BaseDirectory + TemplateName);

            var dt = new DataTable();
            if (dataSet.Tables.Count > 0)
            {
                dt = dataSet.Tables[0];
            }

            foreach (var colName in dt.Rows.Cast<DataRow>().Select(dr => dr["ColName"].ToTrim()))
            {
                if (colName.StartsWith("SUPERVISOR_CODE"))
                {
                    if (result.MaxSup < colName.Replace("SUPERVISOR_CODE", "").ToInt()) result.MaxSup = colName.Replace("SUPERVISOR_CODE", "").ToInt();
                }
                else if (colName.StartsWith("STIN"))
                {
                    var temp = colName.Replace("STIN", "");
                    int i;
                    try
                    {
                        i = temp.Substring(0, temp.IndexOf("_", StringComparison.Ordinal)).ToInt();
                    }
                    catch (Exception)
                    {
                        i = 0;
                    }
                    if (result.MaxStin < i) result.MaxStin = i;
                }
                else if (colName.EndsWith("_QUERY")) result.Query.Add(colName.Replace("_QUERY", "").ToUpper());
            }
            return result;
        }

        /// <summary>
        /// Template paths relative to the base directory. With module Leave, language "en" and
        /// company "C1", the paths are Leave\Approval\Leave_ApprovalGroup.xml,
        /// Leave\Approval\en\Leave_ApprovalGroup.xml, Leave\Approval\C1\Leave_ApprovalGroup.xml,
        /// Leave\Approval\C1\en\Leave_ApprovalGroup.xml and
        /// Leave\Approval\Leave_ApprovalGroup_C1.xml.
        /// </summary>
        public string TemplateName => CredentialToken.Module + @"\Approval\" + CredentialToken.Module + "_ApprovalGroup.xml";
        public string LanguageTemplateName => CredentialToken.Module + @"\Approval\" + CredentialToken.Language + @"\" + CredentialToken.Module + "_ApprovalGroup.xml";
        public string TemplateCompanyFolder => CredentialToken.Module + @"\Approval\" + CredentialToken.Company + @"\" + CredentialToken.Module + "_ApprovalGroup.xml";
        public string LanguageTemplateCompanyFolder => CredentialToken.Module + @"\Approval\" + CredentialToken.Company + @"\" + CredentialToken.Language + @"\" + CredentialToken.Module + "_ApprovalGroup.xml";
        public string TemplateCompanyName => CredentialToken.Module + @"\Approval\" + CredentialToken.Module + "_ApprovalGroup_" + CredentialToken.Company + ".xml";
        /// <summary>
        /// Grid column names are built here and read back by GetXmlData. For example, "HR" becomes
        /// "HR_QUERY".
        /// </summary>
        private static string XmlQuery(string role)
        {
            return role.ToUpper() + "_QUERY";
        }
        /// <summary>
        /// Level 3 gives "SUPERVISOR_CODE3", the prefix GetXmlData strips to find MaxSup.
        /// </summary>
        private static string XmlSup(int sup)
        {
            return "SUPERVISOR_CODE" + sup;
        }

        /// <summary>
        /// Holds the System-module fallback chain in GetSetup, for example
        /// "_System_SUPERVISOR_CODE3".
        /// </summary>
        private static string XmlSystemSup(int sup)
        {
            return "_System_SUPERVISOR_CODE" + sup;
        }

        /// <summary>
        /// Slot first, then level: stin 2 at sup 1 gives "STIN2_SUP1", which GetXmlData parses back
        /// to slot 2.
        /// </summary>
        private static string XmlStin(int sup, int stin)
        {
            return "STIN" + stin + "_SUP" + sup;
        }

        private static string XmlSystemStin(int sup, int stin)
        {
            return "_System_STIN" + stin + "_SUP" + sup;
        }

        private class XmlData
        {
            public int MaxSup;
            public int MaxStin;
            public List<string> Query = new List<string>();
        }

        /// <summary>
        /// Logs the copy request, then lists the codes through GetSetup using the source flow, the
        /// source category and the user's role query for that flow. For each code it calls the
        /// handler's overwrite or non-overwrite copy. It stops at the first failure and takes the
        /// handler's ErrMsg. With no codes it returns true.
        /// </summary>
        public bool CopyFlow(ApprovalCopyItem itm)
        {
            var record = new System.Collections.Generic.Dictionary<string, object>
            {
                { "From Module", itm.FromModule},
                { "To Module", itm.ToModule},
                { "From Flow", itm.FromFlow},
                { "To Flow", itm.ToFlow},
                { "Include Standin", itm.IncludeStandIn ? "True" : "False"},
                { "Overwrite Flow",  itm.OverrideFlow ? "True" : "False"}
            };
            var hdlr = new ActionManager(CredentialToken);
            hdlr.Insert("Copy Group Flow", record);

            var h = new ApprovalGroupHandler(CredentialToken);
            var item = new ApprovalItem
            {
                FlowType = itm.FromFlow,
                Category = itm.FromCategory,
                Query =  new Role().GetRoleQueryCode(CredentialToken.Role, itm.FromFlow)
            };
            // GetSetup runs under the credential's current module, not FromModule, so that module
            // decides which codes are listed. Only each row's CODE is used.
            var dt = new ApprovalGroupManager(CredentialToken, Token, Category).GetSetup( item);
            var ret = true;
            if (dt != null)
            {
                foreach (DataRow dr in dt.Rows)
                {
                    var code = dr["CODE"].ToTrim();
                    ret = itm.OverrideFlow ? h.CopyExistApprovalFlow(itm.FromModule, itm.ToModule, itm.FromFlow, itm.ToFlow, itm.FromCategory, itm.ToCategory, code, itm.IncludeStandIn) : h.CopyNonExistApprovalFlow(itm.FromModule, itm.ToModule, itm.FromFlow, itm.ToFlow, itm.FromCategory, itm.ToCategory, code, itm.IncludeStandIn);
                  
                    if (!ret)
                    {
                        ErrMsg = h.ErrMsg;
                        break;
                    }
                }
            }
            return ret;
        }
    }
}
