/*
 * Declares two trimmed, parallel sets of PowerPoint COM automation types, one in
 * Microsoft.Office.Interop.PowerPoint and one in PowerPoint, which use the same interface GUIDs.
 * Each type carries TypeIdentifier, so the runtime can match it to the equivalent interop type by
 * GUID or by scope and name. The return types form a chain from Application through Presentations,
 * Presentation, Slides and SlideMaster.CustomLayouts to Slide.Shapes and AddPicture, with SaveAs,
 * Close and Quit at the end. Only the members declared here can be called through these
 * interfaces. The two sets differ: Open, Background, Copy and the Slides indexer exist only under
 * PowerPoint, and Save exists only under Microsoft.Office.Interop.PowerPoint.
 */
using System;
using System.Runtime.InteropServices;
using System.Reflection;
#pragma warning disable 1591

namespace Microsoft.Office.Interop.PowerPoint
{
	#region Office Definitions

	#endregion

	#region PowerPoint Definitions

	#endregion

	#region PowerPoint CoClasses


	#endregion

	#region PowerPoint Interfaces
	#region _Application
    /// <summary>
    /// This GUID is the same one the Application interface uses below; that interface adds the
    /// CoClass link. DefaultMember marks Name as the default member for late-bound access.
    /// </summary>
    [ComImport,
    Guid("91493442-5A91-11CF-8700-00AA0060263B"),
    DefaultMember("Name"),
    TypeIdentifier]
    public interface _Application
    {
        /// <summary>
        /// The Presentations getter is the only route from the application to its presentations,
        /// and its result is marshaled as a COM interface pointer.
        /// </summary>
        Presentations Presentations { [DispId(2001)]
		[return: MarshalAs(UnmanagedType.Interface)]
		get; }

        /// <summary>
        /// Quit takes no arguments, and it is the last step in the chain of calls this file
        /// exposes.
        /// </summary>
        [DispId(2021)]
        void Quit();
    }
	#endregion

	#region _Presentation
    /// <summary>
    /// This _Presentation is the only one with Save; the PowerPoint-namespace version can write
    /// only through SaveAs.
    /// </summary>
    [ComImport,
    Guid("9149349D-5A91-11CF-8700-00AA0060263B"),
    TypeIdentifier]
    public interface _Presentation
    {
        /// <summary>
        /// SlideMaster returns Master, whose CustomLayouts supply the layout argument that
        /// Slides.AddSlide needs.
        /// </summary>
        Master SlideMaster { [DispId(2003)]
		[return: MarshalAs(UnmanagedType.Interface)]
		get;}

        Slides Slides { [DispId(2011)]
		[return: MarshalAs(UnmanagedType.Interface)]
		get; }

        /// <summary>
        /// Save takes no path; SaveAs below is the variant that takes an explicit FileName and
        /// format.
        /// </summary>
        [DispId(2035)]
        void Save();
        /// <summary>
        /// Only FileName is required. Omitted arguments send ppSaveAsDefault (11) and
        /// msoTriStateMixed (-2), and this declaration uses Microsoft.Office.Core.MsoTriState for
        /// them.
        /// </summary>
        [DispId(2036)]
        void SaveAs([MarshalAs(UnmanagedType.BStr), In] string FileName, [In, Optional, DefaultParameterValue(PpSaveAsFileType.ppSaveAsDefault)] PpSaveAsFileType FileFormat, [In, Optional, DefaultParameterValue(Microsoft.Office.Core.MsoTriState.msoTriStateMixed)] Microsoft.Office.Core.MsoTriState EmbedTrueTypeFonts);
        [DispId(2039)]
        void Close();
    }
	#endregion

	#region Presentations
    /// <summary>
    /// Presentations derives from the member-less Collection base, which it shares with Slides and
    /// CustomLayouts. DefaultMember names Item for late binding, but no Item member is declared
    /// here.
    /// </summary>
    [ComImport,
    Guid("91493462-5A91-11CF-8700-00AA0060263B"),
    TypeIdentifier,
    DefaultMember("Item")]
    public interface Presentations : Collection, System.Collections.IEnumerable
    {
        /// <summary>
        /// When WithWindow is omitted, msoTrue (-1) is sent, not 1.
        /// </summary>
        [DispId(2003)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Presentation Add([In, Optional, DefaultParameterValue(Microsoft.Office.Core.MsoTriState.msoTrue)] Microsoft.Office.Core.MsoTriState WithWindow);
    }
	#endregion

