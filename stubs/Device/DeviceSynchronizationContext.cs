// The device's main context: posted work (await continuations, Handler.Post) runs on pool threads, so the
// app's blocking .Result calls never deadlock. It counts posted work still to run and async void methods
// still running, so the device can tell when the app has gone idle.
using System;
using System.Threading;

namespace AndroidDevice
{
    sealed class DeviceSynchronizationContext : SynchronizationContext
    {
        int pending;
        int operations;
        internal Action<Exception> Crash;

        internal int Pending => Volatile.Read(ref pending);

        internal int Operations => Volatile.Read(ref operations);

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref pending);
            ThreadPool.QueueUserWorkItem(_ =>
            {
                var previous = Current;
                SetSynchronizationContext(this);
                try
                {
                    Android.App.Host.RunMain(() => d(state));
                }
                catch (Exception ex)
                {
                    Crash?.Invoke(ex);
                }
                finally
                {
                    SetSynchronizationContext(previous);
                    Interlocked.Decrement(ref pending);
                }
            });
        }

        public override void OperationStarted() => Interlocked.Increment(ref operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        public override SynchronizationContext CreateCopy() => this;
    }
}
