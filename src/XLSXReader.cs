using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Data;

using Docs.Services;

namespace Docs.Excel
{
	/// <summary>
	/// This is a class that reads data from the xlsx-files. It has some methods to do all work.
	/// </summary>
	internal class XLSXReader
	{		
		// A link for the object.
		private ExcelWorkbook targetWB;		
		/// <summary>
		/// Create a new XLSXReader that puts read information in defined link.
		/// </summary>
		/// <param name="workbook">An element that need to fill information.</param>
		public XLSXReader(ExcelWorkbook workbook)
		{
			targetWB = workbook;
		}
		/// <summary>
		/// Method that reads information at a stream.
		/// </summary>
		/// <param name="ExcelStream">An Excel Stream.</param>
		public static ExcelWorkbook Read(System.IO.Stream ExcelStream)
		{	
			//Create new xlsx document and fill it therefrom Excel Stream
			Package xlsxPackage = new Package(ExcelStream);
			// The package must be extracted before any part lookup in ReadXLSXDocument.
			xlsxPackage.Extract();			
			//Create new excel workbook and new xlsx reader.
			ExcelWorkbook excelWorkbook = new ExcelWorkbook();
			XLSXReader excelXLSXreader = new XLSXReader(excelWorkbook);
			
			// Loading progress starts at 2. Later steps add to it, and ReadWorkbook reports
			// whatever remains to reach 100.
			excelWorkbook.OnProgress(2);
			//Filling info in Excel Workbook
			excelXLSXreader.ReadXLSXDocument(xlsxPackage);
			return excelWorkbook;
		}

		/// <summary>
		/// Method that reads information at a stream.
		/// </summary>
		/// <param name="ExcelStream">An Excel Stream.</param>
		public static ExcelWorkbook Read(System.IO.Stream ExcelStream, ProgressEventHandler readingProgressHandler)
		{
			//Create new xlsx document and fill it therefrom Excel Stream
			Package xlsxPackage = new Package(ExcelStream);
			xlsxPackage.Extract();
			//Create new excel workbook and new xlsx reader.
			ExcelWorkbook excelWorkbook = new ExcelWorkbook();
			XLSXReader excelXLSXreader = new XLSXReader(excelWorkbook);

			// The handler is attached only for this load and detached once the read returns
			// normally.
			excelWorkbook.Progress += readingProgressHandler;

			excelWorkbook.OnProgress(2);
			//Filling info in Excel Workbook
			excelXLSXreader.ReadXLSXDocument(xlsxPackage);
			
			excelWorkbook.Progress -= readingProgressHandler;
			return excelWorkbook;
		}
		
		
		/// <summary>
		/// Method that reads information at a stream.
		/// </summary>
		/// <param name="ExcelStream">An Excel Stream.</param>
		public static ExcelWorkbook Read(System.IO.Stream ExcelStream, string password)
		{
			// A null password is not equal to string.Empty, so it takes the decrypt path. Only an
			// empty string reads the stream as an unencrypted package.
			if (password != string.Empty)
			{
				// An encrypted workbook is a compound file holding the "EncryptionInfo" and
				// "EncryptedPackage" streams. The decrypted package is then read like an ordinary
				// one.
				CompoundFile compoundFile = new CompoundFile(ExcelStream);
				//find encryption streams
				Stream encryptedInfo = compoundFile.FindStream("EncryptionInfo");
				Stream encryptedPackage = compoundFile.FindStream("EncryptedPackage");

				PackageDecrypter decrypter = new PackageDecrypter(encryptedInfo, encryptedPackage);
				//decrypt
				ExcelWorkbook workbook = Read(decrypter.Decrypt(password));
				// The password is stored on the workbook only after a successful read.
				workbook.password = password;
				return workbook;
			}
			else
				return Read(ExcelStream);
		}

		/// <summary>
		/// Method that reads information at a stream.
		/// </summary>
		/// <param name="ExcelStream">An Excel Stream.</param>
		public static ExcelWorkbook Read(System.IO.Stream ExcelStream, string password, ProgressEventHandler readingProgressHandler)
		{
			if (password != string.Empty)
			{
				CompoundFile compoundFile = new CompoundFile(ExcelStream);
				//find encryption streams
				Stream encryptedInfo = compoundFile.FindStream("EncryptionInfo");
				Stream encryptedPackage = compoundFile.FindStream("EncryptedPackage");

				PackageDecrypter decrypter = new PackageDecrypter(encryptedInfo, encryptedPackage);
				//decrypt
				ExcelWorkbook workbook = Read(decrypter.Decrypt(password), readingProgressHandler);
				workbook.password = password;
				return workbook;
			}
			else
				return Read(ExcelStream, readingProgressHandler);
		}


