/*
 * A new blank presentation (16:9, one slide master with one blank layout and a plain theme) built
 * in memory with the Open XML SDK, and the slide and picture insertion the board export uses.
 * Shared by JaltaRen (SavePPtFile) and SolreVia (DesigenPanelServer).
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Presentation;
using A = DocumentFormat.OpenXml.Drawing;

namespace OpenXml.PPT
{
    /// <summary>
    /// Owns an in-memory PresentationDocument that the constructor builds with one master, one
    /// blank layout, one theme and no slides. InsertImage adds slides to Document.PresentationPart,
    /// and Dispose must follow all use.
    /// </summary>
    public class PPT : IDisposable
    {
        /// <summary>
        /// Every root element fed below carries these a, r and p prefix declarations, so the
        /// strings parse without further setup.
        /// </summary>
        private const string Ns = "xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" xmlns:p=\"http://schemas.openxmlformats.org/presentationml/2006/main\"";

        /// <summary>
        /// Minimal master content: an empty shape tree whose group takes id 1, the same tree
        /// InsertSlide builds for each slide.
        /// </summary>
        private const string ShapeTree = "<p:cSld><p:spTree><p:nvGrpSpPr><p:cNvPr id=\"1\" name=\"\"/><p:cNvGrpSpPr/><p:nvPr/></p:nvGrpSpPr><p:grpSpPr/></p:spTree></p:cSld>";

        /// <summary>
        /// The package is written into this stream, which must stay open until Document is
        /// disposed.
        /// </summary>
        private readonly MemoryStream stream = new MemoryStream();

        public PresentationDocument Document { get; private set; }

        public PPT()
        {
            Document = PresentationDocument.Create(stream, PresentationDocumentType.Presentation);
            PresentationPart presentationPart = Document.AddPresentationPart();
            // Relationship ids belong to their source part, so rId1 appears on the presentation,
            // master and layout. The XML below refers to these ids in sldMasterId and sldLayoutId,
            // so renaming one means changing the matching string.
            SlideMasterPart masterPart = presentationPart.AddNewPart<SlideMasterPart>("rId1");
            SlideLayoutPart layoutPart = masterPart.AddNewPart<SlideLayoutPart>("rId1");
            ThemePart themePart = masterPart.AddNewPart<ThemePart>("rId2");
            presentationPart.AddPart(themePart, "rId2");
            layoutPart.AddPart(masterPart, "rId1");

            // Each style list in the format scheme needs at least three entries, and Repeat
            // supplies them by copying one entry three times.
            Feed(themePart, "<a:theme " + Ns + " name=\"Office\"><a:themeElements><a:clrScheme name=\"Office\">"
                + "<a:dk1><a:sysClr val=\"windowText\" lastClr=\"000000\"/></a:dk1><a:lt1><a:sysClr val=\"window\" lastClr=\"FFFFFF\"/></a:lt1>"
                + "<a:dk2><a:srgbClr val=\"44546A\"/></a:dk2><a:lt2><a:srgbClr val=\"E7E6E6\"/></a:lt2><a:accent1><a:srgbClr val=\"4472C4\"/></a:accent1>"
                + "<a:accent2><a:srgbClr val=\"ED7D31\"/></a:accent2><a:accent3><a:srgbClr val=\"A5A5A5\"/></a:accent3><a:accent4><a:srgbClr val=\"FFC000\"/></a:accent4>"
                + "<a:accent5><a:srgbClr val=\"5B9BD5\"/></a:accent5><a:accent6><a:srgbClr val=\"70AD47\"/></a:accent6><a:hlink><a:srgbClr val=\"0563C1\"/></a:hlink>"
                + "<a:folHlink><a:srgbClr val=\"954F72\"/></a:folHlink></a:clrScheme><a:fontScheme name=\"Office\">"
                + "<a:majorFont><a:latin typeface=\"Calibri Light\"/><a:ea typeface=\"\"/><a:cs typeface=\"\"/></a:majorFont>"
                + "<a:minorFont><a:latin typeface=\"Calibri\"/><a:ea typeface=\"\"/><a:cs typeface=\"\"/></a:minorFont></a:fontScheme>"
                + "<a:fmtScheme name=\"Office\"><a:fillStyleLst>" + Repeat("<a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill>")
                + "</a:fillStyleLst><a:lnStyleLst>" + Repeat("<a:ln w=\"6350\"><a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill></a:ln>")
                + "</a:lnStyleLst><a:effectStyleLst>" + Repeat("<a:effectStyle><a:effectLst/></a:effectStyle>")
                + "</a:effectStyleLst><a:bgFillStyleLst>" + Repeat("<a:solidFill><a:schemeClr val=\"phClr\"/></a:solidFill>")
                + "</a:bgFillStyleLst></a:fmtScheme></a:themeElements></a:theme>");
            // Master and layout ids share one range that starts at 2147483648, so the layout takes
            // 2147483649, one above the master's id in the presentation.
            Feed(masterPart, "<p:sldMaster " + Ns + ">" + ShapeTree
                + "<p:clrMap bg1=\"lt1\" tx1=\"dk1\" bg2=\"lt2\" tx2=\"dk2\" accent1=\"accent1\" accent2=\"accent2\" accent3=\"accent3\" accent4=\"accent4\" accent5=\"accent5\" accent6=\"accent6\" hlink=\"hlink\" folHlink=\"folHlink\"/>"
                + "<p:sldLayoutIdLst><p:sldLayoutId id=\"2147483649\" r:id=\"rId1\"/></p:sldLayoutIdLst></p:sldMaster>");
            // The layout is named Blank, the name InsertSlide can match, and preserve keeps the
            // layout even when no slide uses it.
            Feed(layoutPart, "<p:sldLayout " + Ns + " type=\"blank\" preserve=\"1\"><p:cSld name=\"Blank\"><p:spTree><p:nvGrpSpPr><p:cNvPr id=\"1\" name=\"\"/><p:cNvGrpSpPr/><p:nvPr/></p:nvGrpSpPr><p:grpSpPr/></p:spTree></p:cSld>"
                + "<p:clrMapOvr><a:masterClrMapping/></p:clrMapOvr></p:sldLayout>");
            // The slide list starts empty for InsertSlide to fill. 12192000 by 6858000 EMU, at
            // 914400 EMU per inch, is 13.33 by 7.5 inches, a 16:9 page.
            Feed(presentationPart, "<p:presentation " + Ns + "><p:sldMasterIdLst><p:sldMasterId id=\"2147483648\" r:id=\"rId1\"/></p:sldMasterIdLst>"
                + "<p:sldIdLst/><p:sldSz cx=\"12192000\" cy=\"6858000\"/><p:notesSz cx=\"6858000\" cy=\"9144000\"/></p:presentation>");
        }

        private static string Repeat(string style)
        {
            return style + style + style;
        }

        private static void Feed(OpenXmlPart part, string xml)
        {
            using (var data = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
            {
                part.FeedData(data);
            }
        }

        public void Dispose()
        {
            // Document is disposed first so its pending parts are written into stream before
            // stream is closed.
            Document.Dispose();
            stream.Dispose();
        }
    }

    public class InsertImage
    {
        /// <summary>
        /// Appends a new empty slide on the layout of that name (the first layout when none has it).
        /// </summary>
        public Slide InsertSlide(PresentationPart presentationPart, string layoutName)
        {
            // Only the first master is searched. The named layout is used if found, otherwise the
            // first layout, and with no master or layout First throws.
            SlideMasterPart masterPart = presentationPart.SlideMasterParts.First();
            SlideLayoutPart layoutPart = masterPart.SlideLayoutParts.FirstOrDefault(l => l.SlideLayout.CommonSlideData.Name == layoutName)
                ?? masterPart.SlideLayoutParts.First();
            SlidePart slidePart = presentationPart.AddNewPart<SlidePart>();
            slidePart.Slide = new Slide(new CommonSlideData(new ShapeTree(
                new NonVisualGroupShapeProperties(new NonVisualDrawingProperties { Id = 1U, Name = "" },
                    new NonVisualGroupShapeDrawingProperties(), new ApplicationNonVisualDrawingProperties()),
                new GroupShapeProperties())), new ColorMapOverride(new A.MasterColorMapping()));
            slidePart.AddPart(layoutPart);

            SlideIdList slideIds = presentationPart.Presentation.SlideIdList;
            // New ids are one above the largest in use, or 256 for an empty list, the lowest slide
            // id allowed. For example, ids 256 and 257 give 258. Gaps below the largest id are not
            // reused.
            uint id = slideIds.Elements<SlideId>().Select(s => s.Id.Value).DefaultIfEmpty(255U).Max() + 1;
            slideIds.Append(new SlideId { Id = id, RelationshipId = presentationPart.GetIdOfPart(slidePart) });
            // Saving writes the updated slide list into the presentation part so the new slide
            // belongs to the package.
            presentationPart.Presentation.Save();
            return slidePart.Slide;
        }

        /// <summary>
        /// Puts the picture on the slide, centred and as large as the slide allows, and returns its
        /// relationship id.
        /// </summary>
        public string InsertImageInLastSlide(Slide slide, string imagePath, string contentType)
        {
            SlidePart slidePart = slide.SlidePart;
            ImagePart imagePart = slidePart.AddImagePart(contentType);
            long width, height;
            // The image is opened once for its pixel size and disposed, which releases the file,
            // before its raw bytes are copied into the image part.
            using (var image = System.Drawing.Image.FromFile(imagePath))
            {
                width = image.Width;
                height = image.Height;
            }
            using (FileStream file = File.OpenRead(imagePath))
            {
                imagePart.FeedData(file);
            }

            var size = slidePart.GetParentParts().OfType<PresentationPart>().First().Presentation.SlideSize;
            // The scale fits the picture inside the slide and keeps its aspect ratio. On the 16:9
            // slide a 160×90 image scales by 76200 and fills it exactly, while a 100×100 image
            // scales by 68580 to 6858000 EMU square.
            double scale = Math.Min((double)size.Cx.Value / width, (double)size.Cy.Value / height);
            long cx = (long)(width * scale), cy = (long)(height * scale);
            string relationshipId = slidePart.GetIdOfPart(imagePart);
            ShapeTree tree = slide.CommonSlideData.ShapeTree;
            // Ids follow the count of existing drawing properties. On a fresh slide, which holds
            // only the group's id 1, the first picture gets 2 and the next gets 3.
            uint shapeId = (uint)tree.Descendants<NonVisualDrawingProperties>().Count() + 1;
            // The offset centres the picture, so the 100×100 case sits at X = (12192000 − 6858000)
            // / 2 = 2667000 and Y = 0. The aspect lock and the stretch fill keep the bitmap spread
            // over exactly these extents.
            tree.Append(new Picture(
                new NonVisualPictureProperties(new NonVisualDrawingProperties { Id = shapeId, Name = "Picture " + shapeId },
                    new NonVisualPictureDrawingProperties(new A.PictureLocks { NoChangeAspect = true }), new ApplicationNonVisualDrawingProperties()),
                new BlipFill(new A.Blip { Embed = relationshipId }, new A.Stretch(new A.FillRectangle())),
                new ShapeProperties(new A.Transform2D(new A.Offset { X = (size.Cx.Value - cx) / 2, Y = (size.Cy.Value - cy) / 2 },
                    new A.Extents { Cx = cx, Cy = cy }), new A.PresetGeometry(new A.AdjustValueList()) { Preset = A.ShapeTypeValues.Rectangle })));
            return relationshipId;
        }
    }
}
