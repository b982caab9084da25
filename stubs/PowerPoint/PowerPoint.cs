// Stand-in for PowerPoint, a host program that can't run here. It implements the interop
// interfaces JaltaRen's PPTController calls, over one PowerPoint that holds at most one
// presentation (path, slide count) and a slide show that can be started, paged and ended. Under
// Mono, CreateObject("PowerPoint.Application") finds the class below by its ProgId, as the
// program's folder holds this assembly; every instance is a view of the one running PowerPoint.
using System;
using System.Collections;
using System.Runtime.InteropServices;
using Office = Microsoft.Office.Interop.PowerPoint;

namespace PowerPointStandIn
{
    /// <summary>The one PowerPoint of this machine.</summary>
    public static class PowerPointHost
    {
        public static bool IsRunning { get; private set; }
        public static Document Presentation { get; private set; }
        public static SlideShow Show { get; private set; }

        public static void Start()
        {
            IsRunning = true;
        }

        public static void Open(string fullName, int slideCount)
        {
            IsRunning = true;
            Presentation = new Document(fullName, slideCount);
        }

        public static void StartShow()
        {
            Show = new SlideShow(Presentation);
        }

        public static void EndShow()
        {
            Show = null;
        }

        public static void Close()
        {
            Show = null;
            Presentation = null;
        }

        public static void Quit()
        {
            Close();
            IsRunning = false;
        }
    }

    [ComVisible(true), ProgId("PowerPoint.Application")]
    public class Application : Office._Application, PowerPoint._Application
    {
        /// <summary>
        /// Construction fails unless PowerPointHost marks PowerPoint as running, unlike
        /// PowerPoint's COM server, which CreateObject starts on demand.
        /// </summary>
        public Application()
        {
            if (!PowerPointHost.IsRunning)
            {
                throw new COMException("PowerPoint is not running", unchecked((int)0x800401E3));
            }
        }

        private static Document Active
        {
            get
            {
                if (PowerPointHost.Presentation == null)
                {
                    throw new COMException("No presentation is open");
                }
                return PowerPointHost.Presentation;
            }
        }

        /// <summary>
        /// A fixed version string, whereas PowerPoint reports the version that is installed.
        /// </summary>
        public string Version { get { return "16.0"; } }

        public int ActivateCount { get; private set; }

        /// <summary>
        /// Only counts calls here; PowerPoint would bring its window to the front.
        /// </summary>
        public void Activate()
        {
            ActivateCount++;
        }

        Office.DocumentWindow Office._Application.ActiveWindow { get { return Active; } }
        Office.Presentation Office._Application.ActivePresentation { get { return Active; } }
        Office.SlideShowWindows Office._Application.SlideShowWindows { get { return new ShowWindows(); } }
        PowerPoint.DocumentWindow PowerPoint._Application.ActiveWindow { get { return Active; } }
        PowerPoint.Presentation PowerPoint._Application.ActivePresentation { get { return Active; } }
        PowerPoint.SlideShowWindows PowerPoint._Application.SlideShowWindows { get { return new ShowWindows(); } }
    }

    /// <summary>A presentation with its one document window, in which one slide is selected.</summary>
    public class Document : Office.Presentation, PowerPoint.Presentation, Office.DocumentWindow, PowerPoint.DocumentWindow,
        Office.Selection, Office.SlideRange
    {
        public Document(string fullName, int slideCount)
        {
            FullName = fullName;
            Slides = new SlideList(slideCount);
            SlideNumber = 1;
        }

        public string FullName { get; private set; }
        public SlideList Slides { get; private set; }
        public int SlideNumber { get; set; }

        private SlideShow Show
        {
            get
            {
                if (PowerPointHost.Show == null)
                {
                    throw new COMException("The presentation is not in a slide show");
                }
                return PowerPointHost.Show;
            }
        }

        public IEnumerator GetEnumerator()
        {
            yield return Slides[SlideNumber];
        }

        Office.Slides Office._Presentation.Slides { get { return Slides; } }
        Office.SlideShowWindow Office._Presentation.SlideShowWindow { get { return Show; } }
        PowerPoint.Slides PowerPoint._Presentation.Slides { get { return Slides; } }
        PowerPoint.SlideShowWindow PowerPoint._Presentation.SlideShowWindow { get { return Show; } }
        Office.Selection Office.DocumentWindow.Selection { get { return this; } }
        Office.Presentation Office.DocumentWindow.Presentation { get { return this; } }
        PowerPoint.Presentation PowerPoint.DocumentWindow.Presentation { get { return this; } }
        Office.SlideRange Office.Selection.SlideRange { get { return this; } }
    }