		/// <summary>
		/// Fill target Excel Workbook by information that is in xlsx document.
		/// </summary>
		/// <param name="XLSXDocument">The XLSXDocument with information that need to read.</param>
		private void ReadXLSXDocument(Package XLSXDocument)
		{
			// Simple part URI.
			Uri xlsxWorkbookPartUri = new Uri("/xl/workbook.xml", UriKind.Relative);
			Uri xlsxPartUri = new Uri("/xl/sharedStrings.xml", UriKind.Relative);
						
			// Read Shared String Table.
			if (XLSXDocument.HasPackagePart(xlsxPartUri))
				SSTReader.ReadSST(XLSXDocument.GetPart(xlsxPartUri), targetWB);
			else
			{
				// With no shared strings part the table is left empty, and progress is still
				// advanced by 19 so the totals stay comparable.
				targetWB.Sst = new SST(targetWB);
				targetWB.OnProgress(19);
			}

			//read theme
			xlsxPartUri = new Uri("/xl/theme/theme1.xml", UriKind.Relative);
			if (XLSXDocument.HasPackagePart(xlsxPartUri))
			{
				ReadThemeXmlDocument(XLSXDocument.GetPart(xlsxPartUri));
			}
			
			// Work with styles.
			xlsxPartUri = new Uri("/xl/styles.xml", UriKind.Relative);
			// The styles part and the workbook part are both required; a package without either
			// fails here.
			if (!XLSXDocument.HasPackagePart(xlsxPartUri))
				throw new ExcelException("Not found styles part.");
			//At stylePart PackagePart fill styles information.
			ReadStyleXmlDocument(XLSXDocument.GetPart(xlsxPartUri));
							
			// Work with workbook.
			if (!XLSXDocument.HasPackagePart(xlsxWorkbookPartUri))
				throw new ExcelException("Not found workbook part.");
			//At workbook PackagePart fill workbook information.
			ReadWorkbook(XLSXDocument.GetPart(xlsxWorkbookPartUri));
		}
				
		//Fill some information at target Excel Workbook that is in a workbook part of the xlsx document.
		private void ReadWorkbook(PackagePart workbookPart)
		{
			//simple declarations
			XmlNode topNode;			
			
			//read workbook xml
			XmlNode buffer = new XmlNode(ReaderHelper.GetChars(workbookPart.PartData));
			
			while (!buffer.EndData)
			{
				// Only the first "workbook" node is read; anything after it is ignored.
				topNode = buffer.Next();
				if (topNode.Name == "workbook")
				{
					ReadWorkbook(topNode, workbookPart);
					break;
				}
			}
			
			//set formula tokens for the cells of shared formulas
			SHRFMLA shrFmla;
			int rows;
			int cols;
			// This runs after every sheet is loaded, because each cell of a shared formula range
			// needs its row already in place. For example, range B2:C3 gives rows = 1 and cols =
			// 1, so four cells get tokens shifted by their offset (r, c) from the range's top-left
			// cell.
			for (int sheetIndex = 0; sheetIndex < targetWB._Worksheets.Count; sheetIndex++)
			{
				for (short ii = 0; ii < targetWB._Worksheets[sheetIndex].ShrFmlaList.Count; ii++)
				{
					shrFmla = targetWB._Worksheets[sheetIndex].ShrFmlaList[ii];
					rows = shrFmla.LastRow - shrFmla.FirstRow;
					cols = shrFmla.LastCol - shrFmla.FirstCol;
					for (int r = 0; r <= rows; r++)
					{
						for (byte c = 0; c <= cols; c++)
						{
							try
							{
								targetWB._Worksheets[sheetIndex].Rows[shrFmla.FirstRow + r][shrFmla.FirstCol + c]._RPN = FormulaParser.GetValidRPN(r, c, targetWB._Worksheets[sheetIndex], shrFmla);
							}
							catch
							{
								// If the tokens cannot be built for a cell, its formula is dropped
								// and the cell falls back to its cached value.
								targetWB._Worksheets[sheetIndex].Rows[shrFmla.FirstRow + r][shrFmla.FirstCol + c]._RPN = null;
								targetWB._Worksheets[sheetIndex].Rows[shrFmla.FirstRow + r][shrFmla.FirstCol + c].Value = targetWB._Worksheets[sheetIndex].Rows[shrFmla.FirstRow + r][shrFmla.FirstCol + c]._Value;
							}
							
						}
					}
				}
			}
		
			targetWB.RecountFormulas();
			// Reports the remainder so the total reaches 100, whatever the earlier steps added up
			// to.
			targetWB.OnProgress(100 - targetWB.progressing);
		}
				
