using System;
using System.Net;

namespace com.daltenor.util.platform
{
    class DaltenorIPUtils
    {

        private const Int32 INADDR4SZ = 4;
        private const Int32 INADDR16SZ = 16;
        private const Int32 INT16SZ = 2;

        public static bool isIpAddressString(String ipAddressString)
        {
            if (isIPv4Address(ipAddressString) || isIPv6Address(ipAddressString))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool isIPv6Address(String ipAddressString)
        {
            return !(textToNumericFormatV6(ipAddressString) == null);
        }

        public static bool isIPv4Address(String ipAddressString)
        {
            return !(textToNumericFormatV4(ipAddressString) == null);
        }

        private static byte[] textToNumericFormatV4(String src)
        {
            if (src == null || src.Length == 0)
            {
                return null;
            }

            byte[] res = new byte[INADDR4SZ];

            // Text must split into exactly four dot-separated parts; "1.2.3" fails, and so does
            // "1.2.3.4." because of its empty fifth part.
            String[] s = src.Split(new Char[] { '.' });
            int val;
            if (s.Length != INADDR4SZ)
            {
                return null;
            }
            try
            {
                for (int i = 0; i < INADDR4SZ; i++)
                {
                    // Int32.Parse tolerates surrounding spaces and a sign, so " 1" is accepted;
                    // a part too large for Int32 makes the text invalid.
                    val = Int32.Parse(s[i]);
                    if (val < 0 || val > 255)
                    {
                        return null;
                    }
                    res[i] = (byte)(val & 0xff);
                }
            }
            catch (FormatException)
            {
                return null;
            }
            catch (OverflowException)
            {
                return null;
            }

            return res;
        }

        private static byte[] textToNumericFormatV6(String src)
        {
            // Yield the result if the input string is null or too short
            if (src == null || src.Length < 2)
            {
                return null;
            }

            char[] srcB = src.ToCharArray();
            byte[] dst = new byte[INADDR16SZ];

            int srcBLength = srcB.Length;
            // A '%' starts a zone suffix: parsing stops before it, and a trailing '%' with nothing
            // after it is refused.
            int pcIndex = src.IndexOf("%");
            if (pcIndex == srcBLength - 1)
            {
                return null;
            }

            if (pcIndex != -1)
            {
                srcBLength = pcIndex;
            }

            int colonp = -1;
            int i = 0, j = 0;
            char ch;
            // Disregard leading occurrences of colon
            if (srcB[i] == ':')

                // If we don't get a second one then it's a double colon
                if (srcB[++i] != ':')
                {
                    return null;
                }

            // Marks where the current group began, so a dotted IPv4 tail can be cut out from
            // there.
            int savedCharIndex = i;
            bool sawXDigit = false;
            int val = 0;

            while (i < srcBLength)
            {
                ch = srcB[i++];
                int checkVal = -1;
                try
                {
                    // A non-hex character throws and leaves checkVal at -1.
                    checkVal = Convert.ToInt32("" + ch, 16);
                }
                catch (Exception)
                {

                }
                if (checkVal != -1)
                {
                    val <<= 4;
                    val |= checkVal;
                    // The limit is on the value, so more than four significant hex digits fail
                    // while extra leading zeros pass.
                    if (val > 0xffff)
                    {
                        return null;
                    }
                    sawXDigit = true;
                    continue;
                }
                if (ch == ':')
                {
                    savedCharIndex = i;
                    // A colon right after another colon marks "::"; its byte offset j is kept in
                    // colonp, and a second "::" is refused.
                    if (!sawXDigit)
                    {
                        if (colonp != -1)
                        {
                            return null;
                        }
                        colonp = j;
                        continue;
                    }
                    else if (i == srcBLength)
                    {
                        // A single colon ending the text is refused.
                        return null;
                    }
                    if (j + INT16SZ > INADDR16SZ)
                    {
                        return null;
                    }
                    // Each finished group is stored big-endian in two bytes, so "1a2b" becomes
                    // 0x1a, 0x2b.
                    dst[j++] = (byte)((val >> 8) & 0xff);
                    dst[j++] = (byte)(val & 0xff);
                    sawXDigit = false;
                    val = 0;
                    continue;
                }
                // A dot switches to an IPv4 tail when four bytes still fit: the text from the
                // group start must hold exactly three dots and parse as IPv4, and it fills the
                // next four bytes.
                if (ch == '.' && ((j + INADDR4SZ) <= INADDR16SZ))
                {
                    String ia4 = src.Substring(savedCharIndex, (srcBLength - savedCharIndex));

                    // check this IPv4 address has 3 dots, i.e. A.B.C.D
                    int dotAmount = 0, dotIndex = 0;
                    while ((dotIndex = ia4.IndexOf('.', dotIndex)) != -1)
                    {
                        dotAmount++;
                        dotIndex++;
                    }
                    if (dotAmount != 3)
                    {
                        return null;
                    }
                    byte[] byteArr = textToNumericFormatV4(ia4);
                    if (byteArr == null)
                    {
                        return null;
                    }
                    for (int k = 0; k < INADDR4SZ; k++)
                    {
                        dst[j++] = byteArr[k];
                    }
                    sawXDigit = false;
                    break; // '\0' was seen; we're done
                }
                // Any other character, or a dot with no room left, makes the text invalid.
                return null;
            }
            // Flushes the last group, which no colon closed.
            if (sawXDigit)
            {
                if (j + INT16SZ > INADDR16SZ)
                {
                    return null;
                }
                dst[j++] = (byte)((val >> 8) & 0xff);
                dst[j++] = (byte)(val & 0xff);
            }

            // Expands "::" by moving the n bytes written after the gap to the end and zeroing
            // their old places; for "1::2", j is 4, colonp 2 and n 2, giving 00 01, twelve zero
            // bytes, 00 02.
            if (colonp != -1)
            {
                int n = j - colonp;

                // A full 16 bytes leaves no room for the gap, so "::" with eight groups is
                // refused.
                if (j == INADDR16SZ)
                {
                    return null;
                }
                for (i = 1; i <= n; i++)
                {
                    dst[INADDR16SZ - i] = dst[colonp + n - i];
                    dst[colonp + n - i] = 0;
                }
                j = INADDR16SZ;
            }
            // Without "::", exactly eight groups, or six plus an IPv4 tail, must fill all 16
            // bytes.
            if (j != INADDR16SZ)
            {
                return null;
            }

            // convert to "mapped" form ,i.e. if the ipv6 could be mapped to an ipv4 address then do this
            byte[] newdst = convertFromIPv4MappedAddress(dst);
            if (newdst != null)
            {
                return newdst;
            }
            else
            {
                return dst;
            }
        }

        public static byte[] convertFromIPv4MappedAddress(byte[] addr)
        {
            if (isIPv4MappedAddress(addr))
            {
                byte[] newAddr = new byte[INADDR4SZ];
                System.Array.Copy(addr, 12, newAddr, 0, INADDR4SZ);
                return newAddr;
            }
            return null;
        }

        private static bool isIPv4MappedAddress(byte[] addr)
        {
            // Shorter arrays, such as a four-byte IPv4 address, never count as mapped.
            if (addr.Length < INADDR16SZ)
            {
                return false;
            }
            if ((addr[0] == 0x00) && (addr[1] == 0x00) && (addr[2] == 0x00) && (addr[3] == 0x00) && (addr[4] == 0x00)
                && (addr[5] == 0x00) && (addr[6] == 0x00) && (addr[7] == 0x00) && (addr[8] == 0x00) && (addr[9] == 0x00)
                && (addr[10] == 0xff) && (addr[11] == 0xff))
            {
                return true;
            }
            return false;
        }

        public static String calculateNetworkAddress(IPAddress inetAddress, short prefix)
        {
            byte[] addressBytes = inetAddress.GetAddressBytes();

            byte[] networkBytes = new byte[addressBytes.Length];

            for (int i = 0; i < addressBytes.Length; i++)
            {
                // cidr is how many prefix bits fall in byte i: whole bytes are kept, bytes past
                // the prefix are zeroed, and a split byte keeps its top cidr bits.
                short cidr = (short)(prefix - 8 * i);
                if (cidr >= 8)
                {
                    networkBytes[i] = addressBytes[i];
                }
                else if (cidr <= 0)
                {
                    networkBytes[i] = 0;
                }
                else
                {
                    networkBytes[i] = (byte)(addressBytes[i] & ~((1 << (8 - cidr)) - 1));
                }
            }

            return new IPAddress(networkBytes).ToString();
        }
    }
}
