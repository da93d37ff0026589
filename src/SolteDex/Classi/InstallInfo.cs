/*
 * Reports which WebView2 runtime is available. WebView2Install.GetInfo asks
 * CoreWebView2Environment for the installed browser version string and wraps it in an InstallInfo,
 * which classifies it as a channel, a plain runtime or not installed.
 */
using System;
using Microsoft.Web.WebView2.Core;

namespace SolteDex.Classi
{
    public class InstallInfo
    {
        public InstallInfo(string version)
        {
            Version = version;
        }

        public string Version { get; }

        public InstallType InstallType
        {
            get
            {
                // The checks run in order dev, beta, canary, and each is a case-sensitive
                // substring test, so a version containing both "dev" and "beta" reports Dev. Any
                // other non-empty string means WebView2, and an empty string means NotInstalled.
                if (Version.Contains("dev"))
                    return InstallType.EdgeChromiumDev;

                if (Version.Contains("beta"))
                    return InstallType.EdgeChromiumBeta;

                if (Version.Contains("canary"))
                    return InstallType.EdgeChromiumCanary;

                if (!String.IsNullOrEmpty(Version))
                    return InstallType.WebView2;

                return InstallType.NotInstalled;
            }
            set
            {
                InstallType = value;
            }
        }
    }

    public static class WebView2Install
    {
        public static InstallInfo GetInfo()
        {

            var webView2Version = GetWebView2Version();
            var installInfo = new InstallInfo(webView2Version);

            return installInfo;
        }

        private static string GetWebView2Version()
        {
            try
            {
                // Passing null looks up the runtime installed on the machine rather than one in a
                // given folder.
                return CoreWebView2Environment.GetAvailableBrowserVersionString(null);
            }
            catch (Exception)
            {
                // Any lookup failure, such as no runtime present, becomes an empty string, which
                // InstallInfo reports as NotInstalled.
                return "";
            }
        }
    }
}
