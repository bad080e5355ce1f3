/*
 * Declares a shared delegate type for callbacks that take and return nothing.
 */
namespace AFramework
{
    public static class CustomDelegate
    {
        public delegate void void_None();
    }
}
