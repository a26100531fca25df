namespace Gravity.Chicken
{
    /// <summary>
    /// 角色武器类型
    /// </summary>
    public enum WeaponType
    {
        /// <summary>
        /// 无
        /// </summary>
        None,
        /// <summary>
        /// 枪
        /// </summary>
        Gun,
    }
}
