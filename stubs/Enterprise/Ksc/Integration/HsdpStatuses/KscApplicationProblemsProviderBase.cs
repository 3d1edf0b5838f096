// Stand-in for the maker's platform (Enterprise.Ksc.Integration.HsdpStatuses): application problems reported to KSC.
using System;
using System.Collections.Generic;

namespace Enterprise.Ksc.Integration.HsdpStatuses
{
    public sealed class KscApplicationProblem
    {
        public KscApplicationProblem(Guid id, string description)
        {
            Id = id;
            Description = description;
        }

        public Guid Id { get; }

        public string Description { get; }
    }

    public abstract class KscApplicationProblemsProviderBase
    {
        public abstract IEnumerable<KscApplicationProblem> GetAllPossibleApplicationProblemsForPlugin();
    }
}
