/*Cipher Breaker allows the breaking of manual, pre-computer ciphers*/

using System;
using System.Windows.Forms;

namespace Ciphers
{
    /// <summary>
    /// The primary class of Cipher Breaker.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Start-up method for Cipher Breaker.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // An exception in a form's event handler would otherwise go to the thread-exception
            // dialog; this sends it on to the domain handler below.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
            // The handler is attached before the main form runs, so a crash anywhere inside
            // Application.Run still writes its details.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            Application.Run(new FormMain());
            AppDomain.CurrentDomain.UnhandledException -= new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
        } // Main

        /// <summary>
        /// If CB crashes, this method can be used to output the exception details.
        /// </summary>
        /// <param name="sender">An object.</param>
        /// <param name="e">UnhandledExceptionEventArgs.</param>
        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            System.IO.FileNotFoundException fnf;
            System.Exception ex;
            
            // UserAppDataPath creates the folder if it is missing. The file name uses fractions of
            // a second to seven digits, so two crashes in one second get separate files.
            string appData = Application.UserAppDataPath;
            DateTime now = DateTime.Now;
            string path = System.IO.Path.Combine(appData, now.ToString("yyyyMMdd-HHmmss.fffffff") + ".xml");
            string content = "";
            
            if (e.ExceptionObject is System.IO.FileNotFoundException)
            {
                fnf = (System.IO.FileNotFoundException)e.ExceptionObject;
                
                // FusionLog holds assembly binding details, which only this exception type
                // carries.
                content = "Message: " + fnf.Message + "\r\nFile: " + fnf.FileName + "\r\nStack: " + fnf.StackTrace + "\r\nFusionLog: " + fnf.FusionLog;
                System.IO.File.WriteAllText(path, content);
                return;
            }

            // Any exception other than FileNotFoundException ends up here, so ExceptionObject is
            // cast to Exception. Details are written only for the file-missing case above or this
            // general one.
            ex = (System.Exception)e.ExceptionObject;
            
            content = "Message: " + ex.Message + "\r\nSource: " + ex.Source + "\r\nStack: " + ex.StackTrace;
            System.IO.File.WriteAllText(path, content);
        } // CurrentDomain_UnhandledException
    } // Program
} // Ciphers
