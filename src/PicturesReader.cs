/*
 * Loads the pictures and charts of one worksheet from its drawing part into the worksheet's
 * picture list. Read finds the root drawing element and hands it to ReadWorksheetDrawing, which
 * builds an ExcelPicture for each two-cell anchor through ReadPicture. That method records the
 * from and to markers and, by the kind of child it meets, marks the entry as a picture or a chart
 * and descends into the readers for names, image data or chart references. Images and charts are
 * fetched from other parts of the same package by following the drawing part's relationships, and
 * unexpected elements or attributes in several places stop the read with ExcelDataFormatException.
 */
namespace Docs.Excel
{
	using System;
    using System.Drawing;
    using System.IO;
	using System.Xml;
	using Docs.Excel;
	using Docs.Excel.Enums;
    using Docs.Services;
    using XmlNode = Docs.Services.XmlNode;
    using XmlAttribute = Docs.Services.XmlAttribute;



	/// <summary>
	/// This class reads pictures.
	/// </summary>
	internal class PicturesReader
	{
		#region Methods.......Static...Xml
		/// <summary>
		/// Reads a pictures.
		/// </summary>
		/// <param name="worksheet">Readed worksheet</param>
		/// <param name="drawingPart">Drawing part</param>
        public static void Read(ExcelWorksheet worksheet, PackagePart drawingPart)
        {
            // The part bytes are decoded to characters and walked as a sequence of XmlNode
            // children.
            XmlNode worksheetNode = new XmlNode(ReaderHelper.GetChars(drawingPart.PartData));

            // Reading Xml document.
            while (!worksheetNode.EndData)
            {
                XmlNode node = worksheetNode.Next();

                // Only the first xdr:wsDr element is read, then the method returns; with none,
                // nothing is added.
                if (node.Name == "xdr:wsDr")
                {
                    ReadWorksheetDrawing(node, worksheet, drawingPart);
                    return;
                }
            }
        }


        /// <summary>
        /// Reads a pictures from Worksheet.
        /// </summary>
        /// <param name="wsDrNode">The XmlNode that contains information about DrawingRelation.</param>
        /// <param name="worksheet">Readed worksheet</param>
        /// <param name="drawingPart">Drawing part</param>
        private static void ReadWorksheetDrawing(XmlNode wsDrNode, ExcelWorksheet worksheet, PackagePart drawingPart)
        {
            while (!wsDrNode.EndData)
            {
                XmlNode node = wsDrNode.Next();
                // Only two-cell anchors are read; other children of xdr:wsDr, including other
                // anchor kinds, are passed over.
                if (node.Name == "xdr:twoCellAnchor")
                {
                    ExcelPicture picture = ReadPicture(node, drawingPart, worksheet._ExcelPictureList);
                    // An entry is added only if its type is not Unknown; ReadPicture assigns
                    // Picture or Chart when the anchor holds xdr:pic or xdr:graphicFrame.
                    if (picture.PictureType != (int)ObjectType.Unknown)
                    {
                        worksheet._ExcelPictureList.Add(picture);
                    }
                }
            }
        }


		/// <summary>
		/// Reads a picture from Anchor node.
		/// </summary>
		/// <param name="anchorNode">The XmlNode that contains information about DrawingRelation.</param>
		/// <param name="drawingPart">Drawing part</param>
		/// <param name="parentCollection">Parent collection</param>
		/// <returns>Readed picture</returns>
        private static ExcelPicture ReadPicture(XmlNode anchorNode, PackagePart drawingPart, ExcelPictureCollection parentCollection)
        {
            // The picture is given the collection as its parent, but only the caller adds it to
            // that collection.
            ExcelPicture picture = new ExcelPicture(parentCollection);

            // Reads editAs attribute
            if (anchorNode.Attributes.Length > 0)
            {
                // The first attribute's value is taken as EditAs, whatever that attribute's name
                // is.
                picture.Anchor.EditAs = anchorNode.Attributes[0].Value;
            }

            // Reading Xml document.
            while (!anchorNode.EndData)
            {
                XmlNode node = anchorNode.Next();
                // xdr:pic carries an embedded image and xdr:graphicFrame a chart reference; anchor
                // children not named here are not read.
                switch (node.Name)
                {
                    case "xdr:from":
                        // From and To hold the anchor's start and end markers, each parsed by
                        // ExcelPictureAnchorAddress from its own node.
                        picture.Anchor.From = new ExcelPictureAnchorAddress(node);
                        break;

                    case "xdr:to":
                        picture.Anchor.To = new ExcelPictureAnchorAddress(node);
                        break; 

                    case "xdr:pic":
                        picture._pictureType = (int)ObjectType.Picture;
                        ReadPictureProperties(node, drawingPart, picture);
                        break;

                    case "xdr:graphicFrame":
                        picture._pictureType = (int)ObjectType.Chart;
                        ReadGraphicProperties(node, drawingPart, picture);
                        break;

                }
            }

            return picture;
        }


