/*
 * Renders one employee's pay slip or yearly pay history for a session already marked as
 * authenticated, either as HTML inside the page or as an inline PDF written straight to the
 * response. Page_Load reads the period and display settings from the EPaySlipToken in session,
 * looks up the company logo, then asks PaySlipTemplateAdapter whether a stored slip exists before
 * opening a reader on it. Every adapter call shares the one DbConnect, and its dbDataSet carries
 * the existence checks back. getHTMLPaySlip is the fallback when no stored slip exists, and a
 * successful view clears the token's Authenticated flag.
 */
#region USING DIRECTIVES

using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.ePaySlip.Adapter;

#endregion

namespace Lorrerex.eSolution.ePaySlip
{
    public partial class PaySlipViewer : EPaySlipBasePage
    {
        #region CONNECTION

        //DB initialize
        DbConnect DbConn = new DbConnect();
        /// <summary>
        /// Every query goes through this adapter, passing DbConn by ref so that results land on
        /// that same connection object.
        /// </summary>
        PaySlipTemplateAdapter adpPSTemplate = new PaySlipTemplateAdapter();
        /// <summary>
        /// Shared reader reused for whichever slip query runs; each branch closes it before closing
        /// the connection.
        /// </summary>
        IDataReader ReadSlip = null;

        #endregion

        #region PRIVATE VARIANCE

        /// <summary>
        /// Only assigned inside getHTMLPaySlip, so on the other paths it stays null when the logo
        /// file check at the end of Page_Load builds its path.
        /// </summary>
        private String sImageFile;

        //cycle - cut off date; year - year
        private string sCyle = string.Empty;
        private string sYearMonth = string.Empty;
        /// <summary>
        /// Taken from the token's EmpNo in Page_Load and trimmed at each use; it must be set before
        /// getHTMLPaySlip runs.
        /// </summary>
        private string sEmpCode = string.Empty;

        /// <summary>
        /// Logo file name from the company logo query; when it is empty, getHTMLPaySlip falls back
        /// to the token's Logo.
        /// </summary>
        private string sLogoValue = string.Empty;
        /// <summary>
        /// Column read from the company lookup; Page_Load switches it to COMPANYCODE when the
        /// source is Oracle.
        /// </summary>
        private string sCompanyFieldGlobal = "COMPANY_CODE";

        #endregion

        #region DATABASE CONNECTION LOGIC
        private void CloseDB()
        {
            DbConn.CloseConnection();
        }
        /// <summary>
        /// Connection details come from the DbToken kept in session, so this relies on that entry
        /// having been set earlier.
        /// </summary>
        private void OpenDB()
        {
            DbConn.OpenConnection((DbToken)Session["DbToken"]);
        }
        #endregion

        #region USER-DEFINE METHODS

        /// <summary>
        /// Fallback renderer for a stored HTML slip, called only when the stored-image row is empty
        /// and a PDF was not requested. It needs sCyle, sYearMonth, sEmpCode and sLogoValue set
        /// beforehand. It does not call EnablePrint on success, so the print state set at the start
        /// of Page_Load stays.
        /// </summary>
        private void getHTMLPaySlip()
        {
            // The outcome is read from the TPAYSLIP table left in DbConn.dbDataSet, and only the
            // first row is inspected.
            bool checkImage = adpPSTemplate.CheckImagePaySlip(ref DbConn, false, "TPAYSLIP", sCyle, sEmpCode.Trim(), sYearMonth);
            DataSet dsCheckImage = DbConn.dbDataSet;

            if (dsCheckImage.Tables["TPAYSLIP"] != null && dsCheckImage.Tables["TPAYSLIP"].Rows.Count > 0)
            {
                DataRow drPSImage = dsCheckImage.Tables["TPAYSLIP"].Rows[0];
                // A null or empty PAYSLIP column counts as no record, just like a missing table or
                // zero rows.
                if (drPSImage["PAYSLIP"] != null && drPSImage["PAYSLIP"].ToString() != string.Empty)
                {
                    OpenDB();
                    Session.Add("sesHTMLpay", null);
                    ReadSlip = adpPSTemplate.OpenHTMLPaySlip(ref DbConn, false, sCyle, sEmpCode.Trim(), sYearMonth);
                    // A company-specific logo wins; the token's default Logo is used only when the
                    // company lookup returned nothing.
                    if (sLogoValue == string.Empty)
                        sImageFile = ((EPaySlipToken)Session["EPaySlipToken"]).Logo;
                    else
                        sImageFile = sLogoValue;

                    imgCompanyLogo.ImageUrl = "~/ePaySlip/Image/" + sImageFile;
                    // With several rows, each one overwrites the literal, so the last row is
                    // shown.
                    while (ReadSlip.Read())
                    {
                        litPaySlip.Text = ReadSlip[0].ToString();
                    }

                    ReadSlip.Close();
                    ((EPaySlipToken)Session["EPaySlipToken"]).Authenticated = string.Empty;
                    CloseDB();
                }
                else
                {
                    // The no-record case hides the logo and, through EnablePrint("3"), the print
                    // button.
                    litPaySlip.Text = "No record available for viewing.";
                    EnablePrint("3");
                    imgCompanyLogo.Visible = false;
                }
            }
            else
            {
                litPaySlip.Text = "No record available for viewing.";
                EnablePrint("3");
                imgCompanyLogo.Visible = false;
            }
        }

