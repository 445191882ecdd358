using System;
using System.IO;
using System.Collections.Generic;

namespace Docs.Excel
{
    /// <summary>
    /// Представляет гиперссылку в ячейке.
    /// </summary>
    public class ExcelCellHyperlink
    {
        /// <summary>
        /// Родительская ячейка гиперссылки.
        /// </summary>
        private BasicExcelCell ParentCell;

        #region Fields

        /// <summary>
        /// Ссылка.
        /// </summary>
        internal string _Link;

        /// <summary>
        /// Подсказка — отображается при наведении курсора на ссылку.
        /// </summary>
        internal string _Tooltip;

        /// <summary>
        /// Описание гиперссылки — текст, отображаемый в ячейке, если значение ячейки не определено.
        /// </summary>
        internal string _Description;

        /// <summary>
        /// Тип ссылки.
        /// </summary>
        private TypeOfHyperlink _TypeLink;

        /// <summary>
        /// Начальные коды
        /// </summary>
        private readonly byte[] _HyperlinkClsid = 
        { 
            0xD0, 0xC9, 0xEA, 0x79, 0xF9, 0xBA, 0xCE, 0x11, 
            0x8C, 0x82, 0x00, 0xAA, 0x00, 0x4B, 0xA9, 0x0B
        };

        //Коды для типов ссылок
        private readonly byte[] UrlMonikerGuid =	//для типа 1
        { 
            0xE0, 0xC9, 0xEA, 0x79, 0xF9, 0xBA, 0xCE, 0x11, 
            0x8C, 0x82, 0x00, 0xAA, 0x00, 0x4B, 0xA9, 0x0B
        };   
        private readonly byte[] FileMonikerGuid =	//для типа 2
        { 
            0x03, 0x03, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 
            0xC0, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x46
        };
        #endregion

        /// <summary>
        /// Создает экземпляр класса гиперссылки ячейки.
        /// <param name="Cell">Родительская ячейка.</param>
        /// </summary>
        internal ExcelCellHyperlink(BasicExcelCell Cell)
        {
            ParentCell = Cell;
        }

        /// <summary>
        /// Повторное использование гиперссылок
        /// </summary>
        internal ExcelCellHyperlink(ExcelCellHyperlink prototip, BasicExcelCell cell)
        {
            // Copies the link data for another cell. The new cell becomes the parent, and it is
            // not restyled the way the Link setter restyles it.
            ParentCell = cell;

            _Link = prototip._Link;
            _Tooltip = prototip._Tooltip;
            _Description = prototip._Description;
            _TypeLink = prototip._TypeLink;
        }

        /// <summary>
        /// Получение или установка ссылки гиперссылки.
        /// </summary>
        /// <value>Ссылка гиперссылки.</value>
        public string Link
        {
            get { return _Link; }
            set
            {
                _TypeLink = GetTypeOfHyperlink(ref value);
                _Link = value;

                /*Проверка на существование гиперссылки*/
                if (_TypeLink == TypeOfHyperlink.NONE)
                    ParentCell.Value = null;
                else
                {
                    ParentCell.CellType = TypeOfCells.Hyperlink;
                    // The cell is restyled only for a real link. Assigning a null or empty link
                    // clears the value but leaves earlier link styling in place.
                    ParentCell.Style.Font._Color = ColorPalette.GetColor(4);
                    ParentCell.Style.Font._Underline = TypeOfUnderline.Single;
                }

                // This runs for both branches. With no cell value, the description, and through it
                // the cell's _Value, becomes the link text. Otherwise the description copies the
                // existing value's text.
                if (ParentCell.Value == null)
                    Description = value;
                else
                    _Description = ParentCell.Value.ToString();
                /*Проверка на существование гиперссылки*/
            }
        }

        /// <summary>
        /// Получение или установка описания гиперссылки.
        /// </summary>
        /// <value>Описание гиперссылки.</value>
        public string Description
        {
            get { return _Description; }
            set
            {
                _Description = value;
                // Writes the cell's backing field _Value directly, not the Value property.
                ParentCell._Value = value;
            }
        }

        /// <summary>
        /// Получение или установка подсказки гиперссылки — всплывающее сообщение при наведении мыши на гиперссылку.
        /// </summary>
        /// <value>Текст всплывающей подсказки.</value>
        /// <exception cref="System.Exception">«Incorrect length of Help string. Length of Help string must be greater than or equal to 2 and less than or equal to 256.»;Значение длины строки всплывающей подсказки не входит в диапазон от 2 до 256.</exception>
        public string Tooltip
        {
            get { return _Tooltip; }
            set
            {
                // Both bounds, 2 and 256, are inclusive. A null value throws
                // NullReferenceException here.
                if ((value.Length < 2) || (value.Length > 256))
                    throw new Exception(
                        "Incorrect length of Help string. Length of Help string must be greater than or equal to 2 and less than or equal to 256.");
                _Tooltip = value;
            }
        }

