using System;
using System.Text;

namespace Lorrerex.DataUtil
{
    /// <summary>Value checks and the hex form of stored passwords.</summary>
    public class Misc
    {
        public static bool IsDateTime(object value)
        {
            DateTime d;
            return value != null && DateTime.TryParse(value.ToString(), out d);
        }

        public static bool IsDouble(object value)
        {
            double d;
            return value != null && double.TryParse(value.ToString(), out d);
        }

        public static bool IsInteger(object value)
        {
            int i;
            return value != null && int.TryParse(value.ToString(), out i);
        }

        /// <summary>Rounded up (away from zero) to the given number of decimals.</summary>
        public static double RoundUp(double value, int decimals = 0)
        {
            decimal f = (decimal)Math.Pow(10, decimals);
            return (double)(Math.Sign(value) * Math.Ceiling(Math.Abs((decimal)value) * f) / f);
        }

        /// <summary>Rounded down (toward zero) to the given number of decimals.</summary>
        public static double RoundDown(double value, int decimals)
        {
            decimal f = (decimal)Math.Pow(10, decimals);
            return (double)(Math.Sign(value) * Math.Floor(Math.Abs((decimal)value) * f) / f);
        }

        /// <summary>Rounded to the given number of decimals, halves away from zero.</summary>
        public static double Round(double value, int decimals)
        {
            return (double)Math.Round((decimal)value, decimals, MidpointRounding.AwayFromZero);
        }

        /// <summary>Each character of the text as two hex digits.</summary>
        public static string HexEncrypt(string text)
        {
            var sb = new StringBuilder();
            foreach (byte b in Encoding.Default.GetBytes(text ?? ""))
                sb.Append(b.ToString("X2"));
            return sb.ToString();
        }
    }
}
