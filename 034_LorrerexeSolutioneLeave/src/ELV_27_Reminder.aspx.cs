/*
 * Builds annual-leave ("ANNU") reminder e-mails for the employees of one department who have no
 * termination date, and sends them for the rows the user ticks. Page_Load fills the department and
 * period lists. BindData loads the employees into dataSet11.employee and binds DataGrid1. Its
 * ItemDataBound handler queries each employee's e-mail, entitlement and monthly figures, fills the
 * labels and builds a body from the session template. btnSendMail_Click reads those labels back,
 * sends one mail per ticked row that has a body, and logs each result in MAILLOG.
 */
using System;
using System.ComponentModel;
using System.Data;
using Lorrerex.WebUtil;
using System.Web.UI.WebControls;

namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveReminder : ELeaveBasePage
    {
        /// <summary>
        /// Cell positions in DataGrid1 for the checkbox, bound columns and template labels. They
        /// are used both to toggle column visibility and to find controls, so they must follow the
        /// grid's column order.
        /// </summary>
        private int _ichkSelect = 0;
        private int _iEmp_No=1;
        private int _iEmp_Name=2;
        private int _iEmp_Alias=3;
        private int _iFull_Entitle=4;
        private int _iBF=5;
        private int _iTaken=6;
        private int _iBalance=7;
        private int _iEmp_Email=8;
        private int _iEmail_Body=9;

        protected DataSet1 dataSet11;

        #region Web Form Designer generated code
        /// <summary>
        /// Creates dataSet11 and attaches DataGrid1_ItemDataBound on every request, so both are in
        /// place before Page_Load or any handler binds the grid.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }
		
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {    
            this.dataSet11 = new DataSet1();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet11)).BeginInit();
            this.DataGrid1.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DataGrid1_ItemDataBound);
            // 
            // dataSet11
            // 
            this.dataSet11.DataSetName = "DataSet1";
            this.dataSet11.Locale = new System.Globalization.CultureInfo("en-US");
            ((System.ComponentModel.ISupportInitialize)(this.dataSet11)).EndInit();

        }
        #endregion

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, for example
        /// it's becomes it''s; null becomes an empty string.
        /// </summary>
        private static string SqlText(string sValue)
        {
            if (sValue == null)
                return "";
            return sValue.Replace("'", "''");
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Only switches on the columns the selected method needs; later method changes go
                // through ddlMethod_SelectedIndexChanged, which also switches the others off.
                if (this.ddlMethod.SelectedValue == "year_end")
                {
                    this.DataGrid1.Columns[_iFull_Entitle].Visible = true;
                    this.DataGrid1.Columns[_iBalance].Visible = true;
                }
                else if (this.ddlMethod.SelectedValue == "year_mid")
                {
                    this.DataGrid1.Columns[_iBF].Visible = true;
                    this.DataGrid1.Columns[_iTaken].Visible = true;
                }
                else if (this.ddlMethod.SelectedValue == "year_mid_ent")
                {
                    this.DataGrid1.Columns[_iBF].Visible = true;
                    this.DataGrid1.Columns[_iFull_Entitle].Visible = true;
                    this.DataGrid1.Columns[_iTaken].Visible = true;
                }

                OpenDB();

                string strSQL = string.Empty;
                IDataReader dr=null;
                bool ok = false;

                // Fills ddlDept from department codes, each shown as "code - description" with the
                // code as its value; the first item becomes the selection that BindData filters
                // on.
                strSQL = "select CODE,[DESC],ELVFLAG from CODE where CATEGORY = 'DEP' order by [DESC]";
                ok = this.DbConn.FillReader(strSQL, false, ref dr);
                if (false == ok)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                while (dr.Read())
                {
                    ListItem li = new ListItem();
                    li.Value = dr[0].ToString().Trim();
                    li.Text = dr[0].ToString().Trim() + " - " + dr[1].ToString().Trim();
                    this.ddlDept.Items.Add(li);
                }
                dr.Close();

                // init year and month seletion
                this.ddlMonth.SelectedIndex = DateTime.Now.Month - 1;

                // The year list holds the current year and the three before it, oldest first, so
                // for current year Y the items are Y-3, Y-2, Y-1, Y and index 3 selects Y. The
                // month above is chosen by position, month minus one, so March picks index 2.
                int iYear1 = 0;
                int iYear2 = 0;
                int iYear3 = 0;
                int iYear4 = 0;

                iYear1 = DateTime.Now.Year;
                iYear2 = iYear1 - 1;
                iYear3 = iYear1 - 2;
                iYear4 = iYear1 - 3;
                this.ddlYear.Items.Clear();
                this.ddlYear.Items.Add(iYear4.ToString());
                this.ddlYear.Items.Add(iYear3.ToString());
                this.ddlYear.Items.Add(iYear2.ToString());
                this.ddlYear.Items.Add(iYear1.ToString());
                this.ddlYear.SelectedIndex = 3;

                BindData();
            }
        }

        private void BindData()
        {
            string strSQL = string.Empty;
            // Fills the typed employee table with the selected department's employees that have no
            // termination date, ordered by employee number.
            System.Data.DataTable dt = this.dataSet11.employee;
            bool ok = false;

            strSQL = "select * from EMPLOYEE where TERMINATION_DATE is null and DEPARTMENT_CODE = '" + SqlText(this.ddlDept.SelectedValue.Trim()) + "' order by EMP_NO";
            ok = this.DbConn.FillTable(strSQL, false,ref dt);
            if (false == ok)
            {
                MsgBox.MsgPrompt(this, this.DbConn.ErrMsg);
                CloseDB();
                return;
            }            
             
            // Binding raises DataGrid1_ItemDataBound once per item, so each data row adds three
            // more queries.
            this.DataGrid1.DataBind();
        }
        private void DataGrid1_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Header, footer and other item types are skipped; only data and alternating rows get
            // the lookups.
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                string strSQL=string.Empty;
                IDataReader dr=null;
                bool ok = false;

                string sEmail="";

                // Looks up the e-mail address by the employee number shown in the row; no matching
                // record leaves the address blank.
                strSQL = "select EMAIL_AC_NO from EMPLOYEE where EMP_NO = '" + SqlText(e.Item.Cells[this._iEmp_No].Text.ToString()) + "'";
                ok = this.DbConn.FillReader(strSQL, false,ref dr);
                // On a query error the message is shown, the connection is closed and the
                // remaining labels of this row stay unset.
                if (false == ok)
                {
                    MsgBox.MsgPrompt(this, this.DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                if (dr.Read())
                {
                    sEmail = dr.GetValue(0).ToString();
                }
                dr.Close();
                ((Label)e.Item.Cells[this._iEmp_Email].FindControl("lblEMail")).Text = sEmail;


                double dFull_Ent = 0;
                double dBF = 0;                
                double dCurr = 0;

                // Entitlement figures for the selected financial period. A blank column counts as
                // 0, and no matching row leaves all three at 0.
                strSQL = "select [FULL],BF,[CURRENT] from EMPENT where FIN_PERIOD = '" + SqlText(this.ddlYear.SelectedValue) + "' and LEAVE_CODE = 'ANNU' and EMPCODE = '" + SqlText(e.Item.Cells[this._iEmp_No].Text.ToString()) + "'";
                ok = this.DbConn.FillReader(strSQL, false,ref dr);
                if (false == ok)
                {
                    MsgBox.MsgPrompt(this, this.DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                if (dr.Read())
                {

                    if (!string.IsNullOrEmpty(dr.GetValue(0).ToString()))
                        dFull_Ent = System.Convert.ToDouble(dr.GetValue(0).ToString());

                    if (!string.IsNullOrEmpty(dr.GetValue(1).ToString()))
                        dBF = System.Convert.ToDouble(dr.GetValue(1).ToString());

                    if (!string.IsNullOrEmpty(dr.GetValue(2).ToString()))
                        dCurr = System.Convert.ToDouble(dr.GetValue(2).ToString());

                    // The B/F figure shown includes the current entitlement, for example BF 3 and
                    // CURRENT 2 give 5, and this sum feeds both year_mid formulas.
                    dBF = dBF + dCurr;
                }

                dr.Close();

                // for year_end                
                ((Label)e.Item.Cells[this._iFull_Entitle].FindControl("lblFullEntitle")).Text = dFull_Ent.ToString();
                // for year_mid                
                ((Label)e.Item.Cells[this._iBF].FindControl("lblBF")).Text = dBF.ToString();

                // get balance & taken
                double dBalance=0;
                double dTaken=0;

                // Balance and taken come from the transaction row for the chosen year and month;
                // no row leaves both at 0.
                strSQL = "select TXBALANCE,TXTAKE from EMP_LVTX where EMPCODE = '" + SqlText(e.Item.Cells[this._iEmp_No].Text.ToString()) + "' and LEAVE_CODE = 'ANNU' and YEAR = '" + SqlText(this.ddlYear.SelectedValue) + "' and MONTH = '" + SqlText(this.ddlMonth.SelectedValue) + "'";
                ok = this.DbConn.FillReader(strSQL, false,ref dr);
                if (false == ok)
                {
                    MsgBox.MsgPrompt(this, this.DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                if (dr.Read())
                {
                    // A null TXBALANCE or TXTAKE leaves that value at 0.
                    if (!string.IsNullOrEmpty(dr[0].ToString().Trim()))
                        dBalance = System.Convert.ToDouble(dr[0].ToString().Trim());
                    if (!string.IsNullOrEmpty(dr[1].ToString().Trim()))
                        dTaken = System.Convert.ToDouble(dr[1].ToString().Trim());
                }
                dr.Close();

                // for year_end
                ((Label)e.Item.Cells[this._iBalance].FindControl("lblBalance")).Text = dBalance.ToString();
                // for year_mid & year_mid_ent
                ((Label)e.Item.Cells[this._iTaken].FindControl("lblTaken")).Text = dTaken.ToString();


                string sName = string.Empty;
                sName = e.Item.Cells[this._iEmp_Name].Text.ToString().Trim();

                // The alias replaces the name unless the cell is blank or holds "&nbsp;", which is
                // how DataGrid renders an empty bound cell.
                if (e.Item.Cells[this._iEmp_Alias].Text.ToString().Trim() != "" && e.Item.Cells[this._iEmp_Alias].Text.ToString().Trim() != "&nbsp;")
                    sName = e.Item.Cells[this._iEmp_Alias].Text.ToString().Trim();

                bool ok1 = true;
                string sBody = ELeaveSession.LvRmdMsg;
                double dDay = 0;

                // Days to clear depend on the method. For year_end, balance 10 minus floor(15 / 2)
                // = 7 gives 3. For year_mid, B/F 5 minus taken 2 gives 3. For year_mid_ent, 5 + 7
                // - 2 gives 10. Any other method value leaves the days at 0 and still fills the
                // body.
                if (this.ddlMethod.SelectedValue == "year_end")
                {
                    dDay = dBalance - Math.Floor(dFull_Ent / (double)2);
                    // day must > 0                    
                    if (dDay <= 0)
                        ok1 = false;
                }
                else if (this.ddlMethod.SelectedValue == "year_mid")
                {
                    dDay = dBF - dTaken;
                    if (dDay <= 0)
                        ok1 = false;
                }
                else if (this.ddlMethod.SelectedValue == "year_mid_ent")
                {
                    dDay = dBF + Math.Floor(dFull_Ent / (double)2) - dTaken;
                    if (dDay <= 0)
                        ok1 = false;
                }

                // Fills the placeholders of the session template; each Replace swaps every
                // occurrence of its tag.
                sBody = sBody.Replace("<#EMP_ALIAS>", sName);
                sBody = sBody.Replace("<#BALANCE>", dBalance.ToString());                
                sBody = sBody.Replace("<#CLEAR_DAY>", dDay.ToString());
                sBody = sBody.Replace("<#YEAR>", this.ddlYear.SelectedValue);

                // When the days are 0 or less the body label stays empty, and btnSendMail_Click
                // skips rows with an empty body, so no reminder goes out for them.
                if (ok1)
                    ((Label)e.Item.Cells[this._iEmail_Body].FindControl("lblEMailBody")).Text = sBody;
            }
        }

        protected void ddlDept_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Page_Load opens the connection only on the first request, so each postback handler
            // opens and closes it around its own rebind.
            OpenDB();

            BindData();

            CloseDB();
        }

        protected void ddlMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Shows the columns the chosen method's formula uses and hides the rest, then rebinds
            // because the body text depends on the method.
            if (this.ddlMethod.SelectedValue == "year_end")
            {
                this.DataGrid1.Columns[_iFull_Entitle].Visible = true;
                this.DataGrid1.Columns[_iBalance].Visible = true;
                
                this.DataGrid1.Columns[_iBF].Visible = false;
                this.DataGrid1.Columns[_iTaken].Visible = false;
            }
            else if (this.ddlMethod.SelectedValue == "year_mid")
            {
                this.DataGrid1.Columns[_iBF].Visible = true;
                this.DataGrid1.Columns[_iTaken].Visible = true;

                this.DataGrid1.Columns[_iFull_Entitle].Visible = false;
                this.DataGrid1.Columns[_iBalance].Visible = false;
            }
            else if (this.ddlMethod.SelectedValue == "year_mid_ent")
            {
                this.DataGrid1.Columns[_iBF].Visible = true;
                this.DataGrid1.Columns[_iFull_Entitle].Visible = true;
                this.DataGrid1.Columns[_iTaken].Visible = true;

                this.DataGrid1.Columns[_iBalance].Visible = false;
            }

            this.OpenDB();

            BindData();

            this.CloseDB();
        }

        protected void btnSendMail_Click(object sender, EventArgs e)
        {
            OpenDB();
            bool ok = false;
            string strSQL = string.Empty;

            try
            {
                string sMail_Sender = string.Empty;
                string sSMTP_Server = string.Empty;

                // Sender and server are read from E_SETUP2 only when the session has no SMTP
                // server. Any value still blank then falls back to the session, so with a session
                // server set, both values come from the session.
                if (string.IsNullOrEmpty(LoginSession.SMTPServer))
                {
                    strSQL = "select ADMIN_EMAIL,SMTP_ADD from E_SETUP2";
                    IDataReader dr = null;
                    ok = DbConn.FillReader(strSQL, false,ref dr);
                    if (false == ok)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                    if (dr.Read())
                    {
                        sMail_Sender = dr.GetValue(0).ToString().Trim();
                        sSMTP_Server = dr.GetValue(1).ToString().Trim();
                    }
                    dr.Close();
                }

                if (sMail_Sender == "")
                    sMail_Sender = LoginSession.MailSender;

                if (sSMTP_Server == "")
                    sSMTP_Server = LoginSession.SMTPServer;

                // loop each datagrid item to extract the informations
                for (int i = 0; i<= DataGrid1.Items.Count-1; i++)
                {       
                    string sBody = ((Label)DataGrid1.Items[i].Cells[this._iEmail_Body].FindControl("lblEMailBody")).Text.Trim();
                    // A row is mailed only when it is ticked and its body label is not empty, that
                    // is, when its day count was positive.
                    if (((CheckBox)DataGrid1.Items[i].Cells[this._ichkSelect].FindControl("chkSelect")).Checked && sBody!="")
                    {
                        //===========================================
                        // send mail
                        //===========================================
                        string sTo=((Label)DataGrid1.Items[i].Cells[this._iEmp_Email].FindControl("lblEMail")).Text.Trim();
                        string sEmp_No = DataGrid1.Items[i].Cells[this._iEmp_No].Text;                        

                        Lorrerex.WebUtil.Email.Parameter mailParam = new Lorrerex.WebUtil.Email.Parameter();
                        mailParam.DbConn = this.DbConn;
                        mailParam.MailServerIP = sSMTP_Server;

                        // Port, SSL and authentication settings come from the session. SMTPAuth
                        // values "1" and "2" both turn authentication on, and the login name is
                        // the auth ID unless a separate auth name is set.
                        if (ELeaveSession.SMTPPort != "")
                            mailParam.MailServerPort = ELeaveSession.SMTPPort;

                        if (ELeaveSession.SMTPSSL == "1")
                            mailParam.EnableSSL = true;

                        if (ELeaveSession.SMTPAuth == "1" || ELeaveSession.SMTPAuth == "2")
                            mailParam.EnableAuthentication = true;

                        mailParam.LoginId = ELeaveSession.SMTPAuthID;
                        mailParam.LoginName = ELeaveSession.SMTPAuthID;
                        if (ELeaveSession.SMTPAuthName != "")
                            mailParam.LoginName = ELeaveSession.SMTPAuthName;
                        mailParam.LoginPwd = ELeaveSession.SMTPAuthPwd;

                        mailParam.MailTool = ELeaveSession.SMTPType;

                        mailParam.From = sMail_Sender;
                        mailParam.To = sTo;

                        if (this.txtCC.Text != "")
                            mailParam.CC = this.txtCC.Text;

                        mailParam.Body = sBody;
                        mailParam.Subject = "Clear Leave Reminder";

                        Lorrerex.WebUtil.Email mail = new Lorrerex.WebUtil.Email(mailParam);
                        // A failed send is logged to MAILLOG as 'Failed' with the mail error and
                        // then reported. It also ends the loop, so later ticked rows are not sent.
                        if (false == mail.Send())
                        {
                            // THEDATE uses a fixed yyyy-MM-dd format, while THETIME uses the
                            // server culture's short time pattern; the client address comes from
                            // REMOTE_ADDR.
                            strSQL = "insert into MAILLOG (CATEGORY,CTYPE,THEDATE,THETIME,EMP_NO,LEAVE_CODE,PERIOD,FROM_ADDR,TO_ADDR,THEACTION,IP,ERRORMSG) " + 
                                "values ('eLeave','Failed','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + DateTime.Now.ToShortTimeString() + "','" + SqlText(sEmp_No) + "','ANNU','','" + SqlText(sMail_Sender) + "','" + SqlText(sTo) + "','Leave Reminder','" + SqlText(Request.ServerVariables["REMOTE_ADDR"]) + "','" + SqlText(mail.ErrMsg) + "')";
                            ok = DbConn.ExecuteNonQuery(strSQL, false);
                            if (!ok)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                return;
                            }
                            MsgBox.MsgPrompt(this, mail.ErrMsg);
                            return;
                        }
                        else
                        {
                            mail = null;
                            // Each successful send is logged as 'Success'; a failure to write this
                            // log entry also stops the loop.
                            strSQL = "insert into MAILLOG (CATEGORY,CTYPE,THEDATE,THETIME,EMP_NO,LEAVE_CODE,PERIOD,FROM_ADDR,TO_ADDR,THEACTION,IP) " +
                                "values ('eLeave','Success','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + DateTime.Now.ToShortTimeString() + "','" + SqlText(sEmp_No) + "','ANNU','','" + SqlText(sMail_Sender) + "','" + SqlText(sTo) + "','Leave Reminder','" + SqlText(Request.ServerVariables["REMOTE_ADDR"]) + "')";
                            ok = DbConn.ExecuteNonQuery(strSQL, false);
                            if (!ok)
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                return;
                            }
                        }
                        //===========================================
                    }
                }
            }
            catch (Exception ex)
            {
                ok = DbConn.ExecuteNonQuery(strSQL, false);
                if (!ok)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    return;
                }
                MsgBox.MsgPrompt(this, ex.Message);
                return;
            }
            // The success message appears only when the loop finished without an early return.
            MsgBox.MsgPrompt(this, "Mail has been sent sucessfully.");
        }

        /// <summary>
        /// Year and month feed the ItemDataBound lookups, so changing either rebinds to refresh the
        /// entitlement, balance, taken and body values.
        /// </summary>
        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();

            BindData();

            CloseDB();
        }

        protected void ddlMonth_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();

            BindData();

            CloseDB();
        }
    }
}
