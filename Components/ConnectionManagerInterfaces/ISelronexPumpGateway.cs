namespace ConnectionManagerInterfaces
{
    /// <summary>
    /// The pump gateway of the Selronex brand.
    /// </summary>
    public interface ISelronexPumpGateway : IPumpGateway
    {
    }
}
