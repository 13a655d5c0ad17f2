using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace Lorrerex.Misc.Utils
{
    /// <summary>
    /// One column of an import layout.
    /// </summary>
    public class XmlCompanyFieldEntity
    {
        public string FieldName { get; set; }
        public string Alias { get; set; }
        /// <summary>STRING, CODE (Format names the code category), DATE or DATETIME (Format is the stored form), NUMBER.</summary>
        public string DataType { get; set; }
        public string Format { get; set; }
        public bool IsAutoInc { get; set; }
        public bool IsSkip { get; set; }
        public bool IsCompositeKey { get; set; }
        public bool IsCheckNull { get; set; }
        /// <summary>Comma-separated modules the column belongs to; blank for every module.</summary>
        public string Modules { get; set; }
        /// <summary>InsertEmpty="Y": a blank cell is stored as blank text rather than NULL.</summary>
        public bool IsInsertEmpty { get; set; }
    }

    /// <summary>
    /// A column the import fills itself on every row (a fixed value, or the current date).
    /// </summary>
    public class XmlExtraFieldEntity
    {
        public string ColumnName { get; set; }
        public string Value { get; set; }
        public string Type { get; set; } = "";
        public string Format { get; set; }
        public bool RawInsert { get; set; }
    }

    /// <summary>
    /// Reads import layouts such as
    /// &lt;Import Table="E_CODE" Version="1"&gt;
    ///   &lt;Field Name="CODE" Alias="Code" Type="STRING" Key="Y" CheckNull="Y" AutoInc="N" Skip="N" Modules="" Format="" /&gt;
    ///   &lt;Query Field="CATEGORY" Value="Shift" /&gt;  (a value every row must carry; also the filter of the table's rows)
    ///   &lt;Sort Field="CODE" Value="ASC" /&gt;
    ///   &lt;Extra Field="CREATED" Type="DATE" Format="yyyy-MM-dd" Value="" RawInsert="N" /&gt;
    /// &lt;/Import&gt;
    /// </summary>
    public class XmlUtil
    {
        public bool GetCompanyFields(string path, ref List<XmlCompanyFieldEntity> fields, ref string tableName, ref string version,
            ref Dictionary<string, object> queries, ref Dictionary<string, string> sorts, ref string errorMsg)
        {
            var extraField = new XmlExtraFieldEntity();
            return GetCompanyFields(path, ref fields, ref tableName, ref version, ref queries, ref sorts, ref errorMsg, ref extraField);
        }

        public bool GetCompanyFields(string path, ref List<XmlCompanyFieldEntity> fields, ref string tableName, ref string version,
            ref Dictionary<string, object> queries, ref Dictionary<string, string> sorts, ref string errorMsg, ref XmlExtraFieldEntity extraField)
        {
            try
            {
                var root = XDocument.Load(path).Root;
                Func<XElement, string, string> attr = (e, name) => ((string)e.Attribute(name) ?? "").Trim();
                tableName = attr(root, "Table");
                version = attr(root, "Version");
                fields = root.Elements("Field").Select(e => new XmlCompanyFieldEntity
                {
                    FieldName = attr(e, "Name"), Alias = attr(e, "Alias"), DataType = attr(e, "Type"), Format = attr(e, "Format"),
                    IsAutoInc = attr(e, "AutoInc").ToBoolean(), IsSkip = attr(e, "Skip").ToBoolean(), IsCompositeKey = attr(e, "Key").ToBoolean(),
                    IsCheckNull = attr(e, "CheckNull").ToBoolean(), Modules = attr(e, "Modules"), IsInsertEmpty = attr(e, "InsertEmpty").ToBoolean()
                }).ToList();
                queries = root.Elements("Query").ToDictionary(e => attr(e, "Field"), e => (object)attr(e, "Value"));
                sorts = root.Elements("Sort").ToDictionary(e => attr(e, "Field"), e => attr(e, "Value"));
                var extra = root.Element("Extra");
                extraField = extra == null ? new XmlExtraFieldEntity() : new XmlExtraFieldEntity
                {
                    ColumnName = attr(extra, "Field"), Value = attr(extra, "Value"), Type = attr(extra, "Type"), Format = attr(extra, "Format"), RawInsert = attr(extra, "RawInsert").ToBoolean()
                };
                return !string.IsNullOrEmpty(tableName) && fields.Count > 0;
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Checks one cell against its column type and turns it into the stored form: a code or
        /// its description becomes the code, a date the Format (default yyyy-MM-dd).
        /// </summary>
        public static bool FormatData(ref string value, ref string errMsg, string dataType, DataTable codes, string format)
        {
            var text = value;
            switch (dataType)
            {
                case "CODE":
                    var row = codes?.AsEnumerable().FirstOrDefault(r => r["CATEGORY"].ToTrim() == format
                        && (r["CODE"].ToTrim().Equals(text, StringComparison.OrdinalIgnoreCase) || r["DESC"].ToTrim().Equals(text, StringComparison.OrdinalIgnoreCase)));
                    if (row == null) { errMsg = text + " is not a code of " + format; return false; }
                    value = row["CODE"].ToTrim();
                    return true;
                case "DATE":
                case "DATETIME":
                    if (!text.IsDateTime()) { errMsg = text + " is not a date"; return false; }
                    value = text.ToDateTime().ToString(string.IsNullOrEmpty(format) ? "yyyy-MM-dd" : format, CultureInfo.InvariantCulture);
                    return true;
                case "NUMBER":
                    if (!text.ToDoubleNull().HasValue) { errMsg = text + " is not a number"; return false; }
                    return true;
            }
            return true;
        }
    }
}
