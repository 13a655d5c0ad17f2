/*
 * Names the encrypted columns as members of an enum and passes their names to the base class, so
 * parameter encryption and DataTable decryption cover each listed column. The constructor takes
 * the parameter prefix, while the encryption type, country and sequential flag come from
 * configuration through the base parameterless constructor. Each member's Description groups it
 * under a table name that GetEncryptedFieldTable returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Lorrerex.Data.Helpers;
using System.ComponentModel;
using System.Reflection;

namespace Lorrerex.Data.Helpers
{
    public class AESEncryptHelper : AESEncryptBase
    {
        /// <summary>
        /// Member names must match the column and parameter names exactly, since ToString of each
        /// member is used as the field name.
        /// </summary>
        public enum EncryptedField
        {
            [Description("EMPLOYEE")]
            NEW_IC = 0,
            [Description("EMPLOYEE")]
            OLD_IC,
            [Description("EMPLOYEE")]
            FUND_AC_NO,
            [Description("EMPLOYEE")]
            INCOME_TAX_AC_NO,
            [Description("EMPLOYEE")]
            PASSPORT_NO,
            [Description("EMPLOYEE")]
            SPOUSE_NEW_IC,
            [Description("EMPLOYEE")]
            SPOUSE_OLD_IC,
            [Description("EMPLOYEE")]
            EMP_PASS_AC_NO,
            [Description("EMPLOYEE")]
            SPOUSE_INCOME_TAX,
            [Description("FAMILY")]
            IC_PASSPORT_NUM,
            [Description("FAMILY")]
            INCOME_TAX_NO,
            [Description("Spouses")]
            SpouseIncomeTax
        }

        public override List<string> GetEncryptedField()
        {
            List<string> enums = new List<string>();

            // Enum.GetValues returns members in ascending value order, which here is 0 to 11, the
            // same as declaration order.
            foreach (EncryptedField s in Enum.GetValues(typeof(EncryptedField)))
                enums.Add(s.ToString());

            return enums;
        }

        private static string GetEncryptedFieldTable(Enum value)
        {
            FieldInfo fi = value.GetType().GetField(value.ToString());
            DescriptionAttribute[] attributes = fi.GetCustomAttributes(typeof(DescriptionAttribute), false) as DescriptionAttribute[];
            if (attributes != null && attributes.Any())
            {
                return attributes.First().Description;
            }
            else
                return value.ToString();
        }

        /// <summary>
        /// Implicitly runs the base parameterless constructor, which reads "DefaultCountry",
        /// "NRICEncrypt" and "NRICEncryptSequential" from configuration.
        /// </summary>
        public AESEncryptHelper(string ParamSyntax)
        {
            this.ParamSyntax = ParamSyntax;
        }

        /// <summary>
        /// Decrypts every listed column that exists in dt; listed columns that are missing are
        /// skipped.
        /// </summary>
        public void DecryptNRICField(DataTable dt)
        {
            DecryptNRICField(dt, EncryptedFields);
        }
    }
}
