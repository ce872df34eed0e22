using System;
using System.Globalization;
using System.IO;
using System.Windows.Browser;
using Xunit;
using SilverlightHost;

namespace ProjectTests
{
    // The apps started from the start by the host stand-in (stubs/SilverlightHost), each in its own application domain
    // whose configuration is the app's ServiceReferences.ClientConfig.
    public class AppTests
    {
        static string RepoFile(string relative)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Planner.sln")))
                dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, relative);
        }

        // ElbeNo's Page builds the planner from its XAML; the planner's constructor fails on this runtime, and App's
        // UnhandledException handler reports the error to the page as one JavaScript Error through Eval.
        [Fact]
        public void ElbeNoReportsAnUnhandledErrorToThePageThroughEval()
        {
            Host app = Host.CreateInDomain(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ElbeNo.dll"),
                RepoFile("ElbeNo/src/ElbeNo/ServiceReferences.ClientConfig"));
            try
            {
                string[] evals = app.Get(h => new System.Collections.Generic.List<string>(HtmlPage.Window.Evaluated).ToArray());
                string eval = Assert.Single(evals);
                Assert.StartsWith("throw new Error(\"Unhandled Error in Silverlight 2 Application ", eval);
                Assert.EndsWith("\");", eval);
                Assert.DoesNotContain("\n", eval);
                Assert.DoesNotContain("\"", eval.Substring(17, eval.Length - 20));
            }
            finally
            {
                Host.Unload(app);
            }
        }

        // The job type label shown in PopupDetail: codes 0-3 are named, others show as themselves, no parameter shows nothing.
        [Fact]
        public void FormatterNamesJobTypesOnlyWithAParameter()
        {
            var f = new PlannerTypeConverters.Formatter();
            Assert.Equal("Replace Tires", f.Convert(3, typeof(string), "Type", CultureInfo.InvariantCulture));
            Assert.Equal("7", f.Convert(7, typeof(string), "Type", CultureInfo.InvariantCulture));
            Assert.Equal("", f.Convert(3, typeof(string), null, CultureInfo.InvariantCulture));
        }
    }
}
