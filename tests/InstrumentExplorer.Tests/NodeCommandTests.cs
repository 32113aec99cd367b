/*
 * Tests the commands on instrument nodes and the window's other dialogs: driver session wizard,
 * Interactive IO, About, help and the error report. Where the window starts another program, the
 * test puts in its place a shell script made by Recorder that writes its arguments to a file, then
 * polls for that file with WaitFor. The script relies on /bin/sh and chmod, so these tests need a
 * Unix-like host.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Agilent.TMFramework.InternalUtils.WinForms;
using Agilent.TMToolkit.Apps;
using Ivi.ConfigServer.Interop;
using Xunit;
using static MainFormTests;

/// <summary>Instrument node commands and the dialogs: driver session wizard, Interactive IO, About, Help, error report.</summary>
public class NodeCommandTests
{
	/// <summary>A program that writes the arguments it was started with to the returned file.</summary>
	private static string Recorder( string script )
	{
		// The script writes its arguments to script + ".out"; that file appears only after the
		// started program has run.
		File.WriteAllText( script, "#!/bin/sh\necho \"$@\" > \"" + script + ".out\"\n" );
		Process.Start( "chmod", "+x \"" + script + "\"" ).WaitForExit();
		return script + ".out";
	}

	/// <summary>
	/// Polls up to 100 times every 100 ms, about ten seconds, then waits 200 ms more so the writing
	/// can finish; if the file never appears, ReadAllText throws and fails the test.
	/// </summary>
	private static string WaitFor( string file )
	{
		for ( int i = 0; i < 100 && !File.Exists( file ); ++i )
		{
			Thread.Sleep( 100 );
		}
		Thread.Sleep( 200 );
		return File.ReadAllText( file ).Trim();
	}

	[Fact]
	public void DriverSessionWizardAddsASessionAndLogicalName()
	{
		using ( Sandbox sandbox = new Sandbox() )
		{
			MainForm form = Open();
			// Running a find first puts GPIB0::7::INSTR into the tree as a found node.
			ClickToolBar( form, "m_findToolBarButton" );
			ContextMenu menu = Explorer( form ).CreateContextMenu( Node( form, "GPIB0_7_INSTR" ) );
			string[] items = new string[ menu.MenuItems.Count ];
			for ( int i = 0; i < items.Length; ++i )
			{
				items[ i ] = menu.MenuItems[ i ].Text;
			}
			Assert.Equal( new[] { "Create Driver Session...", "Interactive IO", "Delete", "Rename" }, items );

			string identification = null;
			// The first wizard is only inspected: the control whose text starts with
			// Identification holds the instrument's reply, and Cancel adds nothing, so the store
			// keeps its single driver session.
			Ui.Run( () => menu.MenuItems[ 0 ].PerformClick(), f =>
			{
				foreach ( Control c in f.Controls )
				{
					identification = c.Text.StartsWith( "Identification" ) ? c.Text : identification;
				}
				Ui.Find( f, "Cancel" ).PerformClick();
			} );
			Assert.Equal( "Identification: EXAMPLE INSTRUMENTS,PSU200,MY002,2.10", identification );
			Assert.Single( Explorer( form ).ConfigStore.DriverSessions );

			// Finish with only a logical name brings a warning; the wizard then reopens, and with
			// SaveOnCompletion checked and a session name given it finishes and saves.
			var shown = Ui.Run( () => menu.MenuItems[ 0 ].PerformClick(),
				Ui.Fill( "Finish", "LogicalName", "Psu" ), Ui.Close( DialogResult.OK ),
				f =>
				{
					( (CheckBox) f.Controls.Find( "SaveOnCompletion", true )[ 0 ] ).Checked = true;
					Ui.Fill( "Finish", "SessionName", "PsuSession" )( f );
				} );
			Assert.Equal( new[] { "New Driver Session", "New Driver Session: Enter a logical name and a driver session name.", "New Driver Session" }, shown );
			Assert.Equal( "GPIB0_7_INSTR", Node( form, "Psu" ).Parent.Text );
			IviConfigStore saved = new IviConfigStore();
			saved.Deserialize( sandbox.Master );
			// Reading the master from disk shows the save took place and that the new logical name
			// reaches the found descriptor through its session.
			Assert.Equal( "GPIB0::7::INSTR", saved.LogicalNames.Find( n => n.Name == "Psu" ).Session.HardwareAsset.IOResourceDescriptor );
			Assert.False( Explorer( form ).IsModified );
		}
	}

	[Fact]
	public void InteractiveIOStartsWithTheResourceDescriptor()
	{
		using ( Sandbox sandbox = new Sandbox() )
		{
			MainForm form = Open();
			// m_assemblyPath is the folder Interactive IO is started from; pointing it at the
			// sandbox runs the recorder instead, which must receive the instrument's descriptor.
			FieldInfo folder = typeof( MainForm ).GetField( "m_assemblyPath", BindingFlags.NonPublic | BindingFlags.Instance );
			folder.SetValue( form, sandbox.Folder );
			string output = Recorder( Path.Combine( sandbox.Folder, "InteractiveIO.exe" ) );
			Explorer( form ).CreateContextMenu( Node( form, "BenchDmm" ) ).MenuItems[ 1 ].PerformClick();
			Assert.Equal( "GPIB0::22::INSTR", WaitFor( output ) );

			// With no program in that folder the failure appears as an Error Report, and the
			// window stays open.
			folder.SetValue( form, Path.Combine( sandbox.Folder, "missing" ) );
			var shown = Ui.Run( () => Explorer( form ).CreateContextMenu( Node( form, "BenchDmm" ) ).MenuItems[ 1 ].PerformClick(), Ui.Close( DialogResult.OK ) );
			Assert.Equal( new[] { "Error Report" }, shown );
			Assert.True( form.Visible );
		}
	}

	[Fact]
	public void AboutShowsTitleTextVersionAndPicture()
	{
		using ( new Sandbox() )
		{
			MainForm form = Open();
			string about = null;
			Ui.Run( () => Click( form, "m_aboutMenuItem" ), f =>
			{
				AboutBoxForm box = (AboutBoxForm) f;
				// VersionInfo comes back with the Version prefix its setter adds, which the
				// expected string repeats.
				about = box.Text + "|" + box.AboutText + "|" + box.VersionInfo + "|" + box.PictureBox.Image.Width;
				f.Close();
			} );
			Assert.Equal( "About Instrument Explorer|Explores and edits the instrument configuration store: hardware assets, driver sessions and logical names.|Version "
				+ typeof( MainForm ).Assembly.GetName().Version + "|120", about );
		}
	}

	[Fact]
	public void HelpTopicsShowsTheHelpFileNamedAfterTheProgram()
	{
		using ( Sandbox sandbox = new Sandbox() )
		{
			MainForm form = Open();
			string viewer = Path.Combine( sandbox.Folder, "viewer" );
			string output = Recorder( viewer );
			// The test expects the window to start the program named by this variable, passing the
			// help file path as its argument.
			Environment.SetEnvironmentVariable( "MONO_HELP_VIEWER", viewer );
			Click( form, "m_helpTopicsMenuItem" );
			string helpFile = WaitFor( output );
			Assert.EndsWith( "/InstrumentExplorer.chm", helpFile );
			Assert.True( File.Exists( helpFile ), helpFile );
		}
	}

	[Fact]
	public void AnUncaughtExceptionIsReportedAndEndsTheProgram()
	{
		using ( new Sandbox() )
		{
			// Without activation no options are loaded, so the options button fails inside the toolbar handler.
			MainForm form = new MainForm();
			form.Show();
			string report = null;
			Ui.Run( () => ClickToolBar( form, "m_optionsToolBarButton" ), f =>
			{
				// Controls[1] is the address label, the second control ErrorReporterForm adds.
				report = f.Controls.Find( "Report", true )[ 0 ].Text + "|" + f.Controls[ 1 ].Text;
				f.Close();
			} );
			// One pass of the message queue lets the program finish ending before the window's
			// visibility is checked.
			Application.DoEvents();
			Assert.Contains( "Exception: System.NullReferenceException", report );
			Assert.Contains( "at Agilent.TMToolkit.Apps.OptionsDialog", report );
			Assert.EndsWith( "Toolkit:TMToolkit_ErrorReport@errors.example", report );
			Assert.False( form.Visible );
			Ui.Run( RunMain,
				f =>
				{
					// The next paint of the main window fails inside its message loop.
					bool thrown = false;
					// The flag makes only the first paint throw, so later repaints raise no
					// further reports.
					f.Paint += delegate
					{
						if ( !thrown )
						{
							thrown = true;
							throw new InvalidOperationException( "boom" );
						}
					};
					f.Invalidate();
				},
				f =>
				{
					report = f.Controls.Find( "Report", true )[ 0 ].Text;
					f.Close();
				} );
			// The report text follows ErrorReporter's layout: product, exception type and message
			// lines first.
			Assert.StartsWith( "Product: Instrument Explorer\r\nException: System.InvalidOperationException\r\nMessage: boom", report );
			Assert.Empty( Application.OpenForms );
		}
	}
}