        /// <summary>
        /// Splits the token's YearMonthCycle. For a seven-character value the first six characters
        /// become sYearMonth and the seventh becomes sCyle, and any characters after the seventh
        /// are ignored. A value of six characters or fewer is kept whole as sYearMonth, and sCyle
        /// keeps its previous value, empty on a fresh request. Calling it twice gives the same
        /// result.
        /// </summary>
        private void GetCycleYear()
        {
            if (((EPaySlipToken)Session["EPaySlipToken"]).YearMonthCycle.Length > 6)
            {
                sCyle = ((EPaySlipToken)Session["EPaySlipToken"]).YearMonthCycle.Substring(6, 1);
                sYearMonth = ((EPaySlipToken)Session["EPaySlipToken"]).YearMonthCycle.Substring(0, 6);
            }
            else
            {
                sYearMonth = ((EPaySlipToken)Session["EPaySlipToken"]).YearMonthCycle;
            }
        }

        /// <summary>
        /// Shows or hides the print button by CSS display rather than Visible, so the button is
        /// still rendered. An empty display value shows it and "none" hides it. "0", null or blank
        /// require only the token's EnablePrint to be "1". "1" also requires that pay slips are not
        /// PDF. "2" also requires that pay history is not PDF. Any other value, such as "3", always
        /// hides it.
        /// </summary>
        private void EnablePrint(String sCheck)
        {
            // The null test comes before Trim, so a null argument never reaches the Trim call.
            if (sCheck == "0" || sCheck == null || sCheck.Trim() == string.Empty)
            {
                if (((EPaySlipToken)Session["EPaySlipToken"]).EnablePrint == "1")
                    btnPrint.Style.Add("display", string.Empty);
                else
                    btnPrint.Style.Add("display", "none");
            }
            else if (sCheck == "1")
            {
                if (((EPaySlipToken)Session["EPaySlipToken"]).EnablePrint == "1"
                    && ((EPaySlipToken)Session["EPaySlipToken"]).PdfPaySlip != "1")
                    btnPrint.Style.Add("display", string.Empty);
                else
                    btnPrint.Style.Add("display", "none");
            }
            else if (sCheck == "2")
            {
                if (((EPaySlipToken)Session["EPaySlipToken"]).EnablePrint == "1"
                    && ((EPaySlipToken)Session["EPaySlipToken"]).PdfPayHistory != "1")
                    btnPrint.Style.Add("display", string.Empty);
                else
                    btnPrint.Style.Add("display", "none");
            }
            else
                btnPrint.Style.Add("display", "none");
        }

