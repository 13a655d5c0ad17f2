/*
 * Finds a type's query definitions and turns lambda expressions into column names.
 * GetQueryResource builds a virtual path from four parts: the request's application root, the
 * namespace segment after "eSolution" in the type's full name, the Query folder, and the type name
 * plus ".XML". It maps that path to disk, reads the file into a DataSet and converts the first
 * table into QueryItem objects. GetColumns and GetConditons instead parse the string form of an
 * expression body; GetColumns also maps each property name to its Column attribute name. Every
 * path-related member needs a live HttpContext.
 */
using System;
using System.Web;
using System.Linq;
using System.Reflection;
using System.Linq.Expressions;
using System.Collections.Generic;

namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// 查詢資料前的串語句建立
    /// </summary>
    public class QueryContext
    {
        /// <summary>
        /// Needs a current HTTP request. The trailing slash is trimmed and then re-added, so both
        /// "/App" and "/App/" give "/App/", and a site root "/" gives "/".
        /// </summary>
        private static string ApplicationPath
        {
            get { return HttpContext.Current.Request.ApplicationPath.TrimEnd('/') + "/"; }
        }

        public const string ESOLUTION = "eSolution";

        public const string XML = ".XML";

        public const string QueryFolder = @"Query";

        public Dictionary<string, string> QueryMapPath = new Dictionary<string, string> { { "", "" } };




        /// <summary>
        /// 從FrameWork中取出命名空間中承接eSolution文字的項目名稱
        /// </summary>
        /// <param name="type">承輸入的來源類別</param>
        /// <returns></returns>
        private static string GetApplicationName(Type type)
        {
            // Returns the segment right after the first "eSolution" segment; for example,
            // "X.eSolution.HR.Data.EmpAdapter" gives "HR". If "eSolution" is absent or is the last
            // segment, the result stays "" and the path loses that folder.
            string applicationName = "";

            string classFullName = type.FullName;
            string[] nameItems = classFullName.Split('.');

            //進行命名空間的檢查
            for (int i = 0; i < nameItems.Length; i++)
            {
                if (nameItems[i] == ESOLUTION && i < nameItems.Length - 1)
                {
                    applicationName = nameItems[i + 1];
                    break;
                }
            }

            return applicationName;

        }


        /// <summary>
        /// 把查詢資料的服務設定檔的完整虛擬路徑
        /// </summary>
        /// <param name="adapterType"></param>
        /// <param name="adapterName"></param>
        /// <returns></returns>
        private static string GetQueryResoueceVirtualPath(Type adapterType, string adapterName)
        {
            // Example: root "/App/", application "HR" and adapterName "EmpAdapter" yield
            // "/App/HR/Query/EmpAdapter.XML".
            return ApplicationPath + GetApplicationName(adapterType) + "/" + QueryFolder + "/" + adapterName + XML;
        }


        /// <summary>
        /// 把查詢資料的服務設定檔的完整實體路徑
        /// </summary>
        public static string GetQueryResourcePath(Type adapterType, string adapterName)
        {
            return HttpContext.Current.Server.MapPath(GetQueryResoueceVirtualPath(adapterType, adapterName));
        }

        

        /// <summary>
        /// 依據型別取得該型別使用到的查詢字串
        /// </summary>
        /// <param name="adapterType"></param>
        /// <returns></returns>
        public static IEnumerable<QueryItem> GetQueryResource(Type adapterType)
        {
            // The file is named after the type's short Name, so renaming the adapter class means
            // renaming its XML file too.
            string queryFilePath = GetQueryResourcePath(adapterType, adapterType.Name);
            IEnumerable<QueryItem> items = LoadXml(queryFilePath).ToCollection<QueryItem>();

            return items;
        }


        /// <summary>
        /// 讀取服務列表的 XML 格式設定檔
        /// </summary>
        /// <param name="Path"></param>
        /// <returns></returns>
        private static System.Data.DataTable LoadXml(string Path)
        {
            System.IO.FileInfo file = new System.IO.FileInfo(Path);
            // A missing file yields null rather than an exception, and the caller passes that
            // result straight to ToCollection.
            if (!file.Exists) return null;

            System.Data.DataSet ds = new System.Data.DataSet();
            ds.ReadXml(Path);
            // Only the first table read from the file is used; any others are ignored.
            return ds.Tables[0];
        }


        /// <summary>
        /// 解析內容
        /// </summary>
        /// <param name="body"></param>
        /// <returns></returns>
        private static string[] Parse(string body)
        {
            List<string> items = new List<string>();
            // The test is index > 0, so a "(" at position 0 is not treated as an argument list.
            // With parentheses, the text between the first "(" and the first ")" is split on
            // commas, and each part keeps the left side of "=", dropping any "x." prefix; for
            // example, "new T(Name = x.Name, Value = x.Value)" gives [Name, Value]. Without
            // parentheses the body must look like "x.Name", and the part after the first dot is
            // returned.
            int index = body.IndexOf("(");
            if (index > 0)
            {
                int endIndex = body.IndexOf(")");
                body = body.Substring(index + 1, endIndex - index - 1);
                string[] propertyCode = body.Split(',');
                foreach (var code in propertyCode)
                {
                    string[] codes = code.Split('=');
                    if (codes[0].IndexOf(".") > 0)
                    {
                        items.Add(codes[0].Split('.')[1]);
                    }
                    else
                        items.Add(codes[0].Trim());
                }
            }
            else
            {
                string[] tItems = body.Split('.');
                items.Add(tItems[1]);
            }
            return items.ToArray();
        }

        /// <summary>
        /// 解析內容
        /// </summary>
        /// <param name="body"></param>
        /// <returns></returns>
        private static string ParseCondition(string body)
        {
            List<string> items = new List<string>();
            // Returns the text between the first "(" and the first ")", with leftover parentheses
            // removed and double quotes turned into single quotes; for example, "Convert(x.Flag)"
            // gives "x.Flag". A body with no "(" after position 0 comes back unchanged.
            int index = body.IndexOf("(");
            if (index > 0)
            {
                int endIndex = body.IndexOf(")");
                body = body.Substring(index + 1, endIndex - index - 1);

                body = body.Replace("(", "");
                body = body.Replace(")", "");
                body = body.Replace("\"", "'");
            }
            return body;
        }

        /// <summary>
        /// OQL查詢 Get the object of linq.
        /// </summary>
        /// <typeparam name="TModel">The type of the model.</typeparam>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public static string[] GetColumns<TModel>(Expression<Func<TModel, object>> expression)
        {
            List<string> columns = new List<string>();
            // Each parsed name is mapped through GetProperty. For QueryItem, a body text of "new
            // T(Name = x.Name, Value = x.Value)" gives ["NAME", "VALUE"]. A name with no matching
            // property, or with no Column attribute, contributes "".
            string[] propertyNames = Parse(expression.Body.ToString());
            foreach (var propertyName in propertyNames)
                columns.Add(GetProperty(typeof(TModel), propertyName));
            return columns.ToArray();
        }

        /// <summary>
        /// OQL查詢 Get the object of linq.
        /// </summary>
        /// <typeparam name="TModel">The type of the model.</typeparam>
        /// <param name="expression">The expression.</param>
        /// <returns></returns>
        public static string[] GetConditons<TModel>(Expression<Func<TModel, object>> expression)
        {
            List<string> columns = new List<string>();
            // Produces a one-element array holding the condition text; nothing here maps names
            // through Column attributes.
            string propertyName = ParseCondition(expression.Body.ToString());
            return new string[] { propertyName };
        }

        /// <summary>
        /// Get the mapping with property of model.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        private static string GetProperty(Type type, string propertyName)
        {
            string mappingfield = "";
            // Only the first property whose name matches exactly (case-sensitively) is examined,
            // and the result is "" when it has no Column attribute.
            foreach (var propertyItem in type.GetProperties())
            {
                if (propertyItem.Name == propertyName)
                {
                    object[] attributes = propertyItem.GetCustomAttributes(typeof(Column), false);
                    if (attributes != null && attributes.Length > 0)
                        mappingfield = ((Column)attributes[0]).name;
                    break;
                }
            }
            return mappingfield;
        }

    }
}
