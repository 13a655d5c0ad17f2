/*
 * Imports web server log files into storage. Import lists the *.log files in a folder and hands
 * each one to Read, which turns every data line into a W3cEntity and inserts it through W3cHandler
 * with the manager's credential token. Each line is split on single spaces, and the first four and
 * last four tokens have fixed meanings. The tokens in between go through a small state machine
 * that fills url, then port, then the DNS or IP value, then misc.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Net.Security;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
namespace Lorrerex.Solution.Web
{
    using Shared.Entities;
    using Shared.Handlers;
    using Shared.Tokens;
    using Misc;
    using Lorrerex.Solution.Shared.Adapters;

    public class w3cManager : BaseHandler
    {
        public w3cManager(CredentialToken credentialToken) : base(credentialToken)
        {

        }

        public void Import(string rawFolder)
        {
            var fileList = GetFileList("*.log", rawFolder);
            foreach (var file in fileList)
            {
                Read(rawFolder, file);
            }
        }

        public void Read(string path, string file)
        {
            string filePath = path + @"\" + file;
            StreamReader rdr = new StreamReader(filePath, System.Text.Encoding.Default);
            // The whole file is read at once and split only on CRLF, so a line ending in a bare LF
            // stays joined to the next one; the empty string after a final CRLF becomes a single
            // empty token and fails the four-token check.
            string[] lines = Regex.Split(rdr.ReadToEnd(), "\r\n");
            rdr.Close();
            foreach (string rd in lines)
            {
                if (rd.StartsWith("#")) continue;
                string[] raw = rd.Split(' ');
                int total = raw.Length;
                if (total < 4) continue;

                string date = raw[0];
                string time = raw[1];
                string server = raw[2];
                string getPost = raw[3];
                // With fewer than eight tokens these last-four positions overlap the leading four;
                // with exactly four tokens, for example, Code1 equals the date and the middle
                // range below is empty.
                string code1 = raw[total - 4];
                string code2 = raw[total - 3];
                string code3 = raw[total - 2];
                string code4 = raw[total - 1];

                int start = 4;
                int end = total - 4;
                List<string> strList = new List<string>();
                for (int i = start; i < end; i++)
                {
                    strList.Add(raw[i]);
                }
                bool hdDate = false;
                bool hdPort = false;
                bool hdDns = false;
                string url = string.Empty;
                string port = string.Empty;
                string dnsIp = string.Empty;
                string misc = string.Empty;
                string str = string.Empty;
                int index = 0;
                while (index < strList.Count)
                {
                    str = strList[index];
                    if (string.IsNullOrEmpty(str))
                    {
                        index++;
                        continue;
                    }
                    if (str == "-")
                    {
                        index++;
                        continue;
                    }
                    if (!hdDate)
                    {
                        if (int.TryParse(str, out int _))
                        {
                            // index is not advanced here, so the same numeric token is examined
                            // again by the port branch and becomes the port.
                            hdDate = true;
                        }
                        else
                        {
                            url += str;
                            index++;
                        }
                    }
                    else
                    if (!hdPort)
                    {
                        if (int.TryParse(str, out int _))
                        {
                            port = str;
                            hdPort = true;
                            index++;
                        }
                        else
                        {
                            // Non-numeric tokens after the first number are dropped until a number
                            // fills the port.
                            index++;
                        }
                    }
                    else
                    if (!hdDns)
                    {
                        // Tokens containing a backslash, or equal to L3_USER ignoring case, are
                        // consumed without being stored. The first token with a dot or colon
                        // becomes dnsIp. The before check advances past any other token, so the
                        // loop always moves forward.
                        int before = index;
                        if (str.Contain(@"\"))
                        {
                            index++;
                        }
                        if (str.ToUpper() == @"L3_USER")
                        {
                            index++;
                        }
                        if (str.Contain(".") || str.Contain(":"))
                        {
                            dnsIp = str;
                            hdDns = true;
                            index++;
                        }
                        if (index == before)
                        {
                            index++;
                        }
                    }
                    else
                    {
                        // Every token after the address is joined back together with single
                        // spaces.
                        if (string.IsNullOrEmpty(misc))
                            misc = str;
                        else
                            misc += " " + str;
                        index++;
                    }
                }

                W3cEntity entity = new W3cEntity()
                {
                    Date = date.ToDate(),
                    Time = time.ToTime(),
                    Server = server,
                    GetPost = getPost,
                    Url = url,
                    Port = port,
                    Ip = dnsIp,
                    Code1 = code1,
                    Code2 = code2,
                    Code3 = code3,
                    Code4 = code4,
                    Misc = misc,
                    Line = rd,
                    File = file
                };
                // Each line is inserted on its own as soon as its entity is built.
                int i_result = new W3cHandler(CredentialToken).Insert(entity, false);
            }
        }

        //原始資料目錄
        public string[] GetFileList(string sSearchPatten, string sPath)
        {
            // Matching follows DirectoryInfo.GetFiles, so a missing folder throws
            // DirectoryNotFoundException and the files come back in GetFiles order.
            DirectoryInfo di = new DirectoryInfo(sPath);
            FileInfo[] sFiles = di.GetFiles(sSearchPatten);
            string[] filePath = new string[sFiles.Length];
            for (int i = 0; i < sFiles.Length; i++)
            {
                filePath[i] = sFiles[i].ToString();
            }

            return filePath;
        }

    }
}
