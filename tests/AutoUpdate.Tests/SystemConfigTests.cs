/*
 * Exercises SystemConfig through its static members, pointing FileFolder at each test's new
 * folder, so every test starts without a System.ini.
 */
using System;
using Solrerex.Common.Ini;
using Solrerex.Web.URLManager;
using Xunit;

namespace AutoUpdate.Tests
{
    /// <summary>
    /// SystemConfig 的状态在静态字段中，所以它的测试都在这一个类里，彼此不并行。
    /// </summary>
    public class SystemConfigTests : TempFolderTest
    {
        /// <summary>
        /// 首次打开计 1，同日再打开不加，上次打开在前一日时文件与 GetOpenCount2 都加一。
        /// </summary>
        [Fact]
        public void OpenCountIsBumpedOnceADay()
        {
            // Assigning FileFolder is what records an open; with no file yet, the count starts at
            // 1.
            SystemConfig.FileFolder = Folder;
            Assert.Equal(1, SystemConfig.GetOpenCount2);

            SystemConfig.FileFolder = Folder;
            Assert.Equal(1, SystemConfig.GetOpenCount2);

            IniFile lvIni = new IniFile(Folder + "\\System.ini");
            // Moving LastOpenTime back one day, in yyyy-MM-dd HH:mm:ss form, makes the next
            // assignment count as a new day.
            lvIni.Write("Application", "LastOpenTime", DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss"));
            SystemConfig.FileFolder = Folder;
            Assert.Equal(2, SystemConfig.GetOpenCount2);
            // The raised count is also saved in the ini, not only held in memory.
            Assert.Equal("2", lvIni.Read("Application", "OpenCount"));
        }

        /// <summary>
        /// 未设置时的默认值 200、500、99，设置后读回所设的值。
        /// </summary>
        [Fact]
        public void SettingsFallBackToDefaultsAndReadBack()
        {
            SystemConfig.FileFolder = Folder;
            // Nothing has been set in the new folder, so each getter returns its default.
            Assert.Equal(200, SystemConfig.GetFolderWidth("Main"));
            Assert.Equal(500, SystemConfig.GetExcelWidth("Main"));
            Assert.Equal(99, SystemConfig.GetAutoUpdateStauts());

            SystemConfig.SetFolderWidth("Main", 250);
            SystemConfig.SetExcelWidth("Main", 640);
            SystemConfig.SetClientMD5("c1");
            SystemConfig.SetNewMD5("n1");
            // Each value set here is then read back through its matching getter.
            SystemConfig.SetAutoUpdateStauts(19);
            Assert.Equal(250, SystemConfig.GetFolderWidth("Main"));
            Assert.Equal(640, SystemConfig.GetExcelWidth("Main"));
            Assert.Equal("c1", SystemConfig.GetClientMD5());
            Assert.Equal("n1", SystemConfig.GetNewMD5());
            Assert.Equal(19, SystemConfig.GetAutoUpdateStauts());
        }
    }
}
