/*
 * Checks IniFile first against a file it creates itself, then against hand-written CRLF text that
 * has a comment line and two sections.
 */
using System.IO;
using Solrerex.Common.Ini;
using Xunit;

namespace AutoUpdate.Tests
{
    public class IniFileTests : TempFolderTest
    {
        /// <summary>
        /// 读：文件、节、键不存在时为空；写：新文件、新节、已有节的新键、已有键，其余各行保持。
        /// </summary>
        [Fact]
        public void ReadsAndWritesInPlaceKeepingOtherLines()
        {
            string lvPath = Path.Combine(Folder, "System.ini");
            IniFile lvIni = new IniFile(lvPath);
            Assert.Equal("", lvIni.Read("Application", "ClientMD5"));

            lvIni.Write("Application", "ClientMD5", "c1");
            Assert.Equal(new[] { "[Application]", "ClientMD5=c1" }, File.ReadAllLines(lvPath));

            // The leading comment lies outside any section, and the blank line before [Main]
            // checks that new keys are placed ahead of trailing blanks.
            File.WriteAllText(lvPath, "; client\r\n[Application]\r\nClientMD5=c1\r\n\r\n[Main]\r\nFolderWidth=250\r\n");
            Assert.Equal("c1", lvIni.Read("Application", "ClientMD5"));
            Assert.Equal("", lvIni.Read("View", "FolderWidth"));
            // FolderWidth exists only under [Main], so a lookup in another section must not find
            // it.
            Assert.Equal("", lvIni.Read("Application", "FolderWidth"));

            lvIni.Write("Application", "ClientMD5", "c2");
            lvIni.Write("Application", "NewMD5", "n2");
            // View does not exist yet, so it is appended after [Main].
            lvIni.Write("View", "ExcelWidth", "640");
            Assert.Equal(new[] { "; client", "[Application]", "ClientMD5=c2", "NewMD5=n2", "", "[Main]", "FolderWidth=250", "[View]", "ExcelWidth=640" }, File.ReadAllLines(lvPath));
        }
    }
}
