/*
 * Picks an installer form from the first command-line argument, and provides an uninstaller that
 * removes item templates, wizard files, a GAC assembly, a reference-assembly folder and its
 * AssemblyFolders registry keys. UnInstall derives the install root from the startup path, then
 * runs its steps in a fixed order. The IDE folders for VS 2003 and for 8.0 through 14.0 are found
 * through the registry, then VSnnnCOMNTOOLS variables, then Program Files defaults. After deleting
 * template zips, it starts each IDE executable with /installvstemplates so the IDE re-scans its
 * templates. Most failures are swallowed, so the uninstall gives no report of what it could not
 * remove.
 */
using System;
using System.Windows.Forms;
using InstallTemplates.Properties;
namespace InstallTemplates
{
	internal static class  Program
	{
 		[STAThread]
		static void Main()
		{
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            #region 
            // GetCommandLineArgs puts the executable path at index 0, so a length above 1 means at
            // least one user argument was passed, and args[1] is the first of them.
            string[] args = System.Environment.GetCommandLineArgs();
            // The else branch binds to the Application.Run after the #endregion, so with no
            // arguments the InstallTemplates form runs instead of frmInstaller.
            if (args != null && args.Length>1)
            {
                bool bInstall = true;
                string str1 = args[1];
                // Only the exact, case-sensitive text "install" keeps bInstall true; any other
                // first argument, such as "Install" or "uninstall", passes false to frmInstaller.
                if ("install" != str1)
                    bInstall = false;

                Application.Run(new frmInstaller(bInstall));
            }
            else
#endregion

            Application.Run(new InstallTemplates());
		}
	}
}

namespace InstallTemplates
{
    using System;

