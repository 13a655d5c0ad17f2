/*
 * Reads and deletes rows of whichever table TableName names, copying that name onto a new
 * XmlTableAdapter on every call.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    /// <summary>
    /// The rows of the table TableName (an import definition's table, or E_SETUP0) through XmlTableAdapter.
    /// </summary>
    public class XmlTableHandler : BaseHandler
    {
        /// <summary>
        /// Set this before Get or Delete; it is read at call time, so changing it between calls
        /// redirects the next one.
        /// </summary>
        public string TableName { get; set; }

        public XmlTableHandler(CredentialToken credentialToken) : base(credentialToken) { }

        /// <summary>
        /// The ref argument is replaced by the adapter's new table rather than filled, so any table
        /// the caller passed in is dropped.
        /// </summary>
        public void Get(ref DataTable dt, List<string> fields, Dictionary<string, object> param, XmlTableParam xmlParam, Dictionary<string, string> orderByFields = null)
        {
            dt = new XmlTableAdapter(DbPointer) { TableName = TableName }.Open(fields, param, xmlParam, orderByFields);
        }

        public int Delete(Dictionary<string, object> conditions)
        {
            return new XmlTableAdapter(DbPointer) { TableName = TableName }.Delete(conditions);
        }
    }
}
