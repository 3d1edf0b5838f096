/*
 * Declares the two application problems the plugin can report, outdated antivirus bases and
 * outdated antispam bases. Each one pairs a fixed Guid with localized text.
 */
using System;
using System.Collections.Generic;
using Enterprise.Common.Localizing;
using Enterprise.Ksc.Integration.HsdpStatuses;

namespace Installation.CustomActions.Actions
{
    public sealed class RenviliaKscApplicationProblemsProvider : KscApplicationProblemsProviderBase
    {
        private readonly IResourceProvider _resourceProvider;

        public RenviliaKscApplicationProblemsProvider(IResourceProvider resourceProvider) => _resourceProvider = resourceProvider;

        /// <summary>
        /// Each call builds a new array and looks up the texts again. The Guids are literals, so a
        /// problem keeps the same id on every call.
        /// </summary>
        public override IEnumerable<KscApplicationProblem> GetAllPossibleApplicationProblemsForPlugin() => new[]
        {
            new KscApplicationProblem(new Guid("5C0D6A3E-8B41-4F27-9E15-2A7D3B6C1F08"), _resourceProvider.GetString_Installer_KscProblemAntivirusBasesOutdated()),
            new KscApplicationProblem(new Guid("A4E19B72-3D58-4C06-B1F3-7E2C9D5A8B14"), _resourceProvider.GetString_Installer_KscProblemAntispamBasesOutdated())
        };
    }
}
