/*
 * Finds javaw processes whose main window title matches one fixed string exactly, either to report
 * whether one is running or to kill every match. A process without a main window has an empty
 * title and never matches, and errors from Kill are not caught, so they reach the caller.
 */
using System;
using System.Diagnostics;

namespace SolriFen.Helpers
{
    public class RuntimeCheck
    {
        public static bool checkJavaAppRun()
        {
            Process[] localByName = Process.GetProcessesByName("javaw");

            foreach (Process process in localByName)
            {
                if (process.MainWindowTitle.Equals("Утилита обмена DM.Мобильная торговля")) 
                {
                    return true;
                }
            }
            return false;
        }
        public static void KillProcesses()
        {
            Process[] localByName = Process.GetProcessesByName("javaw");

            foreach (Process process in localByName)
            {
                if (process.MainWindowTitle.Equals("Утилита обмена DM.Мобильная торговля"))
                {
                    process.Kill();
                }
            }
        }
    }
}
