/*
 * Declares the JSON node kinds with fixed numeric values, plus compact or indented output modes.
 */
namespace SimpleJSON
{
    public enum JSONNodeType
    {
        Array = 1,
        Object = 2,
        String = 3,
        Number = 4,
        NullValue = 5,
        Boolean = 6,
        None = 7,
        Custom = 255,
    }
    public enum JSONTextMode
    {
        Compact,
        Indent
    }
}