		//Fill some information at target Excel Workbook that is in a workbook node of the workbook xml document.
		private void ReadWorkbook(XmlNode workbookNode, PackagePart workbookPart)
		{
			// Simple declarations
			XmlNode innerNode;			
			List<Relationship> sheetRelationships = new List<Relationship>();
			
			//Read a part of workbook
			while (!workbookNode.EndData)
			{
				// read buffer
				innerNode = workbookNode.Next();
				//Find a node with worksheet's information
				if (innerNode.Name == "sheets")
				{
					// The relationships come back in the same order as the worksheets added to
					// _Worksheets. The sheet loop below relies on index i matching both lists.
					sheetRelationships = ReadWorksheetDefinition(innerNode, workbookPart);
					
				}
				//Find a node with cell's names information
				else if (innerNode.Name == "definedNames")
				{
					ReadDefinedCellNames(innerNode);
				}

			}

			targetWB.OnProgress(1F);
			//Fill all worksheets.
			Uri worksheetSimpleUri;
			// The sheets share 57 percent of progress; with three sheets each gets 19. With no
			// sheets the division gives Infinity, but the loop never runs, so the value is never
			// used.
			float sheetPercent = 57F / sheetRelationships.Count;
			for (int i = 0; i < sheetRelationships.Count; i++)
			{				
				//get uri
				worksheetSimpleUri = new Uri((sheetRelationships[i].TargetUri.OriginalString.StartsWith("/")
					? "" : "/xl/") + sheetRelationships[i].TargetUri.OriginalString, UriKind.Relative);
				// A target such as "worksheets/sheet1.xml" becomes "/xl/worksheets/sheet1.xml"; an
				// absolute one such as "/xl/worksheets/sheet1.xml" is kept. A missing part aborts
				// the whole load.
				if (!workbookPart.Package.HasPackagePart(worksheetSimpleUri))
					throw new ExcelException("Not found" + worksheetSimpleUri + " part.");
				//read worksheet xml document
				ReadWorksheetXmlDocument(targetWB._Worksheets[i],
					workbookPart.Package.GetPart(worksheetSimpleUri), sheetPercent);
			}
		}
		
		// Read worksheet definition.
		private List<Relationship> ReadWorksheetDefinition(XmlNode sheetsNode, PackagePart workbookPart)
		{			
			List<Relationship> sheetRelationship = new List<Relationship>();
			while (!sheetsNode.EndData)
			{
				// read buffer
				XmlNode sheetNode = sheetsNode.Next();

				//find a definition of sheet
				if (sheetNode.Name == "sheet")
				{
					XmlAttribute[] attributes = sheetNode.Attributes;
					// go though all attributes of node
					for (int ii = 0; ii < attributes.Length; ii++)
					{
						//read a name of worksheet from node's attribute
						if (attributes[ii].Name == "name")
						{
							// A worksheet is created for each "name" attribute. The "state" branch
							// below marks the last one created, so it assumes "name" comes before
							// "state" in the node.
							targetWB._Worksheets.Add(attributes[ii].Value);
						}
						//read state type of worksheet (hidden or visible)
						else if (attributes[ii].Name == "state")
						{
							if(attributes[ii].Value == "hidden" || attributes[ii].Value == "veryHidden")
								targetWB._Worksheets[targetWB._Worksheets.Count - 1].ViewOptions.isHidden = true;
						}
						//read Id with is using by other nodes for getting link to it.
						else if (attributes[ii].Name == "r:id")
						{
							sheetRelationship.Add(workbookPart.GetRelationship(attributes[ii].Value));
						}
					}
				}
				// Reading stops once three sheet relationships are collected, so at most three
				// sheets are loaded.
				if (sheetRelationship.Count >= 3)
					break;
			}
						
			return sheetRelationship;
		}
		
		// Read some information about defined cell names (for example "_xlnm.Print_Area", "_xlnm.Print_Titles", "blah blah blah"),
		// what is using in formulas.
		private void ReadDefinedCellNames(XmlNode definedNamesNode)
		{
			// The name is reset after every entry, including skipped ones, so an entry with no
			// "name" attribute never reuses the previous one's name.
			string definedName = string.Empty;
			
			//parse definedNames node 
			while (!definedNamesNode.EndData)
			{
				//get next top node
				XmlNode definedNameNode = definedNamesNode.Next();
				//find a title of defined name
				if (definedNameNode.Name == "definedName")
				{
					XmlAttribute[] attributes = definedNameNode.Attributes;
					for (int ii = 0; ii < attributes.Length; ii++)
					{
						if (attributes[ii].Name == "name")
							definedName = attributes[ii].Value;
					}
					//check possible errors with
					if (definedNameNode.text == "#REF!" || definedNameNode.text == "#N/A" || definedName == string.Empty)
					{
						definedName = string.Empty;
						continue;
					}
					ExcelCellAddress[] rangeBounds;
					//parse node's text in cell address
					try
					{
						// Any parse or lookup failure skips only this name; the rest are still
						// read.
						rangeBounds = ParseExcelCellAddress(definedNameNode);
						// Targetspecific if, print area doesn't set in common way
						if (definedName == "_xlnm.Print_Area") 
							targetWB._Worksheets[rangeBounds[0].WsheetIndex]._ViewOptions.printArea.CreatePrintArea(rangeBounds[0], rangeBounds[1]);
						else
							targetWB.defineCellNameList.Add(new CellName(definedName, rangeBounds[0], rangeBounds[1]));
					}
					catch
					{
						definedName = string.Empty;
						continue;
					}
					definedName = string.Empty;
				}
			}
		}
		
