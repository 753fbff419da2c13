/*
 * Generic contract that maps one request message type to one response type through Handle.
 */
namespace CoreComponents.UseCaseInteractors
{
    public interface IRequestHandler<RequestMessageType, ResponseMessageType>
    {
        ResponseMessageType Handle(RequestMessageType request);
    }
}
