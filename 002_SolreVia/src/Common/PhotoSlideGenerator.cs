/*
 * Builds one slide per photo by cloning the presentation's first slide as a template. Each clone
 * has its picture swapped for the photo, scaled to the photo's aspect ratio and centred, and its
 * #Exif1# to #Exif12# text placeholders filled from the photo's metadata. The constructor fixes
 * the template and a counter that names each new slide and image part. AddNewSlides appends the
 * clones to the slide list and saves. DeleteTemplateSlide removes the template, so it must run
 * after the slides are added, because every clone is copied from that part.
 */
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Presentation;
using Drawing = System.Drawing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using A = DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml;
using System.IO;
using System.Threading;

namespace SolreVia.Common
{
    class PhotoSlideGenerator
    {
        readonly PresentationDocument _document;
        /// <summary>
        /// Taken as the first slide part at construction; every new slide copies this part's XML
        /// and layout link.
        /// </summary>
        readonly SlidePart _slideTemplate;
        /// <summary>
        /// Suffix for the new slide and image relationship IDs, giving newSlide0 and imgId0, then
        /// newSlide1 and imgId1; it rises once per added slide, so the IDs stay distinct within
        /// this generator.
        /// </summary>
        int _slideId;
        public PhotoSlideGenerator(PresentationDocument doc)
        {
            _document = doc;
            _slideId = 0;
            _slideTemplate = doc.PresentationPart.SlideParts.First();
        }

        public void DeleteTemplateSlide()
        {
            var slideIdList = _document.PresentationPart.Presentation.SlideIdList;

            foreach (var child in slideIdList.ChildElements)
            {
                var slideId = (SlideId)child;

                // Only slide list entries whose relationship ID is exactly rId2 are dropped, so
                // the template must be referenced under that ID for its entry to be removed.
                if (slideId.RelationshipId.Value.Equals("rId2"))
                {
                    slideIdList.RemoveChild(slideId);
                }
            }

            // With its list entry gone, deleting the part leaves no reference to it, and the saved
            // presentation holds only the cloned slides.
            _document.PresentationPart.DeletePart(_slideTemplate);
            _document.PresentationPart.Presentation.Save();
        }
        public void AddNewSlides(List<string> imagePaths)
        {
            foreach (var path in imagePaths)
            {
                Console.WriteLine("Adding new slide for image: " + path);
                AddNewSlide(_document.PresentationPart, path);
            }
            // A single save after the loop writes every appended slide ID; with an empty list it
            // still saves, with nothing changed.
            _document.PresentationPart.Presentation.Save();
        }

        static void SetPlaceholder(SlidePart slidePart, string placeholder, string value)
        {
            try
            {
                // Only runs whose whole text equals the placeholder match, so a placeholder split
                // across runs or sharing a run with other text is left as is. Any exception is
                // swallowed and the slide stays as it was.
                var textRuns = slidePart.Slide.Descendants<A.Text>().Where(t => t.Text.Equals(placeholder)).ToList();
                foreach (var run in textRuns)
                {
                    run.Text = value;
                }
            }
            catch
            {
            }
        }

