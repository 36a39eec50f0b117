/*
 * Fetches a package's version over RPC and parses it into PackageVersion. Empty output, RPC errors
 * and parse errors are all reported through MessageService.ErrorMessage and turned into a null
 * result.
 */
using RENSAVIO.Common.Service.Message;
using RENSAVIO.Common.VueCentric;
using System;


namespace RENSAVIO.Common.Service.Package
{
    public class DefaultPackageService : IPackageService
    {
        public PackageVersion GetVersion(string packageNamespace)
        {
            try
            {
                var rpcOutput = RpcClient.CallString("BEHUTIL CVERPAT", packageNamespace);
                if (string.IsNullOrEmpty(rpcOutput)) throw new Exception("'BEHUTIL CVERPAT' RPC returned no data");
                return new PackageVersion(packageNamespace, rpcOutput);
            }
            catch (Exception x)
            {
                MessageService.ErrorMessage("Ensure BEHU version 0120.4 is installed", x, "Package Version Lookup - " + packageNamespace);
                return null;
            }
        }

        public bool IsInstalled(string packageNamespace)
        {
            // A failed lookup returns null here, so it counts as not installed.
            var version = GetVersion(packageNamespace);
            return version != null && version.IsInstalled;
        }
    }
}
