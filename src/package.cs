/*
 * Reads a zip package of parts from a stream into memory and writes it back as a zip. Extract
 * loads every entry, takes content types from [Content_Types].xml and attaches each part's .rels
 * entry to that part as Relationship objects. CreatePart and CreateRelationship add new parts and
 * package-level relationships. Save writes each part followed by its own .rels entry, then
 * [Content_Types].xml, then _rels/.rels, all built from the lists the Package keeps. A package
 * being read needs Extract before GetPart finds anything, and a new one needs its parts created
 * and given data before Save.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;

using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;

namespace Docs.Excel
{
    /// <summary>
    /// パッケージクラス。内部クラス。パッケージはページ間のリンク。
    /// </summary>
    /// <remarks>
    /// ドキュメントファイル(Excel形式)ではパッケージが.xlsxページ、パートリレーションシップが.xmlページ相当
    /// </remarks>
    internal class Package
    {
        /// <summary>
        /// パートのリスト。
        /// </summary>
        private List<PackagePart> packagePartList;
        /// <summary>
        /// リレーションシップのリスト。
        /// </summary>
        private List<Relationship> relationshipList;

        /// <summary>
        /// 拡張子をキーにしたコンテントタイプのSortedList。
        /// </summary>
        private SortedList<string, string> defaultContentTypes;
        /// <summary>
        /// URIをキーにしたコンテントタイプのSortedList。
        /// </summary>
        private SortedList<string, string> overrideContentTypes;

        /// <summary>
        /// パッケージファイルを開くためのストリーム。
        /// </summary>
        private Stream basePackageStream;

        /// <summary>
        /// 指定のストリームを読み込みモードでオープンして、Packageクラスの新しいインスタンスを初期化。
        /// </summary>
        /// <param name="basePackageStream">読み込めるストリーム</param>
        internal Package(Stream basePackageStream)
        {
            // Both sorted lists start empty. Extract fills them from [Content_Types].xml,
            // CreatePart adds to them, and CreateContentTypeXml writes them back in key order on
            // Save.
            defaultContentTypes = new SortedList<string, string>();
            overrideContentTypes = new SortedList<string, string>();

            packagePartList = new List<PackagePart>();
            relationshipList = new List<Relationship>();

            // The stream is only kept here: Extract reads it as a zip and Save writes a zip into
            // it, so it must support whichever of the two is called.
            this.basePackageStream = basePackageStream;
        }

        /// <summary>
        /// パートを作成。
        /// </summary>
        /// <param name="partUri">新しいパートのパス</param>
        /// <param name="contentType">新しいパートのコンテントタイプ</param>
        /// <returns>作成したパート</returns>
        public PackagePart CreatePart(Uri partUri, string contentType)
        {
            // The new part has no data yet. PartData must be set before Save, which writes
            // PartData.Length bytes for it.
            PackagePart part = new PackagePart(this, partUri, contentType);
            // パートをリストに追加。
            packagePartList.Add(part);
            // [Content_Types].xml の作成用
            string uriString = partUri.OriginalString;
            // xmlの場合はoverrideContentTypesへ。それ以外はdefaultContentTypesへ保存
            if (contentType.Substring(contentType.Length - 4, 4) == "+xml")
            {
                // xmlの場合はoverrideContentTypesへ
                if (!overrideContentTypes.ContainsKey(uriString))
                {
                    // Content types ending in "+xml" are registered per part name, such as
                    // "/xl/workbook.xml". The first registration for a name is kept and later ones
                    // are ignored.
                    overrideContentTypes.Add(uriString, contentType);
                }
            }
            else
            {
                // Other types are registered per extension, so all parts sharing an extension
                // share the first type given. For "/xl/media/image1.png", GetExtension gives
                // ".png" and the Substring gives "png". A URI with no extension gives an empty
                // string, and Substring then throws ArgumentOutOfRangeException.
                uriString = System.IO.Path.GetExtension(uriString);
                uriString = uriString.Substring(1, uriString.Length - 1);
                if (!defaultContentTypes.ContainsKey(uriString))
                {
                    defaultContentTypes.Add(uriString, contentType);
                }
            }
            return part;
        }

        /// <summary>
        /// パートを作成。Save stores the part uncompressed when compressionOption is NotCompressed.
        /// </summary>
        /// <param name="partUri">新しいパートのパス</param>
        /// <param name="contentType">新しいパートのコンテントタイプ</param>
        /// <param name="compressionOption">パートの圧縮方法</param>
        /// <returns>作成したパート</returns>
        public PackagePart CreatePart(Uri partUri, string contentType, CompressionOption compressionOption)
        {
            // Registers the part and its content type exactly as the two-argument overload does,
            // and only adds the compression option.
            PackagePart part = CreatePart(partUri, contentType);
            part.CompressionOption = compressionOption;
            return part;
        }

        /// <summary>
        /// パートを取得。
        /// </summary>
        /// <param name="partUri">探したいパートのパス</param>
        /// <returns>見つけたパート。見つけられなかったらNull</returns>
        public PackagePart GetPart(Uri partUri)
        {
            foreach (PackagePart part in packagePartList)
            {
                // Matches by exact original text, so "/xl/workbook.xml" and "xl/workbook.xml"
                // count as different parts. The first match in list order is returned.
                if (part.Uri.OriginalString == partUri.OriginalString)
                {
                    return part;
                }
            }
            return null;
        }

        /// <summary>
        /// 既存リレーションシップの作成。
        /// </summary>
        /// <param name="targetUri">リレーションシップのターゲット</param>
        /// <param name="targetMode">リレーションシップのターゲットモード</param>
        /// <param name="relationshipType">リレーションシップの型</param>
        /// <returns>作成したリレーションシップ</returns>
        public Relationship CreateRelationship(Uri targetUri, TargetMode targetMode, string relationshipType)
        {
            // リレーションシップIDを作成。今使われているリレーションシップ数 + 1 がID。
            string id = "rId" + (relationshipList.Count + 1).ToString();

            // Package-level relationships get a null source URI and are written to "_rels/.rels"
            // on Save. The id comes from the count: with two relationships already present, the
            // new one is "rId3".
            Relationship relationship = new Relationship(this, null, targetUri, targetMode, relationshipType, id);

            // リレーションシップをリストに追加。
            relationshipList.Add(relationship);

            return relationship;
        }

        /// <summary>
        /// パッケージ内にあるリレーションシップの取得。
        /// </summary>
        /// <param name="id">リレーションシップID</param>
        /// <returns>見つけたリレーションシップ。見つけられなかったらnull</returns>
        public Relationship GetRelationship(string id)
        {
            foreach (Relationship relationship in relationshipList)
            {
                if (relationship.Id == id)
                {
                    return relationship;
                }
            }
            return null;
        }

        /// <summary>
        /// パッケージパート情報があるかどうか。
        /// </summary>
        /// <param name="partUri">パートのURI</param>
        /// <returns>パートが存在すればtrue、そうでなければfalse</returns>
        public Boolean HasPackagePart(Uri partUri)
        {
            foreach (PackagePart part in packagePartList)
            {
                // Uses the Uri equality operator, unlike GetPart, which compares the
                // OriginalString text.
                if (part.Uri == partUri)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// パッケージを保存。
        /// </summary>
        public void Save()
        {
            // Parts are written in packagePartList order. For loaded parts this is the sorted
            // entry-name order built by Extract; created parts follow in creation order.
            ZipOutputStream zos = new ZipOutputStream(basePackageStream);
            // Parts are far below 4 GB. Without this, every entry gets a Zip64 extra field, and
            // LibreOffice then refuses to load the package.
            zos.UseZip64 = UseZip64.Off;

            byte[] entryData;
            ZipEntry entry;

            foreach (PackagePart part in packagePartList)
            {
                // Zip entry names carry no leading slash, so "/xl/workbook.xml" is stored as
                // "xl/workbook.xml". Extract adds the slash back when it rebuilds the URI.
                entry = new ZipEntry(part.Uri.OriginalString.Substring(1));
                if (part.CompressionOption == CompressionOption.NotCompressed)
                {
                    // A stored entry keeps its bytes unchanged; every other part uses the stream's
                    // default deflate method.
                    entry.CompressionMethod = CompressionMethod.Stored;
                }
                // パートデータのエントリを追加。
                zos.PutNextEntry(entry);
                zos.Write(part.PartData, 0, part.PartData.Length);
                zos.CloseEntry();

                if (part.HasRelationship)
                {
                    // A part's relationships go into their own entry right after the part, named
                    // by CreateRelationshipEntryName.
                    entryData = CreateRelationshipXmlDocument(part.GetRelationshipList());

                    entry = new ZipEntry(CreateRelationshipEntryName(part.Uri.OriginalString));
                    // パートのリレーションシップ情報のエントリを追加。
                    zos.PutNextEntry(entry);
                    zos.Write(entryData, 0, entryData.Length);
                    zos.CloseEntry();
                }
            }

            // [Content_Types].xml
            entryData = CreateContentTypeXml();
            // The content types file is built from the two sorted lists as they stand now, so
            // every part created beforehand is covered.
            entry = new ZipEntry("[Content_Types].xml");
            zos.PutNextEntry(entry);
            zos.Write(entryData, 0, entryData.Length);
            zos.CloseEntry();

            // Package-level relationships come only from relationshipList, which Extract does not
            // fill.
            entryData = CreateRelationshipXmlDocument(relationshipList);
            entry = new ZipEntry("_rels/.rels");
            zos.PutNextEntry(entry);
            zos.Write(entryData, 0, entryData.Length);
            zos.CloseEntry();
            // Finish writes the zip central directory. The ZipOutputStream is not closed here, so
            // basePackageStream is left open for the caller.
            zos.Finish();
        }

        /// <summary>
        /// open xml file から必要な情報を取り出す。
        /// </summary>
        public void Extract()
        {
            // パッケージに含まれるすべてのデータを格納するSortedList。キーはエントリ名、すなわちファイル名。
            // エントリ名が同じのものは無いので、キー付きのリストで最適。
            SortedList<string, byte[]> data = new SortedList<string, byte[]>();

            // パッケージ内のファイルをバイト列にして保存する。
            // ZipInputStreamに対してGetNextEntry()でエントリを次々に取得していく方法。
            ZipEntry entry;
            // All entries are held in memory, keyed by name, before any part is built. This is
            // needed because a part's .rels entry can appear anywhere in the archive.
            ZipInputStream zis = new ZipInputStream(basePackageStream);
            byte[] entryData;
            // GetNextEntry returns null after the last entry, and that null ends the do-while
            // below.
            entry = zis.GetNextEntry();
            do
            {
                entryData = ReadEntryData(zis);
                // A directory entry, such as "xl/" in a package zipped by hand, is no part.
                if (!entry.IsDirectory)
                    data.Add(entry.Name, entryData);
                //次のエントリを取得
                entry = zis.GetNextEntry();
            }
            // これ以上エントリが無かったら、ループを抜ける
            while (entry != null);

            // [Content_Types].xmlが無ければエラー。[Content_Types].xmlと.relsはパートではないのでdataから消す
            if (!data.ContainsKey("[Content_Types].xml"))
            {
                // Without this file no part could be given a content type.
                throw new Exception("Not found [Content_Types].xml");
            }

            // The content types must be loaded before the loop below, which looks up each part's
            // type in them.
            ReadContentTypeXml(data["[Content_Types].xml"]);
            data.Remove("[Content_Types].xml");
            // "_rels/.rels" is dropped without being read, so package-level relationships are only
            // those later added through CreateRelationship. Removing a key that is absent does
            // nothing.
            data.Remove("_rels/.rels");

            // パートの取得
            IList<string> key = data.Keys;
            string extension, relPath;
            PackagePart part;

            foreach (String s in key)
            {
                // Override keys carry a leading slash, as PartName values do, so one is added to
                // the entry name: "xl/workbook.xml" is looked up as "/xl/workbook.xml". An
                // override takes precedence over the extension default.
                if (overrideContentTypes.ContainsKey("/" + s))
                {
                    part = new PackagePart(this, new Uri("/" + s, UriKind.Relative), overrideContentTypes["/" + s], data[s]);
                }
                else
                {
                    extension = System.IO.Path.GetExtension(s);
                    // *.relキャンセル
                    if (extension == ".rels")
                    {
                        // .rels entries hold relationships for other parts and are read through
                        // relPath below, so they do not become parts here. This check sits in the
                        // else branch, so it only applies to names that are not listed as
                        // overrides.
                        continue;
                    }
                    // The extension is looked up without its dot, so ".png" becomes "png". A name
                    // with neither an Override nor a matching Default entry throws
                    // KeyNotFoundException.
                    part = new PackagePart(this, new Uri("/" + s, UriKind.Relative), defaultContentTypes[extension.Substring(1)], data[s]);
                }
                // A part's relationships are looked up under the same "dir/_rels/name.rels" name
                // that Save writes. A part without that entry keeps an empty relationship list.
                relPath = CreateRelationshipEntryName(part.Uri.OriginalString);
                if(data.ContainsKey(relPath)){
                    ReadRelationship(part, data[relPath]);
                }
                packagePartList.Add(part);
            }

            zis.Close();
        }

        /// <summary>
        /// 現在のエントリのデータを終端まで読み取る。
        /// </summary>
        /// <param name="zis">読み取り位置がエントリ先頭にあるZipInputStream</param>
        /// <returns>エントリのデータ</returns>
        private byte[] ReadEntryData(ZipInputStream zis)
        {
            MemoryStream ms = new MemoryStream();
            byte[] buffer = new byte[4096];
            int count;
            // Read returns 0 at the end of the current entry, not the whole archive, so the loop
            // copies exactly one entry in chunks of up to 4096 bytes.
            while ((count = zis.Read(buffer, 0, buffer.Length)) > 0)
            {
                ms.Write(buffer, 0, count);
            }
            return ms.ToArray();
        }

        /// <summary>
        /// [Content_Types].xmlのバイト配列表現を作成する。
        /// </summary>
        private byte[] CreateContentTypeXml()
        {
            MemoryStream ms = new MemoryStream();
            // A StreamWriter with Encoding.UTF8 writes the UTF-8 byte order mark, so the returned
            // bytes start with it.
            StreamWriter sw = new StreamWriter(ms, Encoding.UTF8);

            // スキーマの追加。
            sw.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\" ?>");
            sw.Write("<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">");
            // xml,relsは必須なので"xml"、"rels"を追加
            sw.Write("<Default Extension=\"xml\" ContentType=\"application/xml\" />");
            // The fixed "xml" and "rels" Default lines come first. Entries from
            // defaultContentTypes follow in sorted key order, then one Override per part name.
            sw.Write("<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\" />");

            IList<string> key = defaultContentTypes.Keys;
            foreach (String s in key)
            {
                // Extensions and content types are written as they are, without the escaping that
                // XmlValidateString gives relationship targets.
                sw.Write("<Default Extension=\"" + s + "\" ContentType=\"" + defaultContentTypes[s] + "\" />");
            }
            key = overrideContentTypes.Keys;
            foreach (String s in key)
            {
                sw.Write("<Override PartName=\"" + s + "\" ContentType=\"" + overrideContentTypes[s] + "\" />");
            }

            sw.Write("</Types>");
            // Flush moves the writer's buffered text into ms; without it, ToArray would miss the
            // last characters.
            sw.Flush();

            return ms.ToArray();
        }

        /// <summary>
        /// [Content_Type].xmlの中に含まれるデータを読み取る。
        /// </summary>
        /// <param name="data_ContentType">[Content_Type].xmlの中身</param>
        private void ReadContentTypeXml(byte[] data_ContentType)
        {
            XmlDocument xmlDocument = new XmlDocument();
            // A null resolver stops XmlDocument from fetching external resources, such as a
            // referenced DTD, while loading.
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(new MemoryStream(data_ContentType));
            if (!xmlDocument.HasChildNodes)
            {
                throw new Exception("Invalid data of [Content_Type].xml");
            }
            //<Types>を取り出す
            XmlNode typesNode = xmlDocument.GetElementsByTagName("Types")[0];
            // Whitespace between elements is dropped by XmlDocument's default loading. Any other
            // child node, such as a comment, reaches the final else and throws.
            foreach (XmlNode thisNode in typesNode.ChildNodes)
            {
                if (thisNode.Name == "Default")
                {
                    // Attributes are taken by position, not by name: the first is the key
                    // (Extension or PartName) and the second the content type. A key that appears
                    // twice makes SortedList.Add throw ArgumentException.
                    defaultContentTypes.Add(thisNode.Attributes[0].Value, thisNode.Attributes[1].Value);
                }
                else if (thisNode.Name == "Override")
                {
                    overrideContentTypes.Add(thisNode.Attributes[0].Value, thisNode.Attributes[1].Value);
                }
                else
                {
                    throw new Exception("Unknown child tag of tag \"Types\". Name of child tag = " + thisNode.Name + ".");
                }
            }
        }

        /// <summary>
        /// パートリレーションシップ情報を取得。
        /// </summary>
        /// <param name="relList">リレーションシップのリスト</param>
        /// <returns>リレーションシップ情報のバイト配列</returns>
        private byte[] CreateRelationshipXmlDocument(List<Relationship> relList)
        {
            MemoryStream ms = new MemoryStream();
            StreamWriter sw = new StreamWriter(ms, Encoding.UTF8);

            sw.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\" ?>");
            sw.Write("<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">");
            foreach (Relationship rel in relList)
            {
                // Id and Type are written as they are; only Target goes through XmlValidateString.
                sw.Write("<Relationship Id=\"" + rel.Id);
                sw.Write("\" Type=\"" + rel.RelationshipType);
                sw.Write("\" Target=\"" + XmlValidateString(rel.TargetUri.OriginalString));
                // TargetMode is written only for External, so Internal relationships rely on the
                // absent attribute. ReadRelationship turns a missing attribute back into Internal.
                if (rel.TargetMode == TargetMode.External)
                {
                    sw.Write("\" TargetMode=\"" + rel.TargetMode.ToString());
                }
                sw.Write("\" />");
            }
            sw.Write("</Relationships>");
            sw.Flush();

            return ms.ToArray();
        }

        /// <summary>
        /// リレーションシップを読み取る。
        /// </summary>
        /// <param name="part">リレーションシップが属するパッケージパート</param>
        /// <param name="relationshipData">リレーションシップデータ</param>
        private void ReadRelationship(PackagePart part, byte[] relationshipData)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(new MemoryStream(relationshipData));
            // Only the first Relationships element is read. Each of its children becomes one
            // relationship on the given part, with the part's URI as its source.
            XmlNode relationshipNode = xmlDocument.GetElementsByTagName("Relationships")[0];

            foreach (XmlNode relation in relationshipNode.ChildNodes)
            {
                // Each Relationship element starts from the defaults, so one without TargetMode
                // is Internal whatever the element before it said.
                string id = string.Empty;
                string relType = string.Empty;
                string target = string.Empty;
                TargetMode targetMode = TargetMode.Internal;
                // Attributes are matched by name here, unlike in ReadContentTypeXml, so their
                // order does not matter. Unknown ones are ignored, and a missing one leaves its
                // value as the empty string.
                foreach (XmlAttribute attr in relation.Attributes) {
                    if (attr.Name == "Id")
                    {
                        id = attr.Value;
                    }
                    else if (attr.Name == "Type")
                    {
                        relType = attr.Value;
                    }
                    else if (attr.Name == "Target")
                    {
                        // The target text is kept as written and becomes a RelativeOrAbsolute Uri,
                        // so both a part-relative path like "worksheets/sheet1.xml" and an
                        // absolute external address are accepted.
                        target = attr.Value;
                    }
                    else if (attr.Name == "TargetMode")
                    {
                        // TargetModeはどっちか
                        if (attr.Value == "External")
                        {
                            targetMode = TargetMode.External;
                        }
                        else
                        {
                            // Any TargetMode text other than "External" counts as Internal.
                            targetMode = TargetMode.Internal;
                        }
                    }
                }
                // リレーションシップをパッケージに登録
                part.AddRelationship(new Relationship(this, part.Uri, new Uri(target,UriKind.RelativeOrAbsolute), targetMode, relType, id));
            }
        }

        /// <summary>
        /// リレーションシップのエントリ名を取得。
        /// </summary>
        /// <param name="originalString">パートのパス</param>
        /// <returns>リレーションシップの保存パス</returns>
        private string CreateRelationshipEntryName(string originalString)
        {
            // Scans the whole string so that the position of the last slash wins.
            int directoryNamePosition = 0;
            for (int i = 0; i < originalString.Length; i++)
            {
                if (originalString[i] == '/')
                {
                    directoryNamePosition = i;
                }
            }
            // スラッシュの直後に"_rels"を挿入する。
            originalString = originalString.Insert(directoryNamePosition + 1, "_rels/");
            // パート名の後ろに.rels付与
            originalString += ".rels";

            // Example: "/xl/worksheets/sheet1.xml" has its last slash at index 14, so "_rels/"
            // goes in at 15 and ".rels" is appended. Dropping the leading slash gives
            // "xl/worksheets/_rels/sheet1.xml.rels". "/document.xml" gives
            // "_rels/document.xml.rels". Dropping the first character assumes the part name starts
            // with a slash.
            return originalString.Substring(1);
        }

        /// <summary>
        /// xmlで使えない文字を変換
        /// </summary>
        /// <param name="inputString">変換前の文字列</param>
        /// <returns>xmlで使えない文字に変換済みの文字列</returns>
        ///<remarks>
        /// xmlで使えない文字（"、<、>、&）を変換する
        /// </remarks>
        public string XmlValidateString(string inputString)
        {
            // "&" must be replaced first, or the "&" inside "&quot;", "&lt;" and "&gt;" would be
            // escaped again. Example: "a&b<c" becomes "a&amp;b&lt;c".
            string result = inputString.Replace("&", "&amp;");
            result = result.Replace("\"", "&quot;");
            result = result.Replace("<", "&lt;");
            result = result.Replace(">", "&gt;");
            return result;
        }
    }

    /// <summary>
    /// パッケージパートクラス。内部クラス。
    /// </summary>
    internal class PackagePart
    {
        /// <summary>
        /// パートにアクセスできるパッケージ
        /// </summary>
        private Package parentPackage;
        /// <summary>
        /// パートパス
        /// </summary>
        private Uri partUri;
        /// <summary>
        /// パートリレーションシップのリスト
        /// </summary>
        private List<Relationship> relationshipList;
        /// <summary>
        /// パートに書き込まれるデータ
        /// </summary>
        private Byte[] partData;
        /// <summary>
        /// パートのコンテントタイプ
        /// </summary>
        private string contentType;
        /// <summary>
        /// パートの圧縮方法。Parts are deflated unless this is NotCompressed.
        /// </summary>
        private CompressionOption compressionOption = CompressionOption.SuperFast;

        /// <summary>
        /// Packageクラス内からのみ使用可。PackagePartクラスの新しいインスタンスを初期化。
        /// </summary>
        /// <param name="package">パートの親となるパッケージ</param>
        /// <param name="partUri">パートパス</param>
        /// <param name="contentType">パートのコンテントタイプ</param>
        internal PackagePart(Package package, Uri partUri, string contentType)
        {
            // The list is created first so that a part from either constructor can take
            // relationships straight away.
            relationshipList = new List<Relationship>();

            parentPackage = package;
            this.partUri = partUri;
            this.contentType = contentType;
        }

        /// <summary>
        /// Packageクラス内からのみ使用可。PackagePartクラスの新しいインスタンスを初期化。
        /// </summary>
        /// <param name="package">パートの親となるパッケージ</param>
        /// <param name="partUri">パートパス</param>
        /// <param name="contentType">パートのコンテントタイプ</param>
        /// <param name="partData">パートに書くデータ</param>
        internal PackagePart(Package package, Uri partUri, string contentType, Byte[] partData)
            : this(package, partUri, contentType)
        {
            // Parts read by Extract get their bytes here, while parts from CreatePart start
            // without data.
            this.partData = partData;
        }
        
        /// <summary>
        /// 既存リレーションシップの追加。
        /// </summary>
        /// <param name="relationship">追加したいリレーションシップ</param>
        public void AddRelationship(Relationship relationship)
        {
            // The relationship is added as given, and its id is not checked against those already
            // in the list. ReadRelationship uses this to keep the ids from the file.
            relationshipList.Add(relationship);
        }

        /// <summary>
        /// リレーションシップの作成。
        /// </summary>
        /// <param name="targetUri">リレーションシップのターゲット</param>
        /// <param name="targetMode">リレーションシップのターゲットモード</param>
        /// <param name="relationshipType">リレーションシップの型</param>
        /// <returns>作成したリレーションシップ</returns>
        public Relationship CreateRelationship(Uri targetUri, TargetMode targetMode, string relationshipType)
        {
            // リレーションシップIDを作成。今使われているリレーションシップ数 + 1 がID。
            string id = "rId" + (relationshipList.Count + 1).ToString();

            // The source is this part's URI, so Save writes the relationship into this part's
            // .rels entry. After "rId1" to "rId3" have been loaded from a file, the next id is
            // "rId4".
            Relationship relationship = new Relationship(parentPackage, partUri, targetUri, targetMode, relationshipType, id);

            // リレーションシップをリストに追加。
            relationshipList.Add(relationship);

            return relationship;
        }

        /// <summary>
        /// パートにあるリレーションシップの取得。
        /// </summary>
        /// <param name="id">リレーションシップID</param>
        /// <returns>見つけたリレーションシップ。見つけられなかったらnull</returns>
        public Relationship GetRelationship(string id)
        {
            foreach (Relationship relationship in relationshipList)
            {
                if (relationship.Id == id)
                {
                    return relationship;
                }
            }
            return null;
        }

        /// <summary>
        /// リレーションシップをリストで取得。
        /// </summary>
        /// <returns>リレーションシップのリスト</returns>
        public List<Relationship> GetRelationshipList()
        {
            // Returns the part's own list, not a copy, so changes made through it are what Save
            // writes.
            return relationshipList;
        }

        #region プロパティ
        /// <summary>
        /// パートを親としているパッケージを取得。
        /// </summary>
        public Package Package
        {
            get
            {
                return parentPackage;
            }
        }

        /// <summary>
        /// パートに格納されているデータを取得。
        /// </summary>
        public Byte[] PartData
        {
            get
            {
                return partData;
            }
            set
            {
                // Save writes whatever array is held here as the entry body.
                partData = value;
            }
        }

        /// <summary>
        /// パートの圧縮方法を取得または設定。
        /// </summary>
        public CompressionOption CompressionOption
        {
            get
            {
                return compressionOption;
            }
            set
            {
                compressionOption = value;
            }
        }

        /// <summary>
        /// パートのURIを取得。
        /// </summary>
        public Uri Uri
        {
            get
            {
                return partUri;
            }
        }

        /// <summary>
        /// パートがリレーションシップをもっているかどうかをプロパティで返す。
        /// </summary>
        public bool HasRelationship
        {
            get
            {
                // Save writes a .rels entry for this part only when this is true.
                if (relationshipList.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        #endregion プロパティ
    }

    /// <summary>
    /// リレーションシップクラス。内部クラス。
    /// </summary>
    internal class Relationship
    {
        /// <summary>
        /// リレーションシップID
        /// </summary>
        private string id;
        /// <summary>
        /// リレーションシップが属するパッケージ
        /// </summary>
        private Package parentPackage;
        /// <summary>
        /// リレーションシップの型
        /// </summary>
        private string relationshipType;
        /// <summary>
        /// リレーションシップのあるパートのURI
        /// </summary>
        private Uri sourceUri;
        /// <summary>
        /// リレーションシップモード
        /// </summary>
        private TargetMode targetMode;
        /// <summary>
        /// リレーションシップターゲットのURI
        /// </summary>
        private Uri targetUri;

        /// <summary>
        /// PackageクラスとPackagePartクラスから使える。Relationshipクラスの新しいインスタンスを初期化。.
        /// </summary>
        /// <param name="package">リレーションシップが属するパッケージのインスタンス</param>
        /// <param name="sourceUri"></param>
        /// <param name="targetUri"></param>
        /// <param name="targetMode"></param>
        /// <param name="relationshipType"></param>
        /// <param name="id"></param>
        public Relationship(Package package, Uri sourceUri, Uri targetUri, TargetMode targetMode, string relationshipType, string id)
        {
            // Every field is set once here and only exposed through getters, so a relationship
            // cannot change after it is created. sourceUri is null for package-level
            // relationships.
            parentPackage = package;
            this.sourceUri = sourceUri;
            this.targetUri = targetUri;
            this.targetMode = targetMode;
            this.relationshipType = relationshipType;
            this.id = id;
        }

        #region プロパティ
        /// <summary>
        /// リレーションシップが属するパッケージ。
        /// </summary>
        public Package Package
        {
            get
            {
                return parentPackage;
            }
        }

        /// <summary>
        /// リレーションシップのあるパートのURI。
        /// </summary>
        public Uri SourceUri
        {
            get
            {
                return sourceUri;
            }
        }

        /// <summary>
        /// リレーションシップターゲットのURI。
        /// </summary>
        public Uri TargetUri
        {
            get
            {
                // Save writes this Uri's OriginalString, escaped, as the Target attribute.
                return targetUri;
            }
        }

        /// <summary>
        /// リレーションシップモード。
        /// </summary>
        public TargetMode TargetMode
        {
            get
            {
                // Save compares this with External to decide whether to write the TargetMode
                // attribute.
                return targetMode;
            }
        }

        /// <summary>
        /// リレーションシップ型。
        /// </summary>
        public string RelationshipType
        {
            get
            {
                return relationshipType;
            }
        }

        /// <summary>
        /// リレーションシップID。
        /// </summary>
        public string Id
        {
            get
            {
                return id;
            }
        }
        #endregion プロパティ
    }
}
