namespace VelvaDex
{
    public enum TaskReturnVal
    {
        None,
        ExitTask,
        ExitApp,
    }

    public enum TaskManagerStatus
    {
        None,
        FadeIn,
        FadeOut,
    }

    public enum TaskManagerReturnVal
    {
        None,
        Exit,
    }

    /// <summary>
    /// A screen of the game, run by TaskManager: Start, then Update and Render each frame, then End.
    /// </summary>
    public interface TaskBase
    {
        void Start();
        void End();
        TaskReturnVal Update();
        void Render();
    }
}