		/// <summary>
		/// Reads a picture properties.
		/// </summary>
		/// <param name="xdrPicNode">The XmlNode that contains information about DrawingRelation.</param>
		/// <param name="drawingPart">Drawing part</param>
		/// <param name="picture">Picture</param>
        private static void ReadPictureProperties(XmlNode xdrPicNode, PackagePart drawingPart, ExcelPicture picture)
        {
            while (!xdrPicNode.EndData)
            {
                XmlNode node = xdrPicNode.Next();

                // Only the name block and the image fill are read; shape properties and other
                // children are passed over.
                switch (node.Name)
                {
                    // Reading of non visual properties.
                    case "xdr:nvPicPr":
                        ReadNonVisualDrawingProperties(node, picture);
                        break;

                    // Reading of blip fill information.
                    case "xdr:blipFill":
                        ReadBlipFillInformation(node, drawingPart, picture);
                        break;
                }
            }
        }


		/// <summary>
		/// Reads a non visual drawing properties.
		/// </summary>
		/// <param name="xdrcNvPrNode">The XmlNode that contains information about DrawingRelation.</param>
		/// <param name="picture">Picture</param>
        private static void ReadNonVisualDrawingProperties(XmlNode xdrcNvPrNode, ExcelPicture picture)
        {
            // Shared by pictures (xdr:nvPicPr) and charts (xdr:nvGraphicFramePr), both of which
            // hold an xdr:cNvPr element.
            while (!xdrcNvPrNode.EndData)
            {
                XmlNode node = xdrcNvPrNode.Next();
                // Only the first xdr:cNvPr child is read; the break after it ends the walk, so
                // later siblings are left unread.
                if (node.Name == "xdr:cNvPr")
                {
                    XmlAttribute[] myAttributes = node.Attributes;

                    for (int i = 0; i < myAttributes.Length; i++)
                    {
                        switch (myAttributes[i].Name)
                        {
                            // hidden and title are accepted but not stored; any attribute not
                            // listed here throws, so a cNvPr with other attributes stops the whole
                            // read.
                            case "hidden":
                            case "title":
                                break;
                            case "descr":
                                picture.Descriptor = myAttributes[i].Value;
                                break;
                            case "name":
                                picture.Name = myAttributes[i].Value;
                                break;
                            case "id":
                                // id must be an integer and is stored straight into the picture's
                                // _Id.
                                if (!int.TryParse(myAttributes[i].Value, out picture._Id))
                                {
                                    throw new ExcelDataFormatException("Incorrect value of \"id\" attribute of xdr:cNvPr tag. Value of \"id\" attribute = " + myAttributes[i].Value + ".");
                                }
                                break;
                            default:
                                throw new ExcelDataFormatException("Unknown name of attribute of xdr:cNvPr tag. Name of attribute - " + myAttributes[i].Name + ".");
                        }
                    }

                    break;
                }
            }
        }


