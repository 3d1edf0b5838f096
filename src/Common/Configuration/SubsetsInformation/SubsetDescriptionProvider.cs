using System;
using System.Collections.Generic;
using Enterprise.Configuration.SubsetTraits;

namespace Common.Configuration.SubsetsInformation
{
    public sealed class SubsetDescriptionProvider : ISubsetDescriptionProvider
    {
        public IEnumerable<SubsetDescription> WhereHasTrait<TTrait>() => throw new NotImplementedException();
    }
}
