/*
 * Defines contracts for validatable, resettable state, for flushing, and a typed store that
 * combines both.
 */
namespace Contracts
{
    interface IStateSource
    {
        bool IsValid();
        object Current { get; }
        void Reset();
    }

    interface IFlushable
    {
        void Flush();
    }

    interface IValueStore<T> : IStateSource, IFlushable
    {
        /// <summary>
        /// Typed as T, whereas the inherited Current is typed object.
        /// </summary>
        T Payload { get; }

    }

}
