/*
 * Builds default style elements with System.Xml for the spreadsheet styles part: a pattern fill of
 * type none, an 11-point Calibri font in black, and a border with five empty sides. Each method
 * creates its elements in the given document under NAMESPACE_SPREADSHEET_MAIN and returns them
 * unattached, so the caller must append them where they belong.
 */
using System.Xml;

namespace Docs.Excel
{
    class XmlStandartTag
    {
        public static XmlElement XmlStandartParentFill(XmlDocument ParentDocument)
        {
            XmlElement XmlNodePatternFill = ParentDocument.CreateElement("patternFill", UriContentType.NAMESPACE_SPREADSHEET_MAIN);
            // patternType="none" is the value XmlPatternFill reads as code 0.
            XmlNodePatternFill.SetAttribute("patternType", "none");
            return XmlNodePatternFill;
        }

        public static XmlElement XmlStandartFont(XmlDocument ParentDocument)
        {
            XmlElement XmlElementFont = ParentDocument.CreateElement("font", UriContentType.NAMESPACE_SPREADSHEET_MAIN);

            XmlElement XmlNodeTag = ParentDocument.CreateElement("sz", UriContentType.NAMESPACE_SPREADSHEET_MAIN);
            XmlNodeTag.SetAttribute("val", "11");
            XmlElementFont.AppendChild(XmlNodeTag);

            XmlNodeTag = ParentDocument.CreateElement("color", UriContentType.NAMESPACE_SPREADSHEET_MAIN);
            // FF000000 is opaque black in AARRGGBB form, the same text XmlBorder.CreateTagBorder
            // writes for an unset border color.
            XmlNodeTag.SetAttribute("rgb", "FF000000");
            XmlElementFont.AppendChild(XmlNodeTag);

            XmlNodeTag = ParentDocument.CreateElement("name", UriContentType.NAMESPACE_SPREADSHEET_MAIN);
            XmlNodeTag.SetAttribute("val", "Calibri");
            XmlElementFont.AppendChild(XmlNodeTag);

            XmlNodeTag = ParentDocument.CreateElement("family", UriContentType.NAMESPACE_SPREADSHEET_MAIN);
            XmlNodeTag.SetAttribute("val", "2");
            XmlElementFont.AppendChild(XmlNodeTag);

            XmlNodeTag = ParentDocument.CreateElement("charset", UriContentType.NAMESPACE_SPREADSHEET_MAIN);
            XmlNodeTag.SetAttribute("val", "204");
            XmlElementFont.AppendChild(XmlNodeTag);

            return XmlElementFont;
        }

        public static XmlElement XmlStandartBorder(XmlDocument ParentDocument)
        {
            // The five empty children, in left, right, top, bottom, diagonal order, match what
            // XmlBorder.CreateTagBorder writes for a border whose styles are all 0.
            XmlElement XmlElementBorder = ParentDocument.CreateElement("border", UriContentType.NAMESPACE_SPREADSHEET_MAIN);

            XmlElement XmlNodeTag = ParentDocument.CreateElement("left", UriContentType.NAMESPACE_SPREADSHEET_MAIN);
            XmlElementBorder.AppendChild(XmlNodeTag);

            XmlNodeTag = ParentDocument.CreateElement("right", UriContentType.NAMESPACE_SPREADSHEET_MAIN);
            XmlElementBorder.AppendChild(XmlNodeTag);

            XmlNodeTag = ParentDocument.CreateElement("top", UriContentType.NAMESPACE_SPREADSHEET_MAIN);
            XmlElementBorder.AppendChild(XmlNodeTag);

            XmlNodeTag = ParentDocument.CreateElement("bottom", UriContentType.NAMESPACE_SPREADSHEET_MAIN);
            XmlElementBorder.AppendChild(XmlNodeTag);

            XmlNodeTag = ParentDocument.CreateElement("diagonal", UriContentType.NAMESPACE_SPREADSHEET_MAIN);
            XmlElementBorder.AppendChild(XmlNodeTag);

            return XmlElementBorder;
        }
    }
}
