/*
 * Tests the command-line start by calling the entry type's Main, found by its full name through
 * reflection, with argument arrays, then inspecting the main window it opens. Start closes every
 * form that is shown, runs the inspect callback only on the main window and returns what Ui.Run
 * recorded of the dialogs. The last test starts the built program under mono as separate processes
 * to check the lock file kept by MutexWrapper.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Agilent.TMToolkit.Apps;
using Ivi.ConfigServer;
using Ivi.ConfigServer.Interop;
using Xunit;
using static MainFormTests;

/// <summary>The command-line start (InstrumentExplorer.exe).</summary>
public class ProgramTests
{
	private static readonly Type s_program = typeof( MainForm ).Assembly.GetType( "Agilent.TMToolkit.Apps.InstrumentExplorerProgram" );

	/// <summary>Runs the program's Main; the inspect callback sees the activated main window before it closes.</summary>
	private static System.Collections.Generic.List<string> Start( Action<MainForm> inspect, params string[] args )
	{
		// The cast to object keeps the array whole, so Main receives it as its single argument.
		return Ui.Run( () => Ui.Call( s_program, "Main", (object) args ), f =>
		{
			// Only the main window is activated and inspected; every form, including warnings, is
			// closed so Main can return.
			if ( f is MainForm )
			{
				Ui.Call( f, "OnActivated", EventArgs.Empty );
				inspect( (MainForm) f );
			}
			f.Close();
		} );
	}

	private static string Selected( MainForm form )
	{
		return Explorer( form ).TreeView.SelectedNode.Text;
	}

	[Fact]
	public void StartOpensTheStoreOfTheOptionsWithTheTaskCenter()
	{
		using ( Sandbox sandbox = new Sandbox() )
		{
			string alternate = Path.Combine( sandbox.Folder, "alt.xml" );
			new IviConfigStore().Serialize( alternate );
			InstrumentExplorerOptions options = new InstrumentExplorerOptions();
			// The alternate is named but not chosen, so start opens the master while the Task
			// Center still lists both.
			options.AlternateConfigFileName = alternate;
			options.Save();
			string location = null;
			object[] stores = null;
			var shown = Start( form =>
			{
				location = Explorer( form ).CurrentStoreLocation;
				// The Task Center is not among the forms Start recorded, so it is looked up among
				// the open forms.
				foreach ( Form f in Application.OpenForms )
				{
					if ( f.Text == "Task Center" )
					{
						ListBox list = (ListBox) f.Controls[ 0 ];
						stores = new object[ list.Items.Count ];
						list.Items.CopyTo( stores, 0 );
					}
				}
			} );
			Assert.Equal( new[] { "Instrument Explorer" }, shown );
			Assert.Equal( sandbox.Master, location );
			Assert.Equal( new object[] { "Master store: " + sandbox.Master, "Alternate file: " + alternate }, stores );

			options.UseAlternateConfigFile = true;
			options.Save();
			Start( form => location = Explorer( form ).CurrentStoreLocation );
			Assert.Equal( alternate, location );

			// Options that cannot be read fall back to the master store.
			sandbox.SaveUnreadableOptions();
			Start( form => location = Explorer( form ).CurrentStoreLocation );
			Assert.Equal( sandbox.Master, location );
		}
	}

	[Fact]
	public void AltOpensTheNamedFileAndKeepsTheOptions()
	{
		using ( Sandbox sandbox = new Sandbox() )
		{
			string alternate = Path.Combine( sandbox.Folder, "alt.xml" );
			new IviConfigStore().Serialize( alternate );
			string location = null;
			// A name that starts with '/' reads as a switch, so the file is named relative to the sandbox.
			Directory.SetCurrentDirectory( sandbox.Folder );
			Start( form => location = Explorer( form ).CurrentStoreLocation, "/ALT", "alt.xml" );
			// The location is kept exactly as given on the command line, the switch is matched
			// without regard to case, and the saved options are left unchanged.
			Assert.Equal( "alt.xml", location );
			Assert.False( InstrumentExplorerOptions.Load().UseAlternateConfigFile );

			// The switch with no file after it, or followed by another switch, gets the same
			// message; a named file that does not exist gets its own.
			Assert.Equal( new[] { "Instrument Explorer: The /alt switch must be followed by the name of a configuration file." }, Start( null, "/alt" ) );
			Assert.Equal( new[] { "Instrument Explorer: The /alt switch must be followed by the name of a configuration file." }, Start( null, "/alt", "/SelectIvi" ) );
			Assert.Equal( new[] { "Instrument Explorer: The configuration file 'missing.xml' was not found." }, Start( null, "/alt", "missing.xml" ) );
		}
	}

	[Fact]
	public void SwitchesAndLocalIDsSelectANode()
	{
		using ( new Sandbox() )
		{
			// Each case is the expected selected node followed by the arguments; the cases expect
			// a lone IVI switch to select MyDmm and SICL to select BenchDmm, a descriptor to match
			// in any case or by a trailing star, an unknown descriptor to select its interface,
			// and the first of two IDs to win.
			string[][] cases =
			{
				new[] { "MyDmm", "/selectivi" }, new[] { "MyDmm", "/SelectIVIServerHostedExclusive" },
				new[] { "BenchDmm", "/SelectSICL" }, new[] { "PowerSupply", "/SelectIvi", "gpib0::5::instr" },
				new[] { "BenchDmm", "GPIB0::*" }, new[] { "GPIB0", "GPIB0::99::INSTR" }, new[] { "MyDmm", "mydmm" },
				new[] { "FunctionGenerator", "/SelectIOLibrary", "USB0::0x1234::0x5678::SN001::INSTR", "GPIB0" }
			};
			foreach ( string[] c in cases )
			{
				string selected = null;
				string details = null;
				Start( form =>
				{
					selected = Selected( form );
					details = Ui.Get<TextBox>( form, "m_detailsTextBox" ).Lines[ 0 ];
				}, System.Linq.Enumerable.ToArray( System.Linq.Enumerable.Skip( c, 1 ) ) );
				Assert.Equal( c[ 0 ], selected );
				// The first details line must end with the selected node's name.
				Assert.EndsWith( c[ 0 ], details );
			}
		}
	}

	[Fact]
	public void LocalIDsAreToldFromSwitchesAndFiles()
	{
		// Names, interfaces, full descriptors and ones ending in a star must count as local IDs;
		// empty text, switches, paths, file names and malformed forms must not.
		foreach ( string id in new[] { "MyDmm", "GPIB0", "GPIB0::22::INSTR", "GPIB0::*", "USB0::0x1234::SN1::INSTR", "ASRL1::INST*" } )
		{
			Assert.True( IviLocalIDResourceValidator.IsValidResourceUserName( id ), id );
		}
		foreach ( string other in new[] { "", "/SelectIvi", "-x", "store.xml", "/tmp/store", @"C:\store", "a:b", "1abc", "GPIB0::", "*" } )
		{
			Assert.False( IviLocalIDResourceValidator.IsValidResourceUserName( other ), other );
		}
	}

	[Fact]
	public void ASecondStartEndsWhileTheFirstRuns()
	{
		using ( new Sandbox() )
		{
			string exe = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "InstrumentExplorer.exe" );
			Process first = Process.Start( "mono", "\"" + exe + "\"" );
			// Waiting until the lock file holds the first process's id makes sure the first
			// instance owns the lock before the second starts; at most 200 waits of 100 ms.
			string lockFile = Path.Combine( Path.GetTempPath(), "MutexWrapper", "Agilent_App_InstrumentExplorer.lock" );
			for ( int i = 0; i < 200 && !( File.Exists( lockFile ) && File.ReadAllText( lockFile ) == first.Id.ToString() ); ++i )
			{
				Thread.Sleep( 100 );
			}
			Process second = Process.Start( "mono", "\"" + exe + "\"" );
			// The second start must end within 20 seconds while the first keeps running.
			Assert.True( second.WaitForExit( 20000 ) );
			Assert.False( first.HasExited );

			first.Kill();
			first.WaitForExit();
			// Killing the first leaves its lock file behind, but MutexWrapper counts a file whose
			// process is gone as free, so the third start takes the lock and is still running
			// after five seconds.
			Process third = Process.Start( "mono", "\"" + exe + "\"" );
			Assert.False( third.WaitForExit( 5000 ) );
			third.Kill();
			third.WaitForExit();
		}
	}
}