        /// <summary>
        /// Получение или установка типа гиперссылки.
        /// </summary>
        /// <value>Тип гиперссылки.</value>
        internal TypeOfHyperlink TypeOfLink
        {
            get { return _TypeLink; }
            set { _TypeLink = value; }
        }

        internal byte[] HyperlinkClsid
        {
            get { return _HyperlinkClsid; }
        }
        /// <summary>
        /// URL links get UrlMonikerGuid. Every other type, including BOOKMARK and NONE, gets
        /// FileMonikerGuid.
        /// </summary>
        internal byte[] MonikerGuid
        {
            get
            {
                if (_TypeLink == TypeOfHyperlink.URL)
                    return UrlMonikerGuid;
                else
                    return FileMonikerGuid;
            }
        }

        /// <summary>
        /// Возвращает тип гиперссылки (внутренняя, внешняя, ...), которой принадлежит данная ячейка.
        /// </summary>
        /// <param name="Link">Ссылка.</param>
        /// <returns> Тип гиперссылки.</returns>
        internal TypeOfHyperlink GetTypeOfHyperlink(ref string Link)
        {
            if (Link != null)
            {
                if (Link != "")
                {
                    if (Link.Length >= 7)
                    {
                        if (Link.Substring(0, 7) == "http://" || Link.StartsWith("https://") || Link.StartsWith("ftp://"))
                            return TypeOfHyperlink.URL;
                        else
                            if (Link.Substring(0, 7) == "mailto:")
                                return TypeOfHyperlink.URL;
                    }
                    if (Link.Length >= 4)
                        if (Link.Substring(0, 4) == "www.")
                        {
                            Link = Link.Insert(0, @"http://");
                            return TypeOfHyperlink.URL;
                        }

                    string[] Sheets = this.ParentCell.ParentWsheet.ParentWbook._Worksheets.Names;
                    string[] linkParts;
                    string sheetName;

                    linkParts = Link.Split(new char[] { '!' });
                    sheetName = linkParts[0];

                    // A quoted sheet name loses its first and last character. For "'Sheet 1'!A1"
                    // the text compared is "Sheet 1".
                    if (sheetName[0] == '\'')
                    {
                        sheetName = sheetName.Remove(0, 1);
                        sheetName = sheetName.Remove(sheetName.Length - 1);
                    }

                    for (int i = 0; i < Sheets.Length; i++)
                        if (sheetName == Sheets[i])
                            return TypeOfHyperlink.BOOKMARK;

                    if (Path.GetExtension(Link).Length > 0)
                    {
                        if (Link.Length >= 4)
                        {
                            string[] Drives = System.IO.Directory.GetLogicalDrives();
                            string drive;

                            // The first three characters, upper-cased, are compared with drive
                            // roots such as "C:\". A match returns URL with the link left
                            // unchanged.
                            drive = Link.Substring(0, 3);
                            drive = drive.ToUpper();

                            for (int j = 0; j < Drives.Length; j++)
                                if (drive == Drives[j])
                                    return TypeOfHyperlink.URL;
                        }


                        string CurrDirect;
                        string[] LinkDirect;
                        string[] CurrDirectory;
                        int parentDirCount;

                        // Relative paths are resolved against the current directory. Example: with
                        // C:\a\b\c and "../../d/e.xls", two ".." drop "b" and "c", giving
                        // "C:\a\d\e.xls".
                        CurrDirect = System.IO.Directory.GetCurrentDirectory();
                        LinkDirect = Link.Split(new char[] { '/' });
                        CurrDirectory = CurrDirect.Split(new char[] { '\\' });
                        parentDirCount = 0;

                        // Every ".." anywhere in the link is counted, but the loop below skips
                        // only the first parentDirCount segments, so ".." is expected only at the
                        // start.
                        for (int j = 0; j < LinkDirect.Length; j++)
                            if (LinkDirect[j] == "..")
                                parentDirCount++;

                        Link = "";

                        for (int j = 0; j < CurrDirectory.Length - parentDirCount; j++)
                            Link = Link + CurrDirectory[j] + "\\";

                        for (int j = parentDirCount; j < LinkDirect.Length; j++)
                        {
                            Link = Link + LinkDirect[j];
                            Link = Link + "\\";
                        }

                        Link = Link.Substring(0, Link.Length - 1);
                        return TypeOfHyperlink.URL;
                    }

                    return TypeOfHyperlink.URL;
                }

                return TypeOfHyperlink.NONE;
            }

            return TypeOfHyperlink.NONE;
        }
    }
}
