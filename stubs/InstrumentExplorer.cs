// Stand-in for the framework's explorer control (Agilent.TMFramework.InstrumentIO.Configuration): a tree
// of the configuration store (root, interfaces, hardware assets, logical names) with its context menu,
// the add-instrument dialog, and instrument discovery through the VISA stand-in.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Agilent.TMFramework;
using Ivi.ConfigServer.Interop;

namespace Agilent.TMFramework.InstrumentIO.Configuration
{
	public class IviConfigStoreException : Exception
	{
		public IviConfigStoreException( string message, Exception inner = null ) : base( message, inner ) { }
	}

	/// <summary>Names the store to open: a file, or the master store.</summary>
	public class Configuration
	{
		/// <summary>The store's file; null for the master store.</summary>
		public readonly string FileName;

		private Configuration( string fileName )
		{
			FileName = fileName;
		}

		public static Configuration FromConfigFile( string fileName )
		{
			return new Configuration( fileName );
		}

		public static Configuration FromDefaultLocation()
		{
			return new Configuration( null );
		}
	}

	public class InterfaceTreeNode : TreeNode
	{
		public InterfaceTreeNode( string name ) : base( name ) { }
	}

	public class HardwareAssetTreeNode : TreeNode
	{
		public readonly IviHardwareAsset IviHardwareAsset;

		public HardwareAssetTreeNode( IviHardwareAsset asset ) : base( asset.Name )
		{
			IviHardwareAsset = asset;
		}
	}

	public class LogicalNameTreeNode : TreeNode
	{
		public readonly IviLogicalName IviLogicalName;

		public LogicalNameTreeNode( IviLogicalName logicalName ) : base( logicalName.Name )
		{
			IviLogicalName = logicalName;
		}
	}

	public delegate void ContextMenuPopupEventHandler( object sender, ContextMenuPopupEventArgs e );

	public class ContextMenuPopupEventArgs : EventArgs
	{
		public readonly TreeNode TreeNode;
		public readonly ContextMenu ContextMenu;

		public ContextMenuPopupEventArgs( TreeNode treeNode, ContextMenu contextMenu )
		{
			TreeNode = treeNode;
			ContextMenu = contextMenu;
		}
	}

	public class InstrumentExplorer : UserControl
	{
		private readonly TreeView m_treeView = new TreeView();
		private IviConfigStore m_store = new IviConfigStore();
		private string m_location = string.Empty;
		private bool m_modified;
		private bool m_cancel;
		private readonly List<HardwareAssetTreeNode> m_detected = new List<HardwareAssetTreeNode>();
		private readonly Dictionary<IviHardwareAsset, string> m_identification = new Dictionary<IviHardwareAsset, string>();

		public event ContextMenuPopupEventHandler ContextMenuPopup;
		public event ProgressUpdateEventHandler ProgressUpdate;
		public event TreeViewEventHandler TreeNodeModified;
		public event TreeViewCancelEventHandler DeletingNode;

		public bool ConfirmOnShiftDelete;

		public InstrumentExplorer()
		{
			m_treeView.Dock = DockStyle.Fill;
			m_treeView.HideSelection = false;
			m_treeView.MouseUp += new MouseEventHandler( TreeViewMouseUp );
			m_treeView.AfterLabelEdit += new NodeLabelEditEventHandler( TreeViewAfterLabelEdit );
			Controls.Add( m_treeView );
			Populate();
		}

		public TreeView TreeView
		{
			get { return m_treeView; }
		}

		public IviConfigStore ConfigStore
		{
			get { return m_store; }
		}

		/// <summary>The file the store was loaded from or last saved to; empty when nothing is loaded.</summary>
		public string CurrentStoreLocation
		{
			get { return m_location; }
		}

		public bool IsModified
		{
			get { return m_modified; }
		}

		public string MasterStoreLocation
		{
			get
			{
				CheckIviConfigServerLoad();
				return IviConfigStore.MasterLocation;
			}
		}

		/// <summary>The configuration server counts as installed while its master store file exists.</summary>
		public static void CheckIviConfigServerLoad()
		{
			string master = IviConfigStore.MasterLocation;
			if ( string.IsNullOrEmpty( master ) || !File.Exists( master ) )
			{
				throw new IviConfigStoreException( "The IVI configuration server is not installed: no master configuration store was found (IVI_MASTER_STORE)." );
			}
		}

		public void LoadMasterStore()
		{
			LoadConfigStore( MasterStoreLocation );
		}

