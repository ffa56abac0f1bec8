/*
 * Unit tests of Projection's image functions and CustomMatrix's matrix routines, run without going
 * through the scenes. Images are flat float arrays of height×width pixels with three channels
 * each, so channel c of pixel (row i, column j) sits at index (i·width + j)·3 + c. The warps take
 * a 3×3 homogeneous matrix whose translation in the first row moves pixels along rows.
 */
using System;
using UnityEngine;
using Xunit;

public class ImageLibraryTests
{
    // A 3×4 image whose pixel (row i, column j) holds 10·i + j in each channel.
    static float[] Ramp(int height, int width)
    {
        float[] image = new float[height * width * 3];
        for (int i = 0; i < image.Length; i++)
        {
            // i/3 is the pixel index, and dividing it by width gives the row while taking it
            // modulo width gives the column. For example, i = 17 is pixel 5 at row 1, column 1,
            // which holds 11.
            image[i] = 10 * (i / 3 / width) + i / 3 % width;
        }
        return image;
    }

    /// <summary>
    /// The 1 in the first row's last column adds one to the row coordinate, so pixel (i, j) moves
    /// to (i + 1, j).
    /// </summary>
    static readonly float[,] NextRow = { { 1, 0, 1 }, { 0, 1, 0 }, { 0, 0, 1 } };

    [Fact]
    public void ProjectionMatrixMapsTheFourPoints()
    {
        float[] x = { 0, 0, 10, 10 }, y = { 0, 10, 0, 10 };
        // The corner (10, 10) goes to (25, 25), while an affine map fitted to the other three
        // corners would send it to (20, 20), so only a projective matrix can satisfy all four
        // points.
        float[] tx = { 0, 0, 20, 25 }, ty = { 0, 20, 0, 25 };
        Engine.Output = null;
        float[,] m = Projection.Projection_matrix(x, y, tx, ty);
        for (int n = 0; n < 4; n++)
        {
            // d is the homogeneous divisor, and the mapped point is the first two rows divided by
            // it.
            float d = m[2, 0] * x[n] + m[2, 1] * y[n] + m[2, 2];
            Assert.Equal(tx[n], (m[0, 0] * x[n] + m[0, 1] * y[n] + m[0, 2]) / d, 3);
            Assert.Equal(ty[n], (m[1, 0] * x[n] + m[1, 1] * y[n] + m[1, 2]) / d, 3);
        }
    }

    [Fact]
    public void WarpsMoveTheImageAsTheMatrixSays()
    {
        float[] src = Ramp(3, 4);
        float[] backward = Projection.bwarping(src, NextRow, 3, 4);
        float[] forward = Projection.fwarping(src, NextRow, 3, 4);
        float[] spread = Projection.fwarping_i(src, NextRow, 3, 4);
        // Row 1 now holds what row 0 held; row 0 received nothing.
        for (int j = 0; j < 4; j++)
        {
            // Index j + 4 is column j of row 1, which receives row 0's value in both warps.
            Assert.Equal(src[j * 3], backward[(j + 4) * 3]);
            Assert.Equal(src[j * 3], forward[(j + 4) * 3]);
            Assert.Equal(src[(j + 4) * 3 + 2], forward[(j + 8) * 3 + 2]);
            // No source pixel lands in row 0, so all three warps leave it at 0.
            Assert.Equal(0, backward[j * 3]);
            Assert.Equal(0, forward[j * 3]);
            Assert.Equal(0, spread[j * 3]);
        }
        Assert.Equal(src[1 * 3], spread[(1 + 4) * 3]);
        // Half a row down, row 1 is the mean of rows 0 and 1.
        float[] half = Projection.fwarping_i(src, new float[,] { { 1, 0, 0.5f }, { 0, 1, 0 }, { 0, 0, 1 } }, 3, 4);
        Assert.Equal((src[2 * 3] + src[(2 + 4) * 3]) / 2, half[(2 + 4) * 3]);
    }

