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
		/// Loads module.xml the same way as MenuHandler. The file is read again on every
		/// construction.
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
		/// Creates the module's BaseHandler by reflection, passing the credential. It then reads
		/// the handler's field named after TokenName, e.g. SalesToken, and stores that value in
		/// session under the same name. Nothing is stored when creation returns null.
		/// </summary>
		public void InitializeToken(CredentialToken credentialToken)
		{
			ModuleEntity enttiyModule = Locate(credentialToken.Module);
			object objToken = ReflectionUtilSingleton.Instance.CreateInstance(enttiyModule.FullName, enttiyModule.Handler, new object[] { credentialToken });
			if (objToken != null)
			{
				object objActivedToken = ReflectionUtilSingleton.Instance.GetFieldValue(objToken, enttiyModule.TokenName);
				ReflectionUtilSingleton.Instance.SetSessionInstance(enttiyModule.TokenName, objActivedToken);
			}
		}

		/// <summary>
		/// Each module's web assembly must expose {WebName}.Core.SolutionProcess with the invoked
		/// method names. Both assembly and type are resolved from WebName.
		/// </summary>
		public void ProcessRedirect(string module)
		{
			string systemName = Locate(module).WebName;
			ReflectionUtilSingleton.Instance.InvokeMethod(systemName, systemName + ".Core.SolutionProcess", "ProcessRedirect");
		}

		/// <summary>
		/// A null result becomes an empty string.
		/// </summary>
		public string LoadDefaultPage(string module)
		{
			string systemName = Locate(module).WebName;
			object obj = ReflectionUtilSingleton.Instance.InvokeMethod(systemName, systemName + ".Core.SolutionProcess", "LoadDefaultPage");
			string strReturn = "";
			if (obj != null)
				strReturn = obj.ToString();
			return strReturn;
		}

		public string ProcessGoTo(string module, object goTo)
		{
			string systemName = Locate(module).WebName;
			object obj = ReflectionUtilSingleton.Instance.InvokeMethod(systemName, systemName + ".Core.SolutionProcess", "ProcessGoTo", new object[] { goTo });
			string strReturn = "";
			if (obj != null)
				strReturn = obj.ToString();
			return strReturn;
		}

		/// <summary>
		/// Invokes ProcessGoToWithQuery without arguments. A null result becomes an empty string.
		/// </summary>
		public string ProcessGoToWithDefault(string module)
		{
			string systemName = Locate(module).WebName;
			string strReturn = "";
			object obj = ReflectionUtilSingleton.Instance.InvokeMethod(systemName, systemName + ".Core.SolutionProcess", "ProcessGoToWithQuery");
			if (obj != null)
				strReturn = obj.ToString();
			return strReturn;
		}
	}
}
