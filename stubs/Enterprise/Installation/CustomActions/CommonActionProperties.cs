// Stand-in for the maker's platform (Enterprise.Installation.CustomActions): the properties every deferred step receives.
using System;
using System.Globalization;
using Enterprise.Common.DatabaseAccess;

namespace Enterprise.Installation.CustomActions
{
    public class CommonActionProperties
    {
        public InstallationMode InstallationMode { get; set; }

        public string InstallationPath { get; set; }

        public string DataPath { get; set; }

        public string TempFolder { get; set; }

        public CultureInfo Culture { get; set; }

        public bool IsServiceInstalled { get; set; }

        public bool IsPatch { get; set; }

        public Version InstallingVersion { get; set; }

        public Version PreviousInstalledVersion { get; set; }

        public ServiceAccount ServiceAccount { get; set; }

        public string SqlServer { get; set; }

        public string DatabaseName { get; set; }

        public string SqlAdditionalConnectionParameters { get; set; }

        public string FailoverServerName { get; set; }

        public ConnectionParameters DatabaseConnectionParameters { get; set; }

        public Actions.SqlConnectionData ConnectionDataForDatabaseCreation { get; set; }
    }
}
