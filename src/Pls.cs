namespace Docs.Excel
{
    /// <summary>
    /// Класс обёртка для использования массива байт pls
    /// </summary>
    class Pls
    {
        /// <summary>
        /// pls в массиве байт
        /// </summary>
        private byte[] data;

        /// <summary>
        /// data stays null until Init runs. Before that, GetData returns null and GetStream and
        /// Length throw.
        /// </summary>
        public Pls()
        {
        }

        /// <summary>
        /// Инициализировать массив байт pls
        /// </summary>
        public void Init()
        {
            data = (byte[])Resource.ResourceManager.GetObject("Pls");
        }

        /// <summary>
        /// Получить массив байт
        /// </summary>
        /// <returns>Массив байт pls</returns>
        public byte[] GetData()
        {
            return data;
        }

        /// <summary>
        /// Получить поток
        /// </summary>
        /// <returns>Поток из массива байт</returns>
        public System.IO.MemoryStream GetStream()
        {
            // The stream wraps the same array rather than a copy, so writes through the stream
            // change data.
            return new System.IO.MemoryStream(data);
        }

        /// <summary>
        /// Получить размер массива байт
        /// </summary>
        /// <returns>Размер массива байт</returns>
        public long Length
        {
            get { return data.Length; }
        }
    }
}
