/*
 * Uses the given converter to turn a name and three counter names into statistics schemas. It
 * offers two of them: antivirus and antispam.
 */
using System.Collections.Generic;
using Enterprise.Statistics.Core;
using Enterprise.Statistics.Schema;

namespace Statistics.Schema
{
    public sealed class RenviliaStatisticsSchemaRegistry
    {
        private readonly StatisticsSchemaConverter _converter;

        public RenviliaStatisticsSchemaRegistry(StatisticsSchemaConverter converter)
        {
            _converter = converter;
        }

        /// <summary>
        /// Each read calls the converter again and returns a new two-element array.
        /// </summary>
        public IEnumerable<StatisticsSchema> Schemas => new[]
        {
            _converter.Convert("Antivirus", "ScannedMessages", "InfectedMessages", "DeletedMessages"),
            _converter.Convert("Antispam", "ScannedMessages", "SpamMessages", "BlockedMessages")
        };
    }
}
