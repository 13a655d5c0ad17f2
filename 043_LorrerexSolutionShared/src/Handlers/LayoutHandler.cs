/*
 * Reads and maintains layout rows through LayoutAdapter, using the DbPointer and CredentialToken
 * inherited from BaseHandler. The string-key Get overloads build a LayoutParam ordered by SortNo
 * with Module taken from the credential and fetch through Get(LayoutParam). They then narrow the
 * rows in memory with DataView filters that fall back from the most specific role, employee value
 * and language match to blank ones. GetEntity and GetEntities map those tables to LayoutEntity,
 * and Insert, Update and Delete stamp audit data with PrepareRecordAudit before the adapter call.
 */
using Lorrerex.Misc;
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class LayoutHandler : BaseHandler
    {
        public LayoutHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        /// <summary>
        /// A null or empty name returns null without a database call.
        /// </summary>
        public DataTable GetTableColumns(string tableName)
        {
            if (string.IsNullOrEmpty(tableName)) return null;

            var adpater = new LayoutAdapter(this.DbPointer);
            var result = adpater.GetTableColumns(tableName);

            return result;
        }

        /// <summary>
        /// Returns one past the SORT_NO of the last row in SortNo order for the module, type and
        /// role, or 1 when nothing matches; for example, a last row with SORT_NO 5 gives 6.
        /// </summary>
        public int GetLastSortNo(string module, string type, string role)
        {
            int idx;

            LayoutParam layoutParam = new LayoutParam()
            {
                Query =
                {
                    Module = module,
                    Type = type
                }
            };

            if (!string.IsNullOrEmpty(role))
            {
                layoutParam.Query.Role = role;
            }
            else
            {
                // A missing role is queried as the literal "_Blank" rather than left unset.
                layoutParam.Query.Role = "_Blank";
            }

            layoutParam.OrderBy = LayoutParam.OrderBys.SortNo;

            var dt = new LayoutAdapter(this.DbPointer).Open(layoutParam, null);

            if (dt != null && dt.Rows.Count > 0)
            {
                // int.Parse throws when that SORT_NO is null or not a number.
                idx = int.Parse(dt.Rows[dt.Rows.Count - 1]["SORT_NO"].ToString()) + 1;
            }
            else
            {
                idx = 1;
            }

            return idx;
        }

        public LayoutEntity GetEntity(int? id)
        {
            return this.Get(id).ToClass<LayoutEntity>();
        }

        /// <summary>
        /// Returns null only when the table is empty; when no fallback filter matches, the
        /// six-argument Get returns all rows and ToClass maps that table.
        /// </summary>
        public LayoutEntity GetEntity(string tableName, string category, string fieldName, string type, string role, string empValue = "")
        {
            var dt = this.Get(tableName, category, fieldName, type, role, empValue);

            if (dt != null && dt.Rows.Count > 0) return dt.ToClass<LayoutEntity>();

            return null;
        }

        public IEnumerable<LayoutEntity> GetEntities(string tableName, string category, string fieldName, string type, string role, string empValue = "")
        {
            var dt = this.Get(tableName, category, fieldName, type, role, empValue);

            return dt.ToCollection<LayoutEntity>();
        }

        public DataTable Get(LayoutParam prm)
        {
            var ad = new LayoutAdapter(DbPointer);
            var dt = ad.Open(prm);

            return dt;
        }
        
        /// <summary>
        /// For any language other than "En" it keeps rows tagged with the credential's language
        /// and, if there are none, rows with an empty or null LANGUAGE; for "En" it keeps only the
        /// empty or null ones. ToTable returns a new table holding the filtered rows.
        /// </summary>
        public DataTable GetByLanguage(LayoutParam prm)
        {
            var ad = new LayoutAdapter(DbPointer);
            var dt = ad.Open(prm);
            var dv = dt.DefaultView;

            if (CredentialToken.Language != "En")
            {
                dv.RowFilter = "LANGUAGE = '" + CredentialToken.Language + "'";

                if (dv.Count == 0) dv.RowFilter = "LANGUAGE ='' or LANGUAGE is null";
            }
            else
            {
                dv.RowFilter = "LANGUAGE ='' or LANGUAGE is null";
            }

            dt = dv.ToTable();

            return dt;
        }

        public DataTable Get(int? id)
        {
            var prm = new LayoutParam()
            {
                OrderBy = LayoutParam.OrderBys.SortNo,
                Query =
                {
                    Id = id
                }
            };

            var ad = new LayoutAdapter(DbPointer);
            var dt = ad.Open(prm);

            return dt;
        }

        /// <summary>
        /// Matches type against the list InType instead of a single Type; otherwise it works like
        /// the five-argument string overload.
        /// </summary>
        public DataTable Get(string tableName, string category, string fieldName, List<string> inType, string role)
        {
            var module = this.CredentialToken.Module;
            var prm = new LayoutParam()
            {
                OrderBy = LayoutParam.OrderBys.SortNo,
                Query =
                {
                    TableName = tableName,
                    Category = category,
                    FieldName = fieldName,
                    Module = module,
                    InType = inType
                }
            };

            var dt = this.Get(prm);

            return ToFilter(dt, role);
        }

        public DataTable Get(string tableName, string category, string fieldName, string type, string role)
        {
            var module = this.CredentialToken.Module;
            var prm = new LayoutParam()
            {
                OrderBy = LayoutParam.OrderBys.SortNo,
                Query =
                {
                    TableName = tableName,
                    Category = category,
                    FieldName = fieldName,
                    Module = module,
                    Type = type
                }
            };

            var dt = this.Get(prm);

            return ToFilter(dt, role);
        }

        /// <summary>
        /// Tries four filters in order and returns the first that matches any row as a new table:
        /// role with language, blank role with language, role with blank language, then blank role
        /// with blank language. isnull makes null and empty columns equal, and a null role formats
        /// as '', so it counts as blank. With no match the unfiltered table comes back. Example:
        /// role "admin", language "Fr" and only a row with null ROLE and LANGUAGE "Fr" returns that
        /// row at step two.
        /// </summary>
        public DataTable ToFilter(DataTable dt, string role)
        {
            string language = this.CredentialToken.Language;

            var dv = dt.AsDataView();
            dv.RowFilter = string.Format("isnull(ROLE,'')='{0}' and isnull(LANGUAGE,'') = '{1}'", role, language);
            if (dv.Count > 0) return dv.ToTable();

            dv.RowFilter = string.Format("(ROLE = '' or ROLE is null) and isnull(LANGUAGE,'') = '{0}'", language);
            if (dv.Count > 0) return dv.ToTable();

            dv.RowFilter = string.Format("isnull(ROLE,'') = '{0}' and (LANGUAGE = ''  or LANGUAGE is null)", role);
            if (dv.Count > 0) return dv.ToTable();

            dv.RowFilter = "(ROLE = '' or ROLE is null) and (LANGUAGE = ''  or LANGUAGE is null)";
            if (dv.Count > 0) return dv.ToTable();

            return dt;
        }

        /// <summary>
        /// Uses the same fallback with EMP_VALUE as a third key: the first four filters require the
        /// credential's language and the last four a blank one, and within each group role and
        /// employee value drop to blank in turn. These filters compare columns with = rather than
        /// isnull, so a null column matches only the explicit 'is null' clauses.
        /// </summary>
        public DataTable Get(string tableName, string category, string fieldName, string type, string role, string empValue)
        {
            var module = this.CredentialToken.Module;
            var language = this.CredentialToken.Language;

            var prm = new LayoutParam()
            {
                OrderBy = LayoutParam.OrderBys.SortNo,
                Query =
                {
                    TableName = tableName,
                    Category = category,
                    FieldName = fieldName,
                    Module = module,
                    Type = type
                }
            };

            var dt = this.Get(prm);

            // Role = 'role', EmpValue = 'empValue', Language = 'language' --> 1
            var dv = dt.AsDataView();

            // With the default empty empValue, EMP_VALUE='' matches only empty strings, so rows
            // whose EMP_VALUE is null are first reached at step 3.
            dv.RowFilter = string.Format("ROLE='{0}' and EMP_VALUE='{1}' and LANGUAGE='{2}'", role, empValue, language);
            if (dv.Count > 0) return dv.ToTable();

            // Role = '', EmpValue = 'empValue', Language = 'language' --> 2
            dv.RowFilter = string.Format("(ROLE = '' or ROLE is null) and EMP_VALUE='{0}' and LANGUAGE = '{1}'", empValue, language);
            if (dv.Count > 0) return dv.ToTable();

            // Role = 'role', EmpValue = '', Language = 'language' --> 3
            dv.RowFilter = string.Format("ROLE='{0}' and (EMP_VALUE = '' or EMP_VALUE is null) and LANGUAGE = '{1}'", role, language);
            if (dv.Count > 0) return dv.ToTable();

            // Role = '', EmpValue = '', Language = 'language' --> 4
            dv.RowFilter = string.Format("(ROLE = '' or ROLE is null)  and (EMP_VALUE = '' or EMP_VALUE is null) and LANGUAGE = '{0}'", language);
            if (dv.Count > 0) return dv.ToTable();

            // Role = 'role', EmpValue = 'empValue', Language = '' --> 5
            dv.RowFilter = string.Format("ROLE='{0}' and EMP_VALUE='{1}' and (LANGUAGE = ''  or LANGUAGE is null)", role, empValue);
            if (dv.Count > 0) return dv.ToTable();

            // Role = '', EmpValue = 'empValue', Language = '' --> 6
            dv.RowFilter = string.Format("(ROLE = '' or ROLE is null) and EMP_VALUE='{0}' and (LANGUAGE = ''  or LANGUAGE is null)", empValue);
            if (dv.Count > 0) return dv.ToTable();

            // Role = 'role', EmpValue = '', Language = '' --> 7
            dv.RowFilter = string.Format("ROLE='{0}' and (EMP_VALUE = '' or EMP_VALUE is null) and (LANGUAGE = ''  or LANGUAGE is null)", role);
            if (dv.Count > 0) return dv.ToTable();

            // Role = '', EmpValue = '', Language = '' --> 8
            dv.RowFilter = "(ROLE = '' or ROLE is null)  and (EMP_VALUE = '' or EMP_VALUE is null) and (LANGUAGE = ''  or LANGUAGE is null)";
            if (dv.Count > 0) return dv.ToTable();

            // Nothing matched, so every row the query returned is handed back.
            return dt;
        }

        public int Insert(LayoutEntity ent)
        {
            this.PrepareRecordAudit(ent);

            var adapter = new LayoutAdapter(DbPointer);
            var id = adapter.Insert(ent, true);

            return id;
        }

        public int Update(LayoutEntity ent)
        {
            this.PrepareRecordAudit(ent);

            var adapter = new LayoutAdapter(DbPointer);
            var result = adapter.Update(ent, true);

            return result;
        }

        /// <summary>
        /// Gives each entry in columns its 1-based position as SortNo and the width at the same
        /// index; entries are layout ids as strings. Empty entries still advance the counter, and
        /// ids with no record are skipped. Example: columns {"12", "", "7"} and widths {"80", "0",
        /// "120"} set id 12 to sort 1, width 80, and id 7 to sort 3, width 120. width needs an
        /// element for every position that holds a found id.
        /// </summary>
        public void UpdateSequence(string[] columns, string[] width)
        {
            int seq = 0;
            foreach (string column in columns)
            {
                seq++;
                if (!string.IsNullOrEmpty(column))
                {
                    var ent = this.GetEntity(column.ToIntNull());

                    if (ent != null)
                    {
                        ent.SortNo = seq;
                        ent.Width = Convert.ToInt32(width[seq - 1]);

                        var adapter = new LayoutAdapter(DbPointer);
                        adapter.Update(ent);
                    }
                }
            }
        }

        /// <summary>
        /// Only the id is set, so PrepareRecordAudit and the adapter have a record key to work on.
        /// </summary>
        public int Delete(int? id)
        {
            var ent = new LayoutEntity()
            {
                Id = id
            };

            this.PrepareRecordAudit(ent);

            var adapter = new LayoutAdapter(DbPointer);
            var result = adapter.Delete(ent, true);

            return result;
        }

        /// <summary>
        /// Deletes by table name, access and optional grid type in one adapter call, with no audit
        /// preparation.
        /// </summary>
        public bool DeleteAll(string tableName, string access, string gridType = null)
        {
            var adapter = new LayoutAdapter(DbPointer);
            var result = adapter.Delete(tableName, access, gridType);

            return result;
        }
    }
}
