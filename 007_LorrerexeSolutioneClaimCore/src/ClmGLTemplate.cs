/*
 * Maps the GL_TEMPLATE table, where a row names a header text, a source table and field, a format
 * string, a show-description switch, an order and a character range. HeaderText, TableName, Field
 * and Format default to string.Empty through their backing fields, while the bool and the ints
 * default to false and 0.
 */
using System.Collections.Generic;
using Lorrerex.eSolution.Class;
using System.ComponentModel;

namespace Lorrerex.eSolution.eClaim.Core
{
   [Lorrerex.eSolution.Class.Table("GL_TEMPLATE")]
   [Description("GL_TEMPLATE Table")]
   public class ClmGLTemplate
   {
       IEnumerable<ClmGLTemplate> itmGLTemplate;
       bool _ShowDesc;

       [Column("ID")]
       [Field("ID", true)]
       [Description("ID")]
       [Loggable(false)]
       public int Id { get; set; }

       string sHeaderText = string.Empty;
       [Column("HEADER_TEXT")]
       [Field("HEADER_TEXT", false)]
       [Description("Header Text")]
       public string HeaderText
       {
           get { return sHeaderText; }
           set { sHeaderText = value; }
       }

       string sTableName = string.Empty;
       [Column("TABLENAME")]
       [Field("TABLENAME", false)]
       [Description("Table Name")]
       public string TableName 
       {
           get { return sTableName; }
           set { sTableName = value; }
       }

       string sField = string.Empty;
       [Column("FIELD")]
       [Field("FIELD", false)]
       [Description("Field")]
       public string Field
       {
           get { return sField; }
           set { sField = value; }
       }

       /// <summary>
       /// ShowDesc has a Column attribute but no Field or Description attribute, unlike the other
       /// mapped members.
       /// </summary>
       [Column("SHOW_DESC")]
       [Loggable(false)]
       public bool ShowDesc
       {
           get { return _ShowDesc; }
           set { _ShowDesc = value; }
       }

       [Column("FORMAT")]
       [Field("FORMAT", false)]
       [Description("Format")]
       public string Format
       {
           get { return sFormat; }
           set { sFormat = value; }
       }

       /// <summary>
       /// Ordering, Char_From_Index and Char_To_Index carry no attributes, so no column name is
       /// attached to them. Nothing checks that Char_From_Index is at most Char_To_Index.
       /// </summary>
       public int Ordering { get; set; }

       string sFormat = string.Empty;
       
       public int Char_From_Index { get; set; }

       public int Char_To_Index { get; set; }

   }
}
