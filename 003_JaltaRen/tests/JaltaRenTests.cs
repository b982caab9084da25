/*
 * xUnit tests that run Program, PPTController and PPTControlForm against PowerPointHost and assert
 * on its show state. The tests share Program's and PPTController's static fields and one running
 * PowerPoint object. For that reason parallel runs are off, and the constructor and Dispose both
 * quit PowerPointHost so each test starts with PowerPoint closed.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using DocumentFormat.OpenXml.Packaging;
using PowerPointStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JaltaRen.Tests
{
    /// <summary>
    /// JaltaRen's jobs against the PowerPoint stand-in, which the program reaches by its ProgId.
    /// </summary>
    public class JaltaRenTests : IDisposable
    {
        public JaltaRenTests()
        {
            PowerPointHost.Quit();
        }

        public void Dispose()
        {
            PowerPointHost.Quit();
        }

        private static object ProgramField(string name)
        {
            // Reads a private static field of Program by name. A wrong name gives a null FieldInfo
            // and then a NullReferenceException.
            return typeof(Program).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
        }

        private static void WaitUntil(Func<bool> done, int milliseconds = 15000)
        {
            var watch = Stopwatch.StartNew();
            // Polls every 20 ms until done or the time limit passes (15000 ms by default), then
            // asserts done once more so a late success still passes.
            while (!done() && watch.ElapsedMilliseconds < milliseconds)
            {
                Thread.Sleep(20);
            }
            Assert.True(done(), "timed out");
        }

        /// <summary>The show's pointer type, by number: the interop enum is embedded in JaltaRen.</summary>
        private static int PointerType(SlideShow show)
        {
            return Convert.ToInt32(typeof(SlideShow).GetProperty("PointerType").GetValue(show));
        }

        /// <summary>Hands a WM_COPYDATA text to the form's window procedure, as the board tool sends it.</summary>
        private static void Deliver(PPTControlForm form, string text)
        {
            // cbData counts one more than the text for the terminating null. The structure is
            // marshalled into unmanaged memory so WndProc's GetLParam can read it back.
            var data = new Program.CopyDataStruct { dwData = IntPtr.Zero, lpData = text, cbData = text.Length + 1 };
            IntPtr pointer = Marshal.AllocHGlobal(Marshal.SizeOf(data));
            Marshal.StructureToPtr(data, pointer, false);
            var args = new object[] { Message.Create(IntPtr.Zero, Program.WM_COPYDATA, IntPtr.Zero, pointer) };
            // WndProc is protected, so it is invoked by reflection. DestroyStructure frees the
            // marshalled string before the block itself is freed.
            typeof(PPTControlForm).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, args);
            Marshal.DestroyStructure(pointer, typeof(Program.CopyDataStruct));
            Marshal.FreeHGlobal(pointer);
        }

        [Fact]
        public void StartOpensTheControllerWindowAndPollsPowerPoint()
        {
            // Main is non-public and runs a message loop, so it gets its own STA thread, the
            // apartment WinForms requires.
            var main = new Thread(() => typeof(Program).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null));
            main.SetApartmentState(ApartmentState.STA);
            main.Start();
            WaitUntil(() => Program.form != null && Program.form.IsHandleCreated);
            Assert.Equal("微讲师PPT控制器", Program.form.Text);
            var timer = (System.Timers.Timer)ProgramField("timer");
            Assert.True(timer.Enabled);
            Assert.Equal(14000, timer.Interval);

            // The polling thread follows PowerPoint into a slide show and from slide to slide.
            PowerPointHost.Open("/board/lesson.pptx", 4);
            PowerPointHost.StartShow();
            PowerPointHost.Show.Next();
            // Starting from slide 1, one Next puts the show on slide 2. The wait gives the polling
            // thread time to see it.
            WaitUntil(() => (int)ProgramField("status") == 1 && (int)ProgramField("slideIndex") == 2);
            Assert.Equal("/board/lesson.pptx", ProgramField("pptFilePath"));
            PowerPointHost.Quit();
            WaitUntil(() => (int)ProgramField("status") == 2);

            // Close must run on the form's own thread, hence Invoke. Main should then return
            // within the Join limit, and a polling thread that is still alive is aborted.
            Program.form.Invoke(new Action(Program.form.Close));
            Assert.True(main.Join(10000));
            var checkThread = (Thread)ProgramField("CheckThread");
            if (checkThread.IsAlive)
            {
                checkThread.Abort();
            }
        }

        [Fact]
        public void CheckReadsPowerPointsStatus()
        {
            // Status goes 2, 2, 0, 1 as PowerPoint moves from not running, to running without a
            // file, to an open file, and into a show. Two Next calls from slide 1 reach slide 3.
            PPTController.check();
            Assert.Equal(2, PPTController.status); // no PowerPoint running

            PowerPointHost.Start();
            PPTController.check();
            Assert.Equal(2, PPTController.status); // PowerPoint without a presentation

            PowerPointHost.Open("/board/a.pptx", 3);
            PPTController.check();
            Assert.Equal(0, PPTController.status);
            Assert.Equal("/board/a.pptx", PPTController.pptFilePath);
            Assert.Equal(3, PPTController.slidescount);

            PowerPointHost.StartShow();
            PowerPointHost.Show.Next();
            PowerPointHost.Show.Next();
            PPTController.check();
            Assert.Equal(1, PPTController.status);
            Assert.Equal(3, PPTController.slideIndex);

            PowerPointHost.Show.Next(); // past the last slide the show ends
            PPTController.check();
            Assert.Equal(0, PPTController.status);
        }

        [Fact]
        public void CommandsFromTheBoardDriveTheSlideShow()
        {
            var form = new PPTControlForm();
            PowerPointHost.Open("/board/a.pptx", 3);
            PowerPointHost.StartShow();
            SlideShow show = PowerPointHost.Show;

            // Slides go from 1 to 2 to 3 and back to 2.
            Deliver(form, "down");
            Deliver(form, "down");
            Deliver(form, "up");
            Assert.Equal(2, show.CurrentSlide);

            Deliver(form, "pen");
            Assert.Equal(2, PointerType(show)); // ppSlideShowPointerPen
            Deliver(form, "cursor");
            Assert.Equal(1, PointerType(show)); // ppSlideShowPointerArrow
            Deliver(form, "pencorlor_red");
            Assert.Equal(2, PointerType(show)); // ppSlideShowPointerPen
            // SetPenColor stores the OLE value 0x00BBGGRR, so red reads 0x0000FF and blue reads
            // 0xFF0000.
            Assert.Equal(0x0000FF, show.RGB);
            Deliver(form, "pencorlor_green");
            Assert.Equal(0x00FF00, show.RGB);
            Deliver(form, "pencorlor_blue");
            Assert.Equal(0xFF0000, show.RGB);
            Deliver(form, "pencorlor_black");
            Assert.Equal(0, show.RGB);
            Deliver(form, "eraser");
            Assert.Equal(5, PointerType(show)); // ppSlideShowPointerEraser

            // Strokes are set directly so clearpaint has something to erase.
            show.InkStrokes = 5;
            Deliver(form, "clearpaint");
            Assert.Equal(0, show.InkStrokes);

            Deliver(form, "play");
            Assert.True(show.IsActive);

            // Exit ends the show, after which PowerPointHost.Show is null.
            Deliver(form, "stop");
            Assert.Null(PowerPointHost.Show);

            // With no slide show a command fails quietly and the form goes on.
            Deliver(form, "down");
            form.Dispose();
        }

        [Fact]
        public void SavePPTBuildsOneSlidePerPictureAndSkipsMissingOnes()
        {
            string folder = Path.Combine(Path.GetTempPath(), "board-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            // Pages 1 and 3 get pictures and page 2 has none, so a three-page export should yield
            // two slides.
            foreach (int page in new[] { 1, 3 })
            {
                using (var bitmap = new Bitmap(160, 90))
                {
                    bitmap.Save(Path.Combine(folder, page + ".png"), ImageFormat.Png);
                }
            }
            var form = new PPTControlForm();
            Deliver(form, "savePPT|" + folder + "|" + folder + "|3|board");
            // The second export points at a missing picture folder and must write no file.
            Deliver(form, "savePPT|" + folder + "|" + Path.Combine(folder, "none") + "|3|empty");
            string saved = Path.Combine(folder, "board.pptx");
            WaitUntil(() => File.Exists(saved));
            // The file can appear before writing ends, so the test waits a little longer before
            // opening it.
            Thread.Sleep(500);

            using (var document = PresentationDocument.Open(saved, false))
            {
                var slides = document.PresentationPart.SlideParts.ToList();
                Assert.Equal(2, slides.Count);
                Assert.All(slides, slide =>
                {
                    Assert.Single(slide.ImageParts);
                    Assert.Single(slide.Slide.Descendants<DocumentFormat.OpenXml.Presentation.Picture>());
                });
            }
            Assert.False(File.Exists(Path.Combine(folder, "empty.pptx")));
            form.Dispose();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void WindowsCheckRearmsWhenNoSlideShowRuns()
        {
            // Any status other than 1 clears the flag without looking for windows.
            PPTController.status = 0;
            Program.isWindowsInit = true;
            PPTController.WindowsCheck();
            Assert.False(Program.isWindowsInit);
        }
    }
}