        /// <summary>
        /// Rewrites fixed widths, font sizes and left offsets in the slip markup with plain
        /// substring replacement. Each offset pattern includes "px", so "left: 168px" does not
        /// match "left: 1680px".
        /// </summary>
        private string ChangeA4Paper(string sPicture)
        {
            sPicture = sPicture.Replace("width=\"1059\"", "width=\"0\"");

            // Order matters here: 8pt becomes 7pt before 9pt becomes 8pt, so an original 9pt ends
            // at 8pt. Swapping the two lines would turn 9pt into 7pt.
            sPicture = sPicture.Replace("font-size: 12pt;", "font-size: 10pt;");
            sPicture = sPicture.Replace("font-size: 8pt;", "font-size: 7pt;");
            sPicture = sPicture.Replace("font-size: 9pt;", "font-size: 8pt;");

            // None of the new offsets equals an offset replaced later in the list, so no value is
            // moved twice.
            sPicture = sPicture.Replace("left: 168px", "left: 154px");
            sPicture = sPicture.Replace("left: 188px", "left: 174px");
            sPicture = sPicture.Replace("left: 249px", "left: 212px");
            sPicture = sPicture.Replace("left: 319px", "left: 275px");
            sPicture = sPicture.Replace("left: 442px", "left: 389px");
            sPicture = sPicture.Replace("left: 381px", "left: 328px");
            sPicture = sPicture.Replace("left: 584px", "left: 519px");
            sPicture = sPicture.Replace("left: 517px", "left: 460px");
            sPicture = sPicture.Replace("left: 617px", "left: 545px");
            sPicture = sPicture.Replace("left: 787px", "left: 695px");
            sPicture = sPicture.Replace("left: 702px", "left: 626px");
            sPicture = sPicture.Replace("left: 924px", "left: 827px");
            sPicture = sPicture.Replace("left: 860px", "left: 760px");
            sPicture = sPicture.Replace("left: 1027px", "left: 910px");
            sPicture = sPicture.Replace("left: 991px", "left: 891px");

            sPicture = sPicture.Replace("left: 171px", "left: 161px");
            sPicture = sPicture.Replace("left: 191px", "left: 181px");
            sPicture = sPicture.Replace("left: 208px", "left: 172px");
            sPicture = sPicture.Replace("left: 276px", "left: 232px");
            sPicture = sPicture.Replace("left: 344px", "left: 291px");
            sPicture = sPicture.Replace("left: 412px", "left: 357px");
            sPicture = sPicture.Replace("left: 480px", "left: 423px");
            sPicture = sPicture.Replace("left: 548px", "left: 484px");
            sPicture = sPicture.Replace("left: 821px", "left: 720px");
            sPicture = sPicture.Replace("left: 616px", "left: 544px");
            sPicture = sPicture.Replace("left: 684px", "left: 605px");
            sPicture = sPicture.Replace("left: 752px", "left: 658px");
            sPicture = sPicture.Replace("left: 950px", "left: 851px");
            sPicture = sPicture.Replace("left: 885px", "left: 787px");
            sPicture = sPicture.Replace("left: 1015px", "left: 900px");

            return sPicture;
        }

        //set the script timeout
        private int timeOut { get; set; }
        /// <summary>
        /// Saves the current script timeout and limits this page to 20 seconds. ASP.NET applies
        /// ScriptTimeout only when debug compilation is off.
        /// </summary>
        protected void Page_Init(object sender, System.EventArgs e)
        {
            timeOut = Server.ScriptTimeout;
            Server.ScriptTimeout = 20;
        }

