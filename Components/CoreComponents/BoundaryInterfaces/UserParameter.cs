/*
 * Holds one user-facing parameter: a selected flag, a name, an address and a value.
 */
namespace CoreComponents.BoundaryInterfaces
{

    public class UserParameter
    {
        private bool _selected;
        private string _value;

        public bool Selected
        {
            get { return _selected; }
            set { _selected = value; }
        }
        public string Name { get; set; }
        public string Address { get; set; }

        public string Value
        {
            get { return _value; }
            // Null input and empty input are both stored as null, so setting "" and then reading
            // back gives null. Any other text is kept as a new string made by string.Copy.
            set { _value = (string.IsNullOrEmpty(value)) ? null : string.Copy(value); }
        }
    }
}
