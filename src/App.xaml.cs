/*
 * Allows only one running copy by taking a system-wide named mutex, shutting down when that name
 * is already held. Startup adds the Lib folder to assembly probing, hooks a handler that logs
 * unhandled exceptions, and maps the -debug and -showwindow switches before the normal WPF startup
 * runs.
 */
using System;
using System.Windows;
using System.Threading;
using System.Windows.Resources;
using FoneSign.Class;
using System.Windows.Markup;

namespace FoneSign
{
    public partial class App : Application
    {
        public static bool bShowWindow = false;
        
        /// <summary>
        /// Kept in a field so the mutex stays referenced, and its name taken, for the whole life of
        /// the first instance.
        /// </summary>
        private Mutex mutex;
        
        public App()
        {
            const string MutexName = "SollaNo.FoneSign";
            
            bool aIsNewInstance = false;
            mutex = new Mutex(true, MutexName, out aIsNewInstance);

            // False when another process created the mutex first, so this copy exits.
            if (!aIsNewInstance)
            {
                Shutdown();
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            AppDomain.CurrentDomain.AppendPrivatePath("Lib");
            AppDomain.CurrentDomain.UnhandledException += new System.UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);


            if (e != null)
            {
                foreach (string arg in e.Args)
                {
                    switch (arg)
                    {
                        case "-debug":
                            DebugWriter.DebugOn();
                            break;
                        case "-showwindow":
                            bShowWindow = true;
                            break;

                    }
                }
            }

            base.OnStartup(e);

        }

        private void CurrentDomain_UnhandledException(object sender, System.UnhandledExceptionEventArgs e)
        {
            // Makes the same call as the -debug switch before the exception text is written.
            DebugWriter.DebugOn();
            DebugWriter.WriteLog("Exception : " + e.ExceptionObject.ToString());
        }

    }
}
