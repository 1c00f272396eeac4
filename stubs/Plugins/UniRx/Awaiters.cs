// Stands in for UniRx's awaiters for AsyncOperation, coroutines (IEnumerator) and observables; they resume on the frame loop.
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using UniRx.Async;
using UnityEngine;

namespace UniRx
{
    public static class AwaiterExtensions
    {
        public static AsyncOperationAwaiter GetAwaiter(this AsyncOperation asyncOperation)
        {
            return new AsyncOperationAwaiter(asyncOperation);
        }

        /// <summary>Runs the enumerator as a coroutine of the hidden dispatcher and completes when it ends.</summary>
        public static EnumeratorAwaiter GetAwaiter(this IEnumerator enumerator)
        {
            var awaiter = new EnumeratorAwaiter();
            MainThreadDispatcher.Instance.StartCoroutine(awaiter.run(enumerator));
            return awaiter;
        }

        public static AsyncSubject<T> GetAwaiter<T>(this IObservable<T> source)
        {
            var subject = new AsyncSubject<T>();
            source.Subscribe(subject);
            return subject;
        }
    }
}

namespace UniRx.Async
{
    public struct AsyncOperationAwaiter : INotifyCompletion
    {
        readonly AsyncOperation asyncOperation;

        public AsyncOperationAwaiter(AsyncOperation asyncOperation)
        {
            this.asyncOperation = asyncOperation;
        }

        public bool IsCompleted { get { return asyncOperation.isDone; } }

        public void GetResult() { }

        public void OnCompleted(Action continuation)
        {
            MainThreadDispatcher.Instance.StartCoroutine(waitDone(asyncOperation, continuation));
        }

        static IEnumerator waitDone(AsyncOperation asyncOperation, Action continuation)
        {
            while (!asyncOperation.isDone) yield return null;
            continuation();
        }
    }

    public sealed class EnumeratorAwaiter : INotifyCompletion
    {
        Exception error;
        Action continuation;

        public bool IsCompleted { get; private set; }

        internal IEnumerator run(IEnumerator enumerator)
        {
            while (true)
            {
                object current;
                try
                {
                    if (!enumerator.MoveNext()) break;
                    current = enumerator.Current;
                }
                catch (Exception e)
                {
                    error = e;
                    break;
                }
                // What the enumerator yields (null, WaitForSeconds, a nested IEnumerator...) is waited for by the frame loop.
                yield return current;
            }
            IsCompleted = true;
            var c = continuation;
            continuation = null;
            if (c != null) c();
        }

        public void OnCompleted(Action continuation)
        {
            if (IsCompleted) continuation();
            else this.continuation += continuation;
        }

        public void GetResult()
        {
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }
    }
}
