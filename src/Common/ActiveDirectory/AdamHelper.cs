/*
 * Returns the current user's domain name, read from the process environment.
 */
using System;

namespace Common.ActiveDirectory
{
    public static class AdamHelper
    {
        public static string GetDcName() => Environment.UserDomainName;
    }
}
