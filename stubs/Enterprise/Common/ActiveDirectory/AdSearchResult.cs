// Stand-in for the maker's platform (Enterprise.Common.ActiveDirectory): directory objects, properties and search results.
using System;
using System.Collections.Generic;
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
        public AdSearchResult(Dictionary<string, AdPropertyValue[]>[] items)
        {
            Items = items;
        }

        public Dictionary<string, AdPropertyValue[]>[] Items { get; }
    }

    public sealed class AdPropertyCollection
    {
        public AdProperty this[string propertyName]
        {
            get { throw new NotImplementedException(); }
        }
    }

    public sealed class AdProperty
    {
        public AdProperty(IEnumerable<AdPropertyValue> values)
        {
            Values = values;
        }

        public IEnumerable<AdPropertyValue> Values { get; }
    }

    public sealed class AdPropertyValue
    {
        public string GetString()
        {
            throw new NotImplementedException();
        }

        public Guid GetGuid()
        {
            throw new NotImplementedException();
        }
    }
}
