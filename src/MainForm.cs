/*
 * Hosts the tree-view explorer control in a window with menus, a toolbar and a details pane, and
 * routes each menu, toolbar and context-menu command to methods on that control. The constructor
 * wires the explorer's events, and the first activation loads saved options and then opens either
 * an alternate store file or the master store. Selecting or changing a tree node fills the details
 * pane with the node's name/value pairs, sized to the rendered line count. Discovery swaps the
 * details panels for a progress control and disables other commands until it ends. Open,
 * master-open and close ask whether to save a modified store first, and the nested static class
 * reports errors, using this form as owner once it is constructed.
 */
using Agilent.TMFramework.InstrumentIO.Configuration;
using Agilent.TMFramework.InternalUtils.WinForms;

namespace Agilent.TMToolkit.Apps
{
	/// <summary>
	///    Main window of the instrument explorer application.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu m_mainMenu;
		private System.Windows.Forms.MenuItem m_fileMenuItem;
		private System.Windows.Forms.MenuItem m_exitMenuItem;
		private System.Windows.Forms.ToolBar m_toolBar;
		private System.Windows.Forms.ImageList m_toolBarImageList;
		private System.Windows.Forms.ToolBarButton m_findToolBarButton;
		private System.Windows.Forms.ToolBarButton m_cancelFindToolBarButton;
		private System.Windows.Forms.ToolBarButton m_addInstrumentToolBarButton;
		private System.Windows.Forms.ToolBarButton m_toolBarSeparator1;
		private System.Windows.Forms.ToolBarButton m_optionsToolBarButton;
		private System.Windows.Forms.ToolBarButton m_saveToolBarButton;
		private System.Windows.Forms.ToolBarButton m_toolBarSeparator2;
		private System.Windows.Forms.ToolBarButton m_toolBarSeparator3;
		private System.Windows.Forms.ToolBarButton m_openToolBarButton;
		private System.Windows.Forms.Panel m_taskPanel;
		private System.Windows.Forms.Label m_detailsTitleLabel;
		private System.Windows.Forms.TextBox m_detailsTextBox;
		private System.Windows.Forms.ContextMenu m_saveContextMenu;
		private System.Windows.Forms.ContextMenu m_openContextMenu;
		private System.Windows.Forms.MenuItem m_helpMenuItem;
		private System.Windows.Forms.MenuItem m_helpTopicsMenuItem;
		private System.Windows.Forms.MenuItem m_aboutMenuItem;
		private System.Windows.Forms.MenuItem menuItem2;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem m_openMasterConfigMenuItem;
		private System.Windows.Forms.MenuItem m_openConfigMenuItem;
		private System.Windows.Forms.MenuItem m_fileOpenMasterConfigMenuItem;
		private System.Windows.Forms.MenuItem m_fileOpenConfigMenuItem;
		private System.Windows.Forms.MenuItem m_fileSaveMenuItem;
		private System.Windows.Forms.MenuItem m_fileSaveAsMenuItem;
		private System.Windows.Forms.MenuItem m_toolsMenuItem;
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem m_toolsFindMenuItem;
		private System.Windows.Forms.MenuItem m_toolsCancelFindMenuItem;
		private System.Windows.Forms.MenuItem m_toolsAddInstrMenuItem;
		private System.Windows.Forms.MenuItem m_toolsOptionsMenuItem;
		private System.Windows.Forms.Panel m_detailsTextPanel;
		private System.Windows.Forms.Splitter m_splitter;
		private System.Windows.Forms.Panel m_detailsTitlePanel;
		/// <summary>
		/// Non-null only while DiscoverInstruments runs; the progress handler drops updates
		/// whenever it is null.
		/// </summary>
		private ProgressControl m_progressControl;
		private Agilent.TMFramework.InstrumentIO.Configuration.InstrumentExplorer m_instrumentExplorer;
		private InstrumentExplorerOptions m_options;
		/// <summary>
		/// Node whose context menu was last shown; the Interactive IO and session wizard items read
		/// it when clicked, because their click handlers receive only the menu item, not the node.
		/// </summary>
		private System.Windows.Forms.TreeNode m_treeNode;
		private System.Windows.Forms.MenuItem m_saveContextMenuItem;
		private System.Windows.Forms.MenuItem m_saveAsContextMenuItem;
		/// <summary>
		/// First-activation guard for OnActivated; it is never reset.
		/// </summary>
		private bool m_activated;
		/// <summary>
		/// Directory of the executing assembly, filled in by the constructor; LaunchInteractiveIO
		/// looks for InteractiveIO.exe here.
		/// </summary>
		private string m_assemblyPath = string.Empty;

		/// <summary>
		/// Registers itself as the owner window so later config-store warnings are parented to this
		/// form.
		/// </summary>
		public MainForm()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			MainForm.ExceptionHandlers.OwnerWindow = this;

			// Event hookups below must follow this call, because m_instrumentExplorer is only
			// created inside InitializeComponent.
			InitializeComponent();
			
