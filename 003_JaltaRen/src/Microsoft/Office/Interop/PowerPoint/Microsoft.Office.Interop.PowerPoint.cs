/*
 * Declares, for embedding, the PowerPoint COM interfaces and the pointer-type enum this program
 * calls. Each interface is matched to PowerPoint's own by its GUID through TypeIdentifier, and
 * each member is reached by its DispId, so only the members listed here can be called through
 * these types. PPTController uses this set for drawing (pointer type, pen colour, erasing) and for
 * activating windows. The GUIDs equal those in the PowerPoint namespace, so one running object can
 * be cast to either set.
 */
namespace Microsoft.Office.Interop.PowerPoint
{
    using System;
    using System.Collections;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport, Guid("91493452-5A91-11CF-8700-00AA0060263B"), TypeIdentifier]
    [DefaultMember("RGB")]
    public interface ColorFormat
    {
        /// <summary>
        /// RGB holds the colour as an OLE value, 0x00BBGGRR. SetPenColor assigns it through a
        /// view's PointerColor.
        /// </summary>
        [DispId(0)]
        int RGB { [param: In] [DispId(0)] set; [DispId(0)] get; }
    }
    [ComImport, TypeIdentifier, DefaultMember("Caption"), Guid("91493457-5A91-11CF-8700-00AA0060263B")]
    public interface DocumentWindow
    {
        Selection Selection { [DispId(0x7d3)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        Presentation Presentation { [DispId(0x7d5)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
    [Guid("A14B5D3E-EAA8-45C0-A41C-D0AA208BA279"), TypeIdentifier("91493440-5a91-11cf-8700-00aa0060263b", "Microsoft.Office.Interop.PowerPoint.PpSlideShowPointerType")]
    public enum PpSlideShowPointerType
    {
        /// <summary>
        /// These values are PowerPoint's own numbers and must keep them. The tests read them back
        /// as 2 for pen, 1 for arrow and 5 for eraser.
        /// </summary>
        ppSlideShowPointerAlwaysHidden = 3,
        ppSlideShowPointerArrow = 1,
        ppSlideShowPointerAutoArrow = 4,
        ppSlideShowPointerEraser = 5,
        ppSlideShowPointerNone = 0,
        ppSlideShowPointerPen = 2
    }

    [TypeIdentifier, Guid("91493454-5A91-11CF-8700-00AA0060263B"), ComImport]
    public interface Selection
    {
        SlideRange SlideRange { [return: MarshalAs(UnmanagedType.Interface)] [DispId(0x7d8)] get; }
    }

    [ComImport, DefaultMember("Item"), Guid("9149346B-5A91-11CF-8700-00AA0060263B"), TypeIdentifier]
    public interface SlideRange : IEnumerable
    {
        int SlideNumber { [DispId(0x7e3)] get; }
    }

    [TypeIdentifier, Guid("91493459-5A91-11CF-8700-00AA0060263B"), ComImport]
    public interface SlideShowView
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        Slide Slide { [DispId(0x7d4)] get; }
        /// <summary>
        /// DispIds are unique only within one interface. Here 0x7d5 is PointerType, but in
        /// DocumentWindow and _Application it is Presentation and ActivePresentation.
        /// </summary>
        PpSlideShowPointerType PointerType { [DispId(0x7d5)] get; [param: In] [DispId(0x7d5)] set; }
        [return: MarshalAs(UnmanagedType.Interface)]
        ColorFormat PointerColor { [DispId(0x7dc)] get; }

        /// <summary>
        /// EraseDrawing removes the pen strokes from the show, and ClearDrawing relies on it.
        /// </summary>
        [DispId(0x7e0)]
        void EraseDrawing();
        [DispId(0x7e3)]
        void Next();
        [DispId(0x7e4)]
        void Previous();
        [DispId(0x7e9)]
        void Exit();
    }

    [TypeIdentifier, Guid("91493453-5A91-11CF-8700-00AA0060263B"), ComImport]
    public interface SlideShowWindow
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        SlideShowView View { [DispId(0x7d3)] get; }
        [return: MarshalAs(UnmanagedType.Interface)]
        Presentation Presentation { [DispId(0x7d4)] get; }

        /// <summary>
        /// Play uses this Activate when a show runs, and the application's Activate otherwise.
        /// </summary>
        [DispId(0x7dc)]
        void Activate();
    }

    [Guid("91493456-5A91-11CF-8700-00AA0060263B"), TypeIdentifier, ComImport]
    public interface SlideShowWindows : Collection, IEnumerable
    {
        /// <summary>
        /// Count is declared here with DispId 11 because the base Collection in this set declares
        /// no members.
        /// </summary>
        int Count { [DispId(11)] get; }
        [return: MarshalAs(UnmanagedType.Interface)]
        SlideShowWindow this[[In] int Index] { [DispId(0)] get; }
    }

    [ComImport, Guid("91493469-5A91-11CF-8700-00AA0060263B"), TypeIdentifier]
    public interface Slides : Collection, IEnumerable
    {
        int Count { [DispId(11)] get; }
        [return: MarshalAs(UnmanagedType.Interface)]
        Slide this[[MarshalAs(UnmanagedType.Struct), In] object Index] { [DispId(0)] get; }
    }

    [Guid("91493442-5A91-11CF-8700-00AA0060263B"), DefaultMember("Name"), ComImport, TypeIdentifier]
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

        [DispId(0x7f1)]
        void Activate();
    }

    [Guid("9149349D-5A91-11CF-8700-00AA0060263B"), TypeIdentifier, ComImport]
    public interface _Presentation
    {
        [return: MarshalAs(UnmanagedType.Interface)]
        Slides Slides { [DispId(0x7db)] get; }
        [return: MarshalAs(UnmanagedType.BStr)]
        string FullName { [DispId(0x7e8)] get; }
        [return: MarshalAs(UnmanagedType.Interface)]
        SlideShowWindow SlideShowWindow { [DispId(0x7ef)] get; }
    }

    [Guid("9149346A-5A91-11CF-8700-00AA0060263B"), TypeIdentifier, ComImport]
    public interface _Slide
    {
        int SlideIndex { [DispId(0x7e2)] get; }
    }

    [ComImport, Guid("91493450-5A91-11CF-8700-00AA0060263B"), TypeIdentifier]
    public interface Collection : IEnumerable
    {
    }

    /// <summary>
    /// Presentation and Slide reuse the GUIDs of _Presentation and _Slide and add no members. They
    /// are the same COM interfaces under the names the properties return.
    /// </summary>
    [ComImport, Guid("9149349D-5A91-11CF-8700-00AA0060263B"), TypeIdentifier]
    public interface Presentation : _Presentation
    {
    }

    [ComImport, Guid("9149346A-5A91-11CF-8700-00AA0060263B"), TypeIdentifier]
    public interface Slide : _Slide
    {
    }
}
