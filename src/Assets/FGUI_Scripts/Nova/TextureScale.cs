/*
 * Resizes a Texture2D in place: it reads the pixels, fills a new pixel array by nearest-point or
 * bilinear sampling, then resizes the texture and writes the array back. The output is split into
 * bands of rows. With threading on, worker threads fill every band except the last, which the
 * calling thread fills itself before it polls a shared counter. All working state lives in static
 * fields, which every scale call shares.
 */
using System.Threading;
using UnityEngine;

public class TextureScale
{
    /// <summary>
    /// A band of output rows from start up to but not including end; threaded makes the worker add
    /// to finishCount when it is done.
    /// </summary>
    public class ThreadData
    {
        public int start;
        public int end;
        public bool threaded;
        public ThreadData (int s, int e) {
            start = s;
            end = e;
        }
    }

    private static Color[] texColors;
    private static Color[] newColors;
    private static int w;
    private static float ratioX;
    private static float ratioY;
    private static int w2;
    /// <summary>
    /// Counts finished bands, raised under the mutex; TScale waits until it equals the band count.
    /// </summary>
    private static int finishCount;
    private static Mutex mutex;

    public static void Point (Texture2D tex, int newWidth, int newHeight, bool aUseThread = false) {
        TScale (tex, newWidth, newHeight, false, aUseThread);
    }

    public static void Bilinear (Texture2D tex, int newWidth, int newHeight, bool aUseThread = false) {
        TScale (tex, newWidth, newHeight, true, aUseThread);
    }

    private static void TScale (Texture2D aTexture, int aNewWidth, int aNewHeight, bool aUseBilinear, bool aUseThread) {
        texColors = aTexture.GetPixels();
        newColors = new Color[aNewWidth * aNewHeight];
        if (aUseBilinear) {
            // Bilinear maps output indices onto 0..width-1 so xFloor+1 stays inside the row, e.g.
            // width 5 to 9 gives 4/9≈0.444, and x=8 samples 3.56 (pixels 3 and 4).
            ratioX = 1f / ((float) aNewWidth / (aTexture.width - 1));
            ratioY = 1f / ((float) aNewHeight / (aTexture.height - 1));
        } else {
            // Point ratio is source size over new size, e.g. 8 wide to 4 gives 2, so output x
            // reads source 2x.
            ratioX = ((float)aTexture.width ) / aNewWidth;
            ratioY = ((float)aTexture.height) / aNewHeight;
        }
        w = aTexture.width;
        w2 = aNewWidth;
        var cores = 1;
        var slice = aNewHeight;
        if (aUseThread) {
            // The band count is capped by height so each band gets a row; integer division leaves
            // the remainder to the last band, e.g. height 10 on 4 cores gives 0-2, 2-4, 4-6, 6-10.
            cores = Mathf.Min (SystemInfo.processorCount, aNewHeight);
            slice = aNewHeight / cores;
        }

        finishCount = 0;
        if (aUseThread && mutex == null) {
            mutex = new Mutex (false);
        }
        if (cores > 1) {
            for (var i = 0; i < cores - 1; i++) {
                var thread = new ThreadData (slice * i, slice * (i + 1));
                thread.threaded = aUseThread;
                ParameterizedThreadStart ts = aUseBilinear ? new ParameterizedThreadStart (BilinearScale) : new ParameterizedThreadStart (PointScale);
                Thread t = new Thread (ts);
                t.Start (thread);
            }
            ThreadData t2 = new ThreadData (slice * (cores - 1), aNewHeight);
            t2.threaded = aUseThread;
            if (aUseBilinear) {
                BilinearScale (t2);
            } else {
                PointScale (t2);
            }
            // The caller's own band is counted too, because its ThreadData also has threaded set.
            while (finishCount < cores) {
                Thread.Sleep (1);
            }
        } else {
            ThreadData thread = new ThreadData (0, aNewHeight);
            thread.threaded = aUseThread;
            if (aUseBilinear) {
                BilinearScale (thread);
            } else {
                PointScale (thread);
            }
        }

        texColors = null;
        // Resize comes before SetPixels so the new array matches the texture size; Apply then
        // uploads the pixels.
        aTexture.Resize (aNewWidth, aNewHeight);
        aTexture.SetPixels (newColors);
        newColors = null;
        System.GC.Collect ();
        aTexture.Apply ();
    }

    public static void BilinearScale (System.Object obj) {
        ThreadData thread = (ThreadData) obj;
        Color c = Color.black;
        Color c1 = Color.black;
        Color c2 = Color.black;
        for (var y = thread.start; y < thread.end; y++) {
            int yFloor = (int) Mathf.Floor (y * ratioY);
            var y1 = yFloor * w;
            var y2 = (yFloor + 1) * w;
            var yw = y * w2;

            for (var x = 0; x < w2; x++) {
                var xFloor = (int) Mathf.Floor (x * ratioX);
                var xLerp = x * ratioX - xFloor;
                ColorLerpUnclamped (ref c1, texColors[(int)(y1 + xFloor)], texColors[(int)(y1 + xFloor + 1)], xLerp);
                ColorLerpUnclamped (ref c2, texColors[(int)(y2 + xFloor)], texColors[(int)(y2 + xFloor + 1)], xLerp);
                // Blends the two row samples vertically by the fractional part of the source y.
                ColorLerpUnclamped (ref c, c1, c2, y * ratioY - yFloor);
                newColors[(int)(yw + x)] = new Color (c.r, c.g, c.b, c.a);
            }
        }

        if (thread.threaded) {
            mutex.WaitOne ();
            finishCount++;
            mutex.ReleaseMutex ();
        }
    }

    public static void PointScale (System.Object obj) {
        ThreadData thread = (ThreadData) obj;
        for (int y = thread.start; y < thread.end; y++) {
            int thisY = (int)(ratioY * y) * w;
            int yw = y * w2;
            for (int x = 0; x < w2; x++) {
                // The row offset and the scaled x are added as floats before truncation to an
                // index.
                newColors[(int)(yw + x)] = texColors[(int)(thisY + ratioX * x)];
            }
        }

        if (thread.threaded) {
            mutex.WaitOne ();
            finishCount++;
            mutex.ReleaseMutex ();
        }
    }

    /// <summary>
    /// Lerps each channel without clamping value and writes into cR, which avoids allocating a new
    /// Color per call.
    /// </summary>
    private static void ColorLerpUnclamped (ref Color cR, Color c1, Color c2, float value) {
        cR.r = c1.r + (c2.r - c1.r) * value;
        cR.g = c1.g + (c2.g - c1.g) * value;
        cR.b = c1.b + (c2.b - c1.b) * value;
        cR.a = c1.a + (c2.a - c1.a) * value;
    }
}
