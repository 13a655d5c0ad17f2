using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using Lorrerex.WebUtil.TemplateParser.Modificators;

namespace Lorrerex.WebUtil.TemplateParser
{
    /// <summary>
    /// Fills a template file: each ##Name## takes the value held under Name (empty when none), after the
    /// modificators written behind it, e.g. ##EmpName:TRIM:UPPER## or ##Remark:DEFAULT(-)##.
    /// </summary>
    public class Parser
    {
        static readonly Regex Tag = new Regex(@"##(\w+)((?::\w+(?:\([^)]*\))?)*)##");
        static readonly Regex Mod = new Regex(@":(\w+)(?:\(([^)]*)\))?");
        readonly string template;
        readonly Hashtable values;

        public Parser(string templateFile, Hashtable values)
        {
            template = File.ReadAllText(templateFile);
            this.values = values;
        }

        public string Parse()
        {
            return Tag.Replace(template, m =>
            {
                string value = Convert.ToString(values[m.Groups[1].Value]);
                foreach (Match mod in Mod.Matches(m.Groups[2].Value))
                {
                    Type type = typeof(Modificator).Assembly.GetType(typeof(Modificator).Namespace + "." + mod.Groups[1].Value.ToUpper());
                    if (type != null) ((Modificator)Activator.CreateInstance(type)).Apply(ref value, mod.Groups[2].Value.Split(','));
                }
                return value;
            });
        }
    }
}
