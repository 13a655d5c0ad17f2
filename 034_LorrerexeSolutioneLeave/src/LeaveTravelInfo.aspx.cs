/*
 * Shows the travel details of one leave record, picked by the numeric "id" query value, on first
 * load only. The ID must parse as a long before any query runs. The session's travel-form setting
 * then chooses the layout. When it is "1", the first travel row is written as labelled HTML into a
 * literal. Otherwise the joined travel and leave rows are bound to a data list. One connection,
 * opened from the session's DbToken, serves the chosen branch and is closed at the end.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.eLeave;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eLeave
{
    public class LeaveTravelInfo : Lorrerex.eSolution.eLeave.ELeaveBasePage
    {
        protected HtmlForm form1;
        protected Literal litTravelInfo;
        protected DataList dlistTravelDtl;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                DbConnect dbConn = new DbConnect();
                string idLeave = string.Empty;
                // A missing or blank "id" leaves idLeave empty, and the page then renders nothing.
                if (!string.IsNullOrEmpty(Request.QueryString["id"]))
                    idLeave = Request.QueryString["id"].Trim();
                long idValue;
                // Any ID that does not parse as a long is blanked, so only a digit-only value
                // (with optional sign) is ever concatenated into the SQL below.
                if (!long.TryParse(idLeave, out idValue))
                    idLeave = string.Empty;

                if (!string.IsNullOrEmpty(idLeave))
                { 
                    dbConn.OpenConnection((DbToken)Session["DbToken"]);
                                                    
                    // "1" selects the detailed travel form. Any other value, including an unset
                    // one, falls through to the list view.
                    if (ELeaveSession.TravelForm == "1")
                    {
                        String sqlStr = "select TRAVELDATE,TRAVELPLACE,TRAVEL_REASON,TRAVEL_DEPARTURE,TRAVEL_RETURN,TRAVEL_CLASS,TRAVEL_ROUTE,TRAVEL_TRANSPORT,TRAVEL_TICKET,FLIGHT_INSURANCE,CAR_TRANSFER,OTHER_SERVICE,HOTEL_INFO,ADVANCE_CASH,TRAVEL_REMARK from LEAVETRAVELINFO where ID = " + idLeave + " order by TRAVELID";

                        IDataReader dr = null;
                        Boolean result = dbConn.FillReader(sqlStr, false, ref dr);
                        // On failure the reader is still null, so the page shows the error, closes
                        // the connection and stops before touching dr.
                        if (!result)
                        {
                            MsgBox.MsgPrompt(this, dbConn.ErrMsg);
                            dbConn.CloseConnection();
                            return;
                        }

                        // Only the first row, the lowest TRAVELID, is shown. Index 0 (TRAVELDATE)
                        // is selected but never printed, and indices 1 to 14 follow the select
                        // list in order.
                        if (dr.Read())
                        {
                            litTravelInfo.Text = "<u>Travel Info</u><br>";

                            // Every value is HTML-encoded because the literal's Text is emitted as
                            // raw markup, while the labels and <br> tags are meant to stay markup.
                            litTravelInfo.Text += "Destination: " + HttpUtility.HtmlEncode(dr.GetValue(1).ToString().Trim()) + "<br>";
                            litTravelInfo.Text += "Reason of Traveling: " + HttpUtility.HtmlEncode(dr.GetValue(2).ToString().Trim()) + "<br>";
                            litTravelInfo.Text += "Date & Time of Departure: " + HttpUtility.HtmlEncode(dr.GetValue(3).ToString().Trim()) + "<br>";
                            litTravelInfo.Text += "Date & Time of Return: " + HttpUtility.HtmlEncode(dr.GetValue(4).ToString().Trim()) + "<br>";
                            litTravelInfo.Text += "Class of Travel: " + HttpUtility.HtmlEncode(dr.GetValue(5).ToString().Trim()) + "<br>";
                            litTravelInfo.Text += "Travel Route In Details: " + HttpUtility.HtmlEncode(dr.GetValue(6).ToString().Trim()) + "<br>";
                            litTravelInfo.Text += "Mode of Transport: " + HttpUtility.HtmlEncode(dr.GetValue(7).ToString().Trim()) + "<br>";
                            litTravelInfo.Text += "Ticket Required: " + HttpUtility.HtmlEncode(dr.GetValue(8).ToString().Trim()) + "<br>";
                            litTravelInfo.Text += "Flight Insurance: " + HttpUtility.HtmlEncode(dr.GetValue(9).ToString().Trim()) + "<br>";
                            litTravelInfo.Text += "Car Transfer: " + HttpUtility.HtmlEncode(dr.GetValue(10).ToString().Trim()) + "<br>";
                            litTravelInfo.Text += "Other Service: " + HttpUtility.HtmlEncode(dr.GetValue(11).ToString().Trim()) + "<br>";
                            litTravelInfo.Text += "Date & Place of Hotel Reservation: " + HttpUtility.HtmlEncode(dr.GetValue(12).ToString().Trim()) + "<br>";
                            litTravelInfo.Text += "Cash Advance Required (Sing $): " + HttpUtility.HtmlEncode(dr.GetValue(13).ToString().Trim()) + "<br>";
                            litTravelInfo.Text += "Remark: " + HttpUtility.HtmlEncode(dr.GetValue(14).ToString().Trim());
                        }
                        dr.Close();
                    }
                    else
                    {
                    
                        String sqlStr = "select l.EMPCODE,l.LEAVE_CODE,l.ID,TRAVELDATE,TRAVELPLACE,TRAVELINFO,TRAVELADDR,TRAVELPHONE from LEAVETRAVELINFO as l,EMPLEAVE as el where l.ID = el.ID" ;
                        if (!string.IsNullOrEmpty(Request.QueryString["id"]))
                        {
                            // This branch runs only when idLeave is non-empty, so the query string
                            // is non-empty too and the ID filter is always appended.
                            sqlStr += " and l.ID=" + idLeave;
                        }

                        DataTable dt = new DataTable();
                        dbConn.FillTable(sqlStr, false, ref dt);

                        dlistTravelDtl.DataSource = dt;
                        dlistTravelDtl.DataBind();
                    }
                    dbConn.CloseConnection();


                }
               
               
            }
        }
    }
}
