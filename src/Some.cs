/*
 * Option<T> variant that holds a value; its base constructor also sets up the root branch and the
 * lists the step builders need.
 */
namespace GenTools
{
    public class Some<T> : Option<T>
    {        
        private T _t;
        /// <summary>
        /// The setter is private, so the value is fixed at construction.
        /// </summary>
        public T Value { get { return _t;} private set { _t = value; } }
        
        public Some(T value) : base(OptionType.Some)
        {             
            Value = value;
        }
   
    }
}