		// Read and parse a string with defined cell names at array of ExcelCellAddress.
		private ExcelCellAddress[] ParseExcelCellAddress (XmlNode definedNameNode)
		{
			// Define text.
			string definedNameText = definedNameNode.text;
		
			// Parse defined name at array of ExcelCellAddress
			string[] address = definedNameText.Split('!');
			// For "'Sheet 1'!$A$1:$B$5" this gives sheet "Sheet 1" and range "A1:B5", and
			// "'Bob''s'" gives "Bob's". Text without '!' throws here, and the caller catches it.
			address[0] = address[0].Trim('\'').Replace("''", "'");
			string rangeText = address[1].Replace("$", "");
			
			string[] cellRange = rangeText.Split(':');
		
			
			ExcelCellAddress firstCell;
			ExcelCellAddress lastCell;
			
			firstCell = ExcelCellCollection.GetSimpleIndex(cellRange[0], targetWB._Worksheets[address[0]].WorksheetNumber);
		

			// A single-cell reference such as "$C$3" uses the same address for both ends.
			if (cellRange.Length == 2)
				lastCell = ExcelCellCollection.GetSimpleIndex(cellRange[1], targetWB._Worksheets[address[0]].WorksheetNumber);
			else
				lastCell = firstCell;

			ExcelCellAddress[] result = { firstCell, lastCell };
			return result;
		}		
		
		//Fill some information at target Excel Workbook that is in a theme part of the xlsx document.
		private void ReadThemeXmlDocument(PackagePart themePart)
		{
			//Simple declarations
			XmlNode topNode;			

			//Get bytes of xml-file
			char[] characters = ReaderHelper.GetChars(themePart.PartData);
			XmlNode buffer = new XmlNode(characters);			

			//Read part of xml-file.
			while (!buffer.EndData)
			{
				topNode = buffer.Next();
				if (topNode.Name == "a:theme")
				{
					ReadTheme(topNode);
					break;
				}
			}		
		}
		
		//Read a theme of xlsx workbook.
		private void ReadTheme(XmlNode themeNode)
		{
			//Simple declarations
			XmlNode innerNode;
			
			//Read a part of xml-file.
			while (!themeNode.EndData)
			{
				innerNode = themeNode.Next();
				if (innerNode.Name == "a:themeElements")
				{
					ReadThemeElements(innerNode);
					break;
				}
			}		
		}
		
		//Read a theme elements of xlsx workbook.
		private void ReadThemeElements(XmlNode themeElementsNode)
		{
			//Simple declarations
			XmlNode innerNode;
			
			//Read a part of xml-file.
			while (!themeElementsNode.EndData)
			{
				innerNode = themeElementsNode.Next();
				if (innerNode.Name == "a:clrScheme")
				{
					ReadClrScheme(innerNode);
				}
			}		
		}
		
		//Read a theme color scheme elements of xlsx workbook.
		private void ReadClrScheme(XmlNode clrSchemeNode)
		{
			//Simple declarations
			XmlNode innerNode;
			
			//Read a part of xml-file.
			while (!clrSchemeNode.EndData)
			{
				innerNode = clrSchemeNode.Next();
				// Each entry of the scheme holds its colour as a child, read by ReadAccent.
				switch (innerNode.Name)
				{
					case "a:dk2":
						ReadAccent(3, innerNode);
						break;
					case "a:lt2":
						ReadAccent(2, innerNode);
						break;
					case "a:accent1":
						ReadAccent(4, innerNode);
						break;
					case "a:accent2":
						ReadAccent(5, innerNode);
						break;
					case "a:accent3":
						ReadAccent(6, innerNode);
						break;
					case "a:accent4":
						ReadAccent(7, innerNode);
						break;
					case "a:accent5":
						ReadAccent(8, innerNode);
						break;
					case "a:accent6":
						ReadAccent(9, innerNode);
						break;
					default:
						break;
				}	
				
			}		

		}
		//Read a theme color scheme for accent.
		private void ReadAccent(short colorIndex, XmlNode accentNode)
		{
			//Simple declarations
			XmlNode innerNode;
			
			//Read a part of xml-file.
			while (!accentNode.EndData)
			{
				innerNode = accentNode.Next();
				if (innerNode.Name == "a:srgbClr")
				{
					// Only the first attribute is read, whatever its name, and it is parsed as a
					// hexadecimal number. For example "1F497D" becomes 0x1F497D, made opaque.
					Color color = System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(
						System.Convert.ToInt32(innerNode.Attributes[0].Value, 16)));
					// This replaces the colour in ColorPalette itself, not in targetWB.
					ColorPalette.ReplaceThemeColor(colorIndex, color);
				}
				
			}		
		}
		
		//Fill all Worksheets with information that is in a style part of the xlsx document.
		private void ReadStyleXmlDocument(PackagePart stylePart)
		{
			// Simple declarations.			
			XmlNode topNode;		
			
			// Get bytes of xml-file
			char[] characters = ReaderHelper.GetChars(stylePart.PartData);
			// Buffer that contains array of characters.
			XmlNode buffer = new XmlNode(characters);
			
			//Read part of xml-file.
			while (!buffer.EndData)
			{
				// Get new node.
				topNode = buffer.Next();
				// Check the name of the node.
				if (topNode.Name == "styleSheet")
				{
					//Fill a style information of xlsx document.
					ReadStyleSheet(topNode);					
					break;
				}
			}
		}
				
