using System;
using System.Diagnostics;
using System.Windows.Forms;

using Ivi.ConfigServer;
using Ivi.ConfigServer.Interop;
using Agilent.TMToolkit;
using Agilent.TMFramework.InstrumentIO.Configuration;
using Agilent.TMFramework.InternalUtils.WinForms;

namespace Agilent.TMToolkit.Apps
{
    /// <summary>
    /// Startup order matters: options and configuration are loaded, the single-instance check runs,
    /// the task center is shown, and only then does the command line select things in the main
    /// window.
    /// </summary>
    static class InstrumentExplorerProgram
    {
        #region File-scope variables

        static readonly string[] s_argList =
        {
            "/SelectIvi",
            "/SelectIOLibrary",
            "/SelectTestMonitor",
            "/SelectSICL",
            "/SelectVISAServerSideSharedOnly",
            "/SelectVISAServerSideExclusive",
            "/SelectIVIServerHostedSharedOnly",
            "/SelectIVIServerHostedExclusive"
        };

        #endregion

        [STAThread]
        static void Main(string[] args)
        {
            // The same index is used by all three argument loops, and the first loop moves it
            // forward by hand.
            int iI;

            // Get any IE options.
            InstrumentExplorerOptions options = InstrumentExplorerOptions.Load();

            for (iI = 0; iI < args.Length; ++iI)
            {
                // Check whether the specified alternate configuration file exists.
                if (String.Equals(args[iI], "/alt", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Check whether they specified the alt config file name.
                    if (++iI == args.Length || args[iI].Length == 0 || args[iI][0] == '/' || args[iI][0] == '-')
                    {
                        MessageBox.Show(TMToolkitApps.InstrumentExplorer_ErrorMissingConfigurationFile, InstrumentExplorerUI.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // Check whether the alternate configuration file exists.
                    if (!System.IO.File.Exists(args[iI]))
                    {
                        MessageBox.Show(String.Format(TMToolkitApps.InstrumentExplorer_ErrorConfigurationFileNotFoundFmt, args[iI]), InstrumentExplorerUI.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // Build the alternate configuration file info.
                    options.AlternateConfigFileName = args[iI];
                    // The file from the command line wins over the saved registry choice. These
                    // options are never saved here, so the registry keeps its old value.
                    options.UseAlternateConfigFile = true;
                }
            }

            // Load the configuration from the default or alternative file location.
            Configuration defaultConfiguration = null;

            if (options.UseAlternateConfigFile)
            {
                defaultConfiguration = Configuration.FromConfigFile(options.AlternateConfigFileName);
            }
            else
            {
                // Get the default configuration.
                defaultConfiguration = Configuration.FromDefaultLocation();
            }

            // Check whether an instance of IE is already running.
            // We check for $INSTRUMENT_EXPLORER v1.5 and v2.1.
            MutexWrapper ieApplicationMutex = new MutexWrapper("{2E55828D-7E3F-4134-BE72-2D6A1A328C27}");
            MutexWrapper ieMutex = new MutexWrapper("Agilent_App_InstrumentExplorer");

            // The tool counts as already running if either name exists, so one instance stops a
            // second copy whichever name that copy checks.
            if (!ieApplicationMutex.CreatedNew || !ieMutex.CreatedNew)
            {
                // A previous instance is running already.  See if we can find and show it.
                bool res = SingleInstanceHelper.ShowPreviousInstance(InstrumentExplorerUI.ProductName);

                // If we didn't find a previous instance OR we did find one but it doesn't respond then 
                // assume that a previous application crashed and the mutex was abandoned rather than deleted.
                if (!res)
                {
                    // The first handles are closed before the same names are created again.
                    // Otherwise this process would still hold them itself and CreatedNew would
                    // stay false.
                    ieApplicationMutex.Close();
                    ieMutex.Close();
                    // The names must match those used above. If another live process still holds
                    // either mutex, the checks below fail and this copy exits quietly.
                    ieApplicationMutex = new MutexWrapper("{2E55828D-7E3F-4134-BE72-2D6A1A328C27}");
                    ieMutex = new MutexWrapper("Agilent_App_InstrumentExplorer");

                    // Check whether mutexes were successfully recreated.
                    if (!ieApplicationMutex.CreatedNew || !ieMutex.CreatedNew)
                    {
                        return;
                    }
                }
                else
                {
                    // Exit this instance of IE because we found a previous one.
                    return;
                }
            }

            // The task center controls the recent list loading and so we must create it BEFORE we construct the recent list.
            new TaskCenterUI().Show();

            InstrumentExplorerUI ui = new InstrumentExplorerUI(defaultConfiguration);

            // Select requested I/O library.
            for (iI = 0; iI < args.Length; ++iI)
            {
                string arg = args[iI];

                // A valid local ID is handled by the next loop instead. This loop only matches the
                // fixed switches, ignoring case, and each one that matches selects another layer
                // in turn.
                if (!IviLocalIDResourceValidator.IsValidResourceUserName(arg))
                {
                    // See whether the non-driver, non-session specific commad lines were specified.  They are eqiuvalent to selecting
                    // all driver sessions based on that I/O layer.
                    for (int iArgCheck = 0; iArgCheck < s_argList.Length; ++iArgCheck)
                    {
                        if (System.String.Equals(arg, s_argList[iArgCheck], StringComparison.InvariantCultureIgnoreCase))
                        {
                            // Every entry in s_argList starts with "/Select", so removing 7
                            // characters leaves the layer name, e.g. "/SelectSICL" gives "SICL". A
                            // new entry must keep that prefix.
                            ui.SelectIO(arg.Substring(7), String.Empty);
                            break;
                        }
                    }
                }
            }

            // Switch to the local ID from the command line - even non-driver specific local IDs can show to 
            // other layers via the 'show other installed' command, even with a partial local ID.
            for (iI = 0; iI < args.Length; ++iI)
            {
                string arg = args[iI];

                // This will match up to a wildcard on the name portion of the string - it will always match up to the context at least.
                if (IviLocalIDResourceValidator.IsValidResourceUserName(arg))
                {
                    // Only the first valid local ID is used, and it is applied after any layer
                    // switches.
                    ui.SelectIO(IviResourceValidInfo.LocalIDPrefix, arg);
                    break;
                }
            }

            System.Windows.Forms.Application.Run(ui);

            // Release our mutexes to clean up.  Abandoned mutexes can cause lock ups when other applications use the same mutex name.
            ieApplicationMutex.Close();
            // Both mutexes are held until the main window closes, so the single-instance check
            // covers the whole run.
            ieMutex.Close();
        }
    }
}
