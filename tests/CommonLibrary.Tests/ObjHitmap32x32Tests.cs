/*
 * Tests ObjHitmap32x32 through its public list. One test writes single cells, checks the Base64
 * byte order and reads the cells back; the other checks that a box leaves its right and bottom
 * ends unset.
 */
using System;
using Xunit;

namespace CommonLibrary.Tests
{
    public class ObjHitmap32x32Tests
    {
        [Fact]
        public void CellsWrittenAsTheControlWritesThemComeBackThroughBase64()
        {
            // Each pair is (column, row). Columns 0 and 31 reach the highest and lowest bit of a
            // word.
            int[][] cells = { new[] { 0, 0 }, new[] { 31, 0 }, new[] { 5, 15 }, new[] { 0, 15 }, new[] { 31, 15 } };
            ObjHitmap32x32 written = new ObjHitmap32x32();
            foreach (int[] cell in cells)
            {
                // Both ends are exclusive, so a box one wide and one high sets a single cell.
                written.SetBoxForClient(cell[0], cell[1], cell[0] + 1, cell[1] + 1);
            }

            string base64 = written.GetBase64();
            byte[] bytes = Convert.FromBase64String(base64);
            Assert.Equal(128, bytes.Length);
            // Row 0 first, each word's most significant byte first: columns 0 and 31 of row 0.
            Assert.Equal(new byte[] { 0x80, 0, 0, 0x01 }, new[] { bytes[0], bytes[1], bytes[2], bytes[3] });

            ObjHitmap32x32 read = new ObjHitmap32x32();
            read.SetBase64(base64);
            for (int j = 0; j < 32; j++)
            {
                for (int i = 0; i < 32; i++)
                {
                    bool expected = Array.Exists(cells, cell => cell[0] == i && cell[1] == j);
                    Assert.True(expected == ((read.lstHitmap[j] & (0x80000000 >> i)) != 0), $"cell ({i}, {j})");
                }
            }
        }

        [Fact]
        public void BoxCoversItsColumnsAndRowsWithBothEndsExclusive()
        {
            ObjHitmap32x32 hitmap = new ObjHitmap32x32();
            hitmap.SetBoxForClient(2, 3, 5, 6);

            for (int j = 0; j < 32; j++)
            {
                // Columns 2, 3 and 4 are 0x20000000, 0x10000000 and 0x08000000, which sum to
                // 0x38000000. Only rows 3 to 5 hold it.
                uint expected = j >= 3 && j < 6 ? 0x38000000u : 0u;
                Assert.Equal(expected, hitmap.lstHitmap[j]);
            }
        }
    }
}
