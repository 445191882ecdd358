/*
 * Gathers the fixed strings an Office Open XML package needs: namespace URIs for elements and
 * attributes, relationship type URIs for the .rels parts, and content type strings for
 * [Content_Types].xml. Every member is an internal const string, so the class holds no state and
 * each value is compiled into the code that reads it. Spreadsheet and word-processing values sit
 * side by side in the same class. XmlStandartTag takes NAMESPACE_SPREADSHEET_MAIN from here for
 * every element it builds.
 */
namespace Docs.Excel
{
    /// <summary>
    /// Необходим для того, чтобы хранить Uri всех типов контентов страниц документа и их расширений.
    /// </summary>
    internal class UriContentType
    {
        #region Атрибуты

        /// <summary>
        /// Namespace URIs for prefixed elements and attributes; three of them (O, V and W10) use
        /// the urn: form rather than http:. XML compares namespace names as plain strings, so each
        /// must match the package byte for byte.
        /// </summary>
        internal const string ATTRIBUTE_A                  = @"http://schemas.openxmlformats.org/drawingml/2006/main";
        internal const string ATTRIBUTE_M                  = @"http://schemas.openxmlformats.org/officeDocument/2006/math";
        internal const string ATTRIBUTE_O                  = @"urn:schemas-microsoft-com:office:office";
        internal const string ATTRIBUTE_PIC                = @"http://schemas.openxmlformats.org/drawingml/2006/picture";
        internal const string ATTRIBUTE_R                  = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        internal const string ATTRIBUTE_S1                 = @"http://schemas.openxmlformats.org/schemaLibrary/2006/main";
        internal const string ATTRIBUTE_V                  = @"urn:schemas-microsoft-com:vml";
        internal const string ATTRIBUTE_VE                 = @"http://schemas.openxmlformats.org/markup-compatibility/2006";
        internal const string ATTRIBUTE_W10                = @"urn:schemas-microsoft-com:office:word";
        internal const string ATTRIBUTE_WNE                = @"http://schemas.microsoft.com/office/word/2006/wordml";
        internal const string ATTRIBUTE_WP                 = @"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing";

        #endregion

        #region Relationship

        /// <summary>
        /// Relationship type URIs, stored in the Type attribute of a Relationship entry in a .rels
        /// part; a reader matches the whole string, so each must stay exactly as written. Member
        /// names and targets differ in places: RELATIONSHIP_CHARS points to .../chart and
        /// RELATIONSHIP_WORD_DOCUMENT to .../officeDocument.
        /// </summary>
        internal const string RELATIONSHIP_CHARS          = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/chart";
        internal const string RELATIONSHIP_COMMENTS       = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments";
        internal const string RELATIONSHIP_DRAWING        = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/drawing";
        internal const string RELATIONSHIP_FOOTER         = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/footer";
        internal const string RELATIONSHIP_FOOTNOTES      = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/footnotes";
        internal const string RELATIONSHIP_HEADER         = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/header";
        internal const string RELATIONSHIP_HYPERLINK      = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/hyperlink";
        internal const string RELATIONSHIP_NUMBERING      = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/numbering";
        internal const string RELATIONSHIP_IMAGE          = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/image";
        internal const string RELATIONSHIP_PRINTER_SETTINGS = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/printerSettings";
        internal const string RELATIONSHIP_SETTINGS       = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/settings";
        internal const string RELATIONSHIP_SHARED_STRINGS = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings";
        internal const string RELATIONSHIP_STYLE          = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles";
        internal const string RELATIONSHIP_THEME          = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme";
        internal const string RELATIONSHIP_VML            = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/vmlDrawing";
        internal const string RELATIONSHIP_WORD_DOCUMENT  = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument";
        internal const string RELATIONSHIP_WORKSHEET      = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet";

