/*
 * Adds four mapped columns to the shared code entity: clock type, rate table, card number and
 * department code. Each property setter first calls Set with the same column name as its Field
 * attribute and then stores the value in a private field, so when a column is renamed both strings
 * must change together.
 */
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.CasualLabour.Entities
{
    public class CodeEntity : Shared.Entities.CodeEntity
    {
        /// <summary>CLOCKS values: 1 marks a cost centre with its own (internal) clocks.</summary>
        public enum ClockTypes { None, Internal }

        #region Declarations
        int? _clocks;
        string _rate;
        string _cardNo;
        string _departmentCode;
        string _mapCode;
        #endregion

        #region Constructor
        public CodeEntity() { }

        /// <summary>
        /// Uses the parameterless base constructor and then runs CopyValue on obj.
        /// </summary>
        public CodeEntity(object obj)
	    {
		    this.CopyValue(obj);
	    }
        #endregion

        #region Properties

        [Field("CLOCKS", true)]
        public int? Clocks
        {
            get
            {
                return _clocks;
            }
            set
            {
                Set("CLOCKS");
                _clocks = value;
            }
        }

        [Field("RATETABLE", true)]
        public string Rate
        {
            get
            {
                return _rate;
            }
            set
            {
                Set("RATETABLE");
                _rate = value;
            }
        }

        [Field("PCARD", true)]
        public string CardNo
        {
            get
            {
                return _cardNo;
            }
            set
            {
                Set("PCARD");
                _cardNo = value;
            }
        }

        [Field("MCODE", true)]
        public string DepartmentCode
        {
            get
            {
                return _departmentCode;
            }
            set
            {
                Set("MCODE");
                _departmentCode = value;
            }
        }

        #endregion
    }
}
