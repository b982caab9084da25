/*
 * Drives the updater end to end. Each test starts UpdateServer.exe as a separate process on a free
 * loopback port, serving a temporary folder of packages built by AddPackage, and points the shared
 * UpdateConfigInfo singleton at that server. Tests open Form1 and pump the WinForms message loop
 * with PumpUntil until a page, a disposal or an event appears. Field reads the form's private
 * controls by reflection, and AnswerMessageBoxes closes modal message boxes from a timer so those
 * flows can finish. Parallel runs are turned off because every test shares the singleton,
 * LocalSettings and the program folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using JaldeLia.Update;
using JaldeLia.Update.Common;
using JaldeLia.Update.Common.Download;
using JaldeLia.Update.Models;
using JaldeLia.Update.Models.Download;
using JaldeLia.Update.Models.FileUpdate;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JaldeLia.Update.Tests
{
    /// <summary>
    /// The updater's jobs, run against the update server stand-in on a folder of packages made here.
    /// </summary>
    public class UpdaterTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test gets its own package
        /// folder and nothing carries over.
        /// </summary>
        private readonly string packages = Path.Combine(Path.GetTempPath(), "update-packages-" + Guid.NewGuid());
        private readonly int port = FreePort();
        private readonly Process server;

        public UpdaterTests()
        {
            // The server receives this folder; "SolreVia" is the product subfolder that the tests'
            // product code refers to.
            Directory.CreateDirectory(Path.Combine(packages, "SolreVia"));
            // The server stand-in runs in its own process, as it would beside the updater.
            server = Process.Start(new ProcessStartInfo("mono", string.Format("\"{0}\" \"{1}\" {2}",
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdateServer.exe"), packages, port))
            { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocking until the server writes its first output line serves as a readiness signal
            // before any request is sent.
            server.StandardOutput.ReadLine();
            // The singleton outlives each test, so every field the tests depend on is reset here;
            // ManualCheckStatusBranches, for example, leaves ShowVersion at 1.2.0.
            var config = UpdateConfigInfo.Instance;
            // Both ports point at the same server process, which answers version queries as well
            // as file downloads.
            config.Port = config.DownloadPort = port;
            config.ShowVersion = "1.0.0";
            config.IsRemine = false;
            config.RemineVersion = "";
            // Tests start in manual mode; only AutomaticCheckShowsTheNewVersionInTheOpenWindow
            // switches automatic mode on.
            LocalSettings.IsAutoUpdate = false;
        }

        private void StopServer()
        {
            // The HasExited check lets Dispose still run after ManualCheckStatusBranches has
            // already stopped the server.
            if (!server.HasExited)
            {
                server.Kill();
                // Waiting for the exit lets the process release its hold on the package folder
                // before Dispose deletes it.
                server.WaitForExit();
            }
        }

        public void Dispose()
        {
            StopServer();
            Directory.Delete(packages, true);
        }

        /// <summary>
        /// Binding to port 0 makes the OS pick an unused port. The listener is closed right away so
        /// the server can bind that port.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Writes &lt;version&gt;.zip with one entry whose content is the version text,
        /// &lt;version&gt;.txt as the release notes, and an empty &lt;version&gt;.force when force
        /// is set. A positive padding adds a stored entry of that many random bytes so the download
        /// lasts long enough to be cancelled.
        /// </summary>
        private void AddPackage(string version, string entryName, bool force = false, long padding = 0)
        {
            string folder = Path.Combine(packages, "SolreVia");
            using (var zip = ZipFile.Open(Path.Combine(folder, version + ".zip"), ZipArchiveMode.Create))
            {
                using (var writer = new StreamWriter(zip.CreateEntry(entryName).Open()))
                {
                    writer.Write(version);
                }
                if (padding > 0)
                {
                    var data = new byte[padding];
                    // The fixed seed gives the same bytes on every run. NoCompression keeps the
                    // zip at least padding bytes long, for example 8 MiB.
                    new Random(1).NextBytes(data);
                    using (var stream = zip.CreateEntry("padding.bin", CompressionLevel.NoCompression).Open())
                    {
                        stream.Write(data, 0, data.Length);
                    }
                }
            }
            // The form shows these notes; ManualCheckShowsTheNewVersionOnTheOptionalPage compares
            // against this exact text.
            File.WriteAllText(Path.Combine(folder, version + ".txt"), "修复问题 " + version);
            if (force)
            {
                File.WriteAllText(Path.Combine(folder, version + ".force"), "");
            }
        }

        private static T Field<T>(object form, string name)
        {
            // Reads a non-public instance field of Form1 by name. GetField returns null for an
            // unknown name, so a wrong name fails with a NullReferenceException.
            return (T)typeof(Form1).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        private static void PumpUntil(Func<bool> done, int milliseconds = 20000)
        {
            var watch = Stopwatch.StartNew();
            // DoEvents runs queued window messages, so the form's Invoke calls and WinForms timers
            // proceed on this thread. The loop polls every 10 ms until the limit, which defaults
            // to 20 s.
            while (!done() && watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // The condition is checked once more after the loop, so a timeout fails the test
            // instead of letting it continue.
            Assert.True(done(), "timed out");
        }

        /// <summary>Answers every message box the updater shows, and records its text.</summary>
        private static System.Windows.Forms.Timer AnswerMessageBoxes(DialogResult answer, Action<string> seen)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // The list is copied first, because answering a box closes it and would change
                // Application.OpenForms during the enumeration.
                foreach (Form open in new System.Collections.ArrayList(Application.OpenForms))
                {
                    // Only visible windows whose type is named MessageBoxForm are answered, and
                    // the recorded text is the window title that the tests compare.
                    if (open.GetType().Name == "MessageBoxForm" && open.Visible)
                    {
                        seen(open.Text);
                        // Setting DialogResult on a modal form closes it and makes its ShowDialog
                        // call return that answer.
                        open.DialogResult = answer;
                    }
                }
            };
            timer.Start();
            return timer;
        }

        private static Form1 ShowManualCheck()
        {
            var form = new Form1(0);
            form.Show();
            // The version check runs here through Program.GetVersionCallBack, and its result is
            // handed to the form that is already shown.
            form.ShowUpdateInfo(Program.GetVersionCallBack());
            return form;
        }

        [Fact]
        public void ManualCheckShowsTheNewVersionOnTheOptionalPage()
        {
            AddPackage("1.1.0", "a.txt");
            var form = ShowManualCheck();
            var tabs = Field<TabControl>(form, "tctMain");
            // tpUpdateFalse is the page reached for a newer version that is not forced; a forced
            // one leads to tpUpdateTrue instead.
            PumpUntil(() => tabs.SelectedTab == Field<TabPage>(form, "tpUpdateFalse"));
            Assert.Equal("V1.0.0", Field<Label>(form, "txtCurVersion1").Text);
            // StartsWith is used because the label holds more text after the slash.
            Assert.StartsWith("V1.1.0/", Field<Label>(form, "txtNewVersion1").Text);
            Assert.Equal("修复问题 1.1.0", Field<Label>(form, "txtUpdateContent1").Text);
            form.Close();
        }

        [Fact]
        public void ManualCheckStatusBranches()
        {
            // A forced version anywhere above ours opens the forced page.
            AddPackage("1.1.0", "a.txt", force: true);
            // The forced 1.1.0 sits below the newest, non-forced 1.2.0, so reaching the forced
            // page shows that any forced version above ours counts.
            AddPackage("1.2.0", "a.txt");
            var form = ShowManualCheck();
            PumpUntil(() => Field<TabControl>(form, "tctMain").SelectedTab == Field<TabPage>(form, "tpUpdateTrue"));
            form.Close();

            // No newer version: the server says so, and the window says we are up to date.
            UpdateConfigInfo.Instance.ShowVersion = "1.2.0";
            // With the current version equal to the newest package, the server reports that there
            // is nothing newer.
            form = ShowManualCheck();
            PumpUntil(() => Field<TabControl>(form, "tctMain").SelectedTab == Field<TabPage>(form, "tpShowVersionIsNew"));
            Assert.Equal("您已经是最新版本了：V1.2.0", Field<Label>(form, "txtShowVersionHint").Text);
            form.Close();

            // The server's own error message is shown as it is.
            UpdateConfigInfo.Instance.ProductCode = "Unknown";
            // An unknown product code makes the server answer with an error text, which the label
            // shows unchanged.
            form = ShowManualCheck();
            PumpUntil(() => Field<TabControl>(form, "tctMain").SelectedTab == Field<TabPage>(form, "tpShowVersionIsNew"));
            Assert.Equal("没有找到产品的升级包：Unknown", Field<Label>(form, "txtShowVersionHint").Text);
            form.Close();
            // The code is restored because the singleton is shared with later tests.
            UpdateConfigInfo.Instance.ProductCode = "SolreVia";

            // No server at all.
            StopServer();
            // With the server process killed the request fails, and only the generic retry text is
            // shown.
            form = ShowManualCheck();
            PumpUntil(() => Field<TabControl>(form, "tctMain").SelectedTab == Field<TabPage>(form, "tpShowVersionIsNew"));
            Assert.Equal("获取更新失败，请稍后再试。", Field<Label>(form, "txtShowVersionHint").Text);
            form.Close();
        }

        [Fact]
        public void AutomaticCheckShowsTheNewVersionInTheOpenWindow()
        {
            AddPackage("1.1.0", "a.txt");
            LocalSettings.IsAutoUpdate = true;
            // Automatic mode is set before the form is created.
            var form = new Form1(0);
            form.Show();
            // Ends a second message loop, should the form start one.
            var closer = new System.Windows.Forms.Timer { Interval = 5000 };
            // The closer fires after 5 s, while the pump below gives up after 4 s. The closer can
            // therefore close the form only when something other than the pump is still running
            // the message loop.
            closer.Tick += (s, e) => { closer.Stop(); form.Close(); };
            closer.Start();
            form.ShowUpdateInfo(Program.GetVersionCallBack());
            PumpUntil(() => Field<TabControl>(form, "tctMain").SelectedTab == Field<TabPage>(form, "tpUpdateFalse"), 4000);
            closer.Stop();
            // In automatic mode the found version is shown in the already open window, which stays
            // visible.
            Assert.True(form.Visible);
            Assert.Equal("V1.0.0", Field<Label>(form, "txtCurVersion1").Text);
            form.Close();
        }

        private Form1 ShowOptionalPage()
        {
            // LocalSettings.UpdateVersion is filled from a live check before Form1(2) is created,
            // so the value is already in place when the form starts.
            LocalSettings.UpdateVersion = Program.GetVersionCallBack().VersionInfo;
            var form = new Form1(2);
            form.Show();
            return form;
        }

        [Fact]
        public void UpdateNowDownloadsAndUnpacksOverTheProgramFolder()
        {
            // The package unpacks into the base directory, so the file is deleted before and after
            // the test to keep runs independent.
            string unpacked = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "from-package-1.1.0.txt");
            File.Delete(unpacked);
            AddPackage("1.1.0", "from-package-1.1.0.txt");
            var form = ShowOptionalPage();
            Field<Button>(form, "btnUpdate1").PerformClick();
            // The form disposes itself once the unpack finishes, which marks the end of the flow.
            PumpUntil(() => form.IsDisposed);
            Assert.Equal("1.1.0", File.ReadAllText(unpacked));
            File.Delete(unpacked);
        }

        [Fact]
        public void CancelDownloadAskedNoResumesAndAskedYesCancels()
        {
            string unpacked = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "from-package-1.1.1.txt");
            File.Delete(unpacked);
            // 8 MiB of padding keeps the download running when cancel is clicked right after it
            // starts.
            AddPackage("1.1.1", "from-package-1.1.1.txt", padding: 8 * 1024 * 1024);
            string asked = null;
            // Cancel answers the confirmation with no, so the download resumes and the package is
            // unpacked; the title of the box is checked.
            var timer = AnswerMessageBoxes(DialogResult.Cancel, text => asked = text);
            var form = ShowOptionalPage();
            Field<Button>(form, "btnUpdate1").PerformClick();
            Field<Button>(form, "btnCancelDownload").PerformClick();
            PumpUntil(() => form.IsDisposed);
            timer.Stop();
            Assert.Equal("提醒", asked);
            Assert.True(File.Exists(unpacked));
            File.Delete(unpacked);
            // padding.bin is an entry of the package, so it is unpacked as well and has to be
            // removed.
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "padding.bin"));

            AddPackage("1.1.2", "from-package-1.1.2.txt", padding: 8 * 1024 * 1024);
            // OK confirms the cancel, so nothing from this package is unpacked.
            timer = AnswerMessageBoxes(DialogResult.OK, text => asked = text);
            form = ShowOptionalPage();
            Field<Button>(form, "btnUpdate1").PerformClick();
            Field<Button>(form, "btnCancelDownload").PerformClick();
            PumpUntil(() => form.IsDisposed);
            timer.Stop();
            Assert.False(File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "from-package-1.1.2.txt")));
        }

        [Fact]
        public void FailedDownloadIsReportedAndCloses()
        {
            AddPackage("1.1.0", "a.txt");
            string title = null;
            var timer = AnswerMessageBoxes(DialogResult.OK, text => title = text);
            var form = ShowOptionalPage();
            // The zip is deleted after the version check but before the click, so only the
            // download fails.
            File.Delete(Path.Combine(packages, "SolreVia", "1.1.0.zip"));
            Field<Button>(form, "btnUpdate1").PerformClick();
            PumpUntil(() => form.IsDisposed);
            timer.Stop();
            Assert.Equal("错误", title);
        }

        [Fact]
        public void EmptyFileDownloadCompletesOverHttpAndFastDfs()
        {
            // A zero-length file checks that both download helpers still report Success when there
            // are no bytes to transfer.
            File.WriteAllBytes(Path.Combine(packages, "SolreVia", "empty.zip"), new byte[0]);
            var info = new UpdateFileInfo { FileUrlMappingId = "SolreVia/empty.zip", ServerGroupName = "group1", Size = 0 };
            foreach (IDownloadHelper download in new IDownloadHelper[] { new HttpDownloadHelper(), new FastDownloadHelper() })
            {
                DownloadCompletedEventArgs completed = null;
                download.DownloadCompleted += (s, e) => completed = e;
                // Each helper writes to its own target, named after its type, so the two runs do
                // not collide.
                download.StartDownload(Path.Combine(packages, download.GetType().Name + ".zip"), "127.0.0.1", port, info);
                PumpUntil(() => completed != null, 5000);
                Assert.Equal(DownloadStatus.Success, completed.Status);
            }
        }

        [Fact]
        public void PackageThatFailsToUnpackIsReportedWithTheReason()
        {
            string broken = Path.Combine(packages, "broken.zip");
            // The text is not a zip, so ZipFile.OpenRead throws inside Update and the failure
            // event carries the prefixed message.
            File.WriteAllText(broken, "not a zip");
            FileUpdateCompletedEventArgs completed = null;
            var update = new FileUpdate();
            update.FileUpdateCompleted += (s, e) => completed = e;
            update.StartUpdate(broken);
            PumpUntil(() => completed != null);
            Assert.Equal(FileUpdateStatus.Faild, completed.FileUpdateStatus);
            Assert.StartsWith("更新文件失败：", completed.Argment);
        }

        [Fact]
        public void RemindLaterSavesTheChoiceForThatVersion()
        {
            AddPackage("1.1.0", "a.txt");
            string ini = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Update", "UpdateConfig.ini");
            // The real ini in the base directory is saved first and restored afterwards, because
            // SaveUpdateConfig overwrites it.
            string saved = File.ReadAllText(ini);
            var form = ShowOptionalPage();
            Field<CheckBox>(form, "chkRemind").Checked = true;
            Field<Button>(form, "btnCancel").PerformClick();
            // The file is read before it is restored, so the assertions check what the form wrote.
            string text = File.ReadAllText(ini);
            File.WriteAllText(ini, saved);
            Assert.True(form.IsDisposed);
            Assert.Contains("IsRemine=True", text);
            Assert.Contains("RemineVersion=1.1.0", text);
        }

        /// <summary>Starts a copy of the installed updater in automatic mode, as the main program would.</summary>
        private Process StartAutomaticCheck(string remineVersion)
        {
            string folder = Path.Combine(packages, "install");
            Directory.CreateDirectory(Path.Combine(folder, "Update"));
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)), true);
            }
            // The assembly that contains Form1 is copied as Update.exe next to the copied
            // dependency DLLs.
            File.Copy(typeof(Form1).Assembly.Location, Path.Combine(folder, "Update.exe"), true);
            // IsRemine is True only when a version is given. For example, "1.1.0" writes
            // IsRemine=True with RemineVersion=1.1.0, while null writes False and an empty
            // version.
            File.WriteAllText(Path.Combine(folder, "Update", "UpdateConfig.ini"), string.Format(
                "[PreUpdateInfo]\nProductCode=SolreVia\nShowVersion=1.0.0\nStartupProgram=SolreVia.exe\n" +
                "[UpdateServer]\nAddress=127.0.0.1\nPort={0}\nFileAddress=127.0.0.1\nDownloadPort={0}\n" +
                "[Remind]\nIsRemine={1}\nRemineVersion={2}\n", port, remineVersion != null, remineVersion));
            // The "auto" argument makes GetIsAutoRefresh return true; any argument at all would do
            // the same.
            return Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(folder, "Update.exe") + "\" auto") { UseShellExecute = false });
        }

        [Fact]
        public void AutomaticCheckOpensOnlyForANewVersionNotPutOff()
        {
            // No newer version: exits silently.
            using (var process = StartAutomaticCheck(null))
            {
                // Exiting within 30 s on its own counts as exiting silently.
                Assert.True(process.WaitForExit(30000));
            }

            // The user chose to be reminded later for this version: exits silently.
            AddPackage("1.1.0", "a.txt");
            using (var process = StartAutomaticCheck("1.1.0"))
            {
                // The put-off version equals the newest package, 1.1.0, so the updater is expected
                // to exit.
                Assert.True(process.WaitForExit(30000));
            }

            // A newer version not put off: the window opens and stays.
            using (var process = StartAutomaticCheck("1.0.5"))
            {
                // 1.0.5 differs from the newest version, 1.1.0. A process still running after 8 s
                // is taken as an open window, and it is killed afterwards.
                Assert.False(process.WaitForExit(8000));
                process.Kill();
                process.WaitForExit();
            }
        }
    }
}
