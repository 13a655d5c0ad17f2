/*
 * Edits the SMS settings, which are stored as System-module parameter rows, one per code in
 * SmsParameter. GetData loads all of them in one query. BindData copies their values into the text
 * boxes on the first request. btnSave_Click writes each box back, updating the row with the
 * matching code or inserting one, then reloads. The provider row is the only one using two values:
 * Value1 holds the provider and Value2 its URL.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.Misc;
using Lorrerex.Web.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Controls.GridViewTemplate;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;

using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;

using Lorrerex.Solution.Web.Misc;

using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Core;

namespace Lorrerex.Solution.Web.Base.Setup {
    [Role("ADMIN")]
    public class BaseSmsSetup : BasePage {
        /// <summary>
        /// Parameter codes matched against the CODE column, by GetData when loading and by
        /// btnSave_Click when choosing between update and insert.
        /// </summary>
        public class SmsParameter {
            public static string AuthId = "sms_auth_id";
            public static string AuthPassword = "sms_auth_pwd";
            public static string Message = "sms_message";
            public static string Provider = "sms_provider";
            public static string Sender = "sms_sender";
        }

        protected System.Web.UI.WebControls.Label lblAuthId;
        protected System.Web.UI.WebControls.TextBox txtAuthId;
        protected System.Web.UI.WebControls.Label lblAuthPassword;
        protected System.Web.UI.WebControls.TextBox txtAuthPassword;
        protected System.Web.UI.WebControls.Label lblMessage;
        protected System.Web.UI.WebControls.TextBox txtMessage;
        protected System.Web.UI.WebControls.Label lblProvider;
        protected System.Web.UI.WebControls.TextBox txtProvider;
        protected System.Web.UI.WebControls.Label lblProviderUrl;
        protected System.Web.UI.WebControls.TextBox txtProviderUrl;
        protected System.Web.UI.WebControls.Label lblSender;
        protected System.Web.UI.WebControls.TextBox txtSender;
        protected System.Web.UI.WebControls.Button btnSave;

        protected void Page_Load(object sender, EventArgs e) {
            // Binding only on the first request keeps the posted text intact for btnSave_Click to
            // read.
            if (!IsPostBack) {
                BindData();
            }
        }

        protected void btnSave_Click(object sender, EventArgs e) {
            DataTable paramsDT = GetData();
            // Nothing is saved when the lookup returns no table; an empty table instead leads to
            // five inserts.
            if (paramsDT == null) return;

            Lorrerex.Solution.Shared.Handlers.ParamHandler ph = new Lorrerex.Solution.Shared.Handlers.ParamHandler(Credential);
            
            // Each setting updates its existing row, matched by code, or inserts a new one. Blank
            // text is still saved and clears the stored value, except a blank password box, which
            // keeps the stored password (the page never sends it to the browser).
            ParamEntity pe1 = new ParamEntity();
            pe1.Value1 = txtAuthId.Text.Trim();
            DataRow[] rs1 = paramsDT.Select("CODE = '" + SmsParameter.AuthId + "'");
            if (rs1.Any()) {
                // The first row with the code is used; its ID must parse as an integer or
                // int.Parse throws.
                pe1.Id = int.Parse(rs1[0]["ID"].ToString());
                ph.Update(pe1);
            } else {
                pe1.Code = SmsParameter.AuthId;
                pe1.Module = "System";
                ph.Insert(pe1, true);
            }

            ParamEntity pe2 = new ParamEntity();
            pe2.Value1 = txtAuthPassword.Text.Trim();
            DataRow[] rs2 = paramsDT.Select("CODE = '" + SmsParameter.AuthPassword + "'");            
            if (rs2.Any()) {
                pe2.Id = int.Parse(rs2[0]["ID"].ToString());
                if (pe2.Value1 != "") ph.Update(pe2);
            } else {
                // With no stored row, the password is inserted even when the box is blank.
                pe2.Code = SmsParameter.AuthPassword;
                pe2.Module = "System";
                ph.Insert(pe2, true);
            }

            ParamEntity pe3 = new ParamEntity();
            pe3.Value1 = txtMessage.Text.Trim();
            DataRow[] rs3 = paramsDT.Select("CODE = '" + SmsParameter.Message + "'");
            if (rs3.Any()) {
                pe3.Id = int.Parse(rs3[0]["ID"].ToString());
                ph.Update(pe3);
            } else {
                pe3.Code = SmsParameter.Message;
                pe3.Module = "System";
                ph.Insert(pe3, true);
            }

            ParamEntity pe4 = new ParamEntity();
            pe4.Value1 = txtProvider.Text.Trim();
            // Provider and its URL share one row, in Value1 and Value2.
            pe4.Value2 = txtProviderUrl.Text.Trim();
            DataRow[] rs4 = paramsDT.Select("CODE = '" + SmsParameter.Provider + "'");
            if (rs4.Any()) {
                pe4.Id = int.Parse(rs4[0]["ID"].ToString());
                ph.Update(pe4);
            } else {
                pe4.Code = SmsParameter.Provider;
                pe4.Module = "System";
                ph.Insert(pe4, true);
            }

            ParamEntity pe5 = new ParamEntity();
            pe5.Value1 = txtSender.Text.Trim();
            DataRow[] rs5 = paramsDT.Select("CODE = '" + SmsParameter.Sender + "'");
            if (rs5.Any()) {
                pe5.Id = int.Parse(rs5[0]["ID"].ToString());
                ph.Update(pe5);
            } else {
                pe5.Code = SmsParameter.Sender;
                pe5.Module = "System";
                ph.Insert(pe5, true);
            }

            MsgBox.Prompt(this, "Record has been saved.");
            // Reloads the boxes from storage so they show what was actually saved.
            BindData();
        }

        private void BindData() {
            DataTable paramsDT = GetData();
            // Rows are matched by code, so their order does not matter; a code with no row leaves
            // its box unchanged, and other codes are ignored.
            if (paramsDT != null && paramsDT.Rows.Count > 0) {
                foreach (DataRow dr in paramsDT.Rows) {
                    String code = dr["CODE"].ToString().Trim();
                    String value1 = dr["VALUE1"].ToString().Trim();
                    String value2 = dr["VALUE2"].ToString().Trim();

                    if (code.Equals(SmsParameter.AuthId)) {
                        txtAuthId.Text = value1;
                    } else if (code.Equals(SmsParameter.AuthPassword)) {
                        // The stored password is not sent to the browser: the box stays empty,
                        // and saving with it left blank keeps the stored one.
                    } else if (code.Equals(SmsParameter.Message)) {
                        txtMessage.Text = value1;
                    } else if (code.Equals(SmsParameter.Provider)) {
                        txtProvider.Text = value1;
                        txtProviderUrl.Text = value2;
                    } else if (code.Equals(SmsParameter.Sender)) {
                        txtSender.Text = value1;
                    }
                }
            }
        }

        private DataTable GetData() {
            List<string> smsParams = new List<string>();
            smsParams.Add(SmsParameter.AuthId);
            smsParams.Add(SmsParameter.AuthPassword);
            smsParams.Add(SmsParameter.Message);
            smsParams.Add(SmsParameter.Provider);
            smsParams.Add(SmsParameter.Sender);

            // One query filtered to module System and the five codes; both callers check the
            // result for null.
            ParamParam param = new ParamParam();
            Lorrerex.Solution.Shared.Handlers.ParamHandler ph = new Lorrerex.Solution.Shared.Handlers.ParamHandler(Credential);
            param.Query.Module = "System";
            param.Query.InCode = smsParams;
            DataTable paramsDT = ph.Get(param);
            return paramsDT;
        }
    }
}