        void AddNewSlide(PresentationPart parent, string imagePath)
        {
            if (_slideTemplate == null) return;

            var newslide = parent.AddNewPart<SlidePart>("newSlide" + _slideId);
            LogHelper.Info("获取模板页流");
            Thread.Sleep(200);
            using (var stream = _slideTemplate.GetStream(FileMode.Open))
            {
                // Copying the template's raw XML gives the new slide the same shapes, including
                // the picture and placeholders changed below.
                newslide.FeedData(stream);
                stream.Close();
                stream.Dispose();
            }
            // The layout is linked under the template's own relationship ID, so the layout
            // reference inside the copied XML resolves in the new part.
            newslide.AddPart(_slideTemplate.SlideLayoutPart, _slideTemplate.GetIdOfPart(_slideTemplate.SlideLayoutPart));
            {
                var imagePart = newslide.AddImagePart(ImagePartType.Jpeg, "imgId" + _slideId);
                using (var stream = new FileStream(imagePath, FileMode.Open))
                {
                    imagePart.FeedData(stream);
                    stream.Close();
                    stream.Dispose();
                }

                var original = Drawing.Image.FromFile(imagePath);
                var ratio = (double)original.Width / original.Height;

                var presentationSize = parent.Presentation.Descendants<SlideSize>().First();

                var slideTransform = newslide.Slide.Descendants<A.Transform2D>().First();

                // The height stays as in the template and the width follows the photo's ratio. A
                // 4000×3000 photo gives 1.333, so a 3,000,000 EMU height yields a 4,000,000 EMU
                // width. The first Transform2D in the slide is the one resized.
                slideTransform.Extents.Cx = (long)(slideTransform.Extents.Cy * ratio);
                // Centres horizontally: a 12,192,000 EMU slide width and a 4,000,000 picture width
                // give X = 6,096,000 − 2,000,000 = 4,096,000; Y uses the heights the same way.
                slideTransform.Offset.X = (int)presentationSize.Cx / 2L - slideTransform.Extents.Cx / 2L;
                slideTransform.Offset.Y = (int)presentationSize.Cy / 2L - slideTransform.Extents.Cy / 2L;

                // The first Blip in the copied slide is repointed to the new image part's ID, so
                // the template picture is replaced by the photo.
                var slideImage = newslide.Slide.Descendants<A.Blip>().First();
                slideImage.Embed = "imgId" + _slideId;
                using (var stream = File.OpenRead(imagePath))
                {
                    // Only the first frame's metadata is read; each ExifMetadata result replaces
                    // its numbered placeholder.
                    var decoder = BitmapDecoder.Create(stream, BitmapCreateOptions.None, BitmapCacheOption.Default);
                    var frame = decoder.Frames[0];
                    var metadata = (BitmapMetadata)frame.Metadata;


                    SetPlaceholder(newslide, "#Exif1#", ExifMetadata.GetManufacturer(metadata));
                    SetPlaceholder(newslide, "#Exif2#", ExifMetadata.GetModel(metadata));
                    SetPlaceholder(newslide, "#Exif3#", ExifMetadata.GetDateTaken(metadata));
                    SetPlaceholder(newslide, "#Exif4#", ExifMetadata.GetDimensions(metadata, original));
                    SetPlaceholder(newslide, "#Exif5#", ExifMetadata.GetExposureTime(metadata));
                    SetPlaceholder(newslide, "#Exif6#", ExifMetadata.GetIsoSpeed(metadata));
                    SetPlaceholder(newslide, "#Exif7#", ExifMetadata.GetResolution(metadata));
                    SetPlaceholder(newslide, "#Exif8#", ExifMetadata.GetColourRepresentation(metadata));
                    SetPlaceholder(newslide, "#Exif9#", ExifMetadata.GetMeteringMode(metadata));
                    SetPlaceholder(newslide, "#Exif10#", ExifMetadata.GetFlashMode(metadata));
                    SetPlaceholder(newslide, "#Exif11#", ExifMetadata.GetFocalLength(metadata));
                    SetPlaceholder(newslide, "#Exif12#", ExifMetadata.GetAperture(metadata));
                    stream.Close();
                    stream.Dispose();
                }

                original.Dispose();
                newslide.Slide.Save();

                // Modify the slide ID list in the presentation part
                var slideIdList = parent.Presentation.SlideIdList;

                // Find the highest slide ID in the presentation
                uint maxSlideId = 1;
                // Existing IDs 256 and 257 give 258 for the new slide; with no slides listed, the
                // new ID is 2.
                foreach (SlideId slideId in slideIdList.ChildElements)
                {
                    if (slideId.Id > maxSlideId)
                        maxSlideId = slideId.Id;
                }

                // Increment the highest slide ID found for the new one
                maxSlideId++;

                // Append the new slide to the end of the slide list
                var newSlideId = new SlideId();
                newSlideId.Id = maxSlideId;
                newSlideId.RelationshipId = parent.GetIdOfPart(newslide);
                slideIdList.Append(newSlideId);

                _slideId++;
            }
        }
    }
}
