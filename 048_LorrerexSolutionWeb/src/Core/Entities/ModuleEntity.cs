using System;
using Lorrerex.Misc.Attributes;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Core.Utils;

namespace Lorrerex.Solution.Web.Core.Entities
{
	/// <summary>
	/// One row of module.xml. Derived names come from Name unless the XML supplies FullName. For
	/// example, Name "Sales" with no FullName gives FullName Lorrerex.Solution.Sales, WebName
	/// Lorrerex.Solution.Sales.Web, TokenName SalesToken, FullTokenName
	/// Lorrerex.Solution.Sales.Tokens.SalesToken.
	/// </summary>
	public class ModuleEntity
	{
		[Field("Name")]
		public string Name { get; set; }
		[Field("FullName")]
		public string FullName
		{
			get
			{
				return GetFullName();
			}
			set
			{
				_fullName = value;
			}
		}
		[Field("WebName")]
		public string WebName
		{
			get
			{
				return GetWebName();
			}
			set
			{
				_webName = value;
			}
		}
		[Field("TokenName")]
		public string TokenName
		{
			get
			{
				return GetTokenName();
			}
			set
			{
				_tokenName = value;
			}
		}
		[Field("FullTokenName")]
		public string FullTokenName
		{
			get
			{
				return GetFullTokenName();
			}
			set
			{
				_tokenName = value;
			}
		}
		/// <summary>
		/// Type name used for reflection, e.g. Lorrerex.Solution.Sales.Handlers.BaseHandler.
		/// </summary>
		public string Handler
		{
			get
			{
				return GetHandler();
			}
		}
		private string _fullName;
		private string _webName;
		private string _tokenName;
		private string _fullTokenName;
		private string GetFullName()
		{
			if (String.IsNullOrEmpty(_fullName))
				return "Lorrerex.Solution." + Name;
			else
				return _fullName;
		}

		private string GetWebName()
		{
			return FullName + ".Web";
		}

		private string GetTokenName()
		{
			return Name + "Token";
		}

		private string GetFullTokenName()
		{
			return FullName + ".Tokens." + TokenName;
		}

		private string GetHandler()
		{
			return FullName + ".Handlers.BaseHandler";
		}
	}
}
