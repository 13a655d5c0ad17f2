/*
 * Builds the DataTables behind a travel calendar and the HTML for its detail popup.
 * PopulateMasterTable creates one row per day for each travel type, with the types found through
 * the claim's template, or one "TRAVEL" row per day when no types come back. ProcessTravelRecord
 * expands each travel transaction from GetTravelTrx into one linked row per day and keeps only
 * rows inside the shown range. The instance flag set by PopulateMasterTable decides which column
 * ProcessTravelRecord uses for Code, so the master table must be built first on the same instance.
 * GetPopupTravelCalendar renders one transaction as label/value table rows, driven by the
 * template's visible fields.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.eClaim.Business
{
    public class TravelCalendarManager
    {
        /// <summary>
        /// Set only by PopulateMasterTable and read by ProcessTravelRecord; it stays false on a new
        /// instance.
        /// </summary>
        private bool bTravelTypeHasRecord;
        /// <summary>
        /// Returns a table covering dtStartDate through dtEndDate inclusive, with rows grouped by
        /// day and, within a day, ordered as the travel types are returned.
        /// </summary>
        public DataTable PopulateMasterTable(ref  DbConnect DbConn, DateTime dtStartDate, DateTime dtEndDate, string sClaimCode) 
        {
            //*********** Build Master Table Schema **************//
            var dtMaster = new DataTable();
            dtMaster.Columns.Add("EventDay", typeof(DateTime));
            dtMaster.Columns.Add("Code");
            dtMaster.Columns.Add("Desc");

            //*** Define Column
            var tsTo = dtEndDate - dtStartDate;
            // TimeSpan.Days drops the time part, so Jan 1 to Jan 3 gives 2 and the loop below
            // covers three days; if the end is before the start, no rows are added.
            var TotalDateCount = tsTo.Days;

            // The category is empty when the template has no TRAVEL_TYPE field; the adapter then
            // decides what the type query returns.
            var  sTravelTypeCategory = GetTravelTypeCategory(ref DbConn, sClaimCode); 
            var  dtTrvType = GetTravelRequestType(ref DbConn, sTravelTypeCategory); 
            bTravelTypeHasRecord = dtTrvType != null && dtTrvType.Rows.Count > 0;

            for (int i = 0; i <= TotalDateCount; i++)
            {
                if (bTravelTypeHasRecord)
                {
                    if (dtTrvType != null)
                        for (int j = 0; j < dtTrvType.Rows.Count; j++)
                        {
                            DateTime dtToAdd = dtStartDate.AddDays(i);
                            // With three travel types and a two-day range, this produces six rows:
                            // three per day, each carrying the same EventDay.
                            var row = dtMaster.NewRow(); row["Code"] = dtTrvType.Rows[j]["CODE"].ToString().Trim();
                            row["Desc"] = dtTrvType.Rows[j]["DESC"].ToString().Trim();
                            row["EventDay"] = dtToAdd;
                            dtMaster.Rows.Add(row);
                        }
                }
                else
                {
                    DateTime dtToAdd = dtStartDate.AddDays(i);
                    var row = dtMaster.NewRow();
                    // Fallback code and text, used for every day when no travel types exist.
                    row["Code"] = "TRAVEL";
                    row["Desc"] = "Travel";
                    row["EventDay"] = dtToAdd;
                    dtMaster.Rows.Add(row);
                }
            }
            return dtMaster;
        }

        /// <summary>
        /// Returns only the schema for calendar events; Code has no explicit type, so it defaults
        /// to string.
        /// </summary>
        public DataTable PopulateChildTable()
        { 
            return new DataTable("dtChild")
                       {
                           Columns =
                               {
                                   {"EventTitle", typeof(string)},
                                   {"EventDay", typeof(DateTime)},
                                   "Code",
                                   {"Color", typeof(System.Drawing.Color)}
                               }
                       };
        }

        /// <summary>
        /// Returns null when the adapter call fails; on success the table is read back from the
        /// connection's DataSet under the name passed in.
        /// </summary>
        public DataTable GetTravelRequestType(ref  DbConnect DbConn, string sCategory)
        {

            if (Singleton<ClmTravelRequestAdapter>.Instance.GetTravelRequestType(ref  DbConn, "dtTravelType", sCategory))
                return (DbConn.dbDataSet.Tables["dtTravelType"]);
            return null;
        }

        /// <summary>
        /// The window is passed to the adapter as query parameters, and the adapter does the date
        /// selection.
        /// </summary>
        public DataTable GetTravelTrx(ref  DbConnect DbConn, DateTime dtStartDate, DateTime dtEndDate)
        {
            var prmTravel = new ClmTravelRequestAdapter.Parameter();
            prmTravel.Query.StartDate = dtStartDate;
            prmTravel.Query.EndDate = dtEndDate;

            if (Singleton<ClmTravelRequestAdapter>.Instance.GetTravelTrxForCalendar(ref  DbConn, "dtCalendar", prmTravel))
                return (DbConn.dbDataSet.Tables["dtCalendar"]);
            return null;
        }

        /// <summary>
        /// Leaves dtData untouched when there are no transactions; otherwise dtData must have the
        /// child-table columns and is replaced through ref by a filtered copy.
        /// </summary>
        public void ProcessTravelRecord(DataTable dtTrx, ref  DataTable dtData, DateTime dtStartDate, DateTime dtEndDate)
        {
            if (dtTrx != null && dtTrx.Rows.Count > 0)
            {
                foreach (DataRow dr in dtTrx.Rows)
                {
                    // A request from the 5th to the 7th gives Days = 2, so rows for the 5th, 6th
                    // and 7th are added as dtFrom advances each pass.
                    var dtFrom = dr["START_DATE"].ToDateTime();
                    var dtTo = dr["END_DATE"].ToDateTime();

                    //** Determine No of date
                    var ts = dtTo.Subtract(dtFrom);
                    // A request starting and ending on the same day has Days = 0 and adds one row.
                    if (ts.Days >= 0)
                    {
                        for (int i = 0; i <= ts.Days; i++)
                        {
                            //*** Add New Row
                            var row = dtData.NewRow();

                            string sId = dr["ID"].ToString().Trim();
                            string sEmp = dr["EMP_NAME"].ToString().Trim() + " [" + dr["EMPCODE"].ToString().Trim() + "]";
                            string sCode = dr["MEDICAL_CODE"].ToString().Trim();
                            string sLink = "TravelCalendarDetail.aspx?id=" + sId + "&ccode=" + sCode;
                            // The anchor stores its target in rel with href='#', and the employee,
                            // code and link values are HTML-encoded before they go into
                            // attributes.
                            string sDesc = "<a class='aclass' empName='" + WebUtility.HtmlEncode(sEmp) + "' ccode='" + WebUtility.HtmlEncode(sCode) + "' href='#' rel='" + WebUtility.HtmlEncode(sLink) + "'><div class='img_travel' title='Click Here To View Detail'></div>&nbsp;</a>";

                            sDesc += string.Format("  {0} [{1}]", WebUtility.HtmlEncode(dr["EMP_NAME"].ToString().Trim()), WebUtility.HtmlEncode(dr["DESTINATION_DESC"].ToString().Trim()));
                            //**** Style Row ****///
                            row["EventTitle"] = sDesc;
                            row["EventDay"] = dtFrom;
                            row["Color"] = System.Drawing.Color.Red;
                            // Uses TRAVEL_TYPE only when PopulateMasterTable found travel types,
                            // so event codes match the master rows' codes.
                            row["Code"] = bTravelTypeHasRecord ? dr["TRAVEL_TYPE"].ToString().Trim() : dr["MEDICAL_CODE"].ToString().Trim();
                            dtData.Rows.Add(row);
                            dtFrom = dtFrom.AddDays(1);
                        }
                    }
                }

                //*** Filter only within show date.

                string sFilter = string.Format(CultureInfo.InvariantCulture, " (EventDay >= #{0:MM/dd/yyyy}# AND EventDay < #{1:MM/dd/yyyy}#)", dtStartDate, dtEndDate.AddDays(1));
                // The end date is included here, as in the master table.
                var dvData = new DataView(dtData) { RowFilter = sFilter };

                // Dates are written in invariant MM/dd/yyyy for DataView date literals, and the
                // upper bound is the day after dtEndDate, so events on the last day are kept but
                // days of multi-day trips outside the window are dropped. ToTable gives a new
                // table with only the rows the filter kept.
                dtData = dvData.ToTable();
            }
        }

        /// <summary>
        /// Returns an empty string when the template has no visible fields or no transaction
        /// matches Id.
        /// </summary>
        public string GetPopupTravelCalendar(ref  DbConnect DbConn, DataView dvTemplate, int Id)
        {
            string sRet = "";
            // The filter is set on the caller's view and remains in effect after the call.
            dvTemplate.RowFilter = "ViewFolder = 'True'";

            if (dvTemplate.Count > 0)
            {
                var prmTravel = new ClmTravelRequestAdapter.Parameter();
                prmTravel.Query.Id = Id;
                DataTable dtCalendar = null;

                // The calendar query is reused with only Id set, and only the first returned row
                // is read for values.
                if (Singleton<ClmTravelRequestAdapter>.Instance.GetTravelTrxForCalendar(ref  DbConn, "dtCalendar", prmTravel))
                {
                    dtCalendar = (DbConn.dbDataSet.Tables["dtCalendar"]);
                }

                if (dtCalendar != null && dtCalendar.Rows.Count > 0)
                {
                    var stringBuilder = new StringBuilder();

                    var ltControl = dvTemplate.ToTable().ToCollection<ControlProperties>().ToArray().AsEnumerable();
                    // Rows follow the template's ColNum order; the header text is written as given
                    // while values are encoded.
                    ControlProperties[] lstItem = ltControl.OrderBy(itmTemp => itmTemp.ColNum).ToArray();

                    foreach (var itm in lstItem)
                    {
                        //*** Label ***//
                        string row = string.Format("<td>{0}</td>", itm.HeaderText);
                        row += string.Format("<td>{0}</td>", ":");

                        string sValue = GetControlValue(ref DbConn, itm, dtCalendar);
                        row += string.Format("<td>{0}</td>", WebUtility.HtmlEncode(sValue));

                        stringBuilder.Append(string.Format("<tr>{0}</tr>", row));
                    }
                    sRet = string.Format("<table>{0}</table>", stringBuilder);
                }
            }
            return sRet;
        }

        /// <summary>
        /// Reads the field from the first row only, so dtTrxData must have at least one row.
        /// </summary>
        public string GetControlValue(ref  DbConnect DbConn, ControlProperties itmProperty, DataTable dtTrxData)
        {
            string sValue;
            switch (itmProperty.sFieldType)
            {
                case "Date":
                    // Dates are shown as day/month/year whatever the culture.
                    sValue = dtTrxData.Rows[0][itmProperty.FieldName].ToDateTime().ToString("dd/MM/yyyy");
                    break;
                case "DropDown":
                    var dropDownListDataManager = new DropDownListDataManager();
                    DataView dvDesc = dropDownListDataManager.GetDropDownListCat(ref  DbConn, itmProperty.CodeCategory, "");
                    sValue = dtTrxData.Rows[0][itmProperty.FieldName].ToString().Trim();
                    // A matching lookup entry gives its NAME; if none matches, the stored ID text
                    // itself is returned after the break.
                    dvDesc.RowFilter = "ID='" + sValue + "'";
                    if (dvDesc.Count > 0)
                        return (dvDesc[0]["NAME"].ToString().Trim());
                    break;
                default:
                    sValue = dtTrxData.Rows[0][itmProperty.FieldName].ToString().Trim();
                    break;
            }
            return (sValue);
        }

        /// <summary>
        /// Finds the code category of the template field named TRAVEL_TYPE (case-insensitive), or
        /// returns an empty string when the template or that field is absent.
        /// </summary>
        public string GetTravelTypeCategory(ref  DbConnect DbConn, string sClaimCode)
        {
            var t = new TemplateHelper();
            string sFileName = t.GetTemplateFileName(ref DbConn, sClaimCode);
            DataView dvTemplate =  t.GetTemplateXml(sFileName);

            if (dvTemplate != null)
            {
                var ltControl = dvTemplate.ToTable().ToCollection<ControlProperties>().ToArray().AsEnumerable();
                if (ltControl.Any())
                {
                    // SingleOrDefault throws if the template defines TRAVEL_TYPE more than once.
                    ControlProperties controlProperties = ltControl.Where(itm => itm.FieldName.EqualsIgnoreCase("TRAVEL_TYPE")).SingleOrDefault();
                    if (controlProperties != null)
                        return controlProperties.CodeCategory;
                }
            }
            return string.Empty;
        }


        /// <summary>
        /// Returns the code of the first setting row flagged IS_REQUEST_FORM = 1, or an empty
        /// string for null, empty or unmatched settings.
        /// </summary>
        public string GetTravelRequestCode(DataTable dtTrvSetting)
        {
            if (dtTrvSetting != null && dtTrvSetting.Rows.Count > 0)
            {
                var dv = new DataView(dtTrvSetting) { RowFilter = "IS_REQUEST_FORM = 1" };
                
                if (dv.Count > 0)
                {
                    return dv[0]["CODE"].ToString().Trim();
                }
            }
            return (string.Empty);
        }
    }
}
