// Stand-in for the SimplexNoise helper: 2D simplex noise in about [-1, 1], seeded by shuffling its permutation table.
using System;

public static class SimplexNoise
{
    private static readonly float F2 = 0.5f * ((float)Math.Sqrt(3.0) - 1f);
    private static readonly float G2 = (3f - (float)Math.Sqrt(3.0)) / 6f;

    // The 12 gradient directions of the classic algorithm, used in 2D (x, y only).
    private static readonly int[] gradX = { 1, -1, 1, -1, 1, -1, 1, -1, 0, 0, 0, 0 };
    private static readonly int[] gradY = { 1, 1, -1, -1, 0, 0, 0, 0, 1, -1, 1, -1 };

    private static readonly byte[] perm = new byte[512];
    private static int seed;

    static SimplexNoise()
    {
        Shuffle();
    }

    public static int Seed
    {
        get { return seed; }
        set
        {
            if (value == seed)
            {
                return;
            }
            seed = value;
            Shuffle();
        }
    }

    private static void Shuffle()
    {
        byte[] p = new byte[256];
        for (int i = 0; i < 256; i++)
        {
            p[i] = (byte)i;
        }
        Random random = new Random(seed);
        for (int i = 255; i > 0; i--)
        {
            int j = random.Next(i + 1);
            byte t = p[i];
            p[i] = p[j];
            p[j] = t;
        }
        for (int i = 0; i < 512; i++)
        {
            perm[i] = p[i & 255];
        }
    }

    public static float Generate(float x, float y)
    {
        // Skew the input space to find the simplex cell.
        float s = (x + y) * F2;
        int i = FastFloor(x + s);
        int j = FastFloor(y + s);
        float t = (i + j) * G2;
        float x0 = x - (i - t);
        float y0 = y - (j - t);

        // Which of the two triangles of the cell holds the point.
        int i1 = x0 > y0 ? 1 : 0;
        int j1 = 1 - i1;

        float x1 = x0 - i1 + G2;
        float y1 = y0 - j1 + G2;
        float x2 = x0 - 1f + 2f * G2;
        float y2 = y0 - 1f + 2f * G2;

        int ii = i & 255;
        int jj = j & 255;
        float n0 = Corner(perm[ii + perm[jj]] % 12, x0, y0);
        float n1 = Corner(perm[ii + i1 + perm[jj + j1]] % 12, x1, y1);
        float n2 = Corner(perm[ii + 1 + perm[jj + 1]] % 12, x2, y2);

        // Scale the sum to about [-1, 1].
        return 70f * (n0 + n1 + n2);
    }

    private static float Corner(int g, float x, float y)
    {
        float t = 0.5f - x * x - y * y;
        if (t < 0f)
        {
            return 0f;
        }
        t *= t;
        return t * t * (gradX[g] * x + gradY[g] * y);
    }

    private static int FastFloor(float v)
    {
        int i = (int)v;
        return v < i ? i - 1 : i;
    }
}
