/*
 * Holds one claim template row: a code, description, category, template file, mapping and
 * approval-flow settings, five switches and a company code. Every member carries Column, Field and
 * Description attributes, but the class itself has no Table attribute. All members are
 * auto-properties, so strings start as null and the five bools start false.
 */
using Lorrerex.eSolution.Class;
using System.ComponentModel;

namespace Lorrerex.eSolution.eClaim.Core
{
   public class ClmTemplateItem
   {
       /// <summary>
       /// Id is the only member whose Field attribute passes true.
       /// </summary>
       [Column("ID")]
       [Field("ID", true)]
       [Description("ID")]
       [Loggable(false)]
       public int Id { get; set; }

       [Column("CODE")]
       [Field("CODE", false)]
       [Description("Code")]
       public string Code { get; set; }

       /// <summary>
       /// The Description property maps the DESC column, while the attribute above it is
       /// System.ComponentModel.Description, not this property.
       /// </summary>
       [Column("DESC")]
       [Field("DESC", false)]
       [Description("Description")]
       public string Description { get; set; }

       [Column("CATEGORY")]
       [Field("CATEGORY", false)]
       [Description("Category")]
       public string Category { get; set; }

       [Column("TEMPLATE_FILE")]
       [Field("TEMPLATE_FILE", false)]
       [Description("Template File")]
       public string TemplateFile { get; set; }

       [Column("MAPFIELD")]
       [Field("MAPFIELD", false)]
       [Description("Map Field")]
       public string MapField { get; set; }

       [Column("FLOW_GROUP")]
       [Field("FLOW_GROUP", false)]
       [Description("Approval Flow Group")]
       public string FlowGroup { get; set; }

       [Column("PROCESS_METHOD")]
       [Field("PROCESS_METHOD", false)]
       [Description("Process Method")]
       public string ProcessMethod { get; set; }

       [Column("METHOD")]
       [Field("METHOD", false)]
       [Description("Method")]
       public string Method { get; set; }

       [Column("IS_TRANSPORT_CLAIM")]
       [Field("IS_TRANSPORT_CLAIM", false)]
       [Description("Is Transport Claim")]
       public bool IsTransportClaim { get; set; }

       [Column("INCLUDE_PENDING")]
       [Field("INCLUDE_PENDING", false)]
       [Description("Including Pending")]
       public bool IncludingPending { get; set; }

       [Column("PROCEED_EXCEEDED")]
       [Field("PROCEED_EXCEEDED", false)]
       [Description("Proceed Exceeded")]
       public bool ProceedExceeded { get; set; }

       /// <summary>
       /// IsTravelRequestExpForm and IsTravelRequestForm read IS_REQUEST_EXP_FORM and
       /// IS_REQUEST_FORM, the same columns that ClmTravelSettingsItem exposes as
       /// Is_Request_Exp_Form and Is_Request_Form.
       /// </summary>
       [Column("IS_REQUEST_EXP_FORM")]
       [Field("IS_REQUEST_EXP_FORM", false)]
       [Description("Is Travel Expenses Form")]
       public bool IsTravelRequestExpForm { get; set; }

       [Column("IS_REQUEST_FORM")]
       [Field("IS_REQUEST_FORM", false)]
       [Description("Is Travel Request Form")]
       public bool IsTravelRequestForm { get; set; }

       /// <summary>
       /// Dependency reads MAP_REF, the same column that CodeCategoryItem.sMapSubClaim uses.
       /// </summary>
       [Column("MAP_REF")]
       [Field("MAP_REF", false)]
       [Description("Dependency")]
       public string Dependency { get; set; }

       [Column("MCODE")]
       [Field("MCODE", false)]
       [Description("Company Code")]
       public string CompanyCode { get; set; }
   }
}