    [Fact]
    public void InterpolationFillsAHoleWithTheMeanAndLeavesTheBorder()
    {
        float[] src = new float[3 * 3 * 3];
        for (int i = 0; i < src.Length; i++)
        {
            // Only pixel 4, the centre of the 3×3 image, is 0, and every other pixel holds 90.
            src[i] = i / 3 == 4 ? 0 : 90;
        }
        float[] image = Projection.interpolation(src, 3, 3);
        // The centre becomes the mean of its 3×3 window, (8·90 + 0) / 9 = 80, while border pixel 0
        // comes out 0 rather than 90.
        Assert.Equal(80, image[4 * 3]);
        Assert.Equal(0, image[0]);
    }

    [Fact]
    public void HistogramStretchUsesOneScaleAndEachChannelsMinimum()
    {
        // The channel minima are 20, 20, 20, and the largest channel range is 200, so one scale of
        // 255/200 = 1.275 applies to every channel. For example, green is (120 − 20)·1.275 =
        // 127.5.
        float[] image = Projection.hist_st(new float[] { 20, 20, 20, 220, 120, 70 }, 1, 2);
        Assert.Equal(new float[] { 0, 0, 0, 255, 127.5f, 63.75f }, image);
    }

    [Fact]
    public void BoundCheckTakesRowsAgainstHeightAndColumnsAgainstWidth()
    {
        // The first argument is bounded by the fourth (2) and the second by the third (3), with
        // zero allowed and each upper bound excluded. So (1, 2) is inside, while (2, 1) and (0, 3)
        // are outside.
        Assert.True(Projection.bound_check(1, 2, 3, 2));
        Assert.False(Projection.bound_check(2, 1, 3, 2));
        Assert.False(Projection.bound_check(0, 3, 3, 2));
        Assert.False(Projection.bound_check(-1, 0, 3, 2));
        Assert.False(Projection.bound_check(0, -1, 3, 2));
    }

    static void AssertIdentity(float[,] product)
    {
        for (int i = 0; i < product.GetLength(0); i++)
        {
            for (int j = 0; j < product.GetLength(1); j++)
            {
                Assert.Equal(i == j ? 1 : 0, product[i, j], 3);
            }
        }
    }

    [Fact]
    public void InversesTimesTheOriginalGiveTheIdentity()
    {
        Engine.Output = null;
        float[,] a = new float[8, 8];
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                // The diagonal holds 10 + i and the other entries lie between -2 and 2. For
                // example, a[1, 0] = 7 % 5 − 2 = 0.
                a[i, j] = i == j ? 10 + i : (i * 7 + j * 3) % 5 - 2;
            }
        }
        AssertIdentity(CustomMatrix.matrix_multiple(CustomMatrix.matrix_inverse(a), a));
        float[,] negative = new float[8, 8];
        for (int i = 0; i < 8; i++)
        {
            // This diagonal matrix has a negative first pivot of -2.
            negative[i, i] = i == 0 ? -2 : 1;
        }
        AssertIdentity(CustomMatrix.matrix_multiple(CustomMatrix.matrix_inverse(negative), negative));
        float[,] b = { { 2, 1, 0 }, { 1, 3, 1 }, { 0, 1, 4 } };
        AssertIdentity(CustomMatrix.matrix_multiple(CustomMatrix.matrix_inverse3x3(b), b));
    }

    [Fact]
    public void MatrixMultipleGivesTheProductAndLogsNullOnMismatchedSizes()
    {
        Engine.Output = null;
        // Row (1, 2, 3) times column (1, 0, 1) gives 4, and row (4, 5, 6) times column (0, 1, 1)
        // gives 11.
        float[,] product = CustomMatrix.matrix_multiple(new float[,] { { 1, 2, 3 }, { 4, 5, 6 } }, new float[,] { { 1, 0 }, { 0, 1 }, { 1, 1 } });
        Assert.Equal(new float[,] { { 4, 5 }, { 10, 11 } }, product);
        // The log is cleared so that the mismatch message is its first entry. A 2×3 by 2×2 product
        // logs "NULL" and then throws IndexOutOfRangeException.
        Engine.Log.Clear();
        Assert.Throws<IndexOutOfRangeException>(() => CustomMatrix.matrix_multiple(new float[2, 3], new float[2, 2]));
        Assert.Equal("NULL", Engine.Log[0]);
    }
}
