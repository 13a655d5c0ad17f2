/*
 * Builds the HTML fragments of a page footer from the DataSet that LoadMenu("Footer",
 * string.Empty) returns, reading its Info, Link, LinkItem, Social and SocialItem tables. Each
 * public method loads that DataSet again on its own and returns markup built by string
 * concatenation, so the methods can be called in any order and share nothing but the token and
 * path held by the base class. Link rows are joined to their LinkItem rows by Link_Id. Items in
 * QRCode-type links can become generated QR images embedded as base64 PNG data URIs.
 */
using System;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared2.Core.Handlers
{
    public class FooterHandler : MenuHandler
    {
        /// <summary>
        /// Hands the token and path straight to MenuHandler with a fixed false third argument; the
        /// CredentialToken read later in BuildFooterLink comes from that base.
        /// </summary>
        public FooterHandler(CredentialToken credentialToken, string path) : base(credentialToken, path, false)
        {

        }

        /// <summary>
        /// Emits one Bootstrap card per Info row, in table order, and returns an empty string when
        /// the table has no rows.
        /// </summary>
        public string BuildFooterInfo()
        {
            string content = string.Empty;
            var ds = LoadMenu("Footer", string.Empty);
            var info = ds.Tables["Info"];
            foreach (DataRow w in info.Rows)
            {
                content += @"<div class=""card bg-secondary text-white"">";
                // A Type other than Image or Text matches no case, so that row still produces an
                // opening and closing card div with nothing inside.
                switch (w["Type"].ToTrim())
                {
                    case ("Image"):
                        content += @"<img class=""card-img-top"" src=""" + w["ImageUrl"].ToTrim() + @""" />" + Environment.NewLine;
                        break;
                    case ("Text"):
                        content += @"<div class=""card-body"">
                                       <h6 class=""card-title ts-header2"">" + w["Line1"].ToTrim() + @"</h6>
                                       <p class=""card-text ts-text-size3"">" + w["Line2"].ToTrim() + @"</p>
                                       <p class=""card-text ts-text-size3"">" + w["Line3"].ToTrim() + @"</p>
                                   </div>" + Environment.NewLine;
                        break;
                }
                content += string.Format(@"</div>");
            }
            return content;
        }

        /// <summary>
        /// Builds one footer column per Link row, with that column's content chosen by the row's
        /// Type and filled from its matching LinkItem rows.
        /// </summary>
        public string BuildFooterLink()
        {
            string content = string.Empty;
            var ds = LoadMenu("Footer", string.Empty);
            var link = ds.Tables["Link"];
            var linkItem = ds.Tables["LinkItem"];
            // The column class is computed once from the Link row count and reused for every
            // column.
            var colClass = GetColumnCss(link.Rows.Count, "md");

            for (var i = 0; i < link.Rows.Count; i++)
            {
                var row = link.Rows[i];
                // Keeps only the LinkItem rows whose Link_Id equals this Link row's Link_Id,
                // giving the items for this column.
                var menu = linkItem.Select("Link_Id=" + row["Link_Id"].ToTrim());

                var subContent = string.Empty;
                switch (row["Type"].ToTrim())
                {
                    // Each item here is checked against three placeholder Url values; an item
                    // matching none of them, or whose config or store fields are empty, adds
                    // nothing to the column.
                    case "QRCode":
                        foreach (var menuR in menu)
                        {
                            // The QR is drawn only when the QrApiUrl config key is set. Its
                            // payload is that value, a pipe, then the company; for example, a
                            // setting "base" and a company "C1" give "base|C1".
                            if ((menuR["Url"].ToTrim() == "#QRCode1#") && (!string.IsNullOrEmpty(ConfigUtil.Key("QrApiUrl"))))
                            {
                                string qrApiUrl = ConfigUtil.Key("QrApiUrl").ToTrim();
                                var qrApiDesc = ConfigUtil.Key("QrApiDesc").ToTrim();
                                var urlStr = qrApiUrl + "|" + CredentialToken.Company;

                                System.Drawing.Image i1 = ImageCodeGenerator.GenerateNewQrCode(urlStr, 10, null, 4);
                                // The generated image is turned into a string and placed after the
                                // data:image/png;base64 prefix, so the QR needs no separate image
                                // file.
                                var url = ImageCodeGenerator.ConvertImageToBinaryString(i1);
                                // An empty QrApiDesc falls back to the item's Text, and the result
                                // serves as both the alt text and the visible caption.
                                if (string.IsNullOrEmpty(qrApiDesc))
                                    qrApiDesc = menuR["Text"].ToTrim();
                                subContent += @"<div class=""d-flex flex-md-column flex-lg-row bd-highlight"">
                                               <div class=""p-2 flex-fill bd-highlight"">
                                                   <img src=""data:image/png;base64," + url + @""" alt=""" + qrApiDesc + @""" class=""w-100 img-fluid"" />
                                               </div>
                                               <div class=""p-2 flex-fill bd-highlight ts-text-size3"">
                                                   " + qrApiDesc + @"
                                               </div>
                                           </div>";
                            }
                            // Same steps as the first QR, driven by QrApiUrl2 and QrApiDesc2; the
                            // only markup difference is that the caption div lacks the
                            // ts-text-size3 class.
                            if ((menuR["Url"].ToTrim() == "#QRCode2#") && (!string.IsNullOrEmpty(ConfigUtil.Key("QrApiUrl2"))))
                            {
                                string qrApiUrl = ConfigUtil.Key("QrApiUrl2").ToTrim();
                                var qrApiDesc = ConfigUtil.Key("QrApiDesc2").ToTrim();
                                var urlStr = qrApiUrl + "|" + CredentialToken.Company;

                                System.Drawing.Image i1 = ImageCodeGenerator.GenerateNewQrCode(urlStr, 10, null, 4);
                                var url = ImageCodeGenerator.ConvertImageToBinaryString(i1);
                                if (string.IsNullOrEmpty(qrApiDesc))
                                    qrApiDesc = menuR["Text"].ToTrim();
                                subContent += @"<div class=""d-flex flex-md-column flex-lg-row bd-highlight"">
                                               <div class=""p-2 flex-fill bd-highlight"">
                                                   <img src=""data:image/png;base64," + url + @""" alt=""" + qrApiDesc + @""" class=""w-100 img-fluid"" />
                                               </div>
                                               <div class=""p-2 flex-fill bd-highlight"">
                                                   " + qrApiDesc + @"
                                               </div>
                                           </div>";
                            }
                            // A store item is rendered when at least one of its Google or Apple
                            // links is non-empty, so the wrapping div is never emitted empty.
                            if ((menuR["Url"].ToTrim() == "#Store#") && (!string.IsNullOrEmpty(menuR["Google"].ToTrim()) || (!string.IsNullOrEmpty(menuR["Apple"].ToTrim()))))
                            {
                                subContent += @"<div class=""d-flex flex-md-column flex-lg-row bd-highlight"">";

                                // Each non-empty store link adds its own badge, so when both are
                                // set two badges sit in the same flex row.
                                if (!string.IsNullOrEmpty(menuR["Google"].ToTrim()))
                                {
                                    subContent += @"<div class=""p-2 flex-fill bd-highlight"">
                                                   <a href=""" + menuR["Google"].ToTrim() + @""" target=""_blank"">
                                                       <img src=""Images/google-play-badge.png"" class=""w-100 img-fluid rounded"" alt=""" + menuR["Text"].ToTrim() + @""" />
                                                   </a>
                                               </div>";
                                }
                                if (!string.IsNullOrEmpty(menuR["Apple"].ToTrim()))
                                {
                                    subContent += @"<div class=""p-2 flex-fill bd-highlight"">
                                                   <a href=""" + menuR["Apple"].ToTrim() + @""" target=""_blank"">
                                                       <img src=""Images/itunes-app-store-logo.png"" class=""w-100 img-fluid rounded"" alt=""" + menuR["Text"].ToTrim() + @""" />
                                                   </a>
                                               </div>";
                                }
                                subContent += @"</div>";
                            }
                        }

                        break;

                    // Every other Type becomes an unordered list with one link per matching item,
                    // each opening in a new tab.
                    default:
                        subContent += @"<ul class=""list-unstyled ts-list"">";
                        foreach (var menuR in menu)
                        {
                            subContent += @"<li>
                                           <a href=""" + menuR["Url"].ToTrim() + @""" class=""footer-link ts-text-size3"" target=""_blank"">" + menuR["Text"].ToTrim() + @"</a>
                                       </li>" + Environment.NewLine;
                        }
                        subContent += @"</ul>";
                        break;
                }

                content += @"<div class=""" + colClass + @" mx-auto"">
                               <h5 class=""font-weight-bold text-uppercase ts-header2 mt-3 mb-4"">" + row["Title"].ToTrim() + @"</h5>
                               " + subContent + @"
                           </div>";
                // Every column except the last is followed by an hr divider; with three Link rows,
                // dividers appear after the first and second columns, and the third gets only a
                // newline.
                content += (i == link.Rows.Count - 1) ? Environment.NewLine : @"<hr class=""clearfix w-100 d-md-none"">" + Environment.NewLine;
            }
            return content;
        }

        public string BuildFooterCopyright()
        {
            string content = string.Empty;

            var ds = LoadMenu("Footer", string.Empty);
            var social = ds.Tables["Social"];
            foreach (DataRow s in social.Rows)
            {
                content += s["Copyright"].ToTrim();
            }
            return content;
        }

        /// <summary>
        /// Emits one inline list item per SocialItem row, with the row's faIcon added to the "fa "
        /// class to pick the icon; the caller supplies the surrounding list element.
        /// </summary>
        public string BuildFooterSocial()
        {
            string content = string.Empty;

            var ds = LoadMenu("Footer", string.Empty);
            var social = ds.Tables["SocialItem"];
            foreach (DataRow s in social.Rows)
            {
                content += @"<li class=""list-inline-item""><a href=""" + s["Url"].ToTrim() + @""" class=""btn btn-light btn-social"" target=""_blank""><i class=""fa " + s["faIcon"].ToTrim() + @""" aria-hidden=""true""></i></a></li>" + Environment.NewLine;
            }
            return content;
        }
    }
}
