/*
 * Appends a wizard entry line to two listing files during setup and puts their earlier content
 * back on uninstall or on a failed install. Before appending, each file's whole original content
 * is stored in the installer's saved-state dictionary under a fixed key. Uninstall later finds
 * that key and rewrites the file from the stored bytes, so the saved state links the two runs.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Configuration.Install;
using System.ComponentModel;

namespace AddInInstaller
{
	/// <summary>
	/// The registration code.
	/// </summary>
	[RunInstallerAttribute(true)]
	public class MCEAddInInstaller : System.Configuration.Install.Installer
	{
		private const string s_strPathCSharp = @"C:\Program Files\Microsoft Visual Studio .NET 2003\VC#\CSharpProjects\CSharp.vsdir";
		private const string s_strKeyCSharp = @"vsdir_csharp";
		
		private const string s_strPathExtensibility = @"C:\Program Files\Microsoft Visual Studio .NET 2003\Common7\IDE\Extensibility Projects\Add-in Projects.vsdir";
		private const string s_strKeyExtensibility = @"vsdir_extensibility";

		private const string s_strVSWIZ = "\nMCE Add-in.vsz|{DA9FB551-C724-11d0-AE1F-00A0C90FFFC3}|Media Center Edition Add-in|500|This will create a Media Center Edition Add-in Project|{DA9FB551-C724-11d0-AE1F-00A0C90FFFC3}|6777| |Media Center Edition Add-in\n";

		public MCEAddInInstaller() :
			base()
		{
		}

		public override void Install(IDictionary savedState)
		{
			try
			{
				base.Install(savedState);
				InstallFile(savedState, s_strKeyCSharp, s_strPathCSharp);
				InstallFile(savedState, s_strKeyExtensibility, s_strPathExtensibility);

			}
			catch (Exception )
			{
				// On any failure, both files are rewritten from whatever snapshots were saved; a
				// file whose key was never added is left as it is, because UninstallFile finds no
				// matching entry.
				UninstallFile(savedState, s_strKeyCSharp, s_strPathCSharp);
				UninstallFile(savedState, s_strKeyExtensibility, s_strPathExtensibility);
				throw;
			}
		}

		private void InstallFile(IDictionary savedState, string strKey, string strPath)
		{
			FileStream st;
			int iLen;
			byte[] rgBytes;

			st = File.OpenRead(strPath);
			iLen = (int)st.Length;
			rgBytes = new byte[iLen];
			st.Read(rgBytes, 0, iLen);
			st.Close();

			// The snapshot is stored before the file is changed, so it always holds the content
			// from before the append.
			savedState.Add(strKey, rgBytes);

			st = File.OpenWrite(strPath);
			// Moving to the end makes the write append the entry after the existing content
			// instead of overwriting it from the start.
			st.Position = st.Length;
	
			rgBytes = Encoding.UTF8.GetBytes(s_strVSWIZ);
			st.Write(rgBytes, 0, rgBytes.Length);

			st.Close();
		}

		public override void Uninstall(IDictionary savedState)
		{
			try
			{
				base.Uninstall(savedState);
				UninstallFile(savedState, s_strKeyCSharp, s_strPathCSharp);
				UninstallFile(savedState, s_strKeyExtensibility, s_strPathExtensibility);
			}
			catch (Exception )
			{
				throw;
			}
		}

		private void UninstallFile(IDictionary savedState, string strKey, string strPath)
		{
			byte[] rgBytes = null;

			foreach (DictionaryEntry entry in savedState)
			{
				string str = entry.Key as string;
				// The length check keeps prefix matches out: "vsdir_csharp2" would pass StartsWith
				// but fails the length test.
				if (str != null && str.Length == strKey.Length && str.StartsWith(strKey))
				{
					rgBytes = entry.Value as byte[];

					// File.Create truncates, so the file ends up holding only the saved snapshot,
					// without the appended entry.
					FileStream st = File.Create(strPath);
					st.Write(rgBytes, 0, rgBytes.Length);

					st.Close();
					break;
				}
			}
		}
	}
}
