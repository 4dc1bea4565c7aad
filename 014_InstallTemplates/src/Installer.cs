namespace InstallTemplates
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// The mirror of UnInstaller: puts back, step for step, what UnInstall removes. The files to
    /// install are taken from the "data" folder of the install root, and the reference assemblies
    /// from its "bin" folder. A missing source, or a missing Visual Studio folder, skips the item.
    /// </summary>
    internal class Installer
    {
        private string drRootDir;
        private string dataDir;
        /// <summary>
        /// Files, folders and registry keys set up so far.
        /// </summary>
        internal int Count;

        internal void Install()
        {
            // The same install root as UnInstaller: the startup path up to the first "\Installer".
            drRootDir = Application.StartupPath.Split(new string[] { "\\Installer" }, StringSplitOptions.None)[0];
            dataDir = drRootDir + @"\data";
            string vs2003Dir = UnInstaller.vs2003GetPath();
            // The steps of UnInstall, in the same order.
            InstallGAC();
            InstallWiz(vs2003Dir + @"\VC#", @"\VC#Wizards\CSharpAddDataReportsWiz", @"\CSharpProjectItems\CSharpAddDataReportsWiz.vsz",
                @"\CSharpProjectItems\LocalProjectItems\DataReports.vsdir", @"\CSharpProjectItems\WebProjectItems\DataReports.vsdir");
            InstallWiz(vs2003Dir + @"\Vb7", @"\VBWizards\DataReports", @"\VBProjectItems\DataReports.vsz",
                @"\VBProjectItems\Local Project Items\DataReports.vsdir", @"\VBProjectItems\Web Project Items\DataReports.vsdir");
            InstallWiz_2005_2008_2010();
            CreateAssemblyFolders(drRootDir);
        }

        private void InstallGAC()
        {
            string text1 = dataDir + @"\gacutil.exe";
            string text2 = dataDir + @"\solroRio.SmartUI.Design.dll";
            if (System.IO.File.Exists(text1) && System.IO.File.Exists(text2) && UnInstaller.CanInstallGAC())
            {
                System.Diagnostics.ProcessStartInfo si = new System.Diagnostics.ProcessStartInfo(text1, "/i \"" + text2 + "\"");
                si.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                si.UseShellExecute = true;
                si.CreateNoWindow = true;
                // Started and not awaited, as gacutil /u is.
                System.Diagnostics.Process.Start(si);
                Count++;
            }
        }

        /// <summary>
        /// Copies a Visual Studio .NET 2003 wizard (its folder, .vsz and .vsdir files) from the
        /// same relative paths under "data\VC#" or "data\Vb7".
        /// </summary>
        private void InstallWiz(string rootDir, string wizDir, params string[] files)
        {
            if (System.IO.Directory.Exists(rootDir))
            {
                string srcDir = dataDir + rootDir.Substring(rootDir.LastIndexOf('\\'));
                CopyDir(srcDir + wizDir, rootDir + wizDir);
                foreach (string file in files)
                    CopyFile(srcDir, rootDir, file);
            }
        }

        private void InstallWiz_2005_2008_2010()
        {
            string[] versions = new string[] { @"8.0", @"9.0", @"10.0", @"11.0", @"12.0", @"14.0" };
            string[] tools = new string[] { "VS80COMNTOOLS", "VS90COMNTOOLS", "VS100COMNTOOLS", "VS110COMNTOOLS", "VS120COMNTOOLS", "VS140COMNTOOLS" };
            // GetInstallDir falls back to this folder when neither the registry nor the variable
            // names the IDE.
            UnInstaller.defPathProgramFiles = UnInstaller.ProgramFilesx86();

            for (int i = 0; i < versions.Length; i++)
            {
                string root = UnInstaller.GetInstallDir(versions[i], UnInstaller.GetDefVSIDEPath(tools[i]));
                if (root == null || !System.IO.Directory.Exists(root))
                    continue;

                if (i >= 3)
                {
                    // 2012–2015: the IDE and its Express editions, no J#.
                    CopyZips(root + @"\ItemTemplates", true, false);
                    UnInstaller.InstallTemplates(root + @"\devenv.exe");
                    CopyZips(root + @"\WDExpress\ItemTemplates", true, false);
                    UnInstaller.InstallTemplates(root + @"\WDExpress.exe");
                    CopyZips(root + @"\VWDExpress\ItemTemplates", true, false);
                    UnInstaller.InstallTemplates(root + @"\VWDExpress.exe");
                    CopyZips(root + @"\VSWinExpress\ItemTemplates", false, false);
                    UnInstaller.InstallTemplates(root + @"\VSWinExpress.exe");
                }
                else
                {
                    // 2005–2010: the Express editions keep their templates in their own subfolders.
                    CopyZips(root + @"\ItemTemplates", true, true);
                    CopyFile(dataDir, root + @"\VCSExpress\ItemTemplates", @"\csDataReports.zip");
                    CopyFile(dataDir, root + @"\VBExpress\ItemTemplates", @"\vbDataReports.zip");
                    CopyFile(dataDir, root + @"\VJSExpress\ItemTemplates", @"\jsDataReports.zip");
                    CopyZips(root + @"\VWDExpress\ItemTemplates", true, true);

                    UnInstaller.InstallTemplates(root + @"\devenv.exe");
                    UnInstaller.InstallTemplates(root + @"\VCSExpress.exe");
                    UnInstaller.InstallTemplates(root + @"\VBExpress.exe");
                    UnInstaller.InstallTemplates(root + @"\VJSExpress.exe");
                    UnInstaller.InstallTemplates(root + @"\VWDExpress.exe");
                }
            }
        }

        /// <summary>
        /// Copies the item-template zips into the language folders of an ItemTemplates folder, and
        /// with web set also into its Web subfolders.
        /// </summary>
        private void CopyZips(string dir, bool web, bool jSharp)
        {
            CopyFile(dataDir, dir + @"\CSharp", @"\csDataReports.zip");
            CopyFile(dataDir, dir + @"\VisualBasic", @"\vbDataReports.zip");
            if (jSharp)
                CopyFile(dataDir, dir + @"\JSharp", @"\jsDataReports.zip");
            if (web)
            {
                CopyFile(dataDir, dir + @"\Web\CSharp", @"\cswebDataReports.zip");
                CopyFile(dataDir, dir + @"\Web\VisualBasic", @"\vbwebDataReports.zip");
                if (jSharp)
                    CopyFile(dataDir, dir + @"\Web\JSharp", @"\jswebDataReports.zip");
            }
        }

        /// <summary>
        /// Creates the reference-assembly folder that UnInstaller.DeleteAssemblyFolders removes,
        /// copies the assemblies of the root's "bin" folder into it, and points the AssemblyFolders
        /// keys at it.
        /// </summary>
        internal void CreateAssemblyFolders(string rootDir)
        {
            string folder = UnInstaller.GetAssemblyFolder(rootDir);
            if (folder == null)
                return;
            System.IO.Directory.CreateDirectory(folder);
            Count++;
            string binDir = rootDir + @"\bin";
            if (System.IO.Directory.Exists(binDir))
            {
                // Joined as DeleteDirectory lists them, so the uninstall finds every copy.
                foreach (string file in System.IO.Directory.GetFiles(binDir, "*.dll"))
                {
                    System.IO.File.Copy(file, System.IO.Path.Combine(folder, System.IO.Path.GetFileName(file)), true);
                    Count++;
                }
            }
            for (int i = 0; i < UnInstaller.netframeworks.Length; i++)
            {
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(UnInstaller.GetAssemblyFoldersKey(i)))
                {
                    // The default value names the folder that Add Reference lists.
                    key.SetValue("", folder);
                }
                Count++;
            }
        }

        /// <summary>
        /// The filename starts with a backslash and is appended to both folders. The file is
        /// copied only when it exists and the target folder is there.
        /// </summary>
        private void CopyFile(string srcDir, string dir, string filename)
        {
            string src = srcDir + filename;
            string dest = dir + filename;
            if (System.IO.File.Exists(src) && System.IO.Directory.Exists(dest.Substring(0, dest.LastIndexOf('\\'))))
            {
                System.IO.File.Copy(src, dest, true);
                Count++;
            }
        }

        private void CopyDir(string srcDir, string dir)
        {
            if (!System.IO.Directory.Exists(srcDir))
                return;
            System.IO.Directory.CreateDirectory(dir);
            Count++;
            foreach (string file in System.IO.Directory.GetFiles(srcDir))
                System.IO.File.Copy(file, System.IO.Path.Combine(dir, System.IO.Path.GetFileName(file)), true);
            foreach (string sub in System.IO.Directory.GetDirectories(srcDir))
                CopyDir(sub, System.IO.Path.Combine(dir, System.IO.Path.GetFileName(sub)));
        }
    }
}
