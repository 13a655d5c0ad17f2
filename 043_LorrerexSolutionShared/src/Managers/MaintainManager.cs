/*
 * Loads a MaintainDataItem by deserializing the XML file at the given path with XmlSerializer.
 * Failures do not throw: the method returns null and reports the problem through errorMsg.
 */
using System;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using System.Xml;
using System.Xml.Serialization;

namespace Lorrerex.Solution.Shared.Managers
{
    public class MaintainManager : BaseHandler
    {
        public MaintainManager(CredentialToken credentialToken) : base(credentialToken)
        {
        }


        public MaintainDataItem LoadMaintainDataItem(string fullPath, ref string errorMsg)
        {
            MaintainDataItem result;

            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(MaintainDataItem));
               

                using (XmlReader reader = XmlReader.Create(fullPath))
                {
                    result = (MaintainDataItem)xmlSerializer.Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                // ex.ToString() keeps the exception type and stack trace, not just the message, so
                // a null result comes with the full failure text.
                errorMsg = ex.ToString();
                return null;

            }

            return result;
        }
    }
}
