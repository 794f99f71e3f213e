using System;
using System.Collections;
using System.Collections.Generic;

namespace SelvoNor.ViewCore.EventArguments
{
    /// <summary>
    /// The base class for all constructions of panel contents for a TabPanel or SearchPanel
    /// </summary>
    public abstract class PriorityConstructionArgumentsBase<T> : EventArgs, IEnumerable<T>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PriorityConstructionArgumentsBase() : base()
        {
            items = new SortedList<long, T>();
        }

        /// <summary>
        /// The number of items added
        /// </summary>
        public int Count { get { return items.Values.Count; } }

        /// <summary>
        /// Add a tab
        /// </summary>
        /// <param name="item">The tab to add</param>
        /// <param name="priority">The priority of the tab, 9 is the lowest priority and 0 is the highest priority</param>
        public virtual void Add(T item, int priority)
        {
            int subPriority = 0;

            while (items.ContainsKey(((long)priority << 32) + subPriority))
            {
                subPriority++;
            }

            items.Add(((long)priority << 32) + subPriority, item);
        }

        /// <summary>
        /// Returns a list of all the tabs that would be shown
        /// </summary>
        public IList<T> Items
        {
            get
            {
                return items.Values;
            }
        }

        /// <summary>
        /// IEnumerable interface implementation
        /// </summary>
        /// <returns>The enumerator</returns>
        public IEnumerator<T> GetEnumerator()
        {
            return items.Values.GetEnumerator();
        }

        /// <summary>
        /// IEnumerable interface implementation
        /// </summary>
        /// <returns>The enumerator</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.Values.GetEnumerator();
        }

        private SortedList<long, T> items;
    }
}