		// Fill a style information of xlsx document.
		private void ReadStyleSheet(XmlNode styleSheetNode)
		{
			// Simple declaration.
			XmlNode innerNode;
			//border table, fonts is in reader
			XmlBorderCollection borderTable = new XmlBorderCollection();
			//fill table
			XmlFillCollection fillTable = new XmlFillCollection();
			//cellstyle
			XmlCellStyleXFCollection templateXfTable=new XmlCellStyleXFCollection();

			// Read a part of xml-file.
			while (!styleSheetNode.EndData)
			{
				// Get new node.
				innerNode = styleSheetNode.Next();
				// Check the name of the node.
				switch (innerNode.Name)
				{
					case "numFmts":
						FormatReader.Read(innerNode, targetWB.Formats);
						// The style steps together add 7 to progress.
						targetWB.OnProgress(1);
						break;
					case "fonts":
						FontReader.Read(innerNode, targetWB.Fonts);
						targetWB.OnProgress(2);
						break;
					//read borders
					case "borders":
						// Borders and fills are only needed to resolve the xf records, so they
						// stay local to this method. The style sheet is expected to list borders
						// and fills before cellStyleXfs and cellXfs; otherwise those use the empty
						// tables created above.
						borderTable = new XmlBorderCollection(innerNode);
						targetWB.OnProgress(2);
						break;
					//read fills
					case "fills":						
							fillTable = new XmlFillCollection(innerNode);
						targetWB.OnProgress(2);
						break;
					case "cellStyleXfs":
						templateXfTable = new XmlCellStyleXFCollection(innerNode,targetWB.Fonts, targetWB.Formats, borderTable, fillTable);
						break;
					case "cellXfs":
						targetWB.XfTable.AddRange(XFReader.Read(innerNode, targetWB.Fonts, targetWB.Formats, borderTable, fillTable,targetWB));
						break;
				}
			}
			// This runs after the whole style sheet is read, so it overrides whatever cellXfs
			// placed at index 15. It requires XfTable to hold at least 16 entries.
			targetWB.XfTable[15] = templateXfTable[0];//reset for index=15
		}
		
		// Fill worksheet that have a worksheetPart by information.
		private void ReadWorksheetXmlDocument(ExcelWorksheet worksheet, PackagePart worksheetPart, float sheetPercent)
		{
			//simple declarations
			XmlNode worksheetNode;
			
			// Create a buffer.
			char[] characters = ReaderHelper.GetChars(worksheetPart.PartData);
			XmlNode buffer = new XmlNode(characters);	
			
			// Try find some information in worksheetPart
			while (!buffer.EndData)
			{
				worksheetNode = buffer.Next();
				if (worksheetNode.Name == "worksheet")
				{
					// Every "worksheet" node is read, not just the first.
					ReadWorksheet(worksheetNode, worksheet, worksheetPart);
				}
			}
			List<Relationship> relationshipList = worksheetPart.GetRelationshipList();
			
			// Only the first comments relationship is used. Its part is stored as raw bytes on the
			// worksheet, not parsed here.
			for (int i = 0; i < relationshipList.Count; i++)
			{
				//find comments document
				if (relationshipList[i].RelationshipType == "http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments")
				{
					ReadCommentsXmlDocument(worksheet, relationshipList[i]);
					//comments was found - dismiss other cycles
					break;
				}
			}	

			
			// Each sheet reports only 15 percent of its share; the final top-up in ReadWorkbook
			// covers the rest.
			targetWB.OnProgress(sheetPercent * 0.15F);
		}

		// Fill worksheet by information from worksheetNode.
		private void ReadWorksheet(XmlNode worksheetNode, ExcelWorksheet worksheet, PackagePart worksheetPart)
		{
			// Read all parts of worksheet node
			while (!worksheetNode.EndData)
			{
				XmlNode innerNode = worksheetNode.Next();
				switch (innerNode.Name)
				{
					// Read SheetView options.
					case "sheetViews":
						ReadSheetViews(innerNode, worksheet);
						break;
					// Read the width and hidden\opened of columns.
					case "cols":
						ReadCols(innerNode, worksheet);
						break;
					// Read all sheetData.
					case "sheetData":
						ReadSheetData(innerNode, worksheet);
						break;
					// Read all the merged cells.
					case "mergeCells":
						ReadMergedCells(innerNode, worksheet);
						break;
					case "hyperlinks":
						ReadHyperlinks(innerNode, worksheet, worksheetPart);
						break;
					case "drawing":
						ReadDrawing(innerNode, worksheet, worksheetPart);
						break;
					case "headerFooter":
						ReadHeaderFooter(innerNode, worksheet);
						break;
					case "sheetProtection":
						ReadSheetProtection(innerNode, worksheet);
						break;
					case "pageSetup":
						ReadPageSetup(innerNode, worksheet);
						break;
					case "rowBreaks":
						worksheet._HorizontalPageBreaks.AddRange(PageBreakReader.ReadHorizontalPageBreaks(innerNode));
						break;
					case "colBreaks":
						worksheet._VerticalPageBreaks.AddRange(PageBreakReader.ReadVerticalPageBreaks(innerNode));
						break;
					//read about drawing bg of sheet
					case "legacyDrawing":
						ReadVmlDocument(worksheet, innerNode, worksheetPart);
						break;
				}
			}
		}
		
