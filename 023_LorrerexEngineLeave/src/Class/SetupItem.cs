/*
 * Maps three string columns of the SETUP table onto an object through Data attributes.
 */
namespace Lorrerex.Engine.Leave.Class
{
    [Data.TableAttribute("SETUP")]
    public class SetupItem
    {
        /// <summary>
        /// QUERYRP and CHKLVREP use the same column names as two fields of EmployeeItem, but these
        /// are read from SETUP.
        /// </summary>
        [Data.FieldAttribute("QUERYRP", false)]
        public string QueryRp { get; set; }

        [Data.FieldAttribute("CHKLVREP", false)]
        public string ChkLvRep { get; set; }

        [Data.FieldAttribute("SUPREL", false)]
        public string SupRel { get; set; }
    }
}
