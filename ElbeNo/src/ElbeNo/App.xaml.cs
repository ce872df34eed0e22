/*
 * Bootstraps the Silverlight application: the constructor wires the startup, exit and
 * unhandled-exception handlers, startup shows a Page as the root visual, and unhandled exceptions
 * outside a debugger are marked handled and rethrown as a JavaScript error in the host page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using System.Diagnostics;
using System.Windows.Threading;

namespace ElbeNo
{
    public partial class App : Application
    {
        public App()
        {
            this.Startup += this.Application_Startup;
            this.Exit += this.Application_Exit;
            this.UnhandledException += this.Application_UnhandledException;
            InitializeComponent();
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            this.RootVisual = new Page();
        }


        private void Application_Exit(object sender, EventArgs e)
        {
        }

        private void Application_UnhandledException(object sender,ApplicationUnhandledExceptionEventArgs e)
        {
            // With a debugger attached the exception is left unhandled so the debugger sees it.
            if (!Debugger.IsAttached)
            {
                e.Handled = true;
                Deployment.Current.Dispatcher.BeginInvoke(delegate { ReportErrorToDOM(e); });
            }
        }
        private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
        {
            try
            {                
                string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
                // Doubling backslashes and swapping double quotes keeps the text inside the
                // JavaScript string literal; CRLF is replaced first, so one line break becomes one
                // \n.
                errorMsg = errorMsg.Replace("\\", "\\\\").Replace('"', '\'').Replace("\r\n", @"\n").Replace("\r", @"\n").Replace("\n", @"\n");
                HtmlPage.Window.Eval("throw new Error(\"Unhandled Error in Silverlight 2 Application " + errorMsg + "\");");
            }
            catch (Exception)
            {
            }
        }
    }
}
