/*
 * Holds one menu entry as plain get/set properties with no validation or behaviour, filled either
 * through the five-argument constructor or property by property.
 */
namespace Lorrerex.Solution.Shared.Items
{
	public class MenuItem
	{
		#region Field

		/// <summary>
		/// Stays null until OrderNo is assigned, since neither constructor sets it.
		/// </summary>
		private int? _orderNo;

		/// <summary>
		/// String fields start empty, so getters return an empty string rather than null unless a
		/// caller assigns null.
		/// </summary>
		private string _action = string.Empty;
		private string _module = string.Empty;
		private string _actionValue1 = string.Empty;
		private string _actionValue2 = string.Empty;
		private string _title = string.Empty;
		private string _role = string.Empty;

		#endregion Field

		#region Constructor

		public MenuItem()
		{
		}

		/// <summary>
		/// Role is the third argument, ahead of ActionValue1 and ActionValue2, and Title keeps its
		/// empty default.
		/// </summary>
		public MenuItem(string action, string module, string role, string actionValue1, string actionValue2)
		{
			this.Action = action;
			this.Module = module;
			this.Role = role;
			this.ActionValue1 = actionValue1;
			this.ActionValue2 = actionValue2;
		}

		#endregion Constructor

		#region Property

		public string Action
		{
			get { return _action; }
			set { _action = value; }
		}

		public string Module
		{
			get { return _module; }
			set { _module = value; }
		}

		public string ActionValue1
		{
			get { return _actionValue1; }
			set { _actionValue1 = value; }
		}

		public string ActionValue2
		{
			get { return _actionValue2; }
			set { _actionValue2 = value; }
		}

		public string Title
		{
			get { return _title; }
			set { _title = value; }
		}

		public string Role
		{
			get { return _role; }
			set { _role = value; }
		}

		public int? OrderNo
		{
			get { return _orderNo; }
			set { _orderNo = value; }
		}

		#endregion Property
	}
}
