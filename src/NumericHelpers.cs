using System;
  
namespace CVRPlus_USER_USB
{
/// <summary>
/// Small numeric helpers exposed by this library.
/// </summary>
public class Sub
{
    /// <summary>
    /// Parses hex digits without a prefix, reading from the last character back. For example, "1A"
    /// gives 1*16 + 10 = 26 and "" gives 0. Characters outside 0-9, A-F and a-f are not rejected.
    /// The 64-bit total wraps around after 16 digits.
    /// </summary>
    public static long StringToHex(string s)
    {
        long absoluteValue = 0;
        long multiplicator = 1;
        int posFromEnd = 0;
        while (posFromEnd < s.Length)
        {
            char c = s[s.Length - 1 - posFromEnd];

            //   48-57_  A-F      a-f 
            if (c >= 0x41 && c <= 0x46)
            {
                c = Convert.ToChar(10 + (c - 0x41));
            }
            else if (c >= 0x61 && c <= 0x66)
            {
                c = Convert.ToChar(10 + (c - 0x61));
            }
            else
            {
                c = (char)(c - 0x30);
            }

            absoluteValue += c * multiplicator;
            multiplicator *= 0x10;

            posFromEnd++;
        }
        return absoluteValue;
    }
}


public class AddClass
{
    public static long Add(long i, long j)
    {
        return i + j;
    }
}

public class MultiplyClass
{
    public static long Muliply(long i, long j)
    {
        return i * j;
    }
}
}
