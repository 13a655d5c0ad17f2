namespace Lorrerex.DataUtil
{
    /// <summary>Short-named conversions; a value that does not convert gives the type's default.</summary>
    public class ConvertIt
    {
        public static int ToInt(object value)
        {
            return ConvertUtil.ConvertObjToInt(value);
        }
    }
}
