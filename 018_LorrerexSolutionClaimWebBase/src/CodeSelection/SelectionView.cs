/*
 * Page-derived helper for code selection. ReturnView splits the first row's comma-separated
 * EMP_VALUE into a list and pairs it with EMP_FIELD. SaveView reports its outcome to the user
 * through MsgBox prompts on this page. GetDropDownData loads a category's codes through the shared
 * CodeHandler, ordered by CodeSorting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using System.Data;

using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Params.Querys;

using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Misc;

using Lorrerex.Solution.Claim.Core.Params;

using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Business.Handlers;

using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Solution.Claim.Business.Managers;

namespace Lorrerex.Solution.Claim.Web.Base.CodeSelection
{
    public class SelectionView : System.Web.UI.Page
    {
        public Tuple<List<string>, string> ReturnView(CredentialToken credential, int? Id, string Type, string Category)
        {
            DataTable dt = new System.Data.DataTable();

            BaseHandler handler = new BaseHandler(credential);
            string _selectType = dt.Rows[0]["EMP_VALUE"].ToTrim();
            string _selField = dt.Rows[0]["EMP_FIELD"].ToTrim();

            // The split keeps spaces and empty entries, so "A,B," gives "A", "B" and "".
            List<string> arrSelect = _selectType.Split(new char[] { ',' }).ToList();

            return Tuple.Create(arrSelect, _selField);
        }
        /// <summary>
        /// A result below 1 counts as failure. The prompt then appends the handler's ErrMsg, and
        /// the method returns false after showing it.
        /// </summary>
        public bool SaveView(CredentialToken Credential, int? Id, string Type, List<string> SelectedValue, string Category)
        {
            int rtn = -1;

            BaseHandler _handler = new BaseHandler(Credential);

            if (rtn < 1)
            {
                MsgBox.Prompt(this.Page, string.Format("Failed to save data.{0}", _handler.ErrMsg));
                return false;
            }
            MsgBox.Prompt(this.Page, "Data has been saved.");
            return true;
        }

        /// <summary>
        /// Unlike ApprovalView's version, this sets no company code and uses CodeSorting rather
        /// than CodeSorting2.
        /// </summary>
        public DataView GetDropDownData(CredentialToken credential, string category)
        {
            var ret = new System.Data.DataTable();

            CodeParam _params = new CodeParam();

            var _handler = new Lorrerex.Solution.Shared.Handlers.CodeHandler(credential);

            string _category;

            _category = category;
            ((CodeQuerys)_params.Query).Category = category;
            _params.OrderBy = CodeParam.OrderBys.CodeSorting;
            ret = _handler.Get(_params);

            return new DataView(ret);
        }
    }
}
