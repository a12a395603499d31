/*
 * Gives each test instance its own empty temporary folder, created in the constructor and deleted
 * with everything in it by Dispose.
 */
using System;
using System.IO;

namespace AutoUpdate.Tests
{
    /// <summary>
    /// 每个测试各用一个临时文件夹，测试结束后删除。
    /// </summary>
    public abstract class TempFolderTest : IDisposable
    {
        /// <summary>
        /// 本测试的临时文件夹
        /// </summary>
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "AutoUpdate.Tests." + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The field initializer runs before this body, so Folder is already set here, and the GUID
        /// in N form keeps each instance's folder separate.
        /// </summary>
        protected TempFolderTest()
        {
            Directory.CreateDirectory(Folder);
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
