using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace InstallTemplates.Tests
{
    // Runs under Mono. Paths are built with '\' as the program builds them, so they mean the same with or
    // without MONO_IOMAP=all. Mono keeps HKLM under MONO_REGISTRY_PATH: the tests and the program they
    // start share a store of their own.
    public class InstallerTests : IDisposable
    {
        static readonly string Store = Path.Combine(Path.GetTempPath(), "InstallTemplates.Tests." + Process.GetCurrentProcess().Id);
        static readonly string[] Keys = { "s1_Framework_2.0", "s2_Framework_1.1", "s3_Framework_3.5", "s4_Framework_4.0", "s5_Framework_4.5" };
        const string Parent = "/solroRio Ltd.NET";

        static InstallerTests()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Store);
        }

        static readonly string id = Guid.NewGuid().ToString("N");
        readonly string dir = Path.Combine(Path.GetTempPath(), "it" + id);
        readonly string folder = Parent + "\\DataReports.NET " + id;
        readonly bool parentExisted = Directory.Exists(Parent);

        [Fact]
        public void InstallThenUninstallFromAnInstallRoot()
        {
            // The program takes its install root from its own folder, and the assembly folder's name from it.
            string root = Path.Combine(dir, "DataReports.NET " + id);
            Directory.CreateDirectory(root);
            string exe = Path.Combine(root, "InstallTemplates.exe");
            File.Copy(typeof(InstallTemplates).Assembly.Location, exe);
            // A Visual Studio 2015 found through VS140COMNTOOLS, and a template to put into it.
            string ide = dir + "/vs/Common7/IDE\\";
            Directory.CreateDirectory(ide);
            Directory.CreateDirectory(ide + @"\ItemTemplates\CSharp");
            Directory.CreateDirectory(root + @"\data");
            File.WriteAllText(root + @"\data\csDataReports.zip", "zip");
            string zip = ide + @"\ItemTemplates\CSharp\csDataReports.zip";

            Assert.Equal("Install done: 7 item(s) set up.", Run(exe, "install"));
            Assert.True(Directory.Exists(folder));
            Assert.True(File.Exists(zip));
            foreach (string key in Keys)
                using (RegistryKey k = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\.NETFramework\AssemblyFolders\DataReports.NETv6.4_" + key))
                    Assert.Equal(folder, k?.GetValue(""));

            Assert.Equal("Uninstall done.", Run(exe, "uninstall"));
            Assert.False(Directory.Exists(folder));
            Assert.False(File.Exists(zip));
            foreach (string key in Keys)
                using (RegistryKey k = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\.NETFramework\AssemblyFolders\DataReports.NETv6.4_" + key))
                    Assert.Null(k);
        }

        string Run(string exe, string arg)
        {
            var si = new ProcessStartInfo("mono", "\"" + exe + "\" " + arg) { UseShellExecute = false, RedirectStandardOutput = true };
            si.EnvironmentVariables["VS140COMNTOOLS"] = dir + "/vs/Common7/Tools";
            using (Process p = Process.Start(si))
            {
                string output = p.StandardOutput.ReadToEnd();
                // frmInstaller closes when done, which ends the program.
                Assert.True(p.WaitForExit(60000));
                Assert.Equal(0, p.ExitCode);
                return output.Trim();
            }
        }

        [Fact]
        public void FormButtonsRunAndShowTheOutcome()
        {
            // Started from the test folder there is no DataReports.NET root and no Visual Studio.
            using (var form = new InstallTemplates())
            {
                form.Show();
                Button[] buttons = form.Controls.OfType<Button>().ToArray();
                Label status = form.Controls.OfType<Label>().Single();
                buttons.Single(b => b.Text == "&Install").PerformClick();
                Assert.Equal("Install done: nothing to install was found.", status.Text);
                buttons.Single(b => b.Text == "&Uninstall").PerformClick();
                Assert.Equal("Uninstall done.", status.Text);
                buttons.Single(b => b.Text == "&Close").PerformClick();
                Assert.False(form.Visible);
            }
        }

        public void Dispose()
        {
            foreach (string path in new[] { dir, Store, folder })
                if (Directory.Exists(path))
                    Directory.Delete(path, true);
            if (!parentExisted && Directory.Exists(Parent) && !Directory.EnumerateFileSystemEntries(Parent).Any())
                Directory.Delete(Parent);
        }
    }
}
