/*
 * Maps the CODE table, where each row is a code entry with a description, category, category code,
 * long description, three map fields and a default number. All members are auto-properties, so
 * strings start as null and dDefault starts at 0.
 */
using System.Collections.Generic;
using Lorrerex.eSolution.Class;
using System.ComponentModel;

namespace Lorrerex.eSolution.eClaim.Core
{
    [Lorrerex.eSolution.Class.Table("CODE")]
    [Description("CODE Table")]
    public class CodeCategoryItem
   {
       IEnumerable<CodeCategoryItem> itemCodeCategory;
       
       [Column("ID")]
       [Field("ID", true)]
       [Description("ID")]
       public int Id 
       {
           get;
           set;
       }

       [Column("CODE")]
       [Field("CODE", false)]
       [Description("CODE")]
       public string sCode 
       {
           get;
           set;
       }

       [Column("DESC")]
       [Field("DESC", false)]
       [Description("Description")]
       public string sDesc 
       {
           get;
           set;
       }

       [Column("CATEGORY")]
       [Field("CATEGORY", false)]
       [Description("Category")]
       public string sCategory 
       {
           get;
           set;
       }

       [Column("CATEGORY_CODE")]
       [Field("CATEGORY_CODE", false)]
       [Description("Category Code")]
       public string sCategoryCode 
       {
           get;
           set;
       }

       /// <summary>
       /// Despite its name, sCatDesc reads the LONG_DESC column.
       /// </summary>
       [Column("LONG_DESC")]
       [Field("LONG_DESC", false)]
       [Description("Long Desc")]
       public string sCatDesc
       {
           get;
           set;
       }

       /// <summary>
       /// sMapClaim carries the label "CODE", the same Description as sCode, so the two cannot be
       /// told apart by label.
       /// </summary>
       [Column("MAPCLAIM")]
       [Field("MAPCLAIM", false)]
       [Description("CODE")]
       public string sMapClaim 
       {
           get;
           set;
       }

       /// <summary>
       /// MAP_REF is also the column behind ClmTemplateItem.Dependency.
       /// </summary>
       [Column("MAP_REF")]
       [Field("MAP_REF", false)]
       [Description("Sub Claim")]
       public string sMapSubClaim 
       {
           get;
           set;
       }

       [Column("MAP_REL")]
       [Field("MAP_REL", false)]
       [Description("Child Code")]
       public string sMapChildCode 
       {
           get;
           set;
       }

       /// <summary>
       /// dDefault reads PERCENTS as a double labelled Default Value. No range is checked, so 150
       /// or -5 is stored as is.
       /// </summary>
       [Column("PERCENTS")]
       [Field("PERCENTS", false)]
       [Description("Default Value")]
       public double dDefault 
       {
           get;
           set;
       }
   }
}
