/*
 * Loads a module's menu definition from an XML file and passes it through the Leave web module's
 * menu processing, which is reached by reflection.
 */
using Lorrerex.Misc;
using System;
using System.IO;
using System.ServiceModel;
using System.Data;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Misc.Utils;


namespace Lorrerex.Solution.Shared.Core.Handlers.m
{
    public class MenuHandler
    {
        private CredentialToken _credential = new CredentialToken();
        public MenuHandler()
        {
        }

        public MenuHandler(CredentialToken credential)
        {
            _credential = credential;
        }

        public DataSet LoadMenu(string module, string path)
        {
            // The file is n_ plus the module name plus .xml inside path. A missing file throws
            // before any XML is read.
            Func<string, string, string> act = (m, p) => Path.Combine(p, string.Format("n_{0}.xml", module));
            var menuPath = act(module, path);

            if (!File.Exists(menuPath))
                throw new Exception("The menu path is not found.");

            return new XmlMenu(menuPath).LoadXml();
        }

        public DataSet GetMenu(string module, string path)
        {
            var ds = LoadMenu(module, path);

            var handler = new ModuleHandler(_credential, false);
            // The module is overwritten with Leave before the token is built, so the token is a
            // Leave token whatever module was requested, and _credential keeps that change after
            // the call.
            _credential.Module = "Leave";
            var mainToken = handler.InitializeToken(_credential);

            string path2 = "Lorrerex.Solution.Leave.Web";
            // The result is null unless ProcessLeftNew returns a DataSet.
            var result = ReflectionUtilSingleton.Instance.InvokeMethod(path2, string.Format("{0}.Core.n.SolutionProcess", path2), "ProcessLeftNew", new object[] { mainToken, ds });

            return result as DataSet;
        }
    }
}
