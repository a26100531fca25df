namespace Gravity
{
    /// <summary>
    /// 标记接口，当对象赋予此标记后将会开启一个二值的标志位，通过对标志位的操作则可以实现对缓存的编码。
    /// </summary>
    public interface IMarkable
    {
        /// <summary>
        /// 脏标记。
        /// </summary>
        int DirtyFlags { get; set; }
    }
}