        private void Unload(object sender, System.EventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// Entry point. Everything is gated on the token's Authenticated flag being "OK", and the
        /// token is read from session without a null check.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (((EPaySlipToken)Session["EPaySlipToken"]).Authenticated == "OK")
            {
                GetCycleYear();
                EnablePrint("0");
                //get company logo 
                OpenDB();

                string sCompanyCode = string.Empty;
                // The Oracle column name is set here, but the company lookup below runs only for
                // MSSQL. On any other source sCompanyCode stays empty when the logo query runs.
                if (DbConn != null && DbConn.DbSource == DataSourceDBList.ORACLE)
                    sCompanyFieldGlobal = "COMPANYCODE";

                if (DbConn != null && DbConn.DbSource == DataSourceDBList.MSSQL)
                {
                    // If several rows come back, the loop keeps the company code from the last
                    // one.
                    IDataReader drCompanyMulti = adpPSTemplate.FindCompanyMulti(ref DbConn, false, ((EPaySlipToken)Session["EPaySlipToken"]).EmpNo, "1", string.Empty);
                    while (drCompanyMulti.Read())
                        sCompanyCode = drCompanyMulti[sCompanyFieldGlobal].ToString().Trim();
                    drCompanyMulti.Close();
                }

                // As with the company lookup, the last row read decides sLogoValue.
                IDataReader drLogoValue = adpPSTemplate.OpenCompanyLogo(ref DbConn, false, sCompanyCode);
                while (drLogoValue.Read())
                    sLogoValue = drLogoValue[0].ToString().Trim();

                drLogoValue.Close();

                //set width and height
                if (!string.IsNullOrEmpty(((EPaySlipToken)Session["EPaySlipToken"]).LogoHeight) && !string.IsNullOrEmpty(((EPaySlipToken)Session["EPaySlipToken"]).LogoWidth))
                {
                    // Applied only when both dimensions are present, with "px" appended, so a
                    // width of "120" becomes "120px".
                    imgCompanyLogo.Style.Add("Width", ((EPaySlipToken)Session["EPaySlipToken"]).LogoWidth + "px");
                    imgCompanyLogo.Style.Add("Height", ((EPaySlipToken)Session["EPaySlipToken"]).LogoHeight + "px");
                }

                try
                {
                    OpenDB();
                    PaySlipLogin handler = this.Context.Handler as PaySlipLogin;
                    // The employee number and period must be set before either the history or the
                    // slip query runs.
                    sEmpCode = ((EPaySlipToken)Session["EPaySlipToken"]).EmpNo;

                    //Get Cycle & Year
                    GetCycleYear();

                    // A report type of "2" selects yearly history from the E_IRAS table, queried
                    // by year only. Any other value selects the pay slip for the year-month and
                    // cycle. RptType is cleared afterwards, so the next request defaults to a pay
                    // slip.
                    if (((EPaySlipToken)Session["EPaySlipToken"]).RptType == "2")
                    {
                        bool checkty;
                        // The history queries take the first four characters of sYearMonth as the
                        // year.
                        if (sYearMonth.Length > 3)
                            checkty = adpPSTemplate.CheckMulti(ref DbConn, false, sYearMonth.Substring(0, 4), sEmpCode.Trim());
                        else
                            checkty = adpPSTemplate.CheckMulti(ref DbConn, false, sYearMonth.Trim(), sEmpCode.Trim());

                        DataSet dsCheckty = DbConn.dbDataSet;

                        // A history record exists only when E_IRAS has a first row whose REPORT
                        // column is non-empty.
                        if (dsCheckty.Tables["E_IRAS"] != null && dsCheckty.Tables["E_IRAS"].Rows.Count > 0)
                        {
                            DataRow drCheckty = dsCheckty.Tables["E_IRAS"].Rows[0];
                            if (drCheckty["REPORT"] != null && drCheckty["REPORT"].ToString() != string.Empty)
                            {
                                ReadSlip = adpPSTemplate.OpenImageMulti(ref DbConn, false, sEmpCode.Trim(), sYearMonth.Substring(0, 4));
                                while (ReadSlip.Read())
                                {
                                    // When pay history is not PDF, the stored bytes are decoded as
                                    // HTML text. Otherwise they are streamed unchanged as a PDF.
                                    if (((EPaySlipToken)Session["EPaySlipToken"]).PdfPayHistory != "1")
                                    {
                                        // Bytes are decoded with the platform default code page,
                                        // so stored text in another encoding would show wrong
                                        // characters.
                                        string view = System.Text.Encoding.Default.GetString((byte[])ReadSlip[0]);
                                        // Narrows the stored stylesheet rule so that only divs
                                        // inside table cells are absolutely positioned.
                                        view = view.Replace("div { position: absolute }", "td div { position: absolute }");

                                        // This replaces every occurrence of the text 794 anywhere
                                        // in the markup, not only in one attribute.
                                        view = view.Replace("794", "250");
                                        if (((EPaySlipToken)Session["EPaySlipToken"]).A4Paper == "1")
                                            view = ChangeA4Paper(view);

                                        // The literal writes the markup as HTML. Clearing
                                        // Authenticated next means a refresh or second request
                                        // gets "Access denied."
                                        litPaySlip.Text = view;
                                        ((EPaySlipToken)Session["EPaySlipToken"]).Authenticated = string.Empty;
                                    }
                                    else
                                    {
                                        // Everything buffered so far is discarded so that the
                                        // response holds only the PDF bytes, shown inline in the
                                        // browser.
                                        Response.Clear();
                                        Response.ClearHeaders();
                                        Response.ClearContent();
                                        Response.ContentType = "application/pdf";
                                        Response.AddHeader("content-disposition", "inline;filename=Payslip.pdf");
                                        Response.BinaryWrite((Byte[])ReadSlip[0]);
                                        ((EPaySlipToken)Session["EPaySlipToken"]).Authenticated = string.Empty;
                                        ReadSlip.Close();
                                        CloseDB();
                                        // Response.End stops the request by raising
                                        // ThreadAbortException. That is why the reader and
                                        // connection are closed just before it and the loop does
                                        // not continue.
                                        Response.End();
                                    }
                                    // Only reached on the HTML path, where the button is allowed
                                    // only if pay history is not PDF.
                                    EnablePrint("2");
                                }

                                ReadSlip.Close();
                                CloseDB();
                            }
                            else
                            {
                                litPaySlip.Text = "No record available for viewing.";
                                EnablePrint("3");
                                imgCompanyLogo.Visible = false;
                            }

                        }
                        else
                        {
                            litPaySlip.Text = "No record available for viewing.";
                            EnablePrint("3");
                            imgCompanyLogo.Visible = false;
                        }
                        ((EPaySlipToken)Session["EPaySlipToken"]).RptType = string.Empty;
                    }
                    else
                    {
                        // Same existence check as in getHTMLPaySlip, but here the TPAYSLIP column
                        // decides whether a stored image slip exists.
                        bool checkImage = adpPSTemplate.CheckImagePaySlip(ref DbConn, false, "TPAYSLIP", sCyle, sEmpCode.Trim(), sYearMonth);
                        DataSet dsCheckImage = DbConn.dbDataSet;

                        if (dsCheckImage.Tables["TPAYSLIP"] != null && dsCheckImage.Tables["TPAYSLIP"].Rows.Count > 0)
                        {
                            DataRow drPSImage = dsCheckImage.Tables["TPAYSLIP"].Rows[0];
                            if (drPSImage["TPAYSLIP"] != null && drPSImage["TPAYSLIP"].ToString() != string.Empty)
                            {
                                // Loads the stored image slip for cycle, employee and year-month;
                                // the rows are handled like the history branch, but under the
                                // PdfPaySlip setting.
                                ReadSlip = adpPSTemplate.OpenImagePaySlip(ref DbConn, false, sCyle, sEmpCode.Trim(), sYearMonth);

                                while (ReadSlip.Read())
                                {
                                    if (((EPaySlipToken)Session["EPaySlipToken"]).PdfPaySlip != "1")
                                    {
                                        string view = System.Text.Encoding.Default.GetString((byte[])ReadSlip[0]);
                                        view = view.Replace("div { position: absolute }", "td div { position: absolute }");
                                        view = view.Replace("794", "250");  //replace bg width

                                        //change to paper a4
                                        if (((EPaySlipToken)Session["EPaySlipToken"]).A4Paper == "1")
                                            view = ChangeA4Paper(view);

                                        //push into contain
                                        litPaySlip.Text = view;
                                        ((EPaySlipToken)Session["EPaySlipToken"]).Authenticated = string.Empty;
                                    }
                                    else
                                    {
                                        Response.Clear();
                                        Response.ClearHeaders();
                                        Response.ClearContent();
                                        Response.ContentType = "application/pdf";
                                        Response.AddHeader("content-disposition", "inline;filename=Payslip.pdf");
                                        Response.BinaryWrite((Byte[])ReadSlip[0]);
                                        ((EPaySlipToken)Session["EPaySlipToken"]).Authenticated = string.Empty;
                                        ReadSlip.Close();
                                        CloseDB();
                                        Response.End();
                                    }
                                    // On the HTML path, print stays available unless pay slips are
                                    // set to PDF.
                                    EnablePrint("1");
                                }
                                ReadSlip.Close();
                                CloseDB();
                            }
                            else
                            {
                                // An empty image slip with PDF requested is treated as no record;
                                // otherwise the stored HTML slip is tried.
                                if (((EPaySlipToken)Session["EPaySlipToken"]).PdfPaySlip == "1")
                                {
                                    litPaySlip.Text = "No record available for viewing.";
                                    EnablePrint("3");
                                    imgCompanyLogo.Visible = false;
                                }
                                else
                                    getHTMLPaySlip();
                            }
                        }
                        else
                        {
                            litPaySlip.Text = "No record available for viewing.";
                            EnablePrint("3");
                            imgCompanyLogo.Visible = false;
                        }
                    }

                    //Check whether logo image is avaliable or not.
                    string sCheckLogo = Server.MapPath("Image") + "\\" + sImageFile;
                    // When sImageFile was never assigned, the path ends in the separator and names
                    // a folder, so File.Exists returns false and the logo is hidden.
                    if (!System.IO.File.Exists(sCheckLogo))
                        imgCompanyLogo.Style.Add("display", "none");
                    else
                        imgCompanyLogo.Style.Add("display", string.Empty);
                }
                catch (Exception ex)
                {
                    // Any failure in the lookups or rendering is shown to the user as a message
                    // box instead of an error page.
                    MsgBox.MsgPrompt(this, ex.Message);
                }

                // Runs whether or not the try block succeeded, so the connection opened at the
                // start is closed on the error path too.
                CloseDB();
            }
            else
            {
                // Reached when the flag is not "OK", including after an earlier successful view
                // cleared it.
                litPaySlip.Text = "Access denied.";
                imgCompanyLogo.Visible = false;
                btnPrint.Visible = false;
            }
        }
    }
}
