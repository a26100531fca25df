namespace Gravity
{
    /// <summary>
    /// 数据列接口，对外提供泛型方法的列数据。
    /// </summary>
    /// <typeparam name="T">列对外提供的数据类型</typeparam>
    public interface IDataColumn<T>
    {
        /// <summary>
        /// 获取某行的值。
        /// </summary>
        /// <param name="row">行编号</param>
        T GetValue(long row);
    }
}
