using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using System.Reflection;

namespace SelvoNor.Controls.Columns
{
	/// <summary>
	/// Represents a collection of column header
	/// </summary>
	public class ColumnCollection : CollectionBase, IDisposable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ColumnCollection"/> class.
		/// </summary>
		public ColumnCollection()
		{
		}

		/// <summary>
		/// A column belongs to at most one collection. Adding it here first removes it from any
		/// other collection. Adding it again to this collection lists it twice.
		/// </summary>
		private void SetCollectionItem(Column item)
		{
			if (item.Collection != null && item.Collection != this)
			{
				item.Collection.Remove(item);
			}
			item.Collection = this;
		}

		private void EnsureItemNotNull(Column item)
		{
			if (item == null)
				throw new ArgumentNullException();
		}

        /// <summary>
        /// Adds the specified column.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <returns></returns>
        public int Add(Column column)
		{
			EnsureItemNotNull(column);
			SetCollectionItem(column);
			return List.Add(column);
		}

		/// <summary>
		/// Inserts the specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <param name="item">The item.</param>
		public void Insert(int index, Column item)
		{
            EnsureItemNotNull(item);
			SetCollectionItem(item);
			List.Insert(index, item);
		}

		/// <summary>
		/// Removes the specified item.
		/// </summary>
		/// <param name="item">The item.</param>
		public void Remove(Column item)
		{
			EnsureItemNotNull(item);
			// Ownership is cleared only when this collection owns the column, so removing a column
			// owned elsewhere leaves that link intact.
			if (item.Collection == this)
			{
				item.Collection = null;
			}
			List.Remove(item);
		}


		/// <summary>
		/// Gets a value indicating whether this instance contains the specified item.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>
		///   <c>true</c> if this instance contains the specified item; otherwise, <c>false</c>.
		/// </returns>
		public bool Contains(Column item)
		{
			return List.Contains(item);
		}

        /// <summary>
        /// Gets the index of the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        public int IndexOf(Column item)
		{
			return List.IndexOf(item);
		}

        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="array">The array.</param>
        /// <param name="index">The index.</param>
        public void CopyTo(Column[] array, int index)
		{
			List.CopyTo(array, index);
		}

		/// <summary>
		/// Gets the <see cref="Column"/> at the specified index.
		/// </summary>
		/// <value></value>
		public Column this[int index]
		{
			get
			{
				// An index at or past Count returns null instead of throwing. A negative index
				// still goes to the list and throws.
				if (List.Count == 0 || index >= List.Count)
				{
					return null;
				}
				return (Column)List[index];
			}
		}

		/// <summary>
		/// Releases the unmanaged resources used by the block view and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		internal virtual void Dispose(bool disposing)
		{
			// Free Managed Resources Here, only when called from Dispose and not from the finalizer.
			if (disposing)
				foreach (Column column in List)
					((IDisposable)column).Dispose();
		}

		/// <summary>
		/// Gets the total width of the collection.
		/// </summary>
		/// <value>The total width.</value>
		public int TotalWidth
		{
			get
			{
				// The sum is recomputed on every call, and an empty collection gives 0.
				int width = 0;
				foreach (Column column in List)
					width += column.Width;
				return width;
			}
		}

		#region IDisposable Members

		/// <summary>
		/// Releases the unmanaged resources used by the block view and optionally releases the managed resources.
		/// </summary>
		void IDisposable.Dispose()
		{
			lock (this)
			{
				// Finalization is suppressed first; the columns are released here, never by the
				// finalizer.
				GC.SuppressFinalize(this);
				Dispose(true);
			}
		}

		/// <summary>
		/// Destructor of the class
		/// </summary>
		~ColumnCollection()
		{
			Dispose(false);
		}

		#endregion
	}

	#region Other classes
    /// <summary>
    /// Class ColumnConverter.
    /// </summary>
    internal class ColumnConverter
	{
        /// <summary>
        /// Class CollectionItemConverter.
        /// </summary>
        internal class CollectionItemConverter : TypeConverter
		{
		    /// <summary>
		    /// Returns whether this converter can convert the object to the specified type, using the specified context.
		    /// </summary>
		    /// <param name="context">The context.</param>
		    /// <param name="destinationType">The destination type.</param>
		    /// <returns>true if this converter can perform the conversion; otherwise, false.</returns>
		    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				// Supporting InstanceDescriptor lets designer serialization rebuild the item
				// through code.
				if (destinationType == typeof(InstanceDescriptor))
				{
					return true;
				}
				return base.CanConvertTo(context, destinationType);
			}

		    /// <summary>
		    /// Converts to.
		    /// </summary>
		    /// <param name="context">The context.</param>
		    /// <param name="culture">The culture.</param>
		    /// <param name="value">The value.</param>
		    /// <param name="destinationType">The destination type.</param>
		    /// <returns>System.Object.</returns>
		    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, 
                                             object value, Type destinationType)
			{
				if (destinationType == typeof(InstanceDescriptor))
				{
					// This needs the value's type to have a public parameterless constructor,
					// since the descriptor is built with no arguments.
					return new InstanceDescriptor(value.GetType().GetConstructor(Type.EmptyTypes), null, false);
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}
		}
    }
	#endregion
}
