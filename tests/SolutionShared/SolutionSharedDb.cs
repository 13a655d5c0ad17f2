using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Configuration.Internal;
using System.IO;
using System.Reflection;
using Lorrerex.Data.Helpers;
using Xunit;

// The areas set process-wide settings (ConfigurationManager), so their tests do not run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Lorrerex.Tests.SolutionShared
{
    /// <summary>
    /// Company ACME's database on the Advantage source: a SQLite file where DbConnToken looks for
    /// it (ACME-AdvDBRoot/Company/ACME/ACME.ADD), made with the given tables.
    /// </summary>
    public sealed class SolutionSharedDb : IDisposable
    {
        public const string Company = "ACME";
        /// <summary>
        /// The tests that use the company database run one at a time (the settings are shared).
        /// </summary>
        public const string Collection = "SolutionSharedDb";
        readonly string root = Path.Combine(Path.GetTempPath(), "lorrerex-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The company database made from the schema and rows the application ships (host/Solution.sql).
        /// </summary>
        public static SolutionSharedDb Shipped()
        {
            var dir = Directory.GetCurrentDirectory();
            while (!File.Exists(Path.Combine(dir, "host", "Solution.sql"))) dir = Path.GetDirectoryName(dir);
            return new SolutionSharedDb(File.ReadAllText(Path.Combine(dir, "host", "Solution.sql")));
        }

        public SolutionSharedDb(params string[] tables)
        {
            Settings.Set("ConnectionType", "ADS");
            Settings.Set(Company + "-AdvDBRoot", root);
            var file = Path.Combine(root, "Company", Company, Company + ".ADD");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, new byte[0]);
            Run(tables);
        }

        /// <summary>
        /// Runs statements through the project's own helper for the Advantage source.
        /// </summary>
        public void Run(params string[] sql)
        {
            var helper = DbHelperFactory.Instance(new DbConnToken(Company));
            foreach (var s in sql) helper.ExecuteNonQuery(s);
        }

        public object Scalar(string sql)
        {
            return DbHelperFactory.Instance(new DbConnToken(Company)).ExecuteScalar(sql);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        /// <summary>
        /// The settings the code reads (ConfigurationManager.AppSettings) come from the loaded
        /// configuration, whose appSettings the tests add to, also once System.Web has put in its own
        /// configuration system (which would read them from the files again); every other section
        /// still comes from the files. Put in again when something else has replaced it.
        /// </summary>
        internal sealed class Settings : IInternalConfigSystem
        {
            static readonly FieldInfo Field = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static)
                ?? typeof(ConfigurationManager).GetField("s_configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            static IInternalConfigSystem files;
            static Configuration loaded;

            Configuration Configuration { get; set; }

            public static void Set(string key, string value)
            {
                lock (Field)
                {
                    if (!(Field.GetValue(null) is Settings)) Install();
                    var settings = loaded.AppSettings.Settings;
                    settings.Remove(key);
                    settings.Add(key, value);
                }
            }

            static void Install()
            {
                var unused = ConfigurationManager.AppSettings;
                var system = Field.GetValue(null);
                loaded = system.GetType().GetProperty("Configuration", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(system, null) as Configuration
                    ?? loaded ?? ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                files = (IInternalConfigSystem)system;
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(System.Web.HttpRuntime).TypeHandle);
                Field.SetValue(null, new Settings { Configuration = loaded });
            }

            public object GetSection(string name)
            {
                if (name != "appSettings") return files.GetSection(name);
                var values = new NameValueCollection();
                foreach (KeyValueConfigurationElement e in Configuration.AppSettings.Settings) values.Add(e.Key, e.Value);
                return values;
            }

            public void RefreshConfig(string name) { files.RefreshConfig(name); }
            public bool SupportsUserConfig { get { return files.SupportsUserConfig; } }
        }
    }
}
