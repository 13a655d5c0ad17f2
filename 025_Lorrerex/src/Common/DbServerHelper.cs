using Enterprise.Security;

namespace Enterprise.PayrollApp.Common.Helpers
{
    public static class DbServerHelper
    {
        /// <summary>
        /// KEY1 holds the encrypted "server;;user;password" setting and KEY2 its key (as the
        /// TIMES-SOLUTION appSettings entry); the user and password are added to the connection.
        /// </summary>
        public static string GetConnectionstrings(string connection, string key1, string key2)
        {
            string salt = Utility.WebPayrollDecrypt(key1, key2);
            string[] parts = salt.Contains(";") ? salt.Split(";") : salt.Split(",");
            return parts.Length > 3 ? connection + "User Id=" + parts[2] + ";Password=" + parts[3] + ";" : connection;
        }
    }

    public static class DataSet<T>
    {
        /// <summary>
        /// Copies every readable and writable property value of source onto target.
        /// </summary>
        public static void CopyProperties(T source, T target)
        {
            foreach (var p in typeof(T).GetProperties().Where(p => p.CanRead && p.CanWrite))
                p.SetValue(target, p.GetValue(source));
        }
    }

    public static class DateSetHelper
    {
        /// <summary>
        /// The named property of the row as a string; empty when the property is missing or null.
        /// </summary>
        public static string GetString(object row, string fieldName) =>
            row?.GetType().GetProperty(fieldName)?.GetValue(row)?.ToString() ?? string.Empty;
    }
}
