/*
 * Builds an organisation chart from level-1 approval records, where each row pairs an employee
 * EMP_NO with a supervisor SUP_NO, and returns it either as nested JavaScript object text
 * (GenerateJson) or as a JPEG drawn by OrgChartGenerator (GenerateChart). Rows are loaded by
 * module and by the comma-separated Company and Department filters. The top of the hierarchy is
 * found by climbing supervisor links in GetTopBoss and GetBoss, and a synthetic root labelled from
 * the company or department is placed above several top bosses. The image path runs FindBoss,
 * SetDataTblOrg or SetDataTblOrgTree, GetDataTable, optionally AddTopParent, then
 * ConvertToOrgDetailDataTable; these methods pass ChartBoss, TreeBoss and VirtualBoss to each
 * other through instance properties, so FindBoss must run before the tree builders read them.
 * GetCompany and GetDepartment supply the filter choices for the caller's role.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Text;
using Lorrerex.Misc;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

using o = OrgChartGenerator;

namespace Lorrerex.Solution.Shared.Managers
{
    /// <summary>
    /// Each instance works for one credential token, whose Role, LoginId, EmpNo and Company steer
    /// the lookups. State left by one call, such as FindBoss or GenerateChart, is read by later
    /// calls on the same instance.
    /// </summary>
    public class OrgChartManager : BaseHandler
    {
        /// <summary>
        /// Comma-separated company codes; GetSource splits them into an IN filter, and an empty
        /// value applies no company filter.
        /// </summary>
        public string Company { get; set; }
        /// <summary>
        /// Comma-separated department codes; a value containing a comma names the synthetic root
        /// "ALL" in GenerateJson and "All Departments" in FindBoss.
        /// </summary>
        public string Department { get; set; }
        /// <summary>
        /// Module code passed into every approval query; GetCodeByRole refuses to run without it,
        /// and its lowercase form is used as the flow type.
        /// </summary>
        public string CurrentModule { get; set; }
        /// <summary>
        /// Root of the chart image: an employee number or the VirtualBoss label. SetDataTblOrg sets
        /// it, AddTopParent hangs new supervisor nodes under it, and GenerateChart replaces it with
        /// the first row lacking a boss just before drawing.
        /// </summary>
        public string ChartBoss { get; set; }
        /// <summary>
        /// Comma-separated top supervisors found by FindBoss; SetDataTblOrgTree starts from this
        /// list when no boss is given or when ChartBoss is only the VirtualBoss label.
        /// </summary>
        public string TreeBoss { get; set; }
        /// <summary>
        /// Label used as the id and name of a synthetic root row. A row carrying it as EMP_NO gets
        /// its EMP_NAME as job summary and demo.jpg as static photo instead of mapped fields.
        /// </summary>
        public string VirtualBoss { get; set; }
        /// <summary>
        /// When true, AddTopParent inserts the recorded supervisors of the chart boss's direct
        /// reports; SetDataTblOrgTree applies it only when isChart is true, and GenerateJson does
        /// not use it.
        /// </summary>
        public bool AddTopParentNode { get; set; }
        /// <summary>
        /// Extra columns and labels for the chart's job summary, loaded in every constructor. Null
        /// means no mapping rows exist, which also turns off custom fields in the approval queries
        /// and ShowJobSummary in GenerateChart.
        /// </summary>
        public List<OrgChartMapField> MapFields { get; set; }
        /// <summary>
        /// Absolute folder for employee photos used by the rendered image, as opposed to the
        /// relative web paths written into the JSON text.
        /// </summary>
        public string StaticImageRootPath { get; set; }
        /// <summary>
        /// Result of SetDataTblOrg kept by GenerateChart so that GetSubLvlEmpCount can query it
        /// while sizing the image.
        /// </summary>
        o.OrgData.OrgDetailsDataTable dtOrg = null;
        o.OrgChart myOrgChart = null;

        /// <summary>
        /// The three constructors differ only in which filters they set. Each one calls
        /// GetOrgChartMapField, so every construction reads the org_chart_mapping parameters.
        /// </summary>
        public OrgChartManager(CredentialToken credentialToken,string module) : base(credentialToken)
        {
            // Photos default to relative file paths; callers switch to inline data URIs by setting
            // this after construction.
            this.OnBase64Image = false;
            this.CurrentModule = module;
            this.MapFields = this.GetOrgChartMapField();
            this.StaticImageRootPath = AppDomain.CurrentDomain.BaseDirectory + @"\images\Employee\";
        }

        /// <summary>
        /// Company and Department are read at call time by GenerateJson, FindBoss and GetSource, so
        /// they can also be assigned after construction.
        /// </summary>
        public OrgChartManager(CredentialToken credentialToken, string module, string company, string department) : base(credentialToken)
        {
            this.OnBase64Image = false;
            this.CurrentModule = module;
            this.Company = company;
            this.Department = department;
            this.MapFields = this.GetOrgChartMapField();
            this.StaticImageRootPath = AppDomain.CurrentDomain.BaseDirectory + @"\images\Employee\";
        }

        public OrgChartManager(CredentialToken credentialToken, string module, string company, string department,bool addTopParentNode) : base(credentialToken)
        {
            this.OnBase64Image = false;
            this.CurrentModule = module;
            this.Company = company;
            this.Department = department;
            this.AddTopParentNode = addTopParentNode;
            this.MapFields = this.GetOrgChartMapField();
            this.StaticImageRootPath = AppDomain.CurrentDomain.BaseDirectory + @"\images\Employee\";
        }

        #region public function -> for filter purpose
        /// <summary>
        /// Returns the company codes the caller may filter on, with the DataTable in
        /// ReturnItem.Result.
        /// </summary>
        public ReturnItem GetCompany()
        {
            return GetCodeByRole("COMPANY_CODE", "COM");
        }

        /// <summary>
        /// Returns the department codes the caller may filter on; for the "sup" and "hr" roles the
        /// list is narrowed by Company.
        /// </summary>
        public ReturnItem GetDepartment()
        {
            return GetCodeByRole("DEPARTMENT_CODE", "DEP");
        }
        #endregion

        #region private functions -> to get the department and company based on role
        /// <summary>
        /// Builds the list of company or department codes visible to the current role. "emp" gets
        /// the values found on the login employee's own records; "sup" gets the used codes matching
        /// at least one employee in the supervisor's flow; "hr" gets used codes narrowed by the
        /// query stored in its role setup. Any other role falls through and returns an empty
        /// DataTable with Success true.
        /// </summary>
        public ReturnItem GetCodeByRole(string dataColName, string codeCateogry)
        {
            // A failure result carries a null Result, so callers must check Success before casting
            // it.
            if (String.IsNullOrEmpty(this.CurrentModule))
            {
                return new ReturnItem { Result = null, Success = false, Message = "Please select the module to generate organisation chart." };
            }

            if (String.IsNullOrEmpty(this.CredentialToken.Role))
            {
                return new ReturnItem { Result = null, Success = false, Message = "Please define cridential role to generate organisation chart." };
            }

            DataTable dt = new DataTable();
            
            if (this.CredentialToken.Role == "emp")
            {
                // The employee query selects, joins, groups and orders on the same column, giving
                // one row per distinct code value for the login id.
                dt = new EmpHandler(CredentialToken).Get(new EmpParam { Field = EmpParam.Fields.Custom, GroupBy = EmpParam.GroupBys.Custom, OrderBy = EmpParam.OrderBys.Custom, Column = { CustomField = dataColName, JoinField = dataColName, CustomGroupBy = dataColName, CustomOrderBy = dataColName }, Code = new CodeItem { Category = codeCateogry }, Query = { EmpNo = this.CredentialToken.LoginId } });
            }
            else if (this.CredentialToken.Role == "sup")
            {
                // For departments the supervisor's employees are limited to the chosen companies,
                // e.g. "C1,C2" becomes ["C1","C2"]; a null Company leaves them unrestricted.
                List<string> myComList = this.Company == null ? null : this.Company.Split(',').ToList<string>();

                DataTable dtEmp = new EmpHandler(CredentialToken).GetByRole(this.CredentialToken.Role, "", new Lorrerex.Solution.Shared.Params.EmpParam
                {
                    Base = { EmpNo = this.CredentialToken.EmpNo, Module = this.CurrentModule, FlowType = this.CurrentModule.ToLower() },
                    Query = { InCompany =  codeCateogry== "DEP" ? myComList : null }
                });

                // Maps the category to the employee column that holds that code; any other
                // category leaves it empty.
                string codeType = "";
                if (codeCateogry == "COM")
                {
                    codeType = "COMPANY_CODE";
                }
                else if (codeCateogry == "DEP")
                {
                    codeType = "DEPARTMENT_CODE";
                }

                DataTable dtCode = new CodeManager(CredentialToken).GetUsedCode(codeType, codeCateogry, "", null, null);
                // Copy followed by Clear keeps the used-code schema but drops its rows, so only
                // matching codes are added back below.
                dt = dtCode.Copy();
                dt.Rows.Clear();

                foreach (DataRow dr in dtCode.Rows)
                {
                    // Keeps a code only if some employee row holds it in dataColName; for example,
                    // code "D1" is dropped when no employee has DEPARTMENT_CODE='D1'.
                    DataView dv = new DataView(dtEmp
                                                    , dataColName + "='" + dr["CODE"].ToString().Trim() + "'"
                                                    , ""
                                                    , DataViewRowState.CurrentRows);
                    if (dv.Count > 0)
                    {
                        DataRow newrow = dt.NewRow();
                        // Copies values trimmed; columns that are DBNull in the code row stay
                        // unset on the new row.
                        foreach (DataColumn c in dt.Columns)
                        {
                            if (dtCode.Columns.Contains(c.ColumnName))
                            {
                                if (dr[c.ColumnName] != DBNull.Value)
                                {
                                    newrow[c.ColumnName] = dr[c.ColumnName].ToString().Trim();
                                }
                            }
                        }
                        dt.Rows.Add(newrow);
                    }
                }
            }
            else if (this.CredentialToken.Role == "hr")
            {
                // For departments the HR list is narrowed by the raw Company string, without
                // splitting it.
                dt = new CodeManager(CredentialToken).GetUsedCode(dataColName, codeCateogry, GetQueryCode(), null, codeCateogry == "DEP" ? this.Company : null);
            }

            return new ReturnItem { Result = dt, Success = true, Message = "Result return successfully." };
        }

        /// <summary>
        /// Only the "hr" role has a stored query: the QUERY value of the first matching role-setup
        /// row. Every other role, or a missing setup row, yields "".
        /// </summary>
        public string GetQueryCode()
        {
            string query = "";
            if (this.CredentialToken.Role == "hr")
            {
                //Get Query
                DataTable dtQuery = new RoleHandler(CredentialToken).Get(new RoleParam { Query = { Module = this.CurrentModule, Flow = this.CurrentModule.ToLower(), EmpNo = this.CredentialToken.LoginId, Role = this.CredentialToken.Role } });
                if (dtQuery.Rows.Count > 0) query = dtQuery.Rows[0]["QUERY"].ToString();
            }

            return query;
        }
        #endregion

        #region private function -> create json for org chart
        /// <summary>
        /// Returns (text, success, message). On failure the text is GenerateDefaultJson's script
        /// with a single root node. On success it is the bare nested object text from
        /// getNodeString, not wrapped in a script tag or function.
        /// </summary>
        public Tuple<string, bool, string> GenerateJson()
        {
            // With both filters empty there is no scope, so no approval data is queried.
            if (string.IsNullOrEmpty(this.Company) && string.IsNullOrEmpty(this.Department))
            {
                return new Tuple<string, bool, string>(this.GenerateDefaultJson(), false, "Unable to load valid company and DEPARTMENT_CODE by current user role.");
            }
            else
            {
                EmpHandler empHandler = new EmpHandler(CredentialToken);
                DataTable dt = this.GetSource();

                // No approval rows in scope: the default single-node chart is returned with the
                // approval alert message.
                if (dt.Rows.Count < 1)
                {
                    return new Tuple<string, bool, string>(this.GenerateDefaultJson(), false, Alert.RequireApproval);
                }
                else
                {
                    StringBuilder json = new StringBuilder();
                    // Item1 is the top boss list; Item2 is true when that list reduced to one
                    // employee.
                    Tuple<string, bool> boss = this.GetTopBoss(dt);

                    if (string.IsNullOrEmpty(boss.Item1))
                    {
                        return new Tuple<string, bool, string>(this.GenerateDefaultJson(), false, "Invalid approval setup to draw chart. Unable to find boss.");
                    }
                    else
                    {
                        CodeManager codeManager = new CodeManager(CredentialToken);
                        int i = 1;
                        
                        // The root row is created from dt's schema so getNode can walk from it
                        // like any other row.
                        DataRow virtualBoss = dt.NewRow();
                        // Single boss: the root row is filled from the boss's own employee record,
                        // and getNode attaches every row whose SUP_NO equals that number. If no
                        // employee record is found, the row is still added with empty columns.
                        if (boss.Item2)
                        {
                            DataTable bossDt = empHandler.Get(new EmpParam { Field = EmpParam.Fields.Basic, Query = { EmpNo = boss.Item1 } });
                            if (bossDt.Rows.Count > 0)
                            {
                                virtualBoss["EMP_NO"] = bossDt.Rows[0]["EMP_NO"].ToString().Trim();
                                virtualBoss["EMP_NAME"] = bossDt.Rows[0]["EMP_NAME"].ToString().Trim();
                                virtualBoss["EMAIL_AC_NO"] = bossDt.Rows[0]["EMAIL_AC_NO"].ToString().Trim();
                                virtualBoss["TEL_NO"] = bossDt.Rows[0]["TEL_NO"].ToString().Trim();
                                virtualBoss["OCCUPATION_CODE"] = codeManager.GetDescription("OCU", bossDt.Rows[0]["OCCUPATION_CODE"].ToString().Trim(), "DESC");
                                virtualBoss["DEPARTMENT_CODE"] = bossDt.Rows[0]["DEPARTMENT_CODE"].ToString().Trim();
                                virtualBoss["COMPANY_CODE"] = bossDt.Rows[0]["COMPANY_CODE"].ToString().Trim();
                            }
                            dt.Rows.Add(virtualBoss);
                        }
                        else
                        {
                            // Several bosses: Company "C1" with Department "D1,D2" gives "C1-ALL",
                            // and Department "D1" gives "C1-D1". The same text fills id, name,
                            // occupation and SUP_NO of the synthetic root.
                            string virtualBossName = this.Company + "-" + (!string.IsNullOrEmpty(this.Department) && this.Department.Contains(",") ? "ALL" : this.Department);
                            virtualBoss["EMP_NO"] = virtualBossName;
                            virtualBoss["EMP_NAME"] = virtualBossName;
                            virtualBoss["OCCUPATION_CODE"] = virtualBossName;
                            // SUP_NO equals EMP_NO on this row; getNode's SUP_NO<>EMP_NO filter
                            // keeps the root from listing itself as its own child.
                            virtualBoss["SUP_NO"] = virtualBossName;
                            dt.Rows.Add(virtualBoss);

                            string[] dr = boss.Item1.Split(',');
                            bool foundBoss = false;

                            foreach (DataRow d in dt.Rows)
                            {
                                // Each EMP_NO is matched exactly against the split boss list.
                                if (dr.Contains(d["EMP_NO"].ToString().Trim()))
                                {
                                    // Rows of listed bosses are re-pointed to the synthetic root,
                                    // which makes them its children.
                                    d["SUP_NO"] = virtualBossName;
                                    foundBoss = true;
                                }
                            }

                            // When none of the bosses appears as an employee row, their records
                            // are fetched and added directly under the synthetic root, so the
                            // chart still has a second level.
                            if (!foundBoss)
                            {
                                DataTable newBoss = empHandler.Get(new EmpParam { Field = EmpParam.Fields.Basic, Query = { InEmpNo = boss.Item1.Split(',').ToList<string>() } });
                                foreach (DataRow d in newBoss.Rows)
                                {
                                    DataRow bossRow = dt.NewRow();
                                    bossRow["EMP_NO"] = d["EMP_NO"].ToString().Trim();
                                    bossRow["EMP_NAME"] = d["EMP_NAME"].ToString().Trim();
                                    bossRow["EMAIL_AC_NO"] = d["EMAIL_AC_NO"].ToString().Trim();
                                    bossRow["TEL_NO"] = d["TEL_NO"].ToString().Trim();
                                    bossRow["OCCUPATION_CODE"] = codeManager.GetDescription("OCU", d["OCCUPATION_CODE"].ToString().Trim(), "DESC");
                                    bossRow["DEPARTMENT_CODE"] = d["DEPARTMENT_CODE"].ToString().Trim();
                                    bossRow["COMPANY_CODE"] = d["COMPANY_CODE"].ToString().Trim();
                                    bossRow["SUP_NO"] = virtualBossName;
                                    dt.Rows.Add(bossRow);
                                    // AcceptChanges marks the added row as unchanged; the
                                    // CurrentRows views in getNode still include it.
                                    dt.AcceptChanges();
                                }
                            }
                        }

                        foreach (DataRow dr in dt.Rows)
                        {
                            // Replaces each row's occupation code with its "OCU" description
                            // before the rows become nodes.
                            dr["OCCUPATION_CODE"] = codeManager.GetDescription("OCU", dr["OCCUPATION_CODE"].ToString().Trim(), "DESC");
                        }

                        // The walk starts at level 1; getNode explains how the level counter
                        // advances.
                        OrgChatItem node = this.getNode(virtualBoss, i, dt);

                        json.Append(this.getNodeString(node));
                        return new Tuple<string, bool, string>(json.ToString(), true, "");
                    }
                }
            }
            
        }

        /// <summary>
        /// Emits a script that defines getJson() returning one childless node named after the
        /// synthetic root label, so the page still has a chart to draw when no data exists.
        /// </summary>
        public string GenerateDefaultJson()
        {
            // Inline mode embeds DefaultImage as a data URI; otherwise the relative placeholder
            // path is used.
            string photoPath = OnBase64Image ? "data:image/png;base64, " + DefaultImage : @"images/employee/no_image.jpg";

            StringBuilder json = new StringBuilder();
            // Uses the same label rule as GenerateJson; with Company and Department both empty the
            // label is just "-".
            string virtualBossName = this.Company + "-" + (!string.IsNullOrEmpty(this.Department) && this.Department.Contains(",") ? "ALL" : this.Department);

            json.Append(@"<script>function getJson(){");
            // Encoded once and reused for id, name and emp_name.
            string encodedBossName = JsEncode(virtualBossName);
            json.Append("var json={ id: \"" + encodedBossName + "\", name: \"" + encodedBossName + "\", data: { emp_name: '" + encodedBossName + "', occupation: '', email: '',photo:'" + JsEncode(photoPath) + "' }, children: [] }; return json;");
            json.Append("}</script>");
            return json.ToString();
        }

        /// <summary>
        /// Recursively builds the subtree under drParam by filtering the whole table for rows whose
        /// SUP_NO equals drParam's EMP_NO and differs from their own EMP_NO, so a self-supervised
        /// row is not its own child. The counter i is passed by value, so level is a running count,
        /// not depth: root 1, first child 2, that child's first child 3, and the root's second
        /// child also 3.
        /// </summary>
        public OrgChatItem getNode(DataRow drParam, int i, DataTable dtParamChild)
        {
            OrgChatItem node = this.ConvertDataRowToNode(drParam,i);

            DataTable dtChild = new DataView(dtParamChild
                                        , "SUP_NO<>EMP_NO and SUP_NO='" + drParam["EMP_NO"].ToString().Trim() + @"'"
                                        , ""
                                        , DataViewRowState.CurrentRows).ToTable();
         
            if (dtChild != null && dtChild.Rows.Count > 0)
            {
               
                List<OrgChatItem> childrenNode = new List<OrgChatItem>();

                foreach (DataRow drChild in dtChild.Rows)
                {
                    i = i + 1;
                     
                    DataTable dtNextChild = new DataView(dtParamChild
                                               , "SUP_NO='" + drChild["EMP_NO"].ToString().Trim() + "'"
                                               , "EMP_NAME"
                                               , DataViewRowState.CurrentRows).ToTable();
                    // Each child filters the full table again, so the cost grows with the number
                    // of rows times the number of nodes.
                    node.children.Add(this.getNode(drChild, i, dtParamChild));

                }                
            }
            return node;
        }

        /// <summary>
        /// When true, node photos are data URIs built from stored images; when false, they are
        /// relative web paths resolved on disk by getPhotoPath.
        /// </summary>
        public bool OnBase64Image { get; set; }
        /// <summary>
        /// Copies one row into a node with trimmed text and an empty child list. sup_no is kept on
        /// the node although getNodeString does not write it, and sup_name is left blank.
        /// </summary>
        public OrgChatItem ConvertDataRowToNode(DataRow drParam, int i)
        {

            OrgChatItem node = new OrgChatItem
            {
                id = drParam["EMP_NO"].ToString().Trim(),
                name = drParam["EMP_NAME"].ToString().Trim(),
                data = new OrgChatDataItem
                {
                    level = i.ToString(),
                    sup_no = drParam["SUP_NO"].ToString().Trim(),
                    sup_name = "",
                    occupation = drParam["OCCUPATION_CODE"].ToString().Trim(),
                    email = drParam["EMAIL_AC_NO"].ToString().Trim(),
                    contact_no = drParam["TEL_NO"].ToString().Trim(),
                    photo = OnBase64Image ? this.getBase64Image(drParam["EMP_NO"].ToTrim()) : this.getPhotoPath(drParam["EMP_NO"].ToString().Trim(), false)
                },
                children = new List<OrgChatItem>()
            };

           
            return node;
        }

        /// <summary>
        /// Writes JavaScript object text with unquoted keys rather than strict JSON. Every node
        /// ends in "]}," so sibling nodes concatenate into their parent's children array, and the
        /// root also carries the trailing comma. All values pass through JsEncode.
        /// </summary>
        public string getNodeString(OrgChatItem node)
        {
            StringBuilder json = new StringBuilder();
           
            // id is the employee number, which the chart uses to identify nodes; name is the
            // display name.
            json.Append("{id: \"" + JsEncode(node.id) + "\",");
            json.Append("name: \"" + JsEncode(node.name) + "\",");
            json.Append("data: {");
            json.Append("level: \"" + JsEncode(node.data.level) + "\",");
            json.Append("occupation: \"" + JsEncode(node.data.occupation) + "\",");
            json.Append("email: \"" + JsEncode(node.data.email) + "\",");
            json.Append("contact_no: \"" + JsEncode(node.data.contact_no) + "\",");
            json.Append("photo: \"" + JsEncode(node.data.photo) + "\",");
            json.Append("}, ");
            json.Append("children: [");
            if (node.children.Count > 0)
            {
                foreach (OrgChatItem n in node.children)
                {
                    json.Append(this.getNodeString(n));
                }
            }
            json.Append("]},");
                
            return json.ToString();
        }

        private static string JsEncode(string value)
        {
            // Null and empty both come back as "", so callers never append null.
            if (string.IsNullOrEmpty(value)) return value ?? "";
            StringBuilder sb = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (c < 0x20 || c == '"' || c == '\'' || c == '\\' || c == '<' || c == '>' || c == '&' || c == '\u2028' || c == '\u2029')
                    sb.AppendFormat("\\u{0:x4}", (int)c);
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds a data URI from the employee image returned by EmpManager, falling back to
        /// DefaultImage when that is null or empty. The prefix is fixed and includes a space after
        /// the comma.
        /// </summary>
        public string getBase64Image(string empNo)
        {
            EmpManager empManager = new EmpManager(CredentialToken);
           
            string base64Image = empManager.GetImage(empNo);

            if (String.IsNullOrEmpty(base64Image))
            {
                base64Image = DefaultImage; 
            }
            
            string photoPath = "data:image/png;base64, " + base64Image;
            return photoPath;
        }

        /// <summary>
        /// Example: empNo "E1" with login company "C1" gives "images/Employee/C1/E1.jpg", checked
        /// on disk as BaseDirectory + "images\Employee\C1\E1.jpg". A missing file triggers
        /// CreateEmpPhoto and a second check, then falls back to no_image.jpg. With isStatic the
        /// absolute StaticImageRootPath file is returned instead, or demo.jpg for the VirtualBoss
        /// label, whatever the checks found.
        /// </summary>
        public string getPhotoPath(string empNo,bool isStatic = false)
        {
            string relativeImageRootFolder = @"images/Employee/";
            string defaultImage = relativeImageRootFolder + "no_image.jpg";
            if (!string.IsNullOrEmpty(empNo))
            {
                defaultImage = relativeImageRootFolder + this.CredentialToken.Company + "/" + empNo + ".jpg";
            }
            if (!System.IO.File.Exists(System.AppDomain.CurrentDomain.BaseDirectory + defaultImage.Replace(@"/", @"\")))
            {
                EmpManager empManager = new EmpManager(CredentialToken);
                
                // Asks EmpManager to write the photo file, after which the same path is checked
                // again.
                empManager.CreateEmpPhoto(empNo);
                if (!System.IO.File.Exists(System.AppDomain.CurrentDomain.BaseDirectory + defaultImage.Replace(@"/", @"\")))
                {
                    defaultImage = relativeImageRootFolder + "no_image.jpg";
                }
                
            }
            if (isStatic)
            {
                if (empNo == VirtualBoss)
                {
                    return this.StaticImageRootPath + "demo.jpg";
                }

                // The static path uses backslashes and the login company folder, matching the
                // layout checked above.
                return this.StaticImageRootPath + this.CredentialToken.Company + @"\" + empNo + ".jpg";
            }
            return defaultImage;
             
        }
        #endregion

        #region private functions -> to get source from table
        /// <summary>
        /// Loads level-1 approval rows for CurrentModule, limited to the companies and departments
        /// in scope and, when boss is given, to that comma list's direct reports. Example: boss
        /// "S1,S2" returns rows whose SUP_NO is S1 or S2; GetDataTable repeats this to walk
        /// downward.
        /// </summary>
        public DataTable GetSource(string boss=null)
        {
            List<string> supNos = null;
            if(!string.IsNullOrEmpty(boss)) supNos = boss.Split(',').ToList<string>();

            List<string> comList = null; 
            // Each filter is applied only when its string is non-empty; otherwise the list stays
            // null.
            if (!string.IsNullOrEmpty(this.Company)) comList= this.Company.Split(',').ToList<string>();

            List<string> depList = null;
            if (!string.IsNullOrEmpty(this.Department)) depList = this.Department.Split(',').ToList<string>();

            ApprovalParam param = new ApprovalParam
            {
                Query = { Module = this.CurrentModule, Level = 1, InSupNo = supNos },
                Emp = new EmpItem { InCompany = comList, InDepartment = depList }

            };

            // The mapped columns are requested too, so ConvertToOrgDetailDataTable can read them
            // from the same rows.
            if (this.MapFields != null)
            {
                param.Emp.CustomField = this.GetCustomField();
            }

            ApprovalHandler approvalHandler = new ApprovalHandler(this.CredentialToken);
            DataTable dtApproval = approvalHandler.Get(param);

            return dtApproval;

        }

        /// <summary>
        /// Same query as GetSource but matched on EMP_NO and without company or department filters,
        /// so it finds an employee's own approval row even outside the chosen scope. A null or
        /// empty empNo leaves InEmpNo null.
        /// </summary>
        protected DataTable GetEmp(string empNo)
        {
            List<string> empList = null;
            if (!string.IsNullOrEmpty(empNo)) empList = empNo.Split(',').ToList<string>();

            ApprovalParam param = new ApprovalParam
            {
                Query = { Module = this.CurrentModule, Level = 1, InEmpNo = empList },
                Emp = new EmpItem()

            };

            if (this.MapFields != null)
            {
                param.Emp.CustomField = this.GetCustomField();
            }

            ApprovalHandler approvalHandler = new ApprovalHandler(this.CredentialToken);
            DataTable dtApproval = approvalHandler.Get(param);

            return dtApproval;
        }

        /// <summary>
        /// Joins the mapped field names in MapFields order with commas, e.g. "A" and "B" give
        /// "A,B"; null MapFields gives "".
        /// </summary>
        protected string GetCustomField()
        {
            string customField = "";
            if (this.MapFields != null)
            {
                foreach (OrgChartMapField m in this.MapFields)
                {
                    if (!string.IsNullOrEmpty(customField))
                    {
                        customField += ",";
                    }
                    customField += m.Field;
                }
            }
            return customField;
        }

        /// <summary>
        /// Reads the System module's org_chart_mapping parameters in sort order. VALUE1 is the
        /// column, VALUE2 the code category used to translate it (empty means show the raw value),
        /// and VALUE3 the label.
        /// </summary>
        public List<OrgChartMapField> GetOrgChartMapField()
        {
            List<OrgChartMapField> omf = new List<OrgChartMapField>();

            DataTable dtParam = new ParamHandler(CredentialToken).Get(new ParamParam { Query = { Module = "System", Code = "org_chart_mapping" }, OrderBy = ParamParam.OrderBys.SortNo });
            foreach (DataRow dr in dtParam.Rows)
            {
                OrgChartMapField field = new OrgChartMapField
                {
                    Field = dr["VALUE1"].ToString().Trim(),
                    Key = dr["VALUE2"].ToString().Trim(),
                    Description = dr["VALUE3"].ToString().Trim()                   

                };

                omf.Add(field);
            }

            // Returns null rather than an empty list when no rows exist; callers test for null.
            if (dtParam.Rows.Count > 0)
            {
                return omf;
            }

            return null;
        }
        #endregion

        #region private function -> to get top boss
        //Top most boss listing
        public Tuple<string, bool> GetTopBoss(DataTable dt=null)
        {
            // Collects distinct trimmed SUP_NO values in first-seen order as a comma list. One
            // distinct supervisor is returned with true; with no rows the empty string comes back
            // with true, which GenerateJson treats as failure. With several, the list is climbed
            // through the list overload, and Item2 is true only if it reduced to one.
            if (dt == null)
            {
                dt = this.GetSource();
            }

            string boss = "";
            List<string> supList = new List<string>();
            foreach (DataRow dr in dt.Rows)
            {
                if (!supList.Contains(dr["SUP_NO"].ToString().Trim()))
                {
                    supList.Add(dr["SUP_NO"].ToString().Trim());
                    if (!string.IsNullOrEmpty(boss))
                    {
                        boss += ",";
                    }
                    boss += dr["SUP_NO"].ToString().Trim();
                }               
            }

            if (supList.Count > 1)
            {
                ApprovalHandler approvalHandler = new ApprovalHandler(CredentialToken);
                DataTable dtApproval = approvalHandler.Get(new ApprovalParam
                {
                    Query = { InEmpNo = supList, Level = 1, Module = this.CurrentModule }

                });

                // Climbs from the distinct supervisors toward common ancestors.
                List<string> newSup = this.GetTopBoss(supList,dt);

                if (newSup.Count == 1)
                {                    
                    return new Tuple<string, bool>(newSup[0],true);
                }

                return new Tuple<string, bool>(string.Join(",", newSup), false);

            }
            else
            {                
                return new Tuple<string, bool>(boss, true);
            }

        }
        
        /// <summary>
        /// Calls GetBoss on the given list, then on each result in turn, while the result has more
        /// than one entry and GetBoss reports that approval rows still share a supervisor. An empty
        /// result, or a single empty entry, returns the original list unchanged.
        /// </summary>
        public List<string> GetTopBoss(List<string> boss, DataTable dtEmp)
        {
           
            List<string> newBoss = new List<string>();
            Tuple<List<string>, bool> newBossTuple=null;
            bool continueCheck;
            do
            {
                if (newBossTuple == null)
                {
                    newBossTuple = GetBoss(boss,dtEmp);
                }
                else
                {
                    newBossTuple = GetBoss(newBoss, dtEmp);
                }
              
                newBoss = newBossTuple.Item1;
                 
                // A single survivor stops the climb, and so does an unflagged result.
                continueCheck = (newBoss.Count > 1 && newBossTuple.Item2);

            } while (continueCheck);

            if (newBoss.Count < 1 ||(newBoss.Count == 1 && string.IsNullOrEmpty(newBoss[0])))
            {
                return boss;
            }
            
            return newBoss;

        }

        /// <summary>
        /// Loads the candidates' own approval rows. A candidate b is kept when some row names it as
        /// SUP_NO, or when it supervises no candidate and also does not appear as EMP_NO in dtEmp.
        /// The flag is set when more than one row names the same kept b. Example: candidates
        /// [S1,S2] with a row S2→S1 and S2 present in dtEmp: S1 is kept and S2 dropped, giving [S1]
        /// and false.
        /// </summary>
        public Tuple<List<string>,bool> GetBoss( List<string> boss, DataTable dtEmp)
        {
            DataTable dtApproval = new ApprovalHandler(CredentialToken).Get(new ApprovalParam
            {
                Query = { InEmpNo = boss, Level = 1, Module = this.CurrentModule }

            });

            List<string> newBoss = new List<string>();
            bool moreThanOneBoss = false;

            foreach (string b in boss)
            {
                DataTable dtSup = new DataView(dtApproval
                                      , "SUP_NO='" + b + "'"
                                      , ""
                                      , DataViewRowState.CurrentRows).ToTable();
                if (dtSup.Rows.Count > 0)
                {
                        // The trimmed SUP_NO is added once per candidate, however many rows name
                        // it.
                        newBoss.Add(dtSup.Rows[0]["SUP_NO"].ToString().Trim());
                        if (dtSup.Rows.Count > 1) moreThanOneBoss = true;
                }
                else
                {
                    DataTable dtEmpX = new DataView(dtEmp
                                            , "EMP_NO='" + b+ "'"
                                            , ""
                                            , DataViewRowState.CurrentRows).ToTable();
                    // A candidate outside the loaded chart data is kept as a possible top.
                    if (dtEmpX.Rows.Count < 1) newBoss.Add(b);
                }
            }

            // With one survivor that has its own approval row among the candidates, the flag is
            // cleared so the loop stops.
            if (newBoss.Count == 1 & moreThanOneBoss)
            {
                DataTable dtCount = new DataView(dtApproval
                                             , "EMP_NO='" + newBoss[0] + "'"
                                             , ""
                                             , DataViewRowState.CurrentRows).ToTable();
                if (dtCount.Rows.Count > 0)
                {
                    moreThanOneBoss = false;
                }
            }
            else if (newBoss.Count == boss.Count)
            {
                moreThanOneBoss = false;
            }

            return new Tuple<List<string>, bool>(newBoss, moreThanOneBoss);

        }
        #endregion

        #region private function -> to set data table to generate org chart
        /// <summary>
        /// Builds the drawing table for the chart image. An empty boss lets FindBoss pick the scope
        /// and makes ChartBoss the VirtualBoss label; otherwise the given boss becomes ChartBoss.
        /// The descendants of ChartBoss are gathered, a root row is added for VirtualBoss, the
        /// chart boss is hung under it, and the rows are sorted before AddTopParent and conversion.
        /// </summary>
        public o.OrgData.OrgDetailsDataTable SetDataTblOrg(string boss)
        {
            if (string.IsNullOrEmpty(boss))
            {
                this.FindBoss();
                boss = this.ChartBoss;                               
            }
            else
            {
                this.ChartBoss = boss;
            }

            // Gathers everyone below ChartBoss through repeated direct-report lookups; ChartBoss's
            // own row is not part of this result.
            DataTable dtParam = this.GetDataTable(null,-1, this.ChartBoss);

            // With no reports and no approval row of its own, the chart falls back to the tree
            // build. The first self-supervised row found there gets an empty boss so the image has
            // a root; only that first row is changed.
            if (dtParam.Rows.Count < 1)
            {
                DataTable dtEmp = this.GetEmp(boss);
                if (dtEmp.Rows.Count<1)
                {
                    o.OrgData.OrgDetailsDataTable dtTree = this.SetDataTblOrgTree(boss, true);

                    if (dtTree.Select("EmployeeId=BossEmployeeId").Count() > 0)
                    {
                        foreach (DataRow ln in dtTree.Rows)
                        {
                            if (ln["EmployeeId"].ToString().Trim() == ln["BossEmployeeId"].ToString().Trim())
                            {
                                ln["BossEmployeeId"] = "";
                                return dtTree;
                            }
                        }
                    }
                    return dtTree;
                }
            }
 
            // The VirtualBoss root takes the label employee's approval columns when such a row
            // exists, and otherwise only EMP_NO and EMP_NAME. SUP_NO is blank either way, which
            // marks it as the top.
            if (!string.IsNullOrEmpty(this.VirtualBoss))
            {
                DataRow virtualBoss = dtParam.NewRow();

                DataTable dtEmp = this.GetEmp(VirtualBoss);
                if (dtEmp.Rows.Count > 0)
                {
                    foreach (DataColumn col in dtEmp.Columns)
                    {
                        if (col.ColumnName == "SUP_NO")
                        {
                            virtualBoss["SUP_NO"] = "";
                        }
                        else
                            virtualBoss[col.ColumnName] = dtEmp.Rows[0][col.ColumnName];
                    }

                }
                else
                {
                    virtualBoss["EMP_NO"] = this.VirtualBoss;
                    virtualBoss["EMP_NAME"] = this.VirtualBoss;
                    virtualBoss["SUP_NO"] = "";
                }

                dtParam.Rows.Add(virtualBoss);
            }

            // ChartBoss's own row is fetched and added when missing, under VirtualBoss when that
            // is set, so the root connects to the reports.
            DataTable dtX = new DataView(dtParam
                                      , "EMP_NO='" + ChartBoss + "'"
                                      , ""
                                      , DataViewRowState.CurrentRows).ToTable();
            if (dtX.Rows.Count < 1)
            {
                DataTable dtEmp = this.GetEmp(boss);
                if (dtEmp.Rows.Count > 0)
                {
                    DataRow virtualBoss = dtParam.NewRow();

                    foreach (DataColumn col in dtEmp.Columns)
                    {
                        if (col.ColumnName == "SUP_NO")
                        {
                            if(string.IsNullOrEmpty(VirtualBoss))
                                virtualBoss["SUP_NO"] = "";
                            else
                                virtualBoss["SUP_NO"] = VirtualBoss;
                        }
                        else
                            virtualBoss[col.ColumnName] = dtEmp.Rows[0][col.ColumnName];
                    }


                    dtParam.Rows.Add(virtualBoss);
                }
            };

            // dt is an empty copy of dtParam's schema that receives the rewritten rows.
            DataTable dt = dtParam.Copy();
            dt.Rows.Clear();
            List<string> alliasSup = new List<string>();

            DataTable dtCount = new DataView(dtParam
                                       , "EMP_NO='" + ChartBoss + "'"
                                       , ""
                                       , DataViewRowState.CurrentRows).ToTable();
            // When ChartBoss still has no row, its direct reports are re-pointed to VirtualBoss
            // instead.
            if (dtCount.Rows.Count < 1) alliasSup.Add(ChartBoss);

            foreach (DataRow drParam in dtParam.Rows)
            {
                DataRow newRow = dt.NewRow();
                foreach (DataColumn c in dt.Columns)
                {
                    if (c.ColumnName.ToUpper() == "SUP_NO")
                    {
                        if (alliasSup.Contains(drParam["SUP_NO"].ToString().Trim()))
                            newRow[c.ColumnName] = this.VirtualBoss;
                        else
                        {
                            // The ChartBoss row itself is attached under VirtualBoss, unless it is
                            // the VirtualBoss row, which keeps its blank SUP_NO.
                            if (drParam["EMP_NO"].ToString().Trim() == ChartBoss && drParam["EMP_NO"].ToString().Trim() != this.VirtualBoss)
                            {
                                newRow[c.ColumnName] = this.VirtualBoss;
                            }
                            else
                                newRow[c.ColumnName] = drParam[c.ColumnName];
                        }
                        
                    }                        
                    else
                        newRow[c.ColumnName] = drParam[c.ColumnName];
                }
                dt.Rows.Add(newRow);

            }

            // Rows are sorted by SUP_NO then EMP_NO. CopyToDataTable throws on an empty row set,
            // hence the count checks before it.
            if (dt.Rows.Count > 0)
                dtParam = dt.Select("", "SUP_NO,EMP_NO").CopyToDataTable();
            else if (dtParam.Rows.Count > 0)
                dtParam = dtParam.Select("", "SUP_NO,EMP_NO").CopyToDataTable();

            // AddTopParent edits and appends rows on dtParam in place.
            this.AddTopParent(dtParam);

            return this.ConvertToOrgDetailDataTable(dtParam);
        }

        /// <summary>
        /// Tree-view variant that accepts a comma list of bosses. Rows of listed bosses, and
        /// reports of listed bosses that have no row, are re-pointed to VirtualBoss. AddTopParent
        /// runs only when isChart is true.
        /// </summary>
        public o.OrgData.OrgDetailsDataTable SetDataTblOrgTree(string boss, bool? isChart = null)
        {
            if (string.IsNullOrEmpty(boss))
            {
                this.FindBoss();
                boss = this.TreeBoss;
            }

            DataTable dtApproval = null;

            if (!string.IsNullOrEmpty(this.VirtualBoss))
            {
                // When the chart root is only the label, the real top bosses in TreeBoss become
                // the starting list.
                if(ChartBoss==VirtualBoss) boss = TreeBoss;
                dtApproval = this.GetDataTable(null, -1, boss);
                DataRow virtualBoss = dtApproval.NewRow();

                DataTable dtEmp = this.GetEmp(VirtualBoss);
                if (dtEmp.Rows.Count>0)
                {
                    foreach (DataColumn col in dtEmp.Columns)
                    {
                        if (col.ColumnName == "SUP_NO")
                        {
                            virtualBoss["SUP_NO"] = "";
                        }
                        else
                        {
                            virtualBoss[col.ColumnName] = dtEmp.Rows[0][col.ColumnName];
                        }
                    }
                        
                }
                else
                {
                    virtualBoss["EMP_NO"] = this.VirtualBoss;
                    virtualBoss["EMP_NAME"] = this.VirtualBoss;
                    virtualBoss["SUP_NO"] = "";
                }

                dtApproval.Rows.Add(virtualBoss);
            }
            else
            {
                dtApproval = this.GetDataTable(null, -1, boss);
            }

            // Split so that each listed boss is handled separately, e.g. "S1,S2" gives S1 and S2.
            var enmBoss = boss.Split(',').ToList<string>();

            DataTable dt = dtApproval.Copy();
            dt.Rows.Clear();
            List<string> sup = new List<string>();

            foreach (string b in enmBoss)
            {
                DataTable dtCount = new DataView(dtApproval
                                       , "EMP_NO='" + b + "'"
                                       , ""
                                       , DataViewRowState.CurrentRows).ToTable();
                // Bosses with no row of their own; their reports will hang directly under
                // VirtualBoss.
                if (dtCount.Rows.Count < 1) sup.Add(b);
            }

            foreach (DataRow drParam in dtApproval.Rows)
            {
                DataRow newRow = dt.NewRow();
                foreach (DataColumn c in dt.Columns)
                {
                    if (c.ColumnName.ToUpper() == "SUP_NO")
                    {
                        if (sup.Contains(drParam["SUP_NO"].ToString().Trim()))
                            newRow[c.ColumnName] = this.VirtualBoss;
                        else
                        {
                            // A row whose EMP_NO matches any listed boss, other than the
                            // VirtualBoss row, goes under VirtualBoss; otherwise its original
                            // SUP_NO is kept.
                            foreach (string b in enmBoss)
                            {
                                if (drParam["EMP_NO"].ToString().Trim() == b && drParam["EMP_NO"].ToString().Trim()!=this.VirtualBoss)
                                {
                                    newRow[c.ColumnName] = this.VirtualBoss;
                                    break;
                                }
                                else newRow[c.ColumnName] = drParam[c.ColumnName]; 
                            }
                             
                        }

                    }
                    else
                        newRow[c.ColumnName] = drParam[c.ColumnName];
                }
                dt.Rows.Add(newRow);

            }

            if (dt.Rows.Count > 0)
                dtApproval = dt.Select("", "SUP_NO,EMP_NO").CopyToDataTable();
            else if (dtApproval.Rows.Count > 0)
                dtApproval = dtApproval.Select("", "SUP_NO,EMP_NO").CopyToDataTable();

            // The nullable flag defaults to null, which skips AddTopParent just like false.
            if (isChart != null && isChart.ToBoolean())
            {
                this.AddTopParent(dtApproval);
            }
            return this.ConvertToOrgDetailDataTable(dtApproval);

        }

        /// <summary>
        /// Copies each row into OrgChartGenerator's details table with trimmed values and the
        /// static photo path. For ordinary rows the job summary is built from MapFields; the
        /// VirtualBoss row gets its EMP_NAME instead.
        /// </summary>
        public o.OrgData.OrgDetailsDataTable ConvertToOrgDetailDataTable(DataTable dtEmp)
        {
            o.OrgData.OrgDetailsDataTable dt = new o.OrgData.OrgDetailsDataTable();
            CodeManager codeManager = null;
            List<string> lstEmpCode = null;

            if (this.MapFields != null)
            {
                foreach (OrgChartMapField m in this.MapFields)
                {
                    if (!string.IsNullOrEmpty(m.Key))
                    {
                        if (lstEmpCode == null) lstEmpCode = new List<string>();
                        lstEmpCode.Add(m.Key);
                    }
                }

                // A single CodeManager preloaded with every mapped category serves the lookups for
                // all rows.
                if (lstEmpCode != null) codeManager = new CodeManager(this.CredentialToken, lstEmpCode);
            }

            foreach (DataRow dr in dtEmp.Rows)
            {

                // Example: label "Dept" with value "Finance", then label "Grade" with value "G1",
                // gives "Dept\nFinance\n\nGrade\nG1". A field with no Description contributes only
                // its value.
                string format = "{0}{1}";
                string jobSummary = "";

                if (this.MapFields != null && dr["EMP_NO"].ToString().Trim() != this.VirtualBoss)
                {
                    foreach (OrgChartMapField m in this.MapFields)
                    {
                        string label = string.IsNullOrEmpty(m.Description) ? "" : m.Description + "\n";
                        string info = "";
                        // Mapped columns missing from the approval rows are skipped entirely.
                        if (dtEmp.Columns.Contains(m.Field))
                        {
                            info = dr[m.Field].ToString().Trim();
                            if (!string.IsNullOrEmpty(m.Key))
                            {
                                // A field with a code category shows the category's description of
                                // the value instead of the raw code.
                                info = codeManager.GetDescription(m.Key, dr[m.Field].ToString().Trim(), "DESC");
                            }

                            if (!string.IsNullOrEmpty(jobSummary))
                            {
                                jobSummary += "\n\n";
                            }

                            if (!string.IsNullOrEmpty(info)) jobSummary += string.Format(format, label, info);
                        }
                    }                   
                }
                else if(dr["EMP_NO"].ToString().Trim() == this.VirtualBoss)
                {
                    jobSummary += dr["EMP_NAME"].ToString().Trim();
                }

                dt.AddOrgDetailsRow(
                     dr["EMP_NO"].ToString().Trim(),
                     dr["EMP_NAME"].ToString().Trim(),
                     dr["SUP_NO"].ToString().Trim(),
                     dr["OCCUPATION_CODE"].ToString().Trim(),
                     this.getPhotoPath(dr["EMP_NO"].ToString().Trim(),true).ToString(),
                     dr["DEPARTMENT_CODE"].ToString().Trim(),
                     dr["EMAIL_AC_NO"].ToString().Trim(),
                     jobSummary
                     );
            }

            return dt;

        }

        /// <summary>
        /// When enabled, takes the direct reports of ChartBoss and looks up the supervisor recorded
        /// on each report's own approval row. A supervisor missing from dtEmp is added as a node
        /// under ChartBoss from the employee records, and the report is re-pointed to that
        /// supervisor. Example: report E1 under "All Departments" whose recorded supervisor M1 has
        /// no row gains a new row M1 with SUP_NO "All Departments", and E1's SUP_NO becomes M1.
        /// </summary>
        public void AddTopParent(DataTable dtEmp)
        {
            if (this.AddTopParentNode)
            {
                DataTable dtChildBoss = new DataView(dtEmp
                                                , "SUP_NO='" + ChartBoss + @"'"
                                                , "EMP_NO"
                                                , DataViewRowState.CurrentRows).ToTable();
                List<string> empNoChild = null;


                foreach (DataRow dr in dtChildBoss.Rows)
                {
                    if (empNoChild == null) empNoChild = new List<string>();
                    empNoChild.Add(dr["EMP_NO"].ToString().Trim());
                }

                ApprovalParam param = new ApprovalParam
                {
                    Query = { Module = this.CurrentModule, Level = 1, InEmpNo = empNoChild},
                    Emp = new EmpItem()

                };

                if(this.MapFields!=null)
                {
                    param.Emp.CustomField = this.GetCustomField();
                }

                ApprovalHandler approvalHandler = new ApprovalHandler(this.CredentialToken);
                DataTable dtApproval = approvalHandler.Get(param);

                //check if empNo not has sup_no adding it to graph with sup_no as chartboss                    

                List<string> newSup = null;

                // Collects the distinct recorded supervisors so their employee records are loaded
                // in one query below.
                foreach (DataRow drApp in dtApproval.Rows)
                {
                    if (newSup == null) newSup = new List<string>();
                    if(!newSup.Contains(drApp["SUP_NO"].ToString().Trim()))
                        newSup.Add(drApp["SUP_NO"].ToString().Trim());
                }

                // Fixed identity columns plus the mapped fields, so the new supervisor rows carry
                // what ConvertToOrgDetailDataTable reads.
                string customFld = "EMP_NO,EMP_NAME,EMP_ALIAS,DEPARTMENT_CODE,COMPANY_CODE,SECTION_CODE,"+ this.GetCustomField();

                DataTable dtSupEmp = new EmpHandler(this.CredentialToken).Get(new EmpParam
                {
                    Field = EmpParam.Fields.Custom,
                    Base = { FlowType = this.CredentialToken.Module.ToLower(), Module=this.CredentialToken.Module},
                    Column = { CustomField = customFld },
                    Query = { InEmpNo = newSup }
                });

                if (dtChildBoss.Rows.Count > 0 && dtApproval.Rows.Count > 0)
                {
                    foreach (DataRow drApp in dtApproval.Rows)
                    {
                        foreach (DataRow dr in dtEmp.Rows)
                        {
                            //If emp has been searched, then create a node for his/her boss

                            if (dr["EMP_NO"].ToString().Trim() == drApp["EMP_NO"].ToString().Trim())
                            {
                                DataTable dtSup = new DataView(dtEmp
                                            , "EMP_NO='" + drApp["SUP_NO"].ToString().Trim() + @"'"
                                            , ""
                                            , DataViewRowState.CurrentRows).ToTable();
                                if (dtSup.Rows.Count < 1)
                                {
                                    DataTable dtSupRow = new DataView(dtSupEmp
                                                  , "EMP_NO='" + drApp["SUP_NO"].ToString().Trim() + @"'"
                                                  , ""
                                                  , DataViewRowState.CurrentRows).ToTable();
                                    // A supervisor with no employee record gets no node, and the
                                    // report keeps its current SUP_NO.
                                    if (dtSupRow.Rows.Count > 0)
                                    {
                                        DataRow nodeBoss = dtEmp.NewRow();
                                        foreach (DataColumn col in dtEmp.Columns)
                                        {
                                            if (col.ColumnName.ToUpper() == "SUP_NO")
                                                nodeBoss[col.ColumnName] = ChartBoss;
                                            else if (dtSupRow.Columns.Contains(col.ColumnName))
                                                nodeBoss[col.ColumnName] = dtSupRow.Rows[0][col.ColumnName];
                                        }

                                        dtEmp.Rows.Add(nodeBoss);
                                        dr["SUP_NO"] = drApp["SUP_NO"].ToString().Trim();
                                    }
                                }
                                else
                                {
                                    // The supervisor is already in the table, so only the report's
                                    // link is restored.
                                    dr["SUP_NO"] = drApp["SUP_NO"].ToString().Trim();
                                }
                                
                                // Only the first row with a matching EMP_NO is handled for each
                                // approval row.
                                break;
                            }
                        }
                    }

                    
                    if (dtEmp.Rows.Count > 0)
                        dtEmp = dtEmp.Select("", "SUP_NO,EMP_NO").CopyToDataTable();
                    
                    
                    dtEmp.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Sets TreeBoss to the top boss list of the current scope, builds the VirtualBoss label,
        /// makes that label ChartBoss and returns all three. Labels: no Department gives
        /// "&lt;company description&gt; - C1"; "D1,D2" gives "All Departments"; "D1" gives
        /// "&lt;department description&gt; - D1".
        /// </summary>
        public Tuple<string, string, string> FindBoss()
        {
            string boss = string.Empty;
            DataTable dt = this.GetSource();
            
            List<string> supNos = new List<string>();
            
            Tuple<string, bool> tuple = this.GetTopBoss(dt);
            boss = tuple.Item1;
            supNos = tuple.Item1.Split(',').ToList<string>();
           
            CodeManager codeManager = new CodeManager(CredentialToken, new List<string> { "DEP", "COM" });

            if (string.IsNullOrEmpty(this.Department))
            {
                // With no Department, the whole Company string is passed to the description
                // lookup.
                this.VirtualBoss = codeManager.GetDescription("COM", this.Company, "DESC") + " - " + this.Company;
            }
            else
            {
                if (this.Department.Contain(","))
                    this.VirtualBoss = "All Departments";
                else
                    this.VirtualBoss = codeManager.GetDescription("DEP", this.Department, "DESC") + " - " + this.Department;
            }

            this.TreeBoss = boss;
            this.ChartBoss = this.VirtualBoss;

            return new Tuple<string, string, string>(this.TreeBoss, this.ChartBoss, this.VirtualBoss);
        }

        //Construct dataset of datatable
        public DataTable GetDataTable(DataTable dtable, int iCount,string boss, DataTable dtEmp = null)
        {
            // Called with dtable null and iCount -1, this loads boss's direct reports and walks
            // downward breadth-first. During the walk the same table is both the list being read
            // and the accumulator, and Rows.Count is read again on each pass, so rows appended
            // inside the loop are visited too. The EMP_NO check stops an employee from being added
            // twice, which also ends supervisor cycles.
            try
            {

                if (dtable == null && iCount == -1)
                {
                    //main view
                    dtEmp = null;
                    dtEmp = this.GetSource(boss);
                                      
                    // dtEmp is passed both as the list to walk and as the table to fill.
                    GetDataTable(dtEmp, 0, null, dtEmp);
                }                                
                else
                {
                    for (int i = iCount; i < dtable.Rows.Count; i++)
                    {

                        // Loads the direct reports of the row being visited.
                        DataTable dtSub = this.GetSource(dtable.Rows[i]["EMP_NO"].ToString().Trim());
                        foreach (DataRow dr in dtSub.Rows)
                        {
                            DataTable dt = new DataView(dtEmp
                                                    , "EMP_NO='" + dr["EMP_NO"].ToString().Trim() + "'"
                                                    , ""
                                                    , DataViewRowState.CurrentRows).ToTable();
                            if (dt.Rows.Count < 1)
                            {
                                DataRow newRow = dtEmp.NewRow();
                                foreach (DataColumn c in dtable.Columns)
                                {
                                    if (dtSub.Columns.Contains(c.ColumnName))
                                    {
                                        newRow[c.ColumnName] = dr[c.ColumnName];
                                    }
                                }
                                dtEmp.Rows.Add(newRow);

                                // A report list with two or more rows is walked again in a nested
                                // call, which adds that level's reports through the same EMP_NO
                                // check.
                                if (dtSub.Rows.Count > 1) GetDataTable(dtSub, 0, null, dtEmp);
                            }                                                    
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is kept in ErrMsg, and whatever was gathered so far is returned.
                ErrMsg = ex.ToString();
            }

            dtEmp.Columns["EMP_NO"].DataType = typeof(System.String);
            dtEmp.Columns["SUP_NO"].DataType = typeof(System.String);
            // AcceptChanges leaves every appended row unchanged before the table is returned.
            dtEmp.AcceptChanges();
            return dtEmp;
        }
        #endregion

        /// <summary>
        /// Builds dtOrg for the given boss (an empty boss uses the scope's own top), sets colours
        /// and box size, computes the image width from the leaf count and writes a JPEG to
        /// images\org_chart.jpg under the application base directory. Returns false with ErrMsg set
        /// when drawing fails.
        /// </summary>
        public bool GenerateChart(string boss, string theme)
        {
            this.dtOrg = this.SetDataTblOrg(boss);
             
            if (this.dtOrg == null)
            {
                ErrMsg = "There is no approval setup to generate organisation chart.";                 
                return false;
            }
            else
            {              
                this.myOrgChart = new o.OrgChart(this.dtOrg);
               
                if (this.myOrgChart != null)
                {
                    this.myOrgChart.DefaultImagePath = this.StaticImageRootPath + "\\no_image.jpg";
                    // Job summaries are shown only when mapping rows exist.
                    this.myOrgChart.ShowJobSummary = (MapFields != null);
                    myOrgChart.BGColor = ColorTranslator.FromHtml("#FFFFFF");
                    myOrgChart.FontColor = Color.DarkBlue;
                    // An unknown or empty theme keeps the white background set above.
                    if (theme == "OrangeTree")
                    {
                        myOrgChart.BGColor = ColorTranslator.FromHtml("#F8F0E5");
                    }
                    else if (theme == "BlueSea")
                    {
                        myOrgChart.BGColor = ColorTranslator.FromHtml("#F3F9FB");
                    }
                    else if (theme == "GreenLeaf")
                    {
                        myOrgChart.BGColor = ColorTranslator.FromHtml("#EFFDEF");
                    }
                    else if (theme == "RedApple")
                    {
                        myOrgChart.BGColor = ColorTranslator.FromHtml("#F5E7E9");
                    }



                    //get param
                    DataTable dtParam = new ParamHandler(CredentialToken).Get(new ParamParam { Query = { Module = "System", Code = "org_chart_size" } });
                    // org_chart_size holds VALUE1 box width, VALUE2 box height and VALUE3 vertical
                    // spacing, which is passed to the renderer as text. Blank values keep the
                    // renderer defaults.
                    string boxWidth = dtParam.Rows.Count > 0 ? dtParam.Rows[0]["VALUE1"].ToString().Trim() : "";
                    string boxHeight = dtParam.Rows.Count > 0 ? dtParam.Rows[0]["VALUE2"].ToString().Trim() : "";
                    string verticalSpace = dtParam.Rows.Count > 0 ? dtParam.Rows[0]["VALUE3"].ToString().Trim() : "";
                    if (!string.IsNullOrEmpty(boxWidth)) myOrgChart.BoxWidth = Convert.ToInt32(boxWidth);
                    if (!string.IsNullOrEmpty(boxHeight)) myOrgChart.BoxHeight = Convert.ToInt32(boxHeight);

                    int width = 800;
                    int empCount = 1;
                    // Direct children of ChartBoss are the first level used for the width
                    // estimate.
                    DataTable dt = new DataView((DataTable)this.dtOrg
                                             , "BossEmployeeId ='" + ChartBoss + "'"
                                             , ""
                                             , DataViewRowState.CurrentRows).ToTable();
                    empCount = dt.Rows.Count;
                   
                    empCount = this.GetSubLvlEmpCount(dt, empCount);

                    // At least one box is assumed, so a chart with no children still gets a usable
                    // width.
                    if (empCount < 1) empCount = 1;
                    // Example: BoxWidth 150, HorizontalSpace 20, Margin 10 and 5 leaves give 170 *
                    // 5 + 20 = 870 pixels. 800 is used only if this formula gives 0.
                    int widthCal = (myOrgChart.BoxWidth + myOrgChart.HorizontalSpace) * empCount + myOrgChart.Margin + myOrgChart.Margin;

                    if (widthCal != 0)
                        width = widthCal;

                    try
                    {   
                        // Drawing starts from the first row without a boss, which after the tree
                        // building is the synthetic root; ChartBoss is overwritten with it.
                        DataRow[] drTop = this.dtOrg.Select("BossEmployeeId='' or BossEmployeeId is null");
                        if (drTop.Length > 0) ChartBoss = drTop[0]["EmployeeId"].ToString().Trim();

                        Image img = Image.FromStream(myOrgChart.GenerateOrgChart(width, -1, ChartBoss, ImageFormat.Jpeg, verticalSpace));                      

                        // The file name is fixed, so each successful call overwrites the previous
                        // image.
                        img.Save(AppDomain.CurrentDomain.BaseDirectory + @"\images\org_chart.jpg");

                    }
                    catch (Exception ex)
                    {
                        // Any failure while drawing or saving is reported through ErrMsg with the
                        // exception text.
                        ErrMsg = "Organization chart unable to generate. It might due to over limit of employee head count. " + ex.ToString();                       
                        return false;
                    }

                }
                return true;
            }
            
        }

        /// <summary>
        /// Starting from count direct children, adds c - 1 for every descendant that has c &gt; 1
        /// children and recurses, which gives the number of leaf boxes. Example: 3 children, one of
        /// them with 4 children, one of those with 2: 3 + 3 + 1 = 7 leaves.
        /// </summary>
        protected int GetSubLvlEmpCount(DataTable dtParam, int count)
        {
            int empCnt = count;
            foreach (DataRow dr in dtParam.Rows)
            {
                DataTable dt = new DataView((DataTable)this.dtOrg
                                              , "BossEmployeeId='" + dr["EmployeeId"].ToString().Trim() + @"'"
                                              , ""
                                              , DataViewRowState.CurrentRows).ToTable();
                // A node with one child does not widen its level, so only the extra children are
                // counted.
                if (dt.Rows.Count > 1) empCnt = empCnt + (dt.Rows.Count - 1);
                if (dt.Rows.Count > 0) empCnt = this.GetSubLvlEmpCount(dt, empCnt);
            }

            return empCnt;
        }

        /// <summary>
        /// Base64 image text used when an employee has no stored image, both by getBase64Image and
        /// by GenerateDefaultJson's data URI.
        /// </summary>
        private static string DefaultImage = @"/9j/4QAYRXhpZgAASUkqAAgAAAAAAAAAAAAAAP/sABFEdWNreQABAAQAAAA8AAD/4QMhaHR0cDovL25zLmFkb2JlLmNvbS94YXAvMS4wLwA8P3hwYWNrZXQgYmVnaW49Iu+7vyIgaWQ9Ilc1TTBNcENlaGlIenJlU3pOVGN6a2M5ZCI/PiA8eDp4bXBtZXRhIHhtbG5zOng9ImFkb2JlOm5zOm1ldGEvIiB4OnhtcHRrPSJBZG9iZSBYTVAgQ29yZSA1LjAtYzA2MCA2MS4xMzQzNDIsIDIwMTAvMDEvMTAtMTg6MDY6NDMgICAgICAgICI+IDxyZGY6UkRGIHhtbG5zOnJkZj0iaHR0cDovL3d3dy53My5vcmcvMTk5OS8wMi8yMi1yZGYtc3ludGF4LW5zIyI+IDxyZGY6RGVzY3JpcHRpb24gcmRmOmFib3V0PSIiIHhtbG5zOnhtcD0iaHR0cDovL25zLmFkb2JlLmNvbS94YXAvMS4wLyIgeG1sbnM6eG1wTU09Imh0dHA6Ly9ucy5hZG9iZS5jb20veGFwLzEuMC9tbS8iIHhtbG5zOnN0UmVmPSJodHRwOi8vbnMuYWRvYmUuY29tL3hhcC8xLjAvc1R5cGUvUmVzb3VyY2VSZWYjIiB4bXA6Q3JlYXRvclRvb2w9IkFkb2JlIFBob3Rvc2hvcCBDUzUiIHhtcE1NOkluc3RhbmNlSUQ9InhtcC5paWQ6RURDOEM0OTFCQzVFMTFFNjk0ODFFQThENDhGMDU5RjAiIHhtcE1NOkRvY3VtZW50SUQ9InhtcC5kaWQ6RURDOEM0OTJCQzVFMTFFNjk0ODFFQThENDhGMDU5RjAiPiA8eG1wTU06RGVyaXZlZEZyb20gc3RSZWY6aW5zdGFuY2VJRD0ieG1wLmlpZDpFREM4QzQ4RkJDNUUxMUU2OTQ4MUVBOEQ0OEYwNTlGMCIgc3RSZWY6ZG9jdW1lbnRJRD0ieG1wLmRpZDpFREM4QzQ5MEJDNUUxMUU2OTQ4MUVBOEQ0OEYwNTlGMCIvPiA8L3JkZjpEZXNjcmlwdGlvbj4gPC9yZGY6UkRGPiA8L3g6eG1wbWV0YT4gPD94cGFja2V0IGVuZD0iciI/Pv/uAA5BZG9iZQBkwAAAAAH/2wCEAAYEBAQFBAYFBQYJBgUGCQsIBgYICwwKCgsKCgwQDAwMDAwMEAwODxAPDgwTExQUExMcGxsbHB8fHx8fHx8fHx8BBwcHDQwNGBAQGBoVERUaHx8fHx8fHx8fHx8fHx8fHx8fHx8fHx8fHx8fHx8fHx8fHx8fHx8fHx8fHx8fHx8fH//AABEIAPMA0AMBEQACEQEDEQH/xAB7AAEBAQACAwEAAAAAAAAAAAAABgUEBwECAwgBAQAAAAAAAAAAAAAAAAAAAAAQAQACAQMBBQQGCAQHAAAAAAABAgMRBAUGITFBYRJRgSITcZGxMkJDoVJicpKyIzPRgnM1waLCUxQkJREBAAAAAAAAAAAAAAAAAAAAAP/aAAwDAQACEQMRAD8A/VIAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAOJueW4zazNc+5x0tHfT1a2/hjWQcG/V3B1nSMt7+cUt/wAYgCnV/B2nSct6fTS0/ZEg5u25ji9zMRg3WO1p7qa+m38M6SDmAAAAAAAAAAAAAAAAAAAAzuX53ZcZTTJPzM9o1pgr3z5z7IBG8j1Fym+mYtk+Vhnuw4/hjTznvkGYAAADR47qDk9jMRjyzkxR+Tk1tXTy8Y9wLHh+odnyUeiP6W5iNbYLT3+dZ/EDUAAAAAAAAAAAAAAAABk9Qc5XjNvEU0tusv8AapPdEfrW8gQOXLlzZbZctpvkvOtrz3zIPUAAAAAHml70vW9LTW9Z1raJ0mJjxiQXfTfPRyGL5GeYjeYo1t4euvd6o8/aDaAAAAAAAAAAAAAAB65clMWK+XJPppSs2vb2REayDrTkt/l3+9y7nJ+Ofgr+rWPu1BxgAAAAAAAfXabrNtNzj3OGdMmKfVX2T7YnymOwHZm03OPdbXFuMf3MtYtHlr4e4H1AAAAAAAAAAAAABjdW7mcPC5KxOk5rVx6+Uz6p/RWQQQAAAAAAAAALborczk4zJhtPbgyT6Y/ZvGv26goAAAAAAAAAAAAAAT3W8f8Ay8M+zPX+S4IoAAAAAAAAAFb0LH9PeT7Zx/ZYFSAAAAAAAAAAAAADE6xx+rhbW/7eSlvrn0/9QIQAAAAAAAAAFn0Pj04/cZP1s3p/hrH+IKMAAAAAAAAAAAAAGR1Rn2scTnwZMtaZclYtjxzMRa3ptFuyPcCAAAAAAAAAABb9HZtrHGRgrlrO4m173xRMeqI10idPoiAb4AAAAAAAAAAAAAOtOW3lt5yW4zzOsWvMU/crOlf0A4gAAAAAAAAAPtst3k2m7xbnHPxYrRbSPGPGPfHYDs+totWLROsTGsT5SDyAAAAAAAAAAABOuk6d/gDqiO4HkAAAAAAAAAAHZ3GzM8dtZnvnDj1+n0wDkAAAAAAAAAAAAA676g422w5LJTTTDlmcmGfD0zPd/lnsBmgAAAAAAAAA5XGcfl3+9x7bHE6WnXJaPw0j71gdl0rWlYpWNK1iIrHsiAeQAAAAAAAAAAAAcXkON2nIYPk7mnqiO2to7LVn2xIIXqDisfGb2uDFa18dscXi19NdZmYnuiPYDNAAAAAAABzuF4+nIcji2uS1q47Rab2rprEVrM9msT4gvOM4nZcdimm2pOtvv5Ldt7ae2QcwAAAAAAAAAAAAAAEv1xtZnFtt1EfctbHf/NGsfyyCRAAAAAAABTdD7X1brcbqY7MdIx1nzvOs/V6QWAAAAAAAAAAAAAAAAOJyuxjfcfm20/evX4JnwtHbWfrgHWt6Xpe1LxNb1ma2rPfEx2TAPAAAAAAAOxen+OnYcXixXjTNf+pm/et4e6NIBogAAAAAAAAAAAAAAAAkesuKw4pryOP4bZbxjy08JtpMxb/l7QS4AAAAAKDpDisO63N91m7a7aazTH7bzrMTP0aAtgAAAAAAAAAAAAAAAAAT/W3+04v9ev8AJYESAAAAACu6F/sbv96n2SCoAAAAAAAAAAAAAAAAABP9bf7Ti/16/wAlgRIAAAAAK7oX+xu/3qfZIKgAAAAAAAAAAAAAAAAGXyXUnGbHWs5PnZo/Kx9s6+c90AkeY6g3nJxGO9a4tvW3qrir2zrGsRM2nv7wZYAAAAANDh+c3XF3tOKK3xZNPmY7eOnsmO2AWHG9T8ZvdKTf5Gaez5eTs1n9m3dP2g1gAAAAAAAAAAAAeuTJjx0m+S0UpXtta0xER9MyDD5DrDjtvrTbRO6yR41+Gn8U9/ugEzyHUXKb7Wt8vy8U/lY/hr7/ABn3yDNAAAAAAAAABocfz3J7HSuHLNsUfk5Pir7vGPdIKXYdZbDNpTd0nbXn8X36fXEax9QN7Dmw5scZMN65Mc916zEx9cA9wAAAAAAAcLfc1xmx1jcZ6xkj8qvxX+qO73gnd91tnvrXZYYxx4ZMnxW/hjsj65BP7vf7zeX9e6zWyzHdFp7I+iI7I9wPgAAAAAAAAAAAAAD67bd7ra5PmbfLbFfxms6a/T7feDf2PWu7x6V3mKuevjkp8F/q+7P6AUOw6g4re6VxZorln8rJ8NtfLXsn3A0QAAAZPK9S8fsJnHr8/cR+VTwn9q3dH2gleQ6n5Xea1jJ/4+Kfy8WsTp52+8DJAAAAAAAAAAAAAAAAAAABp8f1Fyuy0rTL83FH5WX4o08p7490gqeL6q4/ezGPL/62efw3n4Zn9m3+INoEh1H1Nkvkvstjf0Y6zNcuevfaY74rPhHmCYAAAAAAAAAAAAAAAAAAAAAAABv9P9TZtpem23dpvtJmK1vPbbH7/wBXyBgAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAA//Z";
    }
}
