// Stand-in for the GREE SDK's Dashboard (not rebuilt): a launch is recorded; nothing is shown.
using System.Collections;
using System.Collections.Generic;

namespace Gree
{
	public static class Dashboard
	{
		// Host hook: the parameters of each launch.
		public static List<Hashtable> Launched = new List<Hashtable>();

		public static void Launch(Hashtable parameters) { Launched.Add(parameters); }
	}
}
