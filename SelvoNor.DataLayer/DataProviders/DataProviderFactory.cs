using System;
using System.Collections.Generic;

namespace SelvoNor.DataLayer.DataProviders
{
    /// <summary>
    /// Maps a data provider interface and its entity type to the class that implements it. Used as
    /// <c>Singleton&lt;DataProviderFactory&gt;.Instance</c>.
    /// </summary>
    public class DataProviderFactory
    {
        private readonly Dictionary<Tuple<Type, Type>, Func<object>> providers = new Dictionary<Tuple<Type, Type>, Func<object>>();

        /// <summary>
        /// Registers <typeparamref name="TClass"/> as the provider of <typeparamref name="TInterface"/> for
        /// <typeparamref name="TEntity"/>. A second registration of the same pair replaces the first.
        /// </summary>
        public void Register<TInterface, TClass, TEntity>() where TClass : TInterface, new()
        {
            lock (providers)
            {
                providers[Tuple.Create(typeof(TInterface), typeof(TEntity))] = () => new TClass();
            }
        }

        /// <summary>
        /// Gets a new instance of the class registered for <typeparamref name="TInterface"/> and
        /// <typeparamref name="TEntity"/>.
        /// </summary>
        /// <exception cref="InvalidOperationException">Nothing is registered for the pair.</exception>
        public TInterface Get<TInterface, TEntity>()
        {
            Func<object> create;
            lock (providers)
            {
                if (!providers.TryGetValue(Tuple.Create(typeof(TInterface), typeof(TEntity)), out create))
                {
                    throw new InvalidOperationException(string.Format("No data provider is registered for {0} and {1}.", typeof(TInterface).FullName, typeof(TEntity).FullName));
                }
            }
            return (TInterface)create();
        }
    }
}
