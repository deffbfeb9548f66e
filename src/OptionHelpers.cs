/*
 * Static factories that let callers write Option.Some(x) or Option.None<T>(), plus a reader that
 * unwraps a value.
 */
using System;

namespace GenTools
{
    public static class Option
    {
        public static Option<T> None<T>()
        {
            return new None<T>();
        }
        public static Option<T> Some<T>(T value)
        {
            return new Some<T>(value);
        }
        /// <summary>
        /// Throws InvalidOperationException for None instead of returning default(T).
        /// </summary>
        public static T ReadValue<T> (Option<T> opt)
        {
            T ret;
            if (opt.MatchSome(out ret))
                return ret;
            else
                throw new InvalidOperationException();
        }   
       
    }
}
