/*
 * Backs a Gantt-style timetable page whose columns, rows and filter lists all come from a
 * module-specific TimeTable type, reached by reflection through AssemblyName. OnInit builds the
 * grid columns on every request. The first load fills the Field1 list and the data filter, sets
 * the date, and binds the data. The query button and a Field1 change rebind using the current
 * date, Field1 value and filter. A row's Edit command redirects to Apply.aspx with an encrypted id
 * and role.
 */
using System;
using System.Collections.Generic;

using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using Lorrerex.Shared;

using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using System.Data.OleDb;

using Lorrerex.Solution.Shared.Tokens;

using Lorrerex.Misc.Utils;

using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Web.Controls;

using Lorrerex.Misc;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Solution.Web.Base.Controls.TimeTable;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Core.Entities;
using System.Web.UI.WebControls;
using System.Data;

namespace Lorrerex.Solution.Web.Base
{
	public class BaseTimeTable : BasePage
	{
		#region Control

		protected HtmlGenericControl divDataFilter;
		protected BaseDataFilter ddlGrouping;

		protected GanttGridView GanttGridView1;

		protected HtmlContainerControl trField1;
		protected Label lblField1;
		protected DropDownList ddlField1;

		protected Label lblDate;
		protected TextBox txtDate;

		protected Button btnQuery;


		#endregion

		/// <summary>
		/// Public access to the grid declared as GanttGridView1.
		/// </summary>
		public GanttGridView GanttGridView
        {
			get
            {
				return this.GanttGridView1;
            }
        }


        #region Main Procedure

		/// <summary>
		/// Appended to AssemblyName to name the type that supplies the structure, data, lists and
		/// empty-cell item.
		/// </summary>
		private const string TimeTablePartialName = ".TimeTable.TimeTable";

		internal string AssemblyName
		{
			get
			{
				ModuleEntity entity = new ModuleEntity { Value = SignInToken.Module };
				string returnItem = entity.WebName;

				return returnItem;
			}
		}

		#region Event

		protected void Page_Load(object sender, EventArgs e)
		{
			if (!this.Page.IsPostBack)
			{
				// The lists and date must be set before BindData, because GetData reads ddlField1,
				// the filter's visibility and txtDate.
				FillDdl();
				InitDataFilter();
				
				InitControls();

				BindData();
			}
		}
		#endregion

		#region Override methods

		/// <summary>
		/// Builds grid view columns.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);

			// The grid gets a leading "Resource" column with width 150, ahead of the columns from
			// GetStructure.
			Dictionary<string, int> firstCols = new Dictionary<string, int> { { "Resource", 150 } };

			// This is not under a postback check, so the columns are rebuilt on every request.
			// GetStructure returns null after showing an error prompt.
			this.GanttGridView.InitGridView(GetStructure(), firstCols);

			this.GanttGridView.MergeCellCss = "bg-yellow";
		}

		#endregion

		#region Others
		private void InitControls()
		{
			// Without a "date" request value the date defaults to now.
			DateTime? dt = !string.IsNullOrEmpty(RequestKeys["date"]) ? RequestKeys["date"].ToDate() : DateTime.Now;
			this.txtDate.Text = dt.ToShortDateString();
		}

		private void FillDdl()
		{
			// The value returned by the reflected FillDdlField1, converted by ToBoolean, decides
			// whether the Field1 row is shown.
			this.trField1.Visible = InvokeFillDropDown(this.lblField1, this.ddlField1, "FillDdlField1").ToBoolean();
		}


		private string PadTwo(int i)
        {
			// Left-pads with zeros to two digits: 7 gives "07", and 12 stays "12".
			return i.ToString().PadLeft(2, '0'); 
		}

