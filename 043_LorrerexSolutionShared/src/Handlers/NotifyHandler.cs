/*
 * Feeds notification routing by reading notify rows, data, variables and routes through
 * NotifyAdapter, and role rows through RoleAdapter for the token's module. SetRoute then prunes a
 * route table in place. It works on each LINK_ID group and uses the TYPE, STATUS, LEVEL and
 * STANDIN_LEVEL columns to decide which rows to drop, so the caller's DataTable keeps only the
 * rows that survive.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class NotifyHandler : BaseHandler
    {
        public NotifyHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public DataTable Get(NotifyParam param) => new NotifyAdapter(DbPointer).Open(param);

        public IEnumerable<NotifyEntity> GetEntities(NotifyParam param)
        {
            var dt = Get(param);
            return dt.ToCollection<NotifyEntity>();
        }

        public DataTable GetData(NotifyItem item, string tableName = null, Dictionary<string, object> conditions = null)
        {
            var dt = new NotifyAdapter(DbPointer).GetData<NotifyItem>(item, tableName);
            return dt;
        }
        public DataTable GetVariable(NotifyItem item, string tableName = null, Dictionary<string, object> conditions = null)
        {
            var dt = new NotifyAdapter(DbPointer).GetVariable<NotifyItem>(item, tableName);
            return dt;
        }

        public DataTable GetRoute(NotifyItem item)
        {
            var dt = new NotifyAdapter(DbPointer).GetRoute(item);
            return dt;
        }

        public DataTable GetRole(NotifyItem item)
        {
            var param = new RoleParam()
            {
                Query = { Module = CredentialToken.Module, Flow = item.Flow, EmpNo =item.EmpNo,Role=item.Role},
                Emp = new EmpItem{TerminationDate = DateTime.Now}
            };
            var dt = new RoleAdapter(DbPointer).Open(param);
                
            return dt;
        }

        public void SetRoute(DataTable dt)
        {
            // An empty table is returned untouched.
            if (dt.Rows.Count == 0) return;
            // ToList takes a snapshot of the link ids before any row is deleted, so removing rows
            // later cannot change which groups are visited.
            var ids = dt.AsEnumerable().Select(r => r["LINK_ID"].ToInt()).ToList().Distinct();
            
            
            
            foreach (var id in ids)
            {
                // This is a deferred query, so after each AcceptChanges it runs again against only
                // the rows that remain.
                var rows = dt.AsEnumerable().Where(r => r["LINK_ID"].ToInt() == id);
                if(rows == null || !rows.Any())
                    continue;
                // A group that contains any TYPE "C" row is pruned among its C rows only; any
                // other group is pruned over all of its rows in the else branch.
                var cp = rows.Where(r => r["TYPE"].ToTrim() == "C");
                if (cp != null &&cp.Any())
                {
                    var active = cp.Where(r => r["STATUS"].ToTrim() == "A");
                    if (active != null && active.Any())
                    {
                        // The highest LEVEL among active C rows marks the cut, and every C row at
                        // or below it is deleted, active or not. For example, C rows at levels
                        // 1(A), 2(A), 3 and 4 give a cut of 2, so levels 1 and 2 go while 3 and 4
                        // stay.
                        var lvl = active.Max(r => r["LEVEL"].ToInt());
                        active = cp.Where(r => r["LEVEL"].ToInt() <= lvl);
                        if (active != null && active.Any())
                        {
                            foreach (var r in active)
                            {
                                r.Delete();
                            }
                            // AcceptChanges removes the deleted rows from the table outright, so
                            // neither later queries nor the caller see them as Deleted rows.
                            dt.AcceptChanges();
                        }
                        // Next, any remaining C row that carries a STANDIN_LEVEL is dropped too;
                        // in the example, a level 4 row with STANDIN_LEVEL set would go and leave
                        // only level 3.
                        active = cp.Where(r => !string.IsNullOrEmpty(r["STANDIN_LEVEL"].ToTrim()));
                        if (active != null && active.Any())
                        {
                            foreach (var r in active)
                            {
                                r.Delete();
                            }
                            dt.AcceptChanges();
                        }
                    }
               
                    // Rows with a blank TYPE are dropped from groups that have C rows, whether or
                    // not any C row was active.
                    var r1 = rows.Where(r => r["TYPE"].ToTrim() == "" || r["TYPE"].ToTrim() == null);
                    if (r1 != null && r1.Any())
                    {
                        foreach (var r in r1)
                        {
                            r.Delete();
                        }
                        dt.AcceptChanges();
                    }
              
                }
                else
                {
                    // Without C rows the same cut applies to the whole group, and nothing is
                    // removed unless some row has STATUS "A".
                    var active = rows.Where(r => r["STATUS"].ToTrim() == "A");
                    if (active != null && active.Any())
                    {
                        var lvl = active.Max(r => r["LEVEL"].ToInt());
                        active = rows.Where(r => r["LEVEL"].ToInt() <= lvl);
                        if (active != null && active.Any())
                        {
                            foreach (var r in active)
                            {
                                r.Delete();
                            }
                            dt.AcceptChanges();
                        }
                        active = rows.Where(r => !string.IsNullOrEmpty(r["STANDIN_LEVEL"].ToTrim()));
                        if (active != null && active.Any())
                        {
                            foreach (var r in active)
                            {
                                r.Delete();
                            }
                            dt.AcceptChanges();
                        }
                    }
                }
            }
         
            
        }
  
    }
}
