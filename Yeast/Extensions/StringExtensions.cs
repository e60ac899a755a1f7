/*
 * Extension forms of string.IsNullOrWhiteSpace; they can be called on a null reference, since the
 * call passes null through.
 */
namespace Yeast.Extensions
{
    public static class StringExtensions
    {
        public static bool IsNullOrWhiteSpace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        public static bool IsNotNullOrWhiteSpace(this string value)
        {
            return !string.IsNullOrWhiteSpace(value);
        }
    }
}
