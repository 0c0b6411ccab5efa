/*
 * Startup hook that runs the thread-support initialisation of both global classes before the main
 * program.
 */
#pragma warning disable CS1591

using System.Windows.Forms;
using Clarion.RTL;

namespace Clarion.RTL.__CLA_InternalSupport 
{
	public class _DWandUBLViewer_Startup
	{
		public static void _Startup()
		{ 
			UblViewer.GlobalAssemblyInfo.__InitThreadSupport();
			UBLViewer.GlobalUBLViewer.__InitThreadSupport();
		}
	}
}


#pragma warning restore CS1591
