/*
 * Loads approval setup rows and code lists for the casual labour module. Edited rows go to
 * ApprovalManager for per-employee setup, or to ApprovalGroupManager for group setup. Methods that
 * reach the managers build a CasualLabourToken from the credential. Most also read the page header
 * values from ApprovalContext.Current["sHeaderControl"] into _hcv to get the flow type and
 * category, so that entry must hold a HeaderControlValue before they run. Validation failures
 * leave the manager's message in the inherited ErrMsg, which ApprovalController copies into
 * "ErrorMsg".
 */
using System.Linq;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Base;
using Lorrerex.Solution.Web.Base.Approval;
using BaseHandler = Lorrerex.Solution.CasualLabour.Handlers.BaseHandler;
using CodeHandler = Lorrerex.Solution.Shared.Handlers.CodeHandler;
using Lorrerex.Shared.Handlers;
using Lorrerex.Shared.Items;
using System.Data;

namespace Lorrerex.Solution.CasualLabour.Web.Base.Approval
{
    public class ApprovalView : ApprovalViewBasePage
    {
        private bool IsModuleFlow = true;
        /// <summary>
        /// Holds the header values of the latest call. Each method that uses it reloads it from the
        /// context first, so nothing carries over between calls.
        /// </summary>
        private HeaderControlValue _hcv;

        /// <summary>
        /// itmProperties only decides whether to load: a null or empty array returns null without
        /// reading the context. Otherwise the setup rows are fetched for the header's flow type and
        /// category, with CategoryOnly set, using the header's filter and employee search plus a
        /// query code chosen by the user's role for that flow type. The rows come back sorted by
        /// EMP_NO.
        /// </summary>
        public DataView ReturnView(CredentialToken credential, TemplateControlItem[] itmProperties)
        {
            if (itmProperties != null && itmProperties.Any())
            {
                _hcv = (HeaderControlValue)ApprovalContext.Current["sHeaderControl"];
                CasualLabourToken token = new BaseHandler(credential).CasualLabourToken;
                ApprovalItem criItm = new ApprovalItem()
                {
                    FlowType = _hcv.FlowType,
                    Category = _hcv.Category,
                    CategoryOnly = true,
                    Query = new Role().GetRoleQueryCode(credential.Role, _hcv.FlowType)
                };
                DataTable dt = new ApprovalManager(credential, token).GetSetup(criItm, null, _hcv.FilterItem, _hcv.EmpSearch, null);

                DataView dv = new DataView(dt) { Sort = "EMP_NO" };
                return dv;
            }
            return null;
        }

        /// <summary>
        /// Works like ReturnView but for groups: CategoryOnly is not set, the rows come from the
        /// group manager under group code "CST", and they are sorted by CODE.
        /// </summary>
        public DataView ReturnGroupView(CredentialToken credential, TemplateControlItem[] itmProperties)
        {
            if (itmProperties != null && itmProperties.Any())
            {
                _hcv = (HeaderControlValue)ApprovalContext.Current["sHeaderControl"];
                CasualLabourToken token = new BaseHandler(credential).CasualLabourToken;
                ApprovalItem criItm = new ApprovalItem()
                {
                    FlowType = _hcv.FlowType,
                    Category = _hcv.Category,
                    Query = new Role().GetRoleQueryCode(credential.Role, _hcv.FlowType)
                };
                DataTable dt = new ApprovalGroupManager(credential, token, "CST").GetSetup(criItm);

                DataView dv = new DataView(dt) { Sort = "CODE" };
                return dv;
            }
            return null;
        }

        public DataTable GetLeaveCodeDataTable(CredentialToken credential)
        {
            return null;
        }

        /// <summary>
        /// Asks the code handler for all codes of the given category in ascending code order;
        /// ApprovalController calls it with "DEP" to list departments.
        /// </summary>
        public DataView GetDropDownData(CredentialToken credential, string category)
        {
            CodeParam param = new CodeParam();
            CodeHandler oCode = new CodeHandler(credential);

            param.Query.Category = category;
            param.OrderBy = CodeParam.OrderBys.CODE_ASC;

            var dataView = new DataView(oCode.Get(param));
            return dataView;

        }

