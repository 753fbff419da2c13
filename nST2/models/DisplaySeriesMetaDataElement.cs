namespace nST2.models
{
    /// <summary>
    /// Presentation details of one chart series: whether it is shown and its label.
    /// </summary>
    public class DisplaySeriesMetaDataElement
    {
        public DisplaySeriesMetaDataElement(bool isEnabled, string title)
        {
            IsEnabled = isEnabled;
            Title = title;
        }

        public bool IsEnabled { get; set; }

        public string Title { get; set; }
    }
}
