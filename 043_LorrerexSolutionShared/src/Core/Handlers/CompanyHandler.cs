/*
 * Builds the company list, and optionally a country list, from configuration and the company data.
 * Get(country, group) reads configuration keys into a Param, encoding "&" as "-n-". It then hands
 * that Param to Get(Param) on a new handler. Get(Param) branches on ConnectionType. For
 * ADS/ADSOLEDB it either splits a configured database list or reads company rows through
 * CompanyAdapter and narrows them by country, include/exclude lists and group. For SQL it lists
 * databases from the adapter or from a configured list.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Misc;
using Lorrerex.Solution.Language;

namespace Lorrerex.Solution.Shared.Core.Handlers
{
    public class CompanyHandler : BaseHandler
    {
        public CompanyHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        //Run function to get company list
        public CompanyEntity.Result Get(string country = "", string group = "")
        {
            // The inner Get runs on this new instance, built with a root token, not on the current
            // handler.
            CompanyHandler hd = new CompanyHandler(new CredentialToken()
            {
                IsRoot = true
            });
            // The include and exclude lists get "&" replaced by "-n-" here, and Get(Param) turns
            // "-n-" back into "&" before splitting. For example, "A&B,C" becomes "A-n-B,C" and
            // then the codes A&B and C.
            CompanyEntity.Param prm = new CompanyEntity.Param()
            {
                Country = country,
                Group = group,
                ShowName = ConfigUtil.Key("ShowCompanyNameInDropDownList"),
                IncludeCompany = ConfigUtil.Key("IncludeCompany").Replace("&", "-n-"),
                ExcludeCompany = ConfigUtil.Key("ExcludeCompany").Replace("&", "-n-"),
                ShowCountry = ConfigUtil.Key("ShowCountryDropdownList"),
                ConnectionType = ConfigUtil.Key("ConnectionType"),
                AdvDatabase = ConfigUtil.Key("AdvDatabase"),
                SqlDatabase = ConfigUtil.Key("SqlDatabase"),
            };

            return hd.Get(prm);
        }

        public CompanyEntity.Result Get(CompanyEntity.Param prm)
        {
            // Any ConnectionType other than the three handled cases reaches the empty Result at
            // the end.
            switch (prm.ConnectionType)
            {
                case "ADS":
                case "ADSOLEDB":
                {
                    // A configured AdvDatabase list takes precedence over the table: each
                    // comma-separated entry becomes both code and name, untrimmed, and no
                    // countries are returned.
                    if (!string.IsNullOrEmpty(prm.AdvDatabase))
                    {
                        var ic = prm.AdvDatabase.Split(',').AsEnumerable().Select(entity => new CompanyEntity.Param()
                        {
                            Code = entity,
                            Name = entity
                        });

                        return new CompanyEntity.Result()
                        {
                            Success = true,
                            Companies = ic.ToList<CompanyEntity.Param>()
                        };
                    }

                    string country = string.Empty;

                    var countries = new List<string>();
                    var ds = new CompanyAdapter(this.DbPointer);
                    var dt = ds.Open(new CompanyParam
                    {
                        OrderBy = CompanyParam.OrderBys.Company,
                    });

                    // Countries are the distinct trimmed COUNTRY values. Group picks the country
                    // only when it equals one of them. With no Group, the first country is used,
                    // so countries MY, SG and no Group keep only MY rows. A Group that is not a
                    // country applies no country filter.
                    if (prm.ShowCountry == "1")
                    {
                        var dv = new DataView(dt);
                        var distinctValues = dv.ToTable(true, "COUNTRY");
                        countries = distinctValues.AsEnumerable()
                            .Select(m => m.Field<string>("COUNTRY").ToTrim()).ToList();

                        if (!string.IsNullOrEmpty(prm.Group))
                        {
                            if (countries.Contains(prm.Group)) country = prm.Group;
                        }
                        else
                        {
                            if (countries.Count > 0) country = countries.First();
                        }
                    }

                    var rsCompany = dt.AsEnumerable();

                    // Only rows whose COUNTRY equals the chosen country are kept, and this compare
                    // uses the trimmed column value, like the country list.
                    if (!string.IsNullOrEmpty(country)) rsCompany = rsCompany.Where(c => c.Field<string>("COUNTRY").ToTrim() == country);

                    // Matching ignores case, because both the configured codes and the trimmed
                    // COMPANY_CODE are upper-cased before comparing.
                    if (!string.IsNullOrEmpty(prm.IncludeCompany))
                    {
                        var includes = prm.IncludeCompany.Replace("-n-", "&").ToUpper().Split(',').ToList();
                        rsCompany = rsCompany.Where(c => includes.Any(e => e == c.Field<string>("COMPANY_CODE").ToTrim().ToUpper()));
                    }

                    if (!string.IsNullOrEmpty(prm.ExcludeCompany))
                    {
                        var excludes = prm.ExcludeCompany.Replace("-n-", "&").ToUpper().Split(',').ToList();
                        // A row survives only if its upper-cased code equals none of the excluded
                        // codes.
                        rsCompany = rsCompany.Where(c => excludes.All(e => e != c.Field<string>("COMPANY_CODE").ToTrim().ToUpper()));
                    }

                    // Group also filters on GROUP_CODE, so a Group value chosen above as the
                    // country must also equal the row's group code for the row to stay.
                    if (!string.IsNullOrEmpty(prm.Group)) rsCompany = rsCompany.Where(c => c.Field<string>("GROUP_CODE").ToTrim() == prm.Group);

                    var rs = rsCompany.Select(
                        c => new CompanyEntity.Param
                        {
                            Code = c.Field<string>("COMPANY_CODE").ToTrim(),
                            Name = prm.ShowName == "1" ? c.Field<string>("COMPANY_NAME").ToTrim() : c.Field<string>("COMPANY_CODE").ToTrim()
                        }
                    );

                    return new CompanyEntity.Result()
                    {
                        Success = true,
                        ShowCountry = prm.ShowCountry == "1",
                        Countries = countries,
                        Companies = rs.ToList<CompanyEntity.Param>()
                    };
                }

                case "SQL":

                    // With "*", every name in the adapter's GetCompany table becomes both code and
                    // name.
                    if (prm.SqlDatabase == "*")
                    {
                        var ds = new CompanyAdapter(this.DbPointer);
                        var dt = ds.GetCompany();
                        var dv = dt.AsEnumerable().Select(c => new CompanyEntity.Param()
                        {
                            Code = c.Field<string>("name").ToTrim(),
                            Name = c.Field<string>("name").ToTrim()
                        });

                        return new CompanyEntity.Result()
                        {
                            Success = true,
                            Companies = dv.ToList<CompanyEntity.Param>()
                        };
                    }

                    if (!string.IsNullOrEmpty(prm.SqlDatabase))
                    {
                        // Empty entries are dropped, and an entry "code:name" is split at the
                        // colon. For example, "DB1:Head Office" gives code DB1 and name Head
                        // Office, and text after a second colon is ignored.
                        var ic = prm.SqlDatabase.Split(',').AsEnumerable().Where(entity => !string.IsNullOrEmpty(entity)).Select(entity => new CompanyEntity.Param()
                        {
                            Code = entity.Contains(":") ? entity.Split(':')[0] : entity,
                            Name = entity.Contains(":") ? entity.Split(':')[1] : entity
                        });

                        // The raw SqlDatabase key is read here, not prm.SqlDatabase. A leading
                        // comma in it requests sorting by code, and the empty entry that comma
                        // produces is removed by the filter above.
                        if (ConfigUtil.Key("SqlDatabase").StartsWith(",")) ic = ic.OrderBy(d => d.Code);

                        return new CompanyEntity.Result()
                        {
                            Success = true,
                            Companies = ic.ToList<CompanyEntity.Param>()
                        };
                    }

                    break;
            }
            // Reached for an empty SqlDatabase or an unhandled ConnectionType, this returns a
            // Result with none of its properties set here.
            return new CompanyEntity.Result();
        }
    }
}
