/*
 * Forwards package version queries to a swappable IPackageService, lazily creating
 * DefaultPackageService. Assigning Instance replaces it without disposing the old one.
 */
namespace RENSAVIO.Common.Service.Package
{
    public static class RPMSPackageService
    {
        private static IPackageService _instance;

        public static IPackageService Instance
        {
            get => _instance ?? (_instance = new DefaultPackageService());
            set => _instance = value;
        }

        public static PackageVersion GetVersion(string packageNamespace) => Instance.GetVersion(packageNamespace);

        public static bool IsInstalled(string packageNamespace) => Instance.IsInstalled(packageNamespace);
    }
}
