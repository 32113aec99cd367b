/*
 * Drives the Find command and checks how the main window looks while a find runs and after it
 * ends, reaching private controls by field name through Ui.Get. A handler on the explorer's
 * ProgressUpdate event samples the progress control at every update, so a test can compare the
 * whole run of percentages, bar values and status texts. The cancel test instead queues a Cancel
 * click from inside that handler. Each test runs inside a Sandbox and opens the window with
 * MainFormTests.Open, imported through the static using.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Agilent.TMToolkit.Apps;
using Xunit;
using static MainFormTests;

/// <summary>Finding instruments: progress, cancel, identification, VISA missing.</summary>
public class FindTests
{
	/// <summary>True while the window is set up for a find: progress shown, commands off, Cancel on.</summary>
	private static bool Finding( MainForm form )
	{
		// The progress control is looked up on every call and may be null; null counts as not
		// finding, and Restored requires it to be null once the find ends.
		Control progress = Ui.Get<Control>( form, "m_progressControl" );
		return progress != null && progress.Visible && !Ui.Get<Panel>( form, "m_detailsTitlePanel" ).Visible
			&& !Ui.Get<MenuItem>( form, "m_fileSaveMenuItem" ).Enabled && !Ui.Get<MenuItem>( form, "m_toolsFindMenuItem" ).Enabled
			&& !Ui.Get<ToolBarButton>( form, "m_openToolBarButton" ).Enabled && !Ui.Get<ToolBarButton>( form, "m_addInstrumentToolBarButton" ).Enabled
			&& Ui.Get<MenuItem>( form, "m_toolsCancelFindMenuItem" ).Enabled && Ui.Get<ToolBarButton>( form, "m_cancelFindToolBarButton" ).Enabled;
	}

	/// <summary>
	/// Counterpart to Finding: the progress control is gone, both detail panels show again, Save
	/// and Find are enabled and Cancel is disabled.
	/// </summary>
	private static bool Restored( MainForm form )
	{
		return Ui.Get<Control>( form, "m_progressControl" ) == null && Ui.Get<Panel>( form, "m_detailsTitlePanel" ).Visible
			&& Ui.Get<Panel>( form, "m_detailsTextPanel" ).Visible && Ui.Get<MenuItem>( form, "m_fileSaveMenuItem" ).Enabled
			&& Ui.Get<ToolBarButton>( form, "m_findToolBarButton" ).Enabled && !Ui.Get<ToolBarButton>( form, "m_cancelFindToolBarButton" ).Enabled;
	}

	[Fact]
	public void FindAddsAndIdentifiesNewInstruments()
	{
		using ( new Sandbox() )
		{
			MainForm form = Open();
			List<string> progress = new List<string>();
			// The handler reads the controls at the moment of each update, so each entry records
			// the window's state while the find is still running.
			Explorer( form ).ProgressUpdate += ( sender, e ) =>
			{
				Control control = Ui.Get<Control>( form, "m_progressControl" );
				// Each entry holds the percent, the bar value, whether Finding holds, then the
				// status text; matching percent and bar value show the bar follows the event.
				progress.Add( e.PercentComplete + " " + Ui.Get<ProgressBar>( control, "m_progressBar" ).Value + " " + Finding( form ) + " " + Ui.Get<TextBox>( control, "m_textBox" ).Text );
			};
			Click( form, "m_toolsFindMenuItem" );
			// Four resources are looked for, so that phase moves in 25 percent steps; only
			// GPIB0::7 and ASRL1 are identified, so identification moves in 50 percent steps.
			Assert.Equal( new[]
			{
				"25 25 True Looking for GPIB0::22::INSTR", "50 50 True Looking for GPIB0::7::INSTR",
				"75 75 True Looking for USB0::0x1234::0x5678::SN001::INSTR", "100 100 True Looking for ASRL1::INSTR",
				"50 50 True Identifying GPIB0::7::INSTR", "100 100 True Identifying ASRL1::INSTR"
			}, progress );
			Assert.True( Restored( form ) );
			Assert.True( Explorer( form ).IsModified );
			// The sandbox store's three assets plus the two identified resources give five.
			Assert.Equal( 5, Explorer( form ).ConfigStore.HardwareAssets.Count );
			// The test expects a found node's text to be its descriptor with the colons written as
			// underscores, filed under its interface node.
			Assert.Equal( "GPIB0", Node( form, "GPIB0_7_INSTR" ).Parent.Text );
			Explorer( form ).TreeView.SelectedNode = Node( form, "ASRL1_INSTR" );
			Assert.Equal( "ASRL1", Explorer( form ).TreeView.SelectedNode.Parent.Text );
			Assert.Contains( "Identification: EXAMPLE INSTRUMENTS,CNT400,MY004,1.00", Ui.Get<TextBox>( form, "m_detailsTextBox" ).Lines );
		}
	}

	[Fact]
	public void CancelStopsTheFind()
	{
		using ( new Sandbox() )
		{
			MainForm form = Open();
			Explorer( form ).ProgressUpdate += ( sender, e ) =>
			{
				if ( e.PercentComplete == 75 )
				{
					// BeginInvoke queues the click to run on the UI thread after the handler
					// returns, at 75 percent, after the third resource and before ASRL1 is looked
					// for.
					form.BeginInvoke( (MethodInvoker) delegate { ClickToolBar( form, "m_cancelFindToolBarButton" ); } );
				}
			};
			ClickToolBar( form, "m_findToolBarButton" );
			Assert.True( Restored( form ) );
			// Three sandbox assets plus GPIB0::7, the only new resource reached before the cancel.
			Assert.Equal( 4, Explorer( form ).ConfigStore.HardwareAssets.Count );
			Explorer( form ).TreeView.SelectedNode = Node( form, "GPIB0_7_INSTR" );
			// An empty identification line shows the cancel came before the identify phase.
			Assert.Contains( "Identification: ", Ui.Get<TextBox>( form, "m_detailsTextBox" ).Lines );
			Assert.Null( Node( form, "ASRL1_INSTR" ) );
		}
	}

	[Fact]
	public void FindWithoutVisaWarns()
	{
		using ( new Sandbox() )
		{
			MainForm form = Open();
			// The test expects VISA to count as missing once this variable is cleared; the find is
			// then started from the first item of the root node's context menu.
			Environment.SetEnvironmentVariable( "VISA_INSTRUMENTS", null );
			var shown = Ui.Run( () => Explorer( form ).CreateContextMenu( Explorer( form ).TreeView.Nodes[ 0 ] ).MenuItems[ 0 ].PerformClick(), Ui.Close( DialogResult.OK ) );
			Assert.Contains( "VISA is not installed", Assert.Single( shown ) );
			Assert.True( Restored( form ) );
		}
	}
}
