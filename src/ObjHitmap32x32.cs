using System;
using System.Collections.Generic;

namespace CommonLibrary
{
    /// <summary>
    /// A 32x32 bit area: row j is lstHitmap[j], and column i of a row is the bit 0x80000000 >> i. Its
    /// Base64 form is the 32 words as 128 bytes, row 0 first and each word's most significant byte first.
    /// </summary>
    public class ObjHitmap32x32
    {
        public List<uint> lstHitmap = new List<uint>(new uint[32]);

        /// <summary>
        /// Sets columns x1 to x2-1 in rows y1 to y2-1; both ends are exclusive.
        /// </summary>
        public void SetBoxForClient(int x1, int y1, int x2, int y2)
        {
            for (int j = y1; j < y2; j++)
            {
                for (int i = x1; i < x2; i++)
                {
                    lstHitmap[j] |= 0x80000000 >> i;
                }
            }
        }

        public string GetBase64()
        {
            byte[] bytes = new byte[lstHitmap.Count * 4];
            for (int j = 0; j < lstHitmap.Count; j++)
            {
                bytes[j * 4] = (byte)(lstHitmap[j] >> 24);
                bytes[j * 4 + 1] = (byte)(lstHitmap[j] >> 16);
                bytes[j * 4 + 2] = (byte)(lstHitmap[j] >> 8);
                bytes[j * 4 + 3] = (byte)lstHitmap[j];
            }

            return Convert.ToBase64String(bytes);
        }

        public void SetBase64(string strBase64)
        {
            byte[] bytes = Convert.FromBase64String(strBase64);
            for (int j = 0; j < lstHitmap.Count; j++)
            {
                lstHitmap[j] = (uint)(bytes[j * 4] << 24 | bytes[j * 4 + 1] << 16 | bytes[j * 4 + 2] << 8 | bytes[j * 4 + 3]);
            }
        }
    }
}
