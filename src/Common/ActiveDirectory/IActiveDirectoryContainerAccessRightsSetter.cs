/*
 * Lets container creation apply access rights to a new container before it is committed.
 */
using Enterprise.Common.ActiveDirectory;

namespace Common.ActiveDirectory
{
    public interface IActiveDirectoryContainerAccessRightsSetter
    {
        void SetContainerAccessRights(IDirectoryEntry directoryEntry);
    }
}