		// Read Sheet View options
		private void ReadSheetViews(XmlNode node, ExcelWorksheet worksheet)
		{
			while (!node.EndData)
			{
				// Look next sheet view node
				XmlNode sheetViewNode = node.Next();
				if (sheetViewNode.Name == "sheetView")
				{
					// Fill sheets options
					worksheet._ViewOptions.SetViewOptions(sheetViewNode);
				}
			}
		}
		
		// Read sheetData (only the first 65 rows are kept).
		private void ReadSheetData(XmlNode node, ExcelWorksheet worksheet)
		{
			XmlNode rowNode;
			int rowCount = 0;
			while (!node.EndData)
			{
				rowNode = node.Next();
				if (rowNode.Name == "row")
				{
					// rowCount 0 to 64 keeps 65 rows. Later rows are still counted but not stored.
					if (rowCount <= 64)
						worksheet._Rows.Add(ExcelRowReader.Read(rowNode, worksheet));
					rowCount++;
				}
			}
		}

		// Read the width and hidden\opened of one or a few columns.
		private void ReadCols(XmlNode node, ExcelWorksheet worksheet)
		{
			while (!node.EndData)
			{
				// Look next column node.
				XmlNode colNode = node.Next();
				// Fill Column Infromation.
				worksheet.ColumnWidths.AddRange(ColumnInfoReader.Read(colNode, worksheet));
			}
		}

		// Read All Meged Cell.
		private void ReadMergedCells(XmlNode node, ExcelWorksheet worksheet)
		{
			// Read all mergedCell node.
			while (!node.EndData)
			{
				// Find next mergedCell node.
				XmlNode mergedCellNode = node.Next();
				if (mergedCellNode.Name == "mergeCell")
				{
					// Fill the current merged sell.
					worksheet.Cells[GetMergedRange(mergedCellNode.Attributes[0])].IsMerged = true;
				}
			}
		}

		// Work with mergedCell's attribute and get fill range of current merged cell.
		private string GetMergedRange(XmlAttribute attribute)
		{
			// Any other first attribute is treated as a format error and stops the load.
			if (attribute.Name != "ref")
				throw new ExcelDataFormatException("Unknown name of attribute of " +
					"\"mergeCell\" - tag. Name of attribute - " + attribute.Name + ".");
			return attribute.Value;
		}
		
		// Read some information about hyperlinks.
		private void ReadHyperlinks(XmlNode node, ExcelWorksheet worksheet, PackagePart worksheetPart)
		{
			// The hyperlinks read are kept on the worksheet as well as applied to their cells.
			worksheet.XmlHyperlinkList = new List<XmlHyperlink>();
			while (!node.EndData)
			{
				XmlNode hlinkNode = node.Next();
				if (hlinkNode.Name == "hyperlink")
				{
					ReadHyperlink(hlinkNode, worksheet, worksheetPart);				
				}
			}
		}
		
		// Read information about one hyperlink.
		private void ReadHyperlink(XmlNode node, ExcelWorksheet worksheet, PackagePart worksheetPart)
		{		
			// Create new hyperlink.
			XmlHyperlink hyperlink = new XmlHyperlink(node, worksheetPart);
			worksheet.XmlHyperlinkList.Add(hyperlink);
			// Fill worksheet's information.
			if (hyperlink.IsExternal)
			{
				// External links store their target; internal ones store the location plus the
				// display text.
				worksheet._Rows[hyperlink.CellAddress.RowIndex][hyperlink.CellAddress.ColumnIndex].Hyperlink.Link
					= hyperlink.Link;
			}
			else
			{
				worksheet._Rows[hyperlink.CellAddress.RowIndex][hyperlink.CellAddress.ColumnIndex].Hyperlink.Link
					= hyperlink.Location;	
					worksheet._Rows[hyperlink.CellAddress.RowIndex][hyperlink.CellAddress.ColumnIndex].Hyperlink.Description
					= hyperlink.Display;
			}
			if (hyperlink.HasTooltip)
			{
				worksheet._Rows[hyperlink.CellAddress.RowIndex][hyperlink.CellAddress.ColumnIndex].Hyperlink.Tooltip
					= hyperlink.Tooltip;
			}
		}
		
