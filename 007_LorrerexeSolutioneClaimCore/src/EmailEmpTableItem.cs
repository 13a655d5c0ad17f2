/*
 * Holds one employee row for email use: number, name, occupation, department, division, cost
 * centre and location codes, an int EMAIL_AC_NO and a DOB DateTime. Unlike most classes here, it
 * has no Table, Description or Field attributes, only Column names.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// The public itmEmailEmpTableInfo property can carry a collection of these items, and it is
    /// the only property without a Column attribute. OCCUPATION_CODE is held in Designation and the
    /// int EMAIL_AC_NO in Email_Address.
    /// </summary>
    public class EmailEmpTableItem
    {
        #region -Member Variables-
        //to get collection from enumerable interface
        public IEnumerable<Core.EmailEmpTableItem> itmEmailEmpTableInfo { get; set; }
        #endregion

        #region -Properties-

        //emp no
        [Column("EMP_NO")]
        public string Employee_Number { get; set; }

        //emp name
        [Column("EMP_NAME")]
        public string Employee_Name { get; set; }

        //occupation code
        [Column("OCCUPATION_CODE")]
        public string Designation { get; set; }

        //dept code
        [Column("DEPARTMENT_CODE")]
        public string Department { get; set; }

        //division code
        [Column("DIVISION_CODE")]
        public string Division { get; set; }

        //cost centre code
        [Column("COST_CENTRE_CODE")]
        public string Cost_Centre_Code { get; set; }

        //location code
        [Column("LOCATION_CODE")]
        public string Location { get; set; }

        //email ac no
        [Column("EMAIL_AC_NO")]
        public int Email_Address { get; set; }

        //DOB
        [Column("DOB")]
        public DateTime Date_of_Birth { get; set; }

        #endregion
    }
}
