/*
 * Looks up a user's password in an encrypted access file and keeps up to five results in static
 * slots. GetAccess checks the slots for a matching path and user and, on a miss, fills the first
 * empty slot. DecryptAccess reads the file named access inside the given folder, decrypts it and
 * splits it into user and password pairs. Results are two-element arrays of user name then
 * password, the shape DbConnToken.InitToken uses for its credentials.
 */
using System.IO;
using System.Linq;
using Lorrerex.Misc.Encryption;

namespace Lorrerex.Data.Utils
{
    public class AccessUtil
    {
        /// <summary>
        /// These are static, so the slots are shared by every AccessUtil instance for the life of
        /// the process, and a filled slot is never replaced.
        /// </summary>
        static string[] Access1 { get; set; }
        static string[] Access2 { get; set; }
        static string[] Access3 { get; set; }
        static string[] Access4 { get; set; }
        static string[] Access5 { get; set; }

        static string AccessPath1 { get; set; }
        static string AccessPath2 { get; set; }
        static string AccessPath3 { get; set; }
        static string AccessPath4 { get; set; }
        static string AccessPath5 { get; set; }

        /// <summary>
        /// The cache is keyed by path and userName, so a cached pair is returned only for the
        /// same user. A pair beyond the fifth distinct one is decrypted again on every call.
        /// </summary>
        public string[] GetAccess(string accessPath, string userName)
        {
            // Element 0 of a cached pair is the user name, which is why it is compared with
            // userName.
            if (accessPath == AccessPath1 && Access1 != null && Access1[0] == userName)
            {
                if (Access1 != null)
                    return Access1;
            }
            else if (accessPath == AccessPath2 && Access2 != null && Access2[0] == userName)
            {
                if (Access2 != null)
                    return Access2;
            }
            else if (accessPath == AccessPath3 && Access3 != null && Access3[0] == userName)
            {
                if (Access3 != null)
                    return Access3;
            }
            else if (accessPath == AccessPath4 && Access4 != null && Access4[0] == userName)
            {
                if (Access4 != null)
                    return Access4;
            }
            else if (accessPath == AccessPath5 && Access5 != null && Access5[0] == userName)
            {
                if (Access5 != null)
                    return Access5;
            }

            // On a miss the first empty slot takes the result, and its path is stored alongside so
            // later lookups can match it.
            if (Access1 == null)
            {
                Access1 = DecryptAccess(accessPath + @"\access", userName);
                AccessPath1 = accessPath;
                return Access1;
            }
            if (Access2 == null)
            {
                Access2 = DecryptAccess(accessPath + @"\access", userName);
                AccessPath2 = accessPath;
                return Access2;
            }
            if (Access3 == null)
            {
                Access3 = DecryptAccess(accessPath + @"\access", userName);
                AccessPath3 = accessPath;
                return Access3;
            }
            if (Access4 == null)
            {
                Access4 = DecryptAccess(accessPath + @"\access", userName);
                AccessPath4 = accessPath;
                return Access4;
            }
            if (Access5 == null)
            {
                Access5 = DecryptAccess(accessPath + @"\access", userName);
                AccessPath5 = accessPath;
                return Access5;
            }
            {
                var access = DecryptAccess(accessPath + @"\access", userName);
                return access;
            }
        }

        /// <summary>
        /// After decryption the file holds CRLF-separated "user:password" lines. Lines without ':'
        /// are skipped, and a password may hold ':' itself. Duplicate user names make
        /// ToDictionary throw, and an absent userName throws KeyNotFoundException.
        /// </summary>
        public string[] DecryptAccess(string file, string userName)
        {
            var ae = new AesEncryption();
            // ReadFile returns null when the file cannot be read, and that null is handed to
            // DecryptString as is.
            var data = ae.DecryptString(ReadFile(file));
            // Only "\r\n" splits lines, so "a:b\nc:d" stays one line, and splitting it at the
            // first ':' gives user "a" with password "b\nc:d".
            var lines = data.Split(new[] { "\r\n" }, System.StringSplitOptions.None);

            var dict = lines.Select(s => s.Split(new[] { ':' }, 2)).Where(s => s.Length > 1)
                .ToDictionary(x => x[0], x => x[1]);

            return new[] { userName, dict[userName] };
        }

        /// <summary>
        /// Returns the whole file text. It returns null when opening or reading throws, and also
        /// for an empty file, because Peek is -1 at once and the loop body never runs.
        /// </summary>
        private string ReadFile(string fileName)
        {
            string s = null;
            try
            {
                var sr = File.OpenText(fileName);
                while (sr.Peek() != -1)
                    s = sr.ReadToEnd();
                sr.Close();
            }
            catch { }

            return s;
        }
    }
}
