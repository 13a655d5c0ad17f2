/*
 * Maps LOG_WEATHER rows keyed by ID; the constructor only hands both constants to BaseEntity, and
 * no columns are declared.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of LOG_WEATHER.
    /// </summary>
    public class WeatherEntity : BaseEntity
    {
        private const string _table = "LOG_WEATHER";
        private const string _key = "ID";

        public WeatherEntity() : base(_table, _key) { }
    }
}