		// Read meta information about drawing.
		private void ReadDrawing(XmlNode node, ExcelWorksheet worksheet, PackagePart worksheetPart)
		{
			for (int i = 0; i < node.Attributes.Length; i++)
			{
				if (node.Attributes[i].Name == "r:id")
				{
					Relationship relationship = worksheetPart.GetRelationship(node.Attributes[i].Value);
					string drawingPath = relationship.TargetUri.OriginalString;
					// A target such as "../drawings/drawing1.xml" becomes
					// "/xl/drawings/drawing1.xml". Every ".." in the string is replaced.
					drawingPath = drawingPath.Replace("..", "/xl");
					Uri simpleDrawingUri = new Uri(drawingPath, UriKind.Relative);
					PackagePart drawingPart = worksheetPart.Package.GetPart(simpleDrawingUri);
					PicturesReader.Read(worksheet, drawingPart);
					// Only the first "r:id" is used.
					return;
				}
			}
		}
		
		// Read information about headers and footers (default and for odd and even pages).
		private void ReadHeaderFooter(XmlNode node, ExcelWorksheet worksheet)
		{
			XmlAttribute[] nodeAttributes = node.Attributes;
			for (int i = 0; i < nodeAttributes.Length; i++)
			{
				// The flags are xsd:boolean, which also allows "true" and "false" (LibreOffice writes them).
				string flag = nodeAttributes[i].Value == "true" ? "1" : nodeAttributes[i].Value;
				switch (nodeAttributes[i].Name)
				{
					case "differentFirst":
						// Header and footer always share the same first-page and odd/even
						// settings; any value other than "1" or "true" clears them.
						if (flag == "1")
						{
							worksheet._Header.IsDifferentFirst = true;
							worksheet._Footer.IsDifferentFirst = true;
						}
						else
						{
							worksheet._Header.IsDifferentFirst = false;
							worksheet._Footer.IsDifferentFirst = false;
						}
						break;
					case "differentOddEven":
						if (flag == "1")
						{
							worksheet._Header.IsDifferentOddEven = true;
							worksheet._Footer.IsDifferentOddEven = true;
						}
						else
						{
							worksheet._Header.IsDifferentOddEven = false;
							worksheet._Footer.IsDifferentOddEven = false;
						}
						break;
				}
			}
			while (!node.EndData)
			{
				XmlNode headerFooterNode = node.Next();
				// An empty element (<oddHeader></oddHeader>) has no text; its page text is empty.
				if (headerFooterNode.text == null)
					headerFooterNode.text = string.Empty;
				switch (headerFooterNode.Name)
				{
					case "evenHeader":
						worksheet._Header.EvenPageString = headerFooterNode.text;
						break;
					case "firstHeader":
						worksheet._Header.FirstPageString = headerFooterNode.text;
						break;
					case "oddHeader":
						worksheet._Header.DefaultString = headerFooterNode.text;
						break;
					case "evenFooter":
						worksheet._Footer.EvenPageString = headerFooterNode.text;
						break;
					case "firstFooter":
						worksheet._Footer.FirstPageString = headerFooterNode.text;
						break;
					case "oddFooter":
						worksheet._Footer.DefaultString = headerFooterNode.text;
						break;
					default:
						// Any child other than the six known ones stops the load.
						throw new ExcelDataFormatException("Unknown child node name of headerFooter " +
							"tag. Unknown child node name - " + headerFooterNode.text + ".");
				}
			}
		}
		
		// Read information about protection of worksheet.
		private void ReadSheetProtection(XmlNode node, ExcelWorksheet worksheet)
		{
			// These defaults apply whenever the node is present. The attributes below only move a
			// setting away from its default: "0" grants a permission and "1" clears a default one.
			worksheet._ProtectedSheet.IsProtected = true;
			worksheet._ProtectedSheet.SelectLockedCells = true;
			worksheet._ProtectedSheet.SelectUnlockedCells = true;
			worksheet._ProtectedSheet.Objects = true;
			worksheet._ProtectedSheet.Scenarios = true;
			XmlAttribute[] curAttributes = node.Attributes;
			for (int i = 0; i < curAttributes.Length; i++)
			{
				// The options are xsd:boolean, which also allows "true" and "false" (LibreOffice writes them).
				string flag = curAttributes[i].Value == "true" ? "1" : (curAttributes[i].Value == "false" ? "0" : curAttributes[i].Value);
				switch (curAttributes[i].Name)
				{
					case "password":
						worksheet._ProtectedSheet.SetHashPassword(curAttributes[i].Value);
						break;
					case "autoFilter":
						if (flag == "0")
							worksheet._ProtectedSheet.AutoFilter = true;
						break;
					case "deleteColumns":
						if (flag == "0")
							worksheet._ProtectedSheet.DeleteColumns = true;
						break;
					case "deleteRows":
						if (flag == "0")
							worksheet._ProtectedSheet.DeleteRows = true;
						break;
					case "formatCells":
						if (flag == "0")
							worksheet._ProtectedSheet.FormatCells = true;
						break;
					case "formatColumns":
						if (flag == "0")
							worksheet._ProtectedSheet.FormatColumns = true;
						break;
					case "formatRows":
						if (flag == "0")
							worksheet._ProtectedSheet.FormatRows = true;
						break;
					case "insertColumns":
						if (flag == "0")
							worksheet._ProtectedSheet.InsertColumns = true;
						break;
					case "insertHyperlinks":
						if (flag == "0")
							worksheet._ProtectedSheet.InsertHyperlinks = true;
						break;
					case "insertRows":
						if (flag == "0")
							worksheet._ProtectedSheet.InsertRows = true;
						break;
					case "objects":
						if (flag == "1")
							worksheet._ProtectedSheet.Objects = false;
						break;
					case "pivotTables":
						if (flag == "0")
							worksheet._ProtectedSheet.PivotTables = true;
						break;
					case "scenarios":
						if (flag == "1")
							worksheet._ProtectedSheet.Scenarios = false;
						break;
					case "selectLockedCells":
						if (flag == "1")
							worksheet._ProtectedSheet.SelectLockedCells = false;
						break;
					case "selectUnlockedCells":
						if (flag == "1")
							worksheet._ProtectedSheet.SelectUnlockedCells = false;
						break;
					case "sort":
						if (flag == "0")
							worksheet._ProtectedSheet.Sort = true;
						break;
				}
			}
		}

