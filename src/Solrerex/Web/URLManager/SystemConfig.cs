/*
 * Keeps settings in a System.ini file under the folder given through FileFolder, with typed
 * getters and setters over IniFile reads and writes. Setting FileFolder must come first: it
 * creates the shared IniFile that every other member uses. As a side effect it stamps the launch
 * time and advances a per-day open counter cached for GetOpenCount2. Getters turn blank values
 * into defaults; widths and status go through Convert.ToInt32 and throw on non-numeric text, while
 * the count and launch time use TryParse.
 */
using System;
using Solrerex.Common;
using Solrerex.Common.Ini;

namespace Solrerex.Web.URLManager
{
    /// <summary>
    /// 系统配置
    /// </summary>
    internal sealed class SystemConfig
    {
        #region private属性
        /// <summary>
        /// Ini操作类
        /// </summary>
        private static IniFile iniFile;

        /// <summary>
        /// 保存当次打开软件总次数。
        /// </summary>
        private static int mOpenCount;
        #endregion

        #region internal属性

        /// <summary>
        /// 系统配置文件夹路径
        /// </summary>
        internal static string FileFolder
        {
            // Write-only. Each assignment reruns the open-count bookkeeping below, so a second
            // assignment on the same day rewrites the time but leaves the count alone.
            set
            {
                iniFile = new IniFile(value + "\\System.ini");

                int lvOpenCount;

                DateTime lvLastTime, lvToday;

                // Read before SetLastOpenTime overwrites it; in the reverse order the stored date
                // would always equal today and the count would never advance. Only dates are
                // compared, so launches at 23:59 and 00:01 count as two days.
                lvLastTime = GetLastOpenTime().Date;
                lvToday = DateTime.Now.Date;

                SetLastOpenTime();

                // The count is bumped before it is kept, so GetOpenCount2 returns the same total
                // as the file holds, this session's bump included.
                lvOpenCount = GetOpenCount();
                // Example: a stored date of yesterday with OpenCount 4 gives 5, written back and
                // cached, while a stored date of today keeps 4. On a first run the blank time
                // reads as now, so no bump happens and the count starts at the 1 GetOpenCount
                // writes.
                if (lvToday != lvLastTime)
                {
                    SetOpenCount(++lvOpenCount);
                }

                mOpenCount = lvOpenCount;
            }

        }

        /// <summary>
        /// 获取系统打开次数方法2：
        /// 规则：当日打开一次后，后续再打开都不记录总打开次数，
        /// 也就是无论当日打开了多少次都记录一次。
        /// </summary>
        internal static int GetOpenCount2
        {
            // Stays 0 until FileFolder has been set.
            get { return mOpenCount; }
        }

        #endregion

        #region 对外方法


        /// <summary>
        ///  设置视图文件夹区域的宽度
        /// </summary>	
        internal static void SetFolderWidth(string ViewName, int FolderWidth)
        {
            iniFile.Write(ViewName, "FolderWidth", FolderWidth.ToString());
        }
        /// <summary>
        /// 取得视图文件夹区域的宽度
        /// </summary>		
        internal static int GetFolderWidth(string ViewName)
        {
            string lvTemp = iniFile.Read(ViewName, "FolderWidth").Trim();
            if (lvTemp == "")
            {
                lvTemp = "200";
            }
            // A blank value falls back to 200; non-numeric text makes Convert.ToInt32 throw
            // FormatException.
            return Convert.ToInt32(lvTemp);
        }

        /// <summary>
        /// 设置excel文件打开视图区域的宽度  ExcelWidth
        /// </summary>
        /// <param name="ViewName"></param>
        /// <param name="ExcelWidth"></param>
        internal static void SetExcelWidth(string ViewName, int ExcelWidth)
        {
            iniFile.Write(ViewName, "ExcelWidth", ExcelWidth.ToString());
        }

        /// <summary>
        /// 得到excel文件打开视图区域的宽度 ExcelWidth
        /// </summary>
        /// <param name="ViewName"></param>
        /// <returns></returns>
        internal static int GetExcelWidth(string ViewName)
        {
            string lvTemp = iniFile.Read(ViewName, "ExcelWidth").Trim();
            if (lvTemp == "")
            {
                lvTemp = "500";
            }
            // Same rules as GetFolderWidth, with 500 as the blank default.
            return Convert.ToInt32(lvTemp);
        }

