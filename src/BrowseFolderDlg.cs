/*
 * Gets the shell's item ID list for the network folder, shows SHBrowseForFolder rooted there with
 * the browse-for-computer flag and any chosen style flags, and returns the name the dialog writes
 * into a Unicode buffer allocated beforehand. The finally block frees the buffer and whichever ID
 * lists were obtained, on a return or on an exception.
 */
using System;
using System.Runtime.InteropServices;

namespace RALMEDEX.PerfSentry.QueryTool.UI
{
	/// <summary>
	/// The shell's Browse for Computer dialog, rooted at the network folder.
	/// </summary>
	public class BrowseFolderDlg
	{
		private const int CSIDL_NETWORK = 0x0012;
		private const uint BIF_NEWDIALOGSTYLE = 0x0040;
		private const uint BIF_NONEWFOLDERBUTTON = 0x0200;
		private const uint BIF_BROWSEFORCOMPUTER = 0x1000;
		private const int MAX_PATH = 260;

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		private struct BROWSEINFO
		{
			public IntPtr hwndOwner;
			public IntPtr pidlRoot;
			public IntPtr pszDisplayName;
			public string lpszTitle;
			public uint ulFlags;
			public IntPtr lpfn;
			public IntPtr lParam;
			public int iImage;
		}

		[DllImport("shell32.dll")]
		private static extern int SHGetSpecialFolderLocation(IntPtr hwndOwner, int nFolder, out IntPtr ppidl);

		[DllImport("shell32.dll", EntryPoint = "SHBrowseForFolderW", CharSet = CharSet.Unicode)]
		private static extern IntPtr SHBrowseForFolder(ref BROWSEINFO lpbi);

		/// <summary>
		/// Shows the dialog and returns the chosen computer's name, or null when it is cancelled.
		/// </summary>
		public static string GetBrowseNetworkWorkstation(IntPtr hwndOwner, bool newDialogStyle, bool noNewFolderButton, string title)
		{
			IntPtr pidlRoot = IntPtr.Zero;
			IntPtr pidlSelected = IntPtr.Zero;
			BROWSEINFO bi = new BROWSEINFO();
			// MAX_PATH UTF-16 characters at two bytes each is 520 bytes. The dialog puts the
			// chosen item's display name here, and that name, not a path, is what the method
			// returns.
			bi.pszDisplayName = Marshal.AllocCoTaskMem(MAX_PATH * 2);
			try
			{
				SHGetSpecialFolderLocation(hwndOwner, CSIDL_NETWORK, out pidlRoot);
				bi.hwndOwner = hwndOwner;
				bi.pidlRoot = pidlRoot;
				bi.lpszTitle = title;
				bi.ulFlags = BIF_BROWSEFORCOMPUTER;
				if (newDialogStyle) bi.ulFlags |= BIF_NEWDIALOGSTYLE;
				if (noNewFolderButton) bi.ulFlags |= BIF_NONEWFOLDERBUTTON;
				pidlSelected = SHBrowseForFolder(ref bi);
				// A zero ID list means the dialog was closed without a choice, so the buffer is
				// not read.
				if (pidlSelected == IntPtr.Zero)
					return null;
				return Marshal.PtrToStringUni(bi.pszDisplayName);
			}
			finally
			{
				if (pidlSelected != IntPtr.Zero) Marshal.FreeCoTaskMem(pidlSelected);
				if (pidlRoot != IntPtr.Zero) Marshal.FreeCoTaskMem(pidlRoot);
				Marshal.FreeCoTaskMem(bi.pszDisplayName);
			}
		}
	}
}
