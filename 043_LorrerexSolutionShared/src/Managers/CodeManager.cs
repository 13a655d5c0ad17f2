/*
 * Looks up code tables and tracks which employee columns hold which code category. The Table
 * property lazily loads code rows for the categories in Categories. LoadCategories adds a new
 * category and reloads the whole table, and the per-category readers then filter that cached table
 * in memory. EmpCodeColumns and EmpProCodeColumns map each category to the columns that store it,
 * for IsCodeInUsed and GetEmpCodeColumName. GetStatus builds a fixed approval-status list without
 * touching the database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Managers
{
    public class CodeManager : BaseHandler
    {
        /// <summary>
        /// Set only by the constructor that takes a BaseToken and stays null otherwise. GetUsedCode
        /// passes it on to EmpManager.
        /// </summary>
        protected BaseToken Token { get; set; }
        /// <summary>
        /// Categories that Get() asks for. It grows by one each time LoadCategories sees a category
        /// it has not seen before.
        /// </summary>
        public List<string> Categories { get; set; }
        /// <summary>
        /// Category-to-column map for employee records. A category can appear more than once (EDU
        /// does), and each lookup in this class takes the first match.
        /// </summary>
        public List<CodeColumnItem> EmpCodeColumns = new List<CodeColumnItem>();
        public List<CodeColumnItem> EmpProCodeColumns = new List<CodeColumnItem>();
        private DataTable _table;

        /// <summary>
        /// The first read runs Get() with whatever Categories holds at that moment. LoadCategories
        /// overwrites the cache directly.
        /// </summary>
        public DataTable Table
        {
            get
            {
                if (_table == null)
                    _table = Get();
                return _table;
            }
            set { _table = value; }
        }

        public CodeManager(CredentialToken credentialToken) : base(credentialToken)
        {
            // Every constructor fills both column maps. InitCodeColumnList appends without
            // clearing, so calling it again would add duplicate entries.
            InitCodeColumnList();
        }


        public CodeManager(CredentialToken credentialToken, BaseToken token) : base(credentialToken)
        {
            InitCodeColumnList();
            Token = token;
        }

        public CodeManager(CredentialToken credentialToken, List<string> categories) : base(credentialToken)
        {
            InitCodeColumnList();
            Categories = categories;
        }

        protected void InitCodeColumnList()
        {
            EmpCodeColumns.Add(new CodeColumnItem()
            {
                Category = "RAC",
                Columns = new List<string> { "RACE_CODE" },
            });

            EmpCodeColumns.Add(new CodeColumnItem()
            {
                Category = "NAT",
                Columns = new List<string> { "NATIONAL_CODE" },
            });

            EmpCodeColumns.Add(new CodeColumnItem()
            {
                Category = "REL",
                Columns = new List<string> { "RELIGION_CODE" },
            });

            EmpCodeColumns.Add(new CodeColumnItem()
            {
                Category = "CTY",
                Columns = new List<string> { "CITIZEN_CODE" },
            });

            EmpCodeColumns.Add(new CodeColumnItem()
            {
                Category = "CLS",
                Columns = new List<string> { "CLASSIFICATION_CODE" },
            });

            EmpCodeColumns.Add(new CodeColumnItem()
            {
                Category = "EDU",
                Columns = new List<string> { "EDUCATION_CODE" },
            });

            EmpCodeColumns.Add(new CodeColumnItem()
            {
                Category = "BRH",
                Columns = new List<string> { "BRANCH_CODE" },
            });

            EmpCodeColumns.Add(new CodeColumnItem()
            {
                Category = "LOC",
                Columns = new List<string> { "LOCATION_CODE" },
            });

            EmpCodeColumns.Add(new CodeColumnItem()
            {
                Category = "JOB",
                Columns = new List<string> { "JOB_GRADE_CODE" },
            });

            EmpCodeColumns.Add(new CodeColumnItem()
            {
                Category = "COB",
                Columns = new List<string> { "DOBCTRY" },
            });

            EmpCodeColumns.Add(new CodeColumnItem()
            {
                Category = "LAN",
                Columns = new List<string> { "SPOKEN_1", "SPOKEN_2", "SPOKEN_3", "LANG_SPOKEN_1", "LANG_SPOKEN_2", "LANG_SPOKEN_3" },
            });

            EmpCodeColumns.Add(new CodeColumnItem()
            {
                Category = "WRI",
                Columns = new List<string> { "WRITTEN_1", "WRITTEN_2", "WRITTEN_3", "LANG_WRITTEN_1", "LANG_WRITTEN_2", "LANG_WRITTEN_3" },
            });

            EmpCodeColumns.Add(new CodeColumnItem()
            {
                Category = "CST",
                Columns = new List<string> { "COST_CENTRE_CODE" },
            });

            EmpCodeColumns.Add(new CodeColumnItem()
            {
                Category = "HOL",
                Columns = new List<string> { "WP_TYPE" },
            });

            EmpCodeColumns.Add(new CodeColumnItem()
            {
                Category = "BEF",
                Columns = new List<string> { "BENEFIT_SCHEME" },
            });

            EmpCodeColumns.Add(new CodeColumnItem()
            {
                Category = "FND",
                Columns = new List<string> { "RFUND_CODE1", "RFUND_CODE2" },
            });

            EmpCodeColumns.Add(new CodeColumnItem()
            {
                Category = "LSC",
                Columns = new List<string> { "LEAVE_SCHEME" },
            });

            EmpCodeColumns.Add(new CodeColumnItem()
            {
                Category = "DEP",
                Columns = new List<string> { "DEPARTMENT_CODE" },
            });

            EmpCodeColumns.Add(new CodeColumnItem()
            {
                Category = "CAT",
                Columns = new List<string> { "CATEGORY_CODE" },
            });

            EmpCodeColumns.Add(new CodeColumnItem()
            {
                Category = "OCU",
                Columns = new List<string> { "OCCUPATION_CODE" },
            });

            EmpCodeColumns.Add(new CodeColumnItem()
            {
                Category = "DIV",
                Columns = new List<string> { "DIVISION_CODE" },
            });

            EmpCodeColumns.Add(new CodeColumnItem()
            {
                Category = "SEC",
                Columns = new List<string> { "SECTION_CODE" },
            });

            EmpCodeColumns.Add(new CodeColumnItem()
            {
                Category = "TER",
                Columns = new List<string> { "REASON_TERMINATE_CODE" },
            });

            EmpCodeColumns.Add(new CodeColumnItem()
            {
                Category = "COM",
                Columns = new List<string> { "COMPANY_CODE" },
            });

            EmpCodeColumns.Add(new CodeColumnItem()
            {
                Category = "SOU",
                Columns = new List<string> { "SPOUSE_JOB_CODE" },
            });

            EmpCodeColumns.Add(new CodeColumnItem()
            {
                Category = "EDU",
                Columns = new List<string> { "EDUCATION_C0DE" },
            });

            EmpCodeColumns.Add(new CodeColumnItem
            {
                Category = "WGP",
                Columns = new List<string> { "WORKGROUP" }
            });


            // Entries for the second map, used by IsCodeInUsed and checked before the employee
            // map. Most pairs list a current column and an OLD_ column.
            EmpProCodeColumns.Add(new CodeColumnItem()
            {
                Category = "PRO",
                Columns = new List<string> { "CODE", "OLD_PROGRESSION" },
            });

            EmpProCodeColumns.Add(new CodeColumnItem()
            {
                Category = "CST",
                Columns = new List<string> { "COST_CENTRE", "OLD_COST_CENTRE" },
            });

            EmpProCodeColumns.Add(new CodeColumnItem()
            {
                Category = "DEP",
                Columns = new List<string> { "DEPARTMENT", "OLD_DEPARTMENT" },
            });

            EmpProCodeColumns.Add(new CodeColumnItem()
            {
                Category = "JOB",
                Columns = new List<string> { "JOBGRADE", "OLD_JOBGRADE" },
            });

            EmpProCodeColumns.Add(new CodeColumnItem()
            {
                Category = "CAT",
                Columns = new List<string> { "CATEGORY", "OLD_CATEGORY" },
            });

            EmpProCodeColumns.Add(new CodeColumnItem()
            {
                Category = "OCU",
                Columns = new List<string> { "OCCUPATION", "OLD_OCCUPATION" },
            });

            EmpProCodeColumns.Add(new CodeColumnItem()
            {
                Category = "DIV",
                Columns = new List<string> { "DIVISION", "OLD_DIVISION" },
            });

            EmpProCodeColumns.Add(new CodeColumnItem()
            {
                Category = "SEC",
                Columns = new List<string> { "SECTION", "OLD_SECTION" },
            });

            EmpProCodeColumns.Add(new CodeColumnItem()
            {
                Category = "OVL",
                Columns = new List<string> { "GRADE", "OLD_GRADE" },
            });

            EmpProCodeColumns.Add(new CodeColumnItem()
            {
                Category = "CUR",
                Columns = new List<string> { "CURRENCYCODE" },
            });

            EmpProCodeColumns.Add(new CodeColumnItem()
            {
                Category = "COM",
                Columns = new List<string> { "COMPANYCODE", "OLD_COMPANY" },
            });

            EmpProCodeColumns.Add(new CodeColumnItem()
            {
                Category = "CLS",
                Columns = new List<string> { "CLASSIFICATION_CODE" },
            });

            EmpProCodeColumns.Add(new CodeColumnItem()
            {
                Category = "SAL",
                Columns = new List<string> { "SALARY_SCALE", "OLD_SCALE" },
            });

            EmpProCodeColumns.Add(new CodeColumnItem()
            {
                Category = "LVL",
                Columns = new List<string> { "LEVEL", "JOBLEVEL" },
            });


        }

        /// <summary>
        /// A new category causes a full reload of every collected category, not just the new one.
        /// For example, Get("NAT") and then Get("REL") runs a second query that returns both NAT
        /// and REL rows. A category already in the list reuses the cached table with no query.
        /// </summary>
        protected void LoadCategories(string category)
        {
            if (Categories == null)
                Categories = new List<string>();

            if (!Categories.Contains(category))
            {
                Categories.Add(category);
                _table = Get();
            }
        }
        
        /// <summary>
        /// Asks for a fixed column list in which PCARD is renamed ALIAS. GetAlias reads that ALIAS
        /// column, and the DataView filters below rely on CATEGORY and CODE being present.
        /// </summary>
        public DataTable Get()
        {
            var codeHandler = new CodeHandler(CredentialToken);
            var codeParam = new CodeParam
            {
                Field = CodeParam.Fields.Custom,
                Query = { InCategory = Categories },
                OrderBy = CodeParam.OrderBys.Category_Code_Desc,
                Column = { CustomField = "ID, CODE, [DESC], LONG_DESC, CATEGORY, GROUP_CODE, PCARD as ALIAS "} 
            };

            return codeHandler.Get(codeParam);
        }

        /// <summary>
        /// Returns the distinct values found in one employee column, through EmpManager grouping on
        /// that column. The flow type falls back to the lower-cased module name, and rows are
        /// limited by the credential's terminated date.
        /// </summary>
        public DataTable GetUsedCode(string empColName, string codeCategory, string queryCode, string flowType = null, string company = null)
        {
            var empManager = new EmpManager(CredentialToken, Token);
            var param = new BaseQueryItem
            {
                FlowType = string.IsNullOrEmpty(flowType) ? CredentialToken.Module.ToLower() : flowType,
                Emp = new EmpItem
                {
                    CustomField = empColName,
                    CustomGroupBy = empColName,
                    CustomOrderBy = empColName,
                    Company = company,
                    TerminationDate = CredentialToken.TerminatedDate,
                },
                QueryCode = queryCode
            };

            return empManager.GetGrouping(param, codeCategory, empColName);
        }

        /// <summary>
        /// Same filtering as Get(category, notInCodes), with the rows converted to CodeEntity
        /// objects.
        /// </summary>
        public IEnumerable<CodeEntity> GetEntities(string category, List<string> notInCodes = null)
        {
            var codeTable = Get(category, notInCodes);
            return codeTable.ToCollection<CodeEntity>();
        }

        /// <summary>
        /// Builds a DataView row filter over the cached table and copies the matches into a new
        /// table. For category "NAT" with excluded codes A and B, the filter is "CATEGORY='NAT' and
        /// CODE not in ('A','B')". An empty exclusion list gives "CODE not in ('')", which removes
        /// only blank codes.
        /// </summary>
        public DataTable Get(string category, List<string> notInCodes = null)
        {
            LoadCategories(category);
            var filter = "CATEGORY='" + category + "'";
            if (notInCodes != null)
                filter += " and CODE not in ('" + string.Join("','", notInCodes) + "')";

            return new DataView(Table, filter, "", DataViewRowState.CurrentRows).ToTable();
        }

        /// <summary>
        /// Returns the trimmed value of the chosen column for the first matching row. If no row
        /// matches, it returns the code itself. The field must name a column selected in Get(),
        /// such as DESC or ALIAS.
        /// </summary>
        public string GetDescription(string category, string code, string field = "DESC")
        {
            LoadCategories(category);

            var data = new DataView(Table, "CATEGORY='" + category + "' and CODE='" + code + "'", "", DataViewRowState.CurrentRows);
            return data.Count > 0 ? data[0][field].ToString().Trim() : code;
        }

        public string GetAlias(string category, string code)
        {
            return GetDescription(category, code, "ALIAS");
        }

        /// <summary>
        /// Returns only the first column of the first entry for the category, so LAN gives
        /// "SPOKEN_1". First() throws InvalidOperationException when the category is not in the
        /// map.
        /// </summary>
        public string GetEmpCodeColumName(string category)
        {
            var empList = EmpCodeColumns.Where(emp => emp.Category == category);
            return empList.First().Columns[0];
        }

        /// <summary>
        /// Checks the second map first and returns true on a hit. It then checks the employee map,
        /// and returns false when the category has no employee mapping, even if the first check
        /// ran. For example, CUR exists only in the second map, so a miss there returns false. RAC
        /// skips the first check and depends only on the employee columns. Both handlers receive
        /// the whole column item, not just one column.
        /// </summary>
        public virtual bool IsCodeInUsed(string code, string category)
        {
            bool isCodeInUsed;

            var empProsHandler = new EmpProsHandler(CredentialToken);
            var empProList = EmpProCodeColumns.Where(empPro => empPro.Category == category);
            if (empProList.Any())
            {
                isCodeInUsed = empProsHandler.IsCodeInUsed(code, empProList.First());
                if (isCodeInUsed) return true;
            }

            var empHandler = new EmpHandler(CredentialToken);
            var empList = EmpCodeColumns.Where(emp => emp.Category == category);
            if (empList.Any())
            {
                isCodeInUsed = empHandler.IsCodeInUsed(code, empList.First());
            }
            else
            {
                return false;
            }


            return isCodeInUsed;
        }

        /// <summary>
        /// mapField is an employee column name from the map above. Only the listed columns are
        /// compared, with exact case-sensitive string equality, and any other name returns false.
        /// </summary>
        public bool MatchCode(EmpEntity emp, string code, string mapField)
        {
            switch (mapField)
            {
                case "CATEGORY_CODE":
                    if (emp.CategoryCode == code) return true;
                    break;
                case "COMPANY_CODE":
                    if (emp.CompanyCode == code) return true;
                    break;
                case "DEPARTMENT_CODE":
                    if (emp.DepartmentCode == code) return true;
                    break;
                case "SECTION_CODE":
                    if (emp.SectionCode == code) return true;
                    break;
                case "DIVISION_CODE":
                    if (emp.DivisionCode == code) return true;
                    break;
                case "BRANCH_CODE":
                    if (emp.BranchCode == code) return true;
                    break;
                case "LOCATION_CODE":
                    if (emp.LocationCode == code) return true;
                    break;
                case "COST_CENTRE_CODE":
                    if (emp.CostCentreCode == code) return true;
                    break;
                case "JOB_GRADE_CODE":
                    if (emp.JobGradeCode == code) return true;
                    break;
                case "CLASSIFICATION_CODE":
                    if (emp.ClassificationCode == code) return true;
                    break;
                case "OCCUPATION_CODE":
                    if (emp.OccupationCode == code) return true;
                    break;

            }

            return false;

        }


        /// <summary>
        /// The base order is P, A, R. Draft puts B in front, and withAll then puts a blank entry
        /// ahead of everything, so with both flags set the order is "", B, P, A, R.
        /// </summary>
        public IEnumerable<CodeEntity> GetStatus(bool withAll = false, bool draft = false)
        {
            var codes = new List<CodeEntity>
            {
                new CodeEntity
                {
                    Code = "P",
                    Description = Resource.ApprovalStatusText["P"],
                },
                new CodeEntity
                {
                    Code = "A",
                    Description = Resource.ApprovalStatusText["A"]
                },
                new CodeEntity
                {
                    Code = "R",
                    Description = Resource.ApprovalStatusText["R"]
                }
            };

            if (draft)
            {
                var codeEntity = new CodeEntity
                {
                    Code = "B",
                    Description = Resource.ApprovalStatusText["B"],
                };
                codes.Insert(0, codeEntity);
            }

            if (withAll)
            {
                var codeEntity = new CodeEntity
                {
                    Code = "",
                    Description = "",
                };
                codes.Insert(0, codeEntity);
            }

            return codes.AsEnumerable();

        }



    }
}
