/*
 * Contract for asking about a server package by its namespace.
 */
namespace RENSAVIO.Common.Service.Package
{
    public interface IPackageService
    {
        PackageVersion GetVersion(string packageNamespace);
        bool IsInstalled(string packageNamespace);
    }
}
