/*
 * Renders a weather widget on a web page. On load it parses the query string into RequestKeys,
 * decrypting it first if it is Base64. Then, if the sign-in settings enable weather and supply a
 * key, it resolves the visitor's IP, maps it to a country and fetches that country's weather. The
 * IP and the country are cached in cookies: one named IPINFO holds the day and the IP, and one
 * named after the IP holds the country. Both lookups are reflection calls into a separate API
 * assembly that return a tuple of result and error text, and the output goes into the temperature,
 * image and error controls.
 */
using System;
using System.Linq;
using Lorrerex.Solution.Web.Service;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared.Handlers;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared;
using System.IO;
using System.Data;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;
using System.Web;
using Lorrerex.Web.Misc.Utils;


namespace Lorrerex.Solution.Web.Base
{
    public class BaseWeatherInfo : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlGenericControl dvTempTemperature;
        protected System.Web.UI.HtmlControls.HtmlGenericControl dvTempImage;
        protected System.Web.UI.HtmlControls.HtmlImage imgWeather;
        protected System.Web.UI.HtmlControls.HtmlGenericControl dvErr;
        /// <summary>
        /// Assembly loaded by reflection for both the country lookup and the weather lookup, so
        /// changing it affects both.
        /// </summary>
        public const string ApiAssemblyName = "Lorrerex.Web.API";