    /// <summary>
    /// drRootDir is filled at the start of UnInstall and read by UnInstallGAC, so that step relies
    /// on UnInstall having set it first.
    /// </summary>
    internal class UnInstaller
    {
        private System.Reflection.Assembly assembly;
        private string vs2003Dir;
        private string drRootDir;
        internal void UnInstall()
        {
            try
            {
                // Split keeps the text before the first "\Installer", case-sensitively:
                // "D:\Apps\Tool\Installer\bin" gives "D:\Apps\Tool". With no such segment, the
                // whole startup path is used.
                drRootDir = Application.StartupPath.Split(new string[] { "\\Installer" },StringSplitOptions.None)[0];
                this.assembly = System.Reflection.Assembly.GetExecutingAssembly();
                this.vs2003Dir = vs2003GetPath();
                // The steps run in this order inside one try. An exception from any step, such as
                // a failed permission demand in a wizard remover or in the 8.0-10.0 loop, skips
                // every later step and is dropped without a message.
                UnInstallGAC();
                UnInstallcsWiz(vs2003Dir + @"\VC#");
                UnInstallvbWiz(vs2003Dir + @"\Vb7");
                UnInstallWiz_2005_2008_2010();
                DeleteAssemblyFolders(drRootDir);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Runs the gacutil found under the install root's data folder with /u, only when that tool
        /// exists and some .NET Framework 2.0 or later is recorded as installed. The process starts
        /// hidden and is not waited on, so uninstall continues while it runs and its exit code is
        /// never read.
        /// </summary>
        private void UnInstallGAC()
        {
            string text1 = drRootDir + @"\data\gacutil.exe";
            if (System.IO.File.Exists(text1) && CanInstallGAC())
            {
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.EnableRaisingEvents = false;
                System.Diagnostics.ProcessStartInfo si = new System.Diagnostics.ProcessStartInfo();
                si.FileName = text1;
                si.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                si.Arguments = "/u \"solroRio.SmartUI.Design\"";
                si.UseShellExecute = true;
                si.CreateNoWindow = true;
                p.StartInfo = si;
                try
                {
                    // A start failure is dropped, so the remaining uninstall steps still run.
                    p.Start();
                }
                catch (System.Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Checks the framework setup keys from newest to oldest and stops at the first whose
        /// Install value equals 1. It returns false only when none of the four matches or the
        /// registry can't be read.
        /// </summary>
        internal static bool CanInstallGAC()
        {
            string clrSetupKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\";
            // The boxed int matters: a REG_DWORD comes back as a boxed int, and object.Equals
            // compares type as well as value, so a long 1 or the string "1" would never match.
            if (CanInstallGAC(clrSetupKey + @"v4\Full", "Install", (int)1))
                return true;
            if (CanInstallGAC(clrSetupKey + @"v3.5", "Install", (int)1))
                return true;
            if (CanInstallGAC(clrSetupKey + @"v3.0", "Install", (int)1))
                return true;
            if (CanInstallGAC(clrSetupKey + @"v2.0.50727", "Install", (int)1))
                return true;

            return false;
        }

        /// <summary>
        /// Returns true only when HKLM\subKey exists and its named value equals data; a missing
        /// key, a missing value or any registry exception gives false.
        /// </summary>
        private static bool CanInstallGAC(string subKey, string name, object data)
        {
            try
            {
                Microsoft.Win32.RegistryKey key = null;
                using (Microsoft.Win32.RegistryKey root = Microsoft.Win32.Registry.LocalMachine)
                {
                    try
                    {
                        key = root.OpenSubKey(subKey);
                        if (key != null)
                        {
                            object o = key.GetValue(name);
                            if (o != null && o.Equals(data))
                                return true;
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Removes the C# wizard folder and its .vsz and .vsdir entries under a VS 2003 language
        /// directory; it does nothing when rootDir is absent.
        /// </summary>
        private void UnInstallcsWiz(string rootDir)
        {
            if (System.IO.Directory.Exists(rootDir))
            {
                System.Security.Permissions.FileIOPermission filePer = new System.Security.Permissions.FileIOPermission(System.Security.Permissions.FileIOPermissionAccess.Write, rootDir);
                // Demand throws SecurityException when write access to rootDir isn't granted. It
                // isn't caught here, so it reaches UnInstall and stops the steps after it.
                filePer.Demand();
                this.DeleteDir(rootDir + @"\VC#Wizards\CSharpAddDataReportsWiz");
				// DeleteFile needs the name with a leading backslash and also tries the same name
				// under a Reporting subfolder.
				this.DeleteFile(rootDir, @"\CSharpProjectItems\CSharpAddDataReportsWiz.vsz");
				this.DeleteFile(rootDir, @"\CSharpProjectItems\LocalProjectItems\DataReports.vsdir");
				this.DeleteFile(rootDir, @"\CSharpProjectItems\WebProjectItems\DataReports.vsdir");
            }
        }
        /// <summary>
        /// Same pattern as UnInstallcsWiz for the VB layout, whose item folder names contain
        /// spaces.
        /// </summary>
        private void UnInstallvbWiz(string rootDir)
        {
            if (System.IO.Directory.Exists(rootDir))
            {
                System.Security.Permissions.FileIOPermission filePer = new System.Security.Permissions.FileIOPermission(System.Security.Permissions.FileIOPermissionAccess.Write, rootDir);
                filePer.Demand();
                this.DeleteDir(rootDir + @"\VBWizards\DataReports");
                this.DeleteFile(rootDir, @"\VBProjectItems\DataReports.vsz");
                this.DeleteFile(rootDir, @"\VBProjectItems\Local Project Items\DataReports.vsdir");
                this.DeleteFile(rootDir, @"\VBProjectItems\Web Project Items\DataReports.vsdir");
            }
        }
        /// <summary>
        /// Same pattern for the J# folder layout.
        /// </summary>
        private void UnInstalljsWiz(string rootDir)
        {
            if (System.IO.Directory.Exists(rootDir))
            {
                System.Security.Permissions.FileIOPermission filePer = new System.Security.Permissions.FileIOPermission(System.Security.Permissions.FileIOPermissionAccess.Write, rootDir);
                filePer.Demand();
                this.DeleteDir(rootDir + @"\vjsharpwizards\VJSharpAddDataReportsWiz");
				this.DeleteFile(rootDir, @"\VJSharpProjectItems\VJSharpAddDataReportsWiz.vsz");
				this.DeleteFile(rootDir, @"\VJSharpProjectItems\localprojectitems\DataReports.vsdir");
				this.DeleteFile(rootDir, @"\VJSharpProjectItems\webprojectitems\DataReports.vsdir");
            }
        }

        /// <summary>
        /// Same pattern for the C++ layout, using the Utility and Web item folders.
        /// </summary>
        private void UnInstallvcWiz(string rootDir)
        {
            if (System.IO.Directory.Exists(rootDir))
            {
                System.Security.Permissions.FileIOPermission filePer = new System.Security.Permissions.FileIOPermission(System.Security.Permissions.FileIOPermissionAccess.Write, rootDir);
                filePer.Demand();

                this.DeleteDir(rootDir + @"\VCWizards\VCAddDataReportsWiz");
                this.DeleteFile(rootDir, @"\vcprojectitems\VCAddDataReportsWiz.vsz");
                this.DeleteFile(rootDir, @"\vcprojectitems\Utility\DataReports.vsdir");
                this.DeleteFile(rootDir, @"\vcprojectitems\Web\DataReports.vsdir");
            }
        }

        /// <summary>
        /// Picks the 32-bit Program Files folder. A 64-bit process (IntPtr.Size 8), or a 32-bit
        /// process under WOW64 where PROCESSOR_ARCHITEW6432 is set, reads ProgramFiles(x86);
        /// otherwise ProgramFiles is used. It returns null when the chosen variable isn't set.
        /// </summary>
        internal static string ProgramFilesx86()
        {
            if (8 == System.IntPtr.Size
                || (!String.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
            {
                return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }

            return Environment.GetEnvironmentVariable("ProgramFiles");
        }

        /// <summary>
        /// Turns a VSnnnCOMNTOOLS variable into the IDE folder: "C:\VS14\Common7\Tools\" becomes
        /// "C:\VS14\Common7\IDE\", keeping a trailing backslash. A null key or an unset variable
        /// gives null, and a value without "Tools" comes back unchanged.
        /// </summary>
        internal static string GetDefVSIDEPath(string key)
        {
            if (String.IsNullOrEmpty(key))
                return null;

            string path = Environment.GetEnvironmentVariable(key);
            if (String.IsNullOrEmpty(path))
                return null;

            // The ignore-case search also matches "tools". Taking the last occurrence leaves an
            // earlier "Tools" in a parent folder name alone.
            int index = path.LastIndexOf("Tools", StringComparison.InvariantCultureIgnoreCase);
            if (index > 0 && index < path.Length)
            {
                path = path.Substring(0, index) + @"IDE\";
            }

            return path;
        }

        /// <summary>
        /// These static fallback paths are shared with GetInstallDir. defPathProgramFiles must be
        /// set before GetInstallDir runs, since its last fallback appends to it.
        /// </summary>
        internal static string defPathVS2005, defPathVS2008, defPathVS2010, defPathVS2012, defPathVS2013, defPathVS2015, defPathProgramFiles;

        private void UnInstallWiz_2005_2008_2010()
        {
            // The environment-derived paths are computed first because GetInstallDir falls back to
            // them when a version's registry key gives no usable InstallDir.
            defPathVS2005 = GetDefVSIDEPath("VS80COMNTOOLS");
            defPathVS2008 = GetDefVSIDEPath("VS90COMNTOOLS");
            defPathVS2010 = GetDefVSIDEPath("VS100COMNTOOLS");
            defPathVS2012 = GetDefVSIDEPath("VS110COMNTOOLS");
            defPathVS2013 = GetDefVSIDEPath("VS120COMNTOOLS");
            defPathVS2015 = GetDefVSIDEPath("VS140COMNTOOLS");

            defPathProgramFiles = ProgramFilesx86();

            // No entry is null, because GetInstallDir always ends at some fallback path. The
            // Directory.Exists checks below are what filter out versions that aren't installed.
            string[] roots = new string[3] { GetInstallDir(@"8.0", defPathVS2005), GetInstallDir(@"9.0", defPathVS2008), GetInstallDir(@"10.0", defPathVS2010) };
            string[] roots2 = new string[3] { GetInstallDir(@"11.0", defPathVS2012), GetInstallDir(@"12.0", defPathVS2013), GetInstallDir(@"14.0", defPathVS2015) };
            string root;
            // Versions 11.0, 12.0 and 14.0 come first. Each edition folder gets its own try, so a
            // failure in one edition doesn't skip the next edition or version.
            for (int i = 0; i < 3; i++)
            {
                root = roots2[i];
                if (root != null)
                {
                    if (System.IO.Directory.Exists(root))
                    {
                        try
                        {
                            System.Security.Permissions.FileIOPermission filePer = new System.Security.Permissions.FileIOPermission(System.Security.Permissions.FileIOPermissionAccess.Write, root);
                            filePer.Demand();

                            try
                            {
                                // 从缺省的Common7\IDE目录， 删除6.4 Wizard条目                               
                                DeleteFile(root + @"\ItemTemplates\CSharp", @"\csDataReports.zip");
                                DeleteFile(root + @"\ItemTemplates\VisualBasic", @"\vbDataReports.zip");

                                DeleteFile(root + @"\ItemTemplates\Web\CSharp", @"\cswebDataReports.zip");
                                DeleteFile(root + @"\ItemTemplates\Web\VisualBasic", @"\vbwebDataReports.zip");

                                // After the zips are gone, devenv.exe is started with
                                // /installvstemplates so that IDE re-scans its templates;
                                // InstallTemplates does nothing when the executable isn't in this
                                // folder.
                                InstallTemplates(root + @"\devenv.exe");
                            }
                            catch
                            {
                            }
                            // Same removal and re-scan for the WDExpress edition under the same
                            // root.
                            try
                            {
                                // 从缺省的WDExpress目录， 删除6.4 Wizard                               
                                DeleteFile(root + @"\WDExpress\ItemTemplates\CSharp", @"\csDataReports.zip");
                                DeleteFile(root + @"\WDExpress\ItemTemplates\VisualBasic", @"\vbDataReports.zip");

                                DeleteFile(root + @"\WDExpress\ItemTemplates\Web\CSharp", @"\cswebDataReports.zip");
                                DeleteFile(root + @"\WDExpress\ItemTemplates\Web\VisualBasic", @"\vbwebDataReports.zip");

                                InstallTemplates(root + @"\WDExpress.exe");
                            }
                            catch
                            {
                            }
                            // Same removal and re-scan for the VWDExpress edition.
                            try
                            {
                                // 从缺省的VWDExpress目录， 删除6.4 Wizard
                                DeleteFile(root + @"\VWDExpress\ItemTemplates\CSharp", @"\csDataReports.zip");
                                DeleteFile(root + @"\VWDExpress\ItemTemplates\VisualBasic", @"\vbDataReports.zip");

                                DeleteFile(root + @"\VWDExpress\ItemTemplates\Web\CSharp", @"\cswebDataReports.zip");
                                DeleteFile(root + @"\VWDExpress\ItemTemplates\Web\VisualBasic", @"\vbwebDataReports.zip");

                                InstallTemplates(root + @"\VWDExpress.exe");
                            }
                            catch
                            {
                            }
                            // VSWinExpress gets only the non-web C# and VB templates removed.
                            try
                            {
                                // 从缺省的VSWinExpress目录， 删除6.4 Wizard
                                DeleteFile(root + @"\VSWinExpress\ItemTemplates\CSharp", @"\csDataReports.zip");
                                DeleteFile(root + @"\VSWinExpress\ItemTemplates\VisualBasic", @"\vbDataReports.zip");
                                
                                InstallTemplates(root + @"\VSWinExpress.exe");
                            }
                            catch
                            {
                            }
                            filePer = null;
                        }
                        catch
                        {
                        }
                    }
                }
            }

            // Versions 8.0, 9.0 and 10.0 also have J# templates and separate Express editions.
            // Unlike the loop above, there is no try here, so a failed demand ends this method and
            // UnInstall then skips DeleteAssemblyFolders.
            for (int i = 0; i < 3; i++)
            {
                root = roots[i];
                if (root != null)
                {
                    if (System.IO.Directory.Exists(root))
                    {
                        System.Security.Permissions.FileIOPermission filePer = new System.Security.Permissions.FileIOPermission(System.Security.Permissions.FileIOPermissionAccess.Write, root);
                        filePer.Demand();

                        // 删除 CLR Wizard
                        DeleteFile(root + @"\ItemTemplates\CSharp", @"\csDataReports.zip");
                        DeleteFile(root + @"\ItemTemplates\VisualBasic", @"\vbDataReports.zip");
                        DeleteFile(root + @"\ItemTemplates\JSharp", @"\jsDataReports.zip");

                        DeleteFile(root + @"\ItemTemplates\Web\CSharp", @"\cswebDataReports.zip");
                        DeleteFile(root + @"\ItemTemplates\Web\VisualBasic", @"\vbwebDataReports.zip");
                        DeleteFile(root + @"\ItemTemplates\Web\JSharp", @"\jswebDataReports.zip");

                        // Express editions keep these zips directly under ItemTemplates, without a
                        // language subfolder.
                        DeleteFile(root + @"\VCSExpress\ItemTemplates", @"\csDataReports.zip");
                        DeleteFile(root + @"\VBExpress\ItemTemplates", @"\vbDataReports.zip");
                        DeleteFile(root + @"\VJSExpress\ItemTemplates", @"\jsDataReports.zip");

                        DeleteFile(root + @"\VWDExpress\ItemTemplates\CSharp", @"\csDataReports.zip");
                        DeleteFile(root + @"\VWDExpress\ItemTemplates\VisualBasic", @"\vbDataReports.zip");
                        DeleteFile(root + @"\VWDExpress\ItemTemplates\JSharp", @"\jsDataReports.zip");

                        DeleteFile(root + @"\VWDExpress\ItemTemplates\Web\CSharp", @"\cswebDataReports.zip");
                        DeleteFile(root + @"\VWDExpress\ItemTemplates\Web\VisualBasic", @"\vbwebDataReports.zip");
                        DeleteFile(root + @"\VWDExpress\ItemTemplates\Web\JSharp", @"\jswebDataReports.zip");
                        
                        // Each executable present in the root is started, and they may run at the
                        // same time because none is waited on.
                        InstallTemplates(root + @"\devenv.exe");
                        InstallTemplates(root + @"\VCSExpress.exe");
                        InstallTemplates(root + @"\VBExpress.exe");
                        InstallTemplates(root + @"\VJSExpress.exe");
                        InstallTemplates(root + @"\VWDExpress.exe");
                    }
                }
            }
        }
        /// <summary>
        /// Starts an IDE executable hidden with /installvstemplates and returns at once. A missing
        /// file does nothing, and a failed start is ignored.
        /// </summary>
        internal static void InstallTemplates(string fileName)
        {
            if (System.IO.File.Exists(fileName))
            {
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.EnableRaisingEvents = false;
                System.Diagnostics.ProcessStartInfo si = new System.Diagnostics.ProcessStartInfo();
                si.FileName = fileName;
                si.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                si.Arguments = "/installvstemplates";
                si.UseShellExecute = true;
                si.CreateNoWindow = true;
                p.StartInfo = si;
                try
                {
                    p.Start();
                }
                catch (System.Exception ex)
                {
                }
            }
        }
        /// <summary>
        /// Deletes a folder and everything in it. A missing folder does nothing, and any error,
        /// such as a locked file, is ignored, which can leave the folder partly removed.
        /// </summary>
        private void DeleteDir(string dir)
        {
            try
            {
                if (System.IO.Directory.Exists(dir))
                    System.IO.Directory.Delete(dir, true);
            }
            catch (System.Exception ex)
            {
            }
        }
        /// <summary>
        /// Concatenates without adding a separator, so filename must start with a backslash.
        /// "C:\VS\VC#" and "\CSharpProjectItems\a.vsz" give "C:\VS\VC#\CSharpProjectItems\a.vsz",
        /// then "C:\VS\VC#\Reporting\CSharpProjectItems\a.vsz". The two attempts are independent,
        /// so a failure on the first still lets the second run.
        /// </summary>
        private void DeleteFile(string dir, string filename)
        {
            string text1;
            try
            {
                text1 = dir + filename;
                if (System.IO.File.Exists(text1))
                    System.IO.File.Delete(text1);
            }
            catch (System.Exception ex)
            {
            }
            try
            {
                text1 = dir + @"\Reporting" + filename;
                if (System.IO.File.Exists(text1))
                    System.IO.File.Delete(text1);
            }
            catch (System.Exception ex)
            {
            }
        }

        /// <summary>
        /// 获取VS 2003编程组件Wizard安装目录
        /// </summary>
        /// <returns></returns>
        internal static string vs2003GetPath()
        {
            // bError stays true unless the key, value, folder and grandparent all check out, so
            // anything else, including a registry exception, falls back to the Program Files
            // default.
            bool bError = true;
            string path = null;

            try
            {
                using (Microsoft.Win32.RegistryKey root = Microsoft.Win32.Registry.LocalMachine)
                {
                    Microsoft.Win32.RegistryKey key = root.OpenSubKey(@"SOFTWARE\Microsoft\VisualStudio\7.1");
                    if (key != null)
                    {
                        path = key.GetValue("InstallDir") as string;
                        if (path != null)
                        {
                            if (path != string.Empty)
                            {
                                // With the whitespace and trailing separator trimmed,
                                // Parent.Parent of "C:\VS2003\Common7\IDE" is "C:\VS2003", the
                                // folder that UnInstall appends \VC# and \Vb7 to.
                                path = path.Trim();
                                path = path.TrimEnd(System.IO.Path.DirectorySeparatorChar);

                                if (System.IO.Directory.Exists(path))
                                {
                                    System.IO.DirectoryInfo ftp = new System.IO.DirectoryInfo(path);
                                    if (ftp.Parent != null && ftp.Parent.Parent != null)
                                    {
                                        path = ftp.Parent.Parent.FullName;
                                        bError = false;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                bError = true;
            }

            if (bError || path == null || path == string.Empty)
                path = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + @"\Microsoft Visual Studio .NET 2003";

            return path;
        }

        /// <summary>
        /// 获取VS .NET 2005/2008/2010 编程组件Wizard安装目录
        /// </summary>
        /// <returns></returns>
        internal static string GetInstallDir(string vsVersion, string defVSIDEPath)
        {
            bool bError = true;
            string path = null;

            try
            {
                using (Microsoft.Win32.RegistryKey root = Microsoft.Win32.Registry.LocalMachine)
                {
                    Microsoft.Win32.RegistryKey key = null;
                    int i = 0;
                    int j = vsProducts.Length;
                    bool go = true;

                    // Probes SOFTWARE\Microsoft\<product>\<version> in vsProducts order and stops
                    // at the first key that exists or after the last product. With only
                    // VBExpress\9.0 present, three keys are tried and the VBExpress one is used. A
                    // found key without InstallDir is not followed by further products.
                    while (go)
                    {
                        key = root.OpenSubKey(@"SOFTWARE\Microsoft\" + vsProducts[i] + @"\" + vsVersion);
                        i++;
                        if (key != null || i >= j)
                            go = false;
                    }
                    if (key != null)
                    {
                        path = key.GetValue("InstallDir") as string;
                        if (path != null)
                        {
                            if (path != string.Empty)
                            {
                                path = path.Trim();
                                // Unlike the environment fallback, a registry path is returned
                                // without a trailing separator.
                                path = path.TrimEnd(System.IO.Path.DirectorySeparatorChar);
                                bError = false;
                            }
                        }
                    }
                }
            }
            catch
            {
                bError = true;
            }

            if (bError || string.IsNullOrEmpty(path))
            {
                if (!string.IsNullOrEmpty(defVSIDEPath))
                {
                    path = defVSIDEPath;
                }
                else
                {
                    path = defPathProgramFiles;
                    // Any version not listed here, including "8.0", maps to the "Microsoft Visual
                    // Studio 8" folder. For example, "11.0" with no key and no VS110COMNTOOLS
                    // gives defPathProgramFiles + "\Microsoft Visual Studio 11.0\Common7\IDE".
                    if (vsVersion == @"14.0")
                        path += @"\Microsoft Visual Studio 14.0\Common7\IDE";
                    else if (vsVersion == @"12.0")
                        path += @"\Microsoft Visual Studio 12.0\Common7\IDE";
                    else if (vsVersion == @"11.0")
                        path += @"\Microsoft Visual Studio 11.0\Common7\IDE";
                    else if (vsVersion == @"10.0")
                        path += @"\Microsoft Visual Studio 10.0\Common7\IDE";
                    else if (vsVersion == @"9.0")
                        path += @"\Microsoft Visual Studio 9.0\Common7\IDE";
                    else
                        path += @"\Microsoft Visual Studio 8\Common7\IDE";
                }
            }

            return path;
        }

        /// <summary>
        /// Removes the reference-assembly folder derived from the install root, then the
        /// AssemblyFolders key for each netframeworks entry. A root without the marker returns
        /// before any registry change.
        /// </summary>
        internal static void DeleteAssemblyFolders(string rootDir)
        {
            string root = GetAssemblyFolder(rootDir);
            if (root == null)
                return;
            DeleteDirectory(root);
            Microsoft.Win32.RegistryKey root2 = Microsoft.Win32.Registry.LocalMachine;
            string subKey;
            using (root2)
            {
                for (int i = 0; i < netframeworks.Length; i++)
                {
                    subKey = GetAssemblyFoldersKey(i);
                    // throwOnMissingSubKey false makes an absent key a no-op; other failures throw
                    // to the caller.
                    root2.DeleteSubKey(subKey, false);
                }
            }
        }

        /// <summary>
        /// The reference-assembly folder that belongs to the install root, or null when the root
        /// has no "DataReports.NET" marker.
        /// </summary>
        internal static string GetAssemblyFolder(string rootDir)
        {
            if (rootDir == null)
                return null;

            int index = rootDir.IndexOf("DataReports.NET");
            // Both a missing marker (-1) and one at the very start (0) give null.
            if (index <= 0)
                return null;

            // For example, rootDir "D:\Apps\DataReports.NET 6.4" gives "DataReports.NET 6.4" and
            // the folder "C:\solroRio Ltd.NET\DataReports.NET 6.4", when Program Files is on C:.
            string ss = rootDir.Substring(index).TrimEnd();
            // GetDirectoryRoot returns the drive with a trailing backslash, such as "C:\", so no
            // separator is added. Mono on Unix has no Program Files folder (""), so the drive of
            // the install root, "/", is used there.
            string programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
            string root = System.IO.Directory.GetDirectoryRoot(programFiles.Length > 0 ? programFiles : rootDir);
            return root + "solroRio Ltd.NET\\" + ss;
        }

        /// <summary>
        /// The array index fixes each key's s-number: GetAssemblyFoldersKey(3) pairs "4.0" with s4,
        /// so reordering the entries changes which keys are deleted.
        /// </summary>
        internal static string[] netframeworks = new string[]{@"2.0", @"1.1", @"3.5", @"4.0", @"4.5" };

        internal static string GetAssemblyFoldersKey(int i)
        {
            // i must be within 0..4; a larger value makes netframeworks[i] throw
            // IndexOutOfRangeException.
            return string.Format("SOFTWARE\\Microsoft\\.NETFramework\\AssemblyFolders\\DataReports.NETv6.4_s{0}_Framework_{1}", i + 1, netframeworks[i]);
        }

        /// <summary>
        /// Removes files first, then subfolders recursively, then the folder itself. One
        /// undeletable file leaves its folders in place without any error.
        /// </summary>
        private static void DeleteDirectory(string desDir)
        {
            if (!string.IsNullOrEmpty(desDir))
            {
                if (System.IO.Directory.Exists(desDir))
                {
                    string[] file = System.IO.Directory.GetFiles(desDir);
                    string[] dir = System.IO.Directory.GetDirectories(desDir);

                    foreach (string file_specific in file)
                    {
                        try
                        {
                            if (string.IsNullOrEmpty(file_specific))
                                continue;
                            System.IO.File.Delete(file_specific);
                        }
                        catch
                        {
                            // A failed delete is retried after resetting the attributes to Normal,
                            // which clears a read-only flag that would make File.Delete refuse.
                            try
                            {
                                System.IO.File.SetAttributes(file_specific, System.IO.FileAttributes.Normal);
                                System.IO.File.Delete(file_specific);
                            }
                            catch
                            {
                            }
                        }
                    }

                    foreach (string dir_specific in dir)
                    {
                        DeleteDirectory(dir_specific);
                    }
                    try
                    {
                        // The non-recursive Delete succeeds only on an empty folder; if anything
                        // was left inside, it throws and the error is ignored.
                        System.IO.Directory.Delete(desDir, false);  //删除空目录
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// GetInstallDir probes these product names in this order. The full edition comes first, so
        /// its InstallDir wins over any Express edition of the same version.
        /// </summary>
        static string[] vsProducts = new string[] { @"VisualStudio", @"VCSExpress", @"VBExpress", @"VWDExpress", @"VJSExpress" };

    }
}
namespace InstallTemplates.Properties
{
    using System;


    /// <summary>
    /// A generated, strongly typed wrapper around the assembly's
    /// InstallTemplates.Properties.Resources table.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                // The manager is created on first access and cached in the static field, and later
                // reads return that same instance.
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("InstallTemplates.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
    }
}
