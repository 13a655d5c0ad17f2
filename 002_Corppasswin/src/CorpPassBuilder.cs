using System;
using Lorrerex.Iras.Shared.Models;

namespace Corppass_win
{
    public static class CorpPassHelper
    {
        /// <summary>
        /// The base address of the tax authority's API or of the sign-in gateway: the appSettings entry key of
        /// the program's configuration when it has one (e.g. a stand-in on this machine), else the given address.
        /// </summary>
        public static string Address(string key, string address) => System.Configuration.ConfigurationManager.AppSettings[key] ?? address;

        /// <summary>
        /// "APEX" selects the gateway client and "IRAS" the tax authority's API. Matching is
        /// case-sensitive, and any other value throws.
        /// </summary>
        public static ICorpPass Create(string ApiProvider, string Env, ProxyModel proxyModel)
        {
            if (ApiProvider == "APEX")
            {
                var BuilderOBJ = new CorpPassBuilder(new ApexCorppass(Env, proxyModel));
                return BuilderOBJ.CorpPassHandler;
            }
            else if (ApiProvider == "IRAS")
            {
                var BuilderOBJ = new CorpPassBuilder(new Corppass(Env, proxyModel));
                return BuilderOBJ.CorpPassHandler;
            }
            else
            {
                throw new Exception("Unsupported API provider :" + ApiProvider);
            }
        }
    }
    /// <summary>
    /// Holds only the handler it was given.
    /// </summary>
    public class CorpPassBuilder
    {
        public ICorpPass CorpPassHandler { get; }

        public CorpPassBuilder(ICorpPass CorpPassHandler)
        {
            this.CorpPassHandler = CorpPassHandler;
        }
    }


}
