// Stand-in for the maker's platform (Enterprise.Common.Utilities): temporary folders.
using System;
using System.IO;

namespace Enterprise.Common.Utilities
{
    public sealed class TemporaryDirectory
    {
        public TemporaryDirectory()
            => Path = Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

        public string Path { get; }
    }
}
