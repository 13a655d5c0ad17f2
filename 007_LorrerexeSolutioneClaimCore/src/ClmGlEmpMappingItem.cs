/*
 * Maps the GL_EMP_MAPPING table, where each row pairs one employee number with one vendor code.
 * All three members are auto-properties, so Emp_No and Vendor_Code start as null, and nothing here
 * stops two rows from sharing an employee number.
 */
using System.Collections.Generic;
using Lorrerex.eSolution.Class;
using System.ComponentModel;

namespace Lorrerex.eSolution.eClaim.Core
{
   [Lorrerex.eSolution.Class.Table("GL_EMP_MAPPING")]
   [Description("GL_EMP_MAPPING Table")]
   public class ClmGlEmpMappingItem
   {
       IEnumerable<ClmGlEmpMappingItem> ItemClmGlEmpMapping;
       
       [Column("ID")]
       [Field("ID", true)]
       [Description("ID")]
       public int Id 
       {
           get;
           set;
       }

       [Column("EMP_NO")]
       [Field("EMP_NO", false)]
       [Description("Employee No.")]
       public string Emp_No 
       {
           get;
           set;
       }

       [Column("VENDOR_CODE")]
       [Field("VENDOR_CODE", false)]
       [Description("Vendor Code")]
       public string Vendor_Code 
       {
           get;
           set;
       }
   }
}
