// Stand-in for Active Directory: the directory kept in the LDIF file named by RENVILIA_DIRECTORY, and its LDAP filters.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Enterprise.Common.ActiveDirectory
{
    internal sealed class LdifEntry
    {
        public string Dn;

        public readonly Dictionary<string, List<string>> Attributes = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        public void Add(string name, string value)
        {
            if (!Attributes.TryGetValue(name, out var values))
            {
                Attributes[name] = values = new List<string>();
            }
            values.Add(value);
        }

        /// <summary>
        /// objectCategory here returns the objectClass values, whereas Active Directory holds the
        /// distinguished name of a schema class.
        /// </summary>
        public IEnumerable<string> Values(string name)
            => Attributes.TryGetValue(name, out var values) ? values
            : LdifDirectory.Ignore.Equals(name, "distinguishedName") ? new[] { Dn }
            : LdifDirectory.Ignore.Equals(name, "name") ? Values("cn")
            : LdifDirectory.Ignore.Equals(name, "objectCategory") ? Values("objectClass")
            : new string[0];
    }

    internal sealed class LdifDirectory
    {
        internal static readonly StringComparer Ignore = StringComparer.OrdinalIgnoreCase;
        private static string _text;
        private static LdifDirectory _current;

        public readonly List<LdifEntry> Entries = new List<LdifEntry>();

        public static string FilePath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("RENVILIA_DIRECTORY");
                return File.Exists(path) ? path : null;
            }
        }

        public string Domain => Entries.First(e => e.Values("objectClass").Contains("domainDNS", Ignore)).Dn;

        public static LdifDirectory Load()
        {
            var text = FilePath == null ? null : File.ReadAllText(FilePath);
            if (text != null && text != _text)
            {
                _current = new LdifDirectory();
                LdifEntry entry = null;
                foreach (var line in text.Replace("\r", "").Split('\n'))
                {
                    var colon = line.IndexOf(':');
                    if (colon < 0)
                    {
                        entry = null;
                    }
                    else if (entry == null)
                    {
                        _current.Entries.Add(entry = new LdifEntry { Dn = line.Substring(colon + 1).Trim() });
                    }
                    else
                    {
                        entry.Add(line.Substring(0, colon), line.Substring(colon + 1).Trim());
                    }
                }
                _text = text;
            }
            return text == null ? null : _current;
        }

        public void Save() => File.WriteAllText(FilePath, _text = string.Concat(Entries.Select(e =>
            "dn: " + e.Dn + "\n" + string.Concat(e.Attributes.SelectMany(a => a.Value.Select(v => a.Key + ": " + v + "\n"))) + "\n")));

        /// <summary>
        /// RootDSE is rebuilt on every call with only the default and configuration naming
        /// contexts; a directory server's RootDSE publishes many more attributes.
        /// </summary>
        public LdifEntry Get(string dn)
        {
            if (!Ignore.Equals(dn, "RootDSE"))
            {
                return Entries.FirstOrDefault(e => Ignore.Equals(e.Dn, dn));
            }
            var rootDse = new LdifEntry { Dn = dn };
            rootDse.Add("defaultNamingContext", Domain);
            rootDse.Add("configurationNamingContext", "CN=Configuration," + Domain);
            return rootDse;
        }

        public IEnumerable<LdifEntry> Search(string baseDn, string filter)
            => Entries.Where(e => IsUnder(e.Dn, baseDn) && Matches(e, filter, 0, out _)).ToArray();

        public static bool IsUnder(string dn, string ancestorDn)
            => Ignore.Equals(dn, ancestorDn) || dn.EndsWith("," + ancestorDn, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// Groups are followed only through member values, transitively. Active Directory's token
        /// groups also include the primary group from primaryGroupID, which is ignored here.
        /// </summary>
        public IEnumerable<string> SidWithGroupSids(string sid)
        {
            var dns = Entries.Where(e => e.Values("objectSid").Contains(sid, Ignore)).Select(e => e.Dn).ToList();
            for (var i = 0; i < dns.Count; i++)
            {
                dns.AddRange(Entries.Where(g => g.Values("member").Contains(dns[i], Ignore)).Select(g => g.Dn).Except(dns, Ignore).ToArray());
            }
            return new[] { sid }.Concat(dns.Skip(1).SelectMany(dn => Get(dn).Values("objectSid")));
        }

        /// <summary>
        /// Only &amp;, | and ! with equality items are parsed, matched case-insensitively with * as
        /// a wildcard. LDAP's &gt;=, &lt;=, ~= and backslash escapes are not handled.
        /// </summary>
        private static bool Matches(LdifEntry entry, string filter, int start, out int end)
        {
            var op = filter[start + 1];
            bool result = op == '&';
            end = start + 2;
            if (op == '&' || op == '|' || op == '!')
            {
                while (filter[end] == '(')
                {
                    var matches = Matches(entry, filter, end, out end);
                    result = op == '&' ? result && matches : op == '|' ? result || matches : !matches;
                }
            }
            else
            {
                end = filter.IndexOf(')', start);
                var item = filter.Substring(start + 1, end - start - 1).Split(new[] { '=' }, 2);
                var pattern = "^" + Regex.Escape(item[1]).Replace(@"\*", ".*") + "$";
                result = entry.Values(item[0]).Any(value => Regex.IsMatch(value, pattern, RegexOptions.IgnoreCase));
            }
            end++;
            return result;
        }
    }
}
