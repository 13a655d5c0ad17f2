/*
 * Fetches chart definitions as a DataTable from ReportHandler for the caller's credential role and
 * module, filling in a default type and flow list when none are given.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using System.Data;

namespace Lorrerex.Solution.Shared.Reports {
    public partial class BaseChartManager: BaseReportManager {
        /// <summary>
        /// Fixed, ordered list of color strings in #RRGGBB hex form, private to this class.
        /// </summary>
        private List<string> ColorSchemes = new List<string>() { "#278ECF", "#4BD762", "#FFCA1F", "#FF9416", "#D42AE8", "#535AD7", "#FF402C","#83BFFF", "#6EDB8F","#FFE366","#FFC266","#D284BD","#8784DB","#FF7B65",
                                                                "#CAEEFC", "#9ADBAD","#FFF1B2","#FFE0B2","#FFBEB2","#B1AFDB","#60A144","#5F83C1","#AE5FBC","#BD9A69","#C8C547","#59D1D3","#AE1635","#40A876","#C2693E",

                                                                "#007acc","#cc6600","#e62e00","#33ff77","#1a8cff","#ff8533","#cc00ff",
                                                                "#996633","#cc2900","#ff1a1a","#00e600","#ff751a","#b800e6","#ac7339",
                                                                "#b32400","#e60000","#00cc00","#ff6600","#a300cc","#86592d","#ff704d",
                                                                "#cc0000","#00b300","#e65c00","#8f00b3","#734d26"
        };
        public BaseChartManager(CredentialToken credentialToken) : base(credentialToken) { }

        /// <summary>
        /// Unlike the one-argument constructor, this one also stores the given token in Token.
        /// </summary>
        public BaseChartManager(CredentialToken credentialToken, BaseToken token) : base(credentialToken) { this.Token = token; }

        public DataTable GetCharts( string type = "", List<string> flows = null )
        {
            // Both null and empty type become "chart".
            if( string.IsNullOrEmpty( type ) ) type = "chart";

            // Only null gets the default, so an empty list passes through unchanged; for example,
            // Module "Sales" yields flows ["sales"].
            if ( flows == null ) flows =  new List<string>() { this.CredentialToken.Module.ToLower() };

            // The module is passed here in its original casing, while the default flow uses its
            // lowercase form.
            DataTable result = new ReportHandler( this.CredentialToken ).Get( this.CredentialToken.Role, "", this.CredentialToken.Module, flows, type, true );

            return result;
        }

    }
}
