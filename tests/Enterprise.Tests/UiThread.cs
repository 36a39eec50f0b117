using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// Runs a static job method on managed thread 1 of a fresh process, as the host runs components:
    /// the suite binds its session and UI work to thread 1, which a test runner never offers.
    /// </summary>
    public static class UiThread
    {
        public static void Run(Action job)
        {
            var psi = new ProcessStartInfo("mono", $"\"{new Uri(typeof(UiThread).Assembly.CodeBase).LocalPath}\" \"{job.Method.DeclaringType.AssemblyQualifiedName}\" {job.Method.Name}")
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            // One process at a time: jobs started together from parallel test classes could fail to
            // open the X display.
            lock (typeof(UiThread))
            using (var p = Process.Start(psi))
            {
                var output = p.StandardOutput.ReadToEndAsync();
                var errors = p.StandardError.ReadToEnd();
                p.WaitForExit();
                Assert.True(p.ExitCode == 0, output.Result + errors);
            }
        }

        /// <summary>Pumps the job's messages until done holds, ten seconds at most.</summary>
        public static void Pump(Func<bool> done)
        {
            for (var until = DateTime.Now.AddSeconds(10); !done() && DateTime.Now < until; System.Threading.Thread.Sleep(10))
                System.Windows.Forms.Application.DoEvents();
            Assert.True(done());
        }

        public static int Main(string[] args)
        {
            try
            {
                Type.GetType(args[0], true).GetMethod(args[1], BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, null);
                return 0;
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
                return 1;
            }
            finally
            {
                // As the host does at exit: disposes its windows with the components on them,
                // commits a user of handle 0, so the components let go of the session, and the
                // components' disposal releases the host objects.
                foreach (var form in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().ToList())
                    form.Dispose();
                ((CIA_CSS.CSS_SessionClass)new CIA_CSS.CSS_ServerClass().Session).Close();
                RENSAVIO.Common.VCInit.ReleaseAll();
            }
        }
    }
}
