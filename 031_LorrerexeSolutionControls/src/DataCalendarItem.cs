/*
 * Carries one DataSet and a date string for a single calendar entry, and on DataBind passes that
 * DataSet to each direct child grid, list or repeater before running the base binding. Child
 * controls must already be added when DataBind is called.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;


namespace Lorrerex.eSolution.Controls
{
	#region DataCalendarItem 
	/// <summary>
	/// INamingContainer gives child IDs a prefix unique to this item, so several items can hold
	/// children with the same ID.
	/// </summary>
	public class DataCalendarItem:System.Web.UI.WebControls.WebControl, System.Web.UI.INamingContainer
	{
		DataSet itmData;
		string sDate;
		#region 建構子
		public DataCalendarItem()
		{
			
		}
		public DataCalendarItem(DataSet ds)
		{
			itmData =ds;
		}
		#endregion


		#region DataItem
		public DataSet DataItem
		{
			get{
				return itmData;
			}
			set{
				itmData = value;
			}
		}
		#endregion

		#region Date
		public string Date
		{
			get
			{
				return sDate;
			}
			set
			{
				sDate = value;
			}
		}
		#endregion
		

		
		/// <summary>
		/// Only direct children are checked, so data controls nested deeper receive no data here.
		/// </summary>
		public override void DataBind()
		{
			
			if(this.Controls.Count > 0)
			{
				for(int i = 0; i < this.Controls.Count; i++)
				{
					if( this.Controls[i] is GridView)
					{
						GridView gv = this.Controls[i] as GridView;
						if (gv != null)
						{
							gv.DataSource = DataItem;
							gv.DataBind();
						}
					}
					else if( this.Controls[i] is DataList)
					{
						DataList dl = this.Controls[i] as DataList;
						if (dl != null)
						{
							dl.DataSource = itmData;
							dl.DataBind();
						}
					}
					else if( this.Controls[i] is Repeater)
					{
						Repeater re = this.Controls[i] as Repeater;
						if (re != null)
						{
							re.DataSource = itmData;
							re.DataBind();
						}
					}
					else if( this.Controls[i] is DropDownList)
					{

					}
				}
			}
			// Runs after the children have their data source, raising this control's own
			// DataBinding.
			base.DataBind();
		}

	}
	#endregion
}
