/*
 * Builds a per-module summary of pending dashboard items for the current login. GetPending reads
 * the module list and asks each module's own dashboard manager, created by reflection from the
 * module's namespace, for its dashboard items. It strips the first image tag from each item's HTML
 * and retargets its links. For supervisor-role dashboards it also adds up the counts parsed from
 * parentheses in the item text. Each module with any dashboard output gets one result row holding
 * the joined HTML and the supervisor count.
 */
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Core.Items;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared2.Core.Entities;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Lorrerex.Solution.Shared2.Managers
{
    public class DashboardManager : BaseHandler
    {
        #region - Constructors -

        public DashboardManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        #endregion

        #region - Methods -

        /// <summary>
        /// The columns are added without a type, so DataTable stores their values as strings. Any
        /// exception while loading or formatting a module's dashboards skips that module entirely,
        /// including any parts already collected for it.
        /// </summary>
        public DataTable GetPending()
        {
            var dtResult = new DataTable();
            dtResult.Columns.Add("MODULE");
            dtResult.Columns.Add("PENDING");
            dtResult.Columns.Add("SUP_COUNT");

            var moduleHandler = new ModuleHandler(CredentialToken, false);
            var dtModules = moduleHandler.GetModules(false, "");

            foreach (DataRow drModule in dtModules.Rows)
            {
                var moduleCode = drModule["CODE"].ToTrim();
                var htmlList = new List<string>();
                var sumCount = 0;

                try
                {
                    var dashboards = LoadDashboard(moduleCode);

                    foreach (var dashboard in dashboards)
                    {
                        if (dashboard == null)
                            continue;

                        var htmlListRole = new List<string>();
                        foreach (var dashboardContent in dashboard.DashboardItemContent)
                        {
                            var contentText = Format(dashboardContent.Content, dashboard.Role == "sup");
                            htmlListRole.Add(contentText);

                            // Only supervisor dashboards contribute to SUP_COUNT; other roles
                            // still add their HTML.
                            if (dashboard.Role == "sup")
                            {
                                var count = GetCount(dashboardContent.Text, dashboard.Role == "sup");
                                sumCount += count;
                            }
                        }

                        // Each role's block starts with its RoleText followed by its items, one
                        // per line; the blocks are later joined with <p>.
                        htmlList.Add(dashboard.RoleText + "<br>" + string.Join("<br>", htmlListRole));
                    }
                }
                catch
                {
                    continue;
                }

                if (htmlList.Count > 0)
                {
                    var dr = dtResult.NewRow();
                    dr["MODULE"] = moduleCode;
                    dr["PENDING"] = string.Join("<p>", htmlList);
                    dr["SUP_COUNT"] = sumCount;
                    dtResult.Rows.Add(dr);
                }
            }

            return dtResult;
        }

        /// <summary>
        /// The type name is the module's FullName plus .Managers.DashboardManager, constructed with
        /// the credential token. The call is dynamic, so the result is whatever that type's
        /// LoadDashboard returns, and null comes back when no instance is created.
        /// </summary>
        private Lorrerex.Solution.Shared.Items.DashboardItem[] LoadDashboard(string module)
        {
            var moduleEntity = new ModuleEntity() { Value = module };
            var namespaces = moduleEntity.FullName;
            var postfix = ".Managers.DashboardManager";
            dynamic dashboardManagerInstance = ReflectionUtilSingleton.Instance.CreateInstance(namespaces ?? "", namespaces + postfix, new object[] { CredentialToken });

            if (dashboardManagerInstance == null)
                return null;

            var dashboards = dashboardManagerInstance.LoadDashboard();
            return dashboards;
        }

        /// <summary>
        /// Cuts the first &lt;img tag through the next &gt; only when it starts after index 0, so
        /// 'x&lt;img src=a&gt;y' becomes 'xy'. Replace removes every identical copy of that tag
        /// text. When red, links first get class text-danger; all links then get target mainframe.
        /// A red link therefore ends as &lt;a target="mainframe" class="text-danger" ...
        /// </summary>
        private string Format(string content, bool red)
        {
            // For remove image icon
            var start = content.IndexOf("<img");
            var end = 0;

            if (start > 0)
            {
                for (var i = start; i < content.Length; i++)
                {
                    if (content[i] == '>')
                    {
                        end = i;
                        break;
                    }
                }
            }

            if (start > 0 && end > 0)
            {
                var remove = content.Substring(start, end - start + 1);
                content = content.Replace(remove, "");
            }

            if (red)
                content = content.Replace("<a ", "<a class=\"text-danger\" ");

            content = content.Replace("<a ", "<a target=\"mainframe\" ");

            return content;
        }

        /// <summary>
        /// Reads the number between the first '(' and the next ')', so 'Leave (12)' gives 12. Text
        /// with no parentheses, with '(' at index 0, or with a non-numeric value between them gives
        /// 0.
        /// </summary>
        private int GetCount(string content, bool red)
        {
            var start = content.IndexOf("(");
            var end = 0;

            if (start > 0)
            {
                for (var i = start; i < content.Length; i++)
                {
                    if (content[i] == ')')
                    {
                        end = i;
                        break;
                    }
                }
            }

            var count = 0;
            if (start > 0 && end > 0)
            {
                var raw = content.Substring(start, end - start + 1);
                raw = raw.Replace("(", "").Replace(")", "");
                
                // TryParse sets count to 0 on failure, so the fall-through return also yields 0.
                if (int.TryParse(raw, out count))
                    return count;
            }

            return count;
        }

        #endregion
    }
}
