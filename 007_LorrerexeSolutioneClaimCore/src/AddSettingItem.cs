/*
 * Describes one row of the ADDSETTING table as a plain property bag. Each property is tagged with
 * its column name, and the first eight also carry Field and Description attributes. Apart from
 * these attributes the class holds no logic, and a property's column is given by its Column
 * attribute, not its C# name.
 */
using System;
using Lorrerex.eSolution.Class;
using System.ComponentModel;

namespace Lorrerex.eSolution.eClaim.Core
{
    #region AddSettingItem
    [Lorrerex.eSolution.Class.Table("ADDSETTING")]
    [Description("AddSetting Table")]
    public class AddSettingItem
    {
        #region Public Properties

        /// <summary>
        /// Id is the only property here whose Field attribute passes true, and the only one marked
        /// Loggable(false).
        /// </summary>
        [Column("ID")]
        [Field("ID", true)]
        [Description("Id")]
        [Loggable(false)]
        public int Id { get; set; }
       
        [Column("CATEGORY")]
        [Field("CATEGORY", false)]
        [Description("Category")]
        public String sCategory { get; set; }

        [Column("CATEGORY_CODE")]
        [Field("CATEGORY_CODE", false)]
        [Description("Category Code")]
        public String sCategoryCode { get; set; }

        [Column("BENEFIT_SCHEME")]
        [Field("BENEFIT_SCHEME", false)]
        [Description("Benefit Scheme")]
        public String sBenefitScheme { get; set; }

        [Column("CODE")]
        [Field("CODE", false)]
        [Description("Code")]
        public String sCode { get; set; }

        [Column("SETTINGKEY")]
        [Field("SETTINGKEY", false)]
        [Description("Setting Key")]
        public String sSettingKey { get; set; }

        [Column("SETTINGVALUE")]
        [Field("SETTINGVALUE", false)]
        [Description("Setting Value")]
        public String sSettingValue { get; set; }

        /// <summary>
        /// The C# name bApplyToAll differs from its column APPLY_TO_ALL_CLAIM, so search by the
        /// column name when tracing where this value is stored.
        /// </summary>
        [Column("APPLY_TO_ALL_CLAIM")]
        [Field("APPLY_TO_ALL_CLAIM", false)]
        [Description("Apply To All")]
        public bool bApplyToAll { get; set; }

        /// <summary>
        /// From here on the properties carry only a Column attribute, with no Field or Description.
        /// Remove is bool?, so it can hold null as well as true or false.
        /// </summary>
        [Column("REMOVE")]
        public bool? Remove { get; set; }

        /// <summary>
        /// DefaultValue is tied to the column DEFAULT, not to a column of its own name.
        /// </summary>
        [Column("DEFAULT")]
        public string DefaultValue { get; set; }

        [Column("SETTINGTEXT")]
        public string SettingText { get; set; }

        [Column("SETTINGTYPE")]
        public string SettingType { get; set; }
          #endregion Public Properties
    }
    #endregion

}
