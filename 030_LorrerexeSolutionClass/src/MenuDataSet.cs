/*
 * Builds the menu data that MenuBuilder renders, as hard-coded rows in a table rather than a
 * query. GetMenuDataSet creates a DataSet with one table whose six columns match what
 * CreateMenuBarItem reads, upper-cases the role and user ID, and hands the table to FillDataTable,
 * which picks a filler by menu name. The e-claim entry filler chooses rows by user ID: other users
 * get employee, supervisor and utility sections, while ADMIN and FINANCE get setup sections, ADMIN
 * seeing more of them. Each section row has parent 0 and no URL, and each of its items points back
 * to it through PARENT_ID.
 */
using System;
using System.Data;

using System.Configuration;
using System.Data.SqlClient;


using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.Class
{
	public class MenuDataSet
	{
		/// <summary>
		/// Returns a new DataSet on each call. role and userId must be non-null because both are
		/// upper-cased before filling.
		/// </summary>
		public DataSet GetMenuDataSet(string role, string userId, string eMenu)
		{
            DataSet ds = new DataSet("DSMENU");
            DataTable dt = ds.Tables.Add("DTMENU");
            // Columns are added in the order the filler indexes them: 0 NODE_ID, 1 PARENT_ID, 2
            // ORDER_NO, 3 IMG_PATH, 4 CONTROL, 5 WORD.
            DataColumn col_nodeId = dt.Columns.Add("NODE_ID", typeof(System.Int32));
            dt.Columns.Add("PARENT_ID", typeof(System.Int32));
            dt.Columns.Add("ORDER_NO", typeof(System.Int32));
            dt.Columns.Add("IMG_PATH", typeof(System.String));
            dt.Columns.Add("CONTROL", typeof(System.String));
            dt.Columns.Add("WORD", typeof(System.String));
            // NODE_ID is the primary key, so adding a row whose ID is already in the table throws
            // ConstraintException; every ID added in one call must be distinct.
            dt.PrimaryKey = new DataColumn[] { col_nodeId };

            // Upper-casing here lets the filler compare against ADMIN and FINANCE exactly; for
            // example, a user ID of admin gets the ADMIN menu.
            FillDataTable(eMenu, dt, role.ToUpper(), userId.ToUpper());

            return (ds);
		}

        private void FillDataTable(string eMenu, DataTable dt, string role, string userId)
        {
            // Menu names are matched case-insensitively by upper-casing. Any name other than
            // ECLAIM_ENTRY leaves the table empty, and MenuBuilder then renders nothing.
            switch (eMenu.ToUpper())
            {
                case "ECLAIM_ENTRY":
                    FillEClaimEntryDataTable(dt, role, userId);
                    break;
            }
        }

        /// <summary>
        /// Adds rows parent before child. MenuBuilder depends only on PARENT_ID and the sort
        /// columns, not on row order, so rows can be moved within a branch.
        /// </summary>
        private void FillEClaimEntryDataTable(DataTable dt, string role, string userId)
        {
            string role1 = string.Empty;

            Boolean isAdmin = (role1 == "1");

            DataRow dr = dt.NewRow();

            // Any user ID other than ADMIN or FINANCE, after upper-casing, gets the employee menu;
            // those two IDs get the setup menu instead.
            if ("ADMIN" != userId && "FINANCE" != userId)
            {
                // Section row: PARENT_ID 0 makes it top-level. Its empty CONTROL is never used,
                // because first-level rows always become panels and never tree nodes.
                dr[0] = 1700;
                dr[1] = 0;
                dr[2] = 8;
                dr[3] = string.Empty;
                dr[4] = string.Empty;
                dr[5] = "Today";
                dt.Rows.Add(dr);

                dr = dt.NewRow();
                // Item rows name their section in PARENT_ID and carry, in CONTROL, the page to
                // open in the main frame. ORDER_NO ranks items only within their section.
                dr[0] = 1701;
                dr[1] = 1700;
                // ORDER_NO 0 sorts this item first; it is also the section's only child.
                dr[2] = 0;
                dr[3] = "Image/splogo.gif";
                dr[4] = "/eSolution/eClaim/contentEmp.aspx?NoRedirect=true";
                dr[5] = "Today Highlight";
                dt.Rows.Add(dr);

                dr = dt.NewRow();
                dr[0] = 1800;
                dr[1] = 0;
                dr[2] = 9;
                dr[3] = string.Empty;
                dr[4] = string.Empty;
                dr[5] = "Apply Application";
                dt.Rows.Add(dr);

                dr = dt.NewRow();
                dr[0] = 1801;
                dr[1] = 1800;
                dr[2] = 1;
                dr[3] = "Image/splogo.gif";
                dr[4] = "/eSolution/eClaim/employee/applyStandard.aspx";
                dr[5] = "New Claim";
                dt.Rows.Add(dr);

                dr = dt.NewRow();
                dr[0] = 1802;
                dr[1] = 1800;
                dr[2] = 2;
                dr[3] = "Image/splogo.gif";
                dr[4] = "/eSolution/eClaim/employee/generalTransFolder.aspx";
                dr[5] = "Existing Claim";
                dt.Rows.Add(dr);

                dr = dt.NewRow();
                dr[0] = 1810;
                dr[1] = 1800;
                // With ORDER_NO 10, View Claim sorts after New Claim and Existing Claim, which
                // have 1 and 2.
                dr[2] = 10;
                dr[3] = "Image/splogo.gif";
                dr[4] = "/eSolution/eClaim/employee/UserViewForm.aspx?Mode=User";
                dr[5] = "View Claim";
                dt.Rows.Add(dr);

                dr = dt.NewRow();
                dr[0] = 1900;
                dr[1] = 0;
                // Supervisor Functions and Utility both use ORDER_NO 10, so the NODE_ID tie-break
                // puts 1900 before 2000.
                dr[2] = 10;
                dr[3] = string.Empty;
                dr[4] = string.Empty;
                dr[5] = "Supervisor Functions";
                dt.Rows.Add(dr);

                dr = dt.NewRow();
                dr[0] = 1901;
                dr[1] = 1900;
                dr[2] = 1;
                dr[3] = "Image/splogo.gif";
                dr[4] = "/eSolution/eClaim/supervisor/approveGroup.aspx";
                dr[5] = "Approve Claim";
                dt.Rows.Add(dr);

                dr = dt.NewRow();
                dr[0] = 1903;
                dr[1] = 1900;
                dr[2] = 3;
                dr[3] = "Image/splogo.gif";
                dr[4] = "/eSolution/eClaim/employee/UserViewForm.aspx?Mode=Approval";
                dr[5] = "View Approved Claim";
                dt.Rows.Add(dr);

                dr = dt.NewRow();
                dr[0] = 2000;
                dr[1] = 0;
                dr[2] = 10;
                dr[3] = string.Empty;
                dr[4] = string.Empty;
                // Same caption as section 2500 in the other branch. They never meet, since only
                // one branch runs per call and panels are identified by node ID.
                dr[5] = "Utility";
                dt.Rows.Add(dr);

                dr = dt.NewRow();
                dr[0] = 2001;
                dr[1] = 2000;
                dr[2] = 1;
                dr[3] = "Image/splogo.gif";
                dr[4] = "/eSolution/eClaim/employee/entitlementSummary.aspx";
                dr[5] = "YTD Summary";
                dt.Rows.Add(dr);

                dr = dt.NewRow();
                dr[0] = 2003;
                dr[1] = 2000;
                dr[2] = 3;
                dr[3] = "Image/splogo.gif";
                dr[4] = "/eSolution/eClaim/Employee/ClaimPolicy.aspx";
                dr[5] = "Claim Policy";
                dt.Rows.Add(dr);
            }
            else
            {
                // ADMIN and FINANCE both get Approval Flow Setup with its two items.
                dr = dt.NewRow();
                dr[0] = 2100;
                dr[1] = 0;
                dr[2] = 11;
                dr[3] = string.Empty;
                dr[4] = string.Empty;
                dr[5] = "Approval Flow Setup";
                dt.Rows.Add(dr);

                dr = dt.NewRow();
                dr[0] = 2101;
                dr[1] = 2100;
                dr[2] = 1;
                dr[3] = "Image/splogo.gif";
                dr[4] = "/eSolution/eClaim/Adm/AdmDefaultApprovalFlow.aspx";
                dr[5] = "Define Default Flow";
                dt.Rows.Add(dr);

                dr = dt.NewRow();
                dr[0] = 2102;
                dr[1] = 2100;
                dr[2] = 2;
                dr[3] = "Image/splogo.gif";
                dr[4] = "/eSolution/eClaim/Adm/AdmCurrApprovalFlow.aspx";
                dr[5] = "Current Flow";
                dt.Rows.Add(dr);

                // The Claim Setup and Employee Setup sections are added for ADMIN only.
                if ("ADMIN" == userId)
                {
                    dr = dt.NewRow();
                    dr[0] = 2200;
                    dr[1] = 0;
                    dr[2] = 12;
                    dr[3] = string.Empty;
                    dr[4] = string.Empty;
                    dr[5] = "Claim Setup";
                    dt.Rows.Add(dr);

                    dr = dt.NewRow();
                    dr[0] = 2201;
                    dr[1] = 2200;
                    dr[2] = 1;
                    dr[3] = "Image/splogo.gif";
                    dr[4] = "/eSolution/eClaim/Adm/AdmClaimTemplate.aspx";
                    dr[5] = "Define Template";
                    dt.Rows.Add(dr);

                    dr = dt.NewRow();
                    dr[0] = 2202;
                    dr[1] = 2200;
                    dr[2] = 2;
                    dr[3] = "Image/splogo.gif";
                    dr[4] = "/eSolution/eClaim/Adm/AdmClaimSetting.aspx";
                    dr[5] = "Define Setting";
                    dt.Rows.Add(dr);

                    dr = dt.NewRow();
                    dr[0] = 2203;
                    dr[1] = 2200;
                    dr[2] = 3;
                    dr[3] = "Image/splogo.gif";
                    dr[4] = "/eSolution/eClaim/Adm/AdmBenefitSchemeSetup.aspx";
                    dr[5] = "Scheme Setup";
                    dt.Rows.Add(dr);

                    dr = dt.NewRow();
                    dr[0] = 2300;
                    dr[1] = 0;
                    dr[2] = 13;
                    dr[3] = string.Empty;
                    dr[4] = string.Empty;
                    dr[5] = "Employee Setup";
                    dt.Rows.Add(dr);

                    dr = dt.NewRow();
                    dr[0] = 2301;
                    dr[1] = 2300;
                    dr[2] = 1;
                    dr[3] = "Image/splogo.gif";
                    dr[4] = "/eSolution/eClaim/Adm/AdmEmployeeSetting.aspx";
                    dr[5] = "Define Setting";
                    dt.Rows.Add(dr);

                }

                // Misc Setup is added for both IDs. FINANCE ends up with only User Setting under
                // it, because the other items are ADMIN-only.
                dr = dt.NewRow();
                dr[0] = 2400;
                dr[1] = 0;
                dr[2] = 14;
                dr[3] = string.Empty;
                dr[4] = string.Empty;
                dr[5] = "Misc Setup";
                dt.Rows.Add(dr);

                // Entry Officer is ADMIN-only. ORDER_NO values are fixed per item, so for FINANCE,
                // User Setting keeps ORDER_NO 2 and still sorts first as the only item.
                if ("ADMIN" == userId)
                {
                    dr = dt.NewRow();
                    dr[0] = 2401;
                    dr[1] = 2400;
                    dr[2] = 1;
                    dr[3] = "Image/splogo.gif";
                    dr[4] = "/eSolution/eClaim/Adm/AdmEOSetup.aspx";
                    dr[5] = "Entry Officer";
                    dt.Rows.Add(dr);
                }

                dr = dt.NewRow();
                dr[0] = 2402;
                dr[1] = 2400;
                dr[2] = 2;
                dr[3] = "Image/splogo.gif";
                dr[4] = "/eSolution/eClaim/Adm/AdmAccessSetup.aspx";
                dr[5] = "User Setting";
                dt.Rows.Add(dr);

                // Code Setup, Flexy Code Setup and the whole Utility section 2500 are ADMIN-only.
                if ("ADMIN" == userId)
                {

                    dr = dt.NewRow();
                    dr[0] = 2403;
                    dr[1] = 2400;
                    dr[2] = 3;
                    dr[3] = "Image/splogo.gif";
                    dr[4] = "/eSolution/eClaim/Adm/AdmCodeSetupPage.aspx";
                    dr[5] = "Code Setup";
                    dt.Rows.Add(dr);

                    dr = dt.NewRow();
                    dr[0] = 2404;
                    dr[1] = 2400;
                    dr[2] = 4;
                    dr[3] = "Image/splogo.gif";
                    dr[4] = "/eSolution/eClaim/Adm/AdmSubClaimSetup.aspx";
                    dr[5] = "Flexy Code Setup";
                    dt.Rows.Add(dr);

                    dr = dt.NewRow();
                    dr[0] = 2500;
                    dr[1] = 0;
                    dr[2] = 15;
                    dr[3] = string.Empty;
                    dr[4] = string.Empty;
                    dr[5] = "Utility";
                    dt.Rows.Add(dr);

                    dr = dt.NewRow();
                    // Utility items start at ID 2502 and ORDER_NO 2. Sorting compares these values
                    // only relative to siblings, so no row is needed at 2501 or ORDER_NO 1.
                    dr[0] = 2502;
                    dr[1] = 2500;
                    dr[2] = 2;
                    dr[3] = "Image/splogo.gif";
                    dr[4] = "/eSolution/eClaim/Adm/AdmPolicyEditor.aspx";
                    dr[5] = "Policy Editor";
                    dt.Rows.Add(dr);

                    dr = dt.NewRow();
                    dr[0] = 2503;
                    dr[1] = 2500;
                    dr[2] = 3;
                    dr[3] = "Image/splogo.gif";
                    dr[4] = "/eSolution/eClaim/Adm/AdmNewsEditor.aspx";
                    dr[5] = "News Editor";
                    dt.Rows.Add(dr);

                    dr = dt.NewRow();
                    dr[0] = 2504;
                    dr[1] = 2500;
                    dr[2] = 4;
                    dr[3] = "Image/splogo.gif";
                    dr[4] = "/eSolution/eClaim/Adm/AdmMailTrack.aspx";
                    dr[5] = "Mail Tracker";
                    dt.Rows.Add(dr);

                    dr = dt.NewRow();
                    dr[0] = 2505;
                    dr[1] = 2500;
                    dr[2] = 5;
                    dr[3] = "Image/splogo.gif";
                    dr[4] = "/eSolution/eClaim/Adm/AdmClaimTrack.aspx";
                    dr[5] = "Claim Tracker";
                    dt.Rows.Add(dr);
                }
            }
        }
	}
}
