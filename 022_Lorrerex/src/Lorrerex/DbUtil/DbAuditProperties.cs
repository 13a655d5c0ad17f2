/*
 * Holds, as settable properties, an audit flag, a DataTable, a description, an arbitrary item
 * object and an AuditAction value.
 */
using System.Data;
using Lorrerex.DataUtil;

namespace Lorrerex.DbUtil
{
    public class DbAuditProperties
    {
        public bool bToAudit { get; set; }
        public DataTable dtAudit { get; set; }
        public string sAuditActionDesc { get; set; }
        public object itmObj { get; set; }

        public AuditAction auditAction { get; set; }
    }
}
