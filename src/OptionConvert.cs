/*
 * Maps an Option<T> to an Option<R> through one function, returning a None in place of an
 * exception when something fails.
 */
using System;

namespace GenTools
{
    public static class OptionConvert<T, R>
    {
       
        /// <summary>
        /// A None input gives None&lt;R&gt; without calling the function. A thrown exception
        /// becomes a None&lt;R&gt; that carries it in ExOption, and a null function gives a
        /// None&lt;R&gt; with an exception describing that.
        /// </summary>
        public static Option<R> Cont(Func<Option<T>, Option<R>> onContinue, Option<T> arg)
        {
            if (arg.MatchNone())
            {
                return new None<R>();
            }

           else if (onContinue != null)
            {
                try
                {
                    return onContinue(arg);
                }
                catch (Exception ex)
                {
                    return new None<R>(ex);
                }
            }
                       
            else
            return new None<R>(new Exception("Continuation function is nothing"));
        }
    }
}
