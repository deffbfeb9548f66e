/*
 * Option<T> variant with no value; the internal constructor lets a None carry the exception that
 * produced it.
 */
using System;

namespace GenTools
{
    public class None<T> : Option<T>
    {        
        public None() : base(OptionType.None) { }
        internal None(Exception ex) : base(OptionType.None,ex){}        
    }
}
