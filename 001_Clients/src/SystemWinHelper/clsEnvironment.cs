/*
 * Gathers facts about the local machine and process: host name and IPv4 address through DNS,
 * primary-screen sizes, hardware and OS details read from WMI classes, lookup and termination of
 * running processes, and folder paths derived from the startup directory or the ASP.NET bin
 * directory. Every member is static and no state is shared, so each call queries afresh. The WMI
 * getters catch their own errors and return a fallback value, while the DNS, screen and most path
 * helpers rethrow. Auto32And64 relies on the private Detect32or64 to choose which DLL to copy into
 * place.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Windows.Forms;
using System.Management;
using Jalnero.Lib.Utility.DataTypeHelper;
using System.IO;
using System.Diagnostics;
using System.Web;
using Microsoft.Win32;

namespace Jalnero.Lib.Utility.SystemWinHelper
{
    /// <summary>
    /// 操作系统环境
    /// </summary>
    public class clsEnvironment
    {
        /// <summary>
        /// /Get the Localhost name
        /// </summary>
        /// <returns></returns>
        public static string GetHostName()
        {
            string s = "";
            try
            {
                s = System.Net.Dns.GetHostName();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return s;
        }

        /// <summary>
        /// Get the localhost IP,the first IPv4 one when it has more than one
        /// </summary>
        /// <returns></returns>
        public static string GetHostIP()
        {
            string s = "";
            try
            {
                // Resolves the name from GetHostName, so a failure in either lookup reaches the
                // caller through the rethrowing catch.
                IPHostEntry IpEntry = Dns.GetHostEntry(GetHostName());
                for (int i = 0; i < IpEntry.AddressList.Length; i++)
                {
                    // The s == "" guard keeps the first InterNetwork (IPv4) entry. Later IPv4
                    // entries and all IPv6 entries are ignored, and with no IPv4 address the
                    // result stays "".
                    if (s == "" && IpEntry.AddressList[i].AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) s = IpEntry.AddressList[i].ToString();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // 15 is the length of the longest dotted IPv4 text, 255.255.255.255.
            s = clsString.Uleft(s, 15);
            return s;
        }

        /// <summary>
        /// 获取计算机屏幕Width按照给定比例
        /// </summary>
        /// <param name="Scale"></param>
        /// <returns></returns>
        public static int GetScaleWidth(double Scale)
        {
            int l = 0;
            try
            {
                int clientwidth = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width;
                // The cast truncates toward zero. For example, width 1920 with Scale 0.75 gives
                // 1440, and 1366 with 0.33 gives 450.78, which becomes 450.
                l = (int)(clientwidth * Scale);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return l;
        }

        /// <summary>
        /// 获取计算机屏幕Height按照给定比例
        /// </summary>
        /// <param name="Scale"></param>
        /// <returns></returns>
        public static int GetScaleHeight(double Scale)
        {
            int l = 0;
            try
            {
                int clientheight = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height;
                // Works the same way as the width version: a working-area height of 1040 with
                // Scale 0.5 gives 520.
                l = (int)(clientheight * Scale);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return l;
        }
        
        /// <summary>
        /// 判断是否有应用程序的实例在运行
        /// </summary>
        /// <returns>判断是否有应用程序的实例在运行</returns>
        public static System.Diagnostics.Process isRunningInstance(string strAppPath)
        {
            // Only a path containing both a backslash and ".exe" is considered. Anything else
            // yields null instead of an exception.
            if (clsString.UInStr(strAppPath, "\\") > -1 && clsString.UInStr(strAppPath, ".exe") > -1)
            {
                try
                {
                    string ProcessName = "";
                    string[] parts = clsString.USplit(strAppPath, "\\");
                    // Takes the last backslash segment and keeps the text before ".exe", so
                    // C:\App\Tool.exe gives Tool, the extension-less form GetProcessesByName
                    // matches against.
                    ProcessName = clsString.USplit(parts[parts.Length - 1], ".exe")[0];
                    // Any failure while splitting is caught and returned as null, the same result
                    // as "not running".
                    return isRunningInstance(ProcessName, strAppPath);
                }
                catch { return null; }
            }
            else
            {
                return null;
            }

        }
        /// <summary>
        /// 判断是否有指定程序名的进程在运行
        /// </summary>
        /// <param name="AppName"></param>
        /// <returns></returns>
        public static System.Diagnostics.Process isRunningInstance(string AppName, string strAppPath)
        {

            if (clsString.UInStr(strAppPath, "\\") > -1 && clsString.UInStr(strAppPath, ".exe") > -1)
            {
                try
                {
                    System.Diagnostics.Process current = System.Diagnostics.Process.GetCurrentProcess();
                    // GetProcessesByName matches on the name alone, so full module paths are
                    // compared next to tell apart same-named executables in different folders.
                    System.Diagnostics.Process[] procs = System.Diagnostics.Process.GetProcessesByName(AppName);
                    foreach (System.Diagnostics.Process process in procs)
                    {

                        // Skips the calling process so that it never reports itself as the other
                        // instance.
                        if (process.Id != current.Id)
                        {
                            // Keeps the text before the first ".exe" and appends ".exe" again, so
                            // anything after the extension is dropped before the path comparison.
                            strAppPath = clsString.USplit(strAppPath, ".exe")[0] + ".exe";
                            try
                            {
                                // MainModule can throw for processes this one may not inspect;
                                // those are skipped by continue. The match is an exact,
                                // case-sensitive string comparison.
                                if (process.MainModule.FileName == strAppPath)
                                {
                                    return process;
                                }
                            }
                            catch { continue; }
                        }
                    }
                }
                catch { return null; }
                // Reached when no other process with that name runs from exactly this executable
                // path.
                return null;
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// 是否在本机
        /// </summary>
        /// <returns></returns>
        public static bool IsLocal()
        {
            bool bIsLocal = false;
            try
            {
                string machinename = Environment.MachineName;
                // A UInStr result above -1 counts as a match, so any lowercased machine name
                // containing "local" (for example LOCAL-PC) gives true.
                if (clsString.UInStr(machinename.ToLower(), "local") > -1 || machinename.ToLower() == "localhost")
                {
                    bIsLocal = true; 
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return bIsLocal;
        }

        /// <summary>
        /// 获取桌面的绝对路径
        /// </summary>
        /// <returns></returns>
        public static string GetDesktopDirectory()
        {
            try
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// 获取CPU序列号代码
        /// </summary>
        /// <returns>string</returns>
        public static string GetCpuID()
        {
            try
            {
                string cpuInfo = String.Empty;//cpu序列号
                // Win32_Processor has one instance per processor, and the loop overwrites cpuInfo
                // each time, so with several the last ProcessorId wins. A null ProcessorId makes
                // ToString throw, and the result is "unknow".
                ManagementClass cimobject = new ManagementClass("Win32_Processor");
                ManagementObjectCollection moc = cimobject.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    cpuInfo = mo.Properties["ProcessorId"].Value.ToString();
                }
                moc = null;
                cimobject = null;
                return cpuInfo;
            }
            catch
            {
                return "unknow";
            }
            finally
            {
            }
        }


        /// <summary>
        /// 获取网卡硬件地址
        /// </summary>
        /// <returns>string</returns>
        public static string GetMacAddressMax()
        {
            string MacMax = "";
            try
            {
                // Every adapter configuration is visited, including those without a MAC, which
                // contribute "".
                ManagementObjectSearcher Macs = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection MacCol = Macs.Get();
                foreach (ManagementObject Mymobj in MacCol)
                {
                    string MacAdd = "";
                    if (Mymobj["MacAddress"] != null)
                        MacAdd = Mymobj["MacAddress"].ToString();
                    // Keeps the ordinal-largest MAC text, so the result does not depend on
                    // enumeration order. Of 00:1A:.. and 0A:00:.., the second wins because 'A'
                    // sorts after '0' at the second character. With no MAC at all the result is
                    // "".
                    if (String.CompareOrdinal(MacAdd, MacMax) > 0)
                        MacMax = MacAdd;
                }
                return MacMax;
            }
            catch
            {
                return "";
            }
        }

        public static string GetIPAddress()
        {
            try
            {
                string IpAddress = String.Empty;
                ManagementClass classes = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection moc = classes.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    // Only the first adapter with IPEnabled true is used, taking the first entry
                    // of its IpAddress array as-is. If no adapter is enabled, the result is
                    // String.Empty.
                    if ((bool)mo["IPEnabled"])
                    {
                        // A null or empty address array makes the cast or GetValue throw, and the
                        // catch returns "unknow".
                        Array addresses = (Array)mo.Properties["IpAddress"].Value;
                        IpAddress = addresses.GetValue(0).ToString();
                        break;
                    }
                }
                moc = null;
                classes = null;
                return IpAddress;
            }
            catch
            {
                return "unknow";
            }
            finally
            {
            }
        }

        /// <summary>
        /// 获取硬盘ID
        /// </summary>
        /// <returns>string</returns>
        public static string GetDiskID()
        {

            try
            {
                string HDInfo = String.Empty;
                ManagementClass cimobject = new ManagementClass("Win32_DiskDrive");
                ManagementObjectCollection moc = cimobject.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    // Reads each drive's Model text. With several drives the last one enumerated
                    // wins, and no drives leaves String.Empty.
                    HDInfo = (string)mo.Properties["Model"].Value;
                }
                moc = null;
                cimobject = null;
                return HDInfo;
            }
            catch
            {
                return "unknow";
            }
            finally
            {
            }
        }

        /// <summary>
        /// 操作系统的登录用户名
        /// </summary>
        /// <returns>string</returns>
        public static string GetUserName()
        {
            try
            {
                string st = "";
                ManagementClass mc = new ManagementClass("Win32_ComputerSystem");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    // When UserName has no value, ToString throws and the method returns "unknow".
                    st = mo["UserName"].ToString();
                }
                moc = null;
                mc = null;
                return st;
            }
            catch
            {
                return "unknow";
            }
            finally
            {
            }
        }

        /// <summary>
        /// PC类型
        /// </summary>
        /// <returns>string</returns>
        public static string GetSystemType()
        {
            try
            {
                string st = "";
                ManagementClass mc = new ManagementClass("Win32_ComputerSystem");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    // The last Win32_ComputerSystem instance enumerated supplies the value.
                    st = mo["SystemType"].ToString();

                }
                moc = null;
                mc = null;
                return st;
            }
            catch
            {
                return "unknow";
            }
            finally
            {
            }
        }

        /// <summary>
        /// 物理内存
        /// </summary>
        /// <returns>string</returns>
        public static string GetTotalPhysicalMemory()
        {
            try
            {
                string st = "";
                ManagementClass mc = new ManagementClass("Win32_ComputerSystem");
                ManagementObjectCollection moc = mc.GetInstances();
                foreach (ManagementObject mo in moc)
                {
                    // TotalPhysicalMemory is a byte count returned as decimal text, for example
                    // 17179869184 for 16 GiB. No unit conversion is done.
                    st = mo["TotalPhysicalMemory"].ToString();
                }
                moc = null;
                mc = null;
                return st;
            }
            catch
            {
                return "unknow";
            }
            finally
            {
            }
        }


        /// <summary>
        /// 获取环境变量
        /// </summary>
        /// <returns></returns>
        public static string Getup_uhostname()
        {
            try
            {
                // Returns null, not "unknow", when the variable is unset. The fallback applies
                // only if the read itself throws.
                return Environment.GetEnvironmentVariable("up_uhostname");
            }
            catch
            {
                return "unknow";
            }
            finally
            {
            }
        }

        /// <summary>
        /// and Get The App ProcessName
        /// </summary>
        /// <returns></returns>
        public static string GetCurProcess()
        {
            string s = "";
            Process currentProcess = Process.GetCurrentProcess();
            s = currentProcess.ProcessName;
            // Under the Visual Studio hosting process the name carries a .vshost suffix, as in
            // Tool.vshost. Removing it gives the same name as a normal run.
            s = s.Replace(".vshost", "");
            
            return s;
        }

        /// <summary>
        /// 获取改进的Web路径
        /// </summary>
        /// <param name="strIn"></param>
        /// <returns></returns>
        public static  string WebRootPath(string strIn)
        {
            // Removes every \bin and /bin occurrence, not only a trailing one. For example,
            // C:\site\bin\ becomes C:\site\ here and C:\site after the trailing-separator step.
            string strPath = strIn.Replace("\\bin", "");
            strPath = strPath.Replace("/bin", "");
            //如果要排除最后一个字符，可以这样处理 
            if (clsString.URight(strPath, 1) == "\\")
                strPath = strPath.Substring(0, strPath.Length - 1);
            // At most one trailing backslash and then one trailing slash are removed.
            if (clsString.URight(strPath, 1) == "/")
                strPath = strPath.Substring(0, strPath.Length - 1);

            return strPath;
        }


        /// <summary>
        /// 判断指定目录是否存在
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        public static bool isExistsDirectory(string strPath)
        { 
            bool result = false;
            if (System.IO.Directory.Exists(strPath))
            {
                result = true;
            }
            return result;
        }


        /// <summary>
        /// 获取应用的路径
        /// </summary>
        /// <returns></returns>
        public static string GetRootPath()
        {
            string strPath = "";
            try
            {
                // A friendly name not ending in "exe" is treated as a web-hosted AppDomain. Its
                // path is HttpRuntime.BinDirectory passed to Uleft with one character fewer than
                // its length.
                if (clsString.URight(System.AppDomain.CurrentDomain.FriendlyName, 3).ToLower() != "exe")
                {
                    strPath = clsString.Uleft(HttpRuntime.BinDirectory, HttpRuntime.BinDirectory.Length - 1);
                }
                else
                {
                    strPath = Application.StartupPath;
                    // Maps a startup folder of Files_Exe or Addins\AddinsExe back to the main
                    // folder, so C:\App\Files_Exe becomes C:\App.
                    strPath = strPath.Replace("\\Files_Exe", "");
                    strPath = strPath.Replace("\\Addins\\AddinsExe", "");
                }
            }
            catch (Exception ex)
            {
                strPath = Application.StartupPath;
                throw ex;
            }

            return strPath;
        }

        /// <summary>
        /// 获取主路径
        /// </summary>
        /// <returns></returns>
        public static string GetMainRootPath()
        {
            string strPath = Application.StartupPath;
            try
            {
                // Applies the same folder mapping as the desktop branch of GetRootPath, but always
                // starts from Application.StartupPath.
                strPath = strPath.Replace("\\Files_Exe", "");
                strPath = strPath.Replace("\\Addins\\AddinsExe", "");
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return strPath;
        }
        /// <summary>
        /// 获取Dll路径
        /// </summary>
        /// <returns></returns>
        public static string GetBaseClassPath()
        {
            string strPath = Application.StartupPath;
            try
            {
                // Builds a sibling folder by replacing one folder-name token in the main root
                // path. The StartupPath initial value survives only if GetMainRootPath throws, and
                // that exception is rethrown anyway.
                strPath = GetMainRootPath().Replace("DortarenWinApp", "DortarenBaseClass");
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return strPath;
        }


        /// <summary>
        /// 判断一个是否是框架基类form
        /// </summary>
        /// <param name="strIn"></param>
        /// <returns></returns>
        public static bool isMDI_Form(string strIn)
        {
            bool result = false;
            // Gives true only when the text contains none of the three window-title markers. A
            // single match gives false, and a UInStr result of -1 or below is read as "not found".
            if (clsString.UInStr(strIn, "MainMenu") <= -1 && clsString.UInStr(strIn, "ERP管理系统") <= -1 && clsString.UInStr(strIn, "ERP登陆") <= -1)
            {
                result = true;
            }
            return result;
        }


        #region 配置版本用

        /// <summary>
        /// 获取数据某行;
        /// </summary>
        /// <param name="host"></param>
        /// <param name="strIP"></param>
        /// <returns></returns>
        public static System.Net.IPAddress SelectIpFromString(System.Net.IPHostEntry host,string strIP)
        {
            System.Net.IPAddress ipv4 = null;
            for (int i = 0; i < host.AddressList.Length; ++i)
            {
                // Compares each address's text form exactly. If several match, the last is kept,
                // and no match returns null.
                if (host.AddressList[i].ToString() == strIP)
                {
                    ipv4 = host.AddressList[i];
                }
            }
            return ipv4;
        }
        

        #endregion




        /// <summary>
        /// 获取系统位数
        /// </summary>
        /// <returns></returns>
        public static int GetOSBit()
        {
            try
            {
                string AddressWidth = string.Empty;
                ConnectionOptions Conn = new ConnectionOptions();
                // Queries Win32_Processor on the local machine through an explicit scope.
                // AddressWidth is expected to be 32 or 64.
                ManagementScope Scope = new ManagementScope("\\\\localhost", Conn);
                ObjectQuery Query = new ObjectQuery("select AddressWidth from Win32_Processor"); //AddressWidth
                ManagementObjectSearcher Searcher = new ManagementObjectSearcher(Scope, Query);
                ManagementObjectCollection Collection = Searcher.Get();
                foreach (ManagementObject MO in Collection)
                {
                    AddressWidth = MO["AddressWidth"].ToString();
                }
                // With no processor enumerated, AddressWidth stays empty and int.Parse throws.
                // Like any WMI failure, this falls back to 32.
                return int.Parse(AddressWidth);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return 32;
            }
        }



        public static void KillProcess(string processName)
        {
            // Holds the latest Kill failure so the loop still tries every matching process before
            // an error is rethrown.
            Exception exKill = null;
            //得到所有打开的进程 
            try
            {
                //获得需要杀死的进程名 
                foreach (Process thisproc in Process.GetProcessesByName(processName))
                {
                    //立即杀死进程 
                    try
                    {
                        thisproc.Kill();
                    }
                    catch (Exception ex)
                    {
                        exKill = ex;
                    }
                }
            }
            catch
            {

            }
            // Errors while enumerating processes are swallowed, so only the last Kill failure
            // reaches the caller.
            if (exKill != null) throw exKill;
        }

        public static void Auto32And64(string dllpath, string dll32, string dll64)
        {
            // Each Detect32or64 call runs a new WMI query, so the else-if branch queries again. An
            // empty result matches neither branch, and nothing is copied.
            if (Detect32or64() == "32")
            {
                try
                {
                    // Creates or truncates dllpath and closes it at once. A missing folder or
                    // denied write fails here, before the overwriting copy.
                    using (FileStream fs = File.Create(dllpath))
                    {
                    }
                    File.Copy(dll32, dllpath, true);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("ERR");
                    throw ex;
                }

            }
            else if (Detect32or64() == "64")
            {
                try
                {
                    using (FileStream fs = File.Create(dllpath))
                    {
                    }
                    // Follows the same steps as the 32-bit branch, using the 64-bit source file.
                    File.Copy(dll64, dllpath, true);
                }
                catch (Exception ex)
                {
                    Console.WriteLine("ERR");
                    throw ex;
                }
            }
        }



        /// <summary>
        /// Unlike GetOSBit, it returns the raw text "32" or "64", and String.Empty on failure or
        /// when there is no processor.
        /// </summary>
        private static string Detect32or64()
        {
            try
            {
                string AddressWidth = string.Empty;
                ConnectionOptions Conn = new ConnectionOptions();
                ManagementScope Scope = new ManagementScope("\\\\localhost", Conn);
                ObjectQuery Query = new ObjectQuery("select AddressWidth from Win32_Processor"); //AddressWidth
                ManagementObjectSearcher Searcher = new ManagementObjectSearcher(Scope, Query);
                ManagementObjectCollection Collection = Searcher.Get();
                foreach (ManagementObject MO in Collection)
                {
                    AddressWidth = MO["AddressWidth"].ToString();
                }
                return AddressWidth;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
                return string.Empty;
            }
        }

        public static string GetPublicIP()
        {
            string tempip = "";
            try
            {
                // Requests a page from an external web service that reports the caller's public
                // address.
                Uri url = new Uri("http://iframe.ip138.com/ic.asp");
                System.Net.WebRequest wr = System.Net.WebRequest.Create(url);
                using (System.Net.WebResponse wresp = wr.GetResponse())
                {
                    System.IO.Stream s = wresp.GetResponseStream();
                    // Encoding.Default is the system ANSI code page on .NET Framework, which this
                    // page text is read with.
                    System.IO.StreamReader sr = new System.IO.StreamReader(s, System.Text.Encoding.Default);
                    string all = sr.ReadToEnd(); //读取网站的数据
                    // Cuts the address out of the page text using "[" and "]" with 200. Any
                    // request or parsing failure gives "error".
                    tempip = clsString.GetSubString(all, "[", 200, "]");
                    sr.Close();
                    s.Close();
                }
            }
            catch
            {
                tempip = "error";
            }
            return tempip;
        }
    }
}
