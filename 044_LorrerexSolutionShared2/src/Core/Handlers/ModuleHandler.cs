using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared2.Core.Entities;

namespace Lorrerex.Solution.Shared2.Core.Handlers
{
    /// <summary>
    ///     Module handler.
    /// </summary>
    public class ModuleHandler : Shared.Core.Handlers.ModuleHandler
    {
        /// <summary>
        ///     Initializes a new instance of the
        ///     <see
        ///         cref="ModuleHandler" />
        ///     class.
        /// </summary>
        public ModuleHandler(CredentialToken credentialToken, bool isMobile = false) : base(credentialToken, false)
        {
            // The constructor always passes false to the base, so the mobile flag is kept only in
            // this class's IsMobile.
            IsMobile = isMobile;
            // BaseDirectory ends with a separator, so plain concatenation yields a path under the
            // program's Menu folder.
            string xml = AppDomain.CurrentDomain.BaseDirectory + @"Menu\module.xml";
            if (!File.Exists(xml))
                throw new Exception(@"File module.xml is not found.");
            try
            {
                var dataset = new DataSet();
                dataset.ReadXml(xml);
                // Only the first table read from the file becomes the module list; any other table
                // in module.xml is ignored.
                Modules = dataset.Tables[0].ToCollection<ModuleEntity>(false, true, false);
            }
            catch (Exception ex)
            {
                // Any read or mapping failure is rethrown with the inner message appended directly
                // after the period, and the original stack trace is lost.
                throw new Exception(@"Fail to parse module.xml." + ex.Message);
            }
        }

        /// <summary>
        ///     Gets or sets the modules.
        /// </summary>
        /// <value>
        ///     The modules.
        /// </value>
        public IEnumerable<ModuleEntity> Modules { get; set; }

        /// <summary>
        ///     Locates the application by key.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns></returns>
        public ModuleEntity Locate(string module)
        {
            return LocateModule(module) as ModuleEntity;
        }

        /// <summary>
        ///     Locates the application by key.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <returns></returns>
        /// <exception cref="Exception">Application key is not found.</exception>
        public override Shared.Interfaces.IModule LocateModule(string module)
        {
            // The match is exact and case-sensitive; a null argument matches nothing and ends in
            // the not-found error.
            ModuleEntity _entity = Modules.FirstOrDefault(app => app.Value.Equals(module));
            if (_entity == null)
                throw new Exception(@"Unable to locate " + module + @" from module.xml.");
            return _entity;
        }

        public override string LoadDefaultPage(string module)
        {
            // Locate never returns null for a found module, because LocateModule throws first when
            // the key is absent.
            string key = Locate(module).WebName;
            string pageID = GetDefaultPage(module, key);
            return pageID;
        }
    }
}
