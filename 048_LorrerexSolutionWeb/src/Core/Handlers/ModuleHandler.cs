/*
 * Loads the module list from ~/Menu/module.xml and forwards module-specific work by reflection.
 * Each public method resolves the module name with Locate and calls a method on
 * {WebName}.Core.SolutionProcess, passing WebName as the first argument. For Sales that is
 * Lorrerex.Solution.Sales.Web.Core.SolutionProcess. InitializeToken instead delegates to the
 * shared handler and stores its token in session.
 */
using System;
using System.IO;
using System.Data;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Web.Misc.Utils;
using Lorrerex.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Core.Entities;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Solution.Web.Core.Handlers
{
	public partial class ModuleHandler : BaseHandler
	{
		/// <summary>
		/// Construction needs a current HTTP request for MapPath. It throws when module.xml is
		/// missing or cannot be parsed, and only the first table of the XML is mapped.
		/// </summary>
		public ModuleHandler(CredentialToken credentialToken)
			: base(credentialToken)
		{
			string path = System.Web.HttpContext.Current.Server.MapPath("~/Menu/module.xml");
			if (!File.Exists(path))
				throw new Exception("File module.xml is not found.");

			try
			{
				var ds = new DataSet();
				ds.ReadXml(path);
				Modules = ds.Tables[0].ToCollection<ModuleEntity>();
			}
			catch (Exception ex)
			{
				throw new Exception("Fail to parse module.xml." + ex.Message);
			}

		}
        
		/// <summary>
		/// Builds the module's token through its BaseHandler and stores it in session under
		/// TokenName, e.g. SalesToken. Nothing is stored when the handler cannot be created.
		/// </summary>
		public void InitializeToken(CredentialToken credentialToken)
		{
			// The shared module handler creates the module's handler from the assembly module.xml names for it
			// (HandlerName: the Claim handlers live in Lorrerex.Solution.Claim.Business) and builds its token.
			object objActivedToken = new Lorrerex.Solution.Shared.Core.Handlers.ModuleHandler(credentialToken).InitializeToken(credentialToken);
			if (objActivedToken != null)
				ReflectionUtilSingleton.Instance.SetSessionInstance(Locate(credentialToken.Module).TokenName, objActivedToken);
		}

		public void ProcessRedirect(string module)
		{
			string systemName = Locate(module).WebName;
			ReflectionUtilSingleton.Instance.InvokeMethod(systemName, systemName + ".Core.SolutionProcess", "ProcessRedirect");
		}

		public string LoadDefaultPage(string module)
		{
			string systemName = Locate(module).WebName;
			// A null return becomes an empty string; otherwise the result's ToString is returned.
			object obj = ReflectionUtilSingleton.Instance.InvokeMethod(systemName, systemName + ".Core.SolutionProcess", "LoadDefaultPage");
			string strReturn = "";
			if (obj != null)
				strReturn = obj.ToString();
			return strReturn;
		}

		public string ProcessGoTo(string module, object goTo)
		{
			string systemName = Locate(module).WebName;
			// The goTo value is passed as the single argument of ProcessGoTo, and a null result
			// again becomes an empty string.
			object obj = ReflectionUtilSingleton.Instance.InvokeMethod(systemName, systemName + ".Core.SolutionProcess", "ProcessGoTo", new object[] { goTo });
			string strReturn = "";
			if (obj != null)
				strReturn = obj.ToString();
			return strReturn;
		}

		public string ProcessGoToWithDefault(string module)
		{
			string systemName = Locate(module).WebName;
			string strReturn = "";
			// The reflected call targets ProcessGoToWithQuery with no arguments.
			object obj = ReflectionUtilSingleton.Instance.InvokeMethod(systemName, systemName + ".Core.SolutionProcess", "ProcessGoToWithQuery");
			if (obj != null)
				strReturn = obj.ToString();
			return strReturn;
		}
	}
}
