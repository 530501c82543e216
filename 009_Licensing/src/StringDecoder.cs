/// <summary>
/// Decodes a string by subtracting 5225 from each character code and returns the interned result.
/// </summary>
internal static class StringDecoder
{
    internal static string Decode(string encoded)
    {
        char[] chars = encoded.ToCharArray();
        for (int index = chars.Length; index-- > 0; )
        {
            chars[index] = (char)(chars[index] - 5225);
        }
        return string.Intern(new string(chars));
    }
}
