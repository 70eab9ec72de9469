/*
 * Runs a callback over and over on its own named thread and sleeps a fixed period between passes.
 * Suspend and Resume switch a flag that skips or allows calls, and Stop aborts the thread. The
 * non-generic Timer wraps Timer<Object> and adapts a parameterless Action to it. The thread starts
 * in the constructor, so calls begin without a separate start step.
 */
using log4net;
using System;
using System.Reflection;
using System.Threading;

namespace PrivaLin
{
    public class Timer : ITimer
    {
        Timer<Object> _Timer;
        public Timer(Action callback, int period, string timerThreadName = "MetroTimer",bool isUseThreadPool = false)
        {
            // The lambda discards its argument, so callback never sees the null passed as
            // parameters.
            _Timer = new Timer<Object>(par=>callback(), null, period, timerThreadName, isUseThreadPool);
        }

        /// <summary>
        /// 暂停定时器
        /// </summary>
        public void Suspend()
        {
            _Timer.Suspend();
        }

        /// <summary>
        /// 恢复定时器
        /// </summary>
        public void Resume()
        {
            _Timer.Resume();
        }

        /// <summary>
        /// 停止执行
        /// </summary>
        public void Stop()
        {
            _Timer.Stop();
        }
    }

    public class Timer<T> : ITimer
    {
        static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private Action<T> TimerCallBack;
        private T TimerCallBackParameters;
        private int Period;
        private bool IsUseThreadPool;
        private Thread timerThread;

        /// <summary>
        /// It starts true, so the first call happens as soon as the thread begins, before the first
        /// sleep.
        /// </summary>
        private bool IsRun = true;

        /// <summary>
        /// 初始化定时器
        /// </summary>
        /// <param name="callback">定时器回调方法</param>
        /// <param name="parameters">回调方法参数</param>
        /// <param name="period">定时器执行周期（单元：毫秒）</param>
        /// <param name="timerThreadName">定时器名称，默认为MetroTimer</param>
        public Timer(Action<T> callback, T parameters, int period, string timerThreadName = "MetroTimer", bool isUseThreadPool = false)
        {
            TimerCallBack = callback;
            TimerCallBackParameters = parameters;
            Period = period;
            IsUseThreadPool = isUseThreadPool;
            
            timerThread = new Thread(TimerCallMethod);
            timerThread.Name = timerThreadName;
            // The thread is not marked as background, so it can keep the process alive until Stop
            // is called.
            timerThread.Start();
        }

        /// <summary>
        /// 暂停定时器
        /// </summary>
        public void Suspend()
        {
            // This only skips calls: the thread still wakes every Period milliseconds, and a call
            // that is already running finishes.
            IsRun = false;
        }

        /// <summary>
        /// 恢复定时器
        /// </summary>
        public void Resume()
        {
            IsRun = true;
        }
        private void TimerCallMethod(Object statue)
        {
            if (TimerCallBack != null)
            {
                if (IsUseThreadPool)
                {
                    // IsRun is read each pass; the loop runs until Stop aborts the thread, so Resume
                    // after Suspend restarts the calls.
                    while (true)
                    {
                        if (IsRun)
                        {
                            // Calls are queued and the loop does not wait for them, so with a 300
                            // ms period a 1000 ms callback leads to several running at once.
                            ThreadPool.QueueUserWorkItem(state => TimerCallBack(TimerCallBackParameters));
                        }
                        Thread.Sleep(Period);
                    }
                }
                else
                {
                    while (true)
                    {
                        if (IsRun)
                        {
                            // The call runs on the timer thread itself, so with Period 1000 and a
                            // 300 ms callback, calls start about 1300 ms apart.
                            TimerCallBack(TimerCallBackParameters);
                        }
                        Thread.Sleep(Period);
                    }
                }
            }
        }

        /// <summary>
        /// 停止执行
        /// </summary>
        public void Stop()
        {
            if (timerThread != null)
            {
                timerThread.Abort();
            }
        }
    }
}
