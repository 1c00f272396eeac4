// Stands in for UniRx's Observable.NextFrame: an observable that fires once on the next frame's Update.
using System;
using System.Collections;

namespace UniRx
{
    public enum FrameCountType
    {
        Update
    }

    public struct Unit
    {
        public static readonly Unit Default = new Unit();
    }

    public static class Observable
    {
        public static IObservable<Unit> NextFrame(FrameCountType frameCountType = FrameCountType.Update)
        {
            return new NextFrameObservable();
        }

        class NextFrameObservable : IObservable<Unit>
        {
            public IDisposable Subscribe(IObserver<Unit> observer)
            {
                var subscription = new Subscription();
                MainThreadDispatcher.Instance.StartCoroutine(nextFrame(observer, subscription));
                return subscription;
            }

            static IEnumerator nextFrame(IObserver<Unit> observer, Subscription subscription)
            {
                // The coroutine steps once per frame, in the frame's Update pass.
                yield return null;
                if (subscription.disposed) yield break;
                observer.OnNext(Unit.Default);
                observer.OnCompleted();
            }
        }

        class Subscription : IDisposable
        {
            public bool disposed;
            public void Dispose() { disposed = true; }
        }
    }
}