        /// <summary>
        /// Reads a blip fill information.
        /// </summary>
        /// <param name="blipFillNode">The XmlNode that contains information about DrawingRelation.</param>
        /// <param name="drawingPart">Drawing part</param>
        /// <param name="picture">Picture</param>
        private static void ReadBlipFillInformation(XmlNode blipFillNode, PackagePart drawingPart, ExcelPicture picture)
        {
            while (!blipFillNode.EndData)
            {
                XmlNode node = blipFillNode.Next();

                // Crop, stretch and tile settings are accepted and ignored; any other child of the
                // fill throws.
                switch (node.Name)
                {
                    // Ignore this tags.
                    case "a:srcRect":
                        break;

                    case "a:stretch":
                        break;

                    case "a:tile":
                        break;

                    case "a:blip":
                        XmlAttribute[] myAttributes = node.Attributes;

                        for (int i = 0; i < myAttributes.Length; i++)
                        {
                            // Read the image.
                            if (myAttributes[i].Name == "r:embed")
                            {
                                // The relationship target is made package-absolute by replacing
                                // every .. with /xl: a target of ../media/image1.png becomes
                                // /xl/media/image1.png.
                                Uri imageUri = new Uri(drawingPart.GetRelationship
                                                  (myAttributes[i].Value).TargetUri.OriginalString.Replace("..","/xl"),UriKind.Relative);
                                // The stream is left open because Image.FromStream needs its
                                // source stream for as long as the image is in use.
                                MemoryStream ms = new MemoryStream(drawingPart.Package.GetPart(imageUri).PartData);
                                picture.Image = Image.FromStream(ms);
                                // Only the first r:embed attribute is used.
                                break;
                            }
                        }
                        break;

                    default:
                        throw new ExcelDataFormatException("Unknown name of child node of xdr:blipFill tag. Name of child node - " + node.Name + ".");
                }
            }
        }


        /// <summary>
        /// Reads a graphic properties.
        /// </summary>
        /// <param name="xdrGraphicFrameNode">The XmlNode that contains information about DrawingRelation.</param>
        /// <param name="drawingPart">Drawing part</param>
        /// <param name="picture">Picture</param>
        private static void ReadGraphicProperties(XmlNode xdrGraphicFrameNode, PackagePart drawingPart, ExcelPicture picture)
        {
            while (!xdrGraphicFrameNode.EndData)
            {
                XmlNode node = xdrGraphicFrameNode.Next();

                switch (node.Name)
                {
                    // The frame's transform is accepted without being read; children other than
                    // the three named here throw.
                    case "xdr:xfrm":
                        // continue
                        break;
                    case "xdr:nvGraphicFramePr":
                        ReadNonVisualDrawingProperties(node, picture);
                        break;
                    case "a:graphic":
                        ReadGraphicInformation(node, drawingPart, picture);
                        break;

                    default:
                        throw new ExcelDataFormatException("Unknown name of child element of xdr:graphicFrame. Name of child element - " + node.Name + ".");
                }
            }
        }


		/// <summary>
		/// Reads a graphic information.
		/// </summary>
		/// <param name="agraphic">The XmlNode that contains information about DrawingRelation.</param>
		/// <param name="drawingPart">Drawing part</param>
		/// <param name="picture">Picture</param>
        private static void ReadGraphicInformation(XmlNode agraphic, PackagePart drawingPart, ExcelPicture picture)
        {
            while (!agraphic.EndData)
            {
                XmlNode node = agraphic.Next();
                // The chart element sits inside a:graphicData.
                if (node.Name == "a:graphicData")
                {
                    // Recursing lets the same loop find c:chart one level down.
                    ReadGraphicInformation(node, drawingPart, picture);
                }
                else if (node.Name == "c:chart")
                {
                    XmlAttribute[] myAttributes = node.Attributes;

                    for (int i = 0; i < myAttributes.Length; i++)
                    {
                        // Read the chart.
                        if (myAttributes[i].Name == "r:id")
                        {
                            // The chart part is found the same way as images, by rewriting .. to
                            // /xl in the relationship target, and the ExcelChart is built from
                            // that part with the picture passed in.
                            Uri chartUri = new Uri(drawingPart.GetRelationship
                                (myAttributes[i].Value).TargetUri.OriginalString.Replace("..", "/xl"), UriKind.Relative);
                            PackagePart part = drawingPart.Package.GetPart(chartUri);
                            picture._Chart = new ExcelChart(picture, part);
                            break;
                        }
                    }
                }
            }
        }
		#endregion
	}
}
