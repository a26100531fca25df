namespace Blade
{
    /// <summary>
    /// Marks an effect that belongs to a dynamic group of effects.
    /// </summary>
    public interface IDynamicGroupElement
    {
    }
}
