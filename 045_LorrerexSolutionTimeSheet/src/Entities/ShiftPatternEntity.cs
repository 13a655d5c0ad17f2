/*
 * Maps one row of the BRIRENEX_SHIFT_PATTERN table, keyed by ID, holding a work group, a shift
 * code, a sort number and one string per weekday. The table name and key go to the base
 * constructor, whereas the shift-owned entities pass empty strings. The setters call the
 * one-argument Set with the column name before storing the value, so no ShiftEntity is involved.
 */
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.TimeSheet.Entities
{
    public class ShiftPatternEntity : BaseEntity
    {
        const string _table = "BRIRENEX_SHIFT_PATTERN";
        const string _key = "ID";

        private string _workgroup = string.Empty;
        private string _code = string.Empty;
        private int _sortNo;
        private string _mon = string.Empty;
        private string _tue = string.Empty;
        private string _wed = string.Empty;
        private string _thu = string.Empty;
        private string _fri = string.Empty;
        private string _sat = string.Empty;
        private string _sun = string.Empty;

        /// <summary>
        /// Id is an auto-property with no Set call, so assigning it skips the change path the other
        /// properties use.
        /// </summary>
        [Field("ID", true)]
        public int? Id { get; set; }

        /// <summary>
        /// Only WorkGroup, Code and SortNo carry a label and a number in their Field attribute. The
        /// weekday columns pass just the name and the flag.
        /// </summary>
        [Field("WORKGROUP", true, "Work Group", 1)]
        public string WorkGroup
        {
            get { return _workgroup; }
            set
            {
                Set("WORKGROUP");
                _workgroup = value; 
            }
        }

        [Field("CODE", true, "Shift", 2)]
        public string Code
        {
            get { return _code; }
            set
            {
                Set("CODE");
                _code = value; 
            }
        }

        /// <summary>
        /// SortNo is a non-nullable int and reads 0 before assignment.
        /// </summary>
        [Field("SORT_NO", true, "Sort No", 3)]
        public int SortNo
        {
            get { return _sortNo; }
            set
            {
                Set("SORT_NO");
                _sortNo = value; 
            }
        }

        /// <summary>
        /// Each weekday column holds a string and starts empty, so an unassigned day reads as an
        /// empty string, not null.
        /// </summary>
        [Field("MON", true)]
        public string Mon
        {
            get { return _mon; }
            set
            {
                Set("MON");
                _mon = value; 
            }
        }

        [Field("TUE", true)]
        public string Tue
        {
            get { return _tue; }
            set
            {
                Set("TUE");
                _tue = value; 
            }
        }

        [Field("WED", true)]
        public string Wed
        {
            get { return _wed; }
            set
            {
                Set("WED");
                _wed = value; 
            }
        }

        [Field("THU", true)]
        public string Thu
        {
            get { return _thu; }
            set
            {
                Set("THU");
                _thu = value; 
            }
        }

        [Field("FRI", true)]
        public string Fri
        {
            get { return _fri; }
            set
            {
                Set("FRI");
                _fri = value; 
            }
        }

        [Field("SAT", true)]
        public string Sat
        {
            get { return _sat; }
            set
            {
                Set("SAT");
                _sat = value; 
            }
        }

        [Field("SUN", true)]
        public string Sun
        {
            get { return _sun; }
            set
            {
                Set("SUN");
                _sun = value; 
            }
        }

        public ShiftPatternEntity() : base(_table, _key) { }
    }
}
