// Stand-in for the Interactive IO program: prints the resource descriptor it was started with.
class InteractiveIO
{
	static void Main( string[] args )
	{
		System.Console.WriteLine( "InteractiveIO: " + string.Join( " ", args ) );
	}
}
