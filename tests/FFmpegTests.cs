using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using SharpFFmpeg;
using Xunit;

public class FFmpegTests {
	[Fact]
	public void GetOneFrameSplitsStreamAndDecodeOneFrameConsumesEach() {
		byte[] file = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "small.h264"));
		var input = new List<byte>(file);
		var dec = new FFMpegDecoder();
		byte[] frame = null;
		int total = 0, n = 0;
		var ff = typeof(FFMpegDecoder).GetField("frameFinished", BindingFlags.NonPublic|BindingFlags.Instance);
		while (dec.GetOneFrame(ref input, ref frame) > 0) {
			Console.Error.WriteLine("frame {0} len {1} decoded {2} finished {3}", n, frame.Length, dec.DecodeOneFrame(frame), ff.GetValue(dec));
			total += frame.Length; n++;
		}
		Console.Error.WriteLine("n={0} total={1} file={2} left={3}", n, total, file.Length, input.Count);
	}
}
