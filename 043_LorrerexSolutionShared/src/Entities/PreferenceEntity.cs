/*
 * Ties PreferenceEntity to table CFG_PREFERENCE with key column ID through the BaseEntity
 * constructor and declares no mapped properties.
 */
using System;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of CFG_PREFERENCE.
    /// </summary>
    public class PreferenceEntity : BaseEntity
    {
        private const string _table = "CFG_PREFERENCE";
        private const string _key = "ID";

        public PreferenceEntity() : base(_table, _key) { }
    }
}
