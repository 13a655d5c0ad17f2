using System.Collections.Generic;
using Lorrerex.eSolution.Class;
using System.ComponentModel;

namespace Lorrerex.eSolution.eClaim.Core
{
   /// <summary>
   /// The Table and Description attributes give the table name CLM_APP_PATH and its label, and the
   /// members below supply the column names.
   /// </summary>
   [Lorrerex.eSolution.Class.Table("CLM_APP_PATH")]
   [Description("CLM_APP_PATH Table")]
   public class ClmAppFlowPathItem
   {
       IEnumerable<ClmAppFlowPathItem> itemClmAppPath;
       
       [Column("ID")]
       [Field("ID", true)]
       [Description("ID")]
       [Loggable(false)]
       public int Id 
       {
           // Because Id is an auto-property, it starts at 0, unlike the string members below,
           // which start as "".
           get;
           set;
       }

       /// <summary>
       /// This field initialiser gives each new instance "" for App_Path_Code before any setter
       /// runs.
       /// </summary>
       string sApp_Path_Code = string.Empty;
       [Column("APP_PATH_CODE")]
       [Field("APP_PATH_CODE", true)]
       [Description("App Path Code")]
       public string App_Path_Code 
       {
           get { return sApp_Path_Code; }
           set { sApp_Path_Code = value; }
       }

       /// <summary>
       /// Level1 through Level10 all follow one pattern: column LEVELn, a Field flag of false, and
       /// a backing field sLeveln that defaults to string.Empty.
       /// </summary>
       string sLevel1 = string.Empty;
       [Column("LEVEL1")]
       [Field("LEVEL1", false)]
       [Description("LEVEL1")]
       public string Level1
       {
           get { return sLevel1; }
           // The setter takes the value as is, so assigning null here makes Level1 return null
           // from then on.
           set { sLevel1 = value; }
       }

       string sLevel2 = string.Empty;
       [Column("LEVEL2")]
       [Field("LEVEL2", false)]
       [Description("LEVEL2")]
       public string Level2 
       {
           get { return sLevel2; }
           set { sLevel2 = value; }
       }

       string sLevel3 = string.Empty;
       [Column("LEVEL3")]
       [Field("LEVEL3", false)]
       [Description("LEVEL3")]
       public string Level3 
       {
           get { return sLevel3; }
           set { sLevel3 = value; }
       }

       string sLevel4 = string.Empty;
       [Column("LEVEL4")]
       [Field("LEVEL4", false)]
       [Description("LEVEL4")]
       public string Level4 
       {
           get { return sLevel4; }
           set { sLevel4 = value; }
       }

       string sLevel5 = string.Empty;
       [Column("LEVEL5")]
       [Field("LEVEL5", false)]
       [Description("LEVEL5")]
       public string Level5 
       {
           get { return sLevel5; }
           set { sLevel5 = value; }
       }

       string sLevel6 = string.Empty;
       [Column("LEVEL6")]
       [Field("LEVEL6", false)]
       [Description("LEVEL6")]
       public string Level6 
       {
           get { return sLevel6; }
           set { sLevel6 = value; }
       }

       string sLevel7 = string.Empty;
       [Column("LEVEL7")]
       [Field("LEVEL7", false)]
       [Description("LEVEL7")]
       public string Level7
       {
           get { return sLevel7; }
           set { sLevel7 = value; }
       }

       string sLevel8 = string.Empty;
       [Column("LEVEL8")]
       [Field("LEVEL8", false)]
       [Description("LEVEL8")]
       public string Level8 
       {
           get { return sLevel8; }
           set { sLevel8 = value; }
       }

       string sLevel9 = string.Empty;
       [Column("LEVEL9")]
       [Field("LEVEL9", false)]
       [Description("LEVEL9")]
       public string Level9 
       {
           get { return sLevel9; }
           set { sLevel9 = value; }
       }

