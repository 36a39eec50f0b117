/*
 * Two file-system helpers: one overwrites a file's bytes with random data for a number of passes
 * before deleting it, and the other creates a directory whose access rule lets everyone read,
 * write and delete inside it.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using RENSAVIO.Common.Service.Logging;

namespace RENSAVIO.Common.Util
{
  public static class IoHelper
  {
    public static void Shred(string filePath, int passes = 20)
    {
      LogService.Debug($"Shredding file - Shred count: {passes}, File Path: '{filePath}'");
      var data = new byte[2048];
      var r = new Random();
      // Each pass reopens the file with no sharing and rewrites its full length from offset zero
      // in 2048-byte chunks; a 5000-byte file gets writes of 2048, 2048 and 904 bytes. With zero
      // passes the file is only deleted.
      for (var i = 0; i < passes; i++) {
        using (var f = File.Open(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) {
          var a = 0;
          f.Seek(0, SeekOrigin.Begin);
          while (a < f.Length) {
            r.NextBytes(data);
            var b = Math.Min((int) f.Length - a, data.Length);
            f.Write(data, 0, b);
            a += b;
          }
        }
      }

      File.Delete(filePath);
    }

    public static void CreatePublicReadWriteDirectory(string dirPath)
    {
      // Create a security descriptor that will provide write permissions to non-admin users
      var security = new DirectorySecurity();
      // WorldSid is the Everyone group. The container and object inherit flags give files and
      // subdirectories created later the same allow rule.
      var everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
      security.AddAccessRule(
        new FileSystemAccessRule(everyone,
          FileSystemRights.ReadData | FileSystemRights.WriteData | FileSystemRights.AppendData | FileSystemRights.ReadExtendedAttributes | FileSystemRights.WriteExtendedAttributes | FileSystemRights.ExecuteFile |
          FileSystemRights.ReadAttributes | FileSystemRights.WriteAttributes | FileSystemRights.Delete | FileSystemRights.ReadPermissions | FileSystemRights.Synchronize,
          InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
          PropagationFlags.None, AccessControlType.Allow));

      Directory.CreateDirectory(dirPath, security);
    }
  }
}
