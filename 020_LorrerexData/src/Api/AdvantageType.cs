using System.Collections;


namespace Lorrerex.Data.Api
{
    /// <summary>
    /// Lookup tables for Advantage column types, keyed by the type code as a string, so callers
    /// must pass "4" rather than the integer 4. Each instance builds its own copy of both tables.
    /// </summary>
    public class AdvantageType
    {
        #region Variable Declaration

        /// <summary>
        /// This hash table store all the data type of the driver and their corresponding description to be used if require.
        /// </summary>
        private Hashtable hshDataTypeCollections = new Hashtable();
        /// <summary>
        /// The table itself is returned, so callers can add or remove entries and every later
        /// reader of this instance sees the change.
        /// </summary>
        public Hashtable DataTypeCollections { get { return hshDataTypeCollections; } }

        /// <summary>
        /// This hash table store format for all the data type.
        /// </summary>
        private Hashtable hshDataTypeFormat = new Hashtable();
        /// <summary>
        /// Holds the same keys as DataTypeCollections; a code added to one table should also be
        /// added to the other, or a lookup in the other will return null.
        /// </summary>
        public Hashtable DataTypeFormat { get { return hshDataTypeFormat; } }
        #endregion Variable Declaration

        #region Purpose: Contructor.

        /// <summary>
        /// Initialize hass table and store all the possible data type of the driver and also their format that's the way it will be expect.
        /// </summary>
        public AdvantageType()
        {
            //Supported ddodata types
            hshDataTypeCollections.Add("1", "LOGICAL");
            // Codes are not contiguous: 8, 9, 19 and 23 to 25 have no entry, so a lookup on them
            // returns null rather than throwing.
            hshDataTypeCollections.Add("2", "NUMERIC");
            hshDataTypeCollections.Add("3", "DATE");
            hshDataTypeCollections.Add("4", "CHAR");
            hshDataTypeCollections.Add("5", "MEMO");
            hshDataTypeCollections.Add("6", "BLOB");
            // Codes 6 and 7 both map to "BLOB", so mapping a name back to a code is not
            // one-to-one.
            hshDataTypeCollections.Add("7", "BLOB");
            hshDataTypeCollections.Add("10", "DOUBLE");
            hshDataTypeCollections.Add("11", "INTEGER");
            hshDataTypeCollections.Add("12", "SHORT");
            hshDataTypeCollections.Add("13", "TIME");
            hshDataTypeCollections.Add("14", "TIMESTAMP");
            hshDataTypeCollections.Add("15", "AUTOINC");
            hshDataTypeCollections.Add("16", "RAW");
            hshDataTypeCollections.Add("17", "CURDOUBLE");
            hshDataTypeCollections.Add("18", "MONEY");
            hshDataTypeCollections.Add("20", "CICHAR");
            hshDataTypeCollections.Add("21", "ROWVERSION");
            hshDataTypeCollections.Add("22", "MODTIME");
            hshDataTypeCollections.Add("26", "NCHAR");
            hshDataTypeCollections.Add("27", "NVARCHAR");
            hshDataTypeCollections.Add("28", "NMEMO");

            //Initialize the hashtable with all the data types and their corresponding format value.
            hshDataTypeFormat.Add("1", "0");
            hshDataTypeFormat.Add("2", "2");
            hshDataTypeFormat.Add("3", "0");
            hshDataTypeFormat.Add("4", "1");
            hshDataTypeFormat.Add("5", "0");
            hshDataTypeFormat.Add("6", "0");
            hshDataTypeFormat.Add("7", "0");
            hshDataTypeFormat.Add("10", "1");
            hshDataTypeFormat.Add("11", "0");
            hshDataTypeFormat.Add("12", "0");
            hshDataTypeFormat.Add("13", "0");
            hshDataTypeFormat.Add("14", "0");
            hshDataTypeFormat.Add("15", "0");
            hshDataTypeFormat.Add("16", "1");
            hshDataTypeFormat.Add("17", "0");
            hshDataTypeFormat.Add("18", "0");
            hshDataTypeFormat.Add("20", "1");
            hshDataTypeFormat.Add("21", "0");
            hshDataTypeFormat.Add("22", "0");
            hshDataTypeFormat.Add("26", "1");
            hshDataTypeFormat.Add("27", "1");
            hshDataTypeFormat.Add("28", "0");
        }

        #endregion Constructor.
    }
}
