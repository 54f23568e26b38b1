/// <summary>
/// One state of a mission pattern: updated each frame, and tells whether the mission is met.
/// </summary>
public interface IMissionState
{
    void UpdateState();
    bool IsSuccess();
}
