/*
 * Builds a general-ledger journal export from claim data. On first load it presets the date range
 * to the current month and fills the company and employee lists. The export button runs
 * CreateReport, which calls LoadData to fetch claim rows, ProcessData to turn each row into
 * journal lines, and FlexCel to fill the GLReport.xls template that ExportReport sends back as a
 * download. The role is read again from the session and request on each access, and it decides
 * which companies appear and, for finance users, whether export is enabled. GetAccount and
 * ProcessData share bNeedToAdd and arrNew: GetAccount queues extra lines for one claim row, and
 * ProcessData must write and clear them right after that call.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Data;
using Infragistics.WebUI.WebSchedule;
using System.IO;
using Lorrerex.eSolution.eClaim.Core;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using FlexCel.Report;
using System.Collections;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim;

 
namespace Lorrerex.eSolution.eClaim
{
    public partial class GLInterface : BasePage
    {
        #region Constant
        #endregion

        #region Local Variable
        /// <summary>
        /// Set by GetAccount when a claim row needs extra lines; ProcessData reads it right after
        /// each GetAccount call and resets it only when arrNew holds entries.
        /// </summary>
        bool bNeedToAdd = false;
        /// <summary>
        /// Queue of drAddNew entries for the current claim row, recreated by GetAccount in the
        /// branches that queue extra lines and cleared by ProcessData once they are written.
        /// </summary>
        ArrayList arrNew = null;
        /// <summary>
        /// Set by CheckRole when the role is ADMIN.
        /// </summary>
        bool bIsAdmin = false;
        #endregion

        /// <summary>
        /// The role the page works under, from the session: the eClaim administrator (whose menu opens the page) may
        /// name one with ?role=; anyone else works as finance (FIN).
        /// </summary>
        private string Role
        {
            // Recomputed on every read, so each use runs the admin checks again; an admin with no
            // role parameter gets null, which skips both the finance export check and the finance
            // company list.
            get
            {
                bool bAdminUser = LoginSession.EmpNo.EqualsIgnoreCase("ADMIN") || EClaimSession.IsAdminUser
                    || new SecurityRole().IsAdministrator(LoginSession.IsProfileAdminOfeClaim);
                return bAdminUser ? Request.Params["role"] : "FIN";
            }
        }

        #region Page Event
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on postbacks too, so the export button is disabled again on every request for
            // finance users without export access.
            CheckRole();
            if (!Page.IsPostBack)
            {
                InitializeControl();
                FillDdl();
            }
        }
        #endregion

        #region Initialize

        protected void InitializeControl()
        {
            WebHelper.SetNoCache(this);
            wdcStartDate.Value = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            // DaysInMonth gives the last day, so the default range covers the whole current month,
            // e.g. the 1st to the 30th in a 30-day month.
            wdcEndDate.Value = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month));
        }
        #endregion

        public void CheckRole()
        {
            // If is Admin
            if (Role != null && Role.Trim().ToUpper().Equals("ADMIN"))
            {
                bIsAdmin = true;
            }           
            AllowExport();
        }

        private void AllowExport()
        {
            if (Role != null && Role.EqualsIgnoreCase("FIN"))
            {               
                GLAccessSetupAdapter adpAcc = new GLAccessSetupAdapter();
                OpenDB();
                if (!adpAcc.IsAllowToExport(ref DbConn))
                {
                    btnExport.Enabled = false;
                }
                CloseDB();
            } 
            
        }
        

        #region Fill DropDownList

        public void FillDdl()
        {
            OpenDB();
            // Employees are filled before companies, so on first load no company is selected yet
            // and the employee list covers all companies.
            FillEmployee();
            FillCompany();
            CloseDB();
        }

        public void FillEmployee()
        {
            DropDownListDataManager objMgr = new DropDownListDataManager();
            // A chosen company is passed wrapped in single quotes; with no selection the word All
            // is sent instead.
            string strCompany = !string.IsNullOrEmpty(ddlCompany.SelectedValue.Trim()) ? "'" + ddlCompany.SelectedValue.Trim() + "'" : "All";

            ddlEmp.DataSource = objMgr.GetDdlEmployee(ref DbConn, Extensionz.ToDateTime(LoginSession.LoginDate),
                string.Empty, string.Empty, string.Empty, strCompany.Trim(), "", "", 0);
            ddlEmp.DataBind();
            // The blank-valued All entry goes first, so the default is no employee filter.
            ddlEmp.Items.Insert(0, new ListItem("All", String.Empty));
        }

        public void FillCompany()
        {
            DropDownListDataManager objMgr = new DropDownListDataManager();
            LoginToken objLogin = Session["LoginToken"] as LoginToken;
            DataView dvCompany = null;

            // The ADMIN login sees every company of category COM, a finance role sees only its own
            // companies, and any other role gets no data source and only the All entry.
            if (objLogin.EmpNo.Trim().ToUpper().Equals("ADMIN"))
            {
                dvCompany = objMgr.GetDropDownListCat(ref DbConn, "COM", string.Empty);
            }
            else if (Role != null && Role.EqualsIgnoreCase("FIN"))
            {
                dvCompany = GetFinCompany(objMgr).DefaultView;
            }

            ddlCompany.DataSource = dvCompany;
            ddlCompany.DataBind();
            ddlCompany.Items.Insert(0, new ListItem("All", ""));
        }
        #endregion

        #region Button
        protected void btnExport_Click(object sender, EventArgs e)
        {
            ExportReport();
        }
        #endregion

        #region DataLoad

        /// <summary>
        /// Returns null after showing a message when no GL data or no mapping lists come back;
        /// otherwise returns a DataSet holding one table of journal lines.
        /// </summary>
        public DataSet LoadData()
        {
            OpenDB();
            DateTime dtStartDate = Extensionz.ToDateTime(wdcStartDate.Value);
            DateTime dtEndDate = Extensionz.ToDateTime(wdcEndDate.Value);

            //Added PayRoll Period
            string strPeriodToTransfer = Extensionz.ToDateTime(LoginSession.LoginDate).Year + ddlPeriod.SelectedValue.Trim();
            string sCycle = ddlCycle.SelectedValue.Trim();

            GLInterfaceAdapter adpInterface = new GLInterfaceAdapter();
            GLAcctCodeAdapter adpAcctCode = new GLAcctCodeAdapter();
            GLCSTCodeSetupAdapter adpCSTCode = new GLCSTCodeSetupAdapter();

            GLInterfaceAdapter.Parameter objPara = new GLInterfaceAdapter.Parameter();
            objPara.Query.PeriodToTransfer = strPeriodToTransfer;
            objPara.Query.Cycle = sCycle;
            objPara.Query.dtDataFrom = dtStartDate;
            objPara.Query.dtDateTo = dtEndDate;
            objPara.Query.Company = ddlCompany.SelectedValue.Trim();
            objPara.Query.EmpNo = ddlEmp.SelectedValue.Trim();
            objPara.Query.objRole = Role;
            objPara.Query.FinanceUserCompanyList = EClaimSession.FinanceUserCompanyList;

            DataTable dtData = adpInterface.GetGLData(ref DbConn, objPara);
            DataTable dtTemp = null;
            if (dtData != null)
            {
                // Both mapping lists are loaded once per export and passed to ProcessData, so each
                // claim row is matched in memory.
                GLMappingItem[] GLMappingItem = adpAcctCode.GetGLAccCode(ref DbConn, "").ToArray<GLMappingItem>();
                GLCSTCodeItem[] GLCSTItem = adpCSTCode.GetGlCst(ref DbConn, "").ToArray<GLCSTCodeItem>();
                if (GLMappingItem != null && GLCSTItem != null)
                {

                    DataView dv = ProcessData(dtData, GLMappingItem, GLCSTItem).DefaultView;
                    // Sorting by company, reference and date keeps each employee's main, extra and
                    // GST lines next to each other in the report.
                    dv.Sort = "COMPANY,Reference,Date";
                    dtTemp = dv.ToTable();
                }
                else
                {
                    MsgBox.MsgPrompt(Page, "GL Mapping or GL Cost Centre Not Found!");
                    CloseDB();
                    return null;
                }
            }
            else
            {
                MsgBox.MsgPrompt(Page, "No Record Found.");
                CloseDB();
                return null;
            }

            DataSet dsData = new DataSet();
            dsData.Tables.Add(dtTemp);

            CloseDB();

            return dsData;
        }

        /// <summary>
        /// Turns each claim row into up to three kinds of journal lines: the main line from
        /// GetAccount, extra lines queued in arrNew, and a GST line. An empty input gives the empty
        /// template table.
        /// </summary>
        public DataTable ProcessData(DataTable dtMedical, Core.GLMappingItem[] GLMappingItem, Core.GLCSTCodeItem[] GLCSTItem)
        {
            DataTable dtTemp = GetTableTemplate();

            if (dtMedical.Rows.Count > 0)
            {
                // The connection is opened here because GetAccount may query distinct codes for
                // each row.
                OpenDB();

                for (int i = 0; i < dtMedical.Rows.Count; i++)
                {
                    DataRow dr = dtTemp.NewRow();
                    dr["Company"] = dtMedical.Rows[i]["COMPANY"].ToString().Trim();
                    dr["Date"] = Extensionz.ToDateTime(dtMedical.Rows[i]["APPROVED_DATE"]);
                    dr["Reference"] = GetEmpName(dtMedical.Rows[i]["EMP_NAME"].ToString().Trim());
                    // GetAccount also fills this row's description and Debit and may queue extra
                    // lines, so it must run before the checks below.
                    dr["New_Account"] = GetAccount(ref DbConn, dtMedical.Rows[i], dr, GLMappingItem, GLCSTItem);
                    // Rows whose claim type has no mapping, or whose mapping yields only extra
                    // lines, keep an empty description and are dropped, though their extra and GST
                    // lines are still added.
                    if (!string.IsNullOrEmpty(dr["NEW_ACCOUNT_DESCRIPTION"].ToString().Trim()))
                    {
                        dtTemp.Rows.Add(dr);
                    }

                    if (bNeedToAdd && arrNew.Count > 0)
                    {
                        for (int j = 0; j < arrNew.Count; j++)
                        {
                            DataRow drNew = dtTemp.NewRow();
                            drNew.ItemArray = dr.ItemArray;

                            // Keeps the cost-centre segment and swaps in the queued account code,
                            // e.g. C01--00 with code 5100 becomes C01-5100-00. Column names match
                            // regardless of case, so NEW_ACCOUNT finds New_Account.
                            drNew["NEW_ACCOUNT"] = drNew["NEW_ACCOUNT"].ToString().Split('-')[0] + "-" + ((drAddNew)arrNew[j]).sNewAccount + "-" + "00";
                            drNew["NEW_ACCOUNT_DESCRIPTION"] = ((drAddNew)arrNew[j]).sNewAcctDesc;
                            drNew["DEBIT"] = ((drAddNew)arrNew[j]).sAmount;
                            dtTemp.Rows.Add(drNew);

                        }
                        bNeedToAdd = false;
                        // Clearing here stops one row's queued lines from being written again for
                        // the next row.
                        arrNew.Clear();
                    }

                    if (Extensionz.ToDouble(dtMedical.Rows[i]["GST_AMOUNT"]) > 0)
                    {
                        DataRow drGST = dtTemp.NewRow();
                        drGST.ItemArray = dr.ItemArray;
                        ProceeGSTDataRow(dr, drGST, GLMappingItem);
                        // The GST line copies the main row's company, date and reference but
                        // debits only the GST amount, rounded to two decimals.
                        drGST["DEBIT"] = Math.Round(Extensionz.ToDouble(dtMedical.Rows[i]["GST_AMOUNT"]), 2);
                        dtTemp.Rows.Add(drGST);

                    }
                }

                CloseDB();
            }

            return dtTemp;
        }


        /// <summary>
        /// Points a GST line at the GST account under the same cost centre as the main line.
        /// </summary>
        public void ProceeGSTDataRow(DataRow dr, DataRow drGST, Core.GLMappingItem[] GLMappingItem)
        {
            // Takes the first three characters of the main account as the cost-centre segment, so
            // that account must be at least three characters long.
            string sCompany = dr["New_Account"].ToString().Substring(0, 3).Trim() + "-";
            // The first mapping whose description contains GST supplies the account; First throws
            // InvalidOperationException if none does.
            var item = GLMappingItem
            .Where(m => m.sAccountDesc.Contains("GST"))
            .First();

            sCompany = sCompany + item.sAccountCode.Trim() + "-" + "00";
            drGST["New_Account"] = sCompany;
            drGST["New_Account_Description"] = item.sAccountDesc.Trim();
        }


        public string GetEmpName(string sEmpName)
        {
            // Trims the name and cuts it to 30 characters, e.g. a 42-character name keeps its
            // first 30.
            return (sEmpName.Trim().Length > 30) ? sEmpName.Trim().Substring(0, 30) : sEmpName.Trim();
        }
        public DataTable GetTableTemplate()
        {
            // Create Table
            DataTable dtTable = new DataTable { TableName = "dtData" };
            // Create Column
            List<string> drTable = new List<string>
            {
                "Company,System.String",// 0
                "Date,System.DateTime",// 1
                "Reference,System.String",// 2
                "New_Account,System.String",// 3
                "New_Account_Description,System.String",// 4
                "Debit,System.Double", // 5
                "Credit,System.Double" // 6
            };


            // Build Table Schema
            for (int intLoop = 0; intLoop < drTable.Count; intLoop++)
            {
                // Each entry is split at the comma into a column name and a type name that
                // Type.GetType resolves, such as System.Double.
                DataColumn colData = new DataColumn(drTable[intLoop].Trim().Split(',')[0],
                                            System.Type.GetType(drTable[intLoop].Split(',')[1]));

                dtTable.Columns.Add(colData);
            }


            return dtTable;
        }

        /// <summary>
        /// One queued extra journal line: account code, description, and the amount as the text of
        /// the value rounded to two decimals.
        /// </summary>
        public struct drAddNew
        {
            public string sNewAccount;
            public string sNewAcctDesc;
            public string sAmount;
        }

        /// <summary>
        /// Builds the account as cost centre, account code and 00 joined by hyphens, and fills the
        /// new row's description and Debit. Without a mapping for MEDICAL_CODE it returns only the
        /// cost centre and a hyphen and leaves the description empty.
        /// </summary>
        public string GetAccount(ref DbConnect DbConn, DataRow drData, DataRow drNew, Core.GLMappingItem[] GLMappingItem, Core.GLCSTCodeItem[] GLCSTItem)
        {
            string sAccount = string.Empty;
            string sAcctCode = string.Empty;
            string sNewAcctDesc = string.Empty;
            // Used for the debit unless a field-based mapping names another column.
            string sAmountField = "EMPLOYER_AMOUNT"; //default

            sAccount = drData["COST_CENTRE_CODE"].ToString().Trim() + "-";//Get Cost center

            if (GLMappingItem.Count(o => o.sClaimType == drData["MEDICAL_CODE"].ToString().Trim()) > 0)
            {
                // The branch is chosen by the first mapping for this claim type: a sub-code, then
                // a field, then neither.
                var items = GLMappingItem.Where(m => m.sClaimType == drData["MEDICAL_CODE"].ToString().Trim());
                //1. If Subcode Need to distinct
                if (!string.IsNullOrEmpty(items.First().sSubCode.Trim()))
                {
                    //Additional 
                    if (!string.IsNullOrEmpty(items.First().sField))
                    {
                        if (items.Any())
                        {
                            GLInterfaceAdapter adpInterface = new GLInterfaceAdapter();
                            arrNew = new ArrayList();
                            // Mappings whose sub-code appears in this list are left out; each
                            // remaining mapping whose field holds a positive amount becomes an
                            // extra line, and sAcctCode stays empty, so the main line is dropped.
                            List<string> lstDistinct = adpInterface.GetDistinctCode(ref DbConn, drData["MEDICAL_CODE"].ToString().Trim(),
                                drData["SUBCODE"].ToString().Trim());
                            var item = items.Where(m => m.sClaimType == drData["MEDICAL_CODE"].ToString().Trim() && !lstDistinct.Contains(m.sSubCode));

                            string sMultiField = string.Empty;
                            foreach (var items2 in item)
                            {
                                if (Extensionz.ToDouble(drData[items2.sField]) > 0)
                                {
                                    // Skips a mapping only when its field equals the one just
                                    // queued, so only consecutive repeats of a field are dropped.
                                    if (!items2.sField.Equals(sMultiField))
                                    {
                                        bNeedToAdd = true;
                                        drAddNew drAdd = new drAddNew { sNewAccount = items2.sAccountCode.Trim(), sNewAcctDesc = items2.sAccountDesc.Trim(), 
                                            sAmount = Math.Round(Extensionz.ToDouble(drData[items2.sField].ToString()), 2).ToString() };
                                        arrNew.Add(drAdd);
                                        sMultiField = items2.sField;
                                    }
                                }

                            }
                        }
                    }
                    else
                    {
                        // Picks the mapping matching both the claim type and the row's SUBCODE;
                        // First throws if there is none.
                        var item = GLMappingItem.Where(n => n.sClaimType == drData["MEDICAL_CODE"].ToString().Trim() && n.sSubCode == drData["SUBCODE"].ToString().Trim()).First();
                        sAcctCode = item.sAccountCode.Trim();
                        sNewAcctDesc = item.sAccountDesc.Trim();
                    }

                }
                //2. If Field Need To distinct
                else if (!string.IsNullOrEmpty(items.First().sField.Trim()))
                {
                    // The first mapping's field supplies the main debit instead of
                    // EMPLOYER_AMOUNT.
                    sAmountField = items.First().sField.Trim();
                    sAcctCode = items.First().sAccountCode.Trim();
                    sNewAcctDesc = items.First().sAccountDesc.Trim();
                    arrNew = new ArrayList();
                    // Starts at 1 because the first mapping is already the main line; each later
                    // mapping with a positive amount becomes an extra line.
                    for (int j = 1; j < items.Count(); j++)
                    {
                        // Set even when no later field has a positive amount; ProcessData then
                        // writes no extra lines because arrNew is empty.
                        bNeedToAdd = true;

                        if (Extensionz.ToDouble(drData[items.ElementAt(j).sField]) > 0)
                        {
                            drAddNew drAdd = new drAddNew { sNewAccount = items.ElementAt(j).sAccountCode.Trim(), sNewAcctDesc = items.ElementAt(j).sAccountDesc.Trim(), sAmount = Math.Round(Extensionz.ToDouble(drData[items.ElementAt(j).sField]), 2).ToString() };
                            arrNew.Add(drAdd);
                        }
                    }


                }
                else // 3. General Need to distinct (e.g accident) but no field to distinct
                {
                    sAcctCode = items.First().sAccountCode.Trim();
                    sNewAcctDesc = items.First().sAccountDesc.Trim();
                }


                // E.g. cost centre C01 and code 5000 give C01-5000-00; an empty code gives
                // C01--00.
                sAccount = sAccount + sAcctCode + "-" + "00";                
                drNew["New_Account_Description"] = sNewAcctDesc;
                // Reads whichever amount column was chosen above, rounded to two decimals.
                drNew["Debit"] = Math.Round(Extensionz.ToDouble(drData[sAmountField]), 2);
            }
  
            return sAccount;
        }


        /// <summary>
        /// Returns the finance user's companies from the comma-separated session list as ID and
        /// NAME rows, keeping only codes found among the COM companies; returns null when the list
        /// is empty.
        /// </summary>
        public DataTable GetFinCompany(DropDownListDataManager ddlManager)
        {
            string strCompanyList = !string.IsNullOrEmpty(EClaimSession.FinanceUserCompanyList) ? EClaimSession.FinanceUserCompanyList : string.Empty;
            DataTable dtTemp = null;
            if (!string.IsNullOrEmpty(strCompanyList.Trim()))
            {
                TsList<MethodTableItem> objList = new TsList<MethodTableItem>();
                DataView dvCompany = ddlManager.GetDropDownListCat(ref DbConn, "COM", string.Empty);
                string[] strCom = strCompanyList.Split(',');
                for (int i = 0; i < strCom.Length; i++)
                {
                    // dvTemp refers to the same view as dvCompany, so each RowFilter replaces the
                    // previous one rather than narrowing it.
                    DataView dvTemp = dvCompany;
                    dvTemp.RowFilter = "ID = '" + strCom[i].Trim() + "'";

                    if (dvTemp.Count > 0)
                    {
                        objList.Add(new MethodTableItem(strCom[i].Trim(), dvTemp[0].Row["NAME"].ToString().Trim()));
                    }
                }
                // The list is converted to a DataTable, and its first two columns are renamed to
                // match the ID and NAME columns of the full company list.
                dtTemp = (DataTable)objList;
                // Return convert to comp_code and comp_name
                dtTemp.Columns[0].ColumnName = "ID";
                dtTemp.Columns[1].ColumnName = "NAME";
            }
            return dtTemp;
        }

        #endregion

        #region Report

        /// <summary>
        /// Opens the template, fills it with LoadData's table and returns the filled workbook.
        /// </summary>
        public ExcelFile CreateReport()
        {
            XlsFile xlsTemplate = new XlsFile(true);


            ExcelFile xlsFile = null;
            if (!string.IsNullOrEmpty(("../Report/Template/GLReport.xls")))
            {
                xlsTemplate.Open(System.Web.HttpContext.Current.Server.MapPath("../Report/Template/GLReport.xls"));
                using (FlexCelReport fr = new FlexCelReport())
                {
                    DataSet ds = new DataSet();
                    ds = LoadData();
                    if (ds != null)
                    {
                        // When LoadData returns null no table is added, and the template is still
                        // run.
                        fr.AddTable(ds);
                    }

                    // Registers FormatImp so the template can call it by the name FormatImp.
                    fr.SetUserFunction("FormatImp", new FormatImp());

                    fr.Run(xlsTemplate);
                    xlsFile = xlsTemplate;
                }
            }
            else return null;



            return xlsFile;
        }


        /// <summary>
        /// Template function taking a value and a field name; returns the value rounded to two
        /// decimals for currency (not CURRENCY_CODE), EXG_RATE, amount or GST fields, and null for
        /// anything else or an empty value.
        /// </summary>
        protected class FormatImp : TFlexCelUserFunction
        {
            public override object Evaluate(object[] parameters)
            {
                if (parameters[0] != null && parameters[1] != null && !string.IsNullOrEmpty(parameters[0].ToString()))
                {

                    string field = parameters[1].ToString().ToUpper().Trim();
                    if ((field.Contains("CURRENCY") && field != "CURRENCY_CODE") || field == "EXG_RATE" || field.Contains("AMOUNT") || field.Contains("GST"))
                    {
                        return Math.Round(Extensionz.ToDouble(parameters[0]), 2);
                    }
                }

                return null;
            }



        }

        /// <summary>
        /// Sends the report as an attachment named GLReport.xls; returns false only when
        /// CreateReport gives null.
        /// </summary>
        public bool ExportReport()
        {
            ExcelFile xlsFile = CreateReport();

            if (xlsFile != null)
            {
                using (var stream = new MemoryStream())
                {
                    // Auto-fits sheet columns 1 to 7 with a 1.3 width factor before saving.
                    xlsFile.AutofitCol(1, 7, false, float.Parse("1.3"));
                    xlsFile.Save(stream);
                    // Rewinds the stream before ToArray is sent in the response.
                    stream.Position = 0;

                    HttpContext.Current.Response.Clear();
                    HttpContext.Current.Response.AddHeader("Content-Disposition", "attachment; filename=" + "GLReport.xls");
                    HttpContext.Current.Response.AddHeader("Content-Length", stream.Length.ToString());
                    HttpContext.Current.Response.ContentType = "application/excel";
                    HttpContext.Current.Response.BinaryWrite(stream.ToArray());
                    // Response.End stops further page processing once the file is written.
                    HttpContext.Current.Response.End();
                }
                return true;
            }

            return false;
        }


        #endregion
        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Reloads the employee list for the newly chosen company.
            OpenDB();
            FillEmployee();
            CloseDB();
        }
    }
}
