// Stand-in for the configuration server's store (Ivi.ConfigServer.Interop): hardware assets, driver
// sessions and logical names kept in a plain XML file of this stand-in's own format. The master store
// is the file named by the environment variable IVI_MASTER_STORE.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;

namespace Ivi.ConfigServer.Interop
{
	public class IviHardwareAsset
	{
		public string Name = string.Empty;
		public string Description = string.Empty;
		public string IOResourceDescriptor = string.Empty;
	}

	public class IviDriverSession
	{
		public string Name = string.Empty;
		public string SoftwareModuleName = string.Empty;
		public IviHardwareAsset HardwareAsset;
	}

	public class IviLogicalName
	{
		public string Name = string.Empty;
		public IviDriverSession Session;
	}

	public class IviConfigStore
	{
		public readonly List<IviHardwareAsset> HardwareAssets = new List<IviHardwareAsset>();
		public readonly List<IviDriverSession> DriverSessions = new List<IviDriverSession>();
		public readonly List<IviLogicalName> LogicalNames = new List<IviLogicalName>();

		/// <summary>The master store's file (IVI_MASTER_STORE), or null when none is named.</summary>
		public static string MasterLocation
		{
			get { return Environment.GetEnvironmentVariable( "IVI_MASTER_STORE" ); }
		}

		/// <summary>Replaces this store's contents with the file's; throws when it is missing or malformed.</summary>
		public void Deserialize( string file )
		{
			XmlDocument doc = new XmlDocument();
			doc.Load( file );
			HardwareAssets.Clear();
			DriverSessions.Clear();
			LogicalNames.Clear();
			foreach ( XmlElement e in doc.DocumentElement.SelectNodes( "HardwareAsset" ) )
			{
				IviHardwareAsset asset = new IviHardwareAsset();
				asset.Name = e.GetAttribute( "Name" );
				asset.IOResourceDescriptor = e.GetAttribute( "IOResourceDescriptor" );
				asset.Description = e.GetAttribute( "Description" );
				HardwareAssets.Add( asset );
			}
			foreach ( XmlElement e in doc.DocumentElement.SelectNodes( "DriverSession" ) )
			{
				IviDriverSession session = new IviDriverSession();
				session.Name = e.GetAttribute( "Name" );
				session.SoftwareModuleName = e.GetAttribute( "SoftwareModuleName" );
				session.HardwareAsset = HardwareAssets.Find( a => a.Name == e.GetAttribute( "HardwareAsset" ) );
				DriverSessions.Add( session );
			}
			foreach ( XmlElement e in doc.DocumentElement.SelectNodes( "LogicalName" ) )
			{
				IviLogicalName logicalName = new IviLogicalName();
				logicalName.Name = e.GetAttribute( "Name" );
				logicalName.Session = DriverSessions.Find( s => s.Name == e.GetAttribute( "Session" ) );
				LogicalNames.Add( logicalName );
			}
		}

		public void Serialize( string file )
		{
			XmlDocument doc = new XmlDocument();
			XmlElement root = doc.CreateElement( "IviConfigStore" );
			doc.AppendChild( root );
			foreach ( IviHardwareAsset asset in HardwareAssets )
			{
				Add( root, "HardwareAsset", "Name", asset.Name, "IOResourceDescriptor", asset.IOResourceDescriptor, "Description", asset.Description );
			}
			foreach ( IviDriverSession session in DriverSessions )
			{
				Add( root, "DriverSession", "Name", session.Name, "SoftwareModuleName", session.SoftwareModuleName,
					"HardwareAsset", session.HardwareAsset == null ? string.Empty : session.HardwareAsset.Name );
			}
			foreach ( IviLogicalName logicalName in LogicalNames )
			{
				Add( root, "LogicalName", "Name", logicalName.Name, "Session", logicalName.Session == null ? string.Empty : logicalName.Session.Name );
			}
			doc.Save( file );
		}

		private static void Add( XmlElement parent, string name, params string[] attributes )
		{
			XmlElement e = parent.OwnerDocument.CreateElement( name );
			for ( int i = 0; i < attributes.Length; i += 2 )
			{
				e.SetAttribute( attributes[ i ], attributes[ i + 1 ] );
			}
			parent.AppendChild( e );
		}
	}
}

namespace Ivi.ConfigServer
{
	public class IviResourceValidInfo
	{
		/// <summary>The I/O layer name that marks a selection by local ID.</summary>
		public const string LocalIDPrefix = "LocalID";
	}

	public class IviLocalIDResourceValidator
	{
		private static readonly Regex s_localID = new Regex( @"^[A-Za-z][A-Za-z0-9_]*(::[A-Za-z0-9_]+)*(::[A-Za-z0-9_]*\*)?\z" );

		/// <summary>
		/// True for a local ID: a name (letter first, then letters, digits and '_'), optionally followed by
		/// '::' parts, the last of which may be or end with '*' (GPIB0::22::INSTR, GPIB0::*).
		/// </summary>
		public static bool IsValidResourceUserName( string name )
		{
			return name != null && s_localID.IsMatch( name );
		}
	}
}
