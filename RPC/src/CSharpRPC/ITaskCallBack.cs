namespace CSharpRPC
{
    /// <summary>
    /// What sends a task's reports to the console; TaskCallBack is the one that does.
    /// </summary>
    public interface ITaskCallBack
    {
    }
}
