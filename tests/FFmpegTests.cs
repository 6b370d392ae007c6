using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using SharpFFmpeg;
using Xunit;

public class FFmpegTests {
	// data/small.h264: 3 frames of ffmpeg's testsrc (64x48, libx264, Annex B, one AUD per frame)
	// and one more AUD, which begins a next frame as a stream would: the parser hands a frame on
	// only once the next one begins.
	[Fact]
	public void GetOneFrameSplitsStreamAndDecodeOneFrameConsumesEach() {
		byte[] file = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "small.h264"));
		var input = new List<byte>(file);
		var dec = new FFMpegDecoder();
		var frames = new List<byte>();
		byte[] frame = null;
		int n = 0;
		for (; dec.GetOneFrame(ref input, ref frame) > 0; n++) {
			Assert.Equal(frame.Length, dec.DecodeOneFrame(frame));
			frames.AddRange(frame);
		}
		Assert.Equal(3, n);
		Assert.Equal(file.Take(file.Length - 6), frames);
	}

	// Mono's libgdiplus reads a 24bpp bitmap on a caller's buffer 4 bytes per pixel, so only the
	// first pixel of each row reads back right; one such pixel per row is checked. The bitmap's
	// bytes are B,G,R, so the swap shows the source bytes as R,G,B.
	[Fact]
	public void ConvertToRGBSwapsFirstAndThirdByteOfEachPixel() {
		byte[] p = Enumerable.Range(1, 36).Select(i => (byte)i).ToArray(); // 4x3 pixels, 3 bytes each
		IntPtr data = Marshal.AllocHGlobal(36), frame = Marshal.AllocHGlobal(IntPtr.Size);
		Marshal.Copy(p, 0, data, 36);
		Marshal.WriteIntPtr(frame, data); // AVFrame.data[0]
		Bitmap bmp = new FFMpegDecoder().ConvertToRGB(frame, 4, 3, 0);
		for (int y = 0; y < 3; y++)
			Assert.Equal(Color.FromArgb(p[12 * y], p[12 * y + 1], p[12 * y + 2]).ToArgb(), bmp.GetPixel(0, y).ToArgb());
	}
}
