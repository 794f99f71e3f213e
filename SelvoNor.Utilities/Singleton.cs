using System;

namespace SelvoNor.Utilities
{
    /// <summary>
    /// Gives one shared instance of <typeparamref name="T"/> per application domain, created on first use.
    /// </summary>
    public static class Singleton<T> where T : class, new()
    {
        private static readonly Lazy<T> instance = new Lazy<T>(() => new T());

        public static T Instance
        {
            get { return instance.Value; }
        }
    }
}