        /// <summary>
        /// Checks a copy of the view's rows against the header's flow type and category. On failure
        /// it keeps the manager's ErrMsg for the caller and returns false.
        /// </summary>
        public bool Validate(CredentialToken credential, DataView dv)
        {
            CasualLabourToken token = new BaseHandler(credential).CasualLabourToken;
            _hcv = (HeaderControlValue)ApprovalContext.Current["sHeaderControl"];
            ApprovalItem itm = new ApprovalItem()
            {
                FlowType = _hcv.FlowType,
                Category = _hcv.Category
            };

            ApprovalManager manager = new ApprovalManager(credential, token);
            if (!manager.Validate(dv.ToTable(), itm))
            {
                ErrMsg = manager.ErrMsg;
                return false;
            }

            return true;
        }

        public bool ValidateGroup(CredentialToken credential, DataView dv)
        {
            CasualLabourToken token = new BaseHandler(credential).CasualLabourToken;
            _hcv = (HeaderControlValue)ApprovalContext.Current["sHeaderControl"];
            ApprovalItem itm = new ApprovalItem()
            {
                FlowType = _hcv.FlowType,
                Category = _hcv.Category
            };

            // Validation uses the token's ApprovalGroup as the group code, while ReturnGroupView
            // and SaveGroupData use "CST".
            ApprovalGroupManager manager = new ApprovalGroupManager(credential, token, token.ApprovalGroup);
            if (!manager.Validate(dv.ToTable(), itm))
            {
                ErrMsg = manager.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only the flow type goes into the item here; no category is passed to the save.
        /// </summary>
        public bool SaveData(CredentialToken credential, DataView dv)
        {
            _hcv = (HeaderControlValue)ApprovalContext.Current["sHeaderControl"];
            ApprovalItem itm = new ApprovalItem()
            {
                FlowType = _hcv.FlowType,
            };

            CasualLabourToken token = new BaseHandler(credential).CasualLabourToken;
            ApprovalManager manager = new ApprovalManager(credential, token);
            manager.Save(dv.ToTable(), itm);

            return true;
        }

        public bool SaveGroupData(CredentialToken credential, DataView dv)
        {
            CasualLabourToken token = new BaseHandler(credential).CasualLabourToken;
            _hcv = (HeaderControlValue)ApprovalContext.Current["sHeaderControl"];
            ApprovalItem itm = new ApprovalItem()
            {
                FlowType = _hcv.FlowType,
                Category = _hcv.Category
            };

            // Saves under group code "CST", the same code that ReturnGroupView reads from.
            ApprovalGroupManager manager = new ApprovalGroupManager(credential, token, "CST");
            manager.Save(dv.ToTable(), itm);

            return true;
        }

        /// <summary>
        /// The employee grouping of the approval profile's filter (049's BaseApprovalProfile asks each module's
        /// view for it), from the module's "approvalSetup" grouping as TimeSheet's view reads it.
        /// </summary>
        public System.Collections.Generic.List<MapFieldItem> GetGrouping(CredentialToken credential)
        {
            var handler = new BaseHandler(credential);
            return ((Lorrerex.Solution.Shared.Handlers.BaseHandler)handler).GetGrouping(handler.CasualLabourToken, "CasualLabour", "approvalSetup", true);
        }

        public bool InitializeSup(CredentialToken credential, string fromMapCode, string toMapCode, bool newEmpOnly)
        {
            return false;
        }

        /// <summary>
        /// Turns the request string into a table through ApprovalManager.ReadXml; no header values
        /// are needed.
        /// </summary>
        public DataTable ReadXml(CredentialToken credential, string request)
        {
            CasualLabourToken token = new BaseHandler(credential).CasualLabourToken;
            ApprovalManager manager = new ApprovalManager(credential, token);
            DataTable dt = manager.ReadXml(request);

            return dt;
        }
    }
}