    public class SlideItem : Office.Slide, PowerPoint.Slide
    {
        public SlideItem(int slideIndex)
        {
            SlideIndex = slideIndex;
        }

        public int SlideIndex { get; private set; }
    }

    public class SlideList : Office.Slides, PowerPoint.Slides
    {
        private readonly SlideItem[] slides;

        public SlideList(int count)
        {
            slides = new SlideItem[count];
            for (int i = 0; i < count; i++)
            {
                slides[i] = new SlideItem(i + 1);
            }
        }

        public int Count { get { return slides.Length; } }

        public SlideItem this[int index] { get { return slides[index - 1]; } }

        public IEnumerator GetEnumerator()
        {
            return slides.GetEnumerator();
        }

        /// <summary>
        /// A slide name can't be used as the index here, and a number outside 1 to Count gives an
        /// IndexOutOfRangeException, while PowerPoint accepts a name and answers a bad index with a
        /// COMException.
        /// </summary>
        Office.Slide Office.Slides.this[object index] { get { return this[Convert.ToInt32(index)]; } }
    }

    /// <summary>The slide show windows: one while the show runs.</summary>
    public class ShowWindows : Office.SlideShowWindows, PowerPoint.SlideShowWindows
    {
        public int Count { get { return PowerPointHost.Show == null ? 0 : 1; } }

        private static SlideShow Item(int index)
        {
            if (index != 1 || PowerPointHost.Show == null)
            {
                throw new COMException("The index is out of range");
            }
            return PowerPointHost.Show;
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 1; i <= Count; i++)
            {
                yield return Item(i);
            }
        }

        Office.SlideShowWindow Office.SlideShowWindows.this[int index] { get { return Item(index); } }
        PowerPoint.SlideShowWindow PowerPoint.SlideShowWindows.this[int index] { get { return Item(index); } }
    }

    /// <summary>A running slide show: its window, its view and the pointer's colour.</summary>
    public class SlideShow : Office.SlideShowWindow, PowerPoint.SlideShowWindow, Office.SlideShowView, PowerPoint.SlideShowView, Office.ColorFormat
    {
        private readonly Document presentation;

        public SlideShow(Document presentation)
        {
            this.presentation = presentation;
            CurrentSlide = 1;
            PointerType = Office.PpSlideShowPointerType.ppSlideShowPointerAutoArrow;
        }

        public int CurrentSlide { get; private set; }
        public Office.PpSlideShowPointerType PointerType { get; set; }
        public int RGB { get; set; }
        /// <summary>Ink drawn on the current slide during the show.</summary>
        public int InkStrokes { get; set; }
        public bool IsActive { get; private set; }

        public void Next()
        {
            if (CurrentSlide == presentation.Slides.Count)
            {
                PowerPointHost.EndShow();
                return;
            }
            CurrentSlide++;
        }

        public void Previous()
        {
            CurrentSlide = Math.Max(1, CurrentSlide - 1);
        }

        public void Exit()
        {
            PowerPointHost.EndShow();
        }

        public void EraseDrawing()
        {
            InkStrokes = 0;
        }

        /// <summary>
        /// Only sets IsActive here; PowerPoint would bring the slide show window to the front.
        /// </summary>
        public void Activate()
        {
            IsActive = true;
        }

        Office.SlideShowView Office.SlideShowWindow.View { get { return this; } }
        Office.Presentation Office.SlideShowWindow.Presentation { get { return presentation; } }
        PowerPoint.SlideShowView PowerPoint.SlideShowWindow.View { get { return this; } }
        Office.Slide Office.SlideShowView.Slide { get { return presentation.Slides[CurrentSlide]; } }
        Office.ColorFormat Office.SlideShowView.PointerColor { get { return this; } }
        PowerPoint.Slide PowerPoint.SlideShowView.Slide { get { return presentation.Slides[CurrentSlide]; } }
    }
}
