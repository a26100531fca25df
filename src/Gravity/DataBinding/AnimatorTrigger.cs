using System;

namespace Gravity.DataBinding
{
    /// <summary>
    /// Bindable trigger: the bound view plays its animation each time SetTrigger is called.
    /// </summary>
    public class AnimatorTrigger
    {
        public event Action Triggered;

        public void SetTrigger()
        {
            var handler = Triggered;
            if (handler != null)
                handler();
        }
    }
}
