using System.Drawing;
using System.Windows.Forms;
using Agilent.TMToolkit.Apps;

namespace Agilent.TMToolkit
{
	/// <summary>
	/// A small window beside the main window that lists the stores the explorer can open: the master
	/// store and the alternate file saved in the options.
	/// </summary>
	internal class TaskCenterUI : Form
	{
		public TaskCenterUI()
		{
			Text = "Task Center";
			ClientSize = new Size( 360, 90 );
			StartPosition = FormStartPosition.Manual;
			Location = new Point( 22, 590 );
			ListBox stores = new ListBox();
			stores.Name = "Stores";
			stores.Dock = DockStyle.Fill;
			string master = Ivi.ConfigServer.Interop.IviConfigStore.MasterLocation;
			string alternate = InstrumentExplorerOptions.Load().AlternateConfigFileName;
			stores.Items.Add( "Master store: " + ( string.IsNullOrEmpty( master ) ? "(none)" : master ) );
			stores.Items.Add( "Alternate file: " + ( alternate.Length == 0 ? "(none)" : alternate ) );
			Controls.Add( stores );
		}
	}
}
