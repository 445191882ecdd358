using System;
using System.Collections.Generic;

namespace Docs.Excel
{
    /// <summary>
    /// 画像のコレクション
    /// </summary>
    /// <example>
    /// <code>
    /// ExcelPictureCollection pictures=sheet.Pictures ;  // sheetがExcelSheetのinstance
    /// </code>
    /// </example>
    public  class ExcelPictureCollection
    {
        /// <summary>
        /// 画像のリスト
        /// </summary>
        private List<ExcelPicture> ExcelPictureList;
        /// <summary>
        /// 親ワークシート
        /// </summary>
        internal ExcelWorksheet ParentWorksheet;

        /// <summary>
        /// ExcelPictureCollectionの新しいインスタンスを初期化
        /// </summary>
        /// <param name="ParentWorksheet"></param>
        internal ExcelPictureCollection(ExcelWorksheet ParentWorksheet)
        {
            this.ParentWorksheet = ParentWorksheet;
            ExcelPictureList = new List<ExcelPicture>();
        }

        /// <summary>
        /// プロトタイプを元にExcelPictureCollectionの新しいインスタンスを初期化
        /// </summary>
        /// <param name="parentWorksheet">親ワークシート</param>
        /// <param name="prototip">変化を加えられる元のExcelPictureCollection</param>
        internal ExcelPictureCollection(ExcelWorksheet parentWorksheet, ExcelPictureCollection prototip)
        {
            ParentWorksheet = parentWorksheet;
            ExcelPictureList = new List<ExcelPicture>();
            
            for (int i=0; i < prototip.Count; i++)
            {
                // The copy shares the same Image objects as the prototype rather than loading new
                // ones.
                ExcelPicture picture = new ExcelPicture(this, prototip[i]);
                picture.Image = prototip[i].Image;
                ExcelPictureList.Add(picture);
            }
        }
        /// <summary>
        /// 画像をワークシートに追加。
        /// </summary>
        /// <param name="FileName">画像ファイルへのパス</param>
        /// <returns>作成したインスタンス</returns>
        public ExcelPicture Add(string FileName)
        {
            // Image.FromFile keeps the file open while the Image is alive.
            System.Drawing.Image image = System.Drawing.Image.FromFile(FileName);
            ExcelPicture excelPicture = new ExcelPicture(this);
            excelPicture.Image = image;
            // A picture made from an image file is an image; the drawing writer skips other types.
            excelPicture._pictureType = ExcelPicture.TYPE_IMAGE;
            ExcelPictureList.Add(excelPicture);

            // New pictures start at position (0, 0), after joining the list.
            excelPicture.SetPosition(0,0);

            return excelPicture;
        }

        /// <summary>
        /// 画像に関する情報をリストに追加。
        /// </summary>
        /// <param name="picture">追加する画像に関する情報</param>
        internal void Add(ExcelPicture picture)
        {
            ExcelPictureList.Add(picture);
        }
         /// <summary>
        /// 画像オブジェクトを返す
        /// </summary>
        /// <param name="Index">返す画像オブジェクトの番号</param>
        /// <returns>返される画像オブジェクト</returns>
        internal System.Drawing.Image GetImage(int Index)
        {
            // Index is into the workbook-wide image list, not into this sheet's pictures.
            return ParentWorksheet.ParentWbook.imageList[Index].image;
        }

