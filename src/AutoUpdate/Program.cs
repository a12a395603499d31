/*
 * Copies each file from a download folder named after the new MD5 into the updater's own startup
 * folder, retrying each copy. It records the outcome in the System.ini that SystemConfig opens
 * under data\config beside the startup folder's parent. Status 19 is written before copying
 * starts. Only when every file copies does the new MD5 become the client MD5 and the status become
 * 99, so a partial run leaves 19 behind. Any exception outside the per-copy handler ends the run
 * after the cursor is reset.
 */
using System;
using System.Windows.Forms;
using Solrerex.Web.URLManager;
using System.Threading;
using System.IO;

namespace AutoUpdate
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            try
            {
                Thread.Sleep(2000);
                Cursor.Current = Cursors.WaitCursor;

                //得到主程序文件的总文件，路径
                DirectoryInfo lvDi = new DirectoryInfo(Application.StartupPath);
                // Parent is null when the startup folder is a drive root, and the resulting
                // exception falls to the outer catch before any status is written.
                string lvFilePath = lvDi.Parent.FullName;
                string lvConfigFolder = lvFilePath + "\\data\\config";

                //配置文件所在文件夹
                SystemConfig.FileFolder = lvConfigFolder;

                // The new MD5 doubles as the name of the download folder; if that folder is
                // absent, GetFiles throws and the outer catch ends the run with the status
                // unchanged.
                string lvNewMD5 = SystemConfig.GetNewMD5();
                //源文件位置
                string lvSourcePath = Application.StartupPath + "\\temp\\output\\" + lvNewMD5;

                //升级文件位置
                string lvUpdatePath = Application.StartupPath;

                //升级最新文件列表
                string[] lvFileList = Directory.GetFiles(lvSourcePath);

                bool lvSucceeded;

                int lvTryCount;

                int lvSucceedCount = 0;

                string lvNewFile;

                //设置是正在升级状态
                SystemConfig.SetAutoUpdateStauts(19);

                // An empty download folder skips this loop, leaving lvSucceedCount at 0, which
                // equals Length, so the MD5 and status 99 are still saved.
                foreach (string lvFileItem in lvFileList)
                {
                    //设置复制成功标记
                    lvSucceeded = false;

                    //尝试次数
                    lvTryCount = 0;

                    //试复制5次，如果复制失败则认为此次操作失败，且这次升级失败。
                    //有可能主程序中有个别的类在调用主程序目录中的其他类库，导致不能更新。
                    do
                    {
                        // Each file gets up to five attempts. The one-second pause follows every
                        // failed attempt, the fifth included, so a file that stays locked costs
                        // about five seconds before the loop moves on.
                        lvTryCount++;

                        try
                        {
                            //目标文件
                            lvNewFile = lvUpdatePath + "\\" + Path.GetFileName(lvFileItem);

                            //复制文件，目标文件存在则覆盖
                            File.Copy(lvFileItem, lvNewFile, true);

                            //设置成功标记
                            lvSucceeded = true;

                            // Counted at most once per file, because success ends the do-while. A
                            // file that never copies leaves the total short and blocks the final
                            // save.
                            lvSucceedCount++;
                        }
                        catch (Exception)
                        { }

                        //下次复制
                        if (!lvSucceeded)
                        {
                            Thread.Sleep(1000);
                        }

                    } while (!lvSucceeded && lvTryCount < 5);

                }

                //全部升级成功，则保存MD5值。
                if (lvSucceedCount == lvFileList.Length)
                {
                    //保存主程序MD5
                    SystemConfig.SetClientMD5(lvNewMD5);
                    // Reached only after SetClientMD5 returned without throwing, so status 99 is
                    // not written while the old client MD5 is still stored.
                    SystemConfig.SetAutoUpdateStauts(99);
                }

                Cursor.Current = Cursors.Default;

            }
            catch (Exception)
            {
                Cursor.Current = Cursors.Default;
            }
        }
    }
}
