/*
 * Wraps a drag payload of type T with a Handled flag, and reads it back from an IDataObject stored
 * under the key typeof(DragDropData<T>); a missing data object or payload yields null.
 */
using System.Windows;

namespace Lorvidex.Controls
{
    /// <summary>
    /// Represents drag/drop data fro ListBoxes/ListViews.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class DragDropData<T>
        where T : class
    {
        private bool handled;

        public DragDropData(T data)
        {
            this.Data = data;
        }

        public T Data { get; }

        public bool Handled
        {
            get { return handled; }
            set { handled = value; }
        }

        public static T GetData(IDataObject data)
        {
            DragDropData<T> ddata = GetDragDropData(data);
            if (ddata == null) return default(T);

            return ddata.Data;
        }

        public static DragDropData<T> GetDragDropData(IDataObject data)
        {
            if (data == null) return null;
            // Lookup uses the exact closed generic type, so data stored for one T is not found
            // when asked for with another.
            return data.GetData(typeof(DragDropData<T>)) as DragDropData<T>;
        }
    }
}
