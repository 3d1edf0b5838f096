/*
 * Turns a subset type into the name used in its CN.
 */
using System;

namespace Common.ActiveDirectoryConfigurationStorage
{
    public interface ISubsetNameGetter
    {
        string GetSubsetName(Type subsetType);
    }
}
