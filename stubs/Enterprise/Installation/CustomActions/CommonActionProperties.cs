// Stand-in for the maker's platform (Enterprise.Installation.CustomActions): the properties every deferred step receives.
using System;
using System.Globalization;
using System.Runtime.Serialization;
using Enterprise.Common.DatabaseAccess;

namespace Enterprise.Installation.CustomActions
{
    [DataContract]
    public class CommonActionProperties
    {
        [DataMember]
        public InstallationMode InstallationMode { get; set; }

        [DataMember]
        public string InstallationPath { get; set; }

        [DataMember]
        public string DataPath { get; set; }

        [DataMember]
        public string TempFolder { get; set; }

        public CultureInfo Culture { get; set; }

        [DataMember(Name = "Culture")]
        private string CultureName
        {
            get => Culture?.Name;
            set => Culture = value == null ? null : new CultureInfo(value);
        }

        [DataMember]
        public bool IsServiceInstalled { get; set; }

        [DataMember]
        public bool IsPatch { get; set; }

        [DataMember]
        public Version InstallingVersion { get; set; }

        [DataMember]
        public Version PreviousInstalledVersion { get; set; }

        [DataMember]
        public ServiceAccount ServiceAccount { get; set; }

        [DataMember]
        public string SqlServer { get; set; }

        [DataMember]
        public string DatabaseName { get; set; }

        [DataMember]
        public string SqlAdditionalConnectionParameters { get; set; }

        [DataMember]
        public string FailoverServerName { get; set; }

        [DataMember]
        public ConnectionParameters DatabaseConnectionParameters { get; set; }

        [DataMember]
        public Actions.SqlConnectionData ConnectionDataForDatabaseCreation { get; set; }
    }
}
