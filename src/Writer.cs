/*
 * Builds a legacy binary (BIFF8) spreadsheet from an ExcelWorkbook and wraps it in a compound file
 * as a single stream named "Workbook". WriteXLS creates a Writer, has WriteWorkbookStream build
 * the record stream in memory, saves it through CompoundFile, then reports the progress still
 * missing up to 100. WriteWorkbookStream first has WriterHelper build the font, format, XF, sheet
 * and shared-string tables. It then writes the workbook globals, then one BOF-to-EOF block per
 * worksheet, and finally pads the result to whole sectors. It shares state with the workbook: it
 * resets workbook.progressing, reports progress as it goes, and prepares the defined names before
 * writing and calls RemovePrintArea on them afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Docs.Excel {
	/// <summary>
	/// BIFF8 形式に書き出します。
	/// </summary>
	internal class Writer {
		/// <summary>
		/// The workbook that is read; its progress counter and defined-name list are also changed
		/// while writing.
		/// </summary>
		private ExcelWorkbook workbook;

		/// <summary>
		/// Writerオブジェクトを初期化
		/// </summary>
		/// <param name="workbook"></param>
		public Writer(ExcelWorkbook workbook) {
			this.workbook = workbook;
		}

		/// <summary>
		/// ブック全体の情報（シート、グローバルデータなど）をBIFF8形式で書き込みます。
		/// メモリストリームにバイト列が格納されます。
		/// </summary>
		public static MemoryStream WriteXLS(ExcelWorkbook workbook) {
			// The compound file holds exactly one stream, so the two arrays below each have one
			// element at matching positions.
			Writer writer = new Writer(workbook);
			CompoundFile compoundFile = new CompoundFile();
			MemoryStream[] streams;
			string[] streamNames;
			MemoryStream result;

            streams = new MemoryStream[] { writer.WriteWorkbookStream() };
            streamNames = new string[] { "Workbook" };
            result = compoundFile.Save(streams, streamNames);

            // Reports the difference between 100 and workbook.progressing, so the progress
            // reported for the whole save ends at 100.
            workbook.OnProgress(100 - workbook.progressing);
            return result;
		}
		#region "Biff Stream 作成"

		/// <summary>
		/// WorkbookStreamを作成して返す。
		/// </summary>
		private MemoryStream WriteWorkbookStream() {
			workbook.progressing = 0;
			ExcelWorksheetCollection wss = workbook._Worksheets;
            ExcelCellFontCollection fonts;
            FormatCollection formats;
            XFCollection xfs;
            BoundSheetCollection boundSheets;
            SST sst;
            BiffEncrypter encrypter;

            // Builds the shared tables that later records refer to by index; the final true
            // selects the binary-format variant of this preparation.
            WriterHelper.PreparingToWrite(workbook, out fonts, out formats, out xfs, out boundSheets, out sst, true);

            if (workbook.defineCellNameList.Count > 0) {
                workbook.defineCellNameList.PreparingToWrite();
            }

            MemoryStream mst = new MemoryStream();
            encrypter = new BiffEncrypter();
            WorkbookWriter w;
            // An empty password means plain output; any other password switches to a writer that
            // encrypts through the encrypter, whose FILEPASS record must be created and RC4
            // initialised before any record is written.
            if (workbook.password == string.Empty) {
                w = new WorkbookWriter(mst);
            } else {
                w = new CryptoWriter(mst, encrypter);
                encrypter.CreateFilePassRecord(workbook.password);
                encrypter.InitRC4(0);
            }

            new BeginOfFile((short)TypeBOF.WorkbookGlobals).WriteTo(w);
            if (workbook.password != string.Empty) {
                // The FILEPASS record follows the globals BOF directly and is written only when a
                // password is set, matching the writer choice above.
                encrypter.filePass.WriteTo(w);
            }
            workbook.Win1.WriteTo(w);
            workbook.DMode.WriteTo(w);
            new CodePage().WriteTo(w);
            FontWriter.Write(w, fonts);
            FormatWriter.WriteTo(w, formats);
            XfWriter.Write(w, xfs);
            workbook.Styles.WriteTo(w);

            //////////外部参照
            if (workbook._3DRefs.CountOfSupBookBlock > 0) {
                workbook._3DRefs.WriteTo(w);
            }

            //////////名前定義
            if (workbook.defineCellNameList.Count > 0) {
                workbook.defineCellNameList.WriteTo(w);
            }
			// The shared string table comes after the named-range records and before the sheet
			// list.
			SSTWriter.Write(w, sst);
            boundSheets.WriteTo(w);
            new EndOfFile().WriteTo(w);

			//ワークシートごとにワークシートストリームを書き出し
            int rowIndex, cellCount;
            long blockStart, offsetBase;
            DBCell dbc;
            ExcelRow[] rs;
            BasicExcelCell c;
            ExcelWorksheet ws;
            // Each sheet gets an equal share of 60 progress units; with 3 sheets that is 20 each.
            // With no sheets the loop never runs, so the infinite quotient goes unused.
            float ProgressIncrease = 60f / wss.Count;
            for (int i = 0; i < wss.Count; i++) {
                rowIndex = 0;
                ws = wss[i];
                // Passes the absolute offset at which this sheet's BOF is about to start, so the
                // sheet's entry in the BOUNDSHEET list written above can point to it.
                boundSheets[i].WriteBOfPos(w, (int)w.BaseStream.Length);
                new BeginOfFile((short)TypeBOF.Worksheet).WriteTo(w);
                ws.Index.WriteTo(w);
                ColumnInfoWriter.Write(w, ws.ColumnWidths);
                ws.Dimension.WriteTo(w);
                //@添付データが存在するなら書き出し
                if (ws.note.Count > 0) {
                    for (int j = 0; j < ws.note.Count; j++) {
						ws.note[j].WriteTo(w);
                    }
                }
                new Setup(ws._ViewOptions.orientation).WriteTo(w);
                if (ws._ProtectedSheet.IsProtected) {
                    ws._ProtectedSheet.WriteTo(w);
                }
                new Window2(ws).WriteTo(w);

                //@枠固定
                if (ws._ViewOptions.Panes.IsFrozenPane) {
                    ws._ViewOptions.Panes.WriteTo(w);
                }

                //@改ページ
                if (ws.VerticalPageBreaks.Count > 0) {
                    PageBreakWriter.Write(w, ws.VerticalPageBreaks);
                }
                if (ws.HorizontalPageBreaks.Count > 0) {
                    PageBreakWriter.Write(w, ws.HorizontalPageBreaks);
                }

                if (ws.Header.HasHeaderFooter) {
                    HeaderFooterWriter.Write(w, ws.Header);
                }
                if (ws.Footer.HasHeaderFooter) {
                    HeaderFooterWriter.Write(w, ws.Footer);
                }
                // Reports 5% of the sheet's share for the header records; with 20 units per sheet
                // that is 1.
                workbook.OnProgress(ProgressIncrease * 0.05f);
                //行とセルを書き出し
                if (ws.DBCells.Count > 0) {
                    // The remaining 95% is split evenly over the row blocks; with 20 units and 4
                    // blocks each block reports 4.75.
                    float blockProgress = (ProgressIncrease - ProgressIncrease * 0.05f) / ws.DBCells.Count;
                    // rowIndex walks this array across all blocks, so the ArrayOffsets lengths of
                    // all DBCells together must not exceed the number of rows, and blocks must be
                    // in row order.
                    rs = ws.Rows.GetRows();
                    for (int j = 0; j < ws.DBCells.Count; j++) {
                        dbc = ws.DBCells[j];
                        blockStart = w.BaseStream.Position;
                        // 20 bytes is one ROW record including its 4-byte header, so the first
                        // cell offset is measured from the start of the second ROW record, as the
                        // BIFF8 DBCELL record expects.
                        offsetBase = blockStart + 20;
                        int count = dbc.ArrayOffsets.Length;
                        for (int k = rowIndex; k < rowIndex + count; k++) {
                            RowWriter.Write(w, rs[k]);
                        }
                        for (int k = 0; k < count; k++) {
                            // Each entry is the distance from the previous base to the start of
                            // this row's cells, so it must fit in 16 bits; the base then moves to
                            // the current row's first cell.
                            dbc.ArrayOffsets[k] = (short)(w.BaseStream.Position - offsetBase);
                            offsetBase = w.BaseStream.Position;
                            BasicExcelCell[] cells = rs[rowIndex++].GetCells();
                            cellCount = cells.Length;
                            for (int cellIndex = 0; cellIndex < cellCount; cellIndex++) {
                                c = cells[cellIndex];
                                // A cell is skipped only when it is both empty and default-styled;
                                // a styled empty cell is still written. The non-short-circuit &
                                // evaluates both properties.
                                if (!(c.Style.IsDefaultStyle & c.IsEmpty)) {
                                    BasicExcelCellWriter.WriteTo(w, c);
                                }
                            }
                        }
                        // The distance from the block's first ROW record to the DBCELL record
                        // written next.
                        dbc.FirstRowOffset = (int)(w.BaseStream.Position - blockStart);
                        // Called with the current position, just before the DBCELL record is
                        // written.
                        w.WritePended((int)w.BaseStream.Position);
                        ws.DBCells[j].WriteTo(w);
                        workbook.OnProgress(blockProgress);
                    }
                } else {
                    workbook.OnProgress(ProgressIncrease - ProgressIncrease * 0.05f);
                }
                //結合セル: the ranges the cells carry, each once.
                wss[i].MergedCells = new MergedExcelCellsCollection();
                foreach (MergedExcelCells range in wss[i]._Rows.GetMergedCellList().Values) {
                    wss[i].MergedCells.AddMergedCells(range);
                }
                if (wss[i].MergedCells.Count > 0) {
                    wss[i].MergedCells.WriteTo(w);
                }
                new EndOfFile().WriteTo(w);
			}
            //@512バイト単位に切り上げ、最低でも4096バイトになるようにサイズを調整
			if (mst.Length % Sector.SECTOR_SIZE != 0L) {
                int sectorCount = ((int)mst.Length / Sector.SECTOR_SIZE);
                mst.SetLength(Sector.SECTOR_SIZE * (sectorCount + 1));
			}
			// A 1000-byte stream would first become 1024 bytes and is then grown to 4096 here.
			if (mst.Length < 0x1000) {
                mst.SetLength(4096);
            }

            // Rewound so that CompoundFile reads the stream from its start.
            mst.Position = 0;

            // Runs even when no names were prepared above.
            workbook.defineCellNameList.RemovePrintArea();
            return mst;
        }
		#endregion
	}
}
