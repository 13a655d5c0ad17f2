/*
 * Configures the columns of a two-band Infragistics web grid each time the grid initialises its
 * layout, driven by string flags in ELeaveSession together with the selected leave code, the sort
 * choice, the sPage field, the login access level and the "trans" query string value. Band 0
 * columns are repositioned, hidden or shown, renamed, aligned and optionally frozen, then every
 * column of band 1, the child band, is captioned, sized or hidden in one loop. The order of steps
 * matters: the band 1 loop reads the HOUR visibility set just before it, and the final block reads
 * the visibility left by all earlier steps to decide whether to swap VIEWATT and VIEWFORM for
 * their "2" variants.
 */
namespace Lorrerex.eSolution.eLeave
{
	public partial class LeaveView : ELeaveBasePage
	{
		/// <summary>
		/// Handles the grid's InitializeLayout event, and each FromKey call expects a column with
		/// that key in the bound layout. Most visibility blocks below only ever set Hidden to true,
		/// so a column they leave alone keeps whatever visibility the grid markup gave it.
		/// </summary>
		private void UltraWebGrid1_InitializeLayout(object sender, Infragistics.WebUI.UltraWebGrid.LayoutEventArgs e)
		{
			// A position flag that is an empty string leaves the column where it is. Otherwise it
			// is parsed with Convert.ToInt16 and cast to int, so "3" moves REMARKS to index 3,
			// while non-numeric text throws FormatException and a number outside the Int16 range
			// throws OverflowException.
			if (ELeaveSession.ReasonPos != "")
				e.Layout.Bands[0].Columns.FromKey("REMARKS").Move
				((int)System.Convert.ToInt16(ELeaveSession.ReasonPos));
			// Both attachment columns are moved to the same index, one after the other. The block
			// at the end of the method can hide VIEWATT and show VIEWATT2, so whichever of the two
			// is visible appears at that position.
			if (ELeaveSession.AttachPos != "") {
				e.Layout.Bands[0].Columns.FromKey("VIEWATT").Move
				((int)System.Convert.ToInt16(ELeaveSession.AttachPos));
				e.Layout.Bands[0].Columns.FromKey("VIEWATT2").Move
				((int)System.Convert.ToInt16(ELeaveSession.AttachPos));
			}
			// VIEWTRAVEL is placed here, but its visibility is decided in the travel block below,
			// which hides it whenever the selected leave code is not in the travel code list.
			if (ELeaveSession.TravelPos != "")
				e.Layout.Bands[0].Columns.FromKey("VIEWTRAVEL").Move
				((int)System.Convert.ToInt16(ELeaveSession.TravelPos));
			if (ELeaveSession.ViewFormPos != "")
				e.Layout.Bands[0].Columns.FromKey("VIEWFORM").Move
				((int)System.Convert.ToInt16(ELeaveSession.ViewFormPos));
			// The travel block applies only when TravelLvCode is non-empty and Str.Contains, given
			// the comma as separator, matches the selected leave code against it. If either check
			// fails, only VIEWTRAVEL is hidden and FAMILYACCOMPANIED is left untouched.
			if (ELeaveSession.TravelLvCode != "" && Lorrerex.DataUtil.Str.Contains
			(ELeaveSession.TravelLvCode,ddlLeaveCode.SelectedValue,',')) {
				// The empty branch means that when TravelForm is "1", FAMILYACCOMPANIED keeps its
				// existing state; any other value makes it visible.
				if (ELeaveSession.TravelForm 
				== "1") {
				} else 
					e.Layout.Bands[0].Columns.FromKey("FAMILYACCOMPANIED").Hidden = 
					false;
				// Inside the travel block VIEWTRAVEL is always made visible, whatever the
				// TravelForm value.
				e.Layout.Bands[0].Columns.FromKey("VIEWTRAVEL").Hidden = false;
			} else e.Layout.Bands[0].Columns.FromKey("VIEWTRAVEL").Hidden = true;
			// This flag can only unhide VIEWFORM; with any other value the column stays as the
			// markup set it.
			if (ELeaveSession.ViewForm == "1") {
				e.Layout.Bands[0].Columns.FromKey("VIEWFORM").Hidden = false;
			}
			// The visibility flags all share one five-code scheme. "1" always hides the column,
			// and "2" hides it only when trans is "Approve" or "Authorise". Codes "3", "4" and "5"
			// apply only when trans is neither of those, including when it is missing, since null
			// differs from both: "3" hides the column, "4" hides it only for access "sup", and "5"
			// only for access "emp". For example, HidColChkLv "4" with access "sup" hides it when
			// trans is absent, but not when trans is "Approve", because the third branch is then
			// skipped.
			if (ELeaveSession.HidColChkLv == "1") {
				e.Layout.Bands[0].Columns.FromKey("CHECKLV").Hidden = true;
				e.Layout.Bands[0].Columns.FromKey("CHECKLV2").Hidden = true;
			}
			else if (ELeaveSession.HidColChkLv == "2" && 
			Request.QueryString["trans"] != null && 
			(Request.QueryString["trans"] == "Approve" || 
			Request.QueryString["trans"] == "Authorise")) {
				// Under code "2" both CHECKLV columns are hidden only on the approve and authorise
				// views; the null test adds nothing, since a null trans cannot equal either
				// string.
				e.Layout.Bands[0].Columns.FromKey("CHECKLV").Hidden = true;
				e.Layout.Bands[0].Columns.FromKey("CHECKLV2").Hidden = true;
			}
			else if(Request.QueryString["trans"] != "Approve" 
				&& Request.QueryString["trans"] != "Authorise") {
				// This inner chain is reached only when trans is neither "Approve" nor
				// "Authorise". An unknown code, or a code "2" seen on any other view, falls
				// through here and changes nothing.
				if (ELeaveSession.HidColChkLv == "3") {
					e.Layout.Bands[0].Columns.FromKey("CHECKLV").Hidden = true;
					e.Layout.Bands[0].Columns.FromKey("CHECKLV2").Hidden = true;
				}
				else if (ELeaveSession.HidColChkLv == "4" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "sup") {
					e.Layout.Bands[0].Columns.FromKey("CHECKLV").Hidden = true;
					e.Layout.Bands[0].Columns.FromKey("CHECKLV2").Hidden = true;
				}
				else if (ELeaveSession.HidColChkLv == "5" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "emp") {
					e.Layout.Bands[0].Columns.FromKey("CHECKLV").Hidden = true;
					e.Layout.Bands[0].Columns.FromKey("CHECKLV2").Hidden = true;
				}
			}
			// SUP1_NAME follows the same five-code scheme, driven by HidColSup1; the blocks for
			// the other supervisor columns and the columns after them differ only in the flag and
			// the column key.
			if (ELeaveSession.HidColSup1 == "1")
				e.Layout.Bands[0].Columns.FromKey("SUP1_NAME").Hidden = true;
			else if (ELeaveSession.HidColSup1 == "2" && 
			Request.QueryString["trans"] != null && 
			(Request.QueryString["trans"] == "Approve" || 
			Request.QueryString["trans"] == "Authorise"))
				e.Layout.Bands[0].Columns.FromKey("SUP1_NAME").Hidden = true;
			else if(Request.QueryString["trans"] != "Approve" 
				&& Request.QueryString["trans"] != "Authorise") {
				if (ELeaveSession.HidColSup1 == "3")
					e.Layout.Bands[0].Columns.FromKey("SUP1_NAME").Hidden = true;
				else if (ELeaveSession.HidColSup1 == "4" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "sup")
					e.Layout.Bands[0].Columns.FromKey("SUP1_NAME").Hidden = true;
				else if (ELeaveSession.HidColSup1 == "5" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "emp")
					e.Layout.Bands[0].Columns.FromKey("SUP1_NAME").Hidden = true;
			}
			// SUP2_NAME follows the same scheme, with HidColSup2 as its flag.
			if (ELeaveSession.HidColSup2 == "1")
				e.Layout.Bands[0].Columns.FromKey("SUP2_NAME").Hidden = true;
			else if (ELeaveSession.HidColSup2 == "2" && 
			Request.QueryString["trans"] != null && 
			(Request.QueryString["trans"] == "Approve" || 
			Request.QueryString["trans"] == "Authorise"))
				e.Layout.Bands[0].Columns.FromKey("SUP2_NAME").Hidden = true;
			else if(Request.QueryString["trans"] != "Approve" 
				&& Request.QueryString["trans"] != "Authorise") {
				if (ELeaveSession.HidColSup2 == "3")
					e.Layout.Bands[0].Columns.FromKey("SUP2_NAME").Hidden = true;
				else if (ELeaveSession.HidColSup2 == "4" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "sup")
					e.Layout.Bands[0].Columns.FromKey("SUP2_NAME").Hidden = true;
				else if (ELeaveSession.HidColSup2 == "5" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "emp")
					e.Layout.Bands[0].Columns.FromKey("SUP2_NAME").Hidden = true;
			}
			// SUP3_NAME follows the same scheme, with HidColSup3 as its flag.
			if (ELeaveSession.HidColSup3 == "1")
				e.Layout.Bands[0].Columns.FromKey("SUP3_NAME").Hidden = true;
			else if (ELeaveSession.HidColSup3 == "2" && 
			Request.QueryString["trans"] != null && 
			(Request.QueryString["trans"] == "Approve" || 
			Request.QueryString["trans"] == "Authorise"))
				e.Layout.Bands[0].Columns.FromKey("SUP3_NAME").Hidden = true;
			else if(Request.QueryString["trans"] != "Approve" 
				&& Request.QueryString["trans"] != "Authorise") {
				if (ELeaveSession.HidColSup3 == "3")
					e.Layout.Bands[0].Columns.FromKey("SUP3_NAME").Hidden = true;
				else if (ELeaveSession.HidColSup3 == "4" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "sup")
					e.Layout.Bands[0].Columns.FromKey("SUP3_NAME").Hidden = true;
				else if (ELeaveSession.HidColSup3 == "5" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "emp")
					e.Layout.Bands[0].Columns.FromKey("SUP3_NAME").Hidden = true;
			}
			// SUP4_NAME follows the same scheme, with HidColSup4 as its flag.
			if (ELeaveSession.HidColSup4 == "1")
				e.Layout.Bands[0].Columns.FromKey("SUP4_NAME").Hidden = true;
			else if (ELeaveSession.HidColSup4 == "2" && 
			Request.QueryString["trans"] != null && 
			(Request.QueryString["trans"] == "Approve" || 
			Request.QueryString["trans"] == "Authorise"))
				e.Layout.Bands[0].Columns.FromKey("SUP4_NAME").Hidden = true;
			else if(Request.QueryString["trans"] != "Approve" 
				&& Request.QueryString["trans"] != "Authorise") {
				if (ELeaveSession.HidColSup4 == "3")
					e.Layout.Bands[0].Columns.FromKey("SUP4_NAME").Hidden = true;
				else if (ELeaveSession.HidColSup4 == "4" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "sup")
					e.Layout.Bands[0].Columns.FromKey("SUP4_NAME").Hidden = true;
				else if (ELeaveSession.HidColSup4 == "5" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "emp")
					e.Layout.Bands[0].Columns.FromKey("SUP4_NAME").Hidden = true;
			}
			// SUP5_NAME follows the same scheme, with HidColSup5 as its flag.
			if (ELeaveSession.HidColSup5 == "1")
				e.Layout.Bands[0].Columns.FromKey("SUP5_NAME").Hidden = true;
			else if (ELeaveSession.HidColSup5 == "2" && 
			Request.QueryString["trans"] != null && 
			(Request.QueryString["trans"] == "Approve" || 
			Request.QueryString["trans"] == "Authorise"))
				e.Layout.Bands[0].Columns.FromKey("SUP5_NAME").Hidden = true;
			else if(Request.QueryString["trans"] != "Approve" 
				&& Request.QueryString["trans"] != "Authorise") {
				if (ELeaveSession.HidColSup5 == "3")
					e.Layout.Bands[0].Columns.FromKey("SUP5_NAME").Hidden = true;
				else if (ELeaveSession.HidColSup5 == "4" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "sup")
					e.Layout.Bands[0].Columns.FromKey("SUP5_NAME").Hidden = true;
				else if (ELeaveSession.HidColSup5 == "5" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "emp")
					e.Layout.Bands[0].Columns.FromKey("SUP5_NAME").Hidden = true;
			}
			// application date
			if (ELeaveSession.HidColAppDate == "1")
				e.Layout.Bands[0].Columns.FromKey("SEND_DATE").Hidden = true;
			else if (ELeaveSession.HidColAppDate == "2" && 
			Request.QueryString["trans"] != null && 
			(Request.QueryString["trans"] == "Approve" || 
			Request.QueryString["trans"] == "Authorise"))
				e.Layout.Bands[0].Columns.FromKey("SEND_DATE").Hidden = true;
			else if(Request.QueryString["trans"] != "Approve" 
				&& Request.QueryString["trans"] != "Authorise") {
				// SEND_DATE is hidden by HidColAppDate codes "3" to "5" only off the approve and
				// authorise views; its alignment is still set further down, even when hidden.
				if (ELeaveSession.HidColAppDate == "3")
					e.Layout.Bands[0].Columns.FromKey("SEND_DATE").Hidden = true;
				else if (ELeaveSession.HidColAppDate == "4" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "sup")
					e.Layout.Bands[0].Columns.FromKey("SEND_DATE").Hidden = true;
				else if (ELeaveSession.HidColAppDate == "5" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "emp")
					e.Layout.Bands[0].Columns.FromKey("SEND_DATE").Hidden = true;
			}
			// approved date
			if (ELeaveSession.HidColApprDate == "1")
				e.Layout.Bands[0].Columns.FromKey("APPROVED_DATE").Hidden = true;
			else if (ELeaveSession.HidColApprDate == "2" && 
			Request.QueryString["trans"] != null && 
			(Request.QueryString["trans"] == "Approve" || 
			Request.QueryString["trans"] == "Authorise"))
				e.Layout.Bands[0].Columns.FromKey("APPROVED_DATE").Hidden = true;
			else if(Request.QueryString["trans"] != "Approve" 
				&& Request.QueryString["trans"] != "Authorise") {
				// APPROVED_DATE follows the same scheme, with HidColApprDate as its flag.
				if (ELeaveSession.HidColApprDate == "3")
					e.Layout.Bands[0].Columns.FromKey("APPROVED_DATE").Hidden = true;
				else if (ELeaveSession.HidColApprDate == "4" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "sup")
					e.Layout.Bands[0].Columns.FromKey("APPROVED_DATE").Hidden = true;
				else if (ELeaveSession.HidColApprDate == "5" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "emp")
					e.Layout.Bands[0].Columns.FromKey("APPROVED_DATE").Hidden = true;
			}
			// reference
			if (ELeaveSession.HidColRef == "1")
				e.Layout.Bands[0].Columns.FromKey("REFERENCE").Hidden = true;
			else if (ELeaveSession.HidColRef == "2" && 
			Request.QueryString["trans"] != null && 
			(Request.QueryString["trans"] == "Approve" || 
			Request.QueryString["trans"] == "Authorise"))
				e.Layout.Bands[0].Columns.FromKey("REFERENCE").Hidden = true;
			else if(Request.QueryString["trans"] != "Approve" 
				&& Request.QueryString["trans"] != "Authorise") {
				// REFERENCE follows the same scheme, with HidColRef as its flag.
				if (ELeaveSession.HidColRef == "3")
					e.Layout.Bands[0].Columns.FromKey("REFERENCE").Hidden = true;
				else if (ELeaveSession.HidColRef == "4" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "sup")
					e.Layout.Bands[0].Columns.FromKey("REFERENCE").Hidden = true;
				else if (ELeaveSession.HidColRef == "5" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "emp")
					e.Layout.Bands[0].Columns.FromKey("REFERENCE").Hidden = true;
			}
			// remarks
			if (ELeaveSession.HidColRemark == "1")
				e.Layout.Bands[0].Columns.FromKey("REMARKS").Hidden = true;
			else if (ELeaveSession.HidColRemark == "2" && 
			Request.QueryString["trans"] != null && 
			(Request.QueryString["trans"] == "Approve" || 
			Request.QueryString["trans"] == "Authorise"))
				e.Layout.Bands[0].Columns.FromKey("REMARKS").Hidden = true;
			else if(Request.QueryString["trans"] != "Approve" 
				&& Request.QueryString["trans"] != "Authorise") {
				// Hiding REMARKS here does not undo the earlier move to ReasonPos, and its caption
				// can still be replaced below, so both take effect if the column is later shown.
				if (ELeaveSession.HidColRemark == "3")
					e.Layout.Bands[0].Columns.FromKey("REMARKS").Hidden = true;
				else if (ELeaveSession.HidColRemark == "4" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "sup")
					e.Layout.Bands[0].Columns.FromKey("REMARKS").Hidden = true;
				else if (ELeaveSession.HidColRemark == "5" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "emp")
					e.Layout.Bands[0].Columns.FromKey("REMARKS").Hidden = true;
			}
			// remarks2
			if (ELeaveSession.HidColRemark2 == "1")
				e.Layout.Bands[0].Columns.FromKey("REMARKS2").Hidden = true;
			else if (ELeaveSession.HidColRemark2 == "2" && 
			Request.QueryString["trans"] != null && 
			(Request.QueryString["trans"] == "Approve" || 
			Request.QueryString["trans"] == "Authorise"))
				e.Layout.Bands[0].Columns.FromKey("REMARKS2").Hidden = true;
			else if(Request.QueryString["trans"] != "Approve" 
				&& Request.QueryString["trans"] != "Authorise") {
				// REMARKS2 is governed by its own flag, HidColRemark2, and is never moved or
				// renamed in this method.
				if (ELeaveSession.HidColRemark2 == "3")
					e.Layout.Bands[0].Columns.FromKey("REMARKS2").Hidden = true;
				else if (ELeaveSession.HidColRemark2 == "4" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "sup")
					e.Layout.Bands[0].Columns.FromKey("REMARKS2").Hidden = true;
				else if (ELeaveSession.HidColRemark2 == "5" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "emp")
					e.Layout.Bands[0].Columns.FromKey("REMARKS2").Hidden = true;
			}
			// day
			if (ELeaveSession.HidColDay == "1")
				e.Layout.Bands[0].Columns.FromKey("DAY").Hidden = true;
			else if (ELeaveSession.HidColDay == "2" && 
			Request.QueryString["trans"] != null && 
			(Request.QueryString["trans"] == "Approve" || 
			Request.QueryString["trans"] == "Authorise"))
				e.Layout.Bands[0].Columns.FromKey("DAY").Hidden = true;
			else if(Request.QueryString["trans"] != "Approve" 
				&& Request.QueryString["trans"] != "Authorise") {
				// DAY uses the same scheme; the separate DAY column in band 1 is handled by the
				// band 1 loop instead.
				if (ELeaveSession.HidColDay == "3")
					e.Layout.Bands[0].Columns.FromKey("DAY").Hidden = true;
				else if (ELeaveSession.HidColDay == "4" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "sup")
					e.Layout.Bands[0].Columns.FromKey("DAY").Hidden = true;
				else if (ELeaveSession.HidColDay == "5" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "emp")
					e.Layout.Bands[0].Columns.FromKey("DAY").Hidden = true;
			}
			// ampm
			if (ELeaveSession.HidColAmPm == "1")
				e.Layout.Bands[0].Columns.FromKey("AMPM").Hidden = true;
			else if (ELeaveSession.HidColAmPm == "2" && 
			Request.QueryString["trans"] != null && 
			(Request.QueryString["trans"] == "Approve" || 
			Request.QueryString["trans"] == "Authorise"))
				e.Layout.Bands[0].Columns.FromKey("AMPM").Hidden = true;
			else if(Request.QueryString["trans"] != "Approve" 
				&& Request.QueryString["trans"] != "Authorise") {
				// The band 0 key is AMPM, while the band 1 loop looks for AM_PM, so this flag
				// affects only band 0.
				if (ELeaveSession.HidColAmPm == "3")
					e.Layout.Bands[0].Columns.FromKey("AMPM").Hidden = true;
				else if (ELeaveSession.HidColAmPm == "4" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "sup")
					e.Layout.Bands[0].Columns.FromKey("AMPM").Hidden = true;
				else if (ELeaveSession.HidColAmPm == "5" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "emp")
					e.Layout.Bands[0].Columns.FromKey("AMPM").Hidden = true;
			}
			// viewattach
			if (ELeaveSession.HidColAttch == "1")
				e.Layout.Bands[0].Columns.FromKey("VIEWATT").Hidden = true;
			else if (ELeaveSession.HidColAttch == "2" && 
			Request.QueryString["trans"] != null && 
			(Request.QueryString["trans"] == "Approve" || 
			Request.QueryString["trans"] == "Authorise"))
				e.Layout.Bands[0].Columns.FromKey("VIEWATT").Hidden = true;
			else if(Request.QueryString["trans"] != "Approve" 
				&& Request.QueryString["trans"] != "Authorise") {
				// If HidColAttch hides VIEWATT here, the final block finds it hidden and does not
				// show VIEWATT2, so hiding it also stops the swap.
				if (ELeaveSession.HidColAttch == "3")
					e.Layout.Bands[0].Columns.FromKey("VIEWATT").Hidden = true;
				else if (ELeaveSession.HidColAttch == "4" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "sup")
					e.Layout.Bands[0].Columns.FromKey("VIEWATT").Hidden = true;
				else if (ELeaveSession.HidColAttch == "5" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "emp")
					e.Layout.Bands[0].Columns.FromKey("VIEWATT").Hidden = true;
			}
			// startdate
			if (ELeaveSession.HidColStrDate == "1")
				e.Layout.Bands[0].Columns.FromKey("START_DATE").Hidden = true;
			else if (ELeaveSession.HidColStrDate == "2" && 
			Request.QueryString["trans"] != null && 
			(Request.QueryString["trans"] == "Approve" || 
			Request.QueryString["trans"] == "Authorise"))
				e.Layout.Bands[0].Columns.FromKey("START_DATE").Hidden = true;
			else if(Request.QueryString["trans"] != "Approve" 
				&& Request.QueryString["trans"] != "Authorise") {
				// START_DATE follows the same scheme, with HidColStrDate as its flag.
				if (ELeaveSession.HidColStrDate == "3")
					e.Layout.Bands[0].Columns.FromKey("START_DATE").Hidden = true;
				else if (ELeaveSession.HidColStrDate == "4" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "sup")
					e.Layout.Bands[0].Columns.FromKey("START_DATE").Hidden = true;
				else if (ELeaveSession.HidColStrDate == "5" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "emp")
					e.Layout.Bands[0].Columns.FromKey("START_DATE").Hidden = true;
			}
			// enddate
			if (ELeaveSession.HidColEndDate == "1")
				e.Layout.Bands[0].Columns.FromKey("END_DATE").Hidden = true;
			else if (ELeaveSession.HidColEndDate == "2" && 
			Request.QueryString["trans"] != null && 
			(Request.QueryString["trans"] == "Approve" || 
			Request.QueryString["trans"] == "Authorise"))
				e.Layout.Bands[0].Columns.FromKey("END_DATE").Hidden = true;
			else if(Request.QueryString["trans"] != "Approve" 
				&& Request.QueryString["trans"] != "Authorise") {
				// END_DATE follows the same scheme, with HidColEndDate as its flag.
				if (ELeaveSession.HidColEndDate == "3")
					e.Layout.Bands[0].Columns.FromKey("END_DATE").Hidden = true;
				else if (ELeaveSession.HidColEndDate == "4" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "sup")
					e.Layout.Bands[0].Columns.FromKey("END_DATE").Hidden = true;
				else if (ELeaveSession.HidColEndDate == "5" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "emp")
					e.Layout.Bands[0].Columns.FromKey("END_DATE").Hidden = true;
			}
			// select
			if (ELeaveSession.HidColSel == "1")
				e.Layout.Bands[0].Columns.FromKey("colSelect").Hidden = true;
			else if (ELeaveSession.HidColSel == "2" && 
			Request.QueryString["trans"] != null && 
			(Request.QueryString["trans"] == "Approve" || 
			Request.QueryString["trans"] == "Authorise"))
				e.Layout.Bands[0].Columns.FromKey("colSelect").Hidden = true;
			else if(Request.QueryString["trans"] != "Approve" 
				&& Request.QueryString["trans"] != "Authorise") {
				// The band 0 colSelect column is hidden only through HidColSel; the band 1
				// colSelect column is shown only through CancelLvDtl in the loop below.
				if (ELeaveSession.HidColSel == "3")
					e.Layout.Bands[0].Columns.FromKey("colSelect").Hidden = true;
				else if (ELeaveSession.HidColSel == "4" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "sup")
					e.Layout.Bands[0].Columns.FromKey("colSelect").Hidden = true;
				else if (ELeaveSession.HidColSel == "5" && 
				Lorrerex.WebUtil.LoginSession.ELeaveAccess == "emp")
					e.Layout.Bands[0].Columns.FromKey("colSelect").Hidden = true;
			}
			
			// AuthoriseLv "1" shows the authorisation columns; with any other value they stay as
			// the markup set them.
			if (ELeaveSession.AuthoriseLv == "1") {
				e.Layout.Bands[0].Columns.FromKey("AUTHORISED").Hidden = false;
				e.Layout.Bands[0].Columns.FromKey("AUTHORISER_NAME").Hidden = false;
			}
			
			// Caption overrides apply only when the session text is non-empty; otherwise the
			// designed header text stays.
			if (ELeaveSession.ColRemarksText != "")
				e.Layout.Bands[0].Columns.FromKey("REMARKS").Header.Caption = 
				ELeaveSession.ColRemarksText;
			if (ELeaveSession.ColSup1Text != "")
				e.Layout.Bands[0].Columns.FromKey("SUP1_NAME").Header.Caption = 
				ELeaveSession.ColSup1Text;
			if (ELeaveSession.ColSup2Text != "")
				e.Layout.Bands[0].Columns.FromKey("SUP2_NAME").Header.Caption = 
				ELeaveSession.ColSup2Text;
			if (ELeaveSession.ColSup3Text != "")
				e.Layout.Bands[0].Columns.FromKey("SUP3_NAME").Header.Caption = 
				ELeaveSession.ColSup3Text;
			if (ELeaveSession.ColSup4Text != "")
				e.Layout.Bands[0].Columns.FromKey("SUP4_NAME").Header.Caption = 
				ELeaveSession.ColSup4Text;
			if (ELeaveSession.ColSup5Text != "")
				e.Layout.Bands[0].Columns.FromKey("SUP5_NAME").Header.Caption = 
				ELeaveSession.ColSup5Text;
			// The AUTHORISER_NAME caption is set even when AuthoriseLv left that column hidden.
			if (ELeaveSession.ColAuthText != "")
				e.Layout.Bands[0].Columns.FromKey("AUTHORISER_NAME").Header.Caption = 
				ELeaveSession.ColAuthText;
			// MATE is shown for CHILDLVE, for COMP, or when the trimmed selection equals
			// ChildMaxDayLv. A code that matches only ChildMaxDayLv shows the column but keeps its
			// designed caption, since neither of the caption branches below applies.
			if (ddlLeaveCode.SelectedValue.Trim() == "CHILDLVE" || 
			ddlLeaveCode.SelectedValue.Trim() == ELeaveSession.ChildMaxDayLv || 
			ddlLeaveCode.SelectedValue.Trim() == "COMP") {
				e.Layout.Bands[0].Columns.FromKey("MATE").Hidden = false;
				// The fixed captions "Child" and "Relation" replace the header set in the markup
				// for these two codes.
				if (ddlLeaveCode.SelectedValue.Trim() == "CHILDLVE")
					e.Layout.Bands[0].Columns.FromKey("MATE").Header.Caption = "Child";
				else if (ddlLeaveCode.SelectedValue.Trim() == "COMP")
					e.Layout.Bands[0].Columns.FromKey("MATE").Header.Caption = "Relation";
			} else {
				// For every other leave code, MATE is shown with a combined caption only when
				// ShowRelation is "1"; any other value hides it.
				if (ELeaveSession.ShowRelation == "1") {
					e.Layout.Bands[0].Columns.FromKey("MATE").Hidden = false;
					e.Layout.Bands[0].Columns.FromKey("MATE").Header.Caption = "Child/Relation";
				}
				else e.Layout.Bands[0].Columns.FromKey("MATE").Hidden = true;
			}
			
			// EMPCODE is visible only when the sort dropdown's value is exactly "EmpCode" and is
			// hidden for every other sort.
			if (ddlSortBy.SelectedValue == "EmpCode")
				e.Layout.Bands[0].Columns.FromKey("EMPCODE").Hidden = false;
			else e.Layout.Bands[0].Columns.FromKey("EMPCODE").Hidden = true;
			
			// sPage is a field of this page class. Only the values "2" and "3" show the overseas
			// and hospital columns; any other value, including null, hides all five.
			if (sPage == "2" || sPage == "3") {
				e.Layout.Bands[0].Columns.FromKey("OVERSEAS").Hidden = false ;
				e.Layout.Bands[0].Columns.FromKey("COUNTRY").Hidden = false ;
				e.Layout.Bands[0].Columns.FromKey("CTY_REMARKS").Hidden = false ;
				e.Layout.Bands[0].Columns.FromKey("HOSPITAL").Hidden = false ;
				e.Layout.Bands[0].Columns.FromKey("PATIENTS").Hidden = false ;
			}
			else {
				e.Layout.Bands[0].Columns.FromKey("OVERSEAS").Hidden = true ;
				e.Layout.Bands[0].Columns.FromKey("COUNTRY").Hidden = true ;
				e.Layout.Bands[0].Columns.FromKey("CTY_REMARKS").Hidden = true ;
				e.Layout.Bands[0].Columns.FromKey("HOSPITAL").Hidden = true ;
				e.Layout.Bands[0].Columns.FromKey("PATIENTS").Hidden = true ;
			}
			
			// HOUR is set on both bands together. The band 1 loop below reads this Hidden state to
			// decide whether to give HOUR its caption and width.
			if (ELeaveSession.HidHour == "1") {
				e.Layout.Bands[0].Columns.FromKey("HOUR").Hidden = true;
				e.Layout.Bands[1].Columns.FromKey("HOUR").Hidden = true;
			}
			else {
				e.Layout.Bands[0].Columns.FromKey("HOUR").Hidden = false;
				e.Layout.Bands[1].Columns.FromKey("HOUR").Hidden = false;
			}
			
			// Alignment codes map "1" to Left, "2" to Center, "3" to Right and "4" to Justify; any
			// other value keeps the designed alignment. The three blocks after this one use the
			// same mapping.
			if (ELeaveSession.AlgnColDay == "1") e.Layout.Bands[0].Columns.FromKey("DAY").CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Left;
			else if (ELeaveSession.AlgnColDay == "2") e.Layout.Bands[0].Columns.FromKey("DAY").CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Center;
			else if (ELeaveSession.AlgnColDay == "3") e.Layout.Bands[0].Columns.FromKey("DAY").CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Right;
			else if (ELeaveSession.AlgnColDay == "4") e.Layout.Bands[0].Columns.FromKey("DAY").CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Justify;
			
			if (ELeaveSession.AlgnColAmpm == "1") e.Layout.Bands[0].Columns.FromKey("AMPM").CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Left;
			else if (ELeaveSession.AlgnColAmpm == "2") e.Layout.Bands[0].Columns.FromKey("AMPM").CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Center;
			else if (ELeaveSession.AlgnColAmpm == "3") e.Layout.Bands[0].Columns.FromKey("AMPM").CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Right;
			else if (ELeaveSession.AlgnColAmpm == "4") e.Layout.Bands[0].Columns.FromKey("AMPM").CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Justify;
			
			if (ELeaveSession.AlgnColAppDate == "1") e.Layout.Bands[0].Columns.FromKey("SEND_DATE").CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Left;
			else if (ELeaveSession.AlgnColAppDate == "2") e.Layout.Bands[0].Columns.FromKey("SEND_DATE").CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Center;
			else if (ELeaveSession.AlgnColAppDate == "3") e.Layout.Bands[0].Columns.FromKey("SEND_DATE").CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Right;
			else if (ELeaveSession.AlgnColAppDate == "4") e.Layout.Bands[0].Columns.FromKey("SEND_DATE").CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Justify;
			
			if (ELeaveSession.AlgnColApprDate == "1") e.Layout.Bands[0].Columns.FromKey("APPROVED_DATE").CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Left;
			else if (ELeaveSession.AlgnColApprDate == "2") e.Layout.Bands[0].Columns.FromKey("APPROVED_DATE").CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Center;
			else if (ELeaveSession.AlgnColApprDate == "3") e.Layout.Bands[0].Columns.FromKey("APPROVED_DATE").CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Right;
			else if (ELeaveSession.AlgnColApprDate == "4") e.Layout.Bands[0].Columns.FromKey("APPROVED_DATE").CellStyle.HorizontalAlign = System.Web.UI.WebControls.HorizontalAlign.Justify;
			
			// A non-empty ViewLvFrzCol turns on fixed headers and freezes the leading band 0
			// columns. It is parsed with Convert.ToInt32, so non-numeric text throws
			// FormatException.
			if (ELeaveSession.ViewLvFrzCol != "") {
				e.Layout.UseFixedHeaders = true;
				// frzCol is evaluated once in the initializer, and the bound is inclusive, so "2"
				// fixes columns 0, 1 and 2, which is three columns. The value must be less than
				// band 0's column count, and a negative value fixes none.
				for (int frzCol = System.Convert.ToInt32(ELeaveSession.ViewLvFrzCol), i = 0; i <= frzCol; i++)
					e.Layout.Bands[0].Columns[i].Header.Fixed = true;
				// All band 1 columns are fixed whenever freezing is on, regardless of the frzCol
				// count.
				for (int i = 0; i < e.Layout.Bands[1].Columns.Count; i++)
					e.Layout.Bands[1].Columns[i].Header.Fixed = true;
			}
			
			// Visits each band 1 column by index and matches on its key. Any key not listed falls
			// into the final else and is hidden, while LEAVE_CODE, DATE, DAY, AM_PM and "-" keep
			// their visibility. A hidden HOUR column fails its condition, matches nothing else and
			// so reaches the final else, where it is hidden again.
			for (int i = 0; i <= e.Layout.Bands[1].Columns.Count - 1; i++) {
				if (e.Layout.Bands[1].Columns[i].Key == "LEAVE_CODE") {
					e.Layout.Bands[1].Columns[i].HeaderText = "Leave Code";
				}
				else if (e.Layout.Bands[1].Columns[i].Key == "DATE") {
					// The format pattern renders a day/month/year date, for example 05/03/2024 for
					// the fifth of March.
					e.Layout.Bands[1].Columns[i].HeaderText = "Leave Date";
					e.Layout.Bands[1].Columns[i].Format = "dd/MM/yyyy";
					e.Layout.Bands[1].Columns[i].Width = 100;
				}
				else if (e.Layout.Bands[1].Columns[i].Key == "DAY") {
					e.Layout.Bands[1].Columns[i].HeaderText = "Day";
					e.Layout.Bands[1].Columns[i].Width = 50;
				}
				else if (e.Layout.Bands[1].Columns[i].Key == "HOUR" && 
				!e.Layout.Bands[1].Columns.FromKey("HOUR").Hidden) {
					// This branch runs only when HOUR was left visible by the HidHour block above,
					// so a hidden HOUR column gets no caption or width here.
					e.Layout.Bands[1].Columns[i].HeaderText = "Hour";
					e.Layout.Bands[1].Columns[i].Width = 50;
				}
				else if (e.Layout.Bands[1].Columns[i].Key == "AM_PM") {
					e.Layout.Bands[1].Columns[i].HeaderText = "Am/Pm";
					e.Layout.Bands[1].Columns[i].Width = 60;
				}
				else if (e.Layout.Bands[1].Columns[i].Key == "-") {
				}
				else if (e.Layout.Bands[1].Columns[i].Key == "colSelect") {
					// The child band's colSelect column is only ever unhidden here; a CancelLvDtl
					// value other than "1" leaves it as designed.
					if (ELeaveSession.CancelLvDtl == "1")
						e.Layout.Bands[1].Columns[i].Hidden = false;
				}
				else if (e.Layout.Bands[1].Columns[i].Key == "PERIOD") {
					// ViewDtlCol is read one character per option: character 0 controls the period
					// columns, character 1 the cycle columns and character 2 C_L_TYPE. Each Length
					// test guards its Substring call against a short string.
					e.Layout.Bands[1].Columns[i].Hidden = true;
					// With the first character "1", exactly one period column appears. PERIOD is
					// shown when RunePayroll is null or empty, and PAY_PERIOD, in the next branch,
					// when it is not.
					if (ELeaveSession.ViewDtlCol.Length >= 1 && 
					ELeaveSession.ViewDtlCol.Substring(0, 1) == "1")
						if (string.IsNullOrEmpty(Lorrerex.WebUtil.LoginSession.RunePayroll))
							e.Layout.Bands[1].Columns[i].Hidden = false;
				}
				else if (e.Layout.Bands[1].Columns[i].Key == "PAY_PERIOD") {
					// This mirrors the PERIOD branch with the RunePayroll test negated, so the two
					// columns are never visible together.
					e.Layout.Bands[1].Columns[i].Hidden = true;
					if (ELeaveSession.ViewDtlCol.Length >= 1 && 
					ELeaveSession.ViewDtlCol.Substring(0, 1) == "1")
						if (!string.IsNullOrEmpty(Lorrerex.WebUtil.LoginSession.RunePayroll))
							e.Layout.Bands[1].Columns[i].Hidden = false;
				}
				else if (e.Layout.Bands[1].Columns[i].Key == "CYCLE") {
					// The cycle pair works the same way on the second character. With ViewDtlCol
					// "101", both cycle columns stay hidden, one period column is shown and
					// C_L_TYPE is shown.
					e.Layout.Bands[1].Columns[i].Hidden = true;
					if (ELeaveSession.ViewDtlCol.Length >= 2 && 
					ELeaveSession.ViewDtlCol.Substring(1, 1) == "1")
						if (string.IsNullOrEmpty(Lorrerex.WebUtil.LoginSession.RunePayroll))
							e.Layout.Bands[1].Columns[i].Hidden = false;
				}
				else if (e.Layout.Bands[1].Columns[i].Key == "PAY_CYCLE") {
					e.Layout.Bands[1].Columns[i].Hidden = true;
					if (ELeaveSession.ViewDtlCol.Length >= 2 && 
					ELeaveSession.ViewDtlCol.Substring(1, 1) == "1")
						if (!string.IsNullOrEmpty(Lorrerex.WebUtil.LoginSession.RunePayroll))
							e.Layout.Bands[1].Columns[i].Hidden = false;
				}	
				else if (e.Layout.Bands[1].Columns[i].Key == "C_L_TYPE") {
					// C_L_TYPE depends only on the third character and does not depend on
					// RunePayroll.
					e.Layout.Bands[1].Columns[i].Hidden = true;
					if (ELeaveSession.ViewDtlCol.Length >= 3 && 
					ELeaveSession.ViewDtlCol.Substring(2, 1) == "1")
						e.Layout.Bands[1].Columns[i].Hidden = false;
				}	
				else e.Layout.Bands[1].Columns[i].Hidden = true;
			}
			
			// This block runs last so that it sees the visibility left by every earlier step. With
			// ViewAttach or AdvViewLv set to "1", each visible original column is exchanged for
			// its "2" variant.
			if (ELeaveSession.ViewAttach == "1" || 
			ELeaveSession.AdvViewLv == "1") {
				// The swap happens only if VIEWATT is still visible; if it was hidden earlier,
				// VIEWATT2 keeps its designed state.
				if (!e.Layout.Bands[0].Columns.FromKey("VIEWATT").Hidden) {
					e.Layout.Bands[0].Columns.FromKey("VIEWATT").Hidden = true;
					e.Layout.Bands[0].Columns.FromKey("VIEWATT2").Hidden = false;
				}
				
				// VIEWFORM is swapped for VIEWFORM2 under the same rule, so it must have been made
				// visible by the ViewForm flag or by the markup.
				if (!e.Layout.Bands[0].Columns.FromKey("VIEWFORM").Hidden) {
					e.Layout.Bands[0].Columns.FromKey("VIEWFORM").Hidden = true;
					e.Layout.Bands[0].Columns.FromKey("VIEWFORM2").Hidden = false;
				}
			}
		}
	}
}
