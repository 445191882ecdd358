/*
 * Loads a BIFF8 workbook from a compound-file stream into a new ExcelWorkbook. The public Read
 * methods open the compound file, find its Workbook stream and hand it to ReadWorkbookStream,
 * which walks the records once. The globals substream fills the workbook-wide tables (formats,
 * fonts, XFs, shared strings, sheet list, names), and each worksheet substream then builds one
 * sheet from those tables. After the walk, shared formulas are expanded, formulas are recounted,
 * print areas and hyperlinks are applied, and progress is brought to 100. Once a FILEPASS record
 * is accepted, every later record passes through the same BiffDecrypter.
 */
using System;
using System.IO;
using System.ComponentModel;
using Docs.Services;

namespace Docs.Excel
{
	/// <summary>
	/// XLS reader class.
	/// </summary>
	internal class XLSReader 
	{
		#region Fields

		/// <summary>
		/// This is the workbook being filled. Each static Read creates a new one with its own
		/// reader, so a reader serves a single load.
		/// </summary>
		private ExcelWorkbook targetWB;

		#endregion

		#region Constructor

		/// <summary>
		/// XLS reader default constructor.
		/// </summary>
		/// <param name="workbook">Using worksheet.</param>
		public XLSReader(ExcelWorkbook workbook)
		{
			this.targetWB=workbook;
		}

		#endregion 
		
		#region  Mehods -> Public

        #region Method -> Read

        /// <summary>
        /// Reads with no progress handler; the caller's stream is closed once reading returns.
        /// </summary>
        public static ExcelWorkbook Read(Stream excelStream,string password)
		{
			ExcelWorkbook targetWB=new ExcelWorkbook();
			XLSReader reader=new XLSReader(targetWB);
			
			targetWB.password=password;

			CompoundFile workbook=new CompoundFile(excelStream);

			reader.ReadWorkbookStream(workbook.FindStream("Workbook"));
			
			// Closing happens only after the Workbook stream has been extracted and fully read.
			excelStream.Close();

			return targetWB;
		}

		public static ExcelWorkbook Read(Stream excelStream,string password, ProgressEventHandler readingProgressHandler)
		{
			ExcelWorkbook targetWB=new ExcelWorkbook();
			XLSReader reader=new XLSReader(targetWB);
			
			targetWB.password=password;
			// The handler is attached only for this load and is detached once the workbook stream
			// has been read.
			targetWB.Progress += readingProgressHandler;

			CompoundFile workbook=new CompoundFile(excelStream);

			reader.ReadWorkbookStream(workbook.FindStream("Workbook"));
			targetWB.Progress -= readingProgressHandler;
			excelStream.Close();

			return targetWB;
		}

		#endregion

		#endregion

		#region Methods -> Private

		#region Method -> ReadWorkbookStream