        /// <summary>
        /// GetRequestKeys must run before BindWeatherInfo, because Credential and GetUserCountry
        /// read RequestKeys while binding.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            GetRequestKeys();
            BindWeatherInfo();
        }

        protected void GetRequestKeys()
        {
            string keys = Request.QueryString.ToString();

            if (!string.IsNullOrEmpty(keys))
            {
                // Only the lowercase escapes are restored, which turns an encoded Base64 query
                // back into its '/' and '=' characters before the Base64 test and decryption.
                keys = keys.Replace("%2f", "/");
                keys = keys.Replace("%3d", "=");

                if (StrUtil.IsBase64String(keys))
                    keys = EncryptUtil.AesDecrypt(keys);

                // Pairs are split on '&' and then on '='. A pair without '=' is skipped and a
                // repeated key keeps its last value. A value containing '=' keeps only the part
                // before the second '=', so "a=b=c" stores "b" under "a".
                string[] QueryStr = keys.Split(new char[] { '&' });

                foreach (string str in QueryStr)
                {
                    string[] keyvalue = str.Split(new char[] { '=' });
                    if (keyvalue.Length > 1)
                        RequestKeys[keyvalue[0]] = keyvalue[1];
                }
            }
        }

        /// <summary>
        /// When the forwarded header is present its value is returned as is, so it may hold several
        /// comma-separated addresses; otherwise the direct remote address is used.
        /// </summary>
        public string GetCurrentUserIp()
        {
            string ip = "";

            ip = System.Web.HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];//Get ip from nginx proxy.
            if (string.IsNullOrEmpty(ip))
            {
                ip = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];//No nginx proxy.
            }

            return ip;
        }

        /// <summary>
        /// Each read builds a new handler and runs the System module's SignIn query again;
        /// BindWeatherInfo reads this property up to three times.
        /// </summary>
        protected SignInToken SignInToken
        {
            get
            {
                ParamHandler handler = new ParamHandler(Credential);
                ParamParam param = new ParamParam { Query = { Module = "System" }, Field = ParamParam.Fields.SignIn };
                DataTable table = handler.Get(param);
                SignInToken token = table.ToToken<SignInToken>();
                return token;
            }
        }

        /// <summary>
        /// Company comes from a non-blank "company" request key, otherwise from the DefaultCompany
        /// config value; role and module are fixed, and Ip is always the direct remote address.
        /// </summary>
        protected Lorrerex.Solution.Shared.Tokens.CredentialToken Credential
        {
            get
            {
                if (string.IsNullOrEmpty(ConfigUtil.Key("DefaultCompany")) && !RequestKeys.ContainsKey("company") && string.IsNullOrEmpty(RequestKeys["company"].ToString().Trim()))
                {
                    throw new Exception("Session timeout.");
                }

                string com = (RequestKeys.ContainsKey("company") && !string.IsNullOrEmpty(RequestKeys["company"].ToString().Trim())) ? RequestKeys["company"].Trim() : ConfigUtil.Key("DefaultCompany");

                return new Lorrerex.Solution.Shared.Tokens.CredentialToken { Role = "admin", Company = com, Module = "System", Ip = Request.ServerVariables["REMOTE_ADDR"] };
            }
        }

        /// <summary>
        /// Unless specific_country is "1", this returns the default country and leaves errMsg as it
        /// was. Otherwise the API tuple supplies the country as Item1 and the error text as Item2.
        /// </summary>
        public string GetUserCountry(string userIp, ref string errMsg)
        {
            string userCountry = "Singapore";
            if (RequestKeys.ContainsKey("specific_country") && RequestKeys["specific_country"].Trim().Equals("1"))
            {
                var obj = Lorrerex.Misc.Utils.ReflectionUtilSingleton.Instance.InvokeMethod(ApiAssemblyName, "Lorrerex.Web.API.LocationTool", "GetUserCountry", new object[] { userIp });
                if (obj != null)
                {
                    userCountry = ((Tuple<string, string>)obj).Item1;
                    errMsg = ((Tuple<string, string>)obj).Item2;
                }
                else
                {
                    errMsg = "Relection could not be found.";
                }
            }

            return userCountry;
        }

        /// <summary>
        /// The current local time is passed as the fourth argument. A null reflection result
        /// returns null with a fixed message, which makes BindWeatherInfo skip rendering.
        /// </summary>
        public WeatherItem GetWeatherInfo(Lorrerex.Solution.Shared.Tokens.CredentialToken Credential, string location, string weatherApiKey, ref string errMsg)
        {
            WeatherItem wmodel = new WeatherItem();

            var obj = Lorrerex.Misc.Utils.ReflectionUtilSingleton.Instance.InvokeMethod(ApiAssemblyName, "Lorrerex.Web.API.WeatherTool", "GetWeatherInfo", new object[] { Credential, location, weatherApiKey, DateTime.Now });

            if (obj != null)
            {
                wmodel = ((Tuple<WeatherItem, string>)obj).Item1;
                errMsg = ((Tuple<WeatherItem, string>)obj).Item2;
            }
            else
            {
                wmodel = null;
                errMsg = "Relection could not be found.";
            }

            return wmodel;
        }

        /// <summary>
        /// The IPINFO value has the form "yyyyMMdd%ip". The cached IP is reused only when the value
        /// splits into exactly two parts and the first equals today's date string; a stale day or a
        /// malformed value triggers a fresh lookup and a rewrite.
        /// </summary>
        private string GetUserIp()
        {
            string userIp = "";

            string dayStr = DateTime.Now.ToString("yyyyMMdd");

            if (Request.Cookies["IPINFO"] != null)
            {
                string[] mycookies = Request.Cookies["IPINFO"].Value.Trim().Split(new char[] { '%' });

                bool flag = false;
                if (mycookies.Length == 2)
                {
                    if (mycookies[0].Trim().Equals(dayStr))
                    {
                        flag = true;
                    }
                }

                if (flag)
                {
                    userIp = mycookies[1].Trim();
                }
                else
                {
                    userIp = GetCurrentUserIp();
                    // The incoming cookie object is updated with today's day and IP and sent back
                    // so that the browser stores the new value.
                    HttpCookie cookie = Request.Cookies["IPINFO"];
                    cookie.Value = dayStr + "%" + userIp;
                    Response.Cookies.Remove("IPINFO");
                    Response.Cookies.Add(cookie);
                }
            }
            else
            {
                userIp = GetCurrentUserIp();
                HttpCookie cookie = new HttpCookie("IPINFO", dayStr + "%" + userIp);
                // The cookie lasts a year, but the day prefix limits the reuse of its IP to the
                // current day.
                cookie.Expires = DateTime.Now.AddYears(1);
                Response.Cookies.Add(cookie);
            }

            return userIp;
        }

        public void BindWeatherInfo()
        {
            string errMsg = "";

            // Nothing is rendered, including dvErr, unless the weather flag is "1" and a weather
            // key is set.
            if (SignInToken.Weather == "1" && !string.IsNullOrEmpty(SignInToken.WeatherKey))
            {
                try
                {
                    string userIp = GetUserIp();

                    bool flag = true;

                    string userCountry = "";

                    string weatherApiKey = SignInToken.WeatherKey.Trim();

                    // A cookie named after the IP caches the country; a missing or blank value
                    // forces a lookup.
                    if ((Request.Cookies[userIp] == null) || (string.IsNullOrEmpty(Request.Cookies[userIp].Value.Trim())))
                    {
                        userCountry = GetUserCountry(userIp, ref errMsg);
                        // Any error text from the lookup clears flag, so the country is neither
                        // cached nor used for the weather fetch.
                        if (!string.IsNullOrEmpty(errMsg))
                        {
                            flag = false;
                        }

                        if (flag)
                        {
                            if (Request.Cookies[userIp] != null)
                            {
                                HttpCookie cookie = Request.Cookies[userIp];
                                cookie.Value = userCountry;
                                Response.Cookies.Remove(userIp);
                                Response.Cookies.Add(cookie);
                            }
                            else
                            {
                                HttpCookie cookie = new HttpCookie(userIp, userCountry);
                                cookie.Expires = DateTime.Now.AddYears(1);
                                Response.Cookies.Add(cookie);
                            }
                        }
                    }
                    else
                    {
                        userCountry = Request.Cookies[userIp].Value.Trim();
                    }

                    // An empty country also skips the weather fetch, leaving the controls
                    // unchanged.
                    if (flag && (!string.IsNullOrEmpty(userCountry)))
                    {
                        WeatherItem wmodel = GetWeatherInfo(Credential, userCountry, weatherApiKey, ref errMsg);

                        if (wmodel == null || (!string.IsNullOrEmpty(errMsg)))
                        {
                            flag = false;
                        }
                        else
                        {
                            string tempTemperature = wmodel.Temperature;
                            try
                            {
                                // The temperature is rounded up, so "23.2" shows as "24"; text
                                // that does not parse is shown unchanged.
                                tempTemperature = Math.Ceiling(Double.Parse(tempTemperature)).ToString();
                            }
                            catch { }
                            dvTempTemperature.InnerHtml = tempTemperature + " °C";

                            // The icon appears only if a PNG named after the icon code exists
                            // under Images/Weather; otherwise imgWeather keeps the visibility set
                            // in markup.
                            string strWeatherUrl = wmodel.Icon + ".png";
                            string weatherPath = HttpContext.Current.Server.MapPath("~/Images/Weather/");
                            if (Directory.Exists(weatherPath))
                            {
                                if (File.Exists(weatherPath + strWeatherUrl))
                                {
                                    imgWeather.Visible = true;
                                    imgWeather.Src = "Images/Weather/" + strWeatherUrl;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    dvErr.InnerHtml = ex.ToString();
                }

                dvErr.InnerHtml = errMsg;
            }
        }

        /// <summary>
        /// Filled by GetRequestKeys and read by Credential, GetUserCountry and the binding path;
        /// each page request gets its own instance.
        /// </summary>
        protected RequestUtil RequestKeys = new RequestUtil();
    }
}
