/*
 * Tests that the installer appends the same entry to two listing files. They also check that
 * Uninstall, given the state from Install, restores both files. A missing second listing must make
 * Install throw and leave the first file as it was.
 */
using System;
using System.IO;
using System.Collections;
using Xunit;
using AddInInstaller;

public class MCEAddInInstallerTests
{
	private const string s_strPathCSharp = @"C:\Program Files\Microsoft Visual Studio .NET 2003\VC#\CSharpProjects\CSharp.vsdir";
	private const string s_strPathExtensibility = @"C:\Program Files\Microsoft Visual Studio .NET 2003\Common7\IDE\Extensibility Projects\Add-in Projects.vsdir";
	/// <summary>
	/// This is the entry Install must append verbatim, including its leading and trailing newline.
	/// </summary>
	private const string s_strVSWIZ = "\nMCE Add-in.vsz|{DA9FB551-C724-11d0-AE1F-00A0C90FFFC3}|Media Center Edition Add-in|500|This will create a Media Center Edition Add-in Project|{DA9FB551-C724-11d0-AE1F-00A0C90FFFC3}|6777| |Media Center Edition Add-in\n";

	/// <summary>
	/// xUnit creates a new instance for each test, so every test starts with both listings seeded
	/// with known text.
	/// </summary>
	public MCEAddInInstallerTests()
	{
		string strDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		Directory.CreateDirectory(strDir);
		Directory.SetCurrentDirectory(strDir);
		File.WriteAllText(s_strPathCSharp, "a.vsz|1\r\n");
		File.WriteAllText(s_strPathExtensibility, "b.vsz|2");
	}

	[Fact]
	public void InstallAppendsEntry()
	{
		new MCEAddInInstaller().Install(new Hashtable());
		// The first listing ends in CRLF and the second has no line ending, yet both get the entry
		// appended unchanged.
		Assert.Equal("a.vsz|1\r\n" + s_strVSWIZ, File.ReadAllText(s_strPathCSharp));
		Assert.Equal("b.vsz|2" + s_strVSWIZ, File.ReadAllText(s_strPathExtensibility));
	}

	[Fact]
	public void UninstallRestoresListings()
	{
		Hashtable savedState = new Hashtable();
		new MCEAddInInstaller().Install(savedState);
		// A separate instance is used, so the restore can depend only on savedState.
		new MCEAddInInstaller().Uninstall(savedState);
		Assert.Equal("a.vsz|1\r\n", File.ReadAllText(s_strPathCSharp));
		Assert.Equal("b.vsz|2", File.ReadAllText(s_strPathExtensibility));
	}

	[Fact]
	public void InstallWithoutExtensibilityListingThrowsAndRestoresCSharp()
	{
		File.Delete(s_strPathExtensibility);
		Assert.Throws<FileNotFoundException>(() => new MCEAddInInstaller().Install(new Hashtable()));
		// The failed Install must have undone its append to the first listing.
		Assert.Equal("a.vsz|1\r\n", File.ReadAllText(s_strPathCSharp));
	}
}
