namespace Common
{
    /// <summary>
    /// Why a VestException was thrown.
    /// </summary>
    public enum VestErrorCode
    {
        NotKnown,
        NotFound,
        InvalidData,
        ProcessingError,
        MissingSetup,
        MissingComponent,
        ConnectionError
    }
}
