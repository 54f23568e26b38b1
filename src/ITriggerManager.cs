/// <summary>
/// Told by TriggerDestructible when one of its watched destructibles has broken.
/// </summary>
public interface ITriggerManager
{
    void OnTrigger();
}
