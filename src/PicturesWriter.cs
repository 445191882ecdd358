/*
 * Builds the drawing part of a sheet as SpreadsheetML drawing XML in a memory buffer, emitting one
 * two-cell anchor per picture. Image pictures get a pic element linked by relationship to a media
 * JPEG, and chart pictures get a graphic frame linked to a chart part, which CreateXmlChart then
 * adds to the package. The second Write saves the workbook's images as those media JPEG parts. The
 * two methods agree only through the name image{n}.jpeg: a picture with _ImageIndex k points at
 * the part that the image at position k in the collection is saved to.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Docs.Excel{
    internal class PicturesWriter{
        public static void Write(ExcelPictureCollection pictures, Package package, Uri uriDrawing, CompressionOption comprOpt){
            // Rewrites the relative target as an absolute part name by plain text replacement,
            // e.g. ../drawings/drawing1.xml becomes /xl/drawings/drawing1.xml; every ".." in the
            // string is replaced.
            uriDrawing = new Uri(uriDrawing.OriginalString.Replace("..", "/xl"), UriKind.Relative);
            PackagePart partDraw = package.CreatePart(uriDrawing, "application/vnd.openxmlformats-officedocument.drawing+xml", comprOpt);
            // The whole document is written here and copied into the part's data only after the
            // last picture.
            MemoryStream ms = new MemoryStream();
            StreamWriter writer = new StreamWriter(ms, Encoding.UTF8);

            writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\" ?>");
            writer.Write("<xdr:wsDr xmlns:xdr=\"http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing\" " +
                          "xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\" >");

            // Charts are numbered 1, 2, ... in the order they appear among the pictures,
            // independent of picture Id; numbers taken by the drawings of earlier sheets are skipped.
            int indexChart = 0;
            // Entries 0 and 1 are the two anchor corners; entries 2 to 5 are the child elements of
            // each corner, reached in the inner loop through n + 2.
            string[] tagDesc = { "from", "to", "col", "colOff", "row", "rowOff" };

            for (int i = 0; i < pictures.Count; i++){
                ExcelPicture pict = pictures[i];

                writer.Write("<xdr:twoCellAnchor editAs=\"" + pict.Anchor.EditAs + "\" >");

                //from , to tags
                for (int j = 0;j < 2;j++){
                    writer.Write("<xdr:" + tagDesc[j] + ">");
                    for (int n = 0; n < 4; n++){
                        writer.Write("<xdr:" + tagDesc[n + 2] + ">");
                        // Anchor[j] is the from corner for j = 0 and the to corner for j = 1; n
                        // selects col, colOff, row and rowOff in that order, so the anchor must
                        // hold its four values in that order.
                        writer.Write(pict.Anchor[j][n].ToString());
                        writer.Write("</xdr:" + tagDesc[n + 2] + ">");
                    }
                    writer.Write("</xdr:" + tagDesc[j] + ">");
                }

                if (pict.PictureType == PictureType.Image){
                    writer.Write("<xdr:pic><xdr:nvPicPr><xdr:cNvPr ");

                    writer.Write("id=\"" + pict.Id.ToString() + "\" ");
                    // Name and description are escaped for XML, and a null value becomes an empty
                    // attribute.
                    writer.Write("name=\"" + WriterHelper.XmlValidateString(pict.Name ?? "") + "\" ");
                    writer.Write("descr=\"" + WriterHelper.XmlValidateString(pict.Descriptor ?? "") + "\" />");

                    writer.Write("<xdr:cNvPicPr><a:picLocks noChangeAspect=\"1\" /></xdr:cNvPicPr></xdr:nvPicPr>");

                    //relation with image data
                    Uri uriImage = new Uri("../media/image" + (pict._ImageIndex + 1).ToString() + ".jpeg", UriKind.Relative);
                    // For _ImageIndex 0 the target is ../media/image1.jpeg; the returned
                    // relationship id is what r:embed refers to below.
                    Relationship rlt = partDraw.CreateRelationship(uriImage, TargetMode.Internal,
                                                                   "http://schemas.openxmlformats.org/officeDocument/2006/relationships/image");

                    writer.Write("<xdr:blipFill><a:blip xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" r:embed=\"" + rlt.Id + "\" />");
                    writer.Write("<a:stretch><a:fillRect /></a:stretch></xdr:blipFill>" +
                                 "<xdr:spPr bwMode=\"auto\"><a:prstGeom prst=\"rect\"><a:avLst /></a:prstGeom></xdr:spPr></xdr:pic><xdr:clientData /></xdr:twoCellAnchor>");
                }
                else if (pict.PictureType == PictureType.Chart){
                    indexChart++;
                    // Probes the package for each candidate name, e.g. if chart1.xml and
                    // chart2.xml already exist from earlier sheets, the first chart here takes 3.
                    while (package.GetPart(new Uri("/xl/charts/chart" + indexChart.ToString() + ".xml", UriKind.Relative)) != null)
                        indexChart++;
                    writer.Write("<xdr:graphicFrame macro=\"\"><xdr:nvGraphicFramePr><xdr:cNvPr ");
                    writer.Write("id=\"" + pict.Id.ToString() + "\" ");
                    writer.Write("name=\"" + WriterHelper.XmlValidateString(pict.Name ?? "") + "\" ");
                    writer.Write("descr=\"" + WriterHelper.XmlValidateString(pict.Descriptor ?? "") + "\" />");

                    writer.Write("<xdr:cNvGraphicFramePr><a:graphicFrameLocks /></xdr:cNvGraphicFramePr></xdr:nvGraphicFramePr>");
                    // Offset and extent are left at zero; the frame's placement comes from the
                    // from and to anchor written above.
                    writer.Write("<xdr:xfrm><a:off x=\"0\" y=\"0\" /><a:ext cx=\"0\" cy=\"0\" /></xdr:xfrm>");
                    writer.Write("<a:graphic><a:graphicData uri=\"http://schemas.openxmlformats.org/drawingml/2006/chart\">");

                    //relation with chart xml file
                    Uri uriChart = new Uri("../charts/chart" + indexChart.ToString() + ".xml", UriKind.Relative);
                    Relationship rlt = partDraw.CreateRelationship(uriChart, TargetMode.Internal,
                                                                   "http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart");

                    writer.Write("<c:chart xmlns:c=\"http://schemas.openxmlformats.org/drawingml/2006/chart\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\" " +
                                 "r:id=\"" + rlt.Id + "\" />");

                    writer.Write("</a:graphicData></a:graphic></xdr:graphicFrame><xdr:clientData /></xdr:twoCellAnchor>");

                    // Passes the same relative chart URI used in the relationship, so the created
                    // part name matches its target.
                    CreateXmlChart(package, uriChart, comprOpt, pict);
                }

            }

            writer.Write("</xdr:wsDr>");
            writer.Flush();
            // Flush is needed first, because the StreamWriter buffers text and the memory stream
            // would otherwise miss the tail.
            partDraw.PartData = ms.ToArray();

            ms.Close(); ms.Dispose();
        }

        /// <summary>
        /// Maps the relative chart URI to /xl/charts/chartN.xml the same way as the drawing URI and
        /// stores the chart's XML bytes as the part data.
        /// </summary>
        private static void CreateXmlChart(Package package, Uri uriChart, CompressionOption comprOpt, ExcelPicture picture){
            uriChart = new Uri(uriChart.OriginalString.Replace("..", "/xl"), UriKind.Relative);
            PackagePart partChart = package.CreatePart(uriChart, "application/vnd.openxmlformats-officedocument.drawingml.chart+xml", comprOpt);

            partChart.PartData = picture.Chart.ChartXmlDoc;
        }

        public static void Write(ImageCollection images, Package package){
            for (int i = 0; i < images.Count; i++){
                // Part names follow collection position, so image i is stored as image{i+1}.jpeg,
                // matching the targets built from _ImageIndex.
                Uri uriImage = new Uri("/xl/media/image" + (i + 1).ToString() + ".jpeg", UriKind.Relative);
                PackagePart partImage = package.CreatePart(uriImage, "image/jpeg");

                MemoryStream ms = new MemoryStream();
                // Each image is re-encoded as JPEG so its content matches the .jpeg name and
                // image/jpeg content type.
                images[i].image.Save(ms, ImageFormat.Jpeg);
                partImage.PartData = ms.ToArray();
                ms.Close();
                ms.Dispose();
            }
        }
    }
}
