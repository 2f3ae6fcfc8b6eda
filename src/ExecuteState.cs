/*
 * Lists the three playback states a run can be in.
 */
namespace HerbertEditor
{
    public enum ExecuteState
    {
        Pause,
        Stop,
        Play
    }
}
