/*
 * Defines the options the SETUP table adapter reads: which column to select, how to order rows,
 * and the employee values used as filters.
 */
namespace Lorrerex.Engine.Leave.Adapter
{
    public partial class SetupAdapter
    {       
        public enum Field
        {
            All = 0,
            EMPNO = 1,
            QUERYRP = 2,
            EMPCOM = 3,
        }

        public enum OrderBy
        {
            EmpNo = 1,
        }

        public class Query
        {  
            public string EmpNo = string.Empty;           
            public string EmpCom = string.Empty;
            public string EmpName = string.Empty;
        }

        /// <summary>
        /// Field defaults to All (0). OrderBy defaults to 0, which matches no member, so Open adds
        /// no ordering unless EmpNo is set.
        /// </summary>
        public class Parameter
        {
            public Field Field;
            public OrderBy OrderBy;

            public Query Query = new Query();

        }
    }

}