		public void LoadConfigStore( string file )
		{
			IviConfigStore store = new IviConfigStore();
			try
			{
				store.Deserialize( file );
			}
			catch ( Exception ex )
			{
				throw new IviConfigStoreException( string.Format( "The configuration store '{0}' could not be loaded: {1}", file, ex.Message ), ex );
			}
			m_store = store;
			m_location = file;
			m_modified = false;
			m_identification.Clear();
			m_detected.Clear();
			Populate();
		}

		public void SaveConfigStore()
		{
			SaveConfigStore( m_location );
		}

		public void SaveConfigStore( string file )
		{
			try
			{
				m_store.Serialize( file );
			}
			catch ( Exception ex )
			{
				throw new IviConfigStoreException( string.Format( "The configuration store could not be saved to '{0}': {1}", file, ex.Message ), ex );
			}
			m_location = file;
			m_modified = false;
			Root.Text = file;
		}

		private TreeNode Root
		{
			get { return m_treeView.Nodes[ 0 ]; }
		}

		private void Populate()
		{
			m_treeView.BeginUpdate();
			m_treeView.Nodes.Clear();
			m_treeView.Nodes.Add( new TreeNode( m_location ) );
			foreach ( IviHardwareAsset asset in m_store.HardwareAssets )
			{
				AddAssetNode( asset );
			}
			foreach ( IviLogicalName logicalName in m_store.LogicalNames )
			{
				AddLogicalNameNode( logicalName );
			}
			Root.ExpandAll();
			m_treeView.EndUpdate();
			m_treeView.SelectedNode = Root;
		}

		private HardwareAssetTreeNode AddAssetNode( IviHardwareAsset asset )
		{
			string interfaceName = asset.IOResourceDescriptor.Split( new string[] { "::" }, StringSplitOptions.None )[ 0 ];
			TreeNode interfaceNode = null;
			foreach ( TreeNode node in Root.Nodes )
			{
				if ( node is InterfaceTreeNode && string.Equals( node.Text, interfaceName, StringComparison.OrdinalIgnoreCase ) )
				{
					interfaceNode = node;
				}
			}
			if ( interfaceNode == null )
			{
				interfaceNode = new InterfaceTreeNode( interfaceName );
				Root.Nodes.Add( interfaceNode );
			}
			HardwareAssetTreeNode assetNode = new HardwareAssetTreeNode( asset );
			interfaceNode.Nodes.Add( assetNode );
			interfaceNode.Expand();
			return assetNode;
		}

		private LogicalNameTreeNode AddLogicalNameNode( IviLogicalName logicalName )
		{
			TreeNode parent = Root;
			IviHardwareAsset asset = logicalName.Session == null ? null : logicalName.Session.HardwareAsset;
			foreach ( TreeNode interfaceNode in Root.Nodes )
			{
				foreach ( TreeNode node in interfaceNode.Nodes )
				{
					if ( asset != null && node is HardwareAssetTreeNode && ( (HardwareAssetTreeNode) node ).IviHardwareAsset == asset )
					{
						parent = node;
					}
				}
			}
			LogicalNameTreeNode logicalNameNode = new LogicalNameTreeNode( logicalName );
			parent.Nodes.Add( logicalNameNode );
			parent.Expand();
			return logicalNameNode;
		}

		/// <summary>Adds the node of a logical name that is already in the store.</summary>
		public void AddIviLogicalNameToUI( IviLogicalName logicalName )
		{
			Modified( AddLogicalNameNode( logicalName ).Parent );
		}

		private void Modified( TreeNode node )
		{
			m_modified = true;
			if ( TreeNodeModified != null )
			{
				TreeNodeModified( this, new TreeViewEventArgs( node ) );
			}
		}

		public NameValueCollection GetTreeNodeDetails( TreeNode node )
		{
			NameValueCollection details = new NameValueCollection();
			if ( node is HardwareAssetTreeNode )
			{
				IviHardwareAsset asset = ( (HardwareAssetTreeNode) node ).IviHardwareAsset;
				details.Add( "Name", asset.Name );
				details.Add( "I/O Resource", asset.IOResourceDescriptor );
				details.Add( "Description", asset.Description );
				details.Add( "Identification", GetInstrumentIdentification( (HardwareAssetTreeNode) node ) );
			}
			else if ( node is LogicalNameTreeNode )
			{
				IviLogicalName logicalName = ( (LogicalNameTreeNode) node ).IviLogicalName;
				details.Add( "Name", logicalName.Name );
				details.Add( "Session", logicalName.Session == null ? string.Empty : logicalName.Session.Name );
				details.Add( "Driver", logicalName.Session == null ? string.Empty : logicalName.Session.SoftwareModuleName );
			}
			else if ( node is InterfaceTreeNode )
			{
				details.Add( "Interface", node.Text );
				details.Add( "Instruments", node.Nodes.Count.ToString() );
			}
			else if ( node != null && node.Parent == null )
			{
				details.Add( "Location", m_location );
				details.Add( "Instruments", m_store.HardwareAssets.Count.ToString() );
				details.Add( "Driver Sessions", m_store.DriverSessions.Count.ToString() );
				details.Add( "Logical Names", m_store.LogicalNames.Count.ToString() );
			}
			return details;
		}

