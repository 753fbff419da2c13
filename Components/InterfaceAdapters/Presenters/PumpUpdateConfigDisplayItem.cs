/*
 * Display row pairing a fixed id with an editable update item, name and text colour, which starts
 * as black.
 */
using System;
using System.Windows.Media;

namespace InterfaceAdapters.Presenters
{
    public class PumpUpdateConfigDisplayItem
    {
        public PumpUpdateConfigDisplayItem(Guid id, string updateItem, string name)
        {
            ID = id;
            UpdateItem = updateItem;
            Name = name;
            ForegroundColor = new SolidColorBrush(Colors.Black);
        }

        /// <summary>
        /// ID is assigned only by the constructor.
        /// </summary>
        public Guid  ID { get; private set; }
        public string UpdateItem { get; set; }
        public string Name { get; set; }
        public SolidColorBrush ForegroundColor { get; set; }
    }
}
