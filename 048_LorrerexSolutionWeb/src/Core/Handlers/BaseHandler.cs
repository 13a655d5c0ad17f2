/*
 * Finds a named module in Modules and asks that module's code, through reflection, for its menu.
 * Modules must be assigned before Locate or GetMenu runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Core.Entities;
using Lorrerex.Solution.Web.Misc.Utils;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Web.Core.Handlers
{
    public class BaseHandler : Shared.Handlers.BaseHandler
    {
        public BaseHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        // Public Properties
        public IEnumerable<ModuleEntity> Modules { get; set; }

        // Protected Methods
        protected ModuleEntity Locate(string module)
        {
            // The match ignores case, so "abc" and "ABC" find the same entry. When Modules is
            // null, FirstOrDefault throws.
            var app = Modules.FirstOrDefault(a => a.Name.Equals(module, StringComparison.InvariantCultureIgnoreCase));
            if (app == null) throw new Exception("Unable to locate " + module + " from module.xml.");
            return app;
        }

        // Public Methods
        public MenuList GetMenu(string module)
        {
            var code = Locate(module).WebName;
            var obj = ReflectionUtilSingleton.Instance.InvokeMethod(code, code + ".Core.SolutionProcess", "GetMenu", new object[] {module});
            var menu = new MenuList();

            // A null result leaves the empty MenuList. A non-null result of another type becomes
            // null through the as cast.
            if (obj != null) menu = obj as MenuList;
            return menu;
        }
    }
}
