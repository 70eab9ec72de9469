namespace PrivaLin
{
    /// <summary>
    /// 定时器
    /// </summary>
    public interface ITimer
    {
        /// <summary>
        /// 暂停定时器
        /// </summary>
        void Suspend();

        /// <summary>
        /// 恢复定时器
        /// </summary>
        void Resume();

             /// <summary>
             /// 停止执行    
             /// </summary>
        void Stop();
    }
}
