/*
 * Shows a modal dialog for a logical name, a driver session name and an optional driver, then adds
 * to the store a new driver session tied to the given asset and a logical name that points at that
 * session. The context array works both ways: the store, asset and identification string are read
 * from it, and after Finish the new logical name and the checkbox's state are written back. When
 * the dialog closes any other way, retval is set to cancel and nothing is added.
 */
using System.Drawing;
using System.Windows.Forms;
using Ivi.ConfigServer.Interop;
using Agilent.TMFramework.InternalUtils.WinForms;

namespace Agilent.TMToolkit.VSWizards
{
	/// <summary>
	/// Creates a driver session and a logical name for a hardware asset. The context parameters are read by
	/// position: 0 store, 1 store location, 2 hardware asset, 3 logical name (out), 4 identification string,
	/// 5 save on completion (in and out).
	/// </summary>
	public class NewDriverSessionWizard : Wizard
	{
		public override void Execute( object application, int hwndOwner, ref object[] contextParams, ref object[] customParams, ref EnvDTE.wizardResult retval )
		{
			// Slot 0 is cast directly, so any other object there throws. Slot 2 uses as, so a
			// missing or different object leaves asset null and the session gets no hardware
			// asset.
			IviConfigStore store = (IviConfigStore) contextParams[ 0 ];
			IviHardwareAsset asset = contextParams[ 2 ] as IviHardwareAsset;

			using ( Form dialog = new Form() )
			{
				dialog.Text = "New Driver Session";
				dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
				dialog.StartPosition = FormStartPosition.CenterParent;
				dialog.ClientSize = new Size( 400, 200 );
				AddLabel( dialog, "Instrument: " + ( asset == null ? string.Empty : asset.Name + " (" + asset.IOResourceDescriptor + ")" ), 10 );
				AddLabel( dialog, "Identification: " + contextParams[ 4 ], 30 );
				TextBox logicalName = AddField( dialog, "LogicalName", "&Logical name:", 55 );
				TextBox sessionName = AddField( dialog, "SessionName", "&Session name:", 85 );
				TextBox driver = AddField( dialog, "Driver", "&Driver (empty for direct I/O):", 115 );
				CheckBox save = new CheckBox();
				save.Name = "SaveOnCompletion";
				save.Text = "Save the configuration store on completion";
				// Slot 5 must hold a boxed bool, which becomes the checkbox's starting state.
				save.Checked = (bool) contextParams[ 5 ];
				save.Location = new Point( 10, 140 );
				save.Width = 380;
				Button finish = new Button();
				finish.Name = "Finish";
				finish.Text = "&Finish";
				finish.Location = new Point( 230, 168 );
				// Finish has no DialogResult of its own, so the dialog stays open until this check
				// passes. Names of only whitespace count as empty, while the driver may stay
				// empty.
				finish.Click += delegate
				{
					if ( logicalName.Text.Trim().Length == 0 || sessionName.Text.Trim().Length == 0 )
					{
						MessageBox.Show( dialog, "Enter a logical name and a driver session name.", dialog.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning );
						return;
					}
					dialog.DialogResult = DialogResult.OK;
				};
				Button cancel = new Button();
				cancel.Text = "Cancel";
				cancel.DialogResult = DialogResult.Cancel;
				cancel.Location = new Point( 315, 168 );
				dialog.Controls.AddRange( new Control[] { save, finish, cancel } );
				// As AcceptButton, Enter runs the same check; as CancelButton, Esc closes the
				// dialog with Cancel.
				dialog.AcceptButton = finish;
				dialog.CancelButton = cancel;

				if ( dialog.ShowDialog() != DialogResult.OK )
				{
					retval = EnvDTE.wizardResult.wizardResultCancel;
					return;
				}

				// The trimmed texts are stored, and an empty SoftwareModuleName is what the
				// field's caption means by direct I/O.
				IviDriverSession session = new IviDriverSession();
				session.Name = sessionName.Text.Trim();
				session.SoftwareModuleName = driver.Text.Trim();
				session.HardwareAsset = asset;
				IviLogicalName name = new IviLogicalName();
				name.Name = logicalName.Text.Trim();
				name.Session = session;
				store.DriverSessions.Add( session );
				store.LogicalNames.Add( name );
				contextParams[ 3 ] = name;
				contextParams[ 5 ] = save.Checked;
				retval = EnvDTE.wizardResult.wizardResultSuccess;
			}
		}

		private static void AddLabel( Form dialog, string text, int top )
		{
			Label label = new Label();
			label.Text = text;
			label.Location = new Point( 10, top );
			label.Width = 380;
			dialog.Controls.Add( label );
		}

		private static TextBox AddField( Form dialog, string name, string caption, int top )
		{
			Label label = new Label();
			label.Text = caption;
			// The label sits 3 pixels lower than its box so that the texts line up. The box spans
			// 185 to 390 of the 400-pixel client width.
			label.Location = new Point( 10, top + 3 );
			label.Width = 170;
			TextBox textBox = new TextBox();
			textBox.Name = name;
			textBox.Location = new Point( 185, top );
			textBox.Width = 205;
			dialog.Controls.AddRange( new Control[] { label, textBox } );
			return textBox;
		}
	}
}
