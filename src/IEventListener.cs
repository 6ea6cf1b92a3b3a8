/// <summary>
/// Lets an object attach and detach its event handlers as a pair.
/// </summary>
public interface IEventListener
{
    void AddEventHandlers();
    void RemoveEventHandlers();
}
