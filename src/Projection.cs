/*
 * Image routines on flat float RGB buffers, where channel k of pixel (row i, column j) sits at (i
 * * width + j) * 3 + k. A 3x3 projective matrix built by Projection_matrix from four point pairs
 * drives fwarping (forward, one pixel per sample), fwarping_i (forward, spread over four pixels)
 * and bwarping (backward lookup). interpolation smooths with a 3x3 mean, and hist_st stretches
 * contrast. Every routine returns a new buffer of the same size and only reads src.
 */
using UnityEngine;

public class Projection : MonoBehaviour
{
    /// <summary>
    /// x is checked against height and y against width, so x is a row and y a column, matching the
    /// buffer layout.
    /// </summary>
    public  static bool bound_check(int x, int y, int width, int height)
    {
        if (x < 0 || x >= height || y < 0 || y >= width)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Each source pixel is pushed to its truncated target (x, y). Later sources overwrite earlier
    /// ones at the same target, and targets that no source reaches stay 0. With the identity matrix
    /// d is 1 and the image is copied unchanged.
    /// </summary>
    public static float[] fwarping(float[] src, float[,] matrix, int height, int width)
    {
        int x = 0, y = 0;

        double d = 0;

        float[] image = new float[(height * width) * 3];

        for (int i = 0; i < height * width * 3; i++)
        {
            image[i] = 0;
        }
        for (int i = 0; i < height; i++)
        {
            for (int j = 0; j < width; j++)
            {
                for (int k = 0; k < 3; k++)
                {
                    // Homogeneous divisor; the three matrix rows are applied to (i, j, 1).
                    d = matrix[2, 0] * i + matrix[2, 1] * j + matrix[2, 2];

                    // (int) truncates toward zero, so a target of -0.5 becomes row 0 and passes
                    // the bounds check.
                    x = (int)((matrix[0, 0] * i + matrix[0, 1] * j + matrix[0, 2]) / d);
                    y = (int)((matrix[1, 0] * i + matrix[1, 1] * j + matrix[1, 2]) / d);

                    if (!bound_check(x, y, width, height))
                        continue;

                    image[(y + x * width) * 3 + k] = src[(j + i * width) * 3 + k];
                }
            }
        }
        return image;
    }

    /// <summary>
    /// Forward warp that spreads each source sample over the four pixels around its real-valued
    /// target. For a target of (2.25, 3.5), (2,3) and (2,4) get weight 0.375 each, and (3,3) and
    /// (3,4) get 0.125 each. Each pixel is the weighted mean of the samples that reach it.
    /// </summary>
    public static float[] fwarping_i(float[] src, float[,] matrix, int height, int width)
    {
        float[] image = new float[(height * width) * 3];

        float x = 0, y = 0, d = 0;
        int i_x = 0, i_y = 0;
        // acc sums the weighted colour and weight sums the weights; both use the image layout.
        float[] acc = new float[height * width * 3];
        float[] weight = new float[height * width * 3];
        float[] d1 = new float[2];
        float[] d2 = new float[2];

        for (int i = 0; i < height * width * 3; i++)
        {
            image[i] = 0;
            acc[i] = 0;
            weight[i] = 0;
        }

        for (int i = 0; i < height; i++)
        {
            for (int j = 0; j < width; j++)
            {
                d = matrix[2, 0] * i + matrix[2, 1] * j + matrix[2, 2];

                x = (matrix[0, 0] * i + matrix[0, 1] * j + matrix[0, 2]) / d;
                y = (matrix[1, 0] * i + matrix[1, 1] * j + matrix[1, 2]) / d;

                i_x = (int)x;
                i_y = (int)y;

                // d1 weights rows i_x and i_x + 1, and d2 weights columns i_y and i_y + 1. Each
                // pair sums to 1, so the four products also sum to 1.
                d1[1] = x - i_x; d1[0] = 1 - d1[1];
                d2[1] = y - i_y; d2[0] = 1 - d2[1];

                for (int k = 0; k < 3; k++)
                {
                    // Corners that fall outside are dropped, so edge pixels are divided only by
                    // the weight that landed inside.
                    if (bound_check(i_x, i_y, width, height))
                    {
                        acc[(i_x * width + i_y) * 3 + k] += (src[(i * width + j) * 3 + k] * d1[0] * d2[0]);
                        weight[(i_x * width + i_y) * 3 + k] += (d1[0] * d2[0]);
                    }
                    if (bound_check(i_x + 1, i_y, width, height))
                    {
                        acc[((i_x + 1) * width + i_y) * 3 + k] += (src[(i * width + j) * 3 + k] * d1[1] * d2[0]);
                        weight[((i_x + 1) * width + i_y) * 3 + k] += (d1[1] * d2[0]);
                    }
                    if (bound_check(i_x, i_y + 1, width, height))
                    {
                        acc[(i_x * width + i_y + 1) * 3 + k] += (src[(i * width + j) * 3 + k] * d1[0] * d2[1]);
                        weight[(i_x * width + i_y + 1) * 3 + k] += (d1[0] * d2[1]);
                    }
                    if (bound_check(i_x + 1, i_y + 1, width, height))
                    {
                        acc[((i_x + 1) * width + i_y + 1) * 3 + k] += (src[(i * width + j) * 3 + k] * d1[1] * d2[1]);
                        weight[((i_x + 1) * width + i_y + 1) * 3 + k] += (d1[1] * d2[1]);
                    }
                }
            }
        }//for i height

        for (int i = 0; i < height; i++)
        {
            for (int j = 0; j < width; j++)
            {
                for (int k = 0; k < 3; k++)
                {
                    // Pixels that no sample reached have weight 0 and stay 0.
                    if (weight[(i * width + j) * 3 + k] != 0)
                        image[(j + i * width) * 3 + k] = acc[(i * width + j) * 3 + k] / weight[(i * width + j) * 3 + k];
                }
            }
        }
        return image;
    }

    /// <summary>
    /// 3x3 box mean over interior pixels. Border rows and columns stay 0 because their
    /// neighbourhood would reach outside the buffer. Example: a pixel whose neighbourhood holds one
    /// 9 and eight 0s becomes 1.
    /// </summary>
    public static float[] interpolation (float[] src, int height, int width)
    {
        int[,] filter = new int[,] {{1, 1, 1 },
                                     {1, 1, 1 },
                                     {1, 1, 1 } };

        float sum = 0;

        float[] image = new float[(height * width) * 3];

        //init dest array value "0".
        for (int i = 0; i < height * width * 3; i++)
        {
            image[i] = 0;
        }

        for (int i = 1; i < height - 1; i++)
        {
            for (int j = 1; j < width - 1; j++)
            {
                for (int k = 0; k < 3; k++)
                {
                    sum = 0;
                    for (int x = 0; x < 3; x++)
                    {
                        for (int y = 0; y < 3; y++)
                        {
                            // The row offset x and the column offset y each run from -1 to 1
                            // around (i, j).
                            sum += filter[x, y] * src[(j + y - 1 + (i + x - 1) * width) * 3 + k];
                        }
                    }

                    sum = sum / 9;
                    image[(j + i * width) * 3 + k] = sum;
                }
            }
        }
        return image;
    }

    /// <summary>
    /// Each channel is shifted by its own minimum, but all three share one scale taken from the
    /// overall minimum and maximum across channels. Example: red spanning 50..150 and green
    /// spanning 0..255 give a scale of 1, so red becomes 0..100 and green stays 0..255.
    /// </summary>
    public static float[] hist_st(float[] src, int height, int width)
    {
        int i = 0;
        float R_Min = 255, R_Max = 0, G_Min = 255, G_Max = 0, B_Min = 255, B_Max = 0;
        float Red, Green, Blue, Max, Min;

        //calc the culr min/max
        for (i = 0; i < height * width; i++)
        {
            if (src[i * 3] < R_Min)
                R_Min = src[i * 3];
            if (src[i * 3 + 1] < G_Min)
                G_Min = src[i * 3 + 1];
            if (src[i * 3 + 2] < B_Min)
                B_Min = src[i * 3 + 2];
        }
        for (i = 0; i < height * width; i++)
        {
            if (src[i * 3] > R_Max)
                R_Max = src[i * 3];
            if (src[i * 3 + 1] > G_Max)
                G_Max = src[i * 3 + 1];
            if (src[i * 3 + 2] > B_Max)
                B_Max = src[i * 3 + 2];
        }

        Min = Mathf.Min(R_Min, G_Min, B_Min);
        Max = Mathf.Max(R_Max, G_Max, B_Max);

        /*scailing factor*/
        Red = (255.0f / (Max - Min));
        Green = (255.0f / (Max - Min));
        Blue = (255.0f / (Max - Min));


        float[] dest = new float[(height * width) * 3];

        //init dest array value "0".
        for (i = 0; i < height * width * 3; i++)
        {
            dest[i] = 0;
        }

        for (i = 0; i < height * width; i++)
        {
            dest[i * 3] = (src[i * 3] - R_Min) * Red;
            dest[i * 3 + 1] = (src[i * 3 + 1] - G_Min) * Green;
            dest[i * 3 + 2] = (src[i * 3 + 2] - B_Min) * Blue;
        }

        return dest;
    }

    /// <summary>
    /// For each destination pixel, the matrix from CustomMatrix.matrix_inverse3x3 gives a source
    /// position, truncated to whole pixels. Destination pixels whose source falls outside stay 0.
    /// Because every destination pixel is looked up, it leaves no unreached gaps the way forward
    /// warping can.
    /// </summary>
    public static float[] bwarping(float[] src, float[,] matrix, int height, int width)
    {
        float d;
        int x, y;

        float[] image = new float[(height * width) * 3];

        for (int i = 0; i < height * width * 3; i++)
        {
            image[i] = 0;
        }

        float[,] Imatrix = CustomMatrix.matrix_inverse3x3(matrix);

        for (int i = 0; i < height; i++)
        {
            for (int j = 0; j < width; j++)
            {
                d = Imatrix[2, 0] * i + Imatrix[2, 1] * j + Imatrix[2, 2];

                x = (int)((Imatrix[0, 0] * i + Imatrix[0, 1] * j + Imatrix[0, 2]) / d);
                y = (int)((Imatrix[1, 0] * i + Imatrix[1, 1] * j + Imatrix[1, 2]) / d);

                for (int k = 0; k < 3; k++)
                {
                    if (!bound_check(x, y, width, height))
                        continue;

                    image[(j + i * width) * 3 + k] = src[(y + x * width) * 3 + k];
                }
            }
        }
        return image;
    }

    /// <summary>
    /// Solves for the projective matrix that sends (x[n], y[n]) to (_x[n], _y[n]) for n = 0..3,
    /// with the bottom-right entry fixed at 1. Each pair gives two linear equations, from _x(h6 x +
    /// h7 y + 1) = h0 x + h1 y + h2 and the same form for _y, forming the 8x8 system a h = b. Each
    /// array needs four entries.
    /// </summary>
    public static float[,] Projection_matrix(float [] x, float[] y, float [] _x, float [] _y)
    {
        float[,] a = new float[8, 8];
        float[,] b = new float[8, 1];

        /*init matrix a,b "0"*/
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++)
            {
                a[i, j] = 0;
            }
        }

        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 1; j++)
            {
                b[i, j] = 0;
            }
        }
        /*make matrix a*/
        a[0, 0] = x[0]; a[0, 1] = y[0]; a[0, 2] = 1; a[0, 6] = (-1) * _x[0] * x[0]; a[0, 7] = (-1) * _x[0] * y[0];

        a[1, 0] = x[1]; a[1, 1] = y[1]; a[1, 2] = 1; a[1, 6] = (-1) * _x[1] * x[1]; a[1, 7] = (-1) * _x[1] * y[1];

        a[2, 0] = x[2]; a[2, 1] = y[2]; a[2, 2] = 1; a[2, 6] = (-1) * _x[2] * x[2]; a[2, 7] = (-1) * _x[2] * y[2];

        a[3, 0] = x[3]; a[3, 1] = y[3]; a[3, 2] = 1; a[3, 6] = (-1) * _x[3] * x[3]; a[3, 7] = (-1) * _x[3] * y[3];

        a[4, 3] = x[0]; a[4, 4] = y[0]; a[4, 5] = 1; a[4, 6] = (-1) * x[0] * _y[0]; a[4, 7] = (-1) * y[0] * _y[0];

        a[5, 3] = x[1]; a[5, 4] = y[1]; a[5, 5] = 1; a[5, 6] = (-1) * x[1] * _y[1]; a[5, 7] = (-1) * y[1] * _y[1];

        a[6, 3] = x[2]; a[6, 4] = y[2]; a[6, 5] = 1; a[6, 6] = (-1) * x[2] * _y[2]; a[6, 7] = (-1) * y[2] * _y[2];

        a[7, 3] = x[3]; a[7, 4] = y[3]; a[7, 5] = 1; a[7, 6] = (-1) * x[3] * _y[3]; a[7, 7] = (-1) * y[3] * _y[3];
        /*make matrix b*/
        b[0, 0] = _x[0];
        b[1, 0] = _x[1];
        b[2, 0] = _x[2];
        b[3, 0] = _x[3];

        b[4, 0] = _y[0];
        b[5, 0] = _y[1];
        b[6, 0] = _y[2];
        b[7, 0] = _y[3];

        float[,] Inverse_a = CustomMatrix.matrix_inverse(a);

        // _m is an 8x1 column holding h0..h7, which are copied row by row into the 3x3 result
        // below.
        float[,] _m = CustomMatrix.matrix_multiple(Inverse_a, b);

        float[,] m = new float[3, 3];

        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                m[i, j] = 0;
            }
        }

        m[0, 0] = _m[0, 0]; m[0, 1] = _m[1, 0]; m[0, 2] = _m[2, 0];
        m[1, 0] = _m[3, 0]; m[1, 1] = _m[4, 0]; m[1, 2] = _m[5, 0];
        m[2, 0] = _m[6, 0]; m[2, 1] = _m[7, 0]; m[2, 2] = 1;

        return m;
    }
}