        /// <summary>
        /// Предоставить возможность определения аттрибутов неймспейса "xmlns"
        /// </summary>
        internal const string NAMESPACE_ATTRIBUTE = @"http://www.w3.org/2000/xmlns/";
        /// <summary>
        /// Default namespaces for spreadsheet workbook and sheet content, spreadsheet drawings,
        /// charts and word-processing content; an element created in any other namespace, even with
        /// the same local name, is a different element to an XML reader.
        /// </summary>
        internal const string NAMESPACE_SPREADSHEET_MAIN       = @"http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        internal const string NAMESPACE_SPREADSHEET_DRAWING    = @"http://schemas.openxmlformats.org/drawingml/2006/spreadsheetDrawing";
        internal const string NAMESPACE_SPREADSHEET_CHART      = @"http://schemas.openxmlformats.org/drawingml/2006/chart";
        internal const string NAMESPACE_WORDPROCESSING_MAIN    = @"http://schemas.openxmlformats.org/wordprocessingml/2006/main";

        #endregion

        #region ContentType

        /// <summary>
        /// Not a MIME type but the namespace URI of the [Content_Types].xml part itself; the
        /// strings that follow are the MIME values that go into its Default and Override entries.
        /// </summary>
        internal const string CONTENT_TYPE                = @"http://schemas.openxmlformats.org/package/2006/content-types";
        internal const string CONTENT_TYPE_CHART          = @"application/vnd.openxmlformats-officedocument.drawingml.chart+xml";
        internal const string CONTENT_TYPE_COMMENTS       = @"application/vnd.openxmlformats-officedocument.spreadsheetml.comments+xml";
        internal const string CONTENT_TYPE_DRAWING        = @"application/vnd.openxmlformats-officedocument.drawing+xml";
        internal const string CONTENT_TYPE_FOOTER         = @"application/vnd.openxmlformats-officedocument.wordprocessingml.footer+xml";
        internal const string CONTENT_TYPE_HEADER         = @"application/vnd.openxmlformats-officedocument.wordprocessingml.header+xml";
        /// <summary>
        /// The only image type in the class, so JPEG is the only image format that can take its
        /// content type from here.
        /// </summary>
        internal const string CONTENT_TYPE_IMAGE_JPEG     = @"image/jpeg";
        internal const string CONTENT_TYPE_NUMBERING      = @"application/vnd.openxmlformats-officedocument.wordprocessingml.numbering+xml";
        /// <summary>
        /// Has no +xml suffix, as does CONTENT_TYPE_VML; both must stay exactly as written.
        /// </summary>
        internal const string CONTENT_TYPE_PRINTER_SETTINGS = @"application/vnd.openxmlformats-officedocument.spreadsheetml.printerSettings";
        /// <summary>
        /// Like CONTENT_TYPE, a namespace URI rather than a MIME type: the namespace of the root
        /// element of a .rels part.
        /// </summary>
        internal const string CONTENT_TYPE_RELATIONSHIP   = @"http://schemas.openxmlformats.org/package/2006/relationships";
        internal const string CONTENT_TYPE_SETTINGS        = @"application/vnd.openxmlformats-officedocument.wordprocessingml.settings+xml";
        internal const string CONTENT_TYPE_SHARED_STRINGS  = @"application/vnd.openxmlformats-officedocument.spreadsheetml.sharedStrings+xml";
        internal const string CONTENT_TYPE_SPREADSHEET_STYLES = @"application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml";
        internal const string CONTENT_TYPE_THEME          = @"application/vnd.openxmlformats-officedocument.theme+xml";
        internal const string CONTENT_TYPE_VML            = @"application/vnd.openxmlformats-officedocument.vmlDrawing";
        internal const string CONTENT_TYPE_WORDPROCESSING_STYLE = @"application/vnd.openxmlformats-officedocument.wordprocessingml.styles+xml";
        internal const string CONTENT_TYPE_WORD_DOCUMENT  = @"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml";
        /// <summary>
        /// Main part type of a workbook; its word-processing counterpart is
        /// CONTENT_TYPE_WORD_DOCUMENT just above.
        /// </summary>
        internal const string CONTENT_TYPE_WORKBOOK       = @"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml";
        internal const string CONTENT_TYPE_WORKSHEET      = @"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml";

        #endregion
    }
}
