/*
 * A coroutine wait timed with Time.realtimeSinceStartup, so it lasts real seconds even when
 * Time.timeScale is zero.
 */
using UnityEngine;
using System.Collections;
using System.Runtime.CompilerServices;

namespace Gravity.Chicken
{
    public class WaitForRealSeconds : IEnumerator
    {
        float end;

        public WaitForRealSeconds(float seconds)
        {
            // Fixed at construction; for example, 2 seconds created at 10.0 waits until 12.0.
            this.end = Time.realtimeSinceStartup + seconds;
        }

        public object Current { get { return null; } }

        public bool MoveNext()
        {
            return Time.realtimeSinceStartup < this.end;
        }

        public void Reset()
        {
            //Unused
        }
    }
}
