using System;
using System.Collections;
using System.Collections.Generic;
#if !UniRxLibrary
using UnityEngine;
#endif

namespace UniRx
{
    public interface IScheduler
    {
        DateTimeOffset Now { get; }

        IDisposable Schedule(Action action);

        IDisposable Schedule(TimeSpan dueTime, Action action);
    }

    public interface IObservable<T>
    {
        IDisposable Subscribe(IObserver<T> observer);
    }

    public interface IObserver<T>
    {
        void OnCompleted();
        void OnError(Exception error);
        void OnNext(T value);
    }

    public interface IObserver<TValue, TResult>
    {
        TResult OnNext(TValue value);
        TResult OnError(Exception exception);
        TResult OnCompleted();
    }

    public enum CountChangedStatus
    {
        Increment, Decrement, Empty, Max
    }

    public interface IEventPattern<TSender, TEventArgs>
    {
        TSender Sender { get; }
        TEventArgs EventArgs { get; }
    }

    public enum NotificationKind
    {
        OnNext, OnError, OnCompleted
    }

    public interface IStructuralEquatable
    {
        bool Equals(object other, IEqualityComparer comparer);
        int GetHashCode(IEqualityComparer comparer);
    }

    public interface IStructuralComparable
    {
        int CompareTo(object other, IComparer comparer);
    }

    public enum FrameCountType
    {
        Update,
        FixedUpdate,
        EndOfFrame,
    }

    public interface IProgress<T>
    {
        void Report(T value);
    }

    // Readonly Property for Framework design

    public interface IReadOnlyReactiveProperty<T> : IObservable<T>
    {
        T Value { get; }
    }

    // Mutable Property

    public interface IReactiveProperty<T> : IReadOnlyReactiveProperty<T>, IObservable<T>
    {
        new T Value { get; set; }
    }

    public interface ICancelable : IDisposable
    {
        bool IsDisposed { get; }
    }

    public interface IConnectableObservable<T> : IObservable<T>
    {
        IDisposable Connect();
    }

    interface ITuple
    {
        string ToString();
    }
}
