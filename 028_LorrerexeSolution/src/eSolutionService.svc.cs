/*
 * Serves JSON GET operations for sign-in by employee number and password, plus a fixed greeting
 * and module list. ValidateLogin and ValidateLogin1 both first check credentials through IsLogin,
 * then load employee data and return null at any failed step. The base-class DbConn connection is
 * shared: IsLogin opens and closes it itself, and GetMiscSettingTable never opens it, so each of
 * its calls happens between OpenDB and CloseDB.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.Data;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.WebUtil;
using Lorrerex.Misc;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class eSolutionService : BaseService, IeSolutionService
    {
        [System.ServiceModel.Web.WebInvoke(Method = "GET",
            BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.WrappedRequest,
            RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json,
            ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
        public ValidateLoginItem ValidateLogin(string itmEmp, string module)
        {
            // A null result skips everything and the method returns null at its end.
            MEmpItem empItem = this.GetDeserializeItem<MEmpItem>(itmEmp);
            if (empItem != null)
            {
                // A null EmpNo is refused before any database work; IsLogin opens and closes its
                // own connection, so OpenDB follows it.
                if (empItem.EmpNo == null || !IsLogin(empItem.EmpNo, empItem.Password))
                    return null;

                base.OpenDB();
                DataTable empDt = base.GetEmpTable(false, empItem.EmpNo);
               
                if (empDt == null || empDt.Rows.Count == 0)
                {
                    // The connection is closed on this early return as well as on the normal path.
                    base.CloseDB();
                    return null;
                }
                DataRow empDr = empDt.Rows[0];
                // The result is rebuilt with only EmpNo and IsLeaveSup, so the password and other
                // request fields are not returned; the flag tests the request's EmpNo, not the
                // trimmed database value.
                empItem = new MEmpItem()
                {
                    EmpNo = empDr["EMP_NO"].ToString().Trim(),
                    IsLeaveSup = empItem.EmpNo == "001" ? "1" : "0",
                };
                DataTable dtSetting = this.GetMiscSettingTable();
                base.CloseDB();
                if (dtSetting == null)
                    return null;

                eLeaveSettingItem eLeaveSetting = null;
                // Only "eLeave" gets a settings object; any other module leaves eLeaveSettingItem
                // null inside the returned SettingItem.
                switch (module)
                {
                    case "eLeave":
                        eLeaveSetting = new eLeaveSettingItem();
                        eLeaveSetting.AcceptText = "abc";
                        break;
                }
                var settingItem = new SettingItem() { eLeaveSettingItem = eLeaveSetting };

                return new ValidateLoginItem() { EmpDataItem = empItem, SettingItem = settingItem };
            }
            return null;
        }

        [System.ServiceModel.Web.WebInvoke(Method = "GET",
            BodyStyle = System.ServiceModel.Web.WebMessageBodyStyle.WrappedRequest,
            RequestFormat = System.ServiceModel.Web.WebMessageFormat.Json,
            ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
        public MEmpItem ValidateLogin1(string EmpNo, string Password)
        {
            // Empty or null arguments return null without touching the database.
            if (string.IsNullOrEmpty(EmpNo))
                return null;

            if (string.IsNullOrEmpty(Password) || !IsLogin(EmpNo, Password))
                return null;

            var oEmpItem = this.GetEmpItem(true, EmpNo);
            if (oEmpItem == null)
                return null;
            // The flag is "1" only for that exact employee number and "0" for all others.
            string strIsLeaveSup = oEmpItem.EmpNo == "001" ? "1" : "0";
            oEmpItem.IsLeaveSup = strIsLeaveSup;

            return oEmpItem;
        }

        [System.ServiceModel.Web.WebInvoke(Method = "GET",
            ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
        public JsonResult LoginMessage()
        {
            return new JsonResult() { Message = "Customize Greeting Message." };
        }

        [System.ServiceModel.Web.WebInvoke(Method = "GET",
            ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
        public SettingItem IsServiceValid()
        {
            List<string> modules = new List<string>();
            modules.Add("eLeave");
            modules.Add("eJob");
            return new SettingItem() { Modules = modules };
        }

        /// <summary>
        /// The sign-in's own password check (LogMeIn.IsLogin, as SignIn.aspx calls it) in the default company.
        /// </summary>
        private bool IsLogin(string sEmpNo, string sPassword)
        {
            base.OpenDB();
            var para = new Core.LogMeIn.Parameter
            {
                DbConn = DbConn, EmpNo = sEmpNo, Pwd = sPassword ?? "", Company = GetAppSettingValue("DefaultCompany"),
                Year = DateTime.Now.Year.ToString(), MiscSettingTable = this.GetMiscSettingTable()
            };
            LoginToken token = new LoginToken();
            // Only the IsLogin flag of the result is used; the token filled by reference is
            // dropped.
            bool bLogin = new Core.LogMeIn().IsLogin(para, ref token).IsLogin;
            base.CloseDB();
            return bLogin;
        }

        private DataTable GetMiscSettingTable()
        {
            var p = new ParameterAdapter.Parameter();
            string sTableName = "dtMiscSetting";
            // Open loads the table into DbConn.dbDataSet under sTableName and may replace DbConn,
            // since it is passed by reference.
            bool bSuccess = Singleton<ParameterAdapter>.Instance.Open(ref DbConn, sTableName, p);
            if (!bSuccess)
                return null;
            return DbConn.dbDataSet.Tables[sTableName];
        }
    }
}