	#region _Slide
    /// <summary>
    /// This _Slide exposes only Shapes; Background and Copy are declared on the
    /// PowerPoint-namespace version.
    /// </summary>
    [ComImport,
    Guid("9149346A-5A91-11CF-8700-00AA0060263B"),
        TypeIdentifier]
    public interface _Slide
    {
        Shapes Shapes { [DispId(2003)]
		[return: MarshalAs(UnmanagedType.Interface)]
		get;}
    }
	#endregion

	#region Slides
    /// <summary>
    /// This Slides has AddSlide but no indexer, so existing slides can't be fetched through it; the
    /// PowerPoint-namespace Slides adds one.
    /// </summary>
    [ComImport,
    Guid("91493469-5A91-11CF-8700-00AA0060263B"),
    DefaultMember("Item"),
        TypeIdentifier]
    public interface Slides : Collection, System.Collections.IEnumerable
    {
        /// <summary>
        /// Index is the position of the new slide. pCustomLayout should be an object obtained from
        /// SlideMaster.CustomLayouts, because CustomLayout has no members of its own to build one
        /// from.
        /// </summary>
        [DispId(2008)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Slide AddSlide([In] int Index, [MarshalAs(UnmanagedType.Interface), In] CustomLayout pCustomLayout);
    }
	#endregion

	#region _Master
    /// <summary>
    /// Here _Master serves only to reach CustomLayouts.
    /// </summary>
    [ComImport,
    Guid("9149346C-5A91-11CF-8700-00AA0060263B"),
        TypeIdentifier]
    public interface _Master
    {
        CustomLayouts CustomLayouts { [DispId(2017)]
		[return: MarshalAs(UnmanagedType.Interface)]
		get; }
    }
	#endregion

	#region Shapes
    /// <summary>
    /// Shapes declares its own enumerator so that foreach over a slide's shapes binds to the
    /// marshaled COM enumerator.
    /// </summary>
    [ComImport,
    Guid("91493475-5A91-11CF-8700-00AA0060263B"),
    DefaultMember("Item"),
        TypeIdentifier]
    public interface Shapes : System.Collections.IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard DISPID_NEWENUM. The custom marshaler wraps the returned COM
        /// enumerator as a .NET IEnumerator, and new hides IEnumerable.GetEnumerator so that member
        /// lookup on Shapes finds this one.
        /// </summary>
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new System.Collections.IEnumerator GetEnumerator();

        /// <summary>
        /// LinkToFile and SaveWithDocument are tri-state flags. Width and Height become -1f when
        /// omitted: for example, AddPicture(path, msoFalse, msoTrue, 0, 0) sends Left 0, Top 0,
        /// Width -1 and Height -1.
        /// </summary>
        [DispId(15)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Shape AddPicture([MarshalAs(UnmanagedType.BStr), In] string FileName, [In] Microsoft.Office.Core.MsoTriState LinkToFile, [In] Microsoft.Office.Core.MsoTriState SaveWithDocument, [In] float Left, [In] float Top, [In, Optional, DefaultParameterValue(-1f)] float Width, [In, Optional, DefaultParameterValue(-1f)] float Height);
    }
	#endregion

	#region Shape
    /// <summary>
    /// Shape exposes only Delete, which is enough to remove a shape returned by AddPicture.
    /// </summary>
    [ComImport,
    Guid("91493479-5A91-11CF-8700-00AA0060263B"),
        TypeIdentifier]
    public interface Shape
    {
        [DispId(11)]
        void Delete();
    }
	#endregion

    #region CustomLayouts

    #endregion

	#endregion

	#region PowerPoint EventInterfaces

	#endregion

}
namespace PowerPoint
{
	#region Office Definitions

    /// <summary>
    /// Its TypeIdentifier scope differs from that of Microsoft.Office.Core.MsoTriState at the end
    /// of the file, so the two enums are distinct types despite identical values, and passing one
    /// where the other is expected needs a cast.
    /// </summary>
    [TypeIdentifier("44720440-94bf-4940-926d-4f38fecf2a48", "PowerPoint.MsoTriState")]
    public enum MsoTriState
    {
        /// <summary>
        /// msoTrue is -1, the COM VARIANT_TRUE value; the separate msoCTrue carries 1.
        /// </summary>
        msoTrue = -1,
        msoFalse = 0,
        msoCTrue = 1,
        msoTriStateToggle = -3,
        /// <summary>
        /// msoTriStateMixed (-2) is the default that SaveAs sends for EmbedTrueTypeFonts.
        /// </summary>
        msoTriStateMixed = -2,
    }

