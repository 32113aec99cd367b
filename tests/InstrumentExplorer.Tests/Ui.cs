using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

/// <summary>
/// Drives the program's windows in tests: answers the dialogs an action opens, in order, and records
/// what each showed ("caption: message" for message boxes, the title for other windows).
/// </summary>
static class Ui
{
	public static List<string> Run( Action action, params Action<Form>[] answers )
	{
		List<string> shown = new List<string>();
		Queue<Action<Form>> queue = new Queue<Action<Form>>( answers );
		HashSet<Form> before = new HashSet<Form>();
		foreach ( Form f in Application.OpenForms )
		{
			before.Add( f );
		}
		HashSet<Form> busy = new HashSet<Form>();
		Timer timer = new Timer();
		timer.Interval = 50;
		timer.Tick += delegate
		{
			Form top = null;
			foreach ( Form f in Application.OpenForms )
			{
				if ( f.Visible && !before.Contains( f ) && f.DialogResult == DialogResult.None )
				{
					top = f;
				}
			}
			if ( top == null || busy.Contains( top ) )
			{
				return;
			}
			busy.Add( top );
			Action<Form> answer = queue.Count > 0 ? queue.Dequeue() : Close( DialogResult.Cancel );
			top.BeginInvoke( (MethodInvoker) delegate
			{
				FieldInfo text = top.GetType().GetField( "msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance );
				shown.Add( text == null ? top.Text : top.Text + ": " + text.GetValue( top ) );
				answer( top );
				busy.Remove( top );
			} );
		};
		timer.Start();
		try
		{
			action();
		}
		finally
		{
			timer.Dispose();
		}
		return shown;
	}

	public static Action<Form> Close( DialogResult result )
	{
		return f => f.DialogResult = result;
	}

	/// <summary>Fills the named fields of a dialog, then clicks the button with the given name or text.</summary>
	public static Action<Form> Fill( string button, params string[] fieldsAndValues )
	{
		return f =>
		{
			for ( int i = 0; i < fieldsAndValues.Length; i += 2 )
			{
				f.Controls.Find( fieldsAndValues[ i ], true )[ 0 ].Text = fieldsAndValues[ i + 1 ];
			}
			Find( f, button ).PerformClick();
		};
	}

	/// <summary>Types a path into a file dialog and clicks Open or Save.</summary>
	public static Action<Form> File( string path )
	{
		return f =>
		{
			foreach ( Control c in f.Controls )
			{
				ComboBox box = c as ComboBox;
				if ( box != null && box.DropDownStyle == ComboBoxStyle.DropDown && box.GetType() == typeof( ComboBox ) )
				{
					box.Text = path;
				}
			}
			( Find( f, "Open" ) ?? Find( f, "Save" ) ).PerformClick();
		};
	}

	public static Button Find( Control parent, string nameOrText )
	{
		foreach ( Control c in parent.Controls )
		{
			Button found = c is Button && ( c.Name == nameOrText || c.Text == nameOrText ) ? (Button) c : Find( c, nameOrText );
			if ( found != null )
			{
				return found;
			}
		}
		return null;
	}

	public static T Get<T>( object target, string field )
	{
		for ( Type t = target.GetType(); t != null; t = t.BaseType )
		{
			FieldInfo f = t.GetField( field, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly );
			if ( f != null )
			{
				return (T) f.GetValue( target );
			}
		}
		throw new MissingFieldException( field );
	}

	public static object Call( object target, string method, params object[] args )
	{
		Type type = target as Type ?? target.GetType();
		for ( Type t = type; t != null; t = t.BaseType )
		{
			MethodInfo m = t.GetMethod( method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly );
			if ( m != null )
			{
				try
				{
					return m.Invoke( target is Type ? null : target, args );
				}
				catch ( TargetInvocationException ex )
				{
					throw ex.InnerException;
				}
			}
		}
		throw new MissingMethodException( method );
	}
}

/// <summary>
/// A copy of the sample store and instrument list in a temporary folder, named by the environment
/// variables the stand-ins read; the saved options are restored afterwards.
/// </summary>
class Sandbox : IDisposable
{
	private const string OptionsKey = @"Software\Agilent\TMToolkit\2.1";
	public readonly string Folder = Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString( "N" ) );
	private readonly Dictionary<string, object> m_options = new Dictionary<string, object>();
	private readonly string m_directory = Environment.CurrentDirectory;

	public Sandbox()
	{
		string data = Path.Combine( AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/data" );
		Directory.CreateDirectory( Folder );
		foreach ( string file in Directory.GetFiles( data ) )
		{
			System.IO.File.Copy( file, Path.Combine( Folder, Path.GetFileName( file ) ) );
		}
		Environment.SetEnvironmentVariable( "IVI_MASTER_STORE", Master );
		Environment.SetEnvironmentVariable( "VISA_INSTRUMENTS", Path.Combine( Folder, "instruments.txt" ) );
		// Mono's file dialogs open on the desktop folder when the folder they last showed is gone.
		Environment.SetEnvironmentVariable( "XDG_DESKTOP_DIR", Path.GetTempPath() );
		using ( RegistryKey key = Registry.CurrentUser.CreateSubKey( OptionsKey ) )
		{
			foreach ( string name in key.GetValueNames() )
			{
				m_options[ name ] = key.GetValue( name );
				key.DeleteValue( name );
			}
		}
	}

	public string Master
	{
		get { return Path.Combine( Folder, "MasterStore.xml" ); }
	}

	/// <summary>Saves the alternate-file flag as text where the options keep a number, so loading them throws.</summary>
	public void SaveUnreadableOptions()
	{
		using ( RegistryKey key = Registry.CurrentUser.CreateSubKey( OptionsKey ) )
		{
			key.SetValue( "InstrumentExplorer_UseAltConfigFile", "1" );
		}
	}

	public void Dispose()
	{
		foreach ( Form f in new ArrayList( Application.OpenForms ) )
		{
			f.Dispose();
		}
		Registry.CurrentUser.DeleteSubKeyTree( OptionsKey, false );
		using ( RegistryKey key = Registry.CurrentUser.CreateSubKey( OptionsKey ) )
		{
			foreach ( KeyValuePair<string, object> value in m_options )
			{
				key.SetValue( value.Key, value.Value );
			}
		}
		Environment.CurrentDirectory = m_directory;
		Directory.Delete( Folder, true );
	}
}
