/*
 * Tests the main window's work on the configuration store by calling menu items and toolbar
 * handlers directly and answering each dialog they open through callbacks passed to Ui.Run. The
 * internal static helpers at the top are shared: the other test classes import them through a
 * static using. Private fields and handlers are reached by their names through Ui.Get and Ui.Call,
 * so renaming one in MainForm breaks these tests even though nothing fails to compile. Each test
 * works inside a Sandbox whose Master file is the store loaded by default; the asserts expect it
 * to hold three hardware assets and one logical name.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Agilent.TMFramework.InstrumentIO.Configuration;
using Agilent.TMToolkit.Apps;
using Ivi.ConfigServer.Interop;
using Xunit;

/// <summary>The main window's store jobs: start, open, save, exit, details, delete, rename, add, options.</summary>
public class MainFormTests
{
	/// <summary>
	/// OnActivated is called directly so the options and store are loaded before the test touches
	/// the window; the uncaught-exception test in NodeCommandTests skips this call to leave the
	/// options unloaded.
	/// </summary>
	internal static MainForm Open()
	{
		MainForm form = new MainForm();
		form.Show();
		Ui.Call( form, "OnActivated", EventArgs.Empty );
		return form;
	}

	/// <summary>
	/// Runs MainForm.Main as a new process would: no main window owns its warnings yet, and the exception
	/// handlers and the quit message it leaves behind are gone afterwards.
	/// </summary>
	internal static void RunMain()
	{
		// ExceptionHandlers is a private nested type, so it and its members are reached through
		// reflection.
		Type handlers = typeof( MainForm ).GetNestedType( "ExceptionHandlers", System.Reflection.BindingFlags.NonPublic );
		// Setting the static OwnerWindow to null drops any window an earlier test left as owner of
		// the program's warnings.
		handlers.GetProperty( "OwnerWindow" ).SetValue( null, null );
		try
		{
			// Main runs the message loop and returns once its window closes, so callers hand
			// RunMain to Ui.Run with a callback that closes the window.
			Ui.Call( typeof( MainForm ), "Main" );
		}
		finally
		{
			// Main subscribes these static handlers; delegates built from the same static method
			// compare equal, so these removals undo that subscription and later tests do not send
			// exceptions to them.
			Application.ThreadException -= (System.Threading.ThreadExceptionEventHandler) Delegate.CreateDelegate( typeof( System.Threading.ThreadExceptionEventHandler ), handlers.GetMethod( "ThreadException" ) );
			AppDomain.CurrentDomain.UnhandledException -= (UnhandledExceptionEventHandler) Delegate.CreateDelegate( typeof( UnhandledExceptionEventHandler ), handlers.GetMethod( "AppDomainUnhandledException" ) );
			// One pass of the message queue here clears what Main's loop left pending before the
			// next test starts a loop of its own.
			Application.DoEvents();
		}
	}

	internal static InstrumentExplorer Explorer( MainForm form )
	{
		// The explorer is the component holding the tree and the store; most asserts go through it
		// rather than through the form.
		return Ui.Get<InstrumentExplorer>( form, "m_instrumentExplorer" );
	}

	internal static void Click( MainForm form, string menuItem )
	{
		// PerformClick raises the item's Click event, so the handler runs at once on the test
		// thread.
		Ui.Get<MenuItem>( form, menuItem ).PerformClick();
	}

	internal static void ClickToolBar( MainForm form, string button )
	{
		// ToolBarButton has no PerformClick, so the form's toolbar handler is called with a click
		// event naming the button; the sender is passed as null.
		Ui.Call( form, "ToolBarButtonClickHandler", null, new ToolBarButtonClickEventArgs( Ui.Get<ToolBarButton>( form, button ) ) );
	}

	/// <summary>
	/// Searches below the root store node for the first node whose text matches exactly; the root
	/// itself is never compared, and null means no node matched.
	/// </summary>
	internal static TreeNode Node( MainForm form, string text )
	{
		foreach ( TreeNode node in Explorer( form ).TreeView.Nodes[ 0 ].Nodes )
		{
			TreeNode n = FindText( node, text );
			if ( n != null )
			{
				return n;
			}
		}
		return null;
	}

	/// <summary>
	/// Pre-order search: a node is checked before its children, so with repeated texts the match
	/// nearest the top of the earliest branch wins.
	/// </summary>
	private static TreeNode FindText( TreeNode node, string text )
	{
		if ( node.Text == text )
		{
			return node;
		}
		foreach ( TreeNode child in node.Nodes )
		{
			TreeNode n = FindText( child, text );
			if ( n != null )
			{
				return n;
			}
		}
		return null;
	}

	/// <summary>
	/// Reads a store file apart from the window, to check what was actually written to disk rather
	/// than what is held in memory.
	/// </summary>
	private static IviConfigStore Load( string file )
	{
		IviConfigStore store = new IviConfigStore();
		store.Deserialize( file );
		return store;
	}

	[Fact]
	public void MainStartNeedsTheConfigurationServer()
	{
		using ( Sandbox sandbox = new Sandbox() )
		{
			string root = null;
			Ui.Run( RunMain, f =>
			{
				Ui.Call( f, "OnActivated", EventArgs.Empty );
				// Joins the root node's text, the parent of MyDmm and the first menu caption; the
				// expected value shows the root is labeled with the master store path and MyDmm
				// sits under BenchDmm.
				root = Explorer( (MainForm) f ).TreeView.Nodes[ 0 ].Text + "/" + Node( (MainForm) f, "MyDmm" ).Parent.Text + "/" + ( (MainForm) f ).Menu.MenuItems[ 0 ].Text;
				f.Close();
			} );
			Assert.Equal( sandbox.Master + "/BenchDmm/&File", root );

			// With the master store file deleted, start must show exactly one warning and then
			// leave no form open.
			File.Delete( sandbox.Master );
			var shown = Ui.Run( RunMain, Ui.Close( DialogResult.OK ) );
			Assert.Contains( "configuration server is not installed", Assert.Single( shown ) );
			Assert.Empty( Application.OpenForms );
		}
	}

	[Fact]
	public void StartupOpensTheAlternateFileFromTheOptions()
	{
		using ( Sandbox sandbox = new Sandbox() )
		{
			string alternate = Path.Combine( sandbox.Folder, "alt.xml" );
			// The alternate is the master minus its first asset, BenchDmm, and with no logical
			// names, so BenchDmm's absence proves which file was loaded.
			IviConfigStore store = Load( sandbox.Master );
			store.HardwareAssets.RemoveAt( 0 );
			store.LogicalNames.Clear();
			store.Serialize( alternate );
			InstrumentExplorerOptions options = new InstrumentExplorerOptions();
			options.UseAlternateConfigFile = true;
			options.AlternateConfigFileName = alternate;
			options.Save();
			MainForm form = Open();
			Assert.Equal( alternate, Explorer( form ).CurrentStoreLocation );
			Assert.Null( Node( form, "BenchDmm" ) );

			// With the alternate file deleted, activation must warn with a message naming that
			// file and still leave the window shown.
			File.Delete( alternate );
			form = new MainForm();
			form.Show();
			// OnActivated runs inside Ui.Run because here it opens the warning that the handler
			// closes.
			var shown = Ui.Run( () => Ui.Call( form, "OnActivated", EventArgs.Empty ), Ui.Close( DialogResult.OK ) );
			Assert.Contains( alternate, Assert.Single( shown ) );
			Assert.True( form.Visible );

			// Options that cannot be read must fall back to the master store.
			sandbox.SaveUnreadableOptions();
			Assert.Equal( sandbox.Master, Explorer( Open() ).CurrentStoreLocation );
		}
	}

	[Fact]
	public void OpeningAskedFirstWhenModified()
	{
		using ( Sandbox sandbox = new Sandbox() )
		{
			string other = Path.Combine( sandbox.Folder, "other.xml" );
			new IviConfigStore().Serialize( other );
			MainForm form = Open();
			// Ui.File answers the open-file dialog with the path of the empty store.
			Ui.Run( () => Click( form, "m_fileOpenConfigMenuItem" ), Ui.File( other ) );
			Assert.Equal( other, Explorer( form ).CurrentStoreLocation );

			Ui.Run( () => Click( form, "m_toolsAddInstrMenuItem" ), Ui.Fill( "OK", "Name", "Dvm", "IOResourceDescriptor", "GPIB1::3::INSTR" ) );
			// The added instrument marks the store modified, so opening asks first; Cancel keeps
			// the current store and drops the open.
			var shown = Ui.Run( () => ClickToolBar( form, "m_openToolBarButton" ), Ui.Close( DialogResult.Cancel ) );
			Assert.Equal( "Instrument Explorer: The configuration store has been modified. Do you want to save the changes?", Assert.Single( shown ) );
			Assert.Equal( other, Explorer( form ).CurrentStoreLocation );

			// Yes writes the pending change to the current file, other, before the master opens;
			// other started empty, so it now holds only Dvm.
			Ui.Run( () => Click( form, "m_fileOpenMasterConfigMenuItem" ), Ui.Close( DialogResult.Yes ) );
			Assert.Equal( sandbox.Master, Explorer( form ).CurrentStoreLocation );
			Assert.Equal( "Dvm", Assert.Single( Load( other ).HardwareAssets ).Name );

			Ui.Run( () => Click( form, "m_toolsAddInstrMenuItem" ), Ui.Fill( "OK", "Name", "Dvm", "IOResourceDescriptor", "GPIB1::3::INSTR" ) );
			// No discards the instrument added to the master, which is why the master on disk
			// still has its three assets.
			Ui.Run( () => Click( form, "m_fileOpenConfigMenuItem" ), Ui.Close( DialogResult.No ), Ui.File( other ) );
			Assert.Equal( 3, Load( sandbox.Master ).HardwareAssets.Count );
		}
	}

	[Fact]
	public void SavingWritesTheEditedStore()
	{
		using ( Sandbox sandbox = new Sandbox() )
		{
			MainForm form = Open();
			// After the add the store has four assets, and Save writes them to the current file,
			// the master.
			Ui.Run( () => ClickToolBar( form, "m_addInstrumentToolBarButton" ), Ui.Fill( "OK", "Name", "Dvm", "IOResourceDescriptor", "GPIB1::3::INSTR" ) );
			Click( form, "m_fileSaveMenuItem" );
			Assert.Equal( 4, Load( sandbox.Master ).HardwareAssets.Count );
			Assert.False( Explorer( form ).IsModified );

			string copy = Path.Combine( sandbox.Folder, "copy.xml" );
			// Save As also moves the current location, so later saves go to the copy.
			Ui.Run( () => Click( form, "m_saveAsContextMenuItem" ), Ui.File( copy ) );
			Assert.Equal( copy, Explorer( form ).CurrentStoreLocation );
			Assert.Equal( 4, Load( copy ).HardwareAssets.Count );

			Ui.Run( () => ClickToolBar( form, "m_addInstrumentToolBarButton" ), Ui.Fill( "OK", "Name", "Scope", "IOResourceDescriptor", "USB0::1::INSTR" ) );
			ClickToolBar( form, "m_saveToolBarButton" );
			// The toolbar save wrote the fifth asset to the copy, not to the master.
			Assert.Equal( 5, Load( copy ).HardwareAssets.Count );
		}
	}

	[Fact]
	public void ExitAsksToSaveChanges()
	{
		using ( Sandbox sandbox = new Sandbox() )
		{
			MainForm form = Open();
			Ui.Run( () => Click( form, "m_toolsAddInstrMenuItem" ), Ui.Fill( "OK", "Name", "Dvm", "IOResourceDescriptor", "GPIB1::3::INSTR" ) );
			// Cancel on the save prompt stops the exit; No closes without writing, so the master
			// keeps three assets.
			Ui.Run( () => Click( form, "m_exitMenuItem" ), Ui.Close( DialogResult.Cancel ) );
			Assert.True( form.Visible );
			Ui.Run( () => Click( form, "m_exitMenuItem" ), Ui.Close( DialogResult.No ) );
			Assert.False( form.Visible );
			Assert.Equal( 3, Load( sandbox.Master ).HardwareAssets.Count );

			form = Open();
			Ui.Run( () => Click( form, "m_toolsAddInstrMenuItem" ), Ui.Fill( "OK", "Name", "Dvm", "IOResourceDescriptor", "GPIB1::3::INSTR" ) );
			// Closing the form itself goes through the same prompt; Yes writes the fourth asset.
			Ui.Run( () => form.Close(), Ui.Close( DialogResult.Yes ) );
			Assert.Equal( 4, Load( sandbox.Master ).HardwareAssets.Count );
		}
	}

	[Fact]
	public void SelectingANodeShowsItsDetails()
	{
		using ( Sandbox sandbox = new Sandbox() )
		{
			MainForm form = Open();
			Label title = Ui.Get<Label>( form, "m_detailsTitleLabel" );
			TextBox details = Ui.Get<TextBox>( form, "m_detailsTextBox" );
			// Each node kind sets its own details title: interface, instrument, logical name or
			// the root store.
			Explorer( form ).TreeView.SelectedNode = Node( form, "GPIB0" );
			Assert.Equal( "Interface", title.Text );
			Assert.Equal( new[] { "Interface: GPIB0", "Instruments: 2" }, details.Lines );
			Explorer( form ).TreeView.SelectedNode = Node( form, "BenchDmm" );
			Assert.Equal( "Instrument", title.Text );
			Assert.Contains( "I/O Resource: GPIB0::22::INSTR", details.Lines );
			Explorer( form ).TreeView.SelectedNode = Node( form, "MyDmm" );
			Assert.Equal( "Logical Name (Driver)", title.Text );
			Assert.Contains( "Driver: GenericDmm", details.Lines );
			Explorer( form ).TreeView.SelectedNode = Explorer( form ).TreeView.Nodes[ 0 ];
			Assert.Equal( "Configuration Store", title.Text );
			Assert.Contains( "Logical Names: 1", details.Lines );

			// An empty SoftwareModuleName is the case ConfigStoreUtils.SessionDriverTypeOf maps to
			// Unspecified; the test expects the title to read Direct I/O once the node is selected
			// again.
			Explorer( form ).ConfigStore.LogicalNames[ 0 ].Session.SoftwareModuleName = string.Empty;
			Explorer( form ).TreeView.SelectedNode = Node( form, "MyDmm" );
			Assert.Equal( "Logical Name (Direct I/O)", title.Text );
		}
	}

	[Fact]
	public void DeleteAsksAndRenameChangesTheStore()
	{
		using ( Sandbox sandbox = new Sandbox() )
		{
			MainForm form = Open();
			InstrumentExplorer explorer = Explorer( form );
			ContextMenu menu = explorer.CreateContextMenu( Node( form, "MyDmm" ) );
			// For a logical name the first menu item is Delete; answering No must leave the node
			// and the store as they were.
			var shown = Ui.Run( () => menu.MenuItems[ 0 ].PerformClick(), Ui.Close( DialogResult.No ) );
			Assert.Equal( "Instrument Explorer: Delete this logical name from the configuration store?", Assert.Single( shown ) );
			Assert.NotNull( Node( form, "MyDmm" ) );
			Ui.Run( () => menu.MenuItems[ 0 ].PerformClick(), Ui.Close( DialogResult.Yes ) );
			Assert.Null( Node( form, "MyDmm" ) );
			Assert.Empty( explorer.ConfigStore.LogicalNames );

			menu = explorer.CreateContextMenu( Node( form, "PowerSupply" ) );
			// For an instrument, Delete is the second to last item, just before Rename.
			shown = Ui.Run( () => menu.MenuItems[ menu.MenuItems.Count - 2 ].PerformClick(), Ui.Close( DialogResult.Yes ) );
			Assert.Contains( "Delete this instrument", Assert.Single( shown ) );
			Assert.Equal( 2, explorer.ConfigStore.HardwareAssets.Count );
			// Three assets minus PowerSupply leave two, and the second details line then reports
			// one instrument on the interface.
			Assert.Equal( "Instruments: 1", Ui.Get<TextBox>( form, "m_detailsTextBox" ).Lines[ 1 ] );

			TreeNode dmm = Node( form, "BenchDmm" );
			explorer.TreeView.SelectedNode = dmm;
			// Item 3 is Rename; the test writes into the tree's last child control, expected to be
			// the label edit box, and EndEdit with false commits rather than cancels the edit.
			explorer.CreateContextMenu( dmm ).MenuItems[ 3 ].PerformClick();
			explorer.TreeView.Controls[ explorer.TreeView.Controls.Count - 1 ].Text = "Dmm";
			dmm.EndEdit( false );
			Assert.Equal( "Dmm", explorer.ConfigStore.HardwareAssets[ 0 ].Name );
			Assert.True( explorer.IsModified );
			Assert.Equal( "Name: Dmm", Ui.Get<TextBox>( form, "m_detailsTextBox" ).Lines[ 0 ] );
		}
	}

	[Fact]
	public void AddInstrumentRefusesAnEmptyField()
	{
		using ( Sandbox sandbox = new Sandbox() )
		{
			MainForm form = Open();
			// The first Fill gives only a name, so OK brings a warning; the second Fill sets only
			// the descriptor, so the name typed first must survive the warning.
			var shown = Ui.Run( () => Click( form, "m_toolsAddInstrMenuItem" ),
				Ui.Fill( "OK", "Name", "Dvm" ), Ui.Close( DialogResult.OK ),
				Ui.Fill( "OK", "IOResourceDescriptor", "GPIB1::3::INSTR" ) );
			// The dialog is recorded twice around the warning, showing the same Add Instrument
			// dialog reopens after the refusal.
			Assert.Equal( new[] { "Add Instrument", "Add Instrument: Enter the instrument's name and I/O resource descriptor.", "Add Instrument" }, shown );
			Assert.Equal( "GPIB1", Node( form, "Dvm" ).Parent.Text );
			// Index 3 is the new asset, appended after the three sandbox assets.
			Assert.Equal( "GPIB1::3::INSTR", Explorer( form ).ConfigStore.HardwareAssets[ 3 ].IOResourceDescriptor );
		}
	}

	[Fact]
	public void UnreadableOrUnwritableStoreShowsAWarning()
	{
		using ( Sandbox sandbox = new Sandbox() )
		{
			string broken = Path.Combine( sandbox.Folder, "broken.xml" );
			// A root element left open makes the file fail to parse.
			File.WriteAllText( broken, "<IviConfigStore>" );
			MainForm form = Open();
			var shown = Ui.Run( () => Click( form, "m_fileOpenConfigMenuItem" ), Ui.File( broken ), Ui.Close( DialogResult.OK ) );
			// Entry 1 is the warning that follows the file dialog answered by Ui.File.
			Assert.Contains( "could not be loaded", shown[ 1 ] );
			Assert.Contains( broken, shown[ 1 ] );
			Assert.Equal( sandbox.Master, Explorer( form ).CurrentStoreLocation );

			// The folder does not exist, so writing fails, and the current location must stay the
			// master.
			string unwritable = Path.Combine( sandbox.Folder, "no/such/folder.xml" );
			shown = Ui.Run( () => Click( form, "m_fileSaveAsMenuItem" ), Ui.File( unwritable ), Ui.Close( DialogResult.OK ) );
			Assert.Contains( "could not be saved to '" + unwritable, shown[ 1 ] );
			Assert.Equal( sandbox.Master, Explorer( form ).CurrentStoreLocation );
		}
	}

	[Fact]
	public void OptionsDialogSavesTheStartupChoice()
	{
		using ( Sandbox sandbox = new Sandbox() )
		{
			string alternate = Path.Combine( sandbox.Folder, "alt.xml" );
			new IviConfigStore().Serialize( alternate );
			// A fresh sandbox has no saved choice of alternate file.
			Assert.False( InstrumentExplorerOptions.Load().UseAlternateConfigFile );
			MainForm form = Open();
			// The alternate radio and a missing path bring a File Not Found warning; after it
			// closes, Browse opens the file dialog, the existing file is picked and OK saves the
			// options.
			var shown = Ui.Run( () => Click( form, "m_toolsOptionsMenuItem" ),
				f =>
				{
					( (RadioButton) f.Controls.Find( "m_defConfigAltRadioButton", true )[ 0 ] ).Checked = true;
					Ui.Fill( "m_okButton", "m_altConfigTextBox", alternate + ".missing" )( f );
				},
				Ui.Close( DialogResult.OK ), Ui.Fill( "m_browseButton" ), Ui.File( alternate ), Ui.Fill( "m_okButton" ) );
			Assert.Equal( "File Not Found: The file '" + alternate + ".missing' does not exist. Choose an existing configuration file.", shown[ 1 ] );
			// Entry 3 is the file dialog opened by Browse.
			Assert.Equal( "Select Alternate Configuration File", shown[ 3 ] );
			InstrumentExplorerOptions options = InstrumentExplorerOptions.Load();
			Assert.True( options.UseAlternateConfigFile );
			Assert.Equal( alternate, options.AlternateConfigFileName );

			Ui.Run( () => ClickToolBar( form, "m_optionsToolBarButton" ), f =>
			{
				( (RadioButton) f.Controls.Find( "m_defConfigMasterRadioButton", true )[ 0 ] ).Checked = true;
				// Cancel drops the switch back to the master, so the saved options still name the
				// alternate and a new window opens it.
				Ui.Find( f, "m_cancelButton" ).PerformClick();
			} );
			Assert.True( InstrumentExplorerOptions.Load().UseAlternateConfigFile );
			Assert.Equal( alternate, Explorer( Open() ).CurrentStoreLocation );
		}
	}
}
