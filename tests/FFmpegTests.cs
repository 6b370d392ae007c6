using System;
using System.Collections.Generic;
using System.Diagnostics;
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

	// Native memory the process gains while a runs.
	static long Grows(Action a) {
		var p = Process.GetCurrentProcess();
		long before = p.PrivateMemorySize64;
		a();
		p.Refresh();
		return p.PrivateMemorySize64 - before;
	}

	// A parse that leaves its 40 KB output block behind loses 36 MB over 900 frames, and each
	// 640x480 picture left behind loses 900 KB of pixels.
	[Fact]
	public void GetOneFrameAndConvertToRGBLeaveNoNativeMemoryBehind() {
		byte[] file = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "small.h264"));
		var dec = new FFMpegDecoder();
		byte[] frame = null;
		Assert.True(Grows(() => { for (int k = 0; k < 300; k++) for (var input = new List<byte>(file); dec.GetOneFrame(ref input, ref frame) > 0;) { } }) < 4 << 20);
		Assert.True(Grows(() => { for (int k = 0; k < 100; k++) for (var input = new List<byte>(file); dec.GetOneFrame2(ref input, ref frame) > 0;) { } }) < 4 << 20);
		Assert.True(Grows(() => { for (int k = 0; k < 900; k++) dec.GetOneFrame(file, ref frame); }) < 4 << 20);
		IntPtr pixels = Marshal.AllocHGlobal(640 * 480 * 3), picture = Marshal.AllocHGlobal(IntPtr.Size);
		Marshal.WriteIntPtr(picture, pixels); // AVFrame.data[0]
		Assert.True(Grows(() => { for (int k = 0; k < 100; k++) dec.ConvertToRGB(picture, 640, 480, 0).Dispose(); }) < 16 << 20);
	}

	// The bitmap's bytes are B,G,R, so the swap shows the source bytes as R,G,B.
	[Fact]
	public void ConvertToRGBSwapsFirstAndThirdByteOfEachPixel() {
		byte[] p = Enumerable.Range(1, 36).Select(i => (byte)i).ToArray(); // 4x3 pixels, 3 bytes each
		IntPtr data = Marshal.AllocHGlobal(36), frame = Marshal.AllocHGlobal(IntPtr.Size);
		Marshal.Copy(p, 0, data, 36);
		Marshal.WriteIntPtr(frame, data); // AVFrame.data[0]
		Bitmap bmp = new FFMpegDecoder().ConvertToRGB(frame, 4, 3, 0);
		for (int y = 0; y < 3; y++)
			for (int x = 0; x < 4; x++)
				Assert.Equal(Color.FromArgb(p[12 * y + 3 * x], p[12 * y + 3 * x + 1], p[12 * y + 3 * x + 2]).ToArgb(), bmp.GetPixel(x, y).ToArgb());
	}
}
