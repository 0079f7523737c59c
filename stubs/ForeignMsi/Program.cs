// Stand-in for Windows Installer running an MSI outside of the suite: it holds the
// Windows Installer mutex while the given program runs. Mono's named mutexes are seen
// only inside the process that made them, so the program runs in this process.
using System;
using System.Threading;

namespace ForeignMsi
{
    static class Program
    {
        static int Main(string[] args)
        {
            using (Mutex msiExecute = new Mutex(true, "Global\\_MSIExecute"))
            {
                int exitCode = AppDomain.CurrentDomain.ExecuteAssembly(args[0]);
                msiExecute.ReleaseMutex();
                return exitCode;
            }
        }
    }
}
