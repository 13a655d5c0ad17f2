/*
 * Builds the solution-level handler base from a CredentialToken. It opens the database pointer and
 * audit identity, and reads and interprets parameter tables: audit switches, grouping fields for
 * reports, sign-in settings and single system values. The constructor must run first because
 * everything else reads CredentialToken or DbPointer. GetGrouping and GetDefaultMapFieldGrouping
 * turn parameter rows into MapFieldItem lists. The ToToken routine maps CODE rows onto attributed
 * properties. The nested Employees classes lazily load employee and code lists once per instance
 * and answer per-employee lookups from that cache.
 */
namespace Lorrerex.Solution.Shared.Handlers
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Reflection;
    using Lorrerex.Data.Helpers;
    using Lorrerex.Misc;
    using Lorrerex.Misc.Attributes;
    using Lorrerex.Misc.FastReflectionLib;
    using Lorrerex.Misc.Utils;
    using Lorrerex.Shared.Interfaces;
    using Language = Lorrerex.Solution.Language;
    using Lorrerex.Solution.Shared.Adapters;
    using Lorrerex.Solution.Shared.Entities;
    using Lorrerex.Solution.Shared.Params;
    using Lorrerex.Solution.Shared.Tokens;
    using Lorrerex.Solution.Shared.Items;
    using Lorrerex.Shared.Items;

    /// <summary>
    /// Handler base that other handlers derive from; LoadDll can hand back a differently typed
    /// handler picked at run time by HandlerAttribute.
    /// </summary>
    public class BaseHandler : Lorrerex.Shared.Handlers.BaseHandler
    {
        /// <summary>
        /// Backing fields for the lazy lookup properties below; each stays null until its property
        /// is first read and then keeps its own employee cache for the life of this handler.
        /// </summary>
        private Employees _emp;
        private EmployeeAliasName _empNameAlias;
        private EmployeeLoginId _empLoginId;
        private EmployeeDepartment _empDepartment;
        private EmployeeDepartment _empDepartmentCode;
        private EmployeeEmail _empEmail;
        /// <summary>
        /// Cache of the System module parameter table, filled on the first GetSystemParam call and
        /// reused by every later call on this instance.
        /// </summary>
        private DataTable _dtParam;

        /// <summary>
        /// Shortcut with no progress callback.
        /// </summary>
        public BaseHandler(CredentialToken credentialToken)
            : this(credentialToken, null)
        {
        }

        /// <summary>
        /// func is cast straight to Action&lt;string&gt;, so it must be null or really an
        /// Action&lt;string&gt;, or the cast throws InvalidCastException.
        /// </summary>
        public BaseHandler(CredentialToken credentialToken, Action<object> func)
        {
            this.CredentialToken = credentialToken;
            this.DbPointer = new DbPointer()
            {
                Company = credentialToken.Company,
                MCompany = credentialToken.IsRoot,
                DbType = credentialToken.DbType,
                DbUser = credentialToken.DbUser,
                DbPassword = credentialToken.DbPassword,
                AuditOff = credentialToken.AuditOff,
                Language = credentialToken.Language,
                Func = (Action<string>)func
            };

            // User and password are replaced by nulls only when both are empty; with DbUser "x"
            // and an empty password, "x" and "" are passed as they are.
            if (string.IsNullOrEmpty(this.DbPointer.DbUser) && string.IsNullOrEmpty(this.DbPointer.DbPassword))
            {
                this.DbConnToken = new DbConnToken(this.DbPointer.Company, this.DbPointer.Language,
                    this.DbPointer.AuditOff, this.DbPointer.MCompany, null, null);
            }
            else
            {
                this.DbConnToken = new DbConnToken(this.DbPointer.Company, this.DbPointer.Language,
                    this.DbPointer.AuditOff, this.DbPointer.MCompany, this.DbPointer.DbUser, this.DbPointer.DbPassword);
            }

            // Copies the caller's identity into AuditItem at construction time, so a handler built
            // from a different token overwrites these values.
            AuditItem.Module = credentialToken.Module;
            AuditItem.UserId = credentialToken.LoginId;
            AuditItem.EmpNo = credentialToken.EmpNo;
            AuditItem.Role = credentialToken.Role;
            AuditItem.Location = credentialToken.Location;
            AuditItem.Ip = credentialToken.Ip;
        }

        protected CredentialToken CredentialToken { get; set; }
        protected string Location { get; set; }

        /// <summary>
        /// Each lookup property below builds its object once per handler; the objects don't share
        /// caches, so reading EmpAliasName and EmpEmail loads the employee list twice.
        /// </summary>
        protected Employees Emp => this._emp ?? (this._emp = new Employees(this.CredentialToken));

        protected EmployeeAliasName EmpAliasName => this._empNameAlias ?? (this._empNameAlias = new EmployeeAliasName(this.CredentialToken));

        protected EmployeeLoginId EmpLoginId => this._empLoginId ?? (this._empLoginId = new EmployeeLoginId(this.CredentialToken));

        protected EmployeeDepartment EmpDepartment => this._empDepartment ?? (this._empDepartment = new EmployeeDepartment(this.CredentialToken));

        /// <summary>
        /// Built with showDescription false, so its indexer returns the raw department code, not
        /// the code description.
        /// </summary>
        protected EmployeeDepartment EmpDepartmentCode => this._empDepartmentCode ?? (this._empDepartmentCode = new EmployeeDepartment(this.CredentialToken, false));

        protected EmployeeEmail EmpEmail => this._empEmail ?? (this._empEmail = new EmployeeEmail(this.CredentialToken));

        /// <summary>
        /// The constructors never assign this property; the callback given to the constructor goes
        /// to DbPointer.Func instead.
        /// </summary>
        public Action<string> Func { get; set; }

        /// <summary>
        /// Reads parameter rows for a company, optionally narrowed by module and code, through a
        /// ParamHandler whose token carries only Company.
        /// </summary>
        protected DataTable GetParams(string company, string code = null, string module = null)
        {
            var handler = new ParamHandler(new CredentialToken() { Company = company });

            var param = new ParamParam()
            {
                Field = ParamParam.Fields.Token,
                Query =
                {
                    Module = module,
                    Code = code,
                }
            };
            var dataTable = handler.Get(param);

            return handler.Get(param);
        }

        protected override string Module()
        {
            return "Shared";
        }

        /// <summary>
        /// Audit decision for an entity. It returns null when there is no credential, or no
        /// log_record parameter row, or the switch is on but the entity has no PageTag. It returns
        /// Audit false when the switch is off. Otherwise it returns the Log flag of the tag's setup
        /// row, or the base rule when no such row exists.
        /// </summary>
        protected override System.Dynamic.ExpandoObject NeedAudit(Lorrerex.Shared.Entities.BaseEntity entity)
        {
            if (this.CredentialToken == null)
                return null;

            // Only the first row's VALUE1 is checked, and it must equal "1" after trimming; any
            // other value, such as "0" or "", turns auditing off.
            var logParam = this.GetParams(this.CredentialToken.Company, "log_record");

            if (logParam == null || logParam.Rows.Count == 0)
                return null;

            if (logParam.Rows[0]["VALUE1"].ToTrim() != "1")
            {
                dynamic model = new System.Dynamic.ExpandoObject();
                model.Audit = false;

                return model;
            }
            // Depended on the specific entity audit flag
            else
            { if (string.IsNullOrEmpty(entity.PageTag)) return null;
                // Per-page setup is looked up by the entity's PageTag.
                var adapter = new LogRecordSetupAdapter(this.DbPointer);

                var dt = adapter.Open(new LogRecordSetupParam()
                {
                    Query =
                    {
                        Tag = entity.PageTag
                    }
                });

                // Log is converted with ToBoolean; a missing setup row falls through to
                // base.NeedAudit, not to false.
                if (dt != null && dt.Rows.Count > 0)
                {
                    dynamic model = new System.Dynamic.ExpandoObject();
                    model.Audit = dt.Rows[0]["Log"].ToBoolean();

                    return model;
                }
                else
                {
                    return base.NeedAudit(entity);
                }
            }
        }

        /// <summary>
        /// Builds the default grouping list from a parameter table. The company entry COM goes
        /// first when co_version VALUE1 is "1". map_field rows for the user's language follow, or
        /// rows with no category when that language has none. The System parameters are used when
        /// dt has no such rows at all. An empty result becomes a single Department entry. A null
        /// moduleToken returns null before any work.
        /// </summary>
        public List<MapFieldItem> GetDefaultMapFieldGrouping(DataTable dt, BaseToken moduleToken)
        {
            bool flagCoVersion = false;

            if (moduleToken == null)
                return null;

            var mapFieldGrouping = new List<MapFieldItem>();

            // Row filter on CODE; only the first co_version row is read, and its VALUE1 is trimmed
            // before the "1" test.
            DataView dv = new DataView(dt, "CODE='co_version'", null, DataViewRowState.CurrentRows);
            if (dv.Count > 0)
            {
                flagCoVersion = true;
                DataTable dtCoVersion = dv.ToTable();
                if (dtCoVersion.Rows[0]["VALUE1"].ToString().Trim() == "1")
                {
                    mapFieldGrouping.Insert(0, new MapFieldItem()
                    {
                        Key = "COM", Field = "COMPANY_CODE", Description = "Company"
                    });
                }
            }

            // Rows are sorted by GROUPING. Example: co_version "1" and rows (DEPARTMENT_CODE, DEP,
            // Dept) then (COMPANY_CODE, COM, Firm) give [COM Company, DEP Dept], and the COM row
            // then renames index 0 to "Firm".
            dv = new DataView(dt, "CODE='map_field' and CATEGORY='"+CredentialToken.Language+"'", "GROUPING", DataViewRowState.CurrentRows);
            if (dv == null || dv.Count < 1)
                dv = new DataView(dt, "CODE='map_field' and (CATEGORY='' or CATEGORY is null)", "GROUPING", DataViewRowState.CurrentRows);
            
            if (dv.Count > 0)
            {
                DataTable dtmapField = dv.ToTable();
                foreach (DataRow dr in dtmapField.Rows)
                {
                    // Only a key equal to the entry at index 0 is merged, and only its Description
                    // changes when VALUE3 is non-empty; a repeated key further down the list is
                    // added again.
                    if (mapFieldGrouping.Count > 0 && mapFieldGrouping[0].Key == dr["VALUE2"].ToString().Trim())
                    {
                        if (!string.IsNullOrEmpty(dr["VALUE3"].ToString().Trim()))
                        {
                            mapFieldGrouping[0].Description = dr["VALUE3"].ToString().Trim();
                        }
                    }
                    else
                    {
                        mapFieldGrouping.Add(new MapFieldItem()
                        {
                            Field = dr["VALUE1"].ToString().Trim(),
                            Key = dr["VALUE2"].ToString().Trim(),
                            Description = dr["VALUE3"].ToString().Trim(),
                        });
                    }
                }
            } else { 
                // Fallback source: System module parameters read with the caller's full
                // credential, filtered the same way as dt.
                ParamHandler paramHandler = new ParamHandler(CredentialToken);
                DataTable dtParams = paramHandler.Get(new ParamParam
                {
                    Query =
                    {
                        Module = "System",
                    },
                    Field = ParamParam.Fields.Token
                });

                dv = new DataView(dtParams, "CODE='map_field' and CATEGORY='" + CredentialToken.Language + "'", "GROUPING", DataViewRowState.CurrentRows);
                if (dv == null || dv.Count < 1)
                    dv = new DataView(dtParams, "CODE='map_field' and (CATEGORY='' or CATEGORY is null)", "GROUPING", DataViewRowState.CurrentRows);
                
                if (dv.Count > 0)
                {
                    dtParams = dv.ToTable();
                    foreach (DataRow dr in dtParams.Rows)
                    {
                        // Unlike the first pass, rows here are added only when both VALUE1 (field)
                        // and VALUE2 (key) are non-empty after trimming.
                        if (mapFieldGrouping.Count > 0 && mapFieldGrouping[0].Key == dr["VALUE2"].ToString().Trim())
                        {
                            if (!string.IsNullOrEmpty(dr["VALUE3"].ToString().Trim()))
                            {
                                mapFieldGrouping[0].Description = dr["VALUE3"].ToString().Trim();
                            }
                        }
                        else if (!string.IsNullOrEmpty(dr["VALUE1"].ToString().Trim()) && !string.IsNullOrEmpty(dr["VALUE2"].ToString().Trim()))
                        {
                            mapFieldGrouping.Add(new MapFieldItem()
                            {
                                Field = dr["VALUE1"].ToString().Trim(),
                                Key = dr["VALUE2"].ToString().Trim(),
                                Description = dr["VALUE3"].ToString().Trim(),
                            });
                        }
                    }
                }
            }

            // An empty list is never returned; it always gets the DEPARTMENT_CODE/DEP entry.
            if (mapFieldGrouping == null || mapFieldGrouping.Count() < 1)
            {
                mapFieldGrouping.Add(new MapFieldItem()
                {
                    Field = "DEPARTMENT_CODE", Key = "DEP", Description = "Department"
                });

                return mapFieldGrouping;
            }

            return mapFieldGrouping;
        }

        /// <summary>
        /// Selects grouping entries from the token for the caller's role. The base set is
        /// uncategorised entries for the role, else role-less ones sorted by SortNo. A non-empty
        /// category replaces it with matching entries when any exist. The COM company entry may
        /// then be put first. The module argument plays no part in the result.
        /// </summary>
        public List<MapFieldItem> GetGrouping(BaseToken token, string module, string category = "",
            bool empEmpty = true)
        {
            var mapFieldGrouping = new List<MapFieldItem>();

            // With empEmpty true an "emp" role always gets an empty list; the single & still
            // evaluates both operands, giving the same result as &&.
            if (this.CredentialToken.Role == "emp" & empEmpty)
            {
                return mapFieldGrouping;
            }

            // ToList copies the matches, so later Insert calls change only this list and not
            // token.MapFieldGrouping.
            List<MapFieldItem> grouping =
                token.MapFieldGrouping.Where(g => g.Role == this.CredentialToken.Role && string.IsNullOrEmpty(g.Category))
                    .ToList();
            // Only this role-less fallback is ordered by SortNo; role-specific matches keep the
            // token's order.
            if (!grouping.Any())
                grouping = token.MapFieldGrouping
                    .Where(g => string.IsNullOrEmpty(g.Role) && string.IsNullOrEmpty(g.Category)).OrderBy(g => g.SortNo)
                    .ToList();

            // Category lookup also tries the role first, then role-less; an unmatched category
            // keeps the base set.
            if (!string.IsNullOrEmpty(category))
            {
                mapFieldGrouping =
                    token.MapFieldGrouping.Where(m => m.Category == category && m.Role == this.CredentialToken.Role)
                        .ToList();
                if (!mapFieldGrouping.Any())
                    mapFieldGrouping =
                        token.MapFieldGrouping.Where(m => m.Category == category && string.IsNullOrEmpty(m.Role))
                            .ToList();

                if (mapFieldGrouping.Any())
                    grouping = mapFieldGrouping;
            }

            // Both company steps test for an existing COM key, so at most one COM entry is added
            // at index 0, even when CoVersion and CompanyFilter are both "1".
            if (token.CoVersion == "1" && this.CredentialToken.Role != "emp")
            {
                MapFieldItem itmCompany = new MapFieldItem()
                {
                    Key = "COM", Field = "COMPANY_CODE", Description = "Company"
                };
                //Add company group by
                if (!grouping.Where(k => k.Key == itmCompany.Key).ToList().Any()) grouping.Insert(0, itmCompany);
            }

            // CompanyFilter adds COM only for the admin and hr roles, while CoVersion adds it for
            // any role but emp.
            if (token.CompanyFilter == "1" && (this.CredentialToken.Role == "admin" ||
                                               this.CredentialToken.Role ==
                                               "hr")) // need to use if credential token from solution;
            {
                MapFieldItem itmCompany = new MapFieldItem()
                {
                    Key = "COM", Field = "COMPANY_CODE", Description = "Company"
                };
                //Add company group by
                if (!grouping.Where(k => k.Key == itmCompany.Key).ToList().Any()) grouping.Insert(0, itmCompany);
            }

            return grouping;
        }

        /// <summary>
        /// Same selection as the other overload, with genre as a further level. The base set needs
        /// empty category and genre. With both category and genre given, four lookups run in order:
        /// role plus genre, role-less plus genre, role with empty genre, role-less with empty
        /// genre. The first non-empty one wins. The COM company entry rules then apply unchanged.
        /// </summary>
        public List<MapFieldItem> GetGrouping(BaseToken token, string module, string category, string genre,
            bool empEmpty = true)
        {
            var mapFieldGrouping = new List<MapFieldItem>();
            if (this.CredentialToken.Role == "emp" & empEmpty)
            {
                return mapFieldGrouping;
            }

            // This base set is not sorted; the role-less fallback keeps the token's order.
            List<MapFieldItem> grouping =
                token.MapFieldGrouping
                    .Where(g => g.Role == this.CredentialToken.Role && string.IsNullOrEmpty(g.Category) && string.IsNullOrEmpty(g.Genre))
                    .ToList();
            if (!grouping.Any())
                grouping = token.MapFieldGrouping
                    .Where(g => string.IsNullOrEmpty(g.Role) && string.IsNullOrEmpty(g.Category) && string.IsNullOrEmpty(g.Genre))
                    .ToList();

            if (!string.IsNullOrEmpty(category) && !string.IsNullOrEmpty(genre))
            {
                mapFieldGrouping =
                    token.MapFieldGrouping.Where(m => m.Category == category && m.Genre == genre && m.Role == this.CredentialToken.Role)
                        .ToList();
                if (!mapFieldGrouping.Any())
                    mapFieldGrouping =
                        token.MapFieldGrouping.Where(m => m.Category == category && m.Genre == genre && string.IsNullOrEmpty(m.Role))
                            .ToList();
                // The last two steps fall back to category entries that have no genre; entries
                // with some other genre are never used for this category.
                if (!mapFieldGrouping.Any())
                    mapFieldGrouping =
                        token.MapFieldGrouping.Where(m => m.Category == category && string.IsNullOrEmpty(m.Genre) && m.Role == this.CredentialToken.Role)
                            .ToList();
                if (!mapFieldGrouping.Any())
                    mapFieldGrouping =
                        token.MapFieldGrouping.Where(m => m.Category == category && string.IsNullOrEmpty(m.Genre) && string.IsNullOrEmpty(m.Role))
                            .ToList();

                if (mapFieldGrouping.Any())
                    grouping = mapFieldGrouping;
            }
            else if (!string.IsNullOrEmpty(category)) {
                // With a category but no genre, entries match on category and role whatever their
                // genre.
                mapFieldGrouping =
                    token.MapFieldGrouping.Where(m => m.Category == category && m.Role == this.CredentialToken.Role)
                        .ToList();
                if (!mapFieldGrouping.Any())
                    mapFieldGrouping =
                        token.MapFieldGrouping.Where(m => m.Category == category && string.IsNullOrEmpty(m.Role))
                            .ToList();

                if (mapFieldGrouping.Any())
                    grouping = mapFieldGrouping;
            }

            if (token.CoVersion == "1" && this.CredentialToken.Role != "emp")
            {
                MapFieldItem itmCompany = new MapFieldItem()
                {
                    Key = "COM", Field = "COMPANY_CODE", Description = "Company"
                };
                //Add company group by
                if (!grouping.Where(k => k.Key == itmCompany.Key).ToList().Any()) grouping.Insert(0, itmCompany);
            }

            if (token.CompanyFilter == "1" && (this.CredentialToken.Role == "admin" ||
                                               this.CredentialToken.Role ==
                                               "hr")) // need to use if credential token from solution;
            {
                MapFieldItem itmCompany = new MapFieldItem()
                {
                    Key = "COM", Field = "COMPANY_CODE", Description = "Company"
                };
                //Add company group by
                if (!grouping.Where(k => k.Key == itmCompany.Key).ToList().Any()) grouping.Insert(0, itmCompany);
            }

            return grouping;
        }

        

        /// <summary>
        /// Null or empty input does nothing; Count() walks the sequence once before the loop walks
        /// it again.
        /// </summary>
        public void PrepareRecordAudits(IEnumerable<BaseEntity> ents)
        {
            if (ents != null && ents.Count() > 0)
            {
                foreach (var item in ents)
                {
                    this.PrepareRecordAudit(item);
                }
            }
        }

        /// <summary>
        /// Stamps the caller's identity onto one entity; ent and ent.Audit must be non-null or this
        /// throws NullReferenceException.
        /// </summary>
        public void PrepareRecordAudit(BaseEntity ent)
        {
            ent.Audit.UserId = this.CredentialToken.LoginId;
            ent.Audit.EmpNo = this.CredentialToken.EmpNo;
            ent.Audit.Role = this.CredentialToken.Role;
            ent.Audit.Module = this.CredentialToken.Module;
            ent.Audit.Ip = this.CredentialToken.Ip;
            ent.Audit.Location = this.CredentialToken.Location;
        }

        /// <summary>
        /// Returns the query's Emp item, creating one only when MapFieldGrouping must be carried;
        /// if both are null the result is null.
        /// </summary>
        protected EmpItem GetEmpItem(BaseQueryItem item)
        {
            var empItem = item.Emp;
            // When item.Emp already exists, its MapFieldGrouping is overwritten in place on that
            // same object.
            if (item.MapFieldGrouping != null)
            {
                if (empItem == null)
                    empItem = new EmpItem()
                    {
                        MapFieldGrouping = item.MapFieldGrouping
                    };
                else
                    empItem.MapFieldGrouping = item.MapFieldGrouping;
            }

            return empItem;
        }

        /// <summary>
        /// Finds a handler type in the assembly named nameSpace.customKey, for example "Ns" and
        /// "Key" give "Ns.Key". The type must implement an interface named IBaseHandler and carry a
        /// HandlerAttribute whose Value equals handler. The first match is created with objs.
        /// </summary>
        public IBaseHandler GetHandler(string nameSpace, string customKey, string handler, object[] objs)
        {
           
            IBaseHandler baseHandler = null;
            Assembly dll;
            try
            {
                // Any load failure, such as a missing assembly, yields null instead of an
                // exception.
                dll = Assembly.Load( string.Format("{0}.{1}",nameSpace,customKey ));
            }
            catch (Exception)
            {
                return null;
            }
            // Errors from GetTypes or from the matched type's constructor are not caught and reach
            // the caller.
            Type[] handlerTypes = dll.GetTypes();

            foreach (Type type in handlerTypes)
            {
                // Matched by interface name only, so any interface called IBaseHandler qualifies
                // whatever its namespace.
                if (type.GetInterface("IBaseHandler") != null)
                {
                    var customKeyAttr =
                        (HandlerAttribute)
                        Attribute.GetCustomAttribute(type, typeof(HandlerAttribute));
                    if (customKeyAttr != null && customKeyAttr.Value == handler)
                    {
                        // Without objs the type needs a constructor taking one CredentialToken;
                        // otherwise Activator.CreateInstance throws MissingMethodException.
                        if (objs == null) objs = new object[] { CredentialToken };
                        baseHandler = (IBaseHandler)Activator.CreateInstance(type, objs);
                        break;
                    }
                }
            }

            return baseHandler;
        }

        /// <summary>
        /// Returns a replacement handler for the token's CustomKey when one exists, else this
        /// handler. A null token, empty CustomKey, no HandlerAttribute on this type or no match in
        /// the custom assembly all return this. The nameSpace argument, when non-empty, overrides
        /// token.NameSpace.
        /// </summary>
        public IBaseHandler LoadDll(BaseToken token, object[] objs = null, string nameSpace = null)
        {
            if (token == null) return this;
            if (string.IsNullOrEmpty(token.CustomKey)) return this;
           
            // The attribute is read from the runtime type, so a derived handler's own
            // HandlerAttribute decides which custom handler is sought.
            var attr =
                (HandlerAttribute)
                Attribute.GetCustomAttribute(this.GetType(), typeof(HandlerAttribute));
            if (attr != null)
            {
                IBaseHandler baseHandler = this.GetHandler(!string.IsNullOrEmpty(nameSpace)?nameSpace:token.NameSpace, token.CustomKey,
                    attr.Value,objs);
                if (baseHandler != null)
                    return baseHandler;                
            }

            return this;
        }

        /// <summary>
        /// Page-access check. Admins always pass. Otherwise the role's MENU_PROFILE is read from
        /// the first role row, and a user with no profile is allowed. With a profile, the page is
        /// allowed when any menu entry of that module and profile has a TAG containing tag.
        /// </summary>
        protected bool GetPage(string empNo, string role, string module, string tag)
        {
            if (CredentialToken.IsAdmin)
                return true;
            var roleParam = new RoleParam
            {
                Query =
                {
                    EmpNo = empNo,
                    Role = role,
                    Module = module
                }
            };
            var roleTable = new RoleHandler(CredentialToken).Get(roleParam);
            // Only the first role row counts; no rows means an empty profile and so access is
            // granted.
            var menuProfile = roleTable.Rows.Count > 0 ? roleTable.Rows[0]["MENU_PROFILE"].ToTrim() : string.Empty;

            if (!string.IsNullOrEmpty(menuProfile))
            {
                var menuParam = new MenuParam()
                {
                    Query = { Module = module, Profile = menuProfile }
                };

                var dt = new RoleMenuHandler(CredentialToken).Get(menuParam).AsDataView();
                // LIKE with wildcards on both sides is a substring match, so tag "Emp" also
                // matches a TAG of "EmpList".
                dt.RowFilter = "TAG like '%" + tag + "%'";
                if (dt.Count > 0)
                    return true;
                else
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Loads System module parameters as token rows and maps them onto SignInToken through the
        /// DataTable ToToken extension, not the instance ToToken method of this class.
        /// </summary>
        public SignInToken InitializeSigninToken()
        {
            #region extract param from DB
            ParamHandler handler = new ParamHandler(CredentialToken);
            var param = new ParamParam
            {
                Query =
                {
                    Module = "System"
                },
                Field = ParamParam.Fields.Token
            };

            var dtParams = handler.Get(param);
            #endregion
            SignInToken token = dtParams.ToToken<SignInToken>();
            return token;
        }

        /// <summary>
        /// Tries each decrypted candidate from Resource.AdsPText as the database password for the
        /// fixed DB user against the given company. It returns the first one for which a small
        /// employee query completes, or an empty string when every attempt throws.
        /// </summary>
        public string GetCorrectPassword(string company)
        {
            foreach (string t in Resource.AdsPText)
            {
                string tDecryptedString = EncryptUtil.AesDecrypt(t);
                var tToken = new CredentialToken()
                {
                    Company = company,
                    DbUser = "ADSSYS",
                    DbPassword = tDecryptedString
                };

                var vHandler = new EmpHandler(tToken);
                // The query asks for at most one row with two columns and an EmpNo of "NONE"; its
                // result is discarded and only whether it throws matters.
                var vParam = new EmpParam
                {
                    Query =
                {
                    EmpNo = "NONE"
                },
                    Field = EmpParam.Fields.Custom,
                    Filter =
                {
                    StartAt = 0,
                    Top = 1
                }
                };

                vParam.Column.CustomField = "EMP_NO,EMP_NAME";
                try
                {
                    // Every exception, whatever its cause, moves on to the next candidate.
                    vHandler.Get(vParam);
                    // Nothing won't throw an exception 
                    return tDecryptedString;
                }
                catch
                {
                }
            }
            return string.Empty;
        }


        /// <summary>
        /// Builds an encrypted page link. page needs at least two '/' segments and sessionId at
        /// least four characters, or indexing and Substring throw. Example: page
        /// "Leave/Apply/Index" and session "abcd1234" give pkey "1234-Apply", and the text
        /// "&amp;pkey=1234-Apply&amp;" + queryString is AES-encrypted.
        /// </summary>
        protected string GetEncryptedUrl(string page, string queryString, string sessionId)
        {
            var pages = page.Split('/');
            // The controller is the second-to-last path segment.
            var controller = pages[pages.Count() - 2];
            var pkey = sessionId.Substring(sessionId.Length - 4) + "-" + controller;

            var pQueryString = "&pkey=" + pkey + "&" + queryString;

            pQueryString = EncryptUtil.AesEncrypt(pQueryString);

            // Language "En" drops the language segment: "/{solution}/{page}?{data}" instead of
            // "/{solution}/{lang}/{page}?{data}".
            var url = CredentialToken.Language != "En"
                ? string.Format("/{0}/{1}/{2}?{3}", this.CredentialToken.SolutionName,
                    CredentialToken.Language, page, pQueryString)
                : string.Format("/{0}/{1}?{2}", this.CredentialToken.SolutionName, page, pQueryString);

            return url;
        }

        /// <summary>
        /// Same pkey and encryption as GetEncryptedUrl, but the controller is passed in and only
        /// the encrypted query string is returned.
        /// </summary>
        protected string GetEncryptedQueryString(string queryString, string controller, string sessionId)
        {
            var pkey = sessionId.Substring(sessionId.Length - 4) + "-" + controller;

            var pQueryString = "&pkey=" + pkey + "&" + queryString;

            pQueryString = EncryptUtil.AesEncrypt(pQueryString);
            return pQueryString;
        }

        /// <summary>
        /// Returns the trimmed VALUE{no} column of the first System parameter row whose CODE equals
        /// code, or an empty string when no row matches. For example no 2 reads VALUE2, so no must
        /// name an existing VALUEn column.
        /// </summary>
        public string GetSystemParam(string code, int no = 1)
        {
            // Loaded once per handler; later changes to the parameters are not seen by this
            // instance.
            if (_dtParam == null)
            {
                ParamHandler handler = new ParamHandler(CredentialToken);
                var param = new ParamParam
                {
                    Query =
                {
                    Module = "System"
                }
                };
                _dtParam = handler.Get(param);
            }
            DataView dv = new DataView(_dtParam)
            {
                RowFilter = string.Format("CODE='{0}'", code)
            };
            if (dv.Count > 0)
                return dv[0][string.Format("VALUE{0}", no)].ToTrim();
            else
                return string.Empty;
        }

        /// <summary>
        /// Translates a phrase through the Global resources for the caller's language; English
        /// callers get the text back unchanged.
        /// </summary>
        public string GetTranslate(string text)
        {
            if (CredentialToken.IsEnglish)
                return text;
            // The resource key is the text with spaces removed, so "Leave Type" looks up
            // "LeaveType"; Language must be a valid culture name or the CultureInfo constructor
            // throws.
            var translated = Language.Global.ResourceManager.GetString(text.Replace(" ", ""),
                new System.Globalization.CultureInfo(this.CredentialToken.Language));
            // A found entry replaces the whole text; a missing key leaves the original text.
            if (translated != null)
                text = text.Replace(text, translated);

            return text;
        }

        /// <summary>
        /// Fills a new T from rows keyed by CODE. T needs a public parameterless constructor.
        /// Properties without TokenAttribute, or with no matching rows, are only defaulted: null
        /// strings become "". A non-generic property takes column Index of the first matching row.
        /// A List&lt;&gt; property has one element built per row and merged into any list T's
        /// constructor made; other generic properties are left unchanged.
        /// </summary>
        public T ToToken<T>(DataTable dt)
        {
            Type type = typeof(T);
            ConstructorInfo constructor = type.GetConstructor(Type.EmptyTypes);
            T obj = (T)constructor.Invoke(null);
            foreach (PropertyInfo mi in type.GetProperties())
            {
                Type propType = mi.PropertyType;


                var tokenAttrs = mi.GetCustomAttributes(typeof(TokenAttribute), false);

                if (!tokenAttrs.Any())
                {
                    if (propType == typeof(string))
                        if (mi.GetValue(obj, null) == null) mi.SetValue(obj, "", null);
                    continue;
                }


                // The CODE filter uses the attribute's Name, and the rows come back in the table's
                // order.
                DataRow[] dra = dt.Select($"CODE='{((TokenAttribute)tokenAttrs[0]).Name}'");
                if (!dra.Any())
                {
                    if (propType == typeof(string))
                        if (mi.GetValue(obj, null) == null) mi.SetValue(obj, "", null);
                    continue;
                }

                if (dra.Any() && propType.IsGenericType)
                {
                    if (propType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        // create an List<>
                        var listh = (System.Collections.IList)Activator.CreateInstance(propType);

                        // A list already created by T's constructor is extended in place;
                        // otherwise a new empty list is used.
                        System.Collections.IList orig =
                            (System.Collections.IList)mi.GetValue(obj, null);
                        if (orig != null)
                            listh = orig;
                        Type containedType = propType.GetGenericArguments()[0];
                        // The element type needs a public parameterless constructor, invoked
                        // through FastInvoke.
                        ConstructorInfo constructorc = containedType.GetConstructor(Type.EmptyTypes);

                        bool flagInserted = false;
                        int flagLastBlanked = 0;
                        foreach (DataRow dr in dra)
                        {
                            object objChild = constructorc.FastInvoke();

                            // Each column goes to the element property whose FieldAttribute Name
                            // equals the column name, as a trimmed string or "" for DBNull; that
                            // property must accept a string or SetValue throws.
                            foreach (DataColumn dc in dt.Columns)
                            {
                                var pi = FindProperty(containedType, dc.ColumnName);
                                pi?.SetValue(objChild, dr[dc] == DBNull.Value ? string.Empty : dr[dc].ToString().Trim(), null);
                            }
                            bool flagExisted = false;
                            for (int i = 0; i <= listh.Count - 1; i++)
                            {
                                var itemInList = listh[i];
                                bool flagMatched = true;
                                foreach (PropertyInfo pInfo in containedType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                                {
                                    // Element comparison skips SortNo and treats null and "" as
                                    // equal; any other property whose ToString values differ marks
                                    // the pair as different.
                                    if (pInfo.Name == "SortNo")
                                    {
                                        continue;
                                    }
                                    else if ((pInfo.GetValue(itemInList, null) == null
                                            && pInfo.GetValue(objChild, null) == null))
                                    {
                                        continue;
                                    }

                                    else if ((pInfo.GetValue(itemInList, null) == null
                                            && pInfo.GetValue(objChild, null) != null))
                                    {
                                        if (string.IsNullOrEmpty(pInfo.GetValue(objChild,null).ToString()))
                                        {
                                            continue;
                                        }
                                    }

                                    else if ((pInfo.GetValue(itemInList, null) != null
                                            && pInfo.GetValue(objChild, null) == null))
                                    {
                                        if (string.IsNullOrEmpty(pInfo.GetValue(itemInList, null).ToString()))
                                        {
                                            continue;
                                        }
                                    }

                                    else if ((pInfo.GetValue(itemInList, null) != null
                                            && pInfo.GetValue(objChild, null) != null))
                                    {
                                        if (pInfo.GetValue(itemInList, null).ToString().Equals(pInfo.GetValue(objChild, null).ToString())) { 
                                        continue;
                                        }
                                    }

                                    flagMatched = false;

                                }
                                // A match against the list's last item counts as an existing item
                                // only after one row has already matched it; the first such match
                                // instead marks that last item for removal.
                                if (flagMatched && i == listh.Count - 1 && flagLastBlanked == 0)
                                    flagLastBlanked = 1;
                                else if (flagMatched)
                                    flagExisted = true;

                            }
                            if (!flagExisted)
                            {
                                // The marked last item is removed once, the first time a row that
                                // matched no other item arrives.
                                if (flagLastBlanked == 1)
                                {
                                    listh.RemoveAt(listh.Count - 1);
                                    flagLastBlanked = 2;
                                }
                                // Before any row matches an existing item, new elements go in just
                                // before the last one. Example: an empty list and distinct rows X,
                                // Y, Z give [X], then [Y, X], then [Y, Z, X]. Once any row
                                // matches, later new elements are appended.
                                if (!flagInserted)
                                    listh.Insert(listh.Count - 1 < 0 ? 0 : listh.Count - 1, objChild);
                                else
                                    listh.Add(objChild);
                            }
                            else
                            {
                                flagInserted = true;
                            }
                        }

                        mi.SetValue(obj, listh, null);
                    }
                }
                else
                {
                    // Index names the column read from the first matching row; SetPropertyValue
                    // does the assignment.
                    var elm = ((TokenAttribute)tokenAttrs[0]).Index;
                    mi.SetPropertyValue(dra[0][elm], obj);
                }
            }
            return obj;
        }
        /// <summary>
        /// Returns the first public property carrying a FieldAttribute with the given name, or
        /// null, which the caller skips.
        /// </summary>
        private PropertyInfo FindProperty(Type type, string propertyName)
        {
            foreach (PropertyInfo metaInfo in type.GetProperties())
            {
                Attribute[] fileds = (Attribute[])metaInfo
                    .GetCustomAttributes(typeof(FieldAttribute), false);

                if (fileds.Cast<FieldAttribute>().Any(column => column.Name == propertyName))
                {
                    return metaInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Inserts one row into the named table through a BaseAdapter on this handler's DbPointer
        /// and returns the adapter's integer result.
        /// </summary>
        public int InsertTable(string tableName, Dictionary<string, object> values)
        {
            var handler = new BaseAdapter(DbPointer) { TableName = tableName };
            var result = handler.Insert(values);
            return result;
        }

        /// <summary>
        /// Same as InsertTable but updates rows matched by conditions.
        /// </summary>
        public int UpdateTable(string tableName, Dictionary<string, object> values, Dictionary<string, object> conditions)
        {
            var handler = new BaseAdapter(DbPointer) { TableName = tableName };
            var result = handler.Update(values, conditions);
            return result;
        }

        /// <summary>
        /// Employee lookup cache for one credential. The list is loaded lazily on first indexer or
        /// Items access, or explicitly through Load or Append. Derived classes add a string indexer
        /// over the same cache. Codes and Categories keep code lists already fetched so each
        /// category is read once per instance.
        /// </summary>
        public class Employees
        {
            protected CredentialToken Credential;
            protected SignInToken SignInToken;

            protected List<CodeEntity> Codes = new List<CodeEntity>();
            protected List<string> Categories = new List<string>();

            public Employees(CredentialToken credential)
            {
                Credential = credential;
                // The field is always null at this point, so every construction builds a temporary
                // BaseHandler and reads the System sign-in parameters.
                if (SignInToken == null)
                    SignInToken = new BaseHandler(Credential).InitializeSigninToken();
            }

            /// <summary>
            /// Lookup by employee number from the cached list. A single match is returned as is.
            /// With duplicates, the first one without a TerminationDate is returned. No match, or
            /// only terminated duplicates, returns a new empty EmpEntity, never null.
            /// </summary>
            public EmpEntity this[string empNo]
            {
                get
                {
                    if (Emps == null)
                        Emps = GetEmps();

                    var foundEmps = Emps.Where(e => e.EmpNo == empNo);
                    if (foundEmps.Any())
                    {
                        if (foundEmps.Count() == 1)
                            return foundEmps.First();
                        else
                        {
                            foreach (var item in foundEmps)
                            {
                                if (!item.TerminationDate.HasValue)
                                    return item;
                            }
                        }
                    }

                    return new EmpEntity();
                }
            }

            /// <summary>
            /// Triggers the same full load as the indexer when nothing is loaded yet.
            /// </summary>
            public IEnumerable<EmpEntity> Items
            {
                get
                {
                    if (Emps == null)
                        Emps = GetEmps();
                    return Emps;
                }
            }

            /// <summary>
            /// True both before any load and after a load that found no one.
            /// </summary>
            public bool IsNull => Emps == null || !Emps.Any();

            public IEnumerable<EmpEntity> Emps;

            /// <summary>
            /// Replaces the whole cache with just the requested employees.
            /// </summary>
            public void Load(List<string> empNos, bool empField = false)
            {
                Emps = GetEmps(empNos, empField);
            }

            /// <summary>
            /// Adds one employee to the cache. If nothing is loaded yet, only this employee is
            /// loaded, not the full list. An employee already present is skipped, and a number that
            /// returns no rows leaves the cache unchanged.
            /// </summary>
            public void Append(string empNo)
            {
                if (Emps == null)
                    Load(new List<string>() { empNo });

                if (Emps.Where(e => e.EmpNo == empNo).Any()) return;

                var tmp = GetEmps(new List<string>() { empNo });
                if (tmp != null && tmp.Any())
                {
                    var lstEmps = Emps.ToList();
                    lstEmps.Add(tmp.First());
                    Emps = lstEmps;
                }
            }

            /// <summary>
            /// Reads employees, all of them when empNos is null, then sets LoginId by the
            /// configured login field. Setup employees of other companies are then appended. The
            /// TerminationDate sent is January 1 of the year before Credential.Year, so year Y
            /// gives Y-1.
            /// </summary>
            public IEnumerable<EmpEntity> GetEmps(List<string> empNos = null, bool empField = false)
            {
                var param = new EmpParam
                {
                    Field = EmpParam.Fields.Basic,
                    Query =
                    {
                        EmpField = empField,
                        TerminationDate = new DateTime(Credential.Year.ToInt()-1,1,1)
                    }
                };

                // One number is sent as EmpNo and several as InEmpNo; an empty list is sent as an
                // empty InEmpNo.
                if(empNos != null)
                {
                    if (empNos.Count == 1)
                        param.Query.EmpNo = empNos[0];
                    else
                        param.Query.InEmpNo = empNos;
                }

                var handler = new EmpHandler(Credential);
                var empLists = handler.GetEntities(param).ToList();
                // The login field comes from the sign-in token, then from the LoginIdField config
                // key, else "", which leaves LoginId as the query returned it.
                var loginIdField = SignInToken != null && !string.IsNullOrEmpty(SignInToken.LoginIdField) ? SignInToken.LoginIdField : (!string.IsNullOrEmpty(ConfigUtil.Key("LoginIdField")) ? ConfigUtil.Key("LoginIdField") : "");
                if (loginIdField != "")
                {
                   
                    foreach (var objEmp in empLists)
                    {
                        // LoginId starts as EmpNo and is replaced for NEW_IC, WIN_ID or
                        // EMAIL_AC_NO, compared without case; any other field name keeps EmpNo.
                        objEmp.LoginId = objEmp.EmpNo;
                        if (loginIdField.ToUpper() == "NEW_IC")
                            objEmp.LoginId = objEmp.NewIc;
                        else if (loginIdField.ToUpper() == "WIN_ID")
                            objEmp.LoginId = objEmp.WinId;
                        else if (loginIdField.ToUpper() == "EMAIL_AC_NO")
                            objEmp.LoginId = objEmp.EmailAddress;
                    }
                       
                }

                //--Extract Setup Employee
                var setupParam = new SetupParam
                {
                    Query =
                    {
                        InEmpNo = empNos,
                        NotEmpCompany = Credential.Company
                    },
                    OrderBy = SetupParam.OrderBys.EmpNo
                };

                // Setup rows are filtered by the same empNos, which may be null, and exclude the
                // current company.
                var setupTable = new SetupHandler(Credential).Get(setupParam);
                var setupEntity = setupTable.ToCollection<SetupEntity>(false, true, false);
                foreach (var employee in setupEntity)
                {
                    // Setup employees carry only these six values; RepEmail becomes their email
                    // address.
                    EmpEntity entity = new EmpEntity()
                    {
                        EmpNo = employee.EmpNo,
                        EmpAlias = employee.Alias,
                        EmpName = employee.EmpName,
                        CompanyCode = employee.EmpCompany,
                        EmailAddress = employee.RepEmail,
                        LoginId = employee.LoginId
                    };
                    empLists.Add(entity);
                }
                return empLists;
            }

            /// <summary>
            /// Reads codes of one category ordered by category and code descending; callers cache
            /// the result in Codes.
            /// </summary>
            public IEnumerable<CodeEntity> GetCodes(string category)
            {
                var handler = new CodeHandler(Credential);
                var param = new CodeParam
                {
                    Field = CodeParam.Fields.Basic,
                    Query =
                    {
                        Category = category
                    },
                    OrderBy = CodeParam.OrderBys.Category_Code_Desc
                };

                return handler.GetEntities(param);
            }
        }

        /// <summary>
        /// Employee display name: the alias when it is non-empty, otherwise the full name.
        /// </summary>
        public class EmployeeAliasName : Employees
        {
            public EmployeeAliasName(CredentialToken credential) : base(credential)
            {
                Credential = credential;
            }

            public new string this[string empNo] => !string.IsNullOrEmpty(base[empNo].EmpAlias) ? base[empNo].EmpAlias : base[empNo].EmpName;
        }
        /// <summary>
        /// Returns the LoginId set by GetEmps, or the empty entity's value when the number is
        /// unknown.
        /// </summary>
        public class EmployeeLoginId : Employees
        {
            public EmployeeLoginId(CredentialToken credential) : base(credential)
            {
                Credential = credential;
            }

            public new string this[string empNo] => base[empNo].LoginId;
        }

        /// <summary>
        /// Returns an employee's department description, or the plain code when showDescription is
        /// false, no description exists or no code matches.
        /// </summary>
        public class EmployeeDepartment : Employees
        {
            private bool _showDescription;
            public EmployeeDepartment(CredentialToken credential,bool showDescription=true) : base(credential)
            {
                Credential = credential;
                _showDescription = showDescription;
            }

            public new string this[string empNo]
            {
                get
                {
                    var depCode = base[empNo].DepartmentCode;
                    if(!_showDescription)
                    return depCode;
                    // DEP codes are fetched once per instance; Categories records that they were
                    // loaded.
                    if (!Categories.Contains("DEP"))
                    {
                        Codes.AddRange(GetCodes("DEP"));
                        Categories.Add("DEP");
                    }

                    // Only the first DEP code with this value is used; an empty description falls
                    // back to the code.
                    var foundCodes = Codes.Where(c => c.Code == depCode && c.Category == "DEP");
                    if (foundCodes.Any())
                        return !string.IsNullOrEmpty(foundCodes.First().Description)
                            ? foundCodes.First().Description
                            : depCode;

                    return depCode;
                }
            }
        }

        /// <summary>
        /// Same lookup as EmployeeDepartment for OCU occupation codes, but without a raw-code
        /// switch; codes are loaded before the employee is looked up.
        /// </summary>
        public class EmployeeOccupation : Employees
        {
            public EmployeeOccupation(CredentialToken credential) : base(credential)
            {
                Credential = credential;
            }

            public new string this[string empNo]
            {
                get
                {
                    if (!Categories.Contains("OCU"))
                    {
                        Codes.AddRange(GetCodes("OCU"));
                        Categories.Add("OCU");
                    }

                    var occCode = base[empNo].OccupationCode;

                    var foundCodes = Codes.Where(c => c.Code == occCode && c.Category == "OCU");
                    if (foundCodes.Any())
                        return !string.IsNullOrEmpty(foundCodes.First().Description) ? foundCodes.First().Description : occCode;

                    return occCode;
                }
            }
        }

        /// <summary>
        /// Returns the EmailAddress from the cache, which for setup employees is their RepEmail.
        /// </summary>
        public class EmployeeEmail : Employees
        {
            public EmployeeEmail(CredentialToken credential) : base(credential)
            {
                Credential = credential;
            }

            public new string this[string empNo] => base[empNo].EmailAddress;
        }
    }
}
