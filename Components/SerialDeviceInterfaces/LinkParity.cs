namespace SerialDeviceInterfaces
{
    /// <summary>
    /// Parity of a serial link, apart from any serial port library.
    /// </summary>
    public enum LinkParity
    {
        None,
        Odd,
        Even
    }
}
