/*
 * Wraps two Win32 window calls so callers can find a window by class or title and bring it to the
 * front on both Windows CE and desktop Windows. Each wrapper checks the platform on every call and
 * forwards to the matching import.
 */
using System;
using System.Runtime.InteropServices;

namespace _Native
{
	/// <summary>
	/// Native window calls: coredll.dll on Windows CE, user32.dll elsewhere.
	/// </summary>
	public class Utils
	{
		public static bool IsWinCE
		{
			get { return Environment.OSVersion.Platform == PlatformID.WinCE; }
		}

		public static IntPtr FindWindow( string lpClassName, string lpWindowName )
		{
			return IsWinCE ? CeFindWindow( lpClassName, lpWindowName ) : DesktopFindWindow( lpClassName, lpWindowName );
		}

		public static bool SetForegroundWindow( IntPtr hWnd )
		{
			return IsWinCE ? CeSetForegroundWindow( hWnd ) : DesktopSetForegroundWindow( hWnd );
		}

		/// <summary>
		/// P/Invoke binds an import only when it is first called, so the coredll.dll entries are
		/// never loaded on the desktop and the user32.dll entries are never loaded on CE.
		/// </summary>
		[DllImport( "coredll.dll", EntryPoint = "FindWindow", CharSet = CharSet.Unicode )]
		private static extern IntPtr CeFindWindow( string lpClassName, string lpWindowName );

		[DllImport( "coredll.dll", EntryPoint = "SetForegroundWindow" )]
		private static extern bool CeSetForegroundWindow( IntPtr hWnd );

		[DllImport( "user32.dll", EntryPoint = "FindWindow" )]
		private static extern IntPtr DesktopFindWindow( string lpClassName, string lpWindowName );

		[DllImport( "user32.dll", EntryPoint = "SetForegroundWindow" )]
		private static extern bool DesktopSetForegroundWindow( IntPtr hWnd );
	}
}
