namespace SerialDeviceInterfaces
{
    /// <summary>
    /// Stop bits of a serial link, apart from any serial port library.
    /// </summary>
    public enum LinkStopBits
    {
        None,
        One,
        Two
    }
}
