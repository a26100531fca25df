/*
 * Holds a method name and its argument string as two public fields.
 */
using UnityEngine;

namespace Gravity.Platform
{
	public class JavaMessage
	{
		public string method;
		public string args;
	}
}
