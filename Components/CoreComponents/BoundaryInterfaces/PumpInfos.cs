/*
 * Holds three text settings for one pump: its name, its address and its register length.
 */
namespace CoreComponents.BoundaryInterfaces
{
    public class PumpInfos
    {
        /// <summary>
        /// All three fields start as string.Empty, so each getter returns empty text, not null,
        /// until a caller assigns null.
        /// </summary>
        private string _pumpName = string.Empty;
        private string _pumpAddress = string.Empty;
        private string _regLength = string.Empty;

        public string PumpName
        {
            get { return _pumpName; }
            set { _pumpName = value; }
        }

        public string PumpAddress
        {
            get { return _pumpAddress; }
            set { _pumpAddress = value; }
        }

        public string RegisterLength
        {
            get { return _regLength; }
            set { _regLength = value; }
        }
    }
}
