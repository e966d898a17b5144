/*
 * Runs the installers in an assembly. It loads every exported type marked with RunInstaller(true).
 * To install, it calls Install and then Commit on each one, keeps each installer's state under its
 * type's full name, and serializes all of it to a .InstallState file beside the assembly. With /u,
 * it reads that file back, passes each installer its own saved state for Uninstall, and deletes
 * the file.
 */
using System;
using System.IO;
using System.Collections;
using System.Reflection;
using System.ComponentModel;
using System.Configuration.Install;
using System.Runtime.Serialization.Formatters.Binary;

namespace InstallUtil
{
	/// <summary>
	/// Does InstallUtil's part for the installers in an assembly: InstallUtil.exe [/u] ASSEMBLY
	/// </summary>
	public class Program
	{
		public static void Main(string[] rgArgs)
		{
			// Only the first argument is checked for the switch, and the assembly is always the
			// last one. For example, "/u Foo.dll" uninstalls Foo.dll.
			bool fUninstall = rgArgs[0] == "/u";
			string strPath = Path.GetFullPath(rgArgs[rgArgs.Length - 1]);
			// For example, C:\x\Foo.dll gives C:\x\Foo.InstallState.
			string strStatePath = Path.ChangeExtension(strPath, ".InstallState");
			BinaryFormatter bf = new BinaryFormatter();
			Hashtable states = new Hashtable();
			FileStream st;

			if (fUninstall)
			{
				st = File.OpenRead(strStatePath);
				states = (Hashtable)bf.Deserialize(st);
				st.Close();
			}
			foreach (Type type in Assembly.LoadFrom(strPath).GetExportedTypes())
			{
				RunInstallerAttribute attr = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
				if (attr == null || !attr.RunInstaller)
					continue;
				// The cast throws unless the type derives from Installer.
				Installer installer = (Installer)Activator.CreateInstance(type);
				if (fUninstall)
				{
					// The lookup gives null for a type that has no entry in the saved state.
					installer.Uninstall((IDictionary)states[type.FullName]);
				}
				else
				{
					Hashtable savedState = new Hashtable();
					installer.Install(savedState);
					installer.Commit(savedState);
					// This key is the one the uninstall branch looks up.
					states[type.FullName] = savedState;
				}
			}
			if (fUninstall)
			{
				File.Delete(strStatePath);
			}
			else
			{
				st = File.Create(strStatePath);
				bf.Serialize(st, states);
				st.Close();
			}
		}
	}
}