        /// <summary>
        /// 指定したIDの画像を削除する
        /// </summary>
        /// <param name="PictureId">削除する画像のID</param>
        public bool Remove(int PictureId)
        {
            
            for (int i = 0; i < ExcelPictureList.Count; i++)
            {
                // Only the first picture with this Id is removed. The book's image list, other Ids
                // and names stay as they are.
                if (ExcelPictureList[i].Id == PictureId)
                {
                     ExcelPictureList.RemoveAt(i);
                     return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 指定したインデックスの画像を削除する
        /// </summary>
        /// <param name="PictureIndex">削除する画像のインデックス</param>
        /// <remarks>
        /// <para>
        /// <example>
        /// <code>
        /// 手順
        ///①削除する写真のindexからそのインスタンスの_ImageIndexを読み取る
        ///②同じ_ImageIndexを持つインスタンスをカウント
        /// （この時点で写真が入っているインスタンスはExcelPictureインスタンスに含まれて、Bookの写真リストにもある）
        ///③もし消す写真が二つ以上の場所に使われていた場合はBookの写真リストから消さない
        ///④そうでなければBookの写真リストから消して、後ろの写真の_ImageIndexを一減らす
        ///写真を指定して消した（IDで指定してないため）ので後ろの写真のIDも一減らす
        /// </code>
        /// </example>
        /// </para>
        /// </remarks>
        public bool RemoveAt(int PictureIndex)
        {
            if (PictureIndex >= Count)
            { 
                return false;
            }
            // Several pictures, on any sheet of the book, can share one entry in the book's image
            // list through _ImageIndex. The book entry is removed only when this picture is its
            // last user. A negative index passes this check and is rejected by the list itself.
            int ImageIndex = ExcelPictureList[PictureIndex]._ImageIndex;
            int ImageInstanceCount = 0;
            ExcelWorksheetCollection sheets = ParentWorksheet.ParentWbook.Worksheets;
            for (int s = 0; s < sheets.Count; s++)
            {
                foreach (ExcelPicture picture in sheets[s].Pictures.ExcelPictureList)//①
                {
                    if (picture._ImageIndex == ImageIndex)//②
                    {
                        ImageInstanceCount++;
                    }
                }
            }
            if (ImageInstanceCount > 1)//③
            {
                //Bookの写真が使われてる数は変わらず、かつExcelPictureCountが変わるから
                //Bookの画像リストから消しちゃだめ
                ExcelPictureList.RemoveAt(PictureIndex);
                for (int i = PictureIndex; i < ExcelPictureList.Count; i++)
                {
                    // Only Ids and names shift; every book image is still in use, so _ImageIndex
                    // values stay the same.
                    ExcelPictureList[i].Id -= 1;
                    ExcelPictureList[i].Name ="Picture" + (ExcelPictureList[i].Id - 1).ToString();
                }
            }
            else
            {
                //Bookの画像リストから消す
                ParentWorksheet.ParentWbook.imageList.RemoveAt(ImageIndex);

                //indexもIDももう一つ小さくする
                ExcelPictureList.RemoveAt(PictureIndex);
                // Pictures before PictureIndex and those of the other sheets that point past the
                // removed entry shift down as well; the loop below takes the later ones.
                for (int s = 0; s < sheets.Count; s++)
                {
                    ExcelPictureCollection pictures = sheets[s].Pictures;
                    for (int i = 0; i < (pictures == this ? PictureIndex : pictures.Count); i++)
                        if (pictures[i]._ImageIndex > ImageIndex)
                            pictures[i]._ImageIndex -= 1;
                }
                for (int i = PictureIndex; i < ExcelPictureList.Count; i++)
                {
                    // Book entries after the removed one shift down by one, so pictures from
                    // PictureIndex on that point past it are decremented to stay aligned.
                    if (ExcelPictureList[i]._ImageIndex >=ImageIndex)
                    { 
                        ExcelPictureList[i]._ImageIndex -= 1;
                    }
                    // Ids of later pictures shift down to stay contiguous, and names use Id − 1:
                    // Id 3 gives "Picture 2".
                    ExcelPictureList[i].Id -= 1;
                    ExcelPictureList[i].Name = "Picture " + (ExcelPictureList[i].Id - 1).ToString();
                }
            }
            return true;
        }

        /// <summary>
        /// コレクション内のExcelPictureの個数を取得
        /// </summary>
        public int Count
        {
            get
            {
                return ExcelPictureList.Count;
            }
        }
        /// <summary>
        /// 一つのシートで何回でも写真を使えるしシートごとのCountが存在するから
        /// ワークブック全体の写真の個数を知らせる関数を作っておく
        /// </summary>
        internal int CountOriginalImage
        {
            get
            {
                return ParentWorksheet.ParentWbook.imageList.Count;
            }
        }
    
        /// <summary>
        /// 任意の画像の情報を設定・取得
        /// </summary>
        /// <param name="Index">任意の画像の番号</param>
        /// <returns></returns>
        public ExcelPicture this[int Index]
        {
            get
            {
                return ExcelPictureList[Index];
            }
            set
            {
                ExcelPictureList[Index] = value;
            }
        }
    }
}
