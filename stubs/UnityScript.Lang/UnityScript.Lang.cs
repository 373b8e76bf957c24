// Stand-in for the UnityScript runtime types the converted scripts use (UnityScript.Lang): the
// dynamic Array, the .length extension and the parseInt builtin.
using System.Collections;
using System.Globalization;

namespace UnityScript.Lang
{
    /// <summary>UnityScript's growable untyped array.</summary>
    public class Array : CollectionBase
    {
        public Array() { }

        public Array(params object[] items)
        {
            foreach (object item in items)
                InnerList.Add(item);
        }

        /// <summary>Copies a built-in array's elements, e.g. a float[] held as object:
        /// (Array)(System.Array)obj.</summary>
        public static explicit operator Array(System.Array a)
        {
            Array result = new Array();
            foreach (object item in a)
                result.InnerList.Add(item);
            return result;
        }

        public int length { get { return Count; } }

        /// <summary>Writing past the end grows the array, filling the gap with nulls.</summary>
        public object this[int index]
        {
            get { return InnerList[index]; }
            set
            {
                while (InnerList.Count <= index)
                    InnerList.Add(null);
                InnerList[index] = value;
            }
        }

        public void Add(object value) { InnerList.Add(value); }

        /// <summary>Removes and returns the last element.</summary>
        public object Pop()
        {
            object last = InnerList[InnerList.Count - 1];
            InnerList.RemoveAt(InnerList.Count - 1);
            return last;
        }
    }

    /// <summary>UnityScript's .length on strings and built-in arrays.</summary>
    public static class Extensions
    {
        public static int get_length(string s) { return s.Length; }

        public static int get_length(System.Array a) { return a.Length; }
    }

    public static class UnityBuiltins
    {
        public static int parseInt(string value) { return int.Parse(value, CultureInfo.InvariantCulture); }
    }
}