		/// <summary>The instrument's *IDN? reply stored by the last identification, else an empty string.</summary>
		public string GetInstrumentIdentification( HardwareAssetTreeNode assetNode )
		{
			string reply;
			return m_identification.TryGetValue( assetNode.IviHardwareAsset, out reply ) ? reply : string.Empty;
		}

		private void TreeViewMouseUp( object sender, MouseEventArgs e )
		{
			TreeNode node = m_treeView.GetNodeAt( e.X, e.Y );
			if ( e.Button != MouseButtons.Right || node == null )
			{
				return;
			}
			m_treeView.SelectedNode = node;
			ContextMenu menu = CreateContextMenu( node );
			if ( menu.MenuItems.Count > 0 )
			{
				menu.Show( m_treeView, new Point( e.X, e.Y ) );
			}
		}

		/// <summary>The node's context menu: the control's own items, then whatever ContextMenuPopup adds.</summary>
		public ContextMenu CreateContextMenu( TreeNode node )
		{
			ContextMenu menu = new ContextMenu();
			if ( node is HardwareAssetTreeNode || node is LogicalNameTreeNode )
			{
				menu.MenuItems.Add( new MenuItem( "Delete", delegate { DeleteNode( node ); } ) );
				menu.MenuItems.Add( new MenuItem( "Rename", delegate { m_treeView.LabelEdit = true; node.BeginEdit(); } ) );
			}
			if ( ContextMenuPopup != null )
			{
				ContextMenuPopup( this, new ContextMenuPopupEventArgs( node, menu ) );
			}
			return menu;
		}

		private void DeleteNode( TreeNode node )
		{
			TreeViewCancelEventArgs e = new TreeViewCancelEventArgs( node, false, TreeViewAction.Unknown );
			if ( DeletingNode != null )
			{
				DeletingNode( this, e );
			}
			if ( e.Cancel )
			{
				return;
			}
			TreeNode parent = node.Parent;
			if ( node is HardwareAssetTreeNode )
			{
				IviHardwareAsset asset = ( (HardwareAssetTreeNode) node ).IviHardwareAsset;
				m_store.HardwareAssets.Remove( asset );
				foreach ( IviDriverSession session in m_store.DriverSessions )
				{
					if ( session.HardwareAsset == asset )
					{
						session.HardwareAsset = null;
					}
				}
				// Logical names whose session lost its asset hang under the root.
				TreeNode[] children = new TreeNode[ node.Nodes.Count ];
				node.Nodes.CopyTo( children, 0 );
				foreach ( TreeNode child in children )
				{
					child.Remove();
					Root.Nodes.Add( child );
				}
			}
			else
			{
				m_store.LogicalNames.Remove( ( (LogicalNameTreeNode) node ).IviLogicalName );
			}
			node.Remove();
			Modified( parent );
		}

		private void TreeViewAfterLabelEdit( object sender, NodeLabelEditEventArgs e )
		{
			m_treeView.LabelEdit = false;
			if ( string.IsNullOrEmpty( e.Label ) )
			{
				e.CancelEdit = true;
				return;
			}
			if ( e.Node is HardwareAssetTreeNode )
			{
				( (HardwareAssetTreeNode) e.Node ).IviHardwareAsset.Name = e.Label;
			}
			else if ( e.Node is LogicalNameTreeNode )
			{
				( (LogicalNameTreeNode) e.Node ).IviLogicalName.Name = e.Label;
			}
			e.Node.Text = e.Label;
			Modified( e.Node );
		}

