// Stands in for UniRx's AsyncSubject: keeps an observable's last value and is the awaiter that `await` uses on it.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace UniRx
{
    public sealed class AsyncSubject<T> : IObserver<T>, INotifyCompletion
    {
        T lastValue;
        bool hasValue;
        Exception error;
        Action continuation;

        public bool IsCompleted { get; private set; }

        /// <summary>
        /// Unlike UniRx's AsyncSubject, which ignores values once stopped, this stub keeps
        /// overwriting lastValue after OnCompleted or OnError.
        /// </summary>
        public void OnNext(T value)
        {
            lastValue = value;
            hasValue = true;
        }

        public void OnError(Exception e)
        {
            error = e;
            finish();
        }

        public void OnCompleted()
        {
            finish();
        }

        void finish()
        {
            IsCompleted = true;
            var c = continuation;
            continuation = null;
            if (c != null) c();
        }

        public AsyncSubject<T> GetAwaiter()
        {
            return this;
        }

        public void OnCompleted(Action continuation)
        {
            if (IsCompleted) continuation();
            else this.continuation += continuation;
        }

        public T GetResult()
        {
            if (!IsCompleted) throw new InvalidOperationException("AsyncSubject is not completed yet");
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
            if (!hasValue) throw new InvalidOperationException("sequence is empty");
            return lastValue;
        }
    }
}
