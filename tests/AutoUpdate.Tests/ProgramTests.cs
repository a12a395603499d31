/*
 * Runs the built AutoUpdate.exe as a separate Mono process against a throwaway install layout,
 * then checks the files and the System.ini it leaves behind. The constructor builds the layout for
 * each test, Stage puts files under temp\output\<MD5>, and Run starts the process and waits for
 * it, so tests must call Stage before Run. The ini starts with NewMD5=m1 and ClientMD5=old.
 */
using System;
using System.Diagnostics;
using System.IO;
using Solrerex.Common.Ini;
using Xunit;

namespace AutoUpdate.Tests
{
    /// <summary>
    /// 像主程序那样摆好 X\bin\AutoUpdate.exe、X\bin\temp\output\&lt;MD5&gt;\ 与 X\data\config\System.ini，
    /// 再以独立进程运行升级程序，结束后读回 System.ini。
    /// </summary>
    public class ProgramTests : TempFolderTest
    {
        private readonly string mBin;

        private readonly IniFile mIni;

        public ProgramTests()
        {
            mBin = Path.Combine(Folder, "bin");
            string lvConfigFolder = Path.Combine(Folder, "data", "config");
            Directory.CreateDirectory(lvConfigFolder);
            Directory.CreateDirectory(mBin);
            // The executable is copied from the test output folder, so it must be built alongside
            // the tests.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AutoUpdate.exe"), Path.Combine(mBin, "AutoUpdate.exe"));
            File.WriteAllText(Path.Combine(lvConfigFolder, "System.ini"), "[Application]\r\nNewMD5=m1\r\nClientMD5=old\r\n[Main]\r\nFolderWidth=250\r\n");
            mIni = new IniFile(Path.Combine(lvConfigFolder, "System.ini"));
        }

        /// <summary>
        /// 在 temp\output\MD5 下放一个待升级文件
        /// </summary>
        private void Stage(string MD5, string Name, string Content)
        {
            string lvFolder = Path.Combine(mBin, "temp", "output", MD5);
            Directory.CreateDirectory(lvFolder);
            File.WriteAllText(Path.Combine(lvFolder, Name), Content);
        }

        /// <summary>
        /// 运行 bin\AutoUpdate.exe 并等它结束
        /// </summary>
        private void Run()
        {
            ProcessStartInfo lvInfo = new ProcessStartInfo("mono", "\"" + Path.Combine(mBin, "AutoUpdate.exe") + "\"");
            lvInfo.UseShellExecute = false;
            // EnvironmentVariables only takes effect with UseShellExecute off; MONO_IOMAP=all lets
            // Mono resolve backslash paths and case differences.
            lvInfo.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process lvProcess = Process.Start(lvInfo))
            {
                // A run that hangs past 60 seconds or exits with a non-zero code fails the test.
                Assert.True(lvProcess.WaitForExit(60000));
                Assert.Equal(0, lvProcess.ExitCode);
            }
        }

        [Fact]
        public void AppliesStagedUpdate()
        {
            File.WriteAllText(Path.Combine(mBin, "a.dll"), "old");
            Stage("m1", "a.dll", "new");
            Stage("m1", "b.txt", "b");
            Run();
            Assert.Equal("new", File.ReadAllText(Path.Combine(mBin, "a.dll")));
            Assert.Equal("b", File.ReadAllText(Path.Combine(mBin, "b.txt")));
            Assert.Equal("m1", mIni.Read("Application", "ClientMD5"));
            Assert.Equal("99", mIni.Read("Application", "AutoUpdateStauts"));
            // The [Main] section must come through the update unchanged.
            Assert.Equal("250", mIni.Read("Main", "FolderWidth"));
        }

        [Fact]
        public void KeepsOldMD5WhenAFileCannotBeWritten()
        {
            // A directory named a.dll blocks writing the staged a.dll, while b.txt is still
            // expected to be copied.
            Directory.CreateDirectory(Path.Combine(mBin, "a.dll", "a.dll"));
            Stage("m1", "a.dll", "new");
            Stage("m1", "b.txt", "b");
            Run();
            Assert.Equal("b", File.ReadAllText(Path.Combine(mBin, "b.txt")));
            Assert.Equal("old", mIni.Read("Application", "ClientMD5"));
            // With one file failed, ClientMD5 stays old and the recorded status is 19 rather than
            // 99.
            Assert.Equal("19", mIni.Read("Application", "AutoUpdateStauts"));
        }

        [Fact]
        public void ExitsQuietlyWhenNewMD5FolderIsAbsent()
        {
            // Files are staged under m0 while NewMD5 names m1, so nothing is applied and no status
            // is written.
            Stage("m0", "a.dll", "new");
            Run();
            Assert.False(File.Exists(Path.Combine(mBin, "a.dll")));
            Assert.Equal("old", mIni.Read("Application", "ClientMD5"));
            Assert.Equal("", mIni.Read("Application", "AutoUpdateStauts"));
        }
    }
}
