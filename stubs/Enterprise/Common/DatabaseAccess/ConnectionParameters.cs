// Stand-in for the maker's platform (Enterprise.Common.DatabaseAccess): connection and query parameters.
namespace Enterprise.Common.DatabaseAccess
{
    [System.Serializable]
    public sealed class ConnectionParameters
    {
        public ConnectionParameters(string serverName, string databaseName, string additionalParameters)
        {
            ServerName = serverName;
            DatabaseName = databaseName;
            AdditionalParameters = additionalParameters;
        }

        public string ServerName { get; }

        public string DatabaseName { get; }

        public string AdditionalParameters { get; }
    }

    public sealed class SqlParameterData
    {
        public SqlParameterData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public object Value { get; }
    }
}
