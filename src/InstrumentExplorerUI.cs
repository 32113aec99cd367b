using System;
using System.Windows.Forms;
using Ivi.ConfigServer;
using Agilent.TMFramework.InstrumentIO.Configuration;

namespace Agilent.TMToolkit.Apps
{
	/// <summary>
	/// The main window as the command-line start opens it: it loads the store its Configuration names and
	/// then selects what the command line asked for.
	/// </summary>
	public class InstrumentExplorerUI : MainForm
	{
		private readonly Configuration m_configuration;
		private string m_selectIOLayer;
		private string m_selectLocalID;
		private bool m_storeLoaded;

		public InstrumentExplorerUI( Configuration configuration )
		{
			m_configuration = configuration;
			MainForm.ExceptionHandlers.ProductName = ProductName;
		}

		public static new string ProductName
		{
			get { return ResMgr.GetString( "ProductName" ); }
		}

		protected override void LoadStartupStore()
		{
			if ( m_configuration.FileName == null )
			{
				ExplorerControl.LoadMasterStore();
			}
			else
			{
				ExplorerControl.LoadConfigStore( m_configuration.FileName );
			}
			m_storeLoaded = true;
			ApplySelection();
		}

		/// <summary>
		/// Selects the first node of an I/O layer (empty localID), or with IviResourceValidInfo.LocalIDPrefix
		/// the node whose local ID matches. Applied once the store is loaded; the last call wins.
		/// </summary>
		public void SelectIO( string ioLayer, string localID )
		{
			m_selectIOLayer = ioLayer;
			m_selectLocalID = localID;
			if ( m_storeLoaded )
			{
				ApplySelection();
			}
		}

		private void ApplySelection()
		{
			if ( m_selectIOLayer == null )
			{
				return;
			}
			TreeNode selected = null;
			if ( m_selectIOLayer == IviResourceValidInfo.LocalIDPrefix )
			{
				selected = FindNode( ExplorerControl.TreeView.Nodes, m_selectLocalID, null );
				if ( selected == null )
				{
					int end = m_selectLocalID.IndexOf( "::" );
					selected = FindNode( ExplorerControl.TreeView.Nodes, end < 0 ? m_selectLocalID : m_selectLocalID.Substring( 0, end ), typeof( InterfaceTreeNode ) );
				}
			}
			else
			{
				// The layer comes from a switch matched in any letter case.
				bool logicalNameLayer = string.Equals( m_selectIOLayer, "Ivi", StringComparison.OrdinalIgnoreCase )
					|| m_selectIOLayer.StartsWith( "IVIServerHosted", StringComparison.OrdinalIgnoreCase );
				selected = FindNode( ExplorerControl.TreeView.Nodes, "*", logicalNameLayer ? typeof( LogicalNameTreeNode ) : typeof( HardwareAssetTreeNode ) );
			}
			if ( selected != null )
			{
				ExplorerControl.TreeView.SelectedNode = selected;
				selected.EnsureVisible();
			}
		}

		/// <summary>
		/// The first node (of the given type, when one is given) whose local ID matches the pattern: an
		/// instrument's I/O resource descriptor, an interface name or a logical name. Case is ignored and a
		/// trailing '*' matches any rest.
		/// </summary>
		private static TreeNode FindNode( TreeNodeCollection nodes, string pattern, Type nodeType )
		{
			foreach ( TreeNode node in nodes )
			{
				string localID = null;
				if ( node is HardwareAssetTreeNode )
				{
					localID = ( (HardwareAssetTreeNode) node ).IviHardwareAsset.IOResourceDescriptor;
				}
				else if ( node is InterfaceTreeNode || node is LogicalNameTreeNode )
				{
					localID = node.Text;
				}
				if ( localID != null && ( nodeType == null || nodeType.IsInstanceOfType( node ) ) && Matches( localID, pattern ) )
				{
					return node;
				}
				TreeNode found = FindNode( node.Nodes, pattern, nodeType );
				if ( found != null )
				{
					return found;
				}
			}
			return null;
		}

		private static bool Matches( string localID, string pattern )
		{
			if ( pattern.EndsWith( "*" ) )
			{
				return localID.StartsWith( pattern.Substring( 0, pattern.Length - 1 ), StringComparison.OrdinalIgnoreCase );
			}
			return string.Equals( localID, pattern, StringComparison.OrdinalIgnoreCase );
		}
	}
}
