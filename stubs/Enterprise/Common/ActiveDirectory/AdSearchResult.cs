// Stand-in for the maker's platform (Enterprise.Common.ActiveDirectory): directory objects, properties and search results.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;

namespace Enterprise.Common.ActiveDirectory
{
    public sealed class ActiveDirectoryObjectInfo
    {
        public ActiveDirectoryObjectInfo(SecurityIdentifier securityIdentifier, string distinguishedName)
        {
            SecurityIdentifier = securityIdentifier;
            DistinguishedName = distinguishedName;
        }

        public SecurityIdentifier SecurityIdentifier { get; }

        public string DistinguishedName { get; }
    }

    public sealed class AdSearchResult
    {
        public AdSearchResult(Dictionary<string, AdPropertyValue[]>[] items) => Items = items;

        public Dictionary<string, AdPropertyValue[]>[] Items { get; }
    }

    public sealed class AdPropertyCollection
    {
        private readonly Func<string, IEnumerable<string>> _values;

        public AdPropertyCollection(Func<string, IEnumerable<string>> values) => _values = values;

        public AdProperty this[string propertyName] => new AdProperty(_values(propertyName).Select(value => new AdPropertyValue(value)).ToArray());
    }

    public sealed class AdProperty
    {
        public AdProperty(IEnumerable<AdPropertyValue> values) => Values = values;

        public IEnumerable<AdPropertyValue> Values { get; }
    }

    public sealed class AdPropertyValue
    {
        private readonly string _value;

        public AdPropertyValue(string value) => _value = value;

        public string GetString() => _value;

        public Guid GetGuid() => new Guid(_value);
    }
}
