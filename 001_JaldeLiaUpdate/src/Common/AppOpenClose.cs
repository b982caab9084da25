/*
 * Finds, stops and starts the program named by UpdateConfigInfo.Instance.StartupProgram,
 * identifying it by process name plus the exact executable path under the application base
 * directory. The static constructor derives both names once, so IsRun, Kill and Run all check the
 * same path.
 */
using System;
using System.Diagnostics;
using JaldeLia.Update.Models;

namespace JaldeLia.Update.Common
{
    public class AppOpenClose
    {
        private static string programName;
        private static string fullProgramName;

        /// <summary>
        /// Runs once before first use. For "App.exe" it gives programName "App" and fullProgramName
        /// base directory + "App.exe", because GetProcessesByName expects a name without extension.
        /// Only a lowercase ".exe" suffix is stripped.
        /// </summary>
        static AppOpenClose()
        {
            string appName = UpdateConfigInfo.Instance.StartupProgram;
            if (appName.EndsWith(".exe"))
            {
                appName = appName.Substring(0, appName.Length - 4);
            }
            programName = appName;
            fullProgramName = string.Format("{0}{1}.exe", AppDomain.CurrentDomain.BaseDirectory, programName);
        }

        /// <summary>
        /// A same-named process started from another folder does not count, because its main module
        /// path must equal fullProgramName exactly.
        /// </summary>
        public static bool IsRun()
        {
            Process[] ps = Process.GetProcessesByName(programName);
            foreach (Process p in ps)
            {
                if (p.MainModule.FileName == fullProgramName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when no matching process exists. It stops at the first match that throws or
        /// is still running after 5 seconds and returns false, leaving any later matches untouched.
        /// </summary>
        public static bool Kill()
        {
            bool isKill = true;
            Process[] ps = Process.GetProcessesByName(programName);
            foreach (Process p in ps)
            {
                if (p.MainModule.FileName == fullProgramName)
                {
                    try
                    {
                        p.Kill();
                        isKill = p.WaitForExit(5000);
                        if (!isKill)
                        {
                            break;
                        }
                    }
                    catch
                    {
                        isKill = false;
                        break;
                    }
                }
            }
            return isKill;
        }

        /// <summary>
        /// Starts the program only if its executable exists; a failure to start is caught and not
        /// reported.
        /// </summary>
        public static void Run()
        {
            try
            {
                if (System.IO.File.Exists(fullProgramName))
                {
                    Process.Start(fullProgramName);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
