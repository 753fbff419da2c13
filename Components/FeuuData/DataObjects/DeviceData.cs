/*
 * Holds the state gathered for one device as plain settable properties. These cover the addresses
 * and values read for firmware, module, bootloader, processor board and parameters, plus flags for
 * match, software version and selection. No property checks or derives anything, so every value is
 * whatever the caller last assigned.
 */
namespace FeuuData.DataObjects
{
    public class DeviceData
    {
        #region properties
        /// <summary>
        /// The addresses are ushort, so they range from 0 to 65535 and start at 0.
        /// </summary>
        private ushort _FirmWareAddress;

        /// <summary>
        /// Every string field starts as string.Empty rather than null, so string methods can be
        /// called on an untouched instance.
        /// </summary>
        private string _Name = string.Empty;
        private ushort _ModuleAddress;
        private string _Module = string.Empty;
        private string _ModuleType = string.Empty;
        private string _InstalledSoftware = string.Empty;
        private string _DefaultSoftware = string.Empty;
        private string _SoftwareDescription = string.Empty;
        /// <summary>
        /// False until a caller sets it; nothing in this class changes it.
        /// </summary>
        private bool _GotSoftwareVersion;

        private ushort _BootLoaderAddress;
        private string _BootLoader = string.Empty;
        private ushort _ProcessorBoardAddress;
        private string _ProcessorBoard = string.Empty;
        private ushort _ParameterAddress;
        private string _Parameter = string.Empty;
        /// <summary>
        /// Starts false and changes only through the Match setter.
        /// </summary>
        private bool _Match;
        /// <summary>
        /// These three int fields start at -1, not 0, so code that reads them before any assignment
        /// gets -1.
        /// </summary>
        private int _BaseParameterID = -1;
        private int _Generation = -1;
        private int _ParameterOffset = -1;
        /// <summary>
        /// Exposed through the property named Checked.
        /// </summary>
        private bool _SelectedDevice;
        #endregion



        #region constructor
        /// <summary>
        /// Empty; all starting values come from the field initializers above.
        /// </summary>
        public DeviceData()
        {

        }
        #endregion

        #region public get/set methods
        /// <summary>
        /// Plain get and set pairs with no validation: any ushort, any string including null and
        /// any int including negatives is stored as given.
        /// </summary>
        public ushort FirmWareAddress
        {
            get { return _FirmWareAddress; }
            set { _FirmWareAddress = value; }
        }
        public ushort ModuleAddress
        {
            get { return _ModuleAddress; }
            set { _ModuleAddress = value; }
        }
        public ushort BootLoaderAddress
        {
            get { return _BootLoaderAddress; }
            set { _BootLoaderAddress = value; }
        }
        public ushort ProcessorBoardAddress
        {
            get { return _ProcessorBoardAddress; }
            set { _ProcessorBoardAddress = value; }
        }
        public ushort ParameterAddress
        {
            get { return _ParameterAddress; }
            set { _ParameterAddress = value; }
        }
        public string BootLoader
        {
            set { _BootLoader = value; }
            get { return _BootLoader; }
        }
        public string ProcessorBoard
        {
            set { _ProcessorBoard = value; }
            get { return _ProcessorBoard; }
        }
        public string Parameter
        {
            set { _Parameter = value; }
            get { return _Parameter; }
        }
        public string Module
        {
            set { _Module = value; }
            get { return _Module; }
        }
        public string ModuleType
        {
            set { _ModuleType = value; }
            get { return _ModuleType; }
        }
        public string InstalledSoftware
        {
            set { _InstalledSoftware = value; }
            get { return _InstalledSoftware; }
        }
        public string DefaultSoftware
        {
            set { _DefaultSoftware = value; }
            get { return _DefaultSoftware; }
        }
        public string SoftwareDescription
        {
            set { _SoftwareDescription = value; }
            get { return _SoftwareDescription; }
        }
        public bool Match
        {
            set { _Match = value; }
            get { return _Match; }
        }
        /// <summary>
        /// Keeps the -1 start until assigned; the setter accepts any int, negatives included.
        /// </summary>
        public int BaseParameterID
        {
            set { _BaseParameterID = value; }
            get { return _BaseParameterID; }
        }
        public int Generation
        {
            set { _Generation = value; }
            get { return _Generation; }
        }
        public int ParameterOffset
        {
            set { _ParameterOffset = value; }
            get { return _ParameterOffset; }
        }
        public string Name
        {
            set { _Name = value; }
            get { return _Name; }
        }
        public bool GotSoftwareVersion
        {
            set { _GotSoftwareVersion = value; }
            get { return _GotSoftwareVersion; }
        }
        /// <summary>
        /// Reads and writes _SelectedDevice, so the property name and the field name differ.
        /// </summary>
        public bool Checked
        {
            set { _SelectedDevice = value; }
            get { return _SelectedDevice; }
        }
        #endregion
    }
}
