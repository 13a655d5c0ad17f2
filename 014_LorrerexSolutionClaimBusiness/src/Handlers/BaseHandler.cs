/*
 * Extends the shared handler with claim behaviour: a lazily built ClaimToken that holds the Claim
 * module settings and the current user's role list, adapter lookup by entity name, thin wrappers
 * that each build a new BaseAdapter over DbPointer, draft and unsubmitted checks for medical and
 * travel transactions, and a connection set up by hand from application settings. The first read
 * of ClaimToken runs InitializeToken unless the two-token constructor already supplied one. Data
 * calls go through DbPointer from the base class. OpenDb and CloseDb manage the separate DbConn
 * field and are meant to be called as a pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using System.Data;
using System.Reflection;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.DbUtil;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Data.Adapters;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using ApprovalParam = Lorrerex.Solution.Claim.Core.Params.ApprovalParam;

namespace Lorrerex.Solution.Claim.Business.Handlers
{
    public class BaseHandler : Shared.Handlers.BaseHandler
    {
        public BaseHandler(CredentialToken credentialToken) : base(credentialToken) { }

        /// <summary>
        /// Storing the given token means InitializeToken never runs for this instance, so the
        /// caller's token keeps whatever roles it already has.
        /// </summary>
        public BaseHandler(CredentialToken credentialToken, ClaimToken claimToken) : base(credentialToken)
        {
            _token = claimToken;
        }

        /// <summary>
        /// Null until the constructor sets it or ClaimToken is first read.
        /// </summary>
        private ClaimToken _token;
        /// <summary>
        /// Set only by OpenDb and cleared by CloseDb; the wrapper methods below use DbPointer, not
        /// this connection.
        /// </summary>
        protected DbConnect DbConn;
        public DataTable Table;
        public int CurrentRowIndex;
        /// <summary>
        /// Throws if Table is null or CurrentRowIndex is outside its row range.
        /// </summary>
        public DataRow CurrentRow { get { return Table.Rows[CurrentRowIndex]; } }
        public ClaimToken ClaimToken
        {
            get
            {
                // InitializeToken replaces _token as a whole, so Role.UserRoles is rebuilt on this
                // first read.
                if (_token == null) InitializeToken();
                return _token;
            }
        }
        protected override string Module()
        {
            return "Claim";
        }

        /// <summary>
        /// Loads the Claim settings XML into a new ClaimToken and then fills Role.UserRoles using
        /// the first branch that matches: admin, user without EmpNo, payroll login without EmpNo,
        /// any other login without EmpNo (no roles), or otherwise employee. Every path returns
        /// true.
        /// </summary>
        public bool InitializeToken()
        {
            var paramHandler = new ParamHandler(CredentialToken);
            var param = new ParamParam()
            {
                Query = { Module = "Claim" },
                Field = ParamParam.Fields.SettingXmlMaster
            };
            var dt = paramHandler.Get(param);
            // Role is dereferenced in every branch below, so the token built from the settings
            // table must already have Role set.
            _token = dt.ToToken<ClaimToken>();
            // add role 
            var datas = new List<RoleItem>();
            // Only the employee branch at the end uses this manager.
            var am = new RoleManager(CredentialToken);
            // Admins get exactly the admin and hr roles, and no role table is queried.
            if (CredentialToken.IsAdmin)
            {
                datas.Add(new RoleItem() { RoleCode = "admin", Description = Resource.Roles["admin"] });
                datas.Add(new RoleItem() { RoleCode = "hr", Description = Resource.Roles["hr"] });
                _token.Role.UserRoles = datas;

                return true;
            }
            // Without an EmpNo the role rows are looked up by LoginId; a row with an empty QUERY
            // adds nothing.
            if (CredentialToken.IsUser && string.IsNullOrEmpty(CredentialToken.EmpNo))
            {
                var roleParam = new RoleParam()
                {
                    Query = { Module = "Claim", HasRole = true, EmpNo = CredentialToken.LoginId }
                };
                var roleHandler = new RoleHandler(CredentialToken);
                var roleTable = roleHandler.Get(roleParam);
                foreach (DataRow row in roleTable.Rows)
                {
                    var role = row["ROLE"].ToTrim();
                    var query = row["QUERY"].ToTrim();

                    if (!string.IsNullOrEmpty(query))
                        datas.Add(new RoleItem() { RoleCode = role, Description = role, FlowType = "claim", QueryCode = query });
                }
                _token.Role.UserRoles = datas;
                return true;
            }
            // A payroll login that is also IsUser has already returned above. Here, no role rows
            // at all grants admin and hr, but rows whose QUERY values are all empty leave the list
            // empty.
            if (CredentialToken.LoginMethod == "PayrollLogin" && string.IsNullOrEmpty(CredentialToken.EmpNo))
            {
                var roleParam = new RoleParam()
                {
                    Query = { Module = "Claim", HasRole = true, EmpNo = CredentialToken.LoginId }
                };
                var roleHandler = new RoleHandler(CredentialToken);
                var roleTable = roleHandler.Get(roleParam);
                if (roleTable.Rows.Count > 0)
                {
                    foreach (DataRow row in roleTable.Rows)
                    {
                        var role = row["ROLE"].ToTrim();
                        var query = row["QUERY"].ToTrim();

                        if (!string.IsNullOrEmpty(query))
                            datas.Add(new RoleItem() { RoleCode = role, Description = role, FlowType = "claim", QueryCode = query });
                    }

                }
                else
                {
                    datas.Add(new RoleItem() { RoleCode = "admin", Description = Resource.Roles["admin"] });
                    datas.Add(new RoleItem() { RoleCode = "hr", Description = Resource.Roles["hr"] });
                }
                _token.Role.UserRoles = datas;
                return true;
            }
            // Any other login without an EmpNo ends with an empty role list.
            if (string.IsNullOrEmpty(CredentialToken.EmpNo))
            {
                _token.Role.UserRoles = datas;
                return true;
            }
                            
            // The employee record is looked up by UserId, while the supervisor checks below use
            // EmpNo.
            var empParam = new EmpParam()
            {
                Query = { EmpNo = CredentialToken.UserId },
                Field = EmpParam.Fields.EmpCodeMaster
            };
            var emp = new EmpHandler(CredentialToken).GetEntity(empParam);
            // The emp role depends only on the Active flag; GetEntity's result is read directly,
            // so it has to be non-null.
            if (emp.Active)
            {
                datas.Add(new RoleItem() { RoleCode = "emp", Description = Resource.Roles["emp"] });
            }
            // Supervisor
            if (am.IsSupervisor(CredentialToken.EmpNo, null)) datas.Add(new RoleItem() { RoleCode = "sup", Description = "Supervisor" }); // General supervisor
            // _token is already set at this point, so reading ClaimToken here does not start
            // InitializeToken again.
            if (ClaimToken.EnableTravelRequest)
            {
                if (am.IsSupervisor(CredentialToken.EmpNo, "travelrequest")) datas.Add(new RoleItem() { RoleCode = "sup", Description = "Supervisor", FlowType= "travelrequest" }); // General supervisor
            }
            // Adds one sup role per group row, carrying that row's FLOW and CODE, on top of any
            // general sup roles already added.
            var dataSup = am.GetSupervisorByGroup(CredentialToken.EmpNo, null);
            datas.AddRange(dataSup.Rows.Cast<DataRow>().Select(dr => new RoleItem() { RoleCode = "sup", Description = "Supervisor", FlowType = dr["FLOW"].ToTrim(), GroupCode = dr["CODE"].ToTrim() }));// Supervisor by group

            // Finds approvals where this employee acted as sup on the claim flow between 1 January
            // and 31 December of CredentialToken.Year, so past approving also counts as
            // supervisor.
            var approvalParam = new ApprovalParam()
            {
                Query = { 
                    EmpNo = CredentialToken.EmpNo, 
                    Flow = "claim", 
                    Role = "sup", 
                    GreaterEqualDate = new DateTime(CredentialToken.Year.ToInt(), 1, 1), 
                    LessEqualDate = new DateTime(CredentialToken.Year.ToInt(), 12, 31) 
                }
            };
            var dtSup = new ApprovalHandler(CredentialToken).Get(approvalParam);
                // The list is not deduplicated, so several plain sup entries can appear together.
                if (dtSup.Rows.Count > 0) datas.Add(new RoleItem() { RoleCode = "sup", Description = "Supervisor" });

            // This user is custom roles
            var rolesHandler = new RoleHandler(CredentialToken);

            // Custom roles are matched on UserId and the claim flow; a role with an empty QUERY is
            // skipped.
            var dtRoles = new RoleParam() { Query = { Module = "Claim", Flow = "claim", HasRole = true, EmpNo = CredentialToken.UserId } };
            var dt1 = rolesHandler.Get(dtRoles);
            foreach (DataRow row in dt1.Rows)
            {
                var role = row["ROLE"].ToTrim();
                var query = row["QUERY"].ToTrim();

                if (!string.IsNullOrEmpty(query))
                    datas.Add(new RoleItem() { RoleCode = role, Description = role, FlowType = "claim", QueryCode = query });
            }
            if (ClaimToken.EnableTravelRequest)
            {
                // The same param object is reused with only Flow changed, so the other filters
                // stay the same as in the claim lookup.
                dtRoles.Query.Flow = "travelrequest";
                dt1 = rolesHandler.Get(dtRoles);
                foreach (DataRow row in dt1.Rows)
                {
                    var role = row["ROLE"].ToTrim();
                    var query = row["QUERY"].ToTrim();

                    if (!string.IsNullOrEmpty(query))
                        datas.Add(new RoleItem() { RoleCode = role, Description = role, FlowType = "travelrequest", QueryCode = query });
                }
            }

            _token.Role.UserRoles = datas;

            return true;

        }

        /// <summary>
        /// Reads the System module settings rather than the Claim ones and returns a fresh
        /// SignInToken each call; ClaimToken is left unchanged.
        /// </summary>
        public SignInToken GetToken()
        {
            var paramHandler = new ParamHandler(CredentialToken);
            var param = new ParamParam()
            {
                Field = ParamParam.Fields.SettingXmlMaster,
                Query = { Module = "System" }
            };
            var dt = paramHandler.Get(param);
            var token = dt.ToToken<SignInToken>();
            return token;
        }

        /// <summary>
        /// A claim entity's adapter is the one of its name in Lorrerex.Solution.Claim.Data.Adapters
        /// (MedicalEntity → MedicalAdapter); other entities take the shared one.
        /// </summary>
        protected override Lorrerex.Shared.Adapters.BaseAdapter GetAdapter<T>()
        {
            // Type.GetType returns null when no matching adapter exists, so a claim entity without
            // one also falls back to the base. A matching adapter needs a constructor that takes
            // DbPointer.
            var type = typeof(T).Namespace == typeof(MedicalEntity).Namespace
                ? typeof(BaseAdapter).Assembly.GetType(typeof(BaseAdapter).Namespace + "." + typeof(T).Name.Replace("Entity", "Adapter"))
                : null;
            return type != null ? (Lorrerex.Shared.Adapters.BaseAdapter)Activator.CreateInstance(type, DbPointer) : base.GetAdapter<T>();
        }

        /// <summary>
        /// The rows of TEntity that param (a TParam) selects.
        /// </summary>
        public DataTable Get<TEntity, TParam>(TParam param, string tableName = null) where TParam : IParam
        {
            // TParam only constrains the argument; the call goes to the base Get<TEntity>
            // unchanged.
            return Get<TEntity>(param, tableName);
        }

        public TEntity GetEntity<TEntity, TParam>(TParam param) where TParam : IParam
        {
            return GetEntity<TEntity>(param);
        }

        public System.Collections.Generic.IEnumerable<TEntity> GetEntities<TEntity, TParam>(TParam param) where TParam : IParam
        {
            return GetEntities<TEntity>(param);
        }

        /// <summary>
        /// The writes that give the number of rows written (returnCount is always asked for).
        /// </summary>
        public int Insert<T>(Lorrerex.Shared.Entities.BaseEntity ent, bool returnCount) where T : Lorrerex.Shared.Entities.BaseEntity
        {
            // The call is the same whatever value returnCount has.
            return Insert<T>(ent);
        }

        public int Update<T>(Lorrerex.Shared.Entities.BaseEntity ent, bool returnCount) where T : Lorrerex.Shared.Entities.BaseEntity
        {
            return Update<T>(ent);
        }

        public int Delete<T>(Lorrerex.Shared.Entities.BaseEntity ent, bool returnCount) where T : Lorrerex.Shared.Entities.BaseEntity
        {
            return Delete<T>(ent);
        }

        /// <summary>
        /// This wrapper and the ones below build a new BaseAdapter over DbPointer per call and keep
        /// no adapter state between calls.
        /// </summary>
        public string GetSqlString(BaseAdapter.Operation op, Dictionary<string, object> values)
        {
            var adapter = new BaseAdapter(DbPointer);
            return adapter.GetSql(op, values);
        }

        public int ExecuteNonQuery(string sql, Dictionary<string, object> conditions = null)
        {
            var adapter = new BaseAdapter(DbPointer);
            return adapter.ExecuteNonQuery(sql, conditions);
        }

        public object ExecuteScalar(string sql, Dictionary<string, object> conditions = null)
        {
            var adapter = new BaseAdapter(DbPointer);
            return adapter.ExecuteScalar(sql, conditions);
        }

        public DataTable Open(string sql, string tableName = null, Dictionary<string, object> conditions = null)
        {
            var adapter = new BaseAdapter(DbPointer);
            return adapter.Open(sql, tableName, conditions);
        }

        public DataTable GetTableColumn(string table)
        {
            var adapter = new BaseAdapter(DbPointer);
            return adapter.GetTableColumn(table);
        }

        public DataTable GetExpressionTable(string table, string fieldName, string empNo)
        {
            var adapter = new BaseAdapter(DbPointer);
            return adapter.GetExpressionTable(table, fieldName, empNo);
        }

        /// <summary>
        /// Loads the leave adapter by reflection from its assembly name and calls AddLeave. Returns
        /// that instance's ErrMsg text when AddLeave reports false, and returns null on success or
        /// when AddLeave is not found.
        /// </summary>
        public string InsertLeave(string empNo, DateTime startDate, DateTime endDate, string leaveCode, string remark)
        {
            Type type = GetInstanceType("Lorrerex.Solution.Leave", "Lorrerex.Solution.Leave.Adapter.LeaveAdapter");
            object instance = Activator.CreateInstance(type);
            MethodInfo methodInfo = type.GetMethod("AddLeave");
            if (methodInfo != null)
            {
                // The object array is matched to AddLeave's parameters by position; Invoke throws
                // if the count or types do not fit.
                object obj = methodInfo.Invoke(instance, new object[] { empNo, leaveCode, startDate, endDate, leaveCode, "Travel" });
                // Convert.ToBoolean treats a null return as false, which sends control to the
                // ErrMsg path.
                bool flag = Convert.ToBoolean(obj);
                if (!flag)
                {
                    PropertyInfo property = type.GetProperty("ErrMsg");
                    object propertyValue = property.GetValue(instance, null);
                    return propertyValue.ToString();
                }
            }
            return null;
        }

        public int AuditForDelete(SignInToken signInToken, DataTable dataAdapter, DataTable dtTemplate, string role, string tableName, int index, bool ignoreDraft)
        {
            var adapter = new BaseAdapter(DbPointer);
            return adapter.AuditForDelete(signInToken, dataAdapter, dtTemplate, role, tableName, index, ignoreDraft);
        }

        public void AuditForUpdate(SignInToken signInToken, DataTable dataAdapter, DataTable dtTemplate, string role, string tableName, int index)
        {
            var adapter = new BaseAdapter(DbPointer);
            adapter.AuditForUpdate(signInToken, dataAdapter, dtTemplate, role, tableName, index);
        }
        public bool IsTableExist(string table)
        {
            var adapter = new BaseAdapter(DbPointer);
            return adapter.IsTableExist(table);

        }
        public bool IsCodeExistIn(string table, string code = null, string claimCode = null)
        {
            var adapter = new BaseAdapter(DbPointer);
            return adapter.IsCodeExistIn(table, code, claimCode);
        }

        /// <summary>
        /// True when at least one selected transaction is still a draft. Travel drafts are rows
        /// with a null status, and medical drafts use the DraftClaim filter.
        /// </summary>
        public bool HasDraft(List<string> transNos, bool isTravelRequest = false)
        {
            if (isTravelRequest)
            {
                var param = new TravelTransParam()
                {
                    Field = TravelTransParam.Fields.MasterTable,
                    Query = { InTransNo = transNos, IsNullStatus = true }
                };
                var dt = this.Get<TravelTransEntity>(param);
                return dt != null && dt.Rows.Count > 0;
            }
            else
            {
                var medicalParam = new MedicalParam()
                {
                    Field = MedicalParam.Fields.MasterTable,
                    Query = { InTransNo = transNos, DraftClaim = true }
                };
                DataTable dt = this.Get<MedicalEntity>(medicalParam);
                return dt != null && dt.Rows.Count > 0;
            }
        }

        /// <summary>
        /// Returns null rather than an empty list when no selected row is unsubmitted.
        /// </summary>
        public List<ClaimItem> HasUnsubmitted(List<string> transNos, bool isTravelRequest = false)
        {
            if (isTravelRequest)
            {
                var param = new TravelTransParam()
                {
                    Field = TravelTransParam.Fields.MasterTable,
                    Query = { InTransNo = transNos, IsNullSubmitted = true }
                };
                DataTable dt = this.Get<TravelTransEntity>(param);
                return this.GetUnsubmitted(dt);
            }
            else
            {
                var medicalParam = new MedicalParam()
                {
                    Field = MedicalParam.Fields.MasterTable,
                    Query = { InTransNo = transNos, IsNullSubmitted = true }
                };
                DataTable dt = this.Get<MedicalEntity>(medicalParam);
                return this.GetUnsubmitted(dt);
            }
        }

        /// <summary>
        /// Groups the rows by TRANS_NO into one ClaimItem each, holding all of that transaction's
        /// REC_ID values.
        /// </summary>
        private List<ClaimItem> GetUnsubmitted(DataTable dt)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                var items = new List<ClaimItem>();
                // The query is lazy, so the Where check sees items as they are added in the loop.
                // Example: rows T1/R1, T1/R2, T2/R3 give T1 with R1 and R2, then T2 with R3, in
                // first-seen order.
                foreach (var item in dt.Rows.Cast<DataRow>().Select(dr => new ClaimItem() { TransNo = dr["TRANS_NO"].ToTrim() })
                   .Where(item => items.All(o => o.TransNo != item.TransNo)))
                {
                    item.RecordIds = new List<string>();
                    var dv = new DataView(dt)
                    {
                        RowFilter = "TRANS_NO='" + (item.TransNo ?? string.Empty).Replace("'", "''") + "'"
                    };
                    foreach (DataRowView dr in dv)
                    {
                        item.RecordIds.Add(dr["REC_ID"].ToTrim());
                    }
                    items.Add(item);

                }
                return items;
            }

            return null;
        }

        /// <summary>
        /// Source 1 gives SqlAdapter and 3 gives AdsAdapter; any other value leaves adp as it was.
        /// dbConn is passed by ref but never reassigned.
        /// </summary>
        public void SwitchDbType(ref DbConnect dbConn, ref IAdapter adp, int iDbSource)
        {
            switch (iDbSource)
            {
                case 1:
                    adp = new SqlAdapter(dbConn.dbConn);
                    break;
                case 3:
                    adp = new AdsAdapter(dbConn.dbConn);
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Same mapping as above using dbToken.DbSource; a null token or an unknown source leaves
        /// adp as it was.
        /// </summary>
        public void SwitchDbType(ref System.Data.IDbConnection dbconn, ref IAdapter adp, DbToken dbToken)
        {
            if (dbToken != null)
            {
                switch (dbToken.DbSource)
                {
                    case 1:
                        adp = new SqlAdapter(dbconn);
                        break;
                    case 3:
                        adp = new AdsAdapter(dbconn);
                        break;
                    default:
                        break;
                }
            }

        }

        /// <summary>
        /// Builds a DbToken from CredentialToken.DbType and application settings, then opens
        /// DbConn, reusing an existing instance. An unrecognised DbType still opens a connection
        /// with an unfilled token. Returns true whenever no exception is thrown.
        /// </summary>
        protected bool OpenDb()
        {
            DbToken dbToken = new DbToken();
            string sCompany = this.CredentialToken.Company;
            string[] sAccess = new string[2] { "DB_USER_PLACEHOLDER", "DB_PASSWORD_PLACEHOLDER" };

            // The user and password are read from the access file only when both settings exist
            // and DbType is SQL; otherwise the built-in pair stays.
            if (ConfigurationManager.AppSettings["DBUserFilePath"] != null &&
                ConfigurationManager.AppSettings["DBUser"] != null)
            {
                if (CredentialToken.DbType == "SQL")
                {
                    var u = new Lorrerex.Data.Utils.AccessUtil();
                    sAccess = u.GetAccess(ConfigurationManager.AppSettings["DBUserFilePath"], ConfigurationManager.AppSettings["DBUser"]);
                }
            }
            switch (CredentialToken.DbType)
            {
                case "ADS":
                    // A key named after the company wins over the shared AdvDBRoot. For company
                    // ABC, the key ABC-AdvDBRoot is used if present, otherwise AdvDBRoot.
                    string sAdvDBRoot = ConfigurationManager.AppSettings.AllKeys.Any(x => x == string.Format("{0}-AdvDBRoot", sCompany)) == true ? ConfigurationManager.AppSettings[string.Format("{0}-AdvDBRoot", sCompany)].Trim() : ConfigurationManager.AppSettings["AdvDBRoot"].Trim();
                    dbToken.Server = ConfigurationManager.AppSettings["AdvServerMode"].Trim();
                    // With root R and company ABC this yields R\Company\ABC\ABC.add.
                    dbToken.Database = sAdvDBRoot + @"\Company\" + sCompany + @"\" + sCompany + ".add";
                    dbToken.User = sAccess[0];
                    dbToken.Id = sAccess[1];
                    dbToken.ParamSyntax = ":";
                    dbToken.DbSource = 3;
                    break;
                case "ADSOLEDB":
                    dbToken.Server = ConfigurationManager.AppSettings["AdvServerMode"].Trim();
                    // ADSOLEDB always uses the shared root, sets no ParamSyntax and uses source 2,
                    // which SwitchDbType does not map.
                    dbToken.Database = ConfigurationManager.AppSettings["AdvDBRoot"].Trim() + @"\Company\" + sCompany + @"\" + sCompany + ".add";
                    dbToken.User = sAccess[0];
                    dbToken.Id = sAccess[1];
                    dbToken.DbSource = 2;
                    break;
                case "SQL":
                    dbToken.Server = ConfigurationManager.AppSettings["SqlServer"].Trim();
                    // On SQL the database name is the company code itself.
                    dbToken.Database = sCompany;
                    dbToken.User = sAccess[0];
                    dbToken.Id = sAccess[1];
                    // SqlUser and SqlPassword, when present, override the credentials chosen
                    // above.
                    if (ConfigurationManager.AppSettings["SqlUser"] != null) dbToken.User = ConfigurationManager.AppSettings["SqlUser"];
                    if (ConfigurationManager.AppSettings["SqlPassword"] != null) dbToken.Id = ConfigurationManager.AppSettings["SqlPassword"];
                    dbToken.ParamSyntax = "@";
                    dbToken.DbSource = 1;
                    break;
                default:
                    break;
            }
            // Falls back to Log\Log.txt under the application base directory when LogFilePath is
            // missing or empty.
            dbToken.DebugFilePath = ConfigurationManager.AppSettings.AllKeys.Contains("LogFilePath") && !string.IsNullOrEmpty(ConfigurationManager.AppSettings["LogFilePath"])
                                                  ? ConfigurationManager.AppSettings["LogFilePath"].Trim()
                                                  : AppDomain.CurrentDomain.BaseDirectory + "Log\\Log.txt";
            if (DbConn == null)
                DbConn = new DbConnect();
            DbConn.OpenConnection(dbToken);
            return true;
        }

        /// <summary>
        /// It can be called when nothing is open. It always clears DbConn, so the next OpenDb
        /// creates a new DbConnect.
        /// </summary>
        protected void CloseDb()
        {
            if (DbConn != null)
                DbConn.CloseConnection();
            DbConn = null;
        }

        /// <summary>
        /// Returns null when the assembly fails to load or the type is absent, because GetType is
        /// called with throwOnError false.
        /// </summary>
        protected Type GetInstanceType(string assemblyName, string classFullName)
        {
            Type type = null;

            try
            {
                var assembly = Assembly.Load(assemblyName);
                if (assembly != null)
                    type = assembly.GetType(classFullName, false);
            }
            catch
            {
                return null;
            }
            return type;
        }
        /// <summary>
        /// Picks the alias when ShowAlias is "1" and an alias exists, then the name, then the
        /// number. For example, an empty alias and name with number E01 gives E01. Reading
        /// ClaimToken may run InitializeToken first.
        /// </summary>
        public string PreviewEmpName(string no, string name, string alias)
        {
            return ClaimToken.ShowAlias == "1" && !string.IsNullOrEmpty(alias)
                ? alias
                : (!string.IsNullOrEmpty(name) ? name : no);
        }

    }
}
