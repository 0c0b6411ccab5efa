#pragma warning disable CS1591

using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Clarion.RTL;

namespace UblViewer {
	[Clarion.GlobalClass()]
	public class GlobalAssemblyInfo
	{
		
		static GlobalAssemblyInfo() 
		{
			CThreadSupport.AddOnStartHandler(__OnStartThread);
			CThreadSupport.AddOnFinishHandler(__OnFinishThread);
		}

		static  void __OnStartThread(object sender, System.EventArgs args) {
		}

		static  void __OnFinishThread(object sender, System.EventArgs args) {
		}

		public static void __InitThreadSupport()
		{
		}
	}
}


#pragma warning restore CS1591
