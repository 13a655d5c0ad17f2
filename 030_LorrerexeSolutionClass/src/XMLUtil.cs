/*
 * Serialises a DataTable to an XML string through a StringWriter. Passing BySorting as true skips
 * serialisation and returns null.
 */
using System.IO;
using System.Data;

namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// 將資料表轉換為 XML 字串
    /// </summary>
    public class XMLUtil
    {
        /// <summary>
        /// 取得資料表的 XML 字串，依排序方式時不產生內容
        /// </summary>
        /// <param name="dtData"></param>
        /// <param name="BySorting"></param>
        /// <param name="sParentID"></param>
        /// <param name="sParentCol"></param>
        /// <returns></returns>
        public static string GetXmlString(DataTable dtData, bool BySorting, string sParentID, string sParentCol)
        {
            string sXml = null;
            if (!BySorting)
            {
                using (StringWriter writer = new StringWriter())
                {
                    // DataTable.WriteXml throws when the table has no TableName, so callers must
                    // name the table first.
                    dtData.WriteXml(writer);
                    sXml = writer.ToString();
                }
            }
            return sXml;
        }

        /// <summary>
        /// 取得資料表的 XML 字串
        /// </summary>
        /// <param name="dtData"></param>
        /// <returns></returns>
        public static string GetXmlString(DataTable dtData)
        {
            // Equivalent to passing BySorting as false, so the XML text is always produced.
            return GetXmlString(dtData, false, null, null);
        }
    }
}
