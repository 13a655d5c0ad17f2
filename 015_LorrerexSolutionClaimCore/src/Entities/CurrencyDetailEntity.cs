/*
 * Maps one CLM_CURRENCY_DTL row, keyed by ID, to typed properties for a currency code, a date
 * range and an exchange rate. Each setter except Id passes its column name to Set, then stores the
 * value in a backing field.
 */
using System;

namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class CurrencyDetailEntity : BaseEntity
    {
        #region Constant.
        /// <summary>
        /// Both names are passed unchanged to the BaseEntity constructor below.
        /// </summary>
        private const string _table = "CLM_CURRENCY_DTL";
        private const string _key = "ID";
        #endregion

        #region Declaration.
        /// <summary>
        /// The code starts as empty text and the dates and rate start as null, so a new entity
        /// reads a blank code rather than null.
        /// </summary>
        private string _currencyCode = string.Empty;
        private DateTime? _startDate = null;
        private DateTime? _endDate = null;
        private double? _exchangeRate = null;
        #endregion

        #region Property.
        /// <summary>
        /// Id is an auto-property, so assigning it never calls Set, unlike the other columns.
        /// </summary>
        [Misc.Attributes.Field("ID", true, "", 0)]
        public int? Id
        {
            get;
            set;
        }
        [Misc.Attributes.Field("CURRENCY_CODE", true, "", 0)]
        public string CurrencyCode
        {
            get { return _currencyCode; }
            set
            {
                // The name passed to Set repeats the Field attribute's column, so change both
                // together when renaming a column.
                Set("CURRENCY_CODE");
                _currencyCode = value;
            }
        }
        [Misc.Attributes.Field("START_DATE", true, "", 0)]
        public DateTime? StartDate
        {
            get { return _startDate; }
            set
            {
                Set("START_DATE");
                _startDate = value;
            }
        }
        [Misc.Attributes.Field("END_DATE", true, "", 0)]
        public DateTime? EndDate
        {
            get { return _endDate; }
            set
            {
                Set("END_DATE");
                _endDate = value;
            }
        }
        /// <summary>
        /// A nullable double, so an unset rate reads null rather than 0.
        /// </summary>
        [Misc.Attributes.Field("EXCHANGE_RATE", true, "", 0)]
        public double? ExchangeRate
        {
            get { return _exchangeRate; }
            set
            {
                Set("EXCHANGE_RATE");
                _exchangeRate = value;
            }
        }
        #endregion

        #region Constructor.
        public CurrencyDetailEntity() : base(_table, _key)
        {
        }
        #endregion
    }
}
