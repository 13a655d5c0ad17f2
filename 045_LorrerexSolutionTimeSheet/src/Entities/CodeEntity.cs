/*
 * Extends the shared CodeEntity with five more columns, each setter passing its column name to Set
 * before storing. An instance can be built empty or filled from another object.
 */
using Lorrerex.Data;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class CodeEntity : Lorrerex.Solution.Shared.Entities.CodeEntity
    {
        public CodeEntity()
        {
        }

        /// <summary>
        /// Fills this new instance from obj through CopyValue, after the base parameterless
        /// constructor has already run.
        /// </summary>
        public CodeEntity(object obj)
        {
            this.CopyValue(obj);
        }

        string _mapCode = string.Empty;
        [Field("MAPCODE", true)]
        public string MapCode { get { return _mapCode; } set { Set("MAPCODE"); _mapCode = value; } }

        string _mCode = string.Empty;
        [Field("MCODE", true)]
        public string MCode { get { return _mCode; } set { Set("MCODE"); _mCode = value; } }

        /// <summary>
        /// Amount and Filter bind to the CH and N1CLAIM columns, whose names differ from the
        /// property names.
        /// </summary>
        double? _amount = null;
        [Field("CH", true)]
        public double? Amount { get { return _amount; } set { Set("CH"); _amount = value; } }

        string _filter = string.Empty;
        [Field("N1CLAIM", true)]
        public string Filter { get { return _filter; } set { Set("N1CLAIM"); _filter = value; } }

        bool? _isActive = null;
        [Field("ACTIVE", true)]
        public bool? IsActive { get { return _isActive; } set { Set("ACTIVE"); _isActive = value; } }
    }
}
