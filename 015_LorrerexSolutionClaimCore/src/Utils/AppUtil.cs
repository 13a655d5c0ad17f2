/*
 * Static helpers with no fields of their own. They cover date arithmetic (age, whole years or
 * months elapsed, financial-year bounds), number and ID formatting, and turning a stored field
 * value into display text. ReturnLabelText chooses a format from the column name, data type and
 * field type, and calls ReturnDecimal for exchange rates and two-place amounts.
 * ReturnFinancialYearTo is meant to take the first-of-month date that ReturnFinancialYearFrom
 * returns, and both pass DateTime.MinValue through as "no date".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Claim.Core.Utils
{
    public class AppUtil
    {
        /// <summary>
        /// Return current age from date of birth
        /// </summary>
        /// <param name="dateOfBirth"></param>
        /// <param name="today"></param>
        /// <returns></returns>
        public static int ReturnAge(DateTime dateOfBirth, DateTime today)
        {
            // Counts whole years, so the birthday must have passed: born 2000-12-31 gives 23 on
            // 2024-01-01.
            var age = today.Year - dateOfBirth.Year;
            // Subtracting age from today, rather than adding it to the birth date, means a 29
            // February birthday counts only from 1 March in non-leap years: born 2004-02-29 gives
            // 18 on 2023-02-28 and 19 on 2023-03-01.
            if (dateOfBirth.Date > today.Date.AddYears(-age)) age--;
            return age;
        }


        /// <summary>
        /// Return the anniversary - max of the year
        /// </summary>
        /// <param name="date"></param>
        /// <param name="today"></param>
        /// <returns></returns>
        public static int ReturnAnniversary(DateTime date, DateTime today)
        {
            // Each step adds count + 1 years to the original start instead of to the previous
            // result. The loop stops at the first anniversary after today. Start 2020-05-10 and
            // today 2023-05-09 give 2, and a start on or after today gives 0.
            var count = 0;
            var start = date;
            while (date <= today)
            {
                // A 29 February start moves to 28 February in non-leap years, and later steps go
                // back to the 29th in leap years.
                date = start.AddYears(count + 1);
                if (date <= today)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Return the contribution month
        /// </summary>
        /// <param name="date"></param>
        /// <param name="today"></param>
        /// <returns></returns>
        public static int ReturnContractMonth(DateTime date, DateTime today)
        {
            // Same stepping as ReturnAnniversary but by months. Start 2024-01-31 and today
            // 2024-03-30 give 1: 29 Feb counts, and 31 Mar is past today.
            var count = 0;
            var start = date;
            while (date <= today)
            {
                // A 31st start is cut to the month's last day (31 Jan becomes 28 or 29 Feb), and
                // later steps go back to the start day where the month allows it.
                date = start.AddMonths(count + 1);
                if (date <= today)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Return the random number between two max values
        /// </summary>
        /// <param name="minValue"></param>
        /// <param name="maxValue"></param>
        /// <returns></returns>
        public static int ReturnRandomNum(int minValue, int maxValue)
        {
            var random = new Random((int) DateTime.Now.Ticks);
            // The upper bound is exclusive, so (1, 10) yields 1 to 9, and a minValue above
            // maxValue throws.
            var randomNumber = random.Next(minValue, maxValue);
            return randomNumber;
        }


        /// <summary>
        /// Calculate the double and return the result
        /// </summary>
        /// <param name="value"></param>
        /// <param name="decimalpoint"></param>
        /// <returns></returns>
        public static string ReturnDecimal(double value, int decimalpoint)
        {

            //Calculate decimal format
            string decimalInfo = "#,##0.";
            // One zero is appended per place: 2 builds "#,##0.00", and 1234.5 becomes "1,234.50".
            // No format provider is passed, so the group and decimal signs follow the current
            // culture.
            for (int i = 0; i < decimalpoint; i++) decimalInfo += "0";

            return value.ToString(decimalInfo);
        }


        /// <summary>
        /// Return ID for exported files
        /// </summary>
        /// <param name="lenght"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string ReturnId(int lenght, int value)
        {
            var id = string.Empty;

            // Left-pads the invariant digits with zeros up to lenght, never truncating: (6, 42)
            // gives "000042", while (2, 1234) stays "1234".
            for (int i = value.ToString(CultureInfo.InvariantCulture).Length; i < lenght; i++)
                id += "0";

            return id += value.ToString(CultureInfo.InvariantCulture);
        }


        /// <summary>
        /// Return Yes to true or false value
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static string ReturnYesNo(string s)
        {
            // Null or whitespace gives an empty string. Only "true" in any case, or "1", gives
            // Yes. The test runs on the untrimmed string, so " true" gives No.
            if (s != null && !string.IsNullOrEmpty(s.Trim()))
            {
                return s.ToUpper().Equals("TRUE") || s.ToUpper().Equals("1") ? "Yes" : "No";
            }

            return string.Empty;
        }


        /// <summary>
        /// Return display text for Ytd amount
        /// </summary>
        /// <param name="newYtdText"></param>
        /// <returns></returns>
        public static string ReturnYtdText(string newYtdText)
        {
            return string.Format("<span style='color:{0}'>" + newYtdText + "</span>", Resource.Color.Blue);
        }


        /// <summary>
        /// An empty value gives empty text, and alignment and columnName must not be null
        /// otherwise. An upper-cased column name containing EXCHANGE_RATE takes priority over every
        /// type. After that, System.DateTime data is split only by Time versus other, and other
        /// data goes by field type in branch order. A branch that throws, or a lookup with no
        /// match, falls through to the trimmed raw value.
        /// </summary>
        public static string ReturnLabelText(DataView dvData, string value, string fieldType, string dataType,
                                             string columnName, string alignment, int noOfDecimal)
        {
            string labelText;
            if (string.IsNullOrEmpty(value)) labelText = string.Empty;
            else
            {
                alignment = alignment.ToUpper();
                columnName = columnName.ToUpper();

                if (columnName.Contains("EXCHANGE_RATE"))
                {
                    double exchangeRateValue = value.ToDouble();
                    labelText = ReturnDecimal(exchangeRateValue, noOfDecimal);
                }
                else
                {
                    if (dataType == "System.DateTime")
                    {
                        if (fieldType == "Time")
                        {
                            try
                            {
                                TimeSpan time = value.ToTime();
                                // A zero span shows as empty. "hh" is the hours component, so days
                                // are dropped: 1 day 2 hours shows "02:00".
                                labelText = time != TimeSpan.Zero ? time.ToString("hh\\:mm") : string.Empty;
                                return labelText;
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            try
                            {
                                DateTime d1 = value.ToDateTime();
                                // MinValue is treated as no date. The '/' in the pattern is the
                                // culture's date separator, so not every culture prints a slash.
                                labelText = d1 != DateTime.MinValue ? d1.ToString("dd/MM/yyyy") : string.Empty;
                                return labelText;
                            }
                            catch
                            {
                            }
                        }
                    }
                    else
                    {
                        if (fieldType == "Date")
                        {
                            try
                            {
                                DateTime d1 = value.ToDateTime();
                                labelText = d1 != DateTime.MinValue ? d1.ToString("dd/MM/yyyy") : string.Empty;
                                return labelText;
                            }
                            catch
                            {
                            }
                        }
                        else if (fieldType == "Numeric")
                        {
                            try
                            {
                                // Prints the parsed number in invariant form with no grouping or
                                // fixed places, so "1234.50" becomes "1234.5".
                                labelText = value.ToDouble().ToString(CultureInfo.InvariantCulture);
                                return labelText;
                            }
                            catch
                            {
                            }
                        }
                        else if (fieldType == "DropDown" || fieldType == "ParentChild" || fieldType == "AutoComplete" ||
                                 fieldType == "SmartSearch")
                        {
                            try
                            {
                                DataView dvPop = dvData;
                                // dvPop is the caller's view, so the filter stays set on dvData
                                // after return. Each call replaces it rather than adding to it.
                                // The DESC of the first row whose CODE matches the trimmed value
                                // is used.
                                dvPop.RowFilter = "CODE ='" + value.ToTrim() + "'";
                                if (dvPop.Count > 0)
                                {
                                    labelText = dvPop[0].Row["DESC"].ToTrim();
                                    return labelText;
                                }
                            }
                            catch
                            {
                            }
                        }
                        else if (fieldType == "Dollar")
                        {
                            try
                            {
                                double dollarValue = value.ToDouble();
                                // Rounds to two places, then groups thousands: 1234.567 gives
                                // "1,234.57".
                                labelText = ReturnDecimal(Math.Round(dollarValue, 2), 2);
                                return labelText;
                            }
                            catch
                            {
                            }
                        }
                        else if ((fieldType == "ReadOnly" || fieldType == "Calculate") && alignment == "RIGHT")
                        {
                            try
                            {
                                double doubleValue = value.ToDouble();
                                labelText = ReturnDecimal(Math.Round(doubleValue, 2), 2);
                                return labelText;
                            }
                            catch
                            {
                            }
                        }
                        else if (dataType == "System.Double" && !string.IsNullOrEmpty(value))
                        {
                            try
                            {
                                string[] fields = {"LEVEL", "TO", "FROM"};
                                double doubleValue = value.ToDouble();
                                bool formatNoDecimal = false;
                                foreach (string field in fields)
                                {
                                    // The match is a substring test, so names such as TOTAL_AMOUNT
                                    // or FROM_DATE also set the flag.
                                    if (columnName.Contains(field)) formatNoDecimal = true;
                                }

                                labelText = string.Format("{0:0.00}", formatNoDecimal ? doubleValue : Math.Round(doubleValue, 2));
                                return labelText;
                            }
                            catch
                            {
                            }
                        }
                        else if (fieldType == "CheckBox")
                        {
                            try
                            {
                                labelText = value.ToBoolean() ? "Yes" : "No";
                                return labelText;
                            }
                            catch
                            {
                            }
                        }
                    }

                    //Default all other string type to text
                    labelText = value.Trim();
                }
            }
            return labelText;
        }

        /// <summary>
        /// CST, DEP and SEC map to a code column name, or to a display label when type equals Desc
        /// under EqualsIngoreCase. For example, CST with any other type gives COST_CENTRE_CODE.
        /// Empty or unknown categories give an empty string.
        /// </summary>
        public static string GetApprovalCategory(string category, string type)
        {
            if (!string.IsNullOrEmpty(category))
            {
                category = category.ToTrimUp();
                switch (category)
                {
                    case "CST":
                        if (!type.EqualsIngoreCase("Desc")) return "COST_CENTRE_CODE";
                        return "Cost Centre";
                    case "DEP":
                        if (!type.EqualsIngoreCase("Desc")) return "DEPARTMENT_CODE";
                        return "Department";
                    case "SEC":
                        if (!type.EqualsIngoreCase("Desc")) return "SECTION_CODE";
                        return "Section";
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Collects the Name of every FieldAttribute on every public property. A property with no
        /// attribute adds nothing, and duplicate names are kept. GetProperties does not promise
        /// declaration order.
        /// </summary>
        public static List<string> GetColumns(Type type)
        {
            var columns = new List<string>();

            PropertyInfo[] propertyInfos = type.GetProperties();
            foreach (PropertyInfo propertyInfo in propertyInfos)
            {
                System.Attribute[] attrs = System.Attribute.GetCustomAttributes(propertyInfo, typeof (FieldAttribute));
                columns.AddRange(attrs.Select(t => ((FieldAttribute) t).Name));
            }

            return columns;
        }


        /// <summary>
        /// Return TRUE if the group type is EXPENSE
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsExpense(string value)
        {
            return value.EqualsIngoreCase("EXPENSE");
        }


        /// <summary>
        /// Return the max limit based on the digit
        /// </summary>
        /// <param name="digit"></param>
        /// <returns></returns>
        public static long ReturnMaxLimit(int digit)
        {
            // Builds a string of digit nines and parses it, so 5 gives 99999. Zero digits throws
            // FormatException, and more than 18 overflows Int64.
            return Convert.ToInt64(new string('9', digit));
        }


        /// <summary>
        /// Return the start of the financial year
        /// </summary>
        /// <param name="loginPeriod"></param>
        /// <param name="financialYearStartMonth"></param>
        /// <returns></returns>
        public static DateTime ReturnFinancialYearFrom(string loginPeriod, int financialYearStartMonth)
        {
            var fromDate = DateTime.MinValue;
            if (!string.IsNullOrEmpty(loginPeriod))
            {
                // loginPeriod must start with yyyyMM. A string shorter than six characters makes
                // Substring throw.
                string year = loginPeriod.Substring(0, 4);
                string month = loginPeriod.Substring(4, 2);
                if (financialYearStartMonth < 1) financialYearStartMonth = 1;
                if (!string.IsNullOrEmpty(year) && !string.IsNullOrEmpty(month))
                {
                    // A login month before the start month belongs to a year that began last
                    // calendar year. Period 202403 with start month 7 gives 2023-07-01, and 202408
                    // gives 2024-07-01. A start month above 12 throws in the constructor.
                    fromDate = month.ToInt() < financialYearStartMonth
                                   ? new DateTime(year.ToInt() - 1, financialYearStartMonth, 1)
                                   : new DateTime(year.ToInt(), financialYearStartMonth, 1);
                }
            }

            return fromDate;
        }


        /// <summary>
        /// Return the end of the financial year
        /// </summary>
        /// <param name="fromDate"></param>
        /// <returns></returns>
        public static DateTime ReturnFinancialYearTo(DateTime fromDate)
        {
            if (fromDate != DateTime.MinValue)
            {
                // Adding a year and stepping back one month lands in the final month, and the day
                // is then set to its last day. For example, 2023-07-01 gives 2024-06-30.
                DateTime toDate = fromDate.AddYears(1).AddMonths(-1);
                int lastDay = DateTime.DaysInMonth(toDate.Year, toDate.Month);
                return new DateTime(toDate.Year, toDate.Month, lastDay);
            }

            return DateTime.MinValue;
        }
    }
}
