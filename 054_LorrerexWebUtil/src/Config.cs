/*
 * Reads and writes application settings in a Config.xml file in the application's base directory,
 * holding them in the public Data object. GetConfig writes a default file if none exists, loads
 * it, and copies each recognised child of the root element into Data, passing AdminPwd through the
 * RijndaelEncrypt instance. SaveConfig reloads the file and writes Data back into the nodes it
 * finds. Neither method throws; both return false and leave the reason in sErrMsg.
 */
using System.Xml;
using System.IO;
using System;

using Lorrerex.DataUtil;



namespace Lorrerex.WebUtil
{
	public class Config
	{

        #region Variables

        RijndaelEncrypt r = new RijndaelEncrypt();

        /// <summary>
        /// With a null resolver, Load does not fetch external resources the file refers to, such as
        /// DTDs.
        /// </summary>
        private XmlDocument xmlDoc = new XmlDocument { XmlResolver = null };
        private string sConfigFile = System.AppDomain.CurrentDomain.BaseDirectory + "Config.xml";

        /// <summary>
        /// Public field that callers fill before SaveConfig or read after GetConfig.
        /// </summary>
        public ConfigData Data = new ConfigData();
        /// <summary>
        /// Holds "Source, Message" of the last caught exception or a fixed message; a later success
        /// never clears it.
        /// </summary>
        public string sErrMsg = "";

        #endregion

        #region Constructor

		public Config()
		{}

        #endregion

        #region Methods

        public bool GetConfig()
        {
            bool blnRet = false;

            try
            {

                if (!File.Exists(sConfigFile))
                {
                    // If the default file cannot be written, CreateConfig has already set sErrMsg.
                    if (!CreateConfig())
                        return blnRet;
                }

                
                xmlDoc.Load(sConfigFile);

                
                // Treats the document's first child as the root element, so the file must not
                // start with an XML declaration or comment; the file CreateConfig writes meets
                // this.
                XmlNodeList xmlList = xmlDoc.ChildNodes;
                if (xmlList.Count == 0)
                {
                    sErrMsg = "Invalid config file, the content is empty.";
                    return blnRet;
                }

                
                XmlNodeList xmlConfigList = xmlList.Item(0).ChildNodes;
                for (int i = 0; i < xmlConfigList.Count; i++)
                {
                    string sNodeName = xmlConfigList.Item(i).Name.Trim();
                    XmlNode scriptNode = xmlConfigList.Item(i);
                    // Names match case-sensitively; unrecognised children such as mode and
                    // IsPostal are skipped, and settings missing from the file keep their earlier
                    // values in Data.
                    switch (sNodeName)
                    {
                        case "Server":
                            Data.sServer = scriptNode.InnerText.Trim();
                            break;
                        case "Database":
                            Data.sDatabase = scriptNode.InnerText.Trim();
                            break;
                        case "User":
                            Data.sUser = scriptNode.InnerText.Trim();
                            break;
                        case "Pwd":
                            Data.sPwd = scriptNode.InnerText.Trim();
                            break;
                        case "DBSource":
                            Data.iDBSource = Lorrerex.DataUtil.ConvertIt.ToInt(scriptNode.InnerText.Trim());
                            break;                        
                        case "VirtualPath":
                            Data.sVirtualPath = scriptNode.InnerText.Trim();
                            break;                        
                        case "SMTPServer":
                            Data.sSMTPServer = scriptNode.InnerText.Trim();
                            break;
                        case "AdminPwd":
                            Data.sAdminPwd = scriptNode.InnerText.Trim();
                            // An empty AdminPwd stays empty; any other text is taken as stored
                            // encrypted and replaced with what r.Decrypting returns.
                            if ( Data.sAdminPwd != "") Data.sAdminPwd =  r.Decrypting( Data.sAdminPwd );
                            break;                        
                    }

                }



                blnRet = true;
                }
			catch(Exception ex)
			{
				// An exception partway through leaves Data holding the settings read before it.
				sErrMsg = ex.Source +", "+ ex.Message;
			}

            return blnRet;
        }


        /// <summary>
        /// Updates only nodes already in the file, so a setting with no node is not saved; a
        /// missing file makes Load throw, which is reported as false.
        /// </summary>
        public bool SaveConfig()
        {
            bool blnRet = false;

            try
            {
                // Reloads from disk, so values are written into the file's current structure
                // rather than the copy GetConfig read.
                xmlDoc.Load(sConfigFile);

                XmlNodeList xmlList = xmlDoc.ChildNodes;
                if (xmlList.Count == 0)
                {
                    sErrMsg = "Invalid config file, the content is empty.";
                    return blnRet;
                }

                XmlNodeList xmlConfigList = xmlList.Item(0).ChildNodes;
                for (int i = 0; i < xmlConfigList.Count; i++)
                {
                    string sNodeName = xmlConfigList.Item(i).Name.Trim();
                    XmlNode scriptNode = xmlConfigList.Item(i);
                    switch (sNodeName)
                    {
                        case "Server":
                            scriptNode.InnerText = Data.sServer;
                            break;
                        case "Database":
                            scriptNode.InnerText = Data.sDatabase;
                            break;
                        case "User":
                            scriptNode.InnerText = Data.sUser;
                            break;
                        case "Pwd":
                            scriptNode.InnerText = Data.sPwd;
                            break;
                        case "DBSource":
                            scriptNode.InnerText = Data.iDBSource.ToString();
                            break;
                        case "VirtualPath":
                            scriptNode.InnerText = Data.sVirtualPath;
                            break;
                        case "SMTPServer":
                            scriptNode.InnerText = Data.sSMTPServer;
                            break;
                        case "AdminPwd":
							// An empty AdminPwd leaves the node's existing text as it is, so
							// clearing the password in Data does not clear it in the file.
							if ( Data.sAdminPwd != "")
								scriptNode.InnerText = r.Encrypting( Data.sAdminPwd );
                            break;

                    }
                }

                xmlDoc.Save(sConfigFile);

                blnRet = true;

            }
            catch (Exception ex)
            {
                sErrMsg = ex.Source + ", " + ex.Message;
            }

            return blnRet;
        }


        /// <summary>
        /// Writes the default file; it includes mode and IsPostal, which neither method here reads
        /// or writes.
        /// </summary>
        private bool CreateConfig()
        {
            bool blnRet = false;
            string sScript = "";

            try
            {

                sScript = "<Config>\n"
                            + "<Server>localhost</Server>\n"
                            + "<Database>ENTDB</Database>\n"
                            + "<User>sa</User>\n"
                            + "<Pwd></Pwd>\n"
                            + "<DBSource>1</DBSource>\n"
                            + "<VirtualPath>/Enterprise/</VirtualPath>\n"
							+ "<mode>E</mode>\n"
							+ "<IsPostal>N</IsPostal>\n"
							+ "<SMTPServer>127.0.0.1</SMTPServer>\n"
							+ "<AdminPwd></AdminPwd>\n"
							+ "</Config>";

                // File.CreateText creates or overwrites the file and writes it as UTF-8.
                StreamWriter x = File.CreateText(sConfigFile);
                x.Write(sScript);
                x.Flush();
                x.Close();

                blnRet = true;

            }
            catch (Exception ex)
            {
                sErrMsg = ex.Source + ", " + ex.Message;
            }

            return blnRet;
        }

        #endregion

    }



}