		private void BindData()
		{

			// The empty-cell item is optional. The grid's EmptyCellItem is set only when something
			// is returned, and a non-EmptyCellItem result assigns null through the as cast.
			object oItem = this.InvokeMethod(new Object[] { this.Credential }, TimeTablePartialName, "GetEmptyCellItem");

			if (oItem != null)
			{
				Lorrerex.Web.Controls.EmptyCellItem item = oItem as Lorrerex.Web.Controls.EmptyCellItem;
				this.GanttGridView.EmptyCellItem = item;
			}

			// GetData returns null after an error prompt, and that null is still passed to the
			// grid.
			DataTable dt = GetData();

			this.GanttGridView.BindData(dt);

		}

		/// <summary>
		/// Get data structure
		/// </summary>
		private DataTable GetStructure()
		{
			object oDt = this.InvokeMethod(new Object[] { this.Credential }, TimeTablePartialName, "GetStructure");
			if (oDt == null)
			{
				MsgBox.Prompt(this.Page, "Unable to retrieve data information.", PromptTypes.Error, null, PromptActions.None, "Error", null);
				return null;
			}

			DataTable dt = oDt as DataTable;

			return dt;
		}

		private DataTable GetData()
		{
            // The filter is passed only while divDataFilter is visible. The date text is parsed to
            // a nullable date, and Field1 is sent as its selected value.
            object oDt = this.InvokeMethod(new Object[] { this.Credential, new TimeTableParamItem { DataFilter = divDataFilter.Visible ? this.ddlGrouping : null, GanttGridView = this.GanttGridView1, Date = this.txtDate.Text.ToDateTimeNull(), Field1 = this.ddlField1.SelectedValue } }, TimeTablePartialName, "ReturnView");
			
			if (oDt == null)
			{
				MsgBox.Prompt(this.Page, "Unable to retrieve data information.", PromptTypes.Error, null, PromptActions.None, "Error", null);
				return null;
			}

			DataTable dt = oDt as DataTable;

			return dt;

		}

		private object InvokeMethod(object[] objParam, string callFullName, string methodName)
		{
			// The type name is AssemblyName plus the suffix, and the assembly is AssemblyName
			// itself.
			return ReflectionUtilSingleton.Instance.InvokeMethod(this.AssemblyName, this.AssemblyName + callFullName, methodName, objParam);
		}

		private object InvokeFillDropDown(Label lbl, DropDownList ddl, string method)
		{

			object objValue = this.InvokeMethod(new Object[] { this.Credential, lbl, ddl }, TimeTablePartialName, method);
			return objValue;
		}


		/// <summary>
		/// Initializes the drop-down list.
		/// </summary>
		private void InitDataFilter()
		{
			// No label is passed. The filter is shown only when the method returns true; a
			// non-boolean, non-null result makes the cast throw.
			object objValue = this.InvokeMethod(new Object[] { this.Credential, null, ddlGrouping }, TimeTablePartialName, "FillDdlDataFilter");
			if (objValue != null && (bool)objValue)
			{
				this.divDataFilter.Visible = true;
				this.ddlGrouping.Visible = true;
			}

		}

		#endregion

		#region Grid events

		protected void ddlField1_SelectedIndexChanged(object sender, EventArgs e)
        {
			BindData();
        }

		protected void gvList_RowCommand(object sender, GridViewCommandEventArgs e)
		{
			string sResult = e.CommandArgument.ToString();
			switch (e.CommandName)
			{
				case "Edit":

					// Builds "id=<argument>&role=<role>", AES-encrypts it and sends it to
					// Apply.aspx.
					string strKeys = "id=" + sResult + "&role=" + this.Credential.Role;
					strKeys = EncryptUtil.AesEncrypt(strKeys);

					string strUrl = "Apply.aspx?" + strKeys;

					Response.Redirect(strUrl);
					break;

				// Delete is accepted but does nothing.
				case "Delete":
					break;


			}
		}

		#endregion

        protected void btnQuery_Click(object sender, EventArgs e)
        {
			// Rebinds with whatever date, Field1 and filter are current.
			this.BindData();
        }
    }
		#endregion
}