	#endregion

	#region PowerPoint Definitions

	#endregion

	#region PowerPoint CoClasses


	#endregion

	#region PowerPoint Interfaces
	#region _Application
    /// <summary>
    /// This mirrors the Microsoft-namespace _Application, with the same GUID, DispIds and members.
    /// </summary>
    [ComImport,
    Guid("91493442-5A91-11CF-8700-00AA0060263B"),
    DefaultMember("Name"),
    TypeIdentifier]
    public interface _Application
    {
        Presentations Presentations { [DispId(2001)]
		[return: MarshalAs(UnmanagedType.Interface)]
		get; }

        [DispId(2021)]
        void Quit();
    }
	#endregion

	#region _Presentation
    /// <summary>
    /// This _Presentation has no Save, so code using this namespace saves through SaveAs.
    /// </summary>
    [ComImport,
    Guid("9149349D-5A91-11CF-8700-00AA0060263B"),
    TypeIdentifier]
    public interface _Presentation
    {
        Master SlideMaster { [DispId(2003)]
		[return: MarshalAs(UnmanagedType.Interface)]
		get;}

        Slides Slides { [DispId(2011)]
		[return: MarshalAs(UnmanagedType.Interface)]
		get; }

        /// <summary>
        /// The defaults match the other SaveAs, but EmbedTrueTypeFonts is typed as this namespace's
        /// MsoTriState.
        /// </summary>
        [DispId(2036)]
        void SaveAs([MarshalAs(UnmanagedType.BStr), In] string FileName, [In, Optional, DefaultParameterValue(PpSaveAsFileType.ppSaveAsDefault)] PpSaveAsFileType FileFormat, [In, Optional, DefaultParameterValue(MsoTriState.msoTriStateMixed)] MsoTriState EmbedTrueTypeFonts);
        [DispId(2039)]
        void Close();

    }
	#endregion

