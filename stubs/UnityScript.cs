// UnityScript runtime replacement: the members of UnityScript.Lang that the converted scripts call,
// written from those calls. Dynamic calls hand on to Boo.Lang's RuntimeServices.
using System.Collections;
using Boo.Lang.Runtime;

namespace UnityScript.Lang
{
	// A dynamic array; Add(a, new object[] { b, c }) appends a, b and c, so that a row reads [a, b, c].
	public class Array : ArrayList
	{
		public int length => Count;

		public void Add(object value, params object[] values)
		{
			base.Add(value);
			AddRange(values);
		}
	}

	public static class UnityRuntimeServices
	{
		public static object Invoke(object target, string name, object[] args, System.Type scriptBaseType) => RuntimeServices.Invoke(target, name, args);
		public static object GetProperty(object target, string name) => RuntimeServices.GetProperty(target, name);
		public static IEnumerator GetEnumerator(object enumerable) => RuntimeServices.GetEnumerable(enumerable).GetEnumerator();
	}

	public static class UnityBuiltins
	{
		public static int parseInt(string value) => int.Parse(value);
		public static int parseInt(float value) => (int)value;
		public static int parseInt(int value) => value;
	}
}
