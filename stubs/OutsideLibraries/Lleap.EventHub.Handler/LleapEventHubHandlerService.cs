// Stand-in for the maker's Lleap.EventHub.Handler library: the event-hub client that the maker's host program hands
// to its windows. No event hub runs here; this plain stand-in lets the code that carries it around run.
namespace Lleap.EventHub.Handler.Services.LleapEventHubHandler
{
    public class LleapEventHubHandlerService
    {
    }
}
