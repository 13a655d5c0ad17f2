/*
 * Holds one database model string, which defaults to empty and can be set by the constructor or
 * the property.
 */
namespace Lorrerex.Data.Api
{
    public class DbSchema
    {
        private string sDBModel = string.Empty;
        public string DBModel { get { return sDBModel; } set { sDBModel = value; } }

        public DbSchema()
        {

        }

        public DbSchema(string sDBModel)
        {
            DBModel = sDBModel;
        }

    }
}
