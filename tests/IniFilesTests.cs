/*
 * Points the INI path at a new random temp file, so the first read finds no file. The test then
 * builds two sections and checks that a key is not found under the wrong section, and that
 * deleting one key or one whole section leaves the rest in place.
 */
using System.IO;
using Utility;
using Xunit;

public class IniFilesTests
{
	[Fact]
	public void MissingReadsNullANullKeyDropsTheSectionAndANullValueTheKey()
	{
		ApplicationSettings.iniPathInstrument = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
		Assert.Null(IniFiles.ReadInstrumentIni("Window", "X"));
		IniFiles.WriteInstrumentIni("Window", "X", "10");
		IniFiles.WriteInstrumentIni("Window", "Y", "20");
		IniFiles.WriteInstrumentIni("Zoom", "Scale", "1");
		Assert.Null(IniFiles.ReadInstrumentIni("Window", "Scale"));
		Assert.Null(IniFiles.ReadInstrumentIni("Avionics", "X"));

		IniFiles.WriteInstrumentIni("Window", "X", null);
		Assert.Null(IniFiles.ReadInstrumentIni("Window", "X"));
		Assert.Equal("20", IniFiles.ReadInstrumentIni("Window", "Y"));

		IniFiles.WriteInstrumentIni("Window", null, null);
		Assert.Null(IniFiles.ReadInstrumentIni("Window", "Y"));
		Assert.Equal("1", IniFiles.ReadInstrumentIni("Zoom", "Scale"));
	}
}
