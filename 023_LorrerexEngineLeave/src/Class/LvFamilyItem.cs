/*
 * Maps one row of the FAMILY table onto an object through Data attributes, keyed by an employee
 * code.
 */
namespace Lorrerex.Engine.Leave.Class
{
    [Data.TableAttribute("FAMILY")]
    public class LvFamilyItem
    {
        /// <summary>
        /// SERIAL_NUM backs ID, and it is the only field here whose second FieldAttribute argument
        /// is true.
        /// </summary>
        [Data.FieldAttribute("SERIAL_NUM", true)]
        public int ID
        {
            get;
            set;
        }

        [Data.FieldAttribute("EMP_CODE", false)]
        public string EmpNo { get; set; }

        [Data.FieldAttribute("NAME", false)]
        public string Name { get; set; }

        /// <summary>
        /// BirthDate is held as a string, not as a DateTime.
        /// </summary>
        [Data.FieldAttribute("BIRTH_DATE", false)]
        public string BirthDate { get; set; }

        [Data.FieldAttribute("RELATIONSHIP", false)]
        public string Relationship { get; set; }

        [Data.FieldAttribute("SEX", false)]
        public string Sex { get; set; }

        [Data.FieldAttribute("IC_PASSPORT_NUM", false)]
        public string IcPassportNum { get; set; }
    }
}