		/// <summary>Asks for a new instrument's name, I/O resource descriptor and description, and adds it.</summary>
		public void DisplayAddHardwareAssetDialog()
		{
			using ( Form dialog = new Form() )
			{
				dialog.Text = "Add Instrument";
				dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
				dialog.StartPosition = FormStartPosition.CenterParent;
				dialog.ClientSize = new Size( 360, 140 );
				TextBox name = AddField( dialog, "Name", "&Name:", 10 );
				TextBox resource = AddField( dialog, "IOResourceDescriptor", "&I/O resource:", 40 );
				TextBox description = AddField( dialog, "Description", "&Description:", 70 );
				Button ok = new Button();
				ok.Text = "OK";
				ok.Name = "OK";
				ok.Location = new Point( 190, 105 );
				ok.Click += delegate
				{
					if ( name.Text.Trim().Length == 0 || resource.Text.Trim().Length == 0 )
					{
						MessageBox.Show( dialog, "Enter the instrument's name and I/O resource descriptor.", dialog.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning );
						return;
					}
					dialog.DialogResult = DialogResult.OK;
				};
				Button cancel = new Button();
				cancel.Text = "Cancel";
				cancel.DialogResult = DialogResult.Cancel;
				cancel.Location = new Point( 275, 105 );
				dialog.Controls.AddRange( new Control[] { ok, cancel } );
				dialog.AcceptButton = ok;
				dialog.CancelButton = cancel;
				if ( dialog.ShowDialog( FindForm() ) == DialogResult.OK )
				{
					IviHardwareAsset asset = new IviHardwareAsset();
					asset.Name = name.Text.Trim();
					asset.IOResourceDescriptor = resource.Text.Trim();
					asset.Description = description.Text;
					m_treeView.SelectedNode = AddAsset( asset );
				}
			}
		}

		private static TextBox AddField( Form dialog, string name, string caption, int top )
		{
			Label label = new Label();
			label.Text = caption;
			label.Location = new Point( 10, top + 3 );
			label.Width = 90;
			TextBox textBox = new TextBox();
			textBox.Name = name;
			textBox.Location = new Point( 105, top );
			textBox.Width = 245;
			dialog.Controls.AddRange( new Control[] { label, textBox } );
			return textBox;
		}

		private HardwareAssetTreeNode AddAsset( IviHardwareAsset asset )
		{
			m_store.HardwareAssets.Add( asset );
			HardwareAssetTreeNode node = AddAssetNode( asset );
			Modified( node );
			return node;
		}

		/// <summary>
		/// Adds an instrument for each resource on the bus that the store does not hold yet. Returns false
		/// when CancelOperation stopped it.
		/// </summary>
		public bool DiscoverInstruments()
		{
			m_cancel = false;
			m_detected.Clear();
			List<string> resources = Visa.FindResources();
			for ( int i = 0; i < resources.Count; ++i )
			{
				Progress( "Looking for " + resources[ i ], ( i + 1 ) * 100 / resources.Count );
				if ( m_cancel )
				{
					return false;
				}
				if ( m_store.HardwareAssets.Exists( a => string.Equals( a.IOResourceDescriptor, resources[ i ], StringComparison.OrdinalIgnoreCase ) ) )
				{
					continue;
				}
				IviHardwareAsset asset = new IviHardwareAsset();
				asset.Name = UniqueAssetName( resources[ i ].Replace( "::", "_" ) );
				asset.IOResourceDescriptor = resources[ i ];
				m_detected.Add( AddAsset( asset ) );
			}
			if ( resources.Count == 0 )
			{
				Progress( "No instruments were found.", 100 );
			}
			return !m_cancel;
		}

		private string UniqueAssetName( string name )
		{
			string unique = name;
			for ( int n = 2; m_store.HardwareAssets.Exists( a => a.Name == unique ); ++n )
			{
				unique = name + "_" + n;
			}
			return unique;
		}

		/// <summary>Asks each instrument found by the last discovery for its *IDN? reply and keeps it.</summary>
		public void IdentifyDetectedInstruments( IWin32Window owner )
		{
			for ( int i = 0; i < m_detected.Count && !m_cancel; ++i )
			{
				IviHardwareAsset asset = m_detected[ i ].IviHardwareAsset;
				Progress( "Identifying " + asset.IOResourceDescriptor, ( i + 1 ) * 100 / m_detected.Count );
				m_identification[ asset ] = Visa.QueryIdentification( asset.IOResourceDescriptor );
			}
		}

		public void CancelOperation()
		{
			m_cancel = true;
		}

		/// <summary>
		/// Reports progress, then lets the message loop run for a quarter second, the time a bus query stands
		/// for here, so that Cancel can be clicked.
		/// </summary>
		private void Progress( string message, int percentComplete )
		{
			if ( ProgressUpdate != null )
			{
				ProgressUpdate( this, new ProgressUpdateEventArgs( message, percentComplete ) );
			}
			DateTime until = DateTime.Now.AddMilliseconds( 250 );
			do
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep( 10 );
			}
			while ( DateTime.Now < until && !m_cancel );
		}
	}
}
