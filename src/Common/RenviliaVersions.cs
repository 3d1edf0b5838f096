using System;

namespace Common
{
    public static class RenviliaVersions
    {
        public static Version Renvilia80Cf1 => new Version(8, 0, 1, 0);
    }
}