       /// <summary>
       /// Nothing here records how many levels are in use: with Level1 to Level3 set and the rest
       /// left "", a reader finds three filled levels only by checking each property in turn.
       /// </summary>
       string sLevel10 = string.Empty;
       [Column("LEVEL10")]
       [Field("LEVEL10", false)]
       [Description("LEVEL10")]
       public string Level10 
       {
           get { return sLevel10; }
           set { sLevel10 = value; }
       }

       /// <summary>
       /// StandIn_Level1 to StandIn_Level10 mirror the level members in naming, in the column
       /// pattern STANDIN_LEVELn and in the empty-string default.
       /// </summary>
       string sStandIn_Level1 = string.Empty;
       [Column("STANDIN_LEVEL1")]
       [Field("STANDIN_LEVEL1", false)]
       [Description("STANDIN_LEVEL1")]
       public string StandIn_Level1
       {
           get { return sStandIn_Level1; }
           set { sStandIn_Level1 = value; }
       }
       
       string sStandIn_Level2 = string.Empty;
       [Column("STANDIN_LEVEL2")]
       [Field("STANDIN_LEVEL2", false)]
       [Description("STANDIN_LEVEL2")]
       public string StandIn_Level2 
       {
           get { return sStandIn_Level2; }
           set { sStandIn_Level2 = value; }
       }

       string sStandIn_Level3 = string.Empty;
       [Column("STANDIN_LEVEL3")]
       [Field("STANDIN_LEVEL3", false)]
       [Description("STANDIN_LEVEL3")]
       public string StandIn_Level3 
       {
           get { return sStandIn_Level3; }
           set { sStandIn_Level3 = value; }
       }

       string sStandIn_Level4 = string.Empty;
       [Column("STANDIN_LEVEL4")]
       [Field("STANDIN_LEVEL4", false)]
       [Description("STANDIN_LEVEL4")]
       public string StandIn_Level4 
       {
           get { return sStandIn_Level4; }
           set { sStandIn_Level4 = value; }
       }

       string sStandIn_Level5 = string.Empty;
       [Column("STANDIN_LEVEL5")]
       [Field("STANDIN_LEVEL5", false)]
       [Description("STANDIN_LEVEL5")]
       public string StandIn_Level5 
       {
           get { return sStandIn_Level5; }
           set { sStandIn_Level5 = value; }
       }

       string sStandIn_Level6 = string.Empty;
       [Column("STANDIN_LEVEL6")]
       [Field("STANDIN_LEVEL6", false)]
       [Description("STANDIN_LEVEL6")]
       public string StandIn_Level6 
       {
           get { return sStandIn_Level6; }
           set { sStandIn_Level6 = value; }
       }

       string sStandIn_Level7 = string.Empty;
       [Column("STANDIN_LEVEL7")]
       [Field("STANDIN_LEVEL7", false)]
       [Description("STANDIN_LEVEL7")]
       public string StandIn_Level7
       {
           get { return sStandIn_Level7; }
           set { sStandIn_Level7 = value; }
       }

       string sStandIn_Level8 = string.Empty;
       [Column("STANDIN_LEVEL8")]
       [Field("STANDIN_LEVEL8", false)]
       [Description("STANDIN_LEVEL8")]
       public string StandIn_Level8 
       {
           get { return sStandIn_Level8; }
           set { sStandIn_Level8 = value; }
       }

       string sStandIn_Level9 = string.Empty;
       [Column("STANDIN_LEVEL9")]
       [Field("STANDIN_LEVEL9", false)]
       [Description("STANDIN_LEVEL9")]
       public string StandIn_Level9 
       {
           get { return sStandIn_Level9; }
           set { sStandIn_Level9 = value; }
       }

       /// <summary>
       /// StandIn_Level10 closes the second set of ten, giving 20 level-style columns on top of ID
       /// and APP_PATH_CODE.
       /// </summary>
       string sStandIn_Level10 = string.Empty;
       [Column("STANDIN_LEVEL10")]
       [Field("STANDIN_LEVEL10", false)]
       [Description("STANDIN_LEVEL10")]
       public string StandIn_Level10 
       {
           get { return sStandIn_Level10; }
           set { sStandIn_Level10 = value; }
       }
   }
}
