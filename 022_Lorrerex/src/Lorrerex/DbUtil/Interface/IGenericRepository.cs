/*
 * Declares a disposable repository contract whose operations each take SQL text in a StringBuilder
 * plus named parameter values; Gets returns T items, while the other operations return success
 * flags.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using Lorrerex.DataUtil;

namespace Lorrerex.DbUtil.Interface
{
    public interface IGenericRepository<T> : System.IDisposable where T : class
    {
        IEnumerable<T> Gets(StringBuilder sqlBuilder, Dictionary<string, object> Parameter);
        bool Insert(StringBuilder sqlBuilder, Dictionary<string, object> Parameter);
        bool Delete(StringBuilder sqlBuilder, Dictionary<string, object> Parameter);
        bool Find(StringBuilder sqlBuilder, Dictionary<string, object> Dictionary);
        bool Update(StringBuilder sqlBuilder, Dictionary<string, object> Dictionary);
    }
}
