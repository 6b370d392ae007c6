/*
 * Wraps an FFmpeg H.264 decoder so raw bytes can be split into whole frames, decoded, and turned
 * into images. Every constructor runs the same setup: register codecs, find the H.264 decoder,
 * allocate a codec context and a parser, open the decoder, and allocate one frame. The
 * constructors differ only in the UDP link and display size they keep. A caller first passes bytes
 * through a GetOneFrame variant, which gets one complete frame from the parser. It then hands that
 * frame to DecodeOneFrame, which fills ipAVFrame and frameFinished. ConvertToRGB and ConvertToYUV
 * then read the decoded picture planes.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Drawing;


using System.Collections.Generic;

using Network;

namespace SharpFFmpeg {
	public class FFMpegDecoder {
		/// <summary>
		/// Stays zero if avcodec_open fails in the constructor, and DecodeOneFrame passes it to the
		/// decoder as is.
		/// </summary>
		private IntPtr ipAVFrame;
		private IntPtr ipAVFrameRGB;
		private IntPtr ipAVCodec;
		private IntPtr ipAVCodecContext;
		private IntPtr ipAVFormatContext;
		private IntPtr ipAVParser;

		private FFmpeg.AVCodec sAVCodec;
		private FFmpeg.AVCodecContext sAVCodecContext;
		private FFmpeg.AVFrame sAVFrame;
		private FFmpeg.AVFrame sAVFrameRGB;

		private IntPtr ipSwsContext;
		/// <summary>
		/// The parser and codec context here are shared state: the parser keeps unfinished frame
		/// data between GetOneFrame calls, so all parsing calls on one instance form a single
		/// stream.
		/// </summary>
		FFmpeg.PixelFormat inPixelFormat;

		/// <summary>
		/// Set by avcodec_decode_video through its ref argument in DecodeOneFrame; nonzero means a
		/// whole picture is ready in ipAVFrame.
		/// </summary>
		private int frameFinished;
		private int frameHeight = 0;
		private int frameWidth = 0;
		private int frameCount = 0;
		private int consumedBytes = 0;
		private int readPosition = 0;
		private byte[] inData = null;
		private List<Byte> remainData = new List<Byte>();

		Network.UDP myudp;

		IntPtr ipOutBuffer;

        public System.Drawing.Graphics graphic;
        public System.Windows.Forms.Label statusLabel;

		/// <summary>
		/// Only the (udp, width, height) constructor sets these; the other constructors leave them
		/// at 0.
		/// </summary>
		private int displayWidth = 0;
		private int displayHeight = 0;

		// default is not to work on udp
		public FFMpegDecoder() {
			FFmpeg.avcodec_init ();
			FFmpeg.avcodec_register_all ();

			ipAVFormatContext = FFmpeg.av_alloc_format_context ();
			ipAVCodec = FFmpeg.avcodec_find_decoder (FFmpeg.CodecID.CODEC_ID_H264);
			ipAVCodecContext = FFmpeg.avcodec_alloc_context();

			// The native context is copied into a managed struct so its flags can be edited in C#.
			sAVCodecContext = (FFmpeg.AVCodecContext) Marshal.PtrToStructure(ipAVCodecContext, typeof(FFmpeg.AVCodecContext));
			sAVCodec = (FFmpeg.AVCodec) Marshal.PtrToStructure(ipAVCodec, typeof(FFmpeg.AVCodec));

			ipAVParser = FFmpeg.av_parser_init ((int)FFmpeg.CodecID.CODEC_ID_H264);

			// Truncated mode lets the decoder accept input whose frame boundaries do not line up
			// with the buffers it is given.
			if ((sAVCodec.capabilities & FFmpeg.CODEC_CAP_TRUNCATED) != 0) sAVCodecContext.flags |= FFmpeg.CODEC_FLAG_TRUNCATED;

			// The edited struct must be written back before avcodec_open, because the decoder
			// reads only the native context; without this the truncated flag would have no effect.
			Marshal.StructureToPtr (sAVCodecContext, ipAVCodecContext, true);

			if (FFmpeg.avcodec_open (ipAVCodecContext, ipAVCodec) >= 0) {
				ipAVFrame = FFmpeg.avcodec_alloc_frame ();
			}
			myudp = null;
		}

		public FFMpegDecoder(string remoteip, string localport, string remoteport) {
			FFmpeg.avcodec_init ();
			FFmpeg.avcodec_register_all ();

			ipAVFormatContext = FFmpeg.av_alloc_format_context ();
			ipAVCodec = FFmpeg.avcodec_find_decoder (FFmpeg.CodecID.CODEC_ID_H264);
			ipAVCodecContext = FFmpeg.avcodec_alloc_context();

			sAVCodecContext = (FFmpeg.AVCodecContext) Marshal.PtrToStructure(ipAVCodecContext, typeof(FFmpeg.AVCodecContext));
			sAVCodec = (FFmpeg.AVCodec) Marshal.PtrToStructure(ipAVCodec, typeof(FFmpeg.AVCodec));

			ipAVParser = FFmpeg.av_parser_init ((int)FFmpeg.CodecID.CODEC_ID_H264);

			if ((sAVCodec.capabilities & FFmpeg.CODEC_CAP_TRUNCATED) != 0) sAVCodecContext.flags |= FFmpeg.CODEC_FLAG_TRUNCATED;

			Marshal.StructureToPtr (sAVCodecContext, ipAVCodecContext, true);

			if (FFmpeg.avcodec_open (ipAVCodecContext, ipAVCodec) >= 0) {
				ipAVFrame = FFmpeg.avcodec_alloc_frame ();
			}

			// Unlike the other constructors, this one builds its own UDP object from the address
			// and port strings.
			myudp = new UDP (remoteip, localport, remoteport);
		}
		
		public FFMpegDecoder(Network.UDP udp) {
			FFmpeg.avcodec_init ();
			FFmpeg.avcodec_register_all ();

			ipAVFormatContext = FFmpeg.av_alloc_format_context ();
			ipAVCodec = FFmpeg.avcodec_find_decoder (FFmpeg.CodecID.CODEC_ID_H264);
			ipAVCodecContext = FFmpeg.avcodec_alloc_context();

			sAVCodecContext = (FFmpeg.AVCodecContext) Marshal.PtrToStructure(ipAVCodecContext, typeof(FFmpeg.AVCodecContext));
			sAVCodec = (FFmpeg.AVCodec) Marshal.PtrToStructure(ipAVCodec, typeof(FFmpeg.AVCodec));

			ipAVParser = FFmpeg.av_parser_init ((int)FFmpeg.CodecID.CODEC_ID_H264);

			if ((sAVCodec.capabilities & FFmpeg.CODEC_CAP_TRUNCATED) != 0) sAVCodecContext.flags |= FFmpeg.CODEC_FLAG_TRUNCATED;

			Marshal.StructureToPtr (sAVCodecContext, ipAVCodecContext, true);

			if (FFmpeg.avcodec_open (ipAVCodecContext, ipAVCodec) >= 0) {
				ipAVFrame = FFmpeg.avcodec_alloc_frame ();
			}

			myudp = udp;
		}

		public FFMpegDecoder(Network.UDP udp, int width, int height) {
			FFmpeg.avcodec_init ();
			FFmpeg.avcodec_register_all ();

			ipAVFormatContext = FFmpeg.av_alloc_format_context ();
			ipAVCodec = FFmpeg.avcodec_find_decoder (FFmpeg.CodecID.CODEC_ID_H264);
			ipAVCodecContext = FFmpeg.avcodec_alloc_context();

			sAVCodecContext = (FFmpeg.AVCodecContext) Marshal.PtrToStructure(ipAVCodecContext, typeof(FFmpeg.AVCodecContext));
			sAVCodec = (FFmpeg.AVCodec) Marshal.PtrToStructure(ipAVCodec, typeof(FFmpeg.AVCodec));

			ipAVParser = FFmpeg.av_parser_init ((int)FFmpeg.CodecID.CODEC_ID_H264);

			if ((sAVCodec.capabilities & FFmpeg.CODEC_CAP_TRUNCATED) != 0) sAVCodecContext.flags |= FFmpeg.CODEC_FLAG_TRUNCATED;

			Marshal.StructureToPtr(sAVCodecContext, ipAVCodecContext, true);

			if (FFmpeg.avcodec_open(ipAVCodecContext, ipAVCodec) >= 0) {
				ipAVFrame = FFmpeg.avcodec_alloc_frame ();
			}

			myudp = udp;

			displayWidth = width;
			displayHeight = height;
		}

		private void LoadFile(string inPath) {
			FileStream fileStream = new FileStream (inPath, FileMode.Open);
			BinaryReader binaryReader = new BinaryReader (fileStream);

			// Reads the whole file in one go; the length is cast to int, so files of 2 GB or more
			// do not fit.
			inData = binaryReader.ReadBytes((int) fileStream.Length);

			binaryReader.Close ();
			fileStream.Close ();
		}

		// return outbuffer data size
		public int GetOneFrame(byte[] inBuffer, ref byte[] outBuffer) {
			if (inBuffer == null) return -1;

			int moreBufferSize = 40960;
			ulong tsMark = 0x8000000000000000;
			IntPtr ipMoreBuffer = Marshal.AllocHGlobal (moreBufferSize);
			// The parser repoints ipMoreBuffer, so the block is kept here to be freed.
			IntPtr ipMoreBlock = ipMoreBuffer;

			// This local hides the field of the same name, so each call starts at offset 0 of the
			// buffer it is given.
			int readPosition = 0;
			while (readPosition < inBuffer.Length) {
				int len = 0;
				IntPtr ipInBuffer = Marshal.AllocHGlobal (inBuffer.Length);
				Marshal.Copy (inBuffer, readPosition, ipInBuffer, inBuffer.Length - readPosition);
				// The return value is how many input bytes the parser took; len comes back above 0
				// only once a full frame has been assembled.
				int usedInBufferLength = FFmpeg.av_parser_parse (ipAVParser, ipAVCodecContext, ref ipMoreBuffer, ref len, ipInBuffer, inBuffer.Length-readPosition, tsMark, tsMark);
				readPosition += usedInBufferLength;
                
                // Any bytes of inBuffer after the finished frame are not parsed in this call.
                if (len > 0) {
                    outBuffer = new byte[len];			
                    Marshal.Copy (ipMoreBuffer, outBuffer, 0, len);
                    Marshal.FreeHGlobal(ipInBuffer);
                    Marshal.FreeHGlobal(ipMoreBlock);


                    return len;
                }
				Marshal.FreeHGlobal (ipInBuffer);
			}
			Marshal.FreeHGlobal (ipMoreBlock);
			return -1;
			
		}
		
		// List<byte> is better because able to remove the processed data
		public int GetOneFrame(ref List<byte> inBufferList, ref byte[] outBuffer) {
			// ToArray makes a snapshot, so the removals below do not shift the indexes used in the
			// loop.
			byte[] inBuffer = inBufferList.ToArray();
			if (inBuffer == null) return -1;

			int moreBufferSize = 40960;

			ulong tsMark = 0x8000000000000000;
			int readPosition = 0;
			int inBufferParseLength = 0;

			ipOutBuffer = Marshal.AllocHGlobal (moreBufferSize);
			// The parser repoints ipOutBuffer, so the block is kept here to be freed.
			IntPtr ipOutBlock = ipOutBuffer;
			// The buffer is 8 bytes larger than the data, which gives the parser a little readable
			// room past the end.
			IntPtr ipInBuffer = Marshal.AllocHGlobal (inBuffer.Length + 8);

			try {
				while (readPosition < inBuffer.Length) {
					Marshal.Copy (inBuffer, readPosition, ipInBuffer, inBuffer.Length - readPosition);
					int usedInBufferLength = FFmpeg.av_parser_parse (ipAVParser, ipAVCodecContext, ref ipOutBuffer, ref inBufferParseLength, ipInBuffer, inBuffer.Length - readPosition, tsMark, tsMark);
					if (usedInBufferLength < inBuffer.Length) {
						Console.Write("len < inBuffer.Length\n");
					}

					// Removing from the front keeps the list in step with readPosition. For
					// example, a 5000-byte list of which the parser takes 3000 leaves 2000 bytes
					// for the next call.
					inBufferList.RemoveRange(0, usedInBufferLength);
					
					readPosition += usedInBufferLength;
					
	                if (inBufferParseLength > 0) {
	                    outBuffer = new byte[inBufferParseLength];			
	                    Marshal.Copy (ipOutBuffer, outBuffer, 0, inBufferParseLength);

	                    break;
	                }
				}
			} finally {
				Marshal.FreeHGlobal (ipInBuffer);
				ipInBuffer = IntPtr.Zero;
				Marshal.FreeHGlobal (ipOutBlock);
			}

			// If the loop ends without a frame, inBufferParseLength is still 0 from its last
			// parse, so 0 is returned.
			return inBufferParseLength;
		}
		
		// change the video parser, it is not good
		public int GetOneFrame2(ref List<byte> inBufferList, ref byte[] outBuffer) {
			System.Threading.Thread.Sleep(10);
			byte[] inBuffer = inBufferList.ToArray();
			if (inBuffer == null) return -1;
			
			int moreBufferSize = 40960;
			
			ulong tsMark = 0x8000000000000000;
			int readPosition = 0;
			int inBufferParseLength = 0;
			
			// A local is used here, so the ipOutBuffer field is not changed.
			IntPtr ipOutBuffer = Marshal.AllocHGlobal (moreBufferSize);
			IntPtr ipOutBlock = ipOutBuffer;
			IntPtr ipInBuffer = Marshal.AllocHGlobal (inBuffer.Length + 8);
			
			try {
				while (readPosition < inBuffer.Length) {
					Marshal.Copy (inBuffer, readPosition, ipInBuffer, inBuffer.Length - readPosition);
					int usedInBufferLength = FFmpeg.av_parser_parse (ipAVParser, ipAVCodecContext, ref ipOutBuffer, ref inBufferParseLength, ipInBuffer, inBuffer.Length - readPosition, tsMark, tsMark);
					if (usedInBufferLength < inBuffer.Length) {
						Console.Write("len < inBuffer.Length\n");
					}
					
					inBufferList.RemoveRange(0, usedInBufferLength);
					
					readPosition += usedInBufferLength;
					
					if (inBufferParseLength > 0) {
						outBuffer = new byte[inBufferParseLength];			
						Marshal.Copy (ipOutBuffer, outBuffer, 0, inBufferParseLength);

						FFmpeg.av_parser_close(ipAVParser);

						ipAVParser = FFmpeg.av_parser_init ((int)FFmpeg.CodecID.CODEC_ID_H264);
						break;
					}
				}
			} finally {
				Marshal.FreeHGlobal (ipInBuffer);
				ipInBuffer = IntPtr.Zero;
				Marshal.FreeHGlobal (ipOutBlock);
			}
			
			return inBufferParseLength;
		}

		public int DecodeOneFrame(byte[] data) {
			Console.WriteLine("decoded one frame");
			// The buffer is at least 40960 bytes plus 8 of padding, even for small frames, so the
			// decoder can read a little past data.Length.
			IntPtr inBuffer = Marshal.AllocHGlobal (Math.Max(40960, data.Length) + 8);
			Marshal.Copy (data, 0, inBuffer, data.Length);
			// Returns the number of bytes the decoder used, or a negative value on error; the
			// picture itself lands in ipAVFrame.
			int dataSizeUsed = FFmpeg.avcodec_decode_video (ipAVCodecContext, ipAVFrame, ref frameFinished, inBuffer, data.Length);
			Marshal.FreeHGlobal (inBuffer);
			inBuffer = IntPtr.Zero;
			return dataSizeUsed;
		}

		/// <summary>
		/// Appends one planar picture to a file. It writes width×height bytes from the first plane
		/// using the first stride in wrap. It then writes two planes of half width and half height,
		/// both read with the second stride. For 640×480 that is 307200 + 76800 + 76800 = 460800
		/// bytes.
		/// </summary>
		private unsafe void ConvertToYUV(int* data, int* wrap, int width, int height, String filepath) {
			FileStream fileStream = new FileStream(filepath, FileMode.Append);
			BinaryWriter binaryWriter = new BinaryWriter (fileStream);
			
			byte* d = (byte*)*data;
			for (int i=0; i<height; i++) {
				for (int j=0; j<width; j++) {
					// The stride can be larger than width, so rows are indexed by i*w and not by
					// i*width.
					int w = *wrap;
					byte value = *(d + i*w + j);
					binaryWriter.Write(value);
				}
			}
			
			d = (byte*) *(data+1);
			for (int i=0; i<(height/2); i++) {
				for (int j=0; j<(width/2); j++) {
					int w = *(wrap+1);
					byte value = *(d + i*w + j);
					binaryWriter.Write(value);
				}
			}
			
			d = (byte*) *(data+2);
			for (int i=0; i<(height/2); i++) {
				for (int j=0; j<(width/2); j++) {
					int w = *(wrap+1);
					byte value = *(d + i*w + j);
					binaryWriter.Write(value);
				}
			}
			
			binaryWriter.Close();
			fileStream.Close();
		}

		/// <summary>
		/// Reads only the first data pointer of pFrame as packed 3-byte pixels, with rows of
		/// exactly width*3 bytes. It swaps the first and third byte of each pixel into a temporary
		/// buffer, then copies that buffer into a new 24-bit Bitmap. idx is not used.
		/// </summary>
		public unsafe System.Drawing.Bitmap ConvertToRGB(IntPtr pFrame, int width, int height, int idx) {
			// For a width of 640, wrap is 1920 bytes per row.
			int wrap = width * 3; // wrap is the size of a scan line
			byte* firstLine = (byte*)Marshal.ReadIntPtr(pFrame);
			IntPtr outBuffer = Marshal.AllocHGlobal(wrap * height);
			byte* pPixel = (byte*)outBuffer;
			
			for (int i=0; i<height; i++) {
				for (int j=0; j<wrap; j = j+3) {
					*pPixel++ = *(firstLine + i*wrap + j+2);
					*pPixel++ = *(firstLine + i*wrap + j+1);
					*pPixel++ = *(firstLine + i*wrap + j+0);
				}
			}
			
			// The Bitmap gets pixel memory of its own, filled row by row at its own stride, so
			// outBuffer is freed here.
			System.Drawing.Bitmap b = new System.Drawing.Bitmap (width, height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
			// Rows are copied one at a time because bd.Stride may be padded beyond wrap; one bulk
			// copy would skew each row after the first.
			System.Drawing.Imaging.BitmapData bd = b.LockBits (new System.Drawing.Rectangle (0, 0, width, height), System.Drawing.Imaging.ImageLockMode.WriteOnly, b.PixelFormat);
			for (int i=0; i<height; i++)
				Buffer.MemoryCopy ((byte*)outBuffer + i*wrap, (byte*)bd.Scan0 + i*bd.Stride, wrap, wrap);
			b.UnlockBits (bd);
			Marshal.FreeHGlobal (outBuffer);
			return b;
		}

		public void Dispose() {
		}

        private void UpdateStatusLabel(object sender, EventArgs e) {
            // Shows consumedBytes and frameCount on statusLabel; it must run on the thread that
            // owns the label.
            statusLabel.Text = "单帧大小: " + consumedBytes.ToString() + "接收到帧数: " + frameCount.ToString();
            
        }
	}

}
