// A stand-in for SharpFFmpeg's native bindings, handing each old-API call on to Debian's FFmpeg 5.1 libraries (libavcodec59, libavformat59, libavutil57).
// It holds only the members FFMpegDecoder uses. Struct offsets are those of the 5.1 headers on 64-bit Linux.
using System;
using System.Runtime.InteropServices;

namespace SharpFFmpeg {
	public static class FFmpeg {
		// Only the versioned sonames are installed without the -dev packages.
		const string AvCodec = "libavcodec.so.59", AvFormat = "libavformat.so.59", AvUtil = "libavutil.so.57";

		// Old numbering, as the callers pass it; OldToNew maps it to today's AVCodecID.
		public enum CodecID { CODEC_ID_H264 = 28 }
		static int OldToNew(int id) { return id == (int)CodecID.CODEC_ID_H264 ? 27 : id; }

		// FFMpegDecoder only declares fields of these two types.
		public enum PixelFormat { }
		public struct AVFrame { }

		public const int CODEC_CAP_TRUNCATED = 0x0008;
		public const int CODEC_FLAG_TRUNCATED = 0x00010000;

		// The leading fields of AVCodecContext up to flags, all of them, so that a copy read with
		// PtrToStructure and written back with StructureToPtr leaves the native bytes as they were.
		[StructLayout(LayoutKind.Explicit, Size = 80)]
		public struct AVCodecContext {
			[FieldOffset(0)] public IntPtr av_class;
			[FieldOffset(8)] public int log_level_offset;
			[FieldOffset(12)] public int codec_type;
			[FieldOffset(16)] public IntPtr codec;
			[FieldOffset(24)] public int codec_id;
			[FieldOffset(28)] public uint codec_tag;
			[FieldOffset(32)] public IntPtr priv_data;
			[FieldOffset(40)] public IntPtr @internal;
			[FieldOffset(48)] public IntPtr opaque;
			[FieldOffset(56)] public long bit_rate;
			[FieldOffset(64)] public int bit_rate_tolerance;
			[FieldOffset(68)] public int global_quality;
			[FieldOffset(72)] public int compression_level;
			[FieldOffset(76)] public int flags;
		}

		// The leading fields of AVCodec up to capabilities (read only).
		[StructLayout(LayoutKind.Explicit, Size = 28)]
		public struct AVCodec {
			[FieldOffset(0)] public IntPtr name;
			[FieldOffset(8)] public IntPtr long_name;
			[FieldOffset(16)] public int type;
			[FieldOffset(20)] public int id;
			[FieldOffset(24)] public int capabilities;
		}

		// Registration is automatic since FFmpeg 4.0.
		public static void avcodec_init() { }
		public static void avcodec_register_all() { }

		[DllImport(AvFormat)] static extern IntPtr avformat_alloc_context();
		public static IntPtr av_alloc_format_context() { return avformat_alloc_context(); }

		[DllImport(AvCodec, EntryPoint = "avcodec_find_decoder")] static extern IntPtr find_decoder(int id);
		public static IntPtr avcodec_find_decoder(CodecID id) { return find_decoder(OldToNew((int)id)); }

		[DllImport(AvCodec)] static extern IntPtr avcodec_alloc_context3(IntPtr codec);
		public static IntPtr avcodec_alloc_context() { return avcodec_alloc_context3(IntPtr.Zero); }

		[DllImport(AvCodec)] static extern int avcodec_open2(IntPtr ctx, IntPtr codec, IntPtr options);
		public static int avcodec_open(IntPtr ctx, IntPtr codec) { return avcodec_open2(ctx, codec, IntPtr.Zero); }

		[DllImport(AvUtil)] static extern IntPtr av_frame_alloc();
		public static IntPtr avcodec_alloc_frame() { return av_frame_alloc(); }

		[DllImport(AvCodec, EntryPoint = "av_parser_init")] static extern IntPtr parser_init(int codecId);
		public static IntPtr av_parser_init(int codecId) { return parser_init(OldToNew(codecId)); }

		[DllImport(AvCodec)] public static extern void av_parser_close(IntPtr parser);

		[DllImport(AvCodec)]
		static extern int av_parser_parse2(IntPtr s, IntPtr ctx, ref IntPtr outbuf, ref int outbufSize,
			IntPtr buf, int bufSize, long pts, long dts, long pos);
		public static int av_parser_parse(IntPtr s, IntPtr ctx, ref IntPtr outbuf, ref int outbufSize,
			IntPtr buf, int bufSize, ulong pts, ulong dts) {
			return av_parser_parse2(s, ctx, ref outbuf, ref outbufSize, buf, bufSize, unchecked((long)pts), unchecked((long)dts), 0);
		}

		[DllImport(AvCodec)] static extern IntPtr av_packet_alloc();
		[DllImport(AvCodec)] static extern void av_packet_free(ref IntPtr pkt);
		[DllImport(AvCodec)] static extern int avcodec_send_packet(IntPtr ctx, IntPtr pkt);
		[DllImport(AvCodec)] static extern int avcodec_receive_frame(IntPtr ctx, IntPtr frame);
		const int AVERROR_EAGAIN = -11;
		const int PacketData = 24, PacketSize = 32; // AVPacket.data, AVPacket.size

		// The old call: feed one packet (size 0: drain), set gotPicture when a picture came out,
		// return the bytes used or a negative error. The packet does not own buf: the decoder
		// copies it into a padded buffer of its own.
		public static int avcodec_decode_video(IntPtr ctx, IntPtr picture, ref int gotPicture, IntPtr buf, int bufSize) {
			gotPicture = 0;
			IntPtr pkt = av_packet_alloc();
			try {
				Marshal.WriteIntPtr(pkt, PacketData, buf);
				Marshal.WriteInt32(pkt, PacketSize, bufSize);
				IntPtr sent = bufSize > 0 ? pkt : IntPtr.Zero;
				int ret = avcodec_send_packet(ctx, sent);
				if (ret == AVERROR_EAGAIN) { // a picture waits: take it, then the packet goes in
					if (avcodec_receive_frame(ctx, picture) == 0) gotPicture = 1;
					ret = avcodec_send_packet(ctx, sent);
				}
				if (ret < 0) return ret;
				if (gotPicture == 0 && avcodec_receive_frame(ctx, picture) == 0) gotPicture = 1;
				return bufSize;
			} finally {
				av_packet_free(ref pkt);
			}
		}
	}
}
