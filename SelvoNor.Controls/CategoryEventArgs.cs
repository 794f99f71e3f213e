/*
 * Event data that carries the Category an event concerns.
 */
using System;

namespace SelvoNor.Controls
{
    public class CategoryEventArgs:EventArgs
    {
        public CategoryEventArgs(Category category)
        {
            this.Category = category;
        }

        public Category Category { get; private set; }
    }
}
