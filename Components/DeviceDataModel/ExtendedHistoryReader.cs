/*
 * Holds extended-history definitions: an Id, the pump family and variant pairs that apply, and the
 * parameters to read. These classes carry data only and do no parsing or checking.
 */
using System;
using System.Collections.Generic;

namespace DeviceDataModel
{
    public class ExtendedHistoryReader
    {
        public List<ExtendedHistory> ExtendedHistory { get; set; }
    }

    public class ExtendedHistory
    {
        public string Id { get; set; }
        public List<Pumps> Pumps { get; set; }
        public List<HistoryParams> HistoryParams { get; set; }
    }

    public class Pumps
    {
        public string Family { get; set; }
        public string Variant { get; set; }
    }


    public class HistoryParams
    {
        public string Operation { get; set; }
        public string Title { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Register is held as text and Length as a ushort count; nothing here converts or checks
        /// them.
        /// </summary>
        public string Register { get; set; }
        public ushort Length { get; set; }
        public string Type { get; set; }
        public bool IsIdData { get; set; }
    }
}
