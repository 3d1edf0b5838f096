// Stand-in for the maker's platform (Enterprise.Common.Utilities): temporary folders.
using System;

namespace Enterprise.Common.Utilities
{
    public sealed class TemporaryDirectory
    {
        public string Path
        {
            get { throw new NotImplementedException(); }
        }
    }
}