        /// <summary>
        /// 保存上次系统启动时间
        /// </summary>
        private static void SetLastOpenTime()
        {
            // Stored to the second; GetLastOpenTime parses it back with DateTime.TryParse, and
            // FileFolder uses only the date part.
            iniFile.Write("Application", "LastOpenTime", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        }

        /// <summary>
        /// 得到上次打开软件时间
        /// </summary>
        /// <returns></returns>
        private static DateTime GetLastOpenTime()
        {
            DateTime lvTempDateTime;
            string lvTemp = iniFile.Read("Application", "LastOpenTime").Trim();
            if (lvTemp != "")
            {
                // Text that TryParse rejects leaves DateTime.MinValue, whose date never matches
                // today, so the count is bumped.
                DateTime.TryParse(lvTemp, out lvTempDateTime);
            }
            else
            {
                // A missing time counts as now, so the first run is treated like a same-day
                // reopen.
                lvTempDateTime = DateTime.Now;
            }
            return lvTempDateTime;
        }

        /// <summary>
        /// 保存次数
        /// </summary>
        /// <param name="OpenCount"></param>
        private static void SetOpenCount(int OpenCount)
        {
            iniFile.Write("Application", "OpenCount", OpenCount.ToString());
        }


        private static int GetOpenCount()
        {
            string lvTemp = iniFile.Read("Application", "OpenCount").Trim();
            if (lvTemp == "")
            {
                lvTemp = "1";
                // The blank count is written as 1 at once, so the key exists afterwards even when
                // no bump follows.
                SetOpenCount(1);
            }
            int lvOpenCount;
            // Non-numeric text yields 0 here; the next new-day launch then stores 1.
            int.TryParse(lvTemp, out lvOpenCount);
            return lvOpenCount;
        }


        /// <summary>
        /// 保存主程序MD5
        /// </summary>
        /// <param name="Value"></param>
        internal static void SetClientMD5(string Value)
        {
            // Program writes the new MD5 here only after every file copied.
            iniFile.Write("Application", "ClientMD5", Value);
        }

        /// <summary>
        /// 得到主程序MD5
        /// </summary>
        /// <returns></returns>
        internal static string GetClientMD5()
        {
            return ReadClientMD5();
        }

        /// <summary>
        /// 读取主程序MD5
        /// </summary>
        /// <returns></returns>
        private static string ReadClientMD5()
        {
            // Trimmed on read, though the setters write values as given.
            return iniFile.Read("Application", "ClientMD5").Trim();
        }

        /// <summary>
        /// 保存新主程序MD5
        /// </summary>
        /// <param name="Value"></param>
        internal static void SetNewMD5(string Value)
        {
            iniFile.Write("Application", "NewMD5", Value);
        }

        /// <summary>
        /// 得到新主程序MD5
        /// </summary>
        /// <returns></returns>
        internal static string GetNewMD5()
        {
            // Program uses this value as the name of the download subfolder under temp\output.
            return ReadNewMD5();
        }

        /// <summary>
        /// 读取新主程序MD5
        /// </summary>
        /// <returns></returns>
        private static string ReadNewMD5()
        {
            return iniFile.Read("Application", "NewMD5").Trim();
        }



        /// <summary>
        /// 保存更新状态
        /// </summary>
        /// <param name="Value"></param>
        internal static void SetAutoUpdateStauts(int Value)
        {
            // Program writes 19 before copying and 99 after a complete copy.
            iniFile.Write("Application", "AutoUpdateStauts", Value.ToString());
        }

        /// <summary>
        /// 得到更新状态
        /// </summary>
        /// <returns></returns>
        internal static int GetAutoUpdateStauts()
        {
            return ReadAutoUpdateStauts();
        }

        /// <summary>
        /// 读取更新状态，未设置时为99
        /// </summary>
        /// <returns></returns>
        private static int ReadAutoUpdateStauts()
        {
            string lvTemp = iniFile.Read("Application", "AutoUpdateStauts").Trim();
            if (lvTemp == "")
            {
                // A blank value reads as 99, the same value a complete update writes; non-numeric
                // text throws at Convert.ToInt32 below.
                return 99;
            }

            return Convert.ToInt32(lvTemp);

        }

        #endregion

    }
}
