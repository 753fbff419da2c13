/*
 * Mutable holder of a parameter's name, register and value, all kept as text for display.
 */
namespace InterfaceAdapters.Presenters
{
    public class DisplayPumpDetails
    {
        /// <summary>
        /// The fields start empty, so the getters return empty text, not null, until a setter runs.
        /// </summary>
        private string _paramName = string.Empty;
        private string _paramRegister = string.Empty;
        private string _paramValue = string.Empty;

        public string ParamName
        {
            get { return _paramName; }
            set { _paramName = value; }
        }

        public string ParamRegister
        {
            get { return _paramRegister; }
            set { _paramRegister = value; }
        }

        public string ParamValue
        {
            get { return _paramValue; }
            set { _paramValue = value; }
        }
    }
}
