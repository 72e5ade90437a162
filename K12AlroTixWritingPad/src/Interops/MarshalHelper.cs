/*
 * Reads fields out of an unmanaged struct by byte offset. A fixed-width ANSI text field becomes a
 * string and a one-byte flag becomes a bool, where any nonzero byte counts as true. Both methods
 * swallow any exception and fall back to an empty string or false.
 */
using K12AlroTixWritingPad.Interops;
using System;
using System.Runtime.InteropServices;

namespace K12AlroTixWritingPad.Interops
{
    public class MarshalHelper
    {
        public static string GetString(IntPtr structObj, int nPos, int nSize)
        {
            string strValue = "";

            try
            {
                // The buffer is one byte longer than nSize and that byte is left zero, so the copy
                // always ends in a terminator. With nSize 4 and the bytes 'A', 'B', 0, 'C', the
                // read stops at the zero and yields "AB".
                byte[] bValue = new byte[nSize + 1];
                for (int j = nPos; j < nPos + nSize; j++)
                {
                    bValue[j - nPos] = Marshal.ReadByte(structObj, j);
                }

                GCHandle hValue = GCHandle.Alloc(bValue, GCHandleType.Pinned);
                try
                {
                    IntPtr ptrValue = hValue.AddrOfPinnedObject();
                    if (ptrValue == IntPtr.Zero)
                    {
                        return string.Empty;
                    }

                    strValue = Marshal.PtrToStringAnsi(ptrValue).ToString();
                }
                finally
                {
                    hValue.Free();
                }

            }
            catch (Exception)
            {
            }
            
            return strValue;
        }

        public static bool GetBool(IntPtr structObj, int nPos)
        {
            bool bValue = false;

            try
            {
                bValue = Marshal.ReadByte(structObj, nPos) == 0 ? false : true;
            }
            catch (Exception)
            {

            }

            return bValue;
        }
    }
}
