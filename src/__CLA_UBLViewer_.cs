/*
 * Process entry point: it runs the startup hook and then the main program. Any exception that
 * escapes them becomes a message box instead of a crash, with an installation hint when a file was
 * not found.
 */
#pragma warning disable CS1591

using System;
using System.Windows.Forms;
using Clarion.RTL;

namespace Clarion.RTL.__CLA_InternalSupport {
	internal class __CLA_ 
	{
		/// <summary>
		/// Single-threaded apartment is required by the Windows Forms open-file dialog the program
		/// shows.
		/// </summary>
		[System.STAThread]
		public static void Main() 
		{
			try 
			{
				_DWandUBLViewer_Startup._Startup();
				UBLViewer.GlobalUBLViewer.__CLA_Main();
			} 
			catch (System.IO.FileNotFoundException ex) 
			{
				MessageBox.Show("Exception Type: " + ex.GetType().ToString() + "\r\n\r\n" + ex.Message + "\r\n\r\nVerify that all the required files are properly installed.", "Application Error",
					MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
			} 
			catch (System.Exception ex) 
			{
				// A failing static constructor or similar wraps the real error, so a wrapped
				// missing file still gets the installation hint.
				if (ex.InnerException != null) 
				{
					if (typeof(System.IO.FileNotFoundException).IsAssignableFrom(ex.InnerException.GetType())) 
					{
						MessageBox.Show("Exception Type: " + ex.GetType().ToString() + "\r\n\r\n" + ex.InnerException.Message + "\r\n\r\nVerify that all the required files are properly installed.", "Application Error",
							MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
					} 
					else 
					{
						MessageBox.Show("Exception Type: " + ex.GetType().ToString() + "\r\n\r\n" + ex.InnerException.Message, "Application Error",
							MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
					}
				} 
				else 
				{
					MessageBox.Show("Exception Type: " + ex.GetType().ToString() + "\r\n\r\nThe application encountered an error and cannot continue." + ex.Message + "\r\n\r\n", "Application Error",
						MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
				}
			}
		}
	}
}


#pragma warning restore CS1591
