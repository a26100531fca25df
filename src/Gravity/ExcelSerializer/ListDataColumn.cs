using System.Collections.Generic;

namespace Gravity.ExcelSerializer
{
    /// <summary>
    /// A column that holds one value per row as a list.
    /// </summary>
    public class ListDataColumn<T> : List<T>, IDataColumn<T>
    {
        public T GetValue(long row)
        {
            return this[(int)row];
        }
    }
}
