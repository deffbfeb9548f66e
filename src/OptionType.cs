/*
 * Tags an Option as Some or None; Some is 0, so a default OptionType value means Some.
 */
namespace GenTools
{
    public enum OptionType
    {
        Some = 0, None
    }
   
}
