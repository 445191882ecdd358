using System;
using System.Collections.Generic;

namespace Docs.Excel {
    /// <summary>
    /// Используется для хранения ссылок на Supbook и ExternSheet Workbook.
    /// </summary>
    class _3DRefCollection {

        // Instance variable
        /// <summary>
        /// Коллекция переменных типа Supbook.
        /// </summary>
        List<Supbook> SupBookList;

        /// <summary>
        /// Коллекция переменных типа RefStructures.
        /// </summary>
        List<RefStructures> ExternSheetList;

        // Constructor
        /// <summary>
        /// Конструктор по умолчанию.
        /// Создаёт пустые экземпляры SupBookList и ExternSheetList.
        /// </summary>
        public _3DRefCollection () {
            SupBookList = new List<Supbook> ();
            ExternSheetList = new List<RefStructures> ();
        }

        //Method

        /// <summary>
        /// Проверяет есть ли в SupBookList Supbook, если его нет, то
        /// добавляет. В любом случае возвращает номер этого Supbook
        /// в SupBookList.
        /// </summary>
        public int Add (Supbook SupBook) {
            // Supbooks match on NumberOfSheets and OwnWorkbook only. The returned index is the one
            // refs store in IndSupBookRec.
            for (int Loop = 0; Loop < SupBookList.Count; Loop++) {
                if ((SupBookList[Loop].NumberOfSheets == SupBook.NumberOfSheets) &&
                    (SupBookList[Loop].OwnWorkbook == SupBook.OwnWorkbook))
                    return Loop;
            }
            SupBookList.Add (SupBook);
            return SupBookList.Count - 1;
        }

        /// <summary>
        /// Проверяет есть уже такой refstruct в коллекции, если есть, то
        /// вовращает его порядковый номер. В противном случае, добавляет
        /// новый и возвращает его порядковый номер.
        /// </summary>
        public int Add (RefStructures RefStructure) {
            // Matches on all three fields, so identical refs share one index.
            for (int Loop = 0; Loop < ExternSheetList.Count; Loop++) {
                if ((ExternSheetList[Loop].IndSupBookRec == RefStructure.IndSupBookRec) &&
                    (ExternSheetList[Loop].IndFirstSheet == RefStructure.IndFirstSheet) &&
                    (ExternSheetList[Loop].IndLastSheet == RefStructure.IndLastSheet))
                    return Loop;
            }
            ExternSheetList.Add (RefStructure);
            return ExternSheetList.Count - 1;
        }

        /// <summary>
        /// Appends every ref as is, with no duplicate check, so indexes follow the order of the
        /// given record.
        /// </summary>
        public void Add (ExternSheet ExternSheet) {
            RefStructures[] RefStructures = ExternSheet.GetREFStructures;
            for (int i = 0; i < RefStructures.Length; i++)
                ExternSheetList.Add (RefStructures[i]);
        }

        /// <summary>
        /// После вставки нового листа (напримвер при помощи ячейки cel,
        /// для которой будет использоваться новый лист, вызывается метод
        /// ParseColumnDescriptors из класса ExcelWorkbook) каждый лист,
        /// порядковый номер которого больше чем Index, необходимо соответсвенно
        /// увеличить.
        /// </summary>
        public void ReplaseIndOfSheet (int Index, bool IsAdd) {
            // +1 when a sheet is inserted, -1 when one is removed.
            sbyte ReplasementValue = 0;
            if (IsAdd)
                ReplasementValue++;
            else
                ReplasementValue--;

            for (int Loop = 0; Loop < ExternSheetList.Count; Loop++) {
                RefStructures RefStructure = ExternSheetList[Loop];
                // An inserted sheet moves the refs from Index on: Index 2 with IsAdd turns a ref
                // 2..3 into 3..4, and a ref 1..2 into 1..3. A removed sheet moves the refs after
                // it, and its own refs are marked deleted (-1).
                if (!IsAdd && RefStructure.IndFirstSheet == Index) {
                    RefStructure.IndFirstSheet = -1;
                    ExternSheetList[Loop] = RefStructure;
                }
                else if (RefStructure.IndFirstSheet > Index || (IsAdd && RefStructure.IndFirstSheet == Index)) {
                    RefStructure.IndFirstSheet += ReplasementValue;
                    RefStructure.IndLastSheet += ReplasementValue;
                    // The changed value is stored back at the same position.
                    ExternSheetList[Loop] = RefStructure;
                }
                else if (RefStructure.IndLastSheet >= Index) {
                    RefStructure.IndLastSheet += ReplasementValue;
                    ExternSheetList[Loop] = RefStructure;
                }

            }

            // The sheet count of the workbook's own supbook changes once, whatever the refs.
            for (int Loop = 0; Loop < SupBookList.Count; Loop++) {
                Supbook Supbook = SupBookList[Loop];
                if (Supbook.OwnWorkbook == Supbook.INTERNAL_REFERENCES) {
                    Supbook.NumberOfSheets += ReplasementValue;
                    SupBookList[Loop] = Supbook;
                }
            }

        }
        /// <summary>
        /// Есть ли supbook в коллекции.
        /// </summary>
        public bool HasSupBook (Supbook supBook) {
            foreach (Supbook item in SupBookList) {
                if ((item.NumberOfSheets == supBook.NumberOfSheets) &&
                    (item.OwnWorkbook == supBook.OwnWorkbook))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Есть ли RefStructures в коллекции.
        /// </summary>
        public bool HasExternSheet (RefStructures refStruct) {
            foreach (RefStructures item in ExternSheetList) {
                if ((item.IndSupBookRec == refStruct.IndSupBookRec) &&
                    (item.IndFirstSheet == refStruct.IndFirstSheet) &&
                    (item.IndLastSheet == refStruct.IndLastSheet))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Возвращает указанный элемент из SupBookList.
        /// </summary>
        public Supbook GetSupBook (short Index) {
            // Throws ExcelIndexException for any index outside 0..Count-1.
            if (Index < 0 || Index >= SupBookList.Count)
                throw new ExcelIndexException ("Incorrect index of Supbook.");
            return SupBookList[Index];
        }

        /// <summary>
        /// Возвращает указанный элемент из ExternSheetList.
        /// </summary>
        public RefStructures GetExternSheet (short Index) {
            if (Index < 0 || Index >= ExternSheetList.Count)
                throw new ExcelIndexException ("Incorrect index of RefStructures.");
            return ExternSheetList[Index];
        }

        //Properties

        /// <summary>
        /// Возвращает длинну SupBookList.
        /// </summary>
        public short CountOfSupBookBlock {
            get {
                // Cast to short for the record field; counts past 32767 do not fit.
                return (short) SupBookList.Count;
            }
        }

        /// <summary>
        /// Возвращает длинну ExternSheetList.
        /// </summary>
        public short CountOfExternSheetRec {
            get {
                return (short) ExternSheetList.Count;
            }
        }

        //Methods
        /// <summary>
        /// Если collection не содержит Supbook, то метод ничего не делает.
        /// В противном случае, записывает SupBookList и ExternSheet в поток writer.
        /// </summary>
        public void WriteTo (WorkbookWriter writer) {
            // With no supbooks nothing is written, not even refs added through Add(ExternSheet).
            if (SupBookList.Count == 0)
                return;

            // Supbooks are written before the ExternSheet record because each ref points into them
            // by position.
            for (int i = 0; i < SupBookList.Count; i++)
                SupBookList[i].WriteTo (writer);

            new ExternSheet (ExternSheetList).WriteTo (writer);
        }
    }
}
