// Stand-ins for the framework's Windows Forms helpers: error report, wizard base class, about box,
// FPU setting and the single-instance lock.
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Agilent.TMFramework.InternalUtils.WinForms
{
	/// <summary>Builds the report of an exception; nothing is sent.</summary>
	public class ErrorReporter
	{
		public readonly string Address;
		public readonly string ReportText;

		public ErrorReporter( string address, string productName, Exception exception )
		{
			Address = address;
			ReportText = string.Format( "Product: {0}\r\nException: {1}\r\nMessage: {2}\r\nStack:\r\n{3}",
				productName, exception.GetType().FullName, exception.Message, exception.StackTrace );
		}
	}

	/// <summary>Shows an error report and the address to send it to.</summary>
	public class ErrorReporterForm : Form
	{
		public ErrorReporterForm( ErrorReporter reporter )
		{
			Text = "Error Report";
			ClientSize = new Size( 480, 300 );
			TextBox report = new TextBox();
			report.Name = "Report";
			report.Multiline = true;
			report.ReadOnly = true;
			report.ScrollBars = ScrollBars.Both;
			report.Dock = DockStyle.Fill;
			report.Text = reporter.ReportText;
			Label address = new Label();
			address.Dock = DockStyle.Top;
			address.Text = "Please send this report to " + reporter.Address;
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.Dock = DockStyle.Bottom;
			Controls.AddRange( new Control[] { report, address, ok } );
			AcceptButton = ok;
		}
	}

	/// <summary>A wizard started by the development environment's wizard interface.</summary>
	public abstract class Wizard
	{
		public abstract void Execute( object application, int hwndOwner, ref object[] contextParams, ref object[] customParams, ref EnvDTE.wizardResult retval );
	}

	public class AboutBoxForm : Form
	{
		private readonly Label m_aboutText = new Label();
		private readonly Label m_versionInfo = new Label();
		public readonly PictureBox PictureBox = new PictureBox();

		public AboutBoxForm()
		{
			ClientSize = new Size( 360, 200 );
			FormBorderStyle = FormBorderStyle.FixedDialog;
			PictureBox.Dock = DockStyle.Top;
			PictureBox.Height = 64;
			PictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
			m_aboutText.Dock = DockStyle.Fill;
			m_versionInfo.Dock = DockStyle.Bottom;
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.Dock = DockStyle.Bottom;
			Controls.AddRange( new Control[] { m_aboutText, m_versionInfo, ok, PictureBox } );
			AcceptButton = ok;
		}

		public string AboutText
		{
			get { return m_aboutText.Text; }
			set { m_aboutText.Text = value; }
		}

		public string VersionInfo
		{
			get { return m_versionInfo.Text; }
			set { m_versionInfo.Text = "Version " + value; }
		}
	}

	public class FPUExceptionDisabler
	{
		/// <summary>Stand-in: floating-point exceptions are already masked here.</summary>
		public static void Disable()
		{
		}
	}

	/// <summary>
	/// A named lock shared between processes: a file in the temporary folder that holds its owner's process
	/// id. A lock whose process is gone counts as free.
	/// </summary>
	public class MutexWrapper
	{
		internal static readonly string s_folder = Path.Combine( Path.GetTempPath(), "MutexWrapper" );
		private readonly string m_file;
		private bool m_owned;

		public MutexWrapper( string name )
		{
			Directory.CreateDirectory( s_folder );
			m_file = Path.Combine( s_folder, Uri.EscapeDataString( name ) + ".lock" );
			for ( int attempt = 0; attempt < 2 && !m_owned; ++attempt )
			{
				try
				{
					using ( StreamWriter writer = new StreamWriter( new FileStream( m_file, FileMode.CreateNew ) ) )
					{
						writer.Write( Process.GetCurrentProcess().Id );
					}
					m_owned = true;
				}
				catch ( IOException )
				{
					if ( OwnerOf( m_file ) != 0 )
					{
						break;
					}
					File.Delete( m_file );
				}
			}
		}

		public bool CreatedNew
		{
			get { return m_owned; }
		}

		public void Close()
		{
			if ( m_owned && OwnerOf( m_file ) == Process.GetCurrentProcess().Id )
			{
				File.Delete( m_file );
			}
			m_owned = false;
		}

		/// <summary>The id of the live process that holds the lock file, else 0.</summary>
		internal static int OwnerOf( string file )
		{
			try
			{
				int id = int.Parse( File.ReadAllText( file ) );
				return Process.GetProcessById( id ).HasExited ? 0 : id;
			}
			catch ( Exception )
			{
				return 0;
			}
		}
	}

	public class SingleInstanceHelper
	{
		/// <summary>
		/// True when another live process holds one of the program's locks. Raising that process's window
		/// is the desktop's part and is not done here.
		/// </summary>
		public static bool ShowPreviousInstance( string title )
		{
			int self = Process.GetCurrentProcess().Id;
			foreach ( string file in Directory.GetFiles( MutexWrapper.s_folder, "*.lock" ) )
			{
				int owner = MutexWrapper.OwnerOf( file );
				if ( owner != 0 && owner != self )
				{
					return true;
				}
			}
			return false;
		}
	}
}

namespace Agilent.TMFramework.InternalUtils
{
	public enum SessionDriverType
	{
		Unspecified,
		IviDriver
	}

	public class ConfigStoreUtils
	{
		/// <summary>Unspecified when the logical name's session names no software module.</summary>
		public static SessionDriverType SessionDriverTypeOf( Ivi.ConfigServer.Interop.IviLogicalName logicalName )
		{
			if ( logicalName == null || logicalName.Session == null || string.IsNullOrEmpty( logicalName.Session.SoftwareModuleName ) )
			{
				return SessionDriverType.Unspecified;
			}
			return SessionDriverType.IviDriver;
		}
	}
}