	#region Presentations
    [ComImport,
    Guid("91493462-5A91-11CF-8700-00AA0060263B"),
    TypeIdentifier,
    DefaultMember("Item")]
    public interface Presentations : Collection, System.Collections.IEnumerable
    {
        [DispId(2003)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Presentation Add([In, Optional, DefaultParameterValue(MsoTriState.msoTrue)] MsoTriState WithWindow);

        /// <summary>
        /// Open is declared only in this namespace. When only FileName is passed, ReadOnly and
        /// Untitled are sent as msoFalse (0) and WithWindow as msoTrue (-1).
        /// </summary>
        [DispId(2005)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Presentation Open([MarshalAs(UnmanagedType.BStr), In] string FileName, [In, Optional, DefaultParameterValue(MsoTriState.msoFalse)] MsoTriState ReadOnly, [In, Optional, DefaultParameterValue(MsoTriState.msoFalse)] MsoTriState Untitled, [In, Optional, DefaultParameterValue(MsoTriState.msoTrue)] MsoTriState WithWindow);
    }
	#endregion

	#region _Slide
    [ComImport,
    Guid("9149346A-5A91-11CF-8700-00AA0060263B"),
        TypeIdentifier]
    public interface _Slide
    {
        Shapes Shapes { [DispId(2003)]
		[return: MarshalAs(UnmanagedType.Interface)]
		get;}

        /// <summary>
        /// Background returns a ShapeRange, whose only declared members are Width and Height.
        /// </summary>
        ShapeRange Background { [DispId(2007)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get; }

        /// <summary>
        /// Copy takes no destination parameter.
        /// </summary>
        [DispId(2013)]
        void Copy();
    }
	#endregion

	#region Slides

	#endregion

	#region _Master
    [ComImport,
    Guid("9149346C-5A91-11CF-8700-00AA0060263B"),
        TypeIdentifier]
    public interface _Master
    {
        CustomLayouts CustomLayouts { [DispId(2017)]
		[return: MarshalAs(UnmanagedType.Interface)]
		get; }
    }
	#endregion

	#region Shapes
    [ComImport,
    Guid("91493475-5A91-11CF-8700-00AA0060263B"),
    DefaultMember("Item"),
        TypeIdentifier]
    public interface Shapes : System.Collections.IEnumerable
    {
        [DispId(-4)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        new System.Collections.IEnumerator GetEnumerator();

        [DispId(15)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Shape AddPicture([MarshalAs(UnmanagedType.BStr), In] string FileName, [In] MsoTriState LinkToFile, [In] MsoTriState SaveWithDocument, [In] float Left, [In] float Top, [In, Optional, DefaultParameterValue(-1f)] float Width, [In, Optional, DefaultParameterValue(-1f)] float Height);
    }
	#endregion

	#region Shape
    [ComImport,
    Guid("91493479-5A91-11CF-8700-00AA0060263B"),
        TypeIdentifier]
    public interface Shape
    {
        [DispId(11)]
        void Delete();
    }
	#endregion

    #region CustomLayouts
    /// <summary>
    /// The same CustomLayouts interface, with the same GUID and indexer, is declared again for
    /// Microsoft.Office.Interop.PowerPoint further down.
    /// </summary>
    [ComImport,
    Guid("914934F2-5A91-11CF-8700-00AA0060263B"),
        TypeIdentifier]
    public interface CustomLayouts : Collection, System.Collections.IEnumerable
    {
        /// <summary>
        /// Index is an object marshaled as a VARIANT (UnmanagedType.Struct), so an int position or
        /// another variant value can be passed. DispId 0 makes this getter the default member.
        /// </summary>
        CustomLayout this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [DispId(0)]
		[return: MarshalAs(UnmanagedType.Interface)]
		get;}
    }
    #endregion

    #region  ShapeRange
    /// <summary>
    /// ShapeRange is declared only in this namespace, and only for its size.
    /// </summary>
    [ComImport,
    Guid("9149347A-5A91-11CF-8700-00AA0060263B"),
    DefaultMember("Item"),
        TypeIdentifier]
    public interface ShapeRange : System.Collections.IEnumerable
    {
        /// <summary>
        /// Height and Width each use one DispId for both get and set, the usual COM pairing of
        /// property get and put.
        /// </summary>
        float Height { [DispId(109)]
		[param: In]
		set;[DispId(109)]
		get;}

        float Width { [DispId(128)]
		[param: In]
		set;[DispId(128)]
		get;}
    }
	#endregion

	#endregion

	#region PowerPoint EventInterfaces

	#endregion

}
namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>
    /// The Guid is the CLSID that new Application() creates. The class declares no members, so
    /// every call goes through the interfaces.
    /// </summary>
    [ComImport, Guid("91493441-5A91-11CF-8700-00AA0060263B"), ClassInterface(ClassInterfaceType.None)]
    public class ApplicationClass
    {
    }

    /// <summary>
    /// CoClass lets code write new Application(); the compiler turns that into creating
    /// ApplicationClass, typed as this interface, whose GUID matches _Application.
    /// </summary>
    [ComImport, Guid("91493442-5A91-11CF-8700-00AA0060263B"), CoClass(typeof(ApplicationClass)), TypeIdentifier]
    public interface Application : _Application
    {
    }

    /// <summary>
    /// Presentation, Slide and Master only rename _Presentation, _Slide and _Master under the same
    /// GUIDs, so they expose exactly the members declared on those interfaces.
    /// </summary>
    [ComImport, Guid("9149349D-5A91-11CF-8700-00AA0060263B"), TypeIdentifier]
    public interface Presentation : _Presentation
    {
    }

    [ComImport, Guid("9149346A-5A91-11CF-8700-00AA0060263B"), TypeIdentifier]
    public interface Slide : _Slide
    {
    }

    [ComImport, Guid("9149346C-5A91-11CF-8700-00AA0060263B"), TypeIdentifier]
    public interface Master : _Master
    {
    }

    /// <summary>
    /// Collection declares nothing itself; it gives Presentations, Slides and CustomLayouts one
    /// common base type.
    /// </summary>
    [ComImport, Guid("91493450-5A91-11CF-8700-00AA0060263B"), TypeIdentifier]
    public interface Collection : System.Collections.IEnumerable
    {
    }

    /// <summary>
    /// CustomLayout has no members; it is only read from CustomLayouts and passed into AddSlide.
    /// </summary>
    [ComImport, Guid("914934F3-5A91-11CF-8700-00AA0060263B"), TypeIdentifier]
    public interface CustomLayout
    {
    }

    /// <summary>
    /// Only ppLayoutText (2) is named, so any other layout number has to be cast from int.
    /// </summary>
    [TypeIdentifier("91493440-5a91-11cf-8700-00aa0060263b", "Microsoft.Office.Interop.PowerPoint.PpSlideLayout")]
    public enum PpSlideLayout
    {
        ppLayoutText = 2
    }

    /// <summary>
    /// ppSaveAsDefault (11) is the value SaveAs sends when FileFormat is omitted.
    /// </summary>
    [TypeIdentifier("91493440-5a91-11cf-8700-00aa0060263b", "Microsoft.Office.Interop.PowerPoint.PpSaveAsFileType")]
    public enum PpSaveAsFileType
    {
        ppSaveAsDefault = 11
    }

    [ComImport, Guid("914934F2-5A91-11CF-8700-00AA0060263B"), TypeIdentifier]
    public interface CustomLayouts : Collection, System.Collections.IEnumerable
    {
        CustomLayout this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
namespace PowerPoint
{
    /// <summary>
    /// This second ApplicationClass and Application pair has the same CLSID and interface GUID, for
    /// code that uses the PowerPoint namespace.
    /// </summary>
    [ComImport, Guid("91493441-5A91-11CF-8700-00AA0060263B"), ClassInterface(ClassInterfaceType.None)]
    public class ApplicationClass
    {
    }

    [ComImport, Guid("91493442-5A91-11CF-8700-00AA0060263B"), CoClass(typeof(ApplicationClass)), TypeIdentifier]
    public interface Application : _Application
    {
    }

    [ComImport, Guid("9149349D-5A91-11CF-8700-00AA0060263B"), TypeIdentifier]
    public interface Presentation : _Presentation
    {
    }

    [ComImport, Guid("9149346A-5A91-11CF-8700-00AA0060263B"), TypeIdentifier]
    public interface Slide : _Slide
    {
    }

    [ComImport, Guid("9149346C-5A91-11CF-8700-00AA0060263B"), TypeIdentifier]
    public interface Master : _Master
    {
    }

    [ComImport, Guid("91493450-5A91-11CF-8700-00AA0060263B"), TypeIdentifier]
    public interface Collection : System.Collections.IEnumerable
    {
    }

    [ComImport, Guid("914934F3-5A91-11CF-8700-00AA0060263B"), TypeIdentifier]
    public interface CustomLayout
    {
    }

    [TypeIdentifier("91493440-5a91-11cf-8700-00aa0060263b", "PowerPoint.PpSlideLayout")]
    public enum PpSlideLayout
    {
        ppLayoutText = 2
    }

    [TypeIdentifier("91493440-5a91-11cf-8700-00aa0060263b", "PowerPoint.PpSaveAsFileType")]
    public enum PpSaveAsFileType
    {
        ppSaveAsDefault = 11
    }

    /// <summary>
    /// This Slides adds a default indexer (DispId 0) taking a VARIANT, so existing slides can be
    /// fetched by position, for example Slides[1].
    /// </summary>
    [ComImport, Guid("91493469-5A91-11CF-8700-00AA0060263B"), TypeIdentifier]
    public interface Slides : Collection, System.Collections.IEnumerable
    {
        Slide this[[In, MarshalAs(UnmanagedType.Struct)] object Index] { [DispId(0)] [return: MarshalAs(UnmanagedType.Interface)] get; }

        [DispId(2008)]
        [return: MarshalAs(UnmanagedType.Interface)]
        Slide AddSlide([In] int Index, [MarshalAs(UnmanagedType.Interface), In] CustomLayout pCustomLayout);
    }
}
namespace Microsoft.Office.Core
{
    /// <summary>
    /// This is the MsoTriState that the Microsoft.Office.Interop.PowerPoint declarations use for
    /// their default arguments.
    /// </summary>
    [TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoTriState")]
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0,
        msoCTrue = 1,
        msoTriStateToggle = -3,
        msoTriStateMixed = -2,
    }
}
#pragma warning restore 1591
