// Stand-in for the VISA I/O library: the instruments "on the bus" are the lines of the text file named
// by the environment variable VISA_INSTRUMENTS, each "<resource descriptor> <*IDN? reply>".
using System;
using System.Collections.Generic;
using System.IO;

namespace Agilent.TMFramework.InstrumentIO
{
	public class VisaNotInstalledException : Exception
	{
		public VisaNotInstalledException( string message ) : base( message ) { }
	}

	public class VisaNewerVersionRequiredException : Exception
	{
		public VisaNewerVersionRequiredException( string message ) : base( message ) { }
	}

	public class Visa
	{
		/// <summary>The resource descriptors on the bus, in the file's order.</summary>
		public static List<string> FindResources()
		{
			return new List<string>( ReadBus().Keys );
		}

		/// <summary>The instrument's reply to *IDN?, or an empty string when it is no longer on the bus.</summary>
		public static string QueryIdentification( string resource )
		{
			string reply;
			return ReadBus().TryGetValue( resource, out reply ) ? reply : string.Empty;
		}

		private static Dictionary<string, string> ReadBus()
		{
			string file = Environment.GetEnvironmentVariable( "VISA_INSTRUMENTS" );
			if ( string.IsNullOrEmpty( file ) || !File.Exists( file ) )
			{
				throw new VisaNotInstalledException( "No VISA library was found (VISA_INSTRUMENTS names no file)." );
			}
			Dictionary<string, string> bus = new Dictionary<string, string>( StringComparer.OrdinalIgnoreCase );
			foreach ( string line in File.ReadAllLines( file ) )
			{
				string[] parts = line.Trim().Split( new char[] { ' ', '\t' }, 2 );
				if ( parts[ 0 ].Length > 0 )
				{
					bus[ parts[ 0 ] ] = parts.Length > 1 ? parts[ 1 ].Trim() : string.Empty;
				}
			}
			return bus;
		}
	}
}

namespace Agilent.TMFramework
{
	public delegate void ProgressUpdateEventHandler( object sender, ProgressUpdateEventArgs e );

	public class ProgressUpdateEventArgs : EventArgs
	{
		public readonly string Message;
		public readonly int PercentComplete;

		public ProgressUpdateEventArgs( string message, int percentComplete )
		{
			Message = message;
			PercentComplete = percentComplete;
		}
	}
}