			// The field starts as an empty string, so this branch runs on every construction.
			if ( m_assemblyPath == string.Empty )
			{
				m_assemblyPath = System.IO.Path.GetDirectoryName( this.GetType().Module.Assembly.Location );
			}    
			//
			// Add event handlers
			//
			m_instrumentExplorer.ContextMenuPopup += new ContextMenuPopupEventHandler( this.ContextMenuPopupEventHandler );
			m_instrumentExplorer.ProgressUpdate += new Agilent.TMFramework.ProgressUpdateEventHandler( this.DiscoveryProgressUpdateEventHandler );
			m_instrumentExplorer.TreeNodeModified += new System.Windows.Forms.TreeViewEventHandler( this.IeTreeNodeModifiedEventHandler );
			m_instrumentExplorer.DeletingNode += new System.Windows.Forms.TreeViewCancelEventHandler( this.IeTreeViewDeletingNodeEventHandler );
			m_instrumentExplorer.TreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler( this.IeTreeViewAfterSelectEventHandler );
		}

		/// <summary>
		/// Activated fires each time the form regains focus; the flag makes option and store
		/// loading happen once.
		/// </summary>
		protected override void OnActivated( System.EventArgs e )
		{
			// Only do this stuff the first time the form is activated
			if ( m_activated ) 
			{
				return;
			}
			m_activated = true;
			// load the instrument explorer options
			try 
			{
				// A failure to load options is ignored and startup continues to the store load.
				m_options = InstrumentExplorerOptions.Load();
			}
			catch( System.Exception )
			{
			}
			
			// load the ConfigStore; use the master ConfigStore by default
			try 
			{
				// Only config-store exceptions are caught here, and they are shown as warnings.
				// Other exceptions reach the application's thread-exception handler, which reports
				// them and exits.
				LoadStartupStore();
			}
			catch ( Agilent.TMFramework.InstrumentIO.Configuration.IviConfigStoreException ex )
			{
				MainForm.ExceptionHandlers.HandleIviConfigStoreException( ex );
			}
		}

		/// <summary>
		/// Loads the store opened at startup; InstrumentExplorerUI loads the one its command line names.
		/// </summary>
		protected virtual void LoadStartupStore()
		{
			// The saved options choose the startup store: the named file when
			// UseAlternateConfigFile is set, otherwise the master store. Subclasses can override
			// the method to open something else.
			if ( m_options.UseAlternateConfigFile )
			{
				m_instrumentExplorer.LoadConfigStore( m_options.AlternateConfigFileName );
			}
			else
			{
				m_instrumentExplorer.LoadMasterStore();
			}
		}

		/// <summary>
		/// Gives derived forms access to the explorer, for example from an override of
		/// LoadStartupStore.
		/// </summary>
		protected Agilent.TMFramework.InstrumentIO.Configuration.InstrumentExplorer ExplorerControl
		{
			get { return m_instrumentExplorer; }
		}

        /// <summary>
        /// Win32 call used by UpdateNodeDetails to ask the text box how many lines it renders after
        /// word wrap.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        private static extern System.IntPtr SendMessage(System.IntPtr hwnd, uint Msg, System.UIntPtr wParam, System.IntPtr lParam);

		#region Windows Form Designer generated code

		/// <summary>
		/// Disposes the components container, which owns the toolbar image list, only on an
		/// explicit dispose.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Most property values come from the form's resource file, so layout and text can be
		/// localized. Menu Index values and AddRange order fix item order.
		/// ConfigureUIForDiscoverInstruments walks m_mainMenu's submenus, so any item added here is
		/// toggled during discovery. The order of the form's Controls.AddRange sets z-order, which
		/// decides the order in which docked controls claim space.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainForm));
			this.m_instrumentExplorer = new Agilent.TMFramework.InstrumentIO.Configuration.InstrumentExplorer();
			this.m_fileMenuItem = new System.Windows.Forms.MenuItem();
			this.m_fileOpenMasterConfigMenuItem = new System.Windows.Forms.MenuItem();
			this.m_fileOpenConfigMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.m_fileSaveMenuItem = new System.Windows.Forms.MenuItem();
			this.m_fileSaveAsMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.m_exitMenuItem = new System.Windows.Forms.MenuItem();
			this.m_mainMenu = new System.Windows.Forms.MainMenu();
			this.m_toolsMenuItem = new System.Windows.Forms.MenuItem();
			this.m_toolsFindMenuItem = new System.Windows.Forms.MenuItem();
			this.m_toolsCancelFindMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.m_toolsAddInstrMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.m_toolsOptionsMenuItem = new System.Windows.Forms.MenuItem();
			this.m_helpMenuItem = new System.Windows.Forms.MenuItem();
			this.m_helpTopicsMenuItem = new System.Windows.Forms.MenuItem();
			this.m_aboutMenuItem = new System.Windows.Forms.MenuItem();
			this.m_toolBar = new System.Windows.Forms.ToolBar();
			this.m_findToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.m_cancelFindToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.m_toolBarSeparator1 = new System.Windows.Forms.ToolBarButton();
			this.m_openToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.m_openContextMenu = new System.Windows.Forms.ContextMenu();
			this.m_openMasterConfigMenuItem = new System.Windows.Forms.MenuItem();
			this.m_openConfigMenuItem = new System.Windows.Forms.MenuItem();
			this.m_saveToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.m_saveContextMenu = new System.Windows.Forms.ContextMenu();
			this.m_saveContextMenuItem = new System.Windows.Forms.MenuItem();
			this.m_saveAsContextMenuItem = new System.Windows.Forms.MenuItem();
			this.m_toolBarSeparator2 = new System.Windows.Forms.ToolBarButton();
			this.m_addInstrumentToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.m_toolBarSeparator3 = new System.Windows.Forms.ToolBarButton();
			this.m_optionsToolBarButton = new System.Windows.Forms.ToolBarButton();
			this.m_toolBarImageList = new System.Windows.Forms.ImageList(this.components);
			this.m_taskPanel = new System.Windows.Forms.Panel();
			this.m_detailsTextPanel = new System.Windows.Forms.Panel();
			this.m_detailsTextBox = new System.Windows.Forms.TextBox();
			this.m_detailsTitlePanel = new System.Windows.Forms.Panel();
			this.m_detailsTitleLabel = new System.Windows.Forms.Label();
			this.m_splitter = new System.Windows.Forms.Splitter();
			this.m_taskPanel.SuspendLayout();
			this.m_detailsTextPanel.SuspendLayout();
			this.m_detailsTitlePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_instrumentExplorer
			// 
			this.m_instrumentExplorer.AccessibleDescription = ((string)(resources.GetObject("m_instrumentExplorer.AccessibleDescription")));
			this.m_instrumentExplorer.AccessibleName = ((string)(resources.GetObject("m_instrumentExplorer.AccessibleName")));
			this.m_instrumentExplorer.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_instrumentExplorer.Anchor")));
			this.m_instrumentExplorer.AutoScroll = ((bool)(resources.GetObject("m_instrumentExplorer.AutoScroll")));
			this.m_instrumentExplorer.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("m_instrumentExplorer.AutoScrollMargin")));
			this.m_instrumentExplorer.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("m_instrumentExplorer.AutoScrollMinSize")));
			this.m_instrumentExplorer.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_instrumentExplorer.BackgroundImage")));
			this.m_instrumentExplorer.ConfirmOnShiftDelete = false;
			this.m_instrumentExplorer.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_instrumentExplorer.Dock")));
			this.m_instrumentExplorer.Enabled = ((bool)(resources.GetObject("m_instrumentExplorer.Enabled")));
			this.m_instrumentExplorer.Font = ((System.Drawing.Font)(resources.GetObject("m_instrumentExplorer.Font")));
			this.m_instrumentExplorer.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_instrumentExplorer.ImeMode")));
			this.m_instrumentExplorer.Location = ((System.Drawing.Point)(resources.GetObject("m_instrumentExplorer.Location")));
			this.m_instrumentExplorer.Name = "m_instrumentExplorer";
			this.m_instrumentExplorer.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_instrumentExplorer.RightToLeft")));
			this.m_instrumentExplorer.Size = ((System.Drawing.Size)(resources.GetObject("m_instrumentExplorer.Size")));
			this.m_instrumentExplorer.TabIndex = ((int)(resources.GetObject("m_instrumentExplorer.TabIndex")));
			this.m_instrumentExplorer.Visible = ((bool)(resources.GetObject("m_instrumentExplorer.Visible")));
			// 
			// m_fileMenuItem
			// 
			this.m_fileMenuItem.Enabled = ((bool)(resources.GetObject("m_fileMenuItem.Enabled")));
			this.m_fileMenuItem.Index = 0;
			this.m_fileMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.m_fileOpenMasterConfigMenuItem,
																							this.m_fileOpenConfigMenuItem,
																							this.menuItem2,
																							this.m_fileSaveMenuItem,
																							this.m_fileSaveAsMenuItem,
																							this.menuItem5,
																							this.m_exitMenuItem});
			this.m_fileMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_fileMenuItem.Shortcut")));
			this.m_fileMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_fileMenuItem.ShowShortcut")));
			this.m_fileMenuItem.Text = resources.GetString("m_fileMenuItem.Text");
			this.m_fileMenuItem.Visible = ((bool)(resources.GetObject("m_fileMenuItem.Visible")));
			// 
			// m_fileOpenMasterConfigMenuItem
			// 
			this.m_fileOpenMasterConfigMenuItem.Enabled = ((bool)(resources.GetObject("m_fileOpenMasterConfigMenuItem.Enabled")));
			this.m_fileOpenMasterConfigMenuItem.Index = 0;
			this.m_fileOpenMasterConfigMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_fileOpenMasterConfigMenuItem.Shortcut")));
			this.m_fileOpenMasterConfigMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_fileOpenMasterConfigMenuItem.ShowShortcut")));
			this.m_fileOpenMasterConfigMenuItem.Text = resources.GetString("m_fileOpenMasterConfigMenuItem.Text");
			this.m_fileOpenMasterConfigMenuItem.Visible = ((bool)(resources.GetObject("m_fileOpenMasterConfigMenuItem.Visible")));
			this.m_fileOpenMasterConfigMenuItem.Click += new System.EventHandler(this.OpenMasterStoreMenuItemClickHandler);
			// 
			// m_fileOpenConfigMenuItem
			// 
			this.m_fileOpenConfigMenuItem.Enabled = ((bool)(resources.GetObject("m_fileOpenConfigMenuItem.Enabled")));
			this.m_fileOpenConfigMenuItem.Index = 1;
			this.m_fileOpenConfigMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_fileOpenConfigMenuItem.Shortcut")));
			this.m_fileOpenConfigMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_fileOpenConfigMenuItem.ShowShortcut")));
			this.m_fileOpenConfigMenuItem.Text = resources.GetString("m_fileOpenConfigMenuItem.Text");
			this.m_fileOpenConfigMenuItem.Visible = ((bool)(resources.GetObject("m_fileOpenConfigMenuItem.Visible")));
			this.m_fileOpenConfigMenuItem.Click += new System.EventHandler(this.OpenConfigStoreMenuItemClickHandler);
			// 
			// menuItem2
			// 
			this.menuItem2.Enabled = ((bool)(resources.GetObject("menuItem2.Enabled")));
			this.menuItem2.Index = 2;
			this.menuItem2.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem2.Shortcut")));
			this.menuItem2.ShowShortcut = ((bool)(resources.GetObject("menuItem2.ShowShortcut")));
			this.menuItem2.Text = resources.GetString("menuItem2.Text");
			this.menuItem2.Visible = ((bool)(resources.GetObject("menuItem2.Visible")));
			// 
			// m_fileSaveMenuItem
			// 
			this.m_fileSaveMenuItem.Enabled = ((bool)(resources.GetObject("m_fileSaveMenuItem.Enabled")));
			this.m_fileSaveMenuItem.Index = 3;
			this.m_fileSaveMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_fileSaveMenuItem.Shortcut")));
			this.m_fileSaveMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_fileSaveMenuItem.ShowShortcut")));
			this.m_fileSaveMenuItem.Text = resources.GetString("m_fileSaveMenuItem.Text");
			this.m_fileSaveMenuItem.Visible = ((bool)(resources.GetObject("m_fileSaveMenuItem.Visible")));
			this.m_fileSaveMenuItem.Click += new System.EventHandler(this.SaveMenuItemClickHandler);
			// 
			// m_fileSaveAsMenuItem
			// 
			this.m_fileSaveAsMenuItem.Enabled = ((bool)(resources.GetObject("m_fileSaveAsMenuItem.Enabled")));
			this.m_fileSaveAsMenuItem.Index = 4;
			this.m_fileSaveAsMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_fileSaveAsMenuItem.Shortcut")));
			this.m_fileSaveAsMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_fileSaveAsMenuItem.ShowShortcut")));
			this.m_fileSaveAsMenuItem.Text = resources.GetString("m_fileSaveAsMenuItem.Text");
			this.m_fileSaveAsMenuItem.Visible = ((bool)(resources.GetObject("m_fileSaveAsMenuItem.Visible")));
			this.m_fileSaveAsMenuItem.Click += new System.EventHandler(this.SaveAsMenuItemClickHandler);
			// 
			// menuItem5
			// 
			this.menuItem5.Enabled = ((bool)(resources.GetObject("menuItem5.Enabled")));
			this.menuItem5.Index = 5;
			this.menuItem5.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem5.Shortcut")));
			this.menuItem5.ShowShortcut = ((bool)(resources.GetObject("menuItem5.ShowShortcut")));
			this.menuItem5.Text = resources.GetString("menuItem5.Text");
			this.menuItem5.Visible = ((bool)(resources.GetObject("menuItem5.Visible")));
			// 
			// m_exitMenuItem
			// 
			this.m_exitMenuItem.Enabled = ((bool)(resources.GetObject("m_exitMenuItem.Enabled")));
			this.m_exitMenuItem.Index = 6;
			this.m_exitMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_exitMenuItem.Shortcut")));
			this.m_exitMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_exitMenuItem.ShowShortcut")));
			this.m_exitMenuItem.Text = resources.GetString("m_exitMenuItem.Text");
			this.m_exitMenuItem.Visible = ((bool)(resources.GetObject("m_exitMenuItem.Visible")));
			this.m_exitMenuItem.Click += new System.EventHandler(this.ExitMenuItemClick);
			// 
			// m_mainMenu
			// 
			this.m_mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					   this.m_fileMenuItem,
																					   this.m_toolsMenuItem,
																					   this.m_helpMenuItem});
			this.m_mainMenu.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_mainMenu.RightToLeft")));
			// 
			// m_toolsMenuItem
			// 
			this.m_toolsMenuItem.Enabled = ((bool)(resources.GetObject("m_toolsMenuItem.Enabled")));
			this.m_toolsMenuItem.Index = 1;
			this.m_toolsMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.m_toolsFindMenuItem,
																							this.m_toolsCancelFindMenuItem,
																							this.menuItem4,
																							this.m_toolsAddInstrMenuItem,
																							this.menuItem7,
																							this.m_toolsOptionsMenuItem});
			this.m_toolsMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_toolsMenuItem.Shortcut")));
			this.m_toolsMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_toolsMenuItem.ShowShortcut")));
			this.m_toolsMenuItem.Text = resources.GetString("m_toolsMenuItem.Text");
			this.m_toolsMenuItem.Visible = ((bool)(resources.GetObject("m_toolsMenuItem.Visible")));
			// 
			// m_toolsFindMenuItem
			// 
			this.m_toolsFindMenuItem.Enabled = ((bool)(resources.GetObject("m_toolsFindMenuItem.Enabled")));
			this.m_toolsFindMenuItem.Index = 0;
			this.m_toolsFindMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_toolsFindMenuItem.Shortcut")));
			this.m_toolsFindMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_toolsFindMenuItem.ShowShortcut")));
			this.m_toolsFindMenuItem.Text = resources.GetString("m_toolsFindMenuItem.Text");
			this.m_toolsFindMenuItem.Visible = ((bool)(resources.GetObject("m_toolsFindMenuItem.Visible")));
			this.m_toolsFindMenuItem.Click += new System.EventHandler(this.FindInstrumentsMenuItemClick);
			// 
			// m_toolsCancelFindMenuItem
			// 
			this.m_toolsCancelFindMenuItem.Enabled = ((bool)(resources.GetObject("m_toolsCancelFindMenuItem.Enabled")));
			this.m_toolsCancelFindMenuItem.Index = 1;
			this.m_toolsCancelFindMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_toolsCancelFindMenuItem.Shortcut")));
			this.m_toolsCancelFindMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_toolsCancelFindMenuItem.ShowShortcut")));
			this.m_toolsCancelFindMenuItem.Text = resources.GetString("m_toolsCancelFindMenuItem.Text");
			this.m_toolsCancelFindMenuItem.Visible = ((bool)(resources.GetObject("m_toolsCancelFindMenuItem.Visible")));
			this.m_toolsCancelFindMenuItem.Click += new System.EventHandler(this.CancelFindInstrumentsMenuItemClick);
			// 
			// menuItem4
			// 
			this.menuItem4.Enabled = ((bool)(resources.GetObject("menuItem4.Enabled")));
			this.menuItem4.Index = 2;
			this.menuItem4.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem4.Shortcut")));
			this.menuItem4.ShowShortcut = ((bool)(resources.GetObject("menuItem4.ShowShortcut")));
			this.menuItem4.Text = resources.GetString("menuItem4.Text");
			this.menuItem4.Visible = ((bool)(resources.GetObject("menuItem4.Visible")));
			// 
			// m_toolsAddInstrMenuItem
			// 
			this.m_toolsAddInstrMenuItem.Enabled = ((bool)(resources.GetObject("m_toolsAddInstrMenuItem.Enabled")));
			this.m_toolsAddInstrMenuItem.Index = 3;
			this.m_toolsAddInstrMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_toolsAddInstrMenuItem.Shortcut")));
			this.m_toolsAddInstrMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_toolsAddInstrMenuItem.ShowShortcut")));
			this.m_toolsAddInstrMenuItem.Text = resources.GetString("m_toolsAddInstrMenuItem.Text");
			this.m_toolsAddInstrMenuItem.Visible = ((bool)(resources.GetObject("m_toolsAddInstrMenuItem.Visible")));
			this.m_toolsAddInstrMenuItem.Click += new System.EventHandler(this.AddInstrumentMenuItemClick);
			// 
			// menuItem7
			// 
			this.menuItem7.Enabled = ((bool)(resources.GetObject("menuItem7.Enabled")));
			this.menuItem7.Index = 4;
			this.menuItem7.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("menuItem7.Shortcut")));
			this.menuItem7.ShowShortcut = ((bool)(resources.GetObject("menuItem7.ShowShortcut")));
			this.menuItem7.Text = resources.GetString("menuItem7.Text");
			this.menuItem7.Visible = ((bool)(resources.GetObject("menuItem7.Visible")));
			// 
			// m_toolsOptionsMenuItem
			// 
			this.m_toolsOptionsMenuItem.Enabled = ((bool)(resources.GetObject("m_toolsOptionsMenuItem.Enabled")));
			this.m_toolsOptionsMenuItem.Index = 5;
			this.m_toolsOptionsMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_toolsOptionsMenuItem.Shortcut")));
			this.m_toolsOptionsMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_toolsOptionsMenuItem.ShowShortcut")));
			this.m_toolsOptionsMenuItem.Text = resources.GetString("m_toolsOptionsMenuItem.Text");
			this.m_toolsOptionsMenuItem.Visible = ((bool)(resources.GetObject("m_toolsOptionsMenuItem.Visible")));
			this.m_toolsOptionsMenuItem.Click += new System.EventHandler(this.OptionsMenuItemClick);
			// 
			// m_helpMenuItem
			// 
			this.m_helpMenuItem.Enabled = ((bool)(resources.GetObject("m_helpMenuItem.Enabled")));
			this.m_helpMenuItem.Index = 2;
			this.m_helpMenuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.m_helpTopicsMenuItem,
																							this.m_aboutMenuItem});
			this.m_helpMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_helpMenuItem.Shortcut")));
			this.m_helpMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_helpMenuItem.ShowShortcut")));
			this.m_helpMenuItem.Text = resources.GetString("m_helpMenuItem.Text");
			this.m_helpMenuItem.Visible = ((bool)(resources.GetObject("m_helpMenuItem.Visible")));
			// 
			// m_helpTopicsMenuItem
			// 
			this.m_helpTopicsMenuItem.Enabled = ((bool)(resources.GetObject("m_helpTopicsMenuItem.Enabled")));
			this.m_helpTopicsMenuItem.Index = 0;
			this.m_helpTopicsMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_helpTopicsMenuItem.Shortcut")));
			this.m_helpTopicsMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_helpTopicsMenuItem.ShowShortcut")));
			this.m_helpTopicsMenuItem.Text = resources.GetString("m_helpTopicsMenuItem.Text");
			this.m_helpTopicsMenuItem.Visible = ((bool)(resources.GetObject("m_helpTopicsMenuItem.Visible")));
			this.m_helpTopicsMenuItem.Click += new System.EventHandler(this.HelpTopicsMenuItemClick);
			// 
			// m_aboutMenuItem
			// 
			this.m_aboutMenuItem.Enabled = ((bool)(resources.GetObject("m_aboutMenuItem.Enabled")));
			this.m_aboutMenuItem.Index = 1;
			this.m_aboutMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_aboutMenuItem.Shortcut")));
			this.m_aboutMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_aboutMenuItem.ShowShortcut")));
			this.m_aboutMenuItem.Text = resources.GetString("m_aboutMenuItem.Text");
			this.m_aboutMenuItem.Visible = ((bool)(resources.GetObject("m_aboutMenuItem.Visible")));
			this.m_aboutMenuItem.Click += new System.EventHandler(this.HelpAboutMenuItemClick);
			// 
			// m_toolBar
			// 
			this.m_toolBar.AccessibleDescription = ((string)(resources.GetObject("m_toolBar.AccessibleDescription")));
			this.m_toolBar.AccessibleName = ((string)(resources.GetObject("m_toolBar.AccessibleName")));
			this.m_toolBar.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_toolBar.Anchor")));
			this.m_toolBar.Appearance = ((System.Windows.Forms.ToolBarAppearance)(resources.GetObject("m_toolBar.Appearance")));
			this.m_toolBar.AutoSize = ((bool)(resources.GetObject("m_toolBar.AutoSize")));
			this.m_toolBar.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_toolBar.BackgroundImage")));
			this.m_toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						 this.m_findToolBarButton,
																						 this.m_cancelFindToolBarButton,
																						 this.m_toolBarSeparator1,
																						 this.m_openToolBarButton,
																						 this.m_saveToolBarButton,
																						 this.m_toolBarSeparator2,
																						 this.m_addInstrumentToolBarButton,
																						 this.m_toolBarSeparator3,
																						 this.m_optionsToolBarButton});
			this.m_toolBar.ButtonSize = ((System.Drawing.Size)(resources.GetObject("m_toolBar.ButtonSize")));
			this.m_toolBar.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_toolBar.Dock")));
			this.m_toolBar.DropDownArrows = ((bool)(resources.GetObject("m_toolBar.DropDownArrows")));
			this.m_toolBar.Enabled = ((bool)(resources.GetObject("m_toolBar.Enabled")));
			this.m_toolBar.Font = ((System.Drawing.Font)(resources.GetObject("m_toolBar.Font")));
			this.m_toolBar.ImageList = this.m_toolBarImageList;
			this.m_toolBar.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_toolBar.ImeMode")));
			this.m_toolBar.Location = ((System.Drawing.Point)(resources.GetObject("m_toolBar.Location")));
			this.m_toolBar.Name = "m_toolBar";
			this.m_toolBar.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_toolBar.RightToLeft")));
			this.m_toolBar.ShowToolTips = ((bool)(resources.GetObject("m_toolBar.ShowToolTips")));
			this.m_toolBar.Size = ((System.Drawing.Size)(resources.GetObject("m_toolBar.Size")));
			this.m_toolBar.TabIndex = ((int)(resources.GetObject("m_toolBar.TabIndex")));
			this.m_toolBar.TextAlign = ((System.Windows.Forms.ToolBarTextAlign)(resources.GetObject("m_toolBar.TextAlign")));
			this.m_toolBar.Visible = ((bool)(resources.GetObject("m_toolBar.Visible")));
			this.m_toolBar.Wrappable = ((bool)(resources.GetObject("m_toolBar.Wrappable")));
			this.m_toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.ToolBarButtonClickHandler);
			// 
			// m_findToolBarButton
			// 
			this.m_findToolBarButton.Enabled = ((bool)(resources.GetObject("m_findToolBarButton.Enabled")));
			this.m_findToolBarButton.ImageIndex = ((int)(resources.GetObject("m_findToolBarButton.ImageIndex")));
			this.m_findToolBarButton.Text = resources.GetString("m_findToolBarButton.Text");
			this.m_findToolBarButton.ToolTipText = resources.GetString("m_findToolBarButton.ToolTipText");
			this.m_findToolBarButton.Visible = ((bool)(resources.GetObject("m_findToolBarButton.Visible")));
			// 
			// m_cancelFindToolBarButton
			// 
			this.m_cancelFindToolBarButton.Enabled = ((bool)(resources.GetObject("m_cancelFindToolBarButton.Enabled")));
			this.m_cancelFindToolBarButton.ImageIndex = ((int)(resources.GetObject("m_cancelFindToolBarButton.ImageIndex")));
			this.m_cancelFindToolBarButton.Text = resources.GetString("m_cancelFindToolBarButton.Text");
			this.m_cancelFindToolBarButton.ToolTipText = resources.GetString("m_cancelFindToolBarButton.ToolTipText");
			this.m_cancelFindToolBarButton.Visible = ((bool)(resources.GetObject("m_cancelFindToolBarButton.Visible")));
			// 
			// m_toolBarSeparator1
			// 
			this.m_toolBarSeparator1.Enabled = ((bool)(resources.GetObject("m_toolBarSeparator1.Enabled")));
			this.m_toolBarSeparator1.ImageIndex = ((int)(resources.GetObject("m_toolBarSeparator1.ImageIndex")));
			this.m_toolBarSeparator1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.m_toolBarSeparator1.Text = resources.GetString("m_toolBarSeparator1.Text");
			this.m_toolBarSeparator1.ToolTipText = resources.GetString("m_toolBarSeparator1.ToolTipText");
			this.m_toolBarSeparator1.Visible = ((bool)(resources.GetObject("m_toolBarSeparator1.Visible")));
			// 
			// m_openToolBarButton
			// 
			this.m_openToolBarButton.DropDownMenu = this.m_openContextMenu;
			this.m_openToolBarButton.Enabled = ((bool)(resources.GetObject("m_openToolBarButton.Enabled")));
			this.m_openToolBarButton.ImageIndex = ((int)(resources.GetObject("m_openToolBarButton.ImageIndex")));
			this.m_openToolBarButton.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.m_openToolBarButton.Text = resources.GetString("m_openToolBarButton.Text");
			this.m_openToolBarButton.ToolTipText = resources.GetString("m_openToolBarButton.ToolTipText");
			this.m_openToolBarButton.Visible = ((bool)(resources.GetObject("m_openToolBarButton.Visible")));
			// 
			// m_openContextMenu
			// 
			this.m_openContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							  this.m_openMasterConfigMenuItem,
																							  this.m_openConfigMenuItem});
			this.m_openContextMenu.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_openContextMenu.RightToLeft")));
			// 
			// m_openMasterConfigMenuItem
			// 
			this.m_openMasterConfigMenuItem.Enabled = ((bool)(resources.GetObject("m_openMasterConfigMenuItem.Enabled")));
			this.m_openMasterConfigMenuItem.Index = 0;
			this.m_openMasterConfigMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_openMasterConfigMenuItem.Shortcut")));
			this.m_openMasterConfigMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_openMasterConfigMenuItem.ShowShortcut")));
			this.m_openMasterConfigMenuItem.Text = resources.GetString("m_openMasterConfigMenuItem.Text");
			this.m_openMasterConfigMenuItem.Visible = ((bool)(resources.GetObject("m_openMasterConfigMenuItem.Visible")));
			this.m_openMasterConfigMenuItem.Click += new System.EventHandler(this.OpenMasterStoreMenuItemClickHandler);
			// 
			// m_openConfigMenuItem
			// 
			this.m_openConfigMenuItem.Enabled = ((bool)(resources.GetObject("m_openConfigMenuItem.Enabled")));
			this.m_openConfigMenuItem.Index = 1;
			this.m_openConfigMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_openConfigMenuItem.Shortcut")));
			this.m_openConfigMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_openConfigMenuItem.ShowShortcut")));
			this.m_openConfigMenuItem.Text = resources.GetString("m_openConfigMenuItem.Text");
			this.m_openConfigMenuItem.Visible = ((bool)(resources.GetObject("m_openConfigMenuItem.Visible")));
			this.m_openConfigMenuItem.Click += new System.EventHandler(this.OpenConfigStoreMenuItemClickHandler);
			// 
			// m_saveToolBarButton
			// 
			this.m_saveToolBarButton.DropDownMenu = this.m_saveContextMenu;
			this.m_saveToolBarButton.Enabled = ((bool)(resources.GetObject("m_saveToolBarButton.Enabled")));
			this.m_saveToolBarButton.ImageIndex = ((int)(resources.GetObject("m_saveToolBarButton.ImageIndex")));
			this.m_saveToolBarButton.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
			this.m_saveToolBarButton.Text = resources.GetString("m_saveToolBarButton.Text");
			this.m_saveToolBarButton.ToolTipText = resources.GetString("m_saveToolBarButton.ToolTipText");
			this.m_saveToolBarButton.Visible = ((bool)(resources.GetObject("m_saveToolBarButton.Visible")));
			// 
			// m_saveContextMenu
			// 
			this.m_saveContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							  this.m_saveContextMenuItem,
																							  this.m_saveAsContextMenuItem});
			this.m_saveContextMenu.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_saveContextMenu.RightToLeft")));
			// 
			// m_saveContextMenuItem
			// 
			this.m_saveContextMenuItem.Enabled = ((bool)(resources.GetObject("m_saveContextMenuItem.Enabled")));
			this.m_saveContextMenuItem.Index = 0;
			this.m_saveContextMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_saveContextMenuItem.Shortcut")));
			this.m_saveContextMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_saveContextMenuItem.ShowShortcut")));
			this.m_saveContextMenuItem.Text = resources.GetString("m_saveContextMenuItem.Text");
			this.m_saveContextMenuItem.Visible = ((bool)(resources.GetObject("m_saveContextMenuItem.Visible")));
			this.m_saveContextMenuItem.Click += new System.EventHandler(this.SaveMenuItemClickHandler);
			// 
			// m_saveAsContextMenuItem
			// 
			this.m_saveAsContextMenuItem.Enabled = ((bool)(resources.GetObject("m_saveAsContextMenuItem.Enabled")));
			this.m_saveAsContextMenuItem.Index = 1;
			this.m_saveAsContextMenuItem.Shortcut = ((System.Windows.Forms.Shortcut)(resources.GetObject("m_saveAsContextMenuItem.Shortcut")));
			this.m_saveAsContextMenuItem.ShowShortcut = ((bool)(resources.GetObject("m_saveAsContextMenuItem.ShowShortcut")));
			this.m_saveAsContextMenuItem.Text = resources.GetString("m_saveAsContextMenuItem.Text");
			this.m_saveAsContextMenuItem.Visible = ((bool)(resources.GetObject("m_saveAsContextMenuItem.Visible")));
			this.m_saveAsContextMenuItem.Click += new System.EventHandler(this.SaveAsMenuItemClickHandler);
			// 
			// m_toolBarSeparator2
			// 
			this.m_toolBarSeparator2.Enabled = ((bool)(resources.GetObject("m_toolBarSeparator2.Enabled")));
			this.m_toolBarSeparator2.ImageIndex = ((int)(resources.GetObject("m_toolBarSeparator2.ImageIndex")));
			this.m_toolBarSeparator2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.m_toolBarSeparator2.Text = resources.GetString("m_toolBarSeparator2.Text");
			this.m_toolBarSeparator2.ToolTipText = resources.GetString("m_toolBarSeparator2.ToolTipText");
			this.m_toolBarSeparator2.Visible = ((bool)(resources.GetObject("m_toolBarSeparator2.Visible")));
			// 
			// m_addInstrumentToolBarButton
			// 
			this.m_addInstrumentToolBarButton.Enabled = ((bool)(resources.GetObject("m_addInstrumentToolBarButton.Enabled")));
			this.m_addInstrumentToolBarButton.ImageIndex = ((int)(resources.GetObject("m_addInstrumentToolBarButton.ImageIndex")));
			this.m_addInstrumentToolBarButton.Text = resources.GetString("m_addInstrumentToolBarButton.Text");
			this.m_addInstrumentToolBarButton.ToolTipText = resources.GetString("m_addInstrumentToolBarButton.ToolTipText");
			this.m_addInstrumentToolBarButton.Visible = ((bool)(resources.GetObject("m_addInstrumentToolBarButton.Visible")));
			// 
			// m_toolBarSeparator3
			// 
			this.m_toolBarSeparator3.Enabled = ((bool)(resources.GetObject("m_toolBarSeparator3.Enabled")));
			this.m_toolBarSeparator3.ImageIndex = ((int)(resources.GetObject("m_toolBarSeparator3.ImageIndex")));
			this.m_toolBarSeparator3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			this.m_toolBarSeparator3.Text = resources.GetString("m_toolBarSeparator3.Text");
			this.m_toolBarSeparator3.ToolTipText = resources.GetString("m_toolBarSeparator3.ToolTipText");
			this.m_toolBarSeparator3.Visible = ((bool)(resources.GetObject("m_toolBarSeparator3.Visible")));
			// 
			// m_optionsToolBarButton
			// 
			this.m_optionsToolBarButton.Enabled = ((bool)(resources.GetObject("m_optionsToolBarButton.Enabled")));
			this.m_optionsToolBarButton.ImageIndex = ((int)(resources.GetObject("m_optionsToolBarButton.ImageIndex")));
			this.m_optionsToolBarButton.Text = resources.GetString("m_optionsToolBarButton.Text");
			this.m_optionsToolBarButton.ToolTipText = resources.GetString("m_optionsToolBarButton.ToolTipText");
			this.m_optionsToolBarButton.Visible = ((bool)(resources.GetObject("m_optionsToolBarButton.Visible")));
			// 
			// m_toolBarImageList
			// 
			this.m_toolBarImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
			this.m_toolBarImageList.ImageSize = ((System.Drawing.Size)(resources.GetObject("m_toolBarImageList.ImageSize")));
			this.m_toolBarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_toolBarImageList.ImageStream")));
			this.m_toolBarImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// m_taskPanel
			// 
			this.m_taskPanel.AccessibleDescription = ((string)(resources.GetObject("m_taskPanel.AccessibleDescription")));
			this.m_taskPanel.AccessibleName = ((string)(resources.GetObject("m_taskPanel.AccessibleName")));
			this.m_taskPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_taskPanel.Anchor")));
			this.m_taskPanel.AutoScroll = ((bool)(resources.GetObject("m_taskPanel.AutoScroll")));
			this.m_taskPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("m_taskPanel.AutoScrollMargin")));
			this.m_taskPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("m_taskPanel.AutoScrollMinSize")));
			this.m_taskPanel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(106)), ((System.Byte)(131)), ((System.Byte)(219)));
			this.m_taskPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_taskPanel.BackgroundImage")));
			this.m_taskPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.m_detailsTextPanel,
																					   this.m_detailsTitlePanel});
			this.m_taskPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_taskPanel.Dock")));
			this.m_taskPanel.Enabled = ((bool)(resources.GetObject("m_taskPanel.Enabled")));
			this.m_taskPanel.Font = ((System.Drawing.Font)(resources.GetObject("m_taskPanel.Font")));
			this.m_taskPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_taskPanel.ImeMode")));
			this.m_taskPanel.Location = ((System.Drawing.Point)(resources.GetObject("m_taskPanel.Location")));
			this.m_taskPanel.Name = "m_taskPanel";
			this.m_taskPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_taskPanel.RightToLeft")));
			this.m_taskPanel.Size = ((System.Drawing.Size)(resources.GetObject("m_taskPanel.Size")));
			this.m_taskPanel.TabIndex = ((int)(resources.GetObject("m_taskPanel.TabIndex")));
			this.m_taskPanel.Text = resources.GetString("m_taskPanel.Text");
			this.m_taskPanel.Visible = ((bool)(resources.GetObject("m_taskPanel.Visible")));
			// 
			// m_detailsTextPanel
			// 
			this.m_detailsTextPanel.AccessibleDescription = ((string)(resources.GetObject("m_detailsTextPanel.AccessibleDescription")));
			this.m_detailsTextPanel.AccessibleName = ((string)(resources.GetObject("m_detailsTextPanel.AccessibleName")));
			this.m_detailsTextPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_detailsTextPanel.Anchor")));
			this.m_detailsTextPanel.AutoScroll = ((bool)(resources.GetObject("m_detailsTextPanel.AutoScroll")));
			this.m_detailsTextPanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("m_detailsTextPanel.AutoScrollMargin")));
			this.m_detailsTextPanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("m_detailsTextPanel.AutoScrollMinSize")));
			this.m_detailsTextPanel.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(214)), ((System.Byte)(223)), ((System.Byte)(247)));
			this.m_detailsTextPanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_detailsTextPanel.BackgroundImage")));
			this.m_detailsTextPanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																							 this.m_detailsTextBox});
			this.m_detailsTextPanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_detailsTextPanel.Dock")));
			this.m_detailsTextPanel.Enabled = ((bool)(resources.GetObject("m_detailsTextPanel.Enabled")));
			this.m_detailsTextPanel.Font = ((System.Drawing.Font)(resources.GetObject("m_detailsTextPanel.Font")));
			this.m_detailsTextPanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_detailsTextPanel.ImeMode")));
			this.m_detailsTextPanel.Location = ((System.Drawing.Point)(resources.GetObject("m_detailsTextPanel.Location")));
			this.m_detailsTextPanel.Name = "m_detailsTextPanel";
			this.m_detailsTextPanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_detailsTextPanel.RightToLeft")));
			this.m_detailsTextPanel.Size = ((System.Drawing.Size)(resources.GetObject("m_detailsTextPanel.Size")));
			this.m_detailsTextPanel.TabIndex = ((int)(resources.GetObject("m_detailsTextPanel.TabIndex")));
			this.m_detailsTextPanel.Text = resources.GetString("m_detailsTextPanel.Text");
			this.m_detailsTextPanel.Visible = ((bool)(resources.GetObject("m_detailsTextPanel.Visible")));
			// 
			// m_detailsTextBox
			// 
			this.m_detailsTextBox.AccessibleDescription = ((string)(resources.GetObject("m_detailsTextBox.AccessibleDescription")));
			this.m_detailsTextBox.AccessibleName = ((string)(resources.GetObject("m_detailsTextBox.AccessibleName")));
			this.m_detailsTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_detailsTextBox.Anchor")));
			this.m_detailsTextBox.AutoSize = ((bool)(resources.GetObject("m_detailsTextBox.AutoSize")));
			this.m_detailsTextBox.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(214)), ((System.Byte)(223)), ((System.Byte)(247)));
			this.m_detailsTextBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_detailsTextBox.BackgroundImage")));
			this.m_detailsTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.m_detailsTextBox.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_detailsTextBox.Dock")));
			this.m_detailsTextBox.Enabled = ((bool)(resources.GetObject("m_detailsTextBox.Enabled")));
			this.m_detailsTextBox.Font = ((System.Drawing.Font)(resources.GetObject("m_detailsTextBox.Font")));
			this.m_detailsTextBox.ForeColor = System.Drawing.SystemColors.WindowText;
			this.m_detailsTextBox.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_detailsTextBox.ImeMode")));
			this.m_detailsTextBox.Location = ((System.Drawing.Point)(resources.GetObject("m_detailsTextBox.Location")));
			this.m_detailsTextBox.MaxLength = ((int)(resources.GetObject("m_detailsTextBox.MaxLength")));
			this.m_detailsTextBox.Multiline = ((bool)(resources.GetObject("m_detailsTextBox.Multiline")));
			this.m_detailsTextBox.Name = "m_detailsTextBox";
			this.m_detailsTextBox.PasswordChar = ((char)(resources.GetObject("m_detailsTextBox.PasswordChar")));
			this.m_detailsTextBox.ReadOnly = true;
			this.m_detailsTextBox.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_detailsTextBox.RightToLeft")));
			this.m_detailsTextBox.ScrollBars = ((System.Windows.Forms.ScrollBars)(resources.GetObject("m_detailsTextBox.ScrollBars")));
			this.m_detailsTextBox.Size = ((System.Drawing.Size)(resources.GetObject("m_detailsTextBox.Size")));
			this.m_detailsTextBox.TabIndex = ((int)(resources.GetObject("m_detailsTextBox.TabIndex")));
			this.m_detailsTextBox.TabStop = false;
			this.m_detailsTextBox.Text = resources.GetString("m_detailsTextBox.Text");
			this.m_detailsTextBox.TextAlign = ((System.Windows.Forms.HorizontalAlignment)(resources.GetObject("m_detailsTextBox.TextAlign")));
			this.m_detailsTextBox.Visible = ((bool)(resources.GetObject("m_detailsTextBox.Visible")));
			this.m_detailsTextBox.WordWrap = ((bool)(resources.GetObject("m_detailsTextBox.WordWrap")));
			// 
			// m_detailsTitlePanel
			// 
			this.m_detailsTitlePanel.AccessibleDescription = ((string)(resources.GetObject("m_detailsTitlePanel.AccessibleDescription")));
			this.m_detailsTitlePanel.AccessibleName = ((string)(resources.GetObject("m_detailsTitlePanel.AccessibleName")));
			this.m_detailsTitlePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_detailsTitlePanel.Anchor")));
			this.m_detailsTitlePanel.AutoScroll = ((bool)(resources.GetObject("m_detailsTitlePanel.AutoScroll")));
			this.m_detailsTitlePanel.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("m_detailsTitlePanel.AutoScrollMargin")));
			this.m_detailsTitlePanel.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("m_detailsTitlePanel.AutoScrollMinSize")));
			this.m_detailsTitlePanel.BackColor = System.Drawing.Color.White;
			this.m_detailsTitlePanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_detailsTitlePanel.BackgroundImage")));
			this.m_detailsTitlePanel.Controls.AddRange(new System.Windows.Forms.Control[] {
																							  this.m_detailsTitleLabel});
			this.m_detailsTitlePanel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_detailsTitlePanel.Dock")));
			this.m_detailsTitlePanel.Enabled = ((bool)(resources.GetObject("m_detailsTitlePanel.Enabled")));
			this.m_detailsTitlePanel.Font = ((System.Drawing.Font)(resources.GetObject("m_detailsTitlePanel.Font")));
			this.m_detailsTitlePanel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_detailsTitlePanel.ImeMode")));
			this.m_detailsTitlePanel.Location = ((System.Drawing.Point)(resources.GetObject("m_detailsTitlePanel.Location")));
			this.m_detailsTitlePanel.Name = "m_detailsTitlePanel";
			this.m_detailsTitlePanel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_detailsTitlePanel.RightToLeft")));
			this.m_detailsTitlePanel.Size = ((System.Drawing.Size)(resources.GetObject("m_detailsTitlePanel.Size")));
			this.m_detailsTitlePanel.TabIndex = ((int)(resources.GetObject("m_detailsTitlePanel.TabIndex")));
			this.m_detailsTitlePanel.Text = resources.GetString("m_detailsTitlePanel.Text");
			this.m_detailsTitlePanel.Visible = ((bool)(resources.GetObject("m_detailsTitlePanel.Visible")));
			// 
			// m_detailsTitleLabel
			// 
			this.m_detailsTitleLabel.AccessibleDescription = ((string)(resources.GetObject("m_detailsTitleLabel.AccessibleDescription")));
			this.m_detailsTitleLabel.AccessibleName = ((string)(resources.GetObject("m_detailsTitleLabel.AccessibleName")));
			this.m_detailsTitleLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_detailsTitleLabel.Anchor")));
			this.m_detailsTitleLabel.AutoSize = ((bool)(resources.GetObject("m_detailsTitleLabel.AutoSize")));
			this.m_detailsTitleLabel.BackColor = System.Drawing.Color.White;
			this.m_detailsTitleLabel.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_detailsTitleLabel.Dock")));
			this.m_detailsTitleLabel.Enabled = ((bool)(resources.GetObject("m_detailsTitleLabel.Enabled")));
			this.m_detailsTitleLabel.Font = ((System.Drawing.Font)(resources.GetObject("m_detailsTitleLabel.Font")));
			this.m_detailsTitleLabel.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(33)), ((System.Byte)(93)), ((System.Byte)(198)));
			this.m_detailsTitleLabel.Image = ((System.Drawing.Image)(resources.GetObject("m_detailsTitleLabel.Image")));
			this.m_detailsTitleLabel.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_detailsTitleLabel.ImageAlign")));
			this.m_detailsTitleLabel.ImageIndex = ((int)(resources.GetObject("m_detailsTitleLabel.ImageIndex")));
			this.m_detailsTitleLabel.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_detailsTitleLabel.ImeMode")));
			this.m_detailsTitleLabel.Location = ((System.Drawing.Point)(resources.GetObject("m_detailsTitleLabel.Location")));
			this.m_detailsTitleLabel.Name = "m_detailsTitleLabel";
			this.m_detailsTitleLabel.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_detailsTitleLabel.RightToLeft")));
			this.m_detailsTitleLabel.Size = ((System.Drawing.Size)(resources.GetObject("m_detailsTitleLabel.Size")));
			this.m_detailsTitleLabel.TabIndex = ((int)(resources.GetObject("m_detailsTitleLabel.TabIndex")));
			this.m_detailsTitleLabel.Text = resources.GetString("m_detailsTitleLabel.Text");
			this.m_detailsTitleLabel.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_detailsTitleLabel.TextAlign")));
			this.m_detailsTitleLabel.Visible = ((bool)(resources.GetObject("m_detailsTitleLabel.Visible")));
			// 
			// m_splitter
			// 
			this.m_splitter.AccessibleDescription = ((string)(resources.GetObject("m_splitter.AccessibleDescription")));
			this.m_splitter.AccessibleName = ((string)(resources.GetObject("m_splitter.AccessibleName")));
			this.m_splitter.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_splitter.Anchor")));
			this.m_splitter.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_splitter.BackgroundImage")));
			this.m_splitter.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_splitter.Dock")));
			this.m_splitter.Enabled = ((bool)(resources.GetObject("m_splitter.Enabled")));
			this.m_splitter.Font = ((System.Drawing.Font)(resources.GetObject("m_splitter.Font")));
			this.m_splitter.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_splitter.ImeMode")));
			this.m_splitter.Location = ((System.Drawing.Point)(resources.GetObject("m_splitter.Location")));
			this.m_splitter.MinExtra = ((int)(resources.GetObject("m_splitter.MinExtra")));
			this.m_splitter.MinSize = ((int)(resources.GetObject("m_splitter.MinSize")));
			this.m_splitter.Name = "m_splitter";
			this.m_splitter.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_splitter.RightToLeft")));
			this.m_splitter.Size = ((System.Drawing.Size)(resources.GetObject("m_splitter.Size")));
			this.m_splitter.TabIndex = ((int)(resources.GetObject("m_splitter.TabIndex")));
			this.m_splitter.TabStop = false;
			this.m_splitter.Visible = ((bool)(resources.GetObject("m_splitter.Visible")));
			// 
			// MainForm
			// 
			this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
			this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
			this.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("$this.Anchor")));
			this.AutoScaleBaseSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScaleBaseSize")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = ((System.Drawing.Size)(resources.GetObject("$this.ClientSize")));
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.m_instrumentExplorer,
																		  this.m_splitter,
																		  this.m_taskPanel,
																		  this.m_toolBar});
			this.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("$this.Dock")));
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.MaximumSize = ((System.Drawing.Size)(resources.GetObject("$this.MaximumSize")));
			this.Menu = this.m_mainMenu;
			this.MinimumSize = ((System.Drawing.Size)(resources.GetObject("$this.MinimumSize")));
			this.Name = "MainForm";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.StartPosition = ((System.Windows.Forms.FormStartPosition)(resources.GetObject("$this.StartPosition")));
			this.Text = resources.GetString("$this.Text");
			this.Visible = ((bool)(resources.GetObject("$this.Visible")));
			this.m_taskPanel.ResumeLayout(false);
			this.m_detailsTextPanel.ResumeLayout(false);
			this.m_detailsTitlePanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[System.STAThread]
		private static void Main() 
		{
			// Runs first, before any handler or form is created.
			FPUExceptionDisabler.Disable();
			
			// Set before the handlers are attached so every error dialog has a caption.
			MainForm.ExceptionHandlers.ProductName = ResMgr.GetString( "ProductName" );
            // The AppDomain event covers exceptions on non-UI threads and the ThreadException
            // event covers the UI message loop; both route to HandleException, which reports and
            // then exits.
            System.AppDomain.CurrentDomain.UnhandledException += new System.UnhandledExceptionEventHandler( MainForm.ExceptionHandlers.AppDomainUnhandledException );
            System.Windows.Forms.Application.ThreadException += new System.Threading.ThreadExceptionEventHandler( MainForm.ExceptionHandlers.ThreadException );

			// check to see if the IviConfigServer is installed before trying to create the Form
			try
			{
				// Probes the configuration server before the form exists; on failure the warning
				// has no owner window and Main returns without starting a message loop.
				Agilent.TMFramework.InstrumentIO.Configuration.InstrumentExplorer.CheckIviConfigServerLoad();
			}
			catch ( IviConfigStoreException ex )
			{
				MainForm.ExceptionHandlers.HandleIviConfigStoreException( ex );
				System.Windows.Forms.Application.Exit();
				return;
			}

			System.Windows.Forms.Application.Run( new MainForm() );
		}

		/// <summary>
		/// Prompts only when the store is modified. Yes saves through Save, which falls back to
		/// Save As when the store has no location; if that dialog is cancelled, closing still
		/// proceeds. Cancel keeps the window open, No closes without saving, and exceptions thrown
		/// while prompting are ignored.
		/// </summary>
		protected override void OnClosing( System.ComponentModel.CancelEventArgs e )
		{
			if ( m_instrumentExplorer.IsModified )
			{
				try {		
					string msg                           = ResMgr.GetString ( "SaveConfigStoreBeforeExit" );
					System.Windows.Forms.MessageBoxButtons msgButtons = System.Windows.Forms.MessageBoxButtons.YesNoCancel;
					System.Windows.Forms.MessageBoxIcon msgIcon       = System.Windows.Forms.MessageBoxIcon.Question;
					System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show( this, msg, this.Text, msgButtons, msgIcon );
					if ( result == System.Windows.Forms.DialogResult.Yes )
					{
						Save();
					}
					else if ( result == System.Windows.Forms.DialogResult.Cancel )
					{
						e.Cancel = true;
					}
				}
				catch ( System.Exception )
				{
					// do nothing
				}
			}
		}

		/// <summary>
		/// Used by both the File menu and the open toolbar drop-down.
		/// </summary>
		private void OpenMasterStoreMenuItemClickHandler( object sender, System.EventArgs e )
		{
			OpenMasterStore();
		}

		/// <summary>
		/// Used by both the File menu and the open toolbar drop-down; it shows a file dialog,
		/// unlike the open toolbar button itself.
		/// </summary>
		private void OpenConfigStoreMenuItemClickHandler( object sender, System.EventArgs e )
		{
			Open();
		}

		/// <summary>
		/// Shared by the File menu and the save drop-down; Save handles its own exceptions.
		/// </summary>
		private void SaveMenuItemClickHandler( object sender, System.EventArgs e )
		{
			Save();
		}

		private void SaveAsMenuItemClickHandler( object sender, System.EventArgs e )
		{
			SaveAs();
		}

		private void ExitMenuItemClick( object sender, System.EventArgs e )
		{
			Close();
		}

		private void FindInstrumentsMenuItemClick( object sender, System.EventArgs e )
		{
			DiscoverInstruments();
		}

		/// <summary>
		/// Unlike the toolbar path, these two menu handlers have no try/catch, so exceptions go to
		/// the application's thread-exception handler.
		/// </summary>
		private void CancelFindInstrumentsMenuItemClick( object sender, System.EventArgs e )
		{
			m_instrumentExplorer.CancelOperation();
		}

		private void AddInstrumentMenuItemClick( object sender, System.EventArgs e )
		{
			m_instrumentExplorer.DisplayAddHardwareAssetDialog();
		}

		private void OptionsMenuItemClick( object sender, System.EventArgs e )
		{
			DisplayOptionsDialog();
		}

		/// <summary>
		/// The help file is expected next to the executable with a .chm extension; for example,
		/// App.exe in a folder gives App.chm in the same folder.
		/// </summary>
		private void HelpTopicsMenuItemClick( object sender, System.EventArgs e )
		{	
			string chmFilePath = this.GetType().Module.Assembly.Location;
			chmFilePath = System.IO.Path.ChangeExtension( chmFilePath, ".chm" );
			System.Windows.Forms.Help.ShowHelp( this, chmFilePath );
		}

		/// <summary>
		/// Any failure, including a missing bitmap resource (a null stream makes the Bitmap
		/// constructor throw), is swallowed and no dialog appears. The finally block disposes the
		/// box in every case.
		/// </summary>
		private void HelpAboutMenuItemClick( object sender, System.EventArgs e )
		{
			AboutBoxForm aboutBox = null;
			try 
			{
				// create the AboutBoxForm
				aboutBox = new AboutBoxForm();
		
				// configure the dialog box 
				aboutBox.Icon = this.Icon;
				// The resource format string receives the form's caption as its first argument.
				aboutBox.Text = string.Format( ResMgr.GetString( "AboutBox_Title" ), this.Text );
				aboutBox.AboutText = ResMgr.GetString( "AboutBox_Desc" );
				// Shows the version of the executing assembly, not the explorer library's version.
				aboutBox.VersionInfo = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

				// load the ProductName bitmap from the resource assembly
				string resourceFileName = this.GetType().Namespace + ".AboutBox.bmp";
				// The resource name is the form's namespace followed by .AboutBox.bmp.
				System.IO.Stream stream = this.GetType().Module.Assembly.GetManifestResourceStream( resourceFileName );
				System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap( stream );
				stream.Close();
				aboutBox.PictureBox.Image = bitmap;

				// display the dialog box
				aboutBox.ShowDialog( this );
			}
			catch ( System.Exception )
			{
				// eat the exception
			}
			finally
			{
				if ( aboutBox != null)
				{
					aboutBox.Dispose();
				}
			}
		}

		/// <summary>
		/// The open button's body opens the master store directly; choosing a file goes through its
		/// drop-down menu. Separators match no branch and do nothing. Config-store errors become
		/// warnings, and any other exception is reported and ends the application.
		/// </summary>
		private void ToolBarButtonClickHandler( object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e )
		{
			try 
			{
				if ( e.Button == m_openToolBarButton )
				{
					OpenMasterStore();
				}
				else if ( e.Button == m_saveToolBarButton )
				{
					Save();
				}
				else if ( e.Button == m_findToolBarButton )
				{
					DiscoverInstruments();
				}
				else if ( e.Button == m_cancelFindToolBarButton )
				{
					m_instrumentExplorer.CancelOperation();
				}
				else if ( e.Button == m_addInstrumentToolBarButton )
				{
					m_instrumentExplorer.DisplayAddHardwareAssetDialog();
				}
				else if ( e.Button == m_optionsToolBarButton )
				{
					DisplayOptionsDialog();
				}
			}
			catch ( Agilent.TMFramework.InstrumentIO.Configuration.IviConfigStoreException ex )
			{
				MainForm.ExceptionHandlers.HandleIviConfigStoreException( ex );
			}
			catch ( System.Exception ex )
			{
				MainForm.ExceptionHandlers.HandleException( ex );
			}
		}

		// 
		// Handler for popping up the context menu
		//
		private void ContextMenuPopupEventHandler( object sender, Agilent.TMFramework.InstrumentIO.Configuration.ContextMenuPopupEventArgs e )
		{
			// Stored first so the click handlers of the items added below can find the node later.
			m_treeNode = e.TreeNode;

			// add custom menu items
			if ( e.TreeNode.Parent == null )
			{
				string menuItemText = ResMgr.GetString( "CtxMnu_FindInstruments" );
				System.Windows.Forms.MenuItem findInstrumentsMenuItem 
					= new System.Windows.Forms.MenuItem( menuItemText, new System.EventHandler( this.FindInstrumentsMenuItemClick ) );
				e.ContextMenu.MenuItems.Add( findInstrumentsMenuItem );
			}
			else if ( e.TreeNode is Agilent.TMFramework.InstrumentIO.Configuration.HardwareAssetTreeNode )
			{
				// Assumes the explorer's own menu ends with Delete and Rename. Both new items are
				// inserted at the same index, so the second one lands above the first. For
				// example, with 5 items the index is 3: Interactive IO goes to 3, then the session
				// item takes 3 and pushes Interactive IO to 4, ahead of Delete and Rename.
				int index = e.ContextMenu.MenuItems.Count - 2; // before "Delete" and "Rename"

				// add the interactive IO menu item
				string menuItemText = ResMgr.GetString( "CtxMnu_InterativeIO" );
				System.Windows.Forms.MenuItem interactiveIOMenuItem 
					= new System.Windows.Forms.MenuItem( menuItemText, new System.EventHandler( this.InteractiveIOMenuItemOnClickEventHandler ) );
				e.ContextMenu.MenuItems.Add( index, interactiveIOMenuItem );
				
				// add the create instrument session menu item
				menuItemText = ResMgr.GetString( "CtxMnu_CreateDriverSession" );
				System.Windows.Forms.MenuItem createInstrumentSessionMenuItem 
					= new System.Windows.Forms.MenuItem( menuItemText, new System.EventHandler( this.InstrumentSessionWizardMenuItemOnClickEventHandler ) );
				e.ContextMenu.MenuItems.Add( index, createInstrumentSessionMenuItem );
				
			}
		}

		void InteractiveIOMenuItemOnClickEventHandler( object sender, System.EventArgs e )
		{
			LaunchInteractiveIO( m_treeNode );
		}

		void InstrumentSessionWizardMenuItemOnClickEventHandler( object sender, System.EventArgs e )
		{
			LaunchInstrumentSessionWizard( m_treeNode );
		}

		private void DiscoveryProgressUpdateEventHandler( object sender, Agilent.TMFramework.ProgressUpdateEventArgs e )
		{
			// Progress events outside a discovery run have no control to update.
			if ( m_progressControl == null )
			{
				return;
			}

			m_progressControl.UpdateProgress( e.Message, e.PercentComplete );
		}

		private void IeTreeViewAfterSelectEventHandler( object sender, System.Windows.Forms.TreeViewEventArgs e )
		{
			// Selection updates both the title and the details text.
			RefreshDetailsPane( e.Node );
		}

		private void IeTreeNodeModifiedEventHandler( object sender, System.Windows.Forms.TreeViewEventArgs e )
		{
			// get the new node details for this node and display them

			System.Collections.Specialized.NameValueCollection detailsCol = m_instrumentExplorer.GetTreeNodeDetails( e.Node );
			// A modification refreshes only the details text; the title label keeps what the last
			// selection set.
			UpdateNodeDetails( detailsCol );
		}

		private void IeTreeViewDeletingNodeEventHandler( object sender, System.Windows.Forms.TreeViewCancelEventArgs e )
		{
			// show a dialog to confirm user wants to delete this node
			string msg;

			// The confirmation text depends on the node type, with a generic message for any other
			// node.
			if ( e.Node is Agilent.TMFramework.InstrumentIO.Configuration.HardwareAssetTreeNode )
			{
				msg = ResMgr.GetString ( "Dlg_DeleteHardwareAssetNode" );
			}
			else if ( e.Node is Agilent.TMFramework.InstrumentIO.Configuration.LogicalNameTreeNode )
			{
				msg = ResMgr.GetString ( "Dlg_DeleteLogicalNameNode" );
			}
			else
			{
				msg = ResMgr.GetString ( "Dlg_DeleteNode" );
			}

			string caption                       = ResMgr.GetString ( "ProductName" );
			System.Windows.Forms.MessageBoxButtons buttons    = System.Windows.Forms.MessageBoxButtons.YesNo;
			System.Windows.Forms.MessageBoxIcon icon          = System.Windows.Forms.MessageBoxIcon.Exclamation;
			
			System.Windows.Forms.DialogResult result = System.Windows.Forms.MessageBox.Show( this, msg, caption, buttons, icon );
			// Answering No cancels the event, so the explorer keeps the node.
			if ( result == System.Windows.Forms.DialogResult.No )
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// Yes saves to the current location with no Save As fallback, No discards the changes, and
		/// Cancel keeps the current store loaded. Every exception is caught and routed to the
		/// matching handler.
		/// </summary>
		private void OpenMasterStore()
		{
			try 
			{
				// if the configStore is modified ask them if they want to save it
				if ( m_instrumentExplorer.IsModified )
				{
					System.Windows.Forms.DialogResult result = DisplayFileModifiedDialog();
					if ( result == System.Windows.Forms.DialogResult.Cancel )
					{
						return;
					}

					if ( result == System.Windows.Forms.DialogResult.Yes )
					{
						m_instrumentExplorer.SaveConfigStore();
					}
				}

				m_instrumentExplorer.LoadMasterStore();
			}
			catch ( Agilent.TMFramework.InstrumentIO.Configuration.IviConfigStoreException ex )
			{
				MainForm.ExceptionHandlers.HandleIviConfigStoreException( ex );
			}
			catch ( System.Exception ex )
			{
				MainForm.ExceptionHandlers.HandleException( ex );
			}		}

		/// <summary>
		/// Follows the same save prompt as OpenMasterStore, then lets the user pick a file;
		/// cancelling the file dialog leaves the current store loaded.
		/// </summary>
		private void Open()
		{
			System.Windows.Forms.OpenFileDialog ofd = null;
			try 
			{
				// if the configStore is modified ask them if they want to save it
				if ( m_instrumentExplorer.IsModified )
				{
					System.Windows.Forms.DialogResult result = DisplayFileModifiedDialog();
					if ( result == System.Windows.Forms.DialogResult.Cancel )
					{
						return;
					}

					if ( result == System.Windows.Forms.DialogResult.Yes )
					{
						m_instrumentExplorer.SaveConfigStore();
					}
				}

				// create an OpenFileDialog object
				ofd = new System.Windows.Forms.OpenFileDialog();
				string filter  = ResMgr.GetString( "OpenFileDlg_FilterText" );
				// The resource format string receives three filter pairs as {0}, {1} and {2}, for
				// example "(*.xml)|*.xml" for XML stores.
				ofd.Filter     = string.Format( filter, "(*.xml)|*.xml", "(*.bak)|*.bak", "(*.*)|*.*");
				ofd.Title      = ResMgr.GetString( "OpenFileDlg_Title" );
				ofd.DefaultExt = "xml";
				ofd.Multiselect = false;

				// display the OpenFileDialog, see if user selected a file
				if ( ofd.ShowDialog( this ) == System.Windows.Forms.DialogResult.OK )
				{
					m_instrumentExplorer.LoadConfigStore( ofd.FileName );
				}
			}
			catch ( Agilent.TMFramework.InstrumentIO.Configuration.IviConfigStoreException ex )
			{
				MainForm.ExceptionHandlers.HandleIviConfigStoreException( ex );
			}
			catch ( System.Exception ex )
			{
				MainForm.ExceptionHandlers.HandleException( ex );
			}
			finally
			{
				// The early Cancel return also passes through finally, where ofd is still null.
				if ( ofd != null )
				{
					ofd.Dispose();
				}
			}
		}

		private void Save()
		{
			// check that the configstore has a location
			string configFileName = m_instrumentExplorer.CurrentStoreLocation;
			// A store with a null or empty location, for example one never saved, is routed to
			// Save As instead.
			if ( configFileName == null || configFileName.Length == 0 )
			{
				SaveAs();
				return;
			}

			try 
			{
				m_instrumentExplorer.SaveConfigStore();
			}
			catch ( Agilent.TMFramework.InstrumentIO.Configuration.IviConfigStoreException ex )
			{
				MainForm.ExceptionHandlers.HandleIviConfigStoreException( ex );
			}
			catch ( System.Exception ex )
			{
				MainForm.ExceptionHandlers.HandleException( ex );
			}
		}

		private void SaveAs()
		{
			// Reuses the open dialog's filter resource with the same three pairs. Cancelling
			// leaves the store unsaved, and the dialog is disposed in finally.
			System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
			string filter  = ResMgr.GetString( "OpenFileDlg_FilterText" );
			sfd.Filter     = string.Format( filter, "(*.xml)|*.xml", "(*.bak)|*.bak", "(*.*)|*.*");
			sfd.Title      = ResMgr.GetString( "SaveFileDlg_Title" );
			sfd.DefaultExt = "xml";
			try 
			{
				if ( sfd.ShowDialog( this ) == System.Windows.Forms.DialogResult.OK )
				{
					// save the config store
					m_instrumentExplorer.SaveConfigStore( sfd.FileName );
				}
			}
			catch ( Agilent.TMFramework.InstrumentIO.Configuration.IviConfigStoreException ex )
			{
				MainForm.ExceptionHandlers.HandleIviConfigStoreException( ex );
			}
			catch ( System.Exception ex )
			{
				MainForm.ExceptionHandlers.HandleException( ex );
			}
			finally
			{
				sfd.Dispose();
				sfd = null;
			}
		}

		/// <summary>
		/// Replaces the details panels with a progress control during the synchronous discovery and
		/// identification calls, then restores them.
		/// </summary>
		private void DiscoverInstruments()
		{
			try 
			{
				// suspend layout on the task panel
				m_taskPanel.SuspendLayout();

				// save the original location of the m_detailsTitle panel
				System.Drawing.Point detailsTitleLocation = m_detailsTitlePanel.Location;
				// The progress control takes the title panel's location and width and is anchored
				// to stretch horizontally with the task panel.
				int detailsTitleWidth = m_detailsTitlePanel.Width;

				// hide the two details panels
				m_detailsTitlePanel.Visible = false;
				m_detailsTextPanel.Visible = false;

				// create a progress control, position to (detailsTitleLocation)
				//   and hide the details pane panels
				m_progressControl = new ProgressControl();
				m_progressControl.Title = ResMgr.GetString( "FindProgress_Title" );
				m_progressControl.Location = detailsTitleLocation;
				m_progressControl.Size = new System.Drawing.Size( detailsTitleWidth, m_progressControl.Height );
				m_progressControl.Anchor = System.Windows.Forms.AnchorStyles.Top |
					                       System.Windows.Forms.AnchorStyles.Left |
					                       System.Windows.Forms.AnchorStyles.Right;
				m_taskPanel.Controls.Add( m_progressControl );
				m_taskPanel.ResumeLayout( true );
				// ResumeLayout and Update paint the progress control before the discovery call
				// starts on this thread.
				m_progressControl.Update();
				
				// update the user interface
				this.ConfigureUIForDiscoverInstruments( true );
				
				// start the discovery process
				if ( m_instrumentExplorer.DiscoverInstruments() )
				{
					m_progressControl.Title = ResMgr.GetString( "IdentifyProgress_Title" );
					// Identification runs only when discovery reports success; the progress title
					// is switched first so it labels that phase.
					m_instrumentExplorer.IdentifyDetectedInstruments( this );
				}

				// The tree may have changed, so the selected node's details are rebuilt.
				RefreshDetailsPane( m_instrumentExplorer.TreeView.SelectedNode );
			}
			catch ( Agilent.TMFramework.InstrumentIO.VisaNewerVersionRequiredException ex )
			{
				// Only the two VISA exceptions are caught here and shown as warnings with extra
				// resource text; other exceptions propagate after the finally block restores the
				// UI.
				string message = ex.Message + "\n\n";
				message += ResMgr.GetString( "AgilentVisaNewerVersionRequired" );

				System.Windows.Forms.MessageBox.Show( this, message, this.Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
			}
			catch ( Agilent.TMFramework.InstrumentIO.VisaNotInstalledException ex )
			{
				string message = ex.Message + "\n\n";
				message += ResMgr.GetString( "AgilentVisaNotInstalledError" );
				
				System.Windows.Forms.MessageBox.Show( this, message, this.Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );
			}
			finally
			{

				// update the user interface
				this.ConfigureUIForDiscoverInstruments( false );

				// resetore the original locatoin of the detailsPanel title
				System.Drawing.Point progressControlLocation = m_progressControl.Location;
				// The progress control's final position is read before disposal, because anchoring
				// may have moved or widened it.
				int progressControlWidth = m_progressControl.Width;
				m_taskPanel.SuspendLayout();

				// destory the progress control
				if ( m_progressControl != null )
				{
					m_taskPanel.Controls.Remove( m_progressControl );
					m_progressControl.Dispose();
					m_progressControl = null;
				}

				m_detailsTitlePanel.Location = progressControlLocation;
				m_detailsTitlePanel.Size = new System.Drawing.Size( progressControlWidth, m_detailsTitlePanel.Height );
				// The text panel sits directly under the title panel; for example, a progress
				// control at (0,40) and a 24-pixel title place the title at (0,40) and the text at
				// (0,64).
				m_detailsTextPanel.Location = new System.Drawing.Point( progressControlLocation.X, progressControlLocation.Y + m_detailsTitlePanel.Height );
				m_detailsTextPanel.Size = new System.Drawing.Size( progressControlWidth, m_detailsTextPanel.Height );
				m_detailsTitlePanel.Visible = true;
				m_detailsTextPanel.Visible = true;

				// resume layout on the task panel
				m_taskPanel.ResumeLayout( true );
			}
		}

		/// <summary>
		/// true disables the commands that conflict with discovery and enables the cancel commands;
		/// false reverses both.
		/// </summary>
		private void ConfigureUIForDiscoverInstruments( bool starting )
		{
			// disable controls
			//   save
			//   save as
			//   open
			//   find

			// open toolbar
			this.m_openToolBarButton.Enabled = ! starting;
			// save toolbar
			this.m_saveToolBarButton.Enabled = ! starting;
			// find toolbar
			this.m_findToolBarButton.Enabled = ! starting;
			// option toolbar
			this.m_optionsToolBarButton.Enabled = ! starting;
			// add hardware asset toolbar
			this.m_addInstrumentToolBarButton.Enabled = ! starting;

			// disable all menu items on top level menu bar
			foreach ( System.Windows.Forms.MenuItem item in m_mainMenu.MenuItems )
			{
				// This loop also sets the cancel-find menu item, so the cancel lines below must
				// come after it to leave that item enabled while starting. Top-level menus are
				// never disabled.
				foreach ( System.Windows.Forms.MenuItem subItem in item.MenuItems )
				{
					subItem.Enabled = ! starting;
				}
			}

			// cancel find
			m_toolsCancelFindMenuItem.Enabled = starting;
			this.m_cancelFindToolBarButton.Enabled = starting;

			// update the display
			m_toolBar.Update();
		}

		/// <summary>
		/// A null node, meaning nothing is selected, leaves the pane unchanged.
		/// </summary>
		private void RefreshDetailsPane( System.Windows.Forms.TreeNode node )
		{
			if ( node == null ) 
			{
				return;
			}

			// refresh the title panel
			if ( node is Agilent.TMFramework.InstrumentIO.Configuration.InterfaceTreeNode )
			{
				m_detailsTitleLabel.Text = ResMgr.GetString( "Details_Interface" );
			}
			else if ( node is Agilent.TMFramework.InstrumentIO.Configuration.HardwareAssetTreeNode )
			{
				m_detailsTitleLabel.Text = ResMgr.GetString( "Details_Instrument" );
			}
			else if ( node is Agilent.TMFramework.InstrumentIO.Configuration.LogicalNameTreeNode )
			{
				Agilent.TMFramework.InstrumentIO.Configuration.LogicalNameTreeNode logicalNameNode 
					= ( Agilent.TMFramework.InstrumentIO.Configuration.LogicalNameTreeNode ) node;

				Agilent.TMFramework.InternalUtils.SessionDriverType sessionDriverType = Agilent.TMFramework.InternalUtils.ConfigStoreUtils.SessionDriverTypeOf( logicalNameNode.IviLogicalName );
				// A logical name whose session driver type is Unspecified gets the direct-IO
				// title; any other type gets the driver title.
				if ( sessionDriverType == Agilent.TMFramework.InternalUtils.SessionDriverType.Unspecified )
				{
					m_detailsTitleLabel.Text = ResMgr.GetString( "Details_LogicalName_DirectIO" );
				}
				else
				{
					m_detailsTitleLabel.Text = ResMgr.GetString( "Details_LogicalName_Driver" );
				}
			}
			else if ( node.Parent == null )
			{
				m_detailsTitleLabel.Text = ResMgr.GetString( "Details_ConfigServerRoot" );
			}
			else
			{
				m_detailsTitleLabel.Text = ResMgr.GetString( "Details" );
			}

			// refresh the detail pane
			System.Collections.Specialized.NameValueCollection detailsCol = m_instrumentExplorer.GetTreeNodeDetails( node );
			UpdateNodeDetails( detailsCol );
		}

		/// <summary>
		/// A null collection leaves the previous text in place.
		/// </summary>
		private void UpdateNodeDetails( System.Collections.Specialized.NameValueCollection details )
		{
			if ( details == null ) 
			{
				return;
			}

			// set text
			System.Collections.ArrayList list = new System.Collections.ArrayList( 10 );
			for ( int i = 0; i < details.Count; i ++ )
			{
				// Each pair becomes one line, for example a key Name with value Scope1 gives
				// "Name: Scope1".
				string s = string.Format( "{0}: {1}", details.GetKey( i ), details[ i ] );
				list.Add( s );
			}
			this.m_detailsTextBox.Lines = ( string[] ) list.ToArray( typeof( string ) );

			// resize the window to fully display the detail control
			
			// get the number of lines rendered
            const uint EM_GETLINECOUNT = 186;
            // EM_GETLINECOUNT reports lines after word wrap, which the Lines array cannot show.
            System.IntPtr retVal                      = SendMessage( m_detailsTextBox.Handle, EM_GETLINECOUNT, System.UIntPtr.Zero, System.IntPtr.Zero );
			int numLinesRendered                = retVal.ToInt32();
			
			numLinesRendered                    = System.Math.Max( numLinesRendered, list.Count );
			// Height is the larger of rendered lines and pairs, with a minimum of 2, times the
			// font height; for example, 3 pairs with one wrapped line give 4 lines, and a 13-pixel
			// font gives 52 pixels.
			int heightToSet                     = System.Math.Max( 2, numLinesRendered ) * m_detailsTextBox.Font.Height;
			m_detailsTextPanel.Height           = heightToSet;
			m_detailsTextBox.Height             = heightToSet;
		}

		private void LaunchInteractiveIO( System.Windows.Forms.TreeNode treeNode )
		{
			// The code below implements the functionality that executing the Interactive IO
			// application accepting the IVI Logical Name (or IVI Resource Name) as an
			// argument passed to interactiveio.
			//

			Agilent.TMFramework.InstrumentIO.Configuration.HardwareAssetTreeNode hardwareAssetNode = treeNode as Agilent.TMFramework.InstrumentIO.Configuration.HardwareAssetTreeNode;

			// Only hardware asset nodes that carry an asset can be launched; anything else returns
			// silently.
			if ( hardwareAssetNode == null )
				return;

			if ( hardwareAssetNode.IviHardwareAsset == null )
				return;

			try
			{
				// Append the path to the TMTV2.0 InteractiveIO.exe
				string interactiveIOFileName = System.IO.Path.Combine( m_assemblyPath, "InteractiveIO.exe" );
			
				// The asset's IO resource descriptor is passed as the only command-line argument.
				System.Diagnostics.Process.Start( interactiveIOFileName, hardwareAssetNode.IviHardwareAsset.IOResourceDescriptor );
			}
			catch (System.Exception ex)
			{
				// A launch failure is shown in the error reporter, and the application keeps
				// running, unlike HandleException.
				Agilent.TMFramework.InternalUtils.WinForms.ErrorReporter err
					= new Agilent.TMFramework.InternalUtils.WinForms.ErrorReporter( "Toolkit:TMToolkit_ErrorReport@errors.example", this.Text, ex );
				Agilent.TMFramework.InternalUtils.WinForms.ErrorReporterForm f = new Agilent.TMFramework.InternalUtils.WinForms.ErrorReporterForm( err );
				f.ShowDialog();
				f.Dispose();
				return;
			}
		}

		/// <summary>
		/// Builds the wizard's positional argument array from the node, then applies its outputs.
		/// It accepts hardware asset and logical name nodes, but only a hardware asset run adds a
		/// new logical name to the tree.
		/// </summary>
		private void LaunchInstrumentSessionWizard( System.Windows.Forms.TreeNode treeNode )
		{
			Ivi.ConfigServer.Interop.IviHardwareAsset hardwareAssetInstance = null;
			Ivi.ConfigServer.Interop.IviLogicalName logicalNameInstance = null;
			bool saveOnCompletion = false;
			string newStoreLocation = null;
			string instrumentIdentification = string.Empty;

			// get the selected iviHardwareAsset )
			if ( treeNode is Agilent.TMFramework.InstrumentIO.Configuration.HardwareAssetTreeNode )
			{
				Agilent.TMFramework.InstrumentIO.Configuration.HardwareAssetTreeNode hardwareAssetNode = ( Agilent.TMFramework.InstrumentIO.Configuration.HardwareAssetTreeNode ) treeNode;
				hardwareAssetInstance = hardwareAssetNode.IviHardwareAsset;
				instrumentIdentification = m_instrumentExplorer.GetInstrumentIdentification( hardwareAssetNode );
			}
			else if ( treeNode is Agilent.TMFramework.InstrumentIO.Configuration.LogicalNameTreeNode )
			{
				Agilent.TMFramework.InstrumentIO.Configuration.LogicalNameTreeNode logicalNameNode = ( Agilent.TMFramework.InstrumentIO.Configuration.LogicalNameTreeNode ) treeNode;
				logicalNameInstance = logicalNameNode.IviLogicalName;
			}

			// get the master store location
			string masterStoreLocation = string.Empty;
			try 
			{
				 masterStoreLocation = m_instrumentExplorer.MasterStoreLocation;
			}
			catch ( Agilent.TMFramework.InstrumentIO.Configuration.IviConfigStoreException ex1 )
			{
				// Without a master location the wizard cannot be told which store to use, so it is
				// not shown.
				MainForm.ExceptionHandlers.HandleIviConfigStoreException( ex1 );
				return;
			}

			// get the current store
			string currentStore = m_instrumentExplorer.CurrentStoreLocation;

			// newStoreLocation is null if using the master ConfigStore
			if ( string.Compare( masterStoreLocation, currentStore, true ) != 0 )
			{
				newStoreLocation = currentStore;
			}

			// Positions matter to the wizard: 0 store, 1 store location or null for the master
			// store, 2 hardware asset, 3 logical name, 4 identification, 5 save flag, and 6 to 8
			// output slots.
			object[] args =
				new object [] {
								  m_instrumentExplorer.ConfigStore,
								  newStoreLocation,
								  hardwareAssetInstance,
								  logicalNameInstance,
								  instrumentIdentification,
								  saveOnCompletion,
								  null,	// output
								  null,	// output
								  null	// output
							  };
			try
			{
				Agilent.TMFramework.InternalUtils.WinForms.Wizard wiz = new Agilent.TMToolkit.VSWizards.NewDriverSessionWizard();

				EnvDTE.wizardResult res = EnvDTE.wizardResult.wizardResultFailure;

				object[] customParams = new object[0];

				// show the wizard
				wiz.Execute( null, 0, ref args, ref customParams, ref res );

				// process the new Ivi names
				if ( res == EnvDTE.wizardResult.wizardResultSuccess )
				{
					if ( treeNode is Agilent.TMFramework.InstrumentIO.Configuration.HardwareAssetTreeNode )
					{
						// The wizard writes the new logical name back into slot 3, which is then
						// added to the tree.
						logicalNameInstance = args[ 3 ] as Ivi.ConfigServer.Interop.IviLogicalName;
						if ( logicalNameInstance != null )
						{
							m_instrumentExplorer.AddIviLogicalNameToUI( logicalNameInstance );
						}
					}
					
					// save ?
					saveOnCompletion = (bool) args[ 5 ];
					if ( saveOnCompletion )
					{
						this.Save();
					}
				}
			}
			catch ( System.Exception ex )
			{
				// Wizard failures are reported, and the application keeps running.
				Agilent.TMFramework.InternalUtils.WinForms.ErrorReporter err
					= new Agilent.TMFramework.InternalUtils.WinForms.ErrorReporter( "Toolkit:TMToolkit_ErrorReport@errors.example", this.Text, ex );
				Agilent.TMFramework.InternalUtils.WinForms.ErrorReporterForm f = new Agilent.TMFramework.InternalUtils.WinForms.ErrorReporterForm( err );
				f.ShowDialog();
				f.Dispose();
				return;
			}
		}

		private void DisplayOptionsDialog()
		{
			OptionsDialog optionsDialog = null;
			try 
			{
				// The dialog receives the same options object the form holds. Exceptions are not
				// caught here: the toolbar path catches them, while the menu path leaves them to
				// the thread-exception handler.
				optionsDialog = new OptionsDialog( m_options );
				optionsDialog.ShowDialog( this );
			}
			finally
			{
				if ( optionsDialog != null )
				{
					optionsDialog.Dispose();
				}
			}
		}

		private System.Windows.Forms.DialogResult DisplayFileModifiedDialog()
		{
			string msg                           = ResMgr.GetString( "SaveModifiedConfiguration" );
			string productName                   = ResMgr.GetString( "ProductName" );
			System.Windows.Forms.MessageBoxButtons msgButtons = System.Windows.Forms.MessageBoxButtons.YesNoCancel;
			System.Windows.Forms.MessageBoxIcon msgIcon       = System.Windows.Forms.MessageBoxIcon.Question;
			// Callers treat Cancel as abort, Yes as save first, and No as discard.
			return System.Windows.Forms.MessageBox.Show( this, msg, productName, msgButtons, msgIcon );
		}

		/// <summary>
		/// Static state shared by the whole process; Main sets ProductName and the form sets
		/// OwnerWindow, and both are read by every handler.
		/// </summary>
		internal class ExceptionHandlers
		{
			public static string ProductName
			{
				get { return s_productName; }
				set
				{
					// Null is stored as empty so dialog captions never receive null.
					s_productName = ( value == null ) ? string.Empty : value;
				}
			}

			public static System.Windows.Forms.IWin32Window OwnerWindow
			{
				get { return s_ownerWindow; }
				set{ s_ownerWindow = value; }
			}

			public static void AppDomainUnhandledException( object sender, System.UnhandledExceptionEventArgs e )
			{
				// dont handle the ThreadAbortException
				if ( ! e.IsTerminating && ( e.ExceptionObject is System.Threading.ThreadAbortException ) )
				{
					return;
				}
				HandleException( ( System.Exception ) e.ExceptionObject );
			}

			public static void ThreadException( object sender, System.Threading.ThreadExceptionEventArgs e )
			{
				HandleException( e.Exception );
			}

			public static void HandleException( System.Exception ex )
			{
				Agilent.TMFramework.InternalUtils.WinForms.ErrorReporter err = new Agilent.TMFramework.InternalUtils.WinForms.ErrorReporter( "Toolkit:TMToolkit_ErrorReport@errors.example", s_productName, ex );
				Agilent.TMFramework.InternalUtils.WinForms.ErrorReporterForm f = new Agilent.TMFramework.InternalUtils.WinForms.ErrorReporterForm( err );
				f.ShowDialog();
				f.Dispose();
				// Every exception routed here ends the application after the report dialog closes.
				System.Windows.Forms.Application.Exit();
			}

			public static void HandleIviConfigStoreException( Agilent.TMFramework.InstrumentIO.Configuration.IviConfigStoreException ex )
			{
				string msg = ex.Message;
				// Config-store problems are warnings and the application continues; before the
				// form exists there is no owner, so the box is unowned.
				if ( s_ownerWindow != null)
				{
					System.Windows.Forms.MessageBox.Show( s_ownerWindow, msg, s_productName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );		
					return;
				}
				System.Windows.Forms.MessageBox.Show( msg, s_productName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning );		
			}

			private static string s_productName = string.Empty;
			private static System.Windows.Forms.IWin32Window s_ownerWindow = null;
		}
	}
}