		private void ReadPageSetup(XmlNode node, ExcelWorksheet worksheet)
		{
			XmlAttribute[] curAttributes = node.Attributes;
			for (int i = 0; i < curAttributes.Length; i++)
			{
				switch (curAttributes[i].Name)
				{
					case "orientation":
						if (curAttributes[i].Value == "landscape")
						{
							worksheet._ViewOptions.orientation = WorksheetOrientation.Landscape;
						}
						else
						{
							worksheet._ViewOptions.orientation = WorksheetOrientation.Portrait;
						}
						break;
				}
			}
		}
		
		// Read comments xml document wiht related part.
		private void ReadCommentsXmlDocument(ExcelWorksheet worksheet, Relationship relationship)
		{			
			//find a common part of path
			string sourcePath = relationship.SourceUri.OriginalString;
			// For source "/xl/worksheets/sheet1.xml" the split gives "", "xl", "worksheets",
			// "sheet1.xml". Dropping the first entry and the last two leaves "/xl".
			string[] partsOfSourcePath = sourcePath.Split(new char[] { '/', '\\' });
			string path = string.Empty;
			for (int i = 1; i < partsOfSourcePath.Length - 2; i++)
			{
				path = path + "/" + partsOfSourcePath[i];
			}
			//path of related comments document
			string targetPath = relationship.TargetUri.OriginalString;
			partsOfSourcePath = targetPath.Split(new char[] { '/', '\\' });
			// The target's first segment is skipped, so "../comments1.xml" gives
			// "/xl/comments1.xml". An absolute target such as "/xl/comments/comment1.xml" is kept.
			for (int i = 1; i < partsOfSourcePath.Length; i++)
			{
				path = path + "/" + partsOfSourcePath[i];
			}
			if (targetPath.StartsWith("/"))
				path = targetPath;
			// get part of comments document
			worksheet.commentsBuffer = relationship.Package.GetPart(new Uri(path, UriKind.Relative)).PartData;
		}
		/// <summary>
		/// Read vml document with related part
		/// </summary>
		/// <param name="worksheet">target worksheet</param>
		/// <param name="legacyDrawing">legacy drawing element</param>
		/// <param name="worksheetPart">related source part</param>
		private void ReadVmlDocument(ExcelWorksheet worksheet, XmlNode legacyDrawing, PackagePart worksheetPart)
		{
			//read legacy drawing element to find relationship id
			XmlAttribute[] attributes = legacyDrawing.Attributes;
			for (int i = 0; i < attributes.Length; i++)
			{
				if (attributes[i].Name == "r:id")
				{
					Relationship relationship = worksheetPart.GetRelationship(attributes[i].Value);
					//find a common part of path
					string sourcePath = relationship.SourceUri.OriginalString;
					// Same path building as for comments. "/xl/worksheets/sheet1.xml" with target
					// "../drawings/vmlDrawing1.vml" gives "/xl/drawings/vmlDrawing1.vml", and an
					// absolute target is kept.
					string[] partsOfSourcePath = sourcePath.Split(new char[] { '/', '\\' });
					string path = string.Empty;
					for (int j = 1; j < partsOfSourcePath.Length - 2; j++)
					{
						path = path + "/" + partsOfSourcePath[j];
					}
					//path of related sheets vml documents
					string targetPath = relationship.TargetUri.OriginalString;
					partsOfSourcePath = targetPath.Split(new char[] { '/', '\\' });
					for (int j = 1; j < partsOfSourcePath.Length; j++)
					{
						path = path + "/" + partsOfSourcePath[j];
					}
					if (targetPath.StartsWith("/"))
						path = targetPath;
					//read vml document's bytes
					worksheet.vmlBuffer = relationship.Package.GetPart(new Uri(path, UriKind.Relative)).PartData;
					// Only the first "r:id" is used, and the VML part is stored as raw bytes.
					break;
				}
			}
		}
		
	}
}
