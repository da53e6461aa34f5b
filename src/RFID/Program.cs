/*
 * Brings an already running window with the same title to the front, or otherwise runs a new
 * Form1.
 */
using System;
using _Native;
using System.Windows.Forms;

namespace RFID
{
	static class Program
	{
		// The main entry point for the application.
		[MTAThread]
		static void Main() 
		{
			IntPtr hWnd = Utils.FindWindow( "#NETCF_AGL_BASE_", Form1.title );
			if ( hWnd != IntPtr.Zero )
			{
				Utils.SetForegroundWindow( hWnd );
			}
			else
				Application.Run( new Form1() );
		}
	}	
}
