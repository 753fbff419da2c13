/*
 * Entity row for a stored file with its raw bytes and checksum.
 */
namespace TalneRa
{
    using System;

    public class FileData
    {
        /// <summary>
        /// Key that every file lookup in SqlCompactRepo matches against.
        /// </summary>
        public System.Guid Guid { get; set; }
        public string FileName { get; set; }
        public byte[] Data { get; set; }
        public string Checksum { get; set; }
        public System.Guid FileTypeID { get; set; }
        public System.DateTime TimeStamp { get; set; }
    }
}
