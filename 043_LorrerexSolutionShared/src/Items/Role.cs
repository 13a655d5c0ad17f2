/*
 * Answers role questions against a user's list of RoleItem entries. Most lookups first match
 * RoleCode exactly and, only when nothing matches, fall back to BaseRoleCode. When a non-empty
 * flow is given they also require an equal FlowType. A null UserRoles list makes every query
 * return false, null or an empty string instead of throwing. Roles is a fixed map of three codes
 * to display names, and no method here reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lorrerex.Solution.Shared.Items
{
    [Serializable]
    public class Role
    {
        /// <summary>
        /// May be null; every method checks it, directly or through GivenRole, before querying.
        /// </summary>
        public List<RoleItem> UserRoles;//There is a user roles in UserAssignedRole

        /// <summary>
        /// Unlike IsGivenRole, a RoleCode also matches after every "ssup" in it is replaced by
        /// "sup". So asking for "sup" passes for an entry coded "ssup", while "hrssup" becomes
        /// "hrsup" and does not. The BaseRoleCode check runs only when no code matches. With a
        /// flow, both checks also need FlowType equal to it.
        /// </summary>
        public bool IsGivenRole2(string role, string flow = null)
        {
            if (UserRoles == null) return false;

            if (string.IsNullOrEmpty(flow))
            {
                var filter = UserRoles.Where(roles => roles.RoleCode.Replace("ssup", "sup") == role || roles.RoleCode == role);
                if (filter.Any()) return true;

                filter = UserRoles.Where(roles => roles.BaseRoleCode == role);
                if (filter.Any()) return true;

            }
            else
            {
                var filter = UserRoles.Where(roles => (roles.RoleCode.Replace("ssup", "sup") == role || roles.RoleCode == role) && roles.FlowType == flow);
                if (filter.Any()) return true;

                filter = UserRoles.Where(roles => roles.BaseRoleCode == role && roles.FlowType == flow);
                if (filter.Any()) return true;

            }
            return false;
        }

        /// <summary>
        /// Takes the Level of the first entry GivenRole yields, so an exact RoleCode match wins
        /// over any BaseRoleCode match. The result is an empty string when the list is null or
        /// nothing matches.
        /// </summary>
        public string GetRoleLevel(string role, string flow = null)
        {
            var filter = GivenRole(role, flow);
            // GivenRole returns null, not an empty sequence, for a null list, so this check
            // prevents Any from throwing.
            if (filter != null && filter.Any())
            {
                return filter.ElementAt(0).Level;
            }
            return string.Empty;
        }


        /// <summary>
        /// Uses the same exact-then-base matching as GivenRole, without the "ssup" rewrite
        /// IsGivenRole2 applies.
        /// </summary>
        public bool IsGivenRole(string role, string flow = null)
        {
            var filter = GivenRole(role, flow);
            if (filter == null)
                return false;
            return filter.Any();
        }

        /// <summary>
        /// Returns a lazy Where query: the exact RoleCode matches if any exist, otherwise the
        /// BaseRoleCode matches. Example: for entries [{RoleCode "hr2", BaseRoleCode "hr"}],
        /// GivenRole("hr") finds no code "hr" and yields the hr2 entry. Because the query is lazy,
        /// enumerating it later reflects any later changes to UserRoles.
        /// </summary>
        public IEnumerable<RoleItem> GivenRole(string role, string flow = null)
        {
            if (UserRoles == null) return null;

            // An empty flow string is treated like null, so FlowType is ignored.
            if (string.IsNullOrEmpty(flow))
            {
                IEnumerable<RoleItem> filter = UserRoles.Where(roles => roles.RoleCode == role);
                if (!filter.Any())
                {
                    filter = UserRoles.Where(roles => roles.BaseRoleCode == role);
                }
                return filter;
            }
            else
            {
                IEnumerable<RoleItem> filter = UserRoles.Where(roles => roles.RoleCode == role && roles.FlowType == flow);
                if (!filter.Any())
                {
                    filter = UserRoles.Where(roles => roles.BaseRoleCode == role && roles.FlowType == flow);
                }
                return filter;
            }
        }


        /// <summary>
        /// Will return null if the role not found
        /// </summary>
        public RoleItem GetRole(string role)
        {
            // Flow type is not considered here, so when several entries share a code, the first in
            // list order is returned, with exact matches tried before base matches.
            if (UserRoles == null) return null;

            var filter = UserRoles.Where(roles => roles.RoleCode == role);
            if (filter.Count() > 0)
                return filter.ToList()[0];
            else
            {
                filter = UserRoles.Where(roles => roles.BaseRoleCode == role);
                if (filter.Count() > 0)
                    return filter.ToList()[0];
                else
                    return null;
            }
        }

        /// <summary>
        /// Return none code if not exist
        /// </summary>
        public string GetRoleQueryCode(string role, string flow = null)
        {
            // Follows GivenRole's order and returns the QueryCode of the first matching entry. The
            // result is null when the list is null, when neither pass matches, or when the matched
            // entry's QueryCode is null.
            if (UserRoles == null) return null;

            if (string.IsNullOrEmpty(flow))
            {
                var filter = UserRoles.Where(roles => roles.RoleCode == role);
                if (filter.Count() > 0)
                    return filter.ToList()[0].QueryCode;

                filter = UserRoles.Where(roles => roles.BaseRoleCode == role);
                if (filter.Count() > 0)
                    return filter.ToList()[0].QueryCode;
            }
            else
            {
                var filter = UserRoles.Where(roles => roles.RoleCode == role && roles.FlowType == flow);
                if (filter.Count() > 0)
                    return filter.ToList()[0].QueryCode;

                filter = UserRoles.Where(roles => roles.BaseRoleCode == role && roles.FlowType == flow);
                if (filter.Count() > 0)
                    return filter.ToList()[0].QueryCode;
            }
            return null;
        }

        /// <summary>
        /// Reads the GroupCode of the first exact RoleCode match, narrowed by FlowType when a flow
        /// is given. There is no BaseRoleCode fallback, so an entry reachable only through its base
        /// code gives null.
        /// </summary>
        public string GetRoleProfileCode(string role, string flow = null)
        {
            if (UserRoles == null) return null;

            if (string.IsNullOrEmpty(flow))
            {
                var filter = UserRoles.Where(roles => roles.RoleCode == role);
                if (filter.Count() > 0)
                    return filter.ToList()[0].GroupCode;
            }
            else
            {
                var filter = UserRoles.Where(roles => roles.RoleCode == role && roles.FlowType == flow);
                if (filter.Count() > 0)
                    return filter.ToList()[0].GroupCode;
            }
            return null;
        }

        /// <summary>
        /// Check is the user assigned this role before
        /// </summary>
        public bool IsRole(string role)
        {
            // Equivalent to IsGivenRole with no flow: true on any RoleCode match, otherwise on any
            // BaseRoleCode match.
            if (UserRoles == null) return false;

            var filter = UserRoles.Where(roles => roles.RoleCode == role);
            if (filter.Count() > 0) return true;

            filter = UserRoles.Where(roles => roles.BaseRoleCode == role);
            if (filter.Count() > 0) return true;

            return false;
        }

        /// <summary>
        /// Check is the role ok (can use by assign to others)
        /// </summary>
        public bool IsValidRole(string role)
        {
            // "sup" and "emp" are refused before the list is read, so they return false even when
            // assigned. Any other code passes on the same two-step match as IsRole.
            if (role == "sup") return false;
            if (role == "emp") return false;
            if (UserRoles == null) return false;

            var filter = UserRoles.Where(roles => roles.RoleCode == role);
            if (filter.Count() > 0) return true;

            filter = UserRoles.Where(roles => roles.BaseRoleCode == role);
            if (filter.Count() > 0) return true;

            return false;
        }

        /// <summary>
        /// Get available roles in list
        /// </summary>
        public Dictionary<string, string> Roles = new Dictionary<string, string>
        {
            {"entry", "Entry Officer"},
            {"hr", "HR"},
            {"admin", "Administrator"}
        };
    }

    /// <summary>
    /// Serializable role entry. Role's lookups compare RoleCode, BaseRoleCode and FlowType, and
    /// read QueryCode, GroupCode and Level.
    /// </summary>
    [Serializable]
    public class RoleItem
    {
        public string RoleCode { get; set; }
        public string BaseRoleCode { get; set; }
        public string Description { get; set; }
        public string Profile { get; set; }
        public string QueryCode { get; set; }
        public string FlowType { get; set; }
        public string GroupCode { get; set; }
        public string Level { get; set; }

        public string Category { get; set; }
    }
}
