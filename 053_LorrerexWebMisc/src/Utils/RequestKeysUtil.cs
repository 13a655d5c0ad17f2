/*
 * Turns an encrypted query string into a key lookup. RequestKeysUtil decrypts the string with AES
 * and splits it into pairs. It stores the pairs with one-character keys in a RequestUtil and
 * appends the longer pairs to the value under l. RequestUtil then answers lookups from those pairs
 * and, depending on configuration, from the live request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
namespace Lorrerex.Web.Misc.Utils
{
    public static class RequestKeysUtil
    {
        public static RequestUtil Get(string queryString)
        {
            // The default separator is &.
            return Get(queryString, "&");
        }
        public static RequestUtil Get(string queryString, string seperator)
        {
            // 需要从查询字符串中抽出

            RequestUtil keys = new RequestUtil();

            var qs = queryString;
            if (!string.IsNullOrEmpty(qs))
            {
                qs = EncryptUtil.AesDecrypt(qs);
                // StringSplitOptions.None keeps empty pieces, so a trailing separator yields an
                // empty key with an empty value.
                string[] getRequests = qs.Split(new string[] { seperator }, StringSplitOptions.None);
                List<string> longUrlRequests = new List<string>();
                foreach (string item in getRequests)
                {
                    string[] keyValues = item.Split(new char[] { '=' });
                    // 键的长度大于1，就不分割
                    if (keyValues[0].Count() > 1)
                    {
                        longUrlRequests.Add(item);
                        continue;
                    }
                    keys[keyValues[0]] = keyValues.Length > 1 ? keyValues[1] : string.Empty;
                    // Any further = signs belong to the value, so b=x=y stores x=y under b.
                    for (int i = 2; i < keyValues.Length; i++)
                    {
                        keys[keyValues[0]] = keys[keyValues[0]] + "=" + keyValues[i];
                    }
                }

                // Without an l key, the pairs with longer keys are dropped.
                if (keys.ContainsKey("l") && longUrlRequests.Count > 0)
                {
                    foreach (var item in longUrlRequests)
                    {
                        // Each set-aside pair is joined to l with either & or ?, depending on the
                        // Contain check for ? in the current l value.
                        keys["l"] = keys["l"] + (keys["l"].Contain("?") ? "&" : "?");
                        keys["l"] += item;
                    }
                }
            }
            return keys;
        }
    }

    public class RequestUtil : IEnumerable
    {
            private Dictionary<string, string> _keys = new Dictionary<string, string>();
            public Dictionary<string, string> Keys
            {
                get { return _keys; }
            }
            /// <summary>
            /// A missing key returns the plain request value when MergeLorrerexSolution is "1",
            /// otherwise an empty string; it never returns null for a missing key.
            /// </summary>
            public string this[string key]
            {
                get
                {
                    string r;
                    if (_keys.ContainsKey(key))
                    {
                        r = _keys[key];
                    }
                    else
                    {
                        if (ConfigUtil.Key("MergeLorrerexSolution") == "1")
                        {
                            r = HttpContext.Current.Request[key] ?? string.Empty;
                        }
                        else
                        {

                            r = string.Empty;
                        }
                    }
                    return r;
                }
                set
                {
                    _keys[key] = value;
                }
            }
            public bool ContainsKey(string key)
            {
                return _keys.ContainsKey(key);
            }

            public IEnumerator GetEnumerator()
            {
                // Yields each stored pair as a KeyValuePair of strings, not only the keys.
                foreach (var key in _keys)
                {
                    yield return key;
                }
            }
    }
}
