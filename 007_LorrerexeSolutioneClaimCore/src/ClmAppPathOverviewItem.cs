/*
 * Maps the CLM_APP_FLOW_OVERVIEW table, where a row ties a claim type, a category and a claim
 * limit band to an approval path code and a query string. All members are auto-properties, so
 * strings start as null and numbers as 0, unlike the empty-string defaults of ClmAppFlowPathItem.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.Class;
using System.ComponentModel;

namespace Lorrerex.eSolution.eClaim.Core
{
   [Lorrerex.eSolution.Class.Table("CLM_APP_FLOW_OVERVIEW")]
   [Description("CLM_APP_FLOW_OVERVIEW Table")]
    public class ClmAppPathOverviewItem
   {
        IEnumerable<ClmAppPathOverviewItem> itemClmAppPathOverview;
       
       [Column("ID")]
       [Field("ID", true)]
       [Description("ID")]
       public int Id 
       {
           get;
           set;
       }

       [Column("CLAIM_TYPE")]
       [Field("CLAIM_TYPE", false)]
       [Description("Claim Type")]
       public string ClaimType
       {
           get;
           set;
       }

       [Column("CATEGORY")]
       [Field("CATEGORY", false)]
       [Description("Category")]
       public string Category
       {
           get;
           set;
       }

       [Column("CLAIM_LIMIT_ID")]
       [Field("CLAIM_LIMIT_ID", false)]
       [Description("Claim Limit Id")]
       public int Claim_Limit_Id
       {
           get;
           set;
       }
       
       /// <summary>
       /// Limit_From and Limit_To are doubles with no check between them, so a row with From 500
       /// and To 100 is stored as given.
       /// </summary>
       [Column("LIMIT_FROM")]
       [Field("LIMIT_FROM", false)]
       [Description("Limit From")]
       public double Limit_From
       {
           get;
           set;
       }
       
       [Column("LIMIT_TO")]
       [Field("LIMIT_TO", false)]
       [Description("Limit To")]
       public double Limit_To
       {
           get;
           set;
       }
       
       [Column("APP_PATH_CODE")]
       [Field("APP_PATH_CODE", false)]
       [Description("App Path Code")]
       public string AppPathCode
       {
           get;
           set;
       }

       /// <summary>
       /// Query is held as plain text and is neither run nor validated here.
       /// </summary>
       [Column("QUERY")]
       [Field("QUERY", false)]
       [Description("Query")]
       public string Query
       {
           get;
           set;
       }
      
   }
}
