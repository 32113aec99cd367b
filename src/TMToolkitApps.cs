using Agilent.TMToolkit.Apps;

namespace Agilent.TMToolkit
{
	/// <summary>
	/// The command-line start's messages, read from the application's strings.
	/// </summary>
	internal class TMToolkitApps
	{
		public static string InstrumentExplorer_ErrorMissingConfigurationFile
		{
			get { return ResMgr.GetString( "InstrumentExplorer_ErrorMissingConfigurationFile" ); }
		}

		public static string InstrumentExplorer_ErrorConfigurationFileNotFoundFmt
		{
			get { return ResMgr.GetString( "InstrumentExplorer_ErrorConfigurationFileNotFoundFmt" ); }
		}
	}
}
