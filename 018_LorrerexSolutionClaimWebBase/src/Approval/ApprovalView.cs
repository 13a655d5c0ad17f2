/*
 * Data side of the approval setup screen. Most methods read the header selection that the page
 * placed in ApprovalContext.Current["sHeaderControl"], build an ApprovalItem from it, and pass it
 * to ApprovalManager for per-employee rows or ApprovalGroupManager for groups. Results are wrapped
 * in DataViews. Per-employee methods take the claim token from session, while group methods get it
 * from BaseHandler. Validation failures are reported through ErrMsg, which ApprovalController
 * copies into the context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using Lorrerex.Misc;

using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params.Querys;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Shared;
using Lorrerex.Solution.Web.Base;
using Lorrerex.Solution.Web.Base.Approval;

using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Business.Handlers;
using BaseHandler = Lorrerex.Solution.Claim.Business.Handlers.BaseHandler;

namespace Lorrerex.Solution.Claim.Web.Base.Approval
{
    public class ApprovalView : ApprovalViewBasePage
    {
        /// <summary>
        /// Overwritten by every method that reads the header control, so it holds whichever
        /// selection was read last.
        /// </summary>
        HeaderControlValue _hcv;

        /// <summary>
        /// Direct cast of the session entry: a missing entry gives null, and an entry of another
        /// type throws InvalidCastException.
        /// </summary>
        public ClaimToken ClaimToken { get { return (ClaimToken)(Session["ClaimToken"]); } }

        /// <summary>
        /// Builds an ID/NAME table from the "_AG" codes. NAME is "CODE (DESC)", or CODE alone when
        /// DESC is blank; for example, code "A1" with description "Managers" gives "A1 (Managers)".
        /// </summary>
        public DataView GetProfile()
        {
            DataTable dt = new DataTable();
            DataColumn dcId = new DataColumn("ID", typeof(string));
            DataColumn dcName = new DataColumn("NAME", typeof(string));
            dt.Columns.Add(dcId);
            dt.Columns.Add(dcName);

            CodeManager _codemgr = new CodeManager(Credential);

            DataTable dtProfiles = _codemgr.Get("_AG");

            // The loop below iterates dtProfiles.Rows, which follows table order rather than this
            // view's sort, and the returned view has no sort of its own.
            dtProfiles.DefaultView.Sort = "CODE";

            foreach (DataRow dr in dtProfiles.Rows)
            {
                string name = dr["DESC"].ToTrim() == "" ? dr["CODE"].ToTrim() : dr["CODE"].ToTrim() + " (" + dr["DESC"].ToTrim() + ")";

                DataRow _dr = dt.NewRow();
                _dr["ID"] = dr["CODE"].ToTrim();
                _dr["NAME"] = name;
                dt.Rows.Add(_dr);

            }

            return new DataView(dt);
        }
        
        /// <summary>
        /// Returns null unless template items are supplied. Otherwise it queries per-employee setup
        /// limited to the selected category. The role query code comes from the credential's role
        /// and the chosen flow type. Results are sorted by EMP_NO.
        /// </summary>
        public DataView ReturnView(CredentialToken credential, TemplateControlItem[] itmProperties)
        {
            if (itmProperties != null && itmProperties.Any())
            {
                _hcv = (HeaderControlValue)ApprovalContext.Current["sHeaderControl"];

                ApprovalItem _setupInfo = new ApprovalItem()
                {
                    FlowType = _hcv.FlowType,
                    Category = _hcv.Category,
                    Query = ((BaseToken)ClaimToken).Role.GetRoleQueryCode(credential.Role, _hcv.FlowType),
                    CategoryOnly = true,
                };

                if (ClaimToken.RangeApproval2) _setupInfo.Range = _hcv.Range;

                // These column names are handed to GetSetup1 together with the filter, employee
                // search and supervisor search from the header.
                List<string> scols = new List<string>() { "ID", "EMP_NO", "EMP_NAME", "EMP_ALIAS", "BENEFIT_SCHEME" };
                

                DataTable dtReturn = (new ApprovalManager(credential, ClaimToken)).GetSetup1(_setupInfo, scols, _hcv.FilterItem, _hcv.EmpSearch, _hcv.SupSearch);

                DataView ret = new DataView(dtReturn);
                ret.Sort = "EMP_NO";

                return ret;
            }
            return null;
        }

        /// <summary>
        /// Group counterpart of ReturnView. It uses BaseHandler's claim token and its
        /// ApprovalGroup, gets the role query from a new Role instance, and sorts by CODE.
        /// </summary>
        public DataView ReturnGroupView(CredentialToken credential, TemplateControlItem[] itmProperties)
        {
            if (itmProperties != null && itmProperties.Any())
            {
                _hcv = (HeaderControlValue)ApprovalContext.Current["sHeaderControl"];

                var _sys = (new BaseHandler(credential)).ClaimToken;

                ApprovalItem _setupInfo = new ApprovalItem()
                {
                    FlowType = _hcv.FlowType,
                    Category = _hcv.Category,
                    Query = (new Lorrerex.Solution.Shared.Items.Role()).GetRoleQueryCode(credential.Role, _hcv.FlowType),
                };

                DataTable dtReturn = (new ApprovalGroupManager(credential, _sys, _sys.ApprovalGroup)).GetSetup(_setupInfo);

                
                DataView ret = new DataView(dtReturn);
                ret.Sort = "CODE";

                return ret;
            }
            return null;
        }

        public DataTable GetLeaveCodeDataTable(CredentialToken credential)
        {
            return null;
        }

        /// <summary>
        /// Codes are fetched for the given category with company code fixed to "_Blank" and ordered
        /// by CodeSorting2.
        /// </summary>
        public DataView GetDropDownData(CredentialToken credential, string category, string field = null)
        {
            var ret = new DataTable();

            Lorrerex.Solution.Shared.Params.CodeParam _params = new Lorrerex.Solution.Shared.Params.CodeParam();
            var _codeHandler = new Lorrerex.Solution.Shared.Handlers.CodeHandler(credential);

            string _category;
            string _field;

            _category = category;
            _field = field;
            _params.Query.Category = category;
            _params.Query.CompanyCode = "_Blank";
            _params.OrderBy = CodeParam.OrderBys.CodeSorting2;
            ret = _codeHandler.Get(_params);

            return new DataView(ret);
        }

        /// <summary>
        /// Saves the grid through ApprovalManager, passing both the source flow type and category
        /// and the target ToFlowType and ToCategories. Exceptions from the manager propagate;
        /// otherwise the method returns true.
        /// </summary>
        public bool SaveData(CredentialToken credential, DataView dv)
        {
            _hcv = (HeaderControlValue)ApprovalContext.Current["sHeaderControl"];

            ApprovalItem _setupInfo = new ApprovalItem()
            {
                FlowType = _hcv.FlowType,
                Category = _hcv.Category,
                ToFlowType = _hcv.ToFlowType,
                ToCategories = _hcv.ToCategories
            };

            if (ClaimToken.RangeApproval2) _setupInfo.Range = _hcv.Range;

            var _am = new ApprovalManager(credential, ClaimToken);
            _am.Save(dv.ToTable(), _setupInfo);

            // On the "SQL" database type only, each changed row also updates that employee's
            // benefit scheme.
            if (credential.DbType == "SQL")
            {
                //Update the employee benefit scheme of changed rows
                DataTable _dt = dv.ToTable();
                foreach (DataRow _dtr1 in _dt.Rows)
                {
                    // IS_CHANGED must exist as a column. Its value is compared as trimmed text
                    // "1", and a DBNull value becomes an empty string, so that row is skipped.
                    if (_dtr1["IS_CHANGED"].ToString().Trim().Equals("1")) //CHANGED vAL
                    {
                        string empNo = _dtr1["EMP_NO"].ToTrim();

                        // Without an EMPLOYEE_BENEFIT_SCHEME column, changed rows update nothing
                        // beyond the approval save.
                        if (_dt.Columns.Contains("EMPLOYEE_BENEFIT_SCHEME"))
                        {
                            var _bsMgr = new Lorrerex.Solution.Claim.Business.Managers.BenefitSchemeManager(Credential);
                            _bsMgr.UpdateBenefitSchemeEmp(empNo, _dtr1["EMPLOYEE_BENEFIT_SCHEME"].ToTrim());
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Group save carries only flow type and category from the header; there are no target
        /// fields or range.
        /// </summary>
        public bool SaveGroupData(CredentialToken credential, DataView dv)
        {
            var _sys = (new BaseHandler(credential)).ClaimToken;

            _hcv = (HeaderControlValue)ApprovalContext.Current["sHeaderControl"];

            ApprovalItem _setupInfo = new ApprovalItem()
            {
                FlowType = _hcv.FlowType,
                Category = _hcv.Category
            };

            var _agm = new ApprovalGroupManager(credential, _sys, _sys.ApprovalGroup);
            _agm.Save(dv.ToTable(), _setupInfo);

            return true;
        }

        public bool InitializeSup(CredentialToken credential, string fromMapCode, string toMapCode, bool newEmpOnly)
        {
            return false;
        }

        public DataTable ReadXml(CredentialToken credential, string request)
        {
            return (new ApprovalManager(credential, ClaimToken)).ReadXml(request);
        }

        /// <summary>
        /// Runs the manager's validation against the selected flow type and category. On failure it
        /// copies the manager's ErrMsg so ApprovalController can report it.
        /// </summary>
        public bool Validate(CredentialToken credential, DataView dv)
        {
            _hcv = (HeaderControlValue)ApprovalContext.Current["sHeaderControl"];

            ApprovalItem _setupInfo = new ApprovalItem()
            {
                FlowType = _hcv.FlowType,
                Category = _hcv.Category
            };

            var _am = new ApprovalManager(credential, ClaimToken);
            if (!_am.Validate(dv.ToTable(), _setupInfo))
            {
                ErrMsg = _am.ErrMsg;
                return false;
            }

            return true;
        }

        
        /// <summary>
        /// Asks BaseHandler for the "approval" grouping of the "Claim" module using the current
        /// claim token.
        /// </summary>
        public List<MapFieldItem> GetGrouping(CredentialToken credential)
        {
            var _bh = new BaseHandler(credential);
            var _sys = _bh.ClaimToken;
            return _bh.GetGrouping(_sys, "Claim", "approval", true);
        }
    }
}
