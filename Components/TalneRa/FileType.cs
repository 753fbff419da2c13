/*
 * Entity row naming a file type; the only entity here with a nullable TimeStamp.
 */
namespace TalneRa
{
    using System;

    public class FileTypeEntity
    {
        public System.Guid ID { get; set; }
        public string Type { get; set; }
        public Nullable<System.DateTime> TimeStamp { get; set; }
    }
}
