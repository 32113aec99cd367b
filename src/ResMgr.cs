namespace Agilent.TMToolkit.Apps
{
	/// <summary>
	/// Reads the application's strings from ResMgr.resx.
	/// </summary>
	internal class ResMgr
	{
		private static readonly System.Resources.ResourceManager s_resources = new System.Resources.ResourceManager( typeof( ResMgr ) );

		public static string GetString( string name )
		{
			return s_resources.GetString( name );
		}
	}
}
