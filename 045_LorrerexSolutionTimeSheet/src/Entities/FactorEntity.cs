/*
 * Describes one shift factor row as an object bound to its table through BaseEntity: the
 * constructor passes the table name and ID key up, and every property setter calls Set with its
 * column name before storing the value. Set is called on every assignment, with no check on
 * whether the value changed, so writing an identical value still goes through it.
 */
using System;
using Lorrerex.Misc.Attributes;
using static Lorrerex.Solution.TimeSheet.Core.Resource;
namespace Lorrerex.Solution.TimeSheet.Entities
{
    /// <summary>
    /// A shift factor row in BRIRENEX_SHIFT_FACTOR. It is selected by an employee field/value pair and a
    /// time window, and carries a ceiling and unit.
    /// </summary>
    public class FactorEntity : BaseEntity
    {
        #region Local Variable
        private const String _table = "BRIRENEX_SHIFT_FACTOR";
        /// <summary>
        /// The key constant is used both in the Field attribute on Id and in the Id setter's Set
        /// call, so the two always name the same column.
        /// </summary>
        private const String _key = "ID";
        #endregion

        #region Constructor
        public FactorEntity() : base(_table, _key) { }
        #endregion

        #region Properties
        private Int32? _id;

        [Field(_key, true, "", 0)]
        public Int32? Id
        {
            get { return _id; }
            set { Set(_key); _id = value; }
        }

        private String _code = String.Empty;

        [Field("CODE", true, "", 0)]
        public String Code
        {
            get { return _code; }
            set { Set("CODE"); _code = value; }
        }

        private String _empField = String.Empty;

        [Field("EMP_FIELD", true, "", 0)]
        public String EmpField
        {
            get { return _empField; }
            set { Set("EMP_FIELD"); _empField = value; }
        }

        private String _empValue = String.Empty;

        [Field("EMP_VALUE", true, "", 0)]
        public String EmpValue
        {
            get { return _empValue; }
            set { Set("EMP_VALUE"); _empValue = value; }
        }

        /// <summary>
        /// Both window ends are nullable, so a row can leave either TimeIn or TimeOut unset, and
        /// nothing in this class checks that TimeIn comes before TimeOut.
        /// </summary>
        private TimeSpan? _timeIn;

        [Field("TIMEIN", true, "", 0)]
        public TimeSpan? TimeIn
        {
            get { return _timeIn; }
            set { Set("TIMEIN"); _timeIn = value; }
        }

        private TimeSpan? _timeOut;

        [Field("TIMEOUT", true, "", 0)]
        public TimeSpan? TimeOut
        {
            get { return _timeOut; }
            set { Set("TIMEOUT"); _timeOut = value; }
        }

        /// <summary>
        /// Unlike the nullable Ceiling on RatioEntity, Ceiling and Unit here are plain doubles, so
        /// an unassigned value reads as 0 rather than null.
        /// </summary>
        private Double _ceiling;

        [Field("CEILING", true, "", 0)]
        public Double Ceiling
        {
            get { return _ceiling; }
            set { Set("CEILING"); _ceiling = value; }
        }

        private Double _unit;

        [Field("UNIT", true, "", 0)]
        public Double Unit
        {
            get { return _unit; }
            set { Set("UNIT"); _unit = value; }
        }

        private Int32? _orderNo;

        [Field("ORDER_NO", true, "", 0)]
        public Int32? OrderNo
        {
            get { return _orderNo; }
            set { Set("ORDER_NO"); _orderNo = value; }
        }

        #endregion
    }
}
