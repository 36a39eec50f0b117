/*
 * Holds one package's version parsed from a caret-separated RPC result: version, patch and an
 * optional install date.
 */
using System;

namespace RENSAVIO.Common.Service.Package
{
    public class PackageVersion
    {
        public PackageVersion() { }

        internal PackageVersion(string packageName, string rpcResult)
        {
            RpcResult = rpcResult;
            PackageName = packageName;

            // An empty result leaves every field at its default, so the package reads as not
            // installed.
            if (string.IsNullOrEmpty(rpcResult)) return;

            var strs = rpcResult.Split('^');
            if (strs.Length < 2) throw new Exception("Cannot parse version number RPC result into object: '" + rpcResult + "'");
            // Numbers that fail to parse become 0: '1.5^12' gives version 1.5, patch 12 and
            // installed, while 'x^12' gives version 0 and not installed.
            double.TryParse(strs[0], out var vn);
            VersionNumber = vn;
            IsInstalled = VersionNumber > 0;
            int.TryParse(strs[1], out var pn);
            PatchNumber = pn;
            if (strs.Length > 2) DateInstalled = DateFunctions.FMDateStrToDate(strs[2]);
        }

        public DateTime DateInstalled { get; set; }

        public bool IsInstalled { get; set; }

        public string PackageName { get; set; }

        public int PatchNumber { get; set; }

        public string RpcResult { get; set; }

        public double VersionNumber { get; set; }
    }
}
