/*
 * A second, smaller embedded declaration of the same PowerPoint interfaces, with the same GUIDs
 * and DispIds. PPTController uses it to read state (file name, slide count, current slide) and for
 * Next, Previous and Exit. It holds no drawing members and no Activate, so those calls go through
 * the Microsoft.Office.Interop.PowerPoint set.
 */
namespace PowerPoint
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("91493457-5A91-11CF-8700-00AA0060263B"), ComImport, DefaultMember("Caption"), TypeIdentifier]
    public interface DocumentWindow
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        Presentation Presentation { [DispId(0x7d5)] get; }
    }
    
    [Guid("91493459-5A91-11CF-8700-00AA0060263B"), ComImport, TypeIdentifier]
    public interface SlideShowView
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        Slide Slide { [DispId(0x7d4)] get; }

        [DispId(0x7e3)]
        void Next();
        [DispId(0x7e4)]
        void Previous();
        [DispId(0x7e9)]
        void Exit();

    }

    [ComImport, TypeIdentifier, Guid("91493453-5A91-11CF-8700-00AA0060263B")]
    public interface SlideShowWindow
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        SlideShowView View { [DispId(0x7d3)] get; }
    }

    /// <summary>
    /// SlideShowWindows takes its Count from Collection, which in this set declares it with DispId
    /// 11. check() reads it to tell whether a show is running.
    /// </summary>
    [Guid("91493456-5A91-11CF-8700-00AA0060263B"), TypeIdentifier, ComImport]
    public interface SlideShowWindows : Collection, IEnumerable
    {
        /// <summary>
        /// ShowView asks for index 1 without checking Count. With no show running the call fails,
        /// and DealMessage logs the failure.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        SlideShowWindow this[[In] int Index] { [DispId(0)] get; }
    }

    [DefaultMember("Item"), TypeIdentifier, Guid("91493469-5A91-11CF-8700-00AA0060263B"), ComImport]
    public interface Slides : Collection, IEnumerable
    {
        int Count { [DispId(11)] get; }
    }

    [Guid("91493442-5A91-11CF-8700-00AA0060263B"), TypeIdentifier, DefaultMember("Name"), ComImport]
    public interface _Application
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        DocumentWindow ActiveWindow { [DispId(0x7d4)] get; }
        [return: MarshalAs(UnmanagedType.Interface)]
        Presentation ActivePresentation { [DispId(0x7d5)] get; }
        [return: MarshalAs(UnmanagedType.Interface)]
        SlideShowWindows SlideShowWindows { [DispId(0x7d6)] get; }
        [return: MarshalAs(UnmanagedType.BStr)]
        string Version { [DispId(0x7de)] get; }
    }

    [TypeIdentifier, Guid("9149349D-5A91-11CF-8700-00AA0060263B"), ComImport]
    public interface _Presentation
    {
        /// <summary>
        /// Slides.Count fills slidescount, and FullName gives the path stored in pptFilePath.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        Slides Slides { [DispId(0x7db)] get; }
        [return: MarshalAs(UnmanagedType.BStr)]
        string FullName { [DispId(0x7e8)] get; }
        [return: MarshalAs(UnmanagedType.Interface)]
        SlideShowWindow SlideShowWindow { [DispId(0x7ef)] get; }
    }

    [ComImport, TypeIdentifier, Guid("9149346A-5A91-11CF-8700-00AA0060263B")]
    public interface _Slide
    {
        /// <summary>
        /// SlideIndex is the 1-based position of the show's current slide within the presentation.
        /// </summary>
        int SlideIndex { [DispId(0x7e2)] get; }
    }

    [ComImport, Guid("91493450-5A91-11CF-8700-00AA0060263B"), TypeIdentifier]
    public interface Collection : IEnumerable
    {
        int Count { [DispId(11)] get; }
    }

    [ComImport, Guid("9149349D-5A91-11CF-8700-00AA0060263B"), TypeIdentifier]
    public interface Presentation : _Presentation
    {
    }

    [ComImport, Guid("9149346A-5A91-11CF-8700-00AA0060263B"), TypeIdentifier]
    public interface Slide : _Slide
    {
    }
}