		private void ReadWorkbookStream(MemoryStream workbookStream)
		{
			// The tables are initialised before any record is read because the record handlers
			// below add to them directly.
			targetWB.InitTables();

			CellName refCellName;

			// Until a FILEPASS record is accepted, IsDecrypt stays false and records are used as
			// they were read.
			BiffDecrypter decrypter=new BiffDecrypter();
			bool IsDecrypt=false;

			BeginOfFile mainBof;
			// This is the first stream position at which a progress unit is reported, one
			// ninety-fifth of the stream length; for example, a 9,500-byte stream gives 100.
			float dPart = (float)Convert.ToDecimal(workbookStream.Length) / 95; 
			// A record header is four bytes, so fewer remaining bytes cannot hold another record.
			while(workbookStream.Length - workbookStream.Position >= 4)
			{
				// Outside a substream only BOF records are acted on; any other record read here is
				// passed over.
				GenericBiff biff = new GenericBiff(workbookStream);
				
				if(biff.Id==0x0809)
				{
				
					mainBof=new BeginOfFile(biff);
					
					// 0x0600 marks a BIFF8 substream, and any other version aborts the whole load.
					if(mainBof.Version!=0x0600)
					{
						throw new Exception("Versions below Excel 97/2000 are currently not supported.");
					}

					if(mainBof.Type.Equals(TypeBOF.WorkbookGlobals))
					{
						// The BOF record's id is not EOF, so the loop starts; it ends after the
						// globals EOF record has been read.
						while(biff.Id!=(short)RecordTypes.EOF)
						{
							biff=new GenericBiff(workbookStream);
							if(IsDecrypt==true)
							{
								biff=decrypter.Decrypt(biff);
							}

							switch(biff.Id)
							{
									//FORMAT
								case (short)TypeofRecord.Format:
									Format format=FormatReader.Read(biff);
									targetWB.Formats.AddFormat(format);
									break;

									//XF
								case 0x00E0://RecordType.XF+SpecialRecords.XFBase:
									// XFReader resolves font and format indices immediately, so
									// FONT and FORMAT records must come before the XF records that
									// use them. XFs are appended in record order, which makes
									// their position the index that cell records use.
									XF xf=XFReader.Read(biff,targetWB.Fonts,targetWB.Formats);
									targetWB.XfTable.AddXF(xf);
									break;

									//SST
								case Record.SST:
									
									// The SST reader is given the stream itself, or what the
									// decrypter returns for it, because the table can run past
									// this record.
									targetWB.Sst=SSTReader.ReadSST(biff,IsDecrypt ? decrypter.DecryptContinues(workbookStream) : workbookStream,targetWB.Fonts,targetWB);
									break;

									//STYLE
								case 0x029B://RecordType.Style+SpecialRecords.StyleBase:
									DefinedStyle style=new DefinedStyle(biff);
									targetWB.Styles.AddStyle(style);
									break;

									//SUPBOOK
								case 0x01AE://RecordType.Supbook+SpecialRecords.SupbookBase:
									Supbook supbook=new Supbook(biff);
									targetWB._3DRefs.Add(supbook);
									
									break;

									//FILEPASS
								case (short)RecordTypes.FilePass:
									FilePassRecord FilePass=new FilePassRecord(biff);
									// A new decrypter is built from the record and the caller's
									// password. A failed key check throws ExcelException; on
									// success, every following record is decrypted.
									decrypter=new BiffDecrypter(FilePass,targetWB.password);

									if(decrypter.EncryptionKeyVerification()==true){
									decrypter.InitRC4(0);
									decrypter.Skip(78);
									IsDecrypt=true;
									}
									else
										throw new ExcelException("The password you supplied is not correct.");
									break;

									//FONT
								case 0x0031://RecodType.Font+SpecialRecords.FontBase:
									ExcelCellFont font=FontReader.Read(biff);
									// Fonts are appended in record order so that XF font indices
									// line up with them.
									targetWB.Fonts.AddFont(font,false);
									break;
									
									//Bound Sheet
								case 0x0085://RecordType.BoundSheet+SpecialRecords.BoundSheetBase:
									BoundSheet boundSheet=new BoundSheet(biff);
									// Sheet entries are kept in order, and the n-th worksheet
									// substream later takes the name of the n-th entry.
									targetWB.BoundSheets.AddBoundSheet(boundSheet);
									break;

									//Window1
								case 0x003D://RecordType.Window1+SpecialRecords.Window1Base:
									targetWB.Win1=new Window1(biff);
									break;

									//DateMode
								case 0x0022://RecordType.DateMode+SpecialRecords.DatemodeBase:
									targetWB.DMode=new DateMode(biff);
									break;

									//NameTable
								case 0x0017://RecordType.NameTable+SpecialRecords.NameTableBase:
									ExternSheet extSheet=new ExternSheet(biff);
									targetWB._3DRefs.Add(extSheet);
									break;

									//Location NameTable
								case (short)RecordTypes.NAME:
									refCellName=new CellName(biff,targetWB._3DRefs);

									// Names bound to a sheet are kept unless they have the name
									// tested below; names with a negative sheet index are always
									// kept.
									if(refCellName.worksheetInd>=0)
									{
										// The "Print_Titles" RecordType ignored.
										if(refCellName.name!="_xlnm.Print_Titles")
										{
											targetWB.defineCellNameList.Add(refCellName);
										}
									}
									else
									{
										targetWB.defineCellNameList.Add(refCellName);
									}
									break;
							}

							// Once the stream passes the current threshold, the threshold is
							// raised and one progress unit is reported.
							if (workbookStream.Position >= dPart)
							{
								dPart += dPart;
								targetWB.OnProgress( 1 );
							}
						}
					}	
			
					
					if(mainBof.Type.Equals(TypeBOF.Worksheet))
					{
						// The sheet is named from BoundSheets by position: the first worksheet BOF
						// uses entry 0, the second uses entry 1, and so on.
						ExcelWorksheet Worksheet=targetWB._Worksheets.Add(targetWB.BoundSheets[targetWB._Worksheets.Count].Name);

						// After the Add, Count-1 is the new sheet's entry, and a non-zero type
						// marks the sheet hidden.
						if(targetWB.BoundSheets[targetWB._Worksheets.Count-1].Type!=0)
						{
							Worksheet._ViewOptions.isHidden=true;
						}

						if(IsDecrypt==true)
						{
							// skip 20 bytes
							decrypter.Skip(20);
						}

						// This loop has the same shape as the globals loop: the BOF record's id
						// starts it and the sheet's own EOF ends it.
						while (biff.Id!=(short)RecordTypes.EOF)
						{
							biff=new GenericBiff(workbookStream);
							if(IsDecrypt==true)
							{
								biff=decrypter.Decrypt(biff);
							}

							switch(biff.Id)
							{
									//BOF of a chart in the sheet: its records, up to its own EOF, are the chart's; the sheet goes on after them.
								case 0x0809:

									do
									{
										biff=new GenericBiff(workbookStream);
										if(IsDecrypt==true)
										{
											biff=decrypter.Decrypt(biff);
										}
									}
									while(biff.Id!=(short)RecordTypes.EOF);
									// The inner loop stops on the chart's EOF; clearing the id
									// keeps the outer loop from taking that EOF as the end of the
									// sheet.
									biff.Id=0;
									break;

									//Protect
								case 0x0012://RecordType.Protect+SpecialRecords.ProtectBase:
									
									Protect protectRecord=new Protect(biff);
									Worksheet._ProtectedSheet.IsProtected=protectRecord.protect;
									break;

									//Password
								case 0x0013://RecordType.Password+SpecialRecords.PasswordBase:
							
									Password passwordRecord=new Password(biff);
									Worksheet._ProtectedSheet.SetHashPassword(passwordRecord.hash);
									break;

									//Object Protect
								case 0x0063://RecordType.ObjProtect+SpecialRecords.ObjProtectBase:
									
									byte[] data=biff.Data;
									// A first data byte of 1 clears the Objects permission, and
									// any other value leaves it unchanged; the scenario record
									// below works the same way.
									if(data[0]==1)
									{
										Worksheet._ProtectedSheet.Objects=false;
									}
									break;

									//Scenario Protect
								case 0x00DD://RecordType.ScenarioProtect+SpecialRecords.ScenarioProtectBase:
									
									data=biff.Data;
									if(data[0]==1)
									{
										Worksheet._ProtectedSheet.Scenarios=false;
									}
									break;

									//Feature Header: sheet protection options
								case 0x0867:

									// SetProtection is called only when byte 12 of the record data
									// is 2; other feature headers are ignored.
									if(biff.Data[12]==2)
									{
										Worksheet._ProtectedSheet.SetProtection(biff);
									}
									break;

									//Default Ccol Width
								case 0x0055://RecordType.DefaultColWidth+SpecialRecords.DefaultColWidthBase:
									
									DefColWidth defColWidth=new DefColWidth(biff);
									// The stored width is multiplied by eight, so a record width
									// of 10 gives 80.
									Worksheet.DefaultColumnWidth=(short)(defColWidth.Width*8);
									break;

									//Ccol Info
								case 0x007D://RecordType.ColInfo+SpecialRecords.ColInfoBase:
								
									ColInfo colInfo=new ColInfo(biff);
									// One COLINFO record can cover several columns, so
									// ColumnInfoReader returns a list that is appended to the
									// sheet's widths.
									Worksheet.ColumnWidths.AddRange(ColumnInfoReader.Read(colInfo,Worksheet));
									break;

									//Setup
								case 0x00A1://RecordType.Setup+SpecialRecords.SetupBase:
									Setup SetupRecord=new Setup(biff);
									Worksheet._ViewOptions.orientation=SetupRecord.Orientation;
									break;

									//Index
								case 0x020B://RecordType.Index+SpecialRecords.IndexBase:
									Index index=new Index(biff);
									Worksheet.Index=index;
									break;

									//Pane
								case 0x0041://RecordType.Pane+SpecialRecords.PaneBase:
									
									Worksheet._ViewOptions.panes=
										new ExcelPanes(Worksheet,biff);
									break;

									//Horizontal Page Break
								case (short)Biff8RecordType.HPAGEBREAK:
									
									Worksheet._HorizontalPageBreaks.AddRange(
										PageBreakReader.ReadHorizontalPageBreaks(biff));
									break;

									//Vertical Page Break
								case (short)Biff8RecordType.VPAGEBREAK:

									
									Worksheet._VerticalPageBreaks.AddRange(
										PageBreakReader.ReadVerticalPageBreaks(biff));
									break;

									//Header
								case (short)TypeofRecord.Header:
									
									if(biff.Length>0)
										Worksheet._Header=new ExcelHeaderFooter(Worksheet,biff);
									break;

									//Footer
								case (short)TypeofRecord.Footer:
									
									if(biff.Length>0)
										Worksheet._Footer=new ExcelHeaderFooter(Worksheet,biff);
									break;

									//Row
								case Record.Row:

									ExcelRow Row=new ExcelRow(biff,Worksheet,targetWB.XfTable);
									// Rows with an index of 64 or more are not stored, and the
									// cell records below apply the same limit to their own row
									// index.
									if(Row.RowIndex < 64)
									{
										Worksheet.Rows.Add(Row);
									}
									break;

									//HyperLink Object
								case 0x01B8://RecordType.HLink+SpecialRecords.HLinkBase:
									
									HyperlinkRecord hyperlink = new HyperlinkRecord(biff);
									Worksheet.HyperlinkList.Add(hyperlink);
									break;

									//HyperLink ToolTip
								case 0x0800:

									HyperlinkToolTip hyperlinkToolTip=new HyperlinkToolTip(biff);
									// The tooltip is written through the Hyperlink object of the
									// cell at the record's first row and column, so that cell must
									// already exist in Rows.
									Worksheet.Rows[hyperlinkToolTip.FirstRow].Cells[hyperlinkToolTip.FirstCol].Hyperlink.Tooltip=hyperlinkToolTip.ToolTip;
									break;

									//BLANK
								case 0x0201://RecordType.Blank+SpecialRecords.BlankBase:
									
									BLANK Blank=new BLANK(biff);
								
									int cfIndBlank=Blank.BasicProperts.XfIndex;
									int rowIndBlank=Blank.BasicProperts.RowIndex;
									int colIndBlank=Blank.BasicProperts.ColumnIndex;

									
									if(rowIndBlank < 64)
									{
										BasicExcelCell BlankCell=new BasicExcelCell(targetWB.XfTable[cfIndBlank],"",Worksheet,rowIndBlank,colIndBlank);
										BlankCell.CellType=TypeOfCells.Blank;
										Worksheet.Rows[rowIndBlank][colIndBlank]=BlankCell;
									}
									break;

									//MulBlank
								case 0x00BE://RecordType.MulBlank+SpecialRecords.MulBlankBase:
									
									MULBLANK MulBlank=new MULBLANK(biff);
									short[] CFInd=MulBlank.XfIndex;

									int FirstCol=MulBlank.FirstCol;
									int LastCol=MulBlank.LastCol;
									int RowIndMul=MulBlank.RowIndex;

									int it=0;
									// XF indices come in the same order as the columns: FirstCol 2
									// and LastCol 4 give three blank cells using CFInd[0],
									// CFInd[1] and CFInd[2].
									for(int jj=FirstCol;jj<=LastCol;jj++)
									{
										BasicExcelCell MulBlankCell=new BasicExcelCell(targetWB.XfTable[CFInd[it]],"",Worksheet,RowIndMul,jj);
										MulBlankCell._CellType=TypeOfCells.Blank;
										Worksheet.Rows[RowIndMul][jj]=MulBlankCell;
										it++;
									}
									break;

									//RK
								case 0x027E:

									RK rkRecord=new RK(biff);
									int cfIndRK=rkRecord.BasicProperts.XfIndex;
									int rowIndRK=rkRecord.BasicProperts.RowIndex;
									int colIndRK=rkRecord.BasicProperts.ColumnIndex;
									object rkValue=rkRecord.Rk.value;

									if(rowIndRK < 64)
									{
										// The cell takes the XF read from the globals stream at
										// the record's index, while its value and type come from
										// the record.
										BasicExcelCell rkCell=new BasicExcelCell(targetWB.XfTable[cfIndRK],rkValue,Worksheet,rowIndRK,colIndRK);
										rkCell._CellType=TypeOfCells.RK;
										Worksheet.Rows[rowIndRK][colIndRK]=rkCell;
									}
									break;
									
									//MulRK
								case 0x00BD://RecordType.MulRK+SpecialRecords.MulRKBase:
									
									MULRK MulRK=new MULRK(biff);
									int MulRowInd=MulRK.RowIndex;
									int itMulRk=0;
								for(int jj=MulRK.FirstCol;jj<=MulRK.LastCol;jj++)
									{
										Int16 XfIndex=MulRK.RkRec[itMulRk].xfIndex;
										object RkNum=MulRK.RkRec[itMulRk].rk.value;
									
										if(MulRowInd < 64)
										{
											BasicExcelCell MulRKBasicCell=
												new BasicExcelCell(targetWB.XfTable[XfIndex],RkNum,Worksheet,MulRowInd,jj);
											MulRKBasicCell._CellType=TypeOfCells.RK;
											Worksheet.Rows[MulRowInd][jj]=MulRKBasicCell;

											itMulRk++;
										}
									}
									break;

									//Number
								case 0x0203://RecordType.DoubleNumeric+SpecialRecords.DoubleNumericBase:
									
									NUMBER NumberBasic=new NUMBER(biff);
									int cfInd=NumberBasic.BasicProperts.XfIndex;
									int rowIndNum=NumberBasic.BasicProperts.RowIndex;
									int colIndNum=NumberBasic.BasicProperts.ColumnIndex;

									object Num=NumberBasic.Num;
									if(rowIndNum < 64)
									{
										BasicExcelCell numberCell=new BasicExcelCell(targetWB.XfTable[cfInd],Num,Worksheet,rowIndNum,colIndNum);
										numberCell._CellType=TypeOfCells.Number;
										Worksheet.Rows[rowIndNum][colIndNum]=numberCell;
									}
									
									break;

									//Formula
								case 0x0006://RecordType.Formula+SpecialRecords.FormulaBase:
									
									// In an encrypted file, the formula reader gets its following
									// string data through the decrypter instead of the raw stream.
									FORMULA Formula=new FORMULA(biff,IsDecrypt ? decrypter.DecryptFormulaString(biff,workbookStream) : workbookStream);
									int cfIndFormul=Formula.BasicProperts.XfIndex;
									int rowIndFul=Formula.BasicProperts.RowIndex;
									int colIndFul=Formula.BasicProperts.ColumnIndex;
									
								
									object Value=Formula.Num;

									if(rowIndFul < 64)
									{
										BasicExcelCell cell=
											new BasicExcelCell(targetWB.XfTable[cfIndFormul],Value,Worksheet,rowIndFul,colIndFul);
										// The parsed token data is kept in RPN, and the record's
										// Num becomes the cell value.
										cell.RPN=Formula.FormulaData;
										cell.CellType=TypeOfCells.Formula;
										Worksheet.Rows[rowIndFul][colIndFul]=cell;
									}

									break;

									//ShrFmla
								case 0x04BC://RecordType.SharedFormula+SpecialRecords.SharedFormulaBase:

									
									SHRFMLA shrFormul=new SHRFMLA(biff);
									// Shared formulas are collected here and expanded into their
									// cells only after every sheet has been read.
									Worksheet.ShrFmlaList.Add(shrFormul);
									break;

									//Label SST started
								case 0x00FD://RecordType

									LABELSST lbl=new LABELSST(biff,targetWB.Sst);
									int cfIndLabelSST=lbl.BasicProperts.XfIndex;
									int rowIndLabelSST=lbl.BasicProperts.RowIndex;
									int colIndLabelSST=lbl.BasicProperts.ColumnIndex;
									object emptyValue="";

									if(rowIndLabelSST < 64)
									{
										BasicExcelCell cellLabel=new BasicExcelCell(targetWB.XfTable[cfIndLabelSST],emptyValue,Worksheet,rowIndLabelSST,colIndLabelSST);

										// The text comes from the shared string table read in the
										// globals stream. A plain entry becomes the value, and a
										// rich entry becomes a RichTextString bound to the cell.
										if(targetWB.Sst.RichStringList[lbl.IndSST].IsRichString==false)
										{
											cellLabel._Value=targetWB.Sst.RichStringList[lbl.IndSST].ToString();
										}
										else
										{
											cellLabel.RichString=new RichTextString(
												targetWB.Sst.RichStringList[lbl.IndSST].RichString,cellLabel);
										}
										cellLabel.CellType=TypeOfCells.LabelSST;
										Worksheet.Rows[rowIndLabelSST][colIndLabelSST]=cellLabel;

									}
									break;

									//BOOLERR
								case 0x0205://RecordType.BoolErr+SpecialRecords.BoolErrBase:
									
									BOOLERR boolErr=new BOOLERR(biff);
									int cfIndBool=boolErr.BasicPropers.XfIndex;
									int rowIndBool=boolErr.BasicPropers.RowIndex;
									int colIndBool=boolErr.BasicPropers.ColumnIndex;
									object Val=boolErr.BoolError;

									if(rowIndBool < 64)
									{
										BasicExcelCell cellBool =
											new BasicExcelCell(targetWB.XfTable[cfIndBool],Val,Worksheet,rowIndBool,colIndBool);
										cellBool.CellType=TypeOfCells.BoolErr;
										Worksheet.Rows[rowIndBool][colIndBool]=cellBool;
									}

									break;

									//Merger Cells
								case (short)BiffIdRecords.MERGEDCELLS:
									
									MergedExcelCellsCollection mergeRef=new MergedExcelCellsCollection(biff);

									for(int iteration=0;iteration<mergeRef.Count;iteration++)
									{
										new ExcelCellAddress(mergeRef[iteration].FirstRow,mergeRef[iteration].FirstColumn,Worksheet.WorksheetNumber);
										new ExcelCellAddress(mergeRef[iteration].LastRow,mergeRef[iteration].LastColumn,Worksheet.WorksheetNumber);

										// Each merged range is flagged through the sheet's range
										// indexer, from its first row and column to its last row
										// and column.
										Worksheet.Cells[mergeRef[iteration].FirstRow,mergeRef[iteration].FirstColumn,mergeRef[iteration].LastRow,mergeRef[iteration].LastColumn].IsMerged=true;
										
									}

									break;

									//Window2
								case 0x023E://RecordType.Window2+SpecialRecords.Window2Base:
									
									Window2 window2=new Window2(biff);
									Worksheet._ViewOptions.SetViewOptions(window2);
									// Bit 9 of the options marks the selected sheet. For example,
									// options 0x06B6 have it set, so the sheet just added
									// (Count-1) becomes active.
									if(((window2.option&0x0200)>>9)==1)
									{
										targetWB._Options.ActiveWorksheet=targetWB._Worksheets.Count-1;
									}
									break;

							}

							if (workbookStream.Position >= dPart)
							{
								dPart += dPart;
								targetWB.OnProgress( 1 );
							}
						}
						// Reading stops after the third worksheet: the break leaves the record
						// loop, so later substreams are not read.
						if (targetWB._Worksheets.Count == 3)
							break;
					}
				}
			}
			//Replace RefN to Ref(A1) in ShrFmla cells

			for(int ii=0;ii<targetWB._Worksheets.Count;ii++)
			{
				// Every cell in each shared formula's rectangle gets its own token data, which
				// FormulaParser rewrites from the shared formula for that cell's row and column.
				for(Int16 jj=0;jj<targetWB._Worksheets[ii].ShrFmlaList.Count;jj++)
				{
					SHRFMLA shrFmla=targetWB._Worksheets[ii].ShrFmlaList[jj];
					for(int row=shrFmla.FirstRow;row<=shrFmla.LastRow;row++)
					{
						for(Int16 col=shrFmla.FirstCol;col<=shrFmla.LastCol;col++)
						{
							targetWB._Worksheets[ii].Rows[row].Cells[col].RPN=
								FormulaParser.ReplaceRefNToRef(row,col,shrFmla);
						}
					}
				}
			}
			// The recount runs after shared formulas are expanded, so it sees each cell's final
			// token data.
			targetWB.RecountFormulas();
			targetWB.OnProgress(3 );

			for(int ii=0 ; ii<targetWB.defineCellNameList.Count ; ii++)
			{
				// The name list is read with 1-based positions, so ii+1 walks entries 1 to Count.
				refCellName=targetWB.defineCellNameList.GetCellName(ii+1);
				if(refCellName.name=="Print_Area")
				{
					// The print area is created on the sheet given by the name's top-left cell and
					// spans to its bottom-right cell.
					targetWB._Worksheets[refCellName.topLeft.WsheetIndex]._ViewOptions.printArea.CreatePrintArea(refCellName.topLeft, refCellName.bottomRight);
				}
			}
			targetWB.defineCellNameList.RemovePrintArea();

			//HyperLink
			for(int i=0;i<targetWB._Worksheets.Count;i++)
			{
				foreach (HyperlinkRecord hlink in targetWB._Worksheets[i].HyperlinkList)
				{
					if (hlink.FirstRow>=64)
						break;
					// When the record has a text mark but no link, the mark is used as the link;
					// otherwise the record's link is used.
					if(hlink.Options.HasNoLink==true && hlink.Options.HasTextMark==true)
						targetWB._Worksheets[i].Rows[hlink.FirstRow].Cells[hlink.FirstCol].Hyperlink.Link=hlink.TextMark;
					else
						targetWB._Worksheets[i].Rows[hlink.FirstRow].Cells[hlink.FirstCol].Hyperlink.Link=hlink.Link;

					// The description is set through the Description property only on a cell with
					// no value; otherwise it goes straight into the _Description field.
					if(targetWB._Worksheets[i].Rows[hlink.FirstRow].Cells[hlink.FirstCol].Value==null)
						targetWB._Worksheets[i].Rows[hlink.FirstRow].Cells[hlink.FirstCol].Hyperlink.Description=hlink.Description;
					else targetWB._Worksheets[i].Rows[hlink.FirstRow].Cells[hlink.FirstCol].Hyperlink._Description=hlink.Description;
				}
			}
			targetWB.OnProgress( 2 );
			// Reports whatever remains to make the total 100, based on the workbook's progressing
			// count.
			targetWB.OnProgress(100 - targetWB.progressing);
			// The shared string table is dropped once every label cell has copied its text.
			targetWB.Sst=null;
			//Close stream.
			workbookStream.Close();
		}

		#endregion

		#endregion
	}
}
