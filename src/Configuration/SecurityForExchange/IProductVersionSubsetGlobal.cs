/*
 * Exposes a read-only product version as a plain string.
 */
namespace Configuration.SecurityForExchange
{
    public interface IProductVersionSubsetGlobal
    {
        string ProductVersion { get; }
    }
}
