// Stand-in for the Boo runtime types the converted scripts use (Boo.Lang): ICallable and Hash.
using System.Collections;

namespace Boo.Lang
{
    /// <summary>A Boo callable: called with its arguments in an array.</summary>
    public interface ICallable
    {
        object Call(object[] args);
    }

    /// <summary>Boo's hash literal type.</summary>
    public class Hash : Hashtable
    {
        public Hash() { }
    }
}

