/*
 * Renders an approval chain as HTML into the ltApprovalStatus literal. Outside grid mode it is a
 * one-row table with a cell per shown approver; with IsUsedInGrid set it is a single non-wrapping
 * line of names joined by arrow images. Every setting lives in ViewState so it survives postbacks,
 * and Page_Load builds the markup only on the first request, so code that later changes Approvers
 * or the flags must call ReBindData itself. IsShowActualFlow chooses between showing only
 * approvers who have acted and showing the full chain with approval dates as tooltips. TransStatus
 * decides whether cells are coloured approved, rejected or pending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using Lorrerex.Shared;
using Lorrerex.Web.Controls;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Misc.Utils;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Web.Base.Controls
{
    public class BaseApprovalStatus : BaseControl
    {
        /// <summary>
        /// Receives the finished markup; its Text is replaced wholesale on every ReBindData that
        /// has approvers.
        /// </summary>
        protected Literal ltApprovalStatus;

        /// <summary>
        /// Gets or sets the approvers.
        /// </summary>
        /// <value>
        /// The approvers.
        /// </value>
        public List<Approver> Approvers
        {
            get
            {
                // The list is stored in ViewState, so Approver objects must be serializable; a
                // missing entry reads as null, which ReBindData treats as nothing to render.
                if (this.ViewState["Approvers"] == null)
                    return null;
                else
                    return this.ViewState["Approvers"] as List<Approver>;
            }
            set { this.ViewState["Approvers"] = value; }
        }

        /// <summary>
        /// Gets or sets transaction status.
        /// P - Pending, A - Approved, R - Rejected
        /// </summary>
        /// <value>The transaction status.</value>
        public string TransStatus
        {
            get
            {
                // An unset status is written back as "P", so any status other than "A" or "R"
                // renders with pending highlighting.
                if (this.ViewState["TransStatus"] == null)
                    this.ViewState["TransStatus"] = "P";
                return this.ViewState["TransStatus"].ToString();
            }
            set { this.ViewState["TransStatus"] = value; }
        }

        /// <summary>
        /// Gets or sets if using employee alias or not.
        /// </summary>
        /// <value><c>true</c> if using employee alias; otherwise, <c>false</c>.</value>
        public bool IsUsedEmpAlias
        {
            get
            {
                // Defaults to true, stored on first read.
                if (this.ViewState["IsUsedEmpAlias"] == null)
                    this.ViewState["IsUsedEmpAlias"] = true;
                return Convert.ToBoolean(this.ViewState["IsUsedEmpAlias"]);
            }
            set { this.ViewState["IsUsedEmpAlias"] = value; }
        }

        /// <summary>
        /// Gets or sets if using for Applied Leave in grid
        /// </summary>
        /// <value><c>true</c> if used in grid; otherwise, <c>false</c>.</value>
        public bool IsUsedInGrid
        {
            get
            {
                if (this.ViewState["IsUsedInGrid"] == null)
                    this.ViewState["IsUsedInGrid"] = false;
                return Convert.ToBoolean(this.ViewState["IsUsedInGrid"]);
            }
            set { this.ViewState["IsUsedInGrid"] = value; }
        }

        public bool IsShowActualFlow
        {
            get
            {
                if (this.ViewState["IsShowActualFlow"] == null)
                    this.ViewState["IsShowActualFlow"] = false;
                return Convert.ToBoolean(this.ViewState["IsShowActualFlow"]);
            }
            set { this.ViewState["IsShowActualFlow"] = value; }
        }

        /// <summary>
        /// Handles the Load event of the Page control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Only the first request builds the markup; on postbacks the literal keeps its earlier
            // text through its own view state.
            if (!this.IsPostBack)
            {
                ReBindData();
            }
        }

        /// <summary>
        /// Rebind approval status
        /// </summary>
        public void ReBindData()
        {
            // A null list leaves the literal untouched, and so does an empty one through the check
            // below.
            if (this.Approvers == null) return;
            // Set once the first still-open approver is highlighted, so at most one cell gets the
            // pending class.
            bool IsPending = false;
            if (this.Approvers != null && this.Approvers.Count > 0)
            {
                var output = new StringBuilder("<div class=\"status-container\"><table class=\"status free-bs\">");
                output.Append("<tr>");

                // rowstr collects the grid-mode line and output collects the table; both are built
                // on every pass, and the mode picks one at the end.
                string rowstr = "";
                string approverString = "";
                // number is zero only before the first entry, which is how the arrow separator is
                // left off the first name.
                int number =0;
                

                if (this.IsShowActualFlow)
                {
                    foreach (var approver in this.Approvers)
                    {
                        approverString = "";
                        // An approver who approved is shown by name, falling back to EmpNo when
                        // the name is empty. The alias is used instead when IsUsedEmpAlias is set
                        // and an alias exists.
                        if (approver.Status == "A")
                        {
                            approverString = string.IsNullOrEmpty(approver.EmpName) ? approver.EmpNo : approver.EmpName;

                            if (this.IsUsedEmpAlias)
                                approverString = string.IsNullOrEmpty(approver.EmpAlias) ? approverString : approver.EmpAlias;
                        }
                        else
                        {
                            if (approver.StandIn != null)
                            {
                                foreach (var sti in approver.StandIn)
                                {
                                    if (sti.Status == "A")
                                    {
                                        approverString = string.IsNullOrEmpty(sti.EmpName) ? sti.EmpNo : sti.EmpName;

                                        if (this.IsUsedEmpAlias)
                                            approverString = string.IsNullOrEmpty(sti.EmpAlias) ? approverString : sti.EmpAlias;
                                        break;
                                    }
                                }
                            }
                        }

                        // A grouped approver always shows as "Level" plus its level number,
                        // overriding any name found above, so group levels appear even when no one
                        // has acted.
                        if (approver.Group != null && approver.Group.Count > 0)
                            approverString = "Level " + approver.Level;

                        if (!string.IsNullOrEmpty(approverString))
                        {
                            // Every shown entry after the first is preceded by an arrow image from
                            // the solution's Images folder, with two non-breaking spaces on each
                            // side.
                            if (!string.IsNullOrEmpty(rowstr))
                            {
                                rowstr += "&nbsp;&nbsp;";
                                rowstr += "<img src='/" + PathUtil.GetSolutionName() + "/Images/next1.gif'>";
                                rowstr += "&nbsp;&nbsp;";
                            }
                            rowstr += HttpUtility.HtmlEncode(approverString);

                            output.Append("<td ");

                            // A finished transaction colours every shown cell approved or
                            // rejected; otherwise only the first open approver is marked pending.
                            if (TransStatus == "A")
                            {
                                output.Append("class=\"status status-approved\"");
                            }
                            else if (TransStatus == "R")
                            {
                                output.Append("class=\"status status-rejected\"");
                            }
                            else
                            {
                                /*Set highlight next Approver*/
                                if (!IsPending)
                                {
                                    // A group counts as open while no member has status "A"; a
                                    // single approver counts as open on "P" or an empty status.
                                    if (approver.Group != null && approver.Group.Count > 0)
                                    {
                                        if (approver.Group.All(s => s.Status != "A"))
                                        {
                                            IsPending = true;
                                            output.Append("class=\"status status-pending\"");
                                        }
                                    }
                                    else if (approver.Status == "P" || string.IsNullOrEmpty(approver.Status))
                                    {
                                        IsPending = true;
                                        output.Append("class=\"status status-pending\"");
                                    }
                                }
                            }

                            output.Append(">");
                            output.Append("<span ");
                            // The span ID is lblApprover followed by the level, and the encoded
                            // name follows a leading space.
                            output.Append(string.Format("id=\"lblApprover{0}\"> {1}", approver.Level, HttpUtility.HtmlEncode(approverString)));
                            output.Append("</span>");
                            output.Append("</td>");
                        }

                    }
                }
                else
                {
                    foreach (var approver in this.Approvers)
                    {
                        string isopen = "";
                        var isspace = "&nbsp;&nbsp;";
                        var isimg = "<img src='/" + PathUtil.GetSolutionName() + "/Images/next1.gif'>";
                        var isclose = "</span>";
                        // The tooltip shows the approval date as day/month/year plus the time as
                        // hours:minutes. It shows the date alone when there is no time, and is
                        // empty when there is no date.
                        var strdate = string.Format("{0}", approver.Date.HasValue && approver.Time.HasValue ? string.Format("{0:dd/MM/yyyy} {1:hh\\:mm}", approver.Date, approver.Time) : approver.Date.HasValue ? string.Format("{0:dd/MM/yyyy}", approver.Date) : null);
                        if (approver.Status == "A")
                            isopen = "<span title=\"" + strdate + "\">";
                        else
                            isopen = "<span>";

                        // The alias is used only when IsUsedEmpAlias is set and the alias is
                        // non-empty; otherwise the name is used, then EmpNo.
                        approverString = this.IsUsedEmpAlias && !string.IsNullOrEmpty(approver.EmpAlias) ? approver.EmpAlias : !string.IsNullOrEmpty(approver.EmpName) ? approver.EmpName : approver.EmpNo;

                        // A group shows all members joined by " | ", each by alias, name or EmpNo
                        // in that order, regardless of IsUsedEmpAlias. The tooltip takes the date
                        // of the last approved member in list order.
                        if (approver.Group != null && approver.Group.Count > 0)
                        {
                            List<string> approverList = new List<string>();
                            isopen = "<span>";
                            for (var curr = 0; curr < approver.Group.Count; curr++)
                            {
                                var appgrp = approver.Group[curr];
                                strdate = string.Format("{0}", appgrp.Date.HasValue && appgrp.Time.HasValue ? string.Format("{0:dd/MM/yyyy} {1:hhmm}", appgrp.Date, appgrp.Time) : appgrp.Date.HasValue ? string.Format("{0:dd/MM/yyyy}", appgrp.Date) : null);
                                if (appgrp.Status == "A")
                                    isopen = "<span title=\"" + (appgrp.Date.HasValue ? string.Format("{0:dd/MM/yyyy}", appgrp.Date) : null) + "\">";
                                var appgrpstr = !string.IsNullOrEmpty(appgrp.EmpAlias) ? appgrp.EmpAlias : !string.IsNullOrEmpty(appgrp.EmpName) ? appgrp.EmpName : appgrp.EmpNo;

                                // In grid mode approved members get an asterisk, so members X
                                // (approved) and Y (open) read "X* | Y".
                                if (appgrp.Status == "A" && IsUsedInGrid)
                                    appgrpstr += "*";

                                approverList.Add(appgrpstr);
                            }
                            approverString = string.Join(" | ", approverList);
                        }

                        if (number == 0)
                            rowstr = rowstr + isopen + HttpUtility.HtmlEncode(approverString) + isclose;
                        else
                            rowstr = rowstr + isopen + isspace + isimg + isspace + HttpUtility.HtmlEncode(approverString) + isclose;

                        // number grows 0, 1, 3, 7 and so on; only whether it is zero matters.
                        number += number + 1;

                        output.Append("<td ");

                        // Here a rejected transaction marks only the cells whose own status is
                        // "R", unlike the actual-flow branch, which marks every cell.
                        if (TransStatus == "A")
                        {
                            output.Append("class=\"status status-approved free-bs\"");
                        }
                        else if (TransStatus == "R")
                        {
                            if (approver.Status == "R")
                                output.Append("class=\"status status-rejected free-bs\"");
                        }
                        else
                        {
                            /*Set highlight next Approver*/
                            if (!IsPending)
                            {
                                if (approver.Group != null && approver.Group.Count > 0)
                                {
                                    if ((approver.Group.All(s => s.Status != "A")))
                                    {
                                        IsPending = true;
                                        output.Append("class=\"status status-pending free-bs\"");
                                    }
                                }
                                else if (approver.Status == "P" || string.IsNullOrEmpty(approver.Status))
                                {
                                    IsPending = true;
                                    output.Append("class=\"status status-pending free-bs\"");
                                }
                            }
                        }

                        output.Append(">");
                        output.Append("<span ");
                        output.Append(string.Format("id=\"lblApprover{0}\"> {1}", approver.Level, HttpUtility.HtmlEncode(approverString)));
                       
                        output.Append("</span>");
                        output.Append("</td>");
                    }
                }

                // approverString still holds the last approver's text, so outside grid mode an
                // empty trailing cell is added when that approver produced none. This happens in
                // actual-flow mode when the last approver hasn't acted.
                if (!this.IsUsedInGrid & string.IsNullOrEmpty(approverString))
                {
                    output.Append("<td>&nbsp;</td>");
                }
                output.Append("</tr>");
                output.Append("</table></div>");

                // Grid mode shows only the arrow-joined line and discards the table.
                if (this.IsUsedInGrid)
                {
                    /*Display Approver For Applied Leave in grid*/
                    this.ltApprovalStatus.Text = "<div style=\"white-space:nowrap\">" + rowstr + "</div>";

                }
                else
                {
                    /*Display Approved List*/
                    
                    this.ltApprovalStatus.Text = output.ToString();
                }
            }
        }
    }
}
