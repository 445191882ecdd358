/*
 * Builds an Office Open XML spreadsheet package in memory from an ExcelWorkbook, and optionally
 * encrypts it into a compound file. CreatePackageStream has WriterHelper build the same shared
 * tables as the binary writer, but with the XML variant. It then adds the shared-string part, the
 * styles part and the workbook part with its worksheet parts, links the workbook part to the
 * shared strings and styles, and saves the package. The workbook part must exist before its
 * relationships are added, so CreateWorkbookPart runs before them. When a password is set, the
 * saved bytes are encrypted and stored as the streams "EncryptedPackage" and "EncryptionInfo".
 * Progress adds 10 units for styles and 45 for sheets, and the rest is reported at the end.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace Docs.Excel {
    /// <summary>
    /// XLSX 形式に書き出します。
    /// </summary>
    internal class XLSXWriter {
        private ExcelWorkbook workbook;

        /// <summary>
        /// XLSXWriterオブジェクトを初期化
        /// </summary>
        /// <param name="workbook"></param>
        public XLSXWriter(ExcelWorkbook workbook) {
            this.workbook = workbook;
        }

        /// <summary>
        /// ブック全体の情報（シート、セルのスタイルなど）をXLSXファイル書式に書き込んだストリームを取得します。
        /// </summary>
        public static MemoryStream Write(ExcelWorkbook workbook) {
            XLSXWriter xw = new XLSXWriter(workbook);
            return xw.CreatePackageStream();
        }

        #region "Open XML 作成"
        private MemoryStream CreatePackageStream() {
            workbook.progressing = 0;
            ExcelCellFontCollection fonts;
            FormatCollection formats;
            XFCollection xfs;
            BoundSheetCollection boundSheets;
            SST sst;

            // false selects the XML variant of the table preparation, unlike the binary writer.
            WriterHelper.PreparingToWrite(workbook, out fonts, out formats, out xfs, out boundSheets, out sst, false);

            MemoryStream stm = new MemoryStream();
            Package packageFile = new Package(stm);
            Uri uriWB = new Uri("/xl/workbook.xml", UriKind.Relative); //ワークブックパートを示すURI

            // The shared-string part is created before the workbook part, using the workbook URI
            // as its source; the relationship to it is added further down, once the workbook part
            // exists.
            SSTWriter.Write(packageFile, uriWB, workbook._Options.GetCompressionXLSX(), sst);
            CreateXmlStyleDocument(packageFile, uriWB, fonts, formats, xfs); //スタイルパートの書き出し
            CreateWorkbookPart(boundSheets, packageFile); //ワークブックパートを作成して書き出し
            // A relative target resolves against the workbook part, so it points to the
            // shared-string part beside it in /xl.
            Uri uriST = new Uri("sharedStrings.xml", UriKind.Relative);
            packageFile.GetPart(uriWB).CreateRelationship(uriST, TargetMode.Internal,
            @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/sharedStrings");
            Uri uriStyle = new Uri("styles.xml", UriKind.Relative);
            packageFile.GetPart(uriWB).CreateRelationship(uriStyle, TargetMode.Internal,
            @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/styles");
            packageFile.Save();
            // Rewound so the stream is read from its start, as WriteXLS returns it.
            stm.Position = 0;

            if (workbook.password != string.Empty) {
                // The unencrypted package is replaced by the compound file, so a password changes
                // both the content and the container of the result.
                stm = EncryptPackageStream(stm);
            }

            workbook.OnProgress(100 - workbook.progressing);
            return stm;
        }
        #endregion

        #region "暗号化"
        private MemoryStream EncryptPackageStream(Stream packageStream) {
            PackageEncrypter encrypter = new PackageEncrypter(packageStream);

            // Array elements are evaluated left to right, so encryptionInfo is read only after
            // Encrypt has run.
            MemoryStream[] streams = new MemoryStream[] { encrypter.Encrypt(workbook.password), encrypter.encryptionInfo.GetStream() };
            string[] names = new string[] { "EncryptedPackage", "EncryptionInfo" };
            CompoundFile compoundFile = new CompoundFile();
            return compoundFile.Save(streams, names);
        }
        #endregion
        /// <summary>
        /// ワークブックパートを作成し、xl/worksheets/sheetxx.xmlをパートに追加することでパートを参照する
        /// xl/worksheets/sheetxx.xmlは、XMLファイルパートとして追加されるため、同時にリレーションシップが書き込まれる
        /// </summary>
        internal void CreateWorkbookPart(BoundSheetCollection BoundSheets, Package package) {
            Uri uri = new Uri("/xl/workbook.xml", UriKind.Relative); //ワークブックパートを示すURI
            // The same URI the other parts use as their source; compression follows the workbook
            // options.
            PackagePart part = package.CreatePart(uri, @"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml", workbook._Options.GetCompressionXLSX()); //ワークブックパート
            //w:workbook

            MemoryStream packageputstream = new MemoryStream();
            StreamWriter writer = new StreamWriter(packageputstream, Encoding.UTF8);
            writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\" ?>"
                + " <workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\">"); //workbook要素
            writer.Write(@"<sheets>"); //sheets要素（この中に"sheetX.xml"などが入る）
            Relationship rel;
            // The 45 progress units are shared equally among sheets and are reported inside
            // WorksheetWriter.
            float sheetProgress = 45f / workbook._Worksheets.Count;
            for (int i = 0; i < workbook._Worksheets.Count; i++) {
                //xl/worksheets/*.xmlをパートに追加する
                rel = WorksheetWriter.CreateWorksheetPart(workbook._Worksheets[i], package, uri, workbook._Options.GetCompressionXLSX(), sheetProgress);
                writer.Write("<sheet name=\"" + WriterHelper.XmlValidateString(workbook._Worksheets[i].Name) + "\" ");
                // sheetId is 1-based and follows the collection order, so the first sheet gets 1.
                writer.Write("sheetId=\"" + (i + 1).ToString() + "\" ");
                if (workbook._Worksheets[i].ViewOptions.isHidden) {
                    writer.Write("state=\"hidden\" ");
                }
                writer.Write("r:id=\"" + rel.Id + "\" />"); //sheet要素
            }
            writer.Write(@"</sheets>"); //sheets要素

            if (workbook.imageList.Count > 0) {
                PicturesWriter.Write(workbook.imageList, package);
            }


            //////////名前定義
            if (workbook.defineCellNameList.Count > 0) {
                // Names are prepared only when there are any, yet RemovePrintArea below runs in
                // every case.
                workbook.defineCellNameList.PreparingToWrite();
                writer.Write("<definedNames>");
                CellName cn;
                for (int i = 0; i < workbook.defineCellNameList.Count; i++) {
                    // GetCellName is indexed from 1, so entries 1 to Count are read.
                    cn = workbook.defineCellNameList.GetCellName(i + 1);
                    // A name stored as Print_Area is written as the built-in _xlnm.Print_Area,
                    // scoped to the sheet given by its extern-sheet entry's first sheet index.
                    if (cn.name == "Print_Area") {
                        writer.Write("<definedName name=\"_xlnm.Print_Area\" localSheetId=\""
                            + workbook._3DRefs.GetExternSheet(cn.externSheetInd).IndFirstSheet.ToString() + "\">");
                    } else {
                        writer.Write("<definedName name=\"" + WriterHelper.XmlValidateString(cn.name) + "\">");
                    }
                    // The sheet name is wrapped in apostrophes, with its own apostrophes doubled,
                    // before escaping, so names containing spaces still form a valid reference.
                    writer.Write(cn.GetAreaString(WriterHelper.XmlValidateString("'"
                        + workbook._Worksheets[cn.topLeft.WsheetIndex].Name.Replace("'", "''") + "'")));
                    writer.Write("</definedName>");
                }
                writer.Write("</definedNames>");
            }

            writer.Write("</workbook>"); //workbook要素

            workbook.defineCellNameList.RemovePrintArea();

            writer.Flush(); //バッファをフラッシュ
            // Flush must come first, or text still buffered in the StreamWriter would be lost from
            // the part data.
            part.PartData = packageputstream.ToArray();

            packageputstream.Dispose();
            packageputstream.Close();
            package.CreateRelationship(uri, TargetMode.Internal,
                @"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument");
        }

        /// <summary>
        /// スタイル情報をOpenXMLに書き込んだパートを作成する
        /// </summary>
        private void CreateXmlStyleDocument(Package package, Uri WBookUri, ExcelCellFontCollection FontList, FormatCollection FormatList, XFCollection XfList) {
            Uri uri = new Uri("/xl/styles.xml", UriKind.Relative); //スタイルパートを示すURI
            PackagePart part = package.CreatePart(uri, @"application/vnd.openxmlformats-officedocument.spreadsheetml.styles+xml", workbook._Options.GetCompressionXLSX()); //スタイルパート
            //w:styleSheet

            MemoryStream packageputstream = new MemoryStream();
            StreamWriter writer = new StreamWriter(packageputstream, Encoding.UTF8);
            writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\" ?>"); //XML宣言を追記
            writer.Write(@"<styleSheet xmlns=""http://schemas.openxmlformats.org/spreadsheetml/2006/main"">"); //styleSheet要素
            //ここからスタイル定義を追記

            if (!FormatList.IsOnlyBasicFormat) {
                writer.Write(FormatList.CreateTagNumFmts()); //numFmt要素
            }

            writer.Write(@"<fonts count=""" + FontList.Count.ToString() + @""">"); //fonts要素
            // Fonts are written in the order of Keys, so a font's position in this array is its
            // fontId in the XML.
            short[] keys = FontList.Keys;
            for (int i = 0; i < keys.Length; i++) {
                writer.Write(FontList[keys[i]].CreateTagFont()); //font要素
            }
            writer.Write(@"</fonts>"); //fonts要素

            workbook.OnProgress(1);
            // Fill and border lists are built from the XF list, and their counts are written
            // before their entries.
            XmlFillCollection fills = new XmlFillCollection(XfList);
            writer.Write(@"<fills count=""" + fills.Count.ToString() + @""">"); //fills要素
            for (int i = 0; i < fills.Count; i++) {
                writer.Write(fills[i].CreateFillTag()); //fill要素
            }
            writer.Write(@"</fills>"); //fills要素
            workbook.OnProgress(1);

            XmlBorderCollection borders = new XmlBorderCollection(XfList);
            writer.Write(@"<borders count=""" + borders.Count.ToString() + @""">"); //borders要素
            for (int i = 0; i < borders.Count; i++) {
                writer.Write(borders[i].CreateTagBorder()); //border要素
            }
            writer.Write(@"</borders>"); //borders要素
            workbook.OnProgress(1);

            //既定のセルスタイル書式を1つ
            writer.Write("<cellStyleXfs count=\"1\">"
                +"<xf numFmtId=\"0\" fontId=\"0\" fillId=\"0\" borderId=\"0\" />" 
                + "</cellStyleXfs>"); //cellStyleXfs要素

            // Cell formats are written in list order, so an index into XfList is the style index a
            // cell uses in the XML.
            writer.Write(@"<cellXfs count=""" + XfList.Count.ToString() + @""">"); //cellXfs要素
            for (int i = 0; i < XfList.Count; i++) {
                writer.Write(XfList[i].CreateTagXf()); //xf要素
            }
            writer.Write(@"</cellXfs>"); //cellXfs要素

            writer.Write("</styleSheet>"); //styleSheet要素

            writer.Flush(); //バッファをフラッシュ
            part.PartData = packageputstream.ToArray();

            packageputstream.Dispose();
            packageputstream.Close();
            // Together with the three single-unit reports above, the styles part adds 10 progress
            // units in total.
            workbook.OnProgress(7);
        }
    }
}
