// Replacement for Emgu CV, which is not served for Mono on Linux: the image calls that
// FaceSpeaker's src/Ocv*.cs make, on 8-bit images, written from what those callers need.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;

namespace Emgu.CV.Structure
{
	/// <summary>One 8-bit grey channel.</summary>
	public struct Gray : IColor
	{
	}

	/// <summary>Three 8-bit channels, blue, green and red.</summary>
	public struct Bgr : IColor
	{
	}
}

namespace Emgu.CV.CvEnum
{
	public enum INTER
	{
		CV_INTER_CUBIC = 2,
	}
}

namespace Emgu.CV
{
	/// <summary>A colour type of an image.</summary>
	public interface IColor
	{
	}

	/// <summary>
	/// An image of Width x Height pixels, rows top down, the channels of a pixel side by side.
	/// </summary>
	public class Image<TColor, TDepth> : IDisposable where TColor : struct, IColor where TDepth : new()
	{
		internal readonly int channels = typeof(TColor) == typeof(Gray) ? 1 : 3;
		internal readonly byte[] data;

		internal Image(int width, int height)
		{
			this.Width = width;
			this.Height = height;
			this.data = new byte[width * height * this.channels];
		}

		public Image(Bitmap bitmap) : this(bitmap.Width, bitmap.Height)
		{
			byte[] bgr = readPixels(bitmap);
			for (int i = 0; i < this.Width * this.Height; i++)
			{
				if (this.channels == 1)
					this.data[i] = luminance(bgr, 3 * i);
				else
					Array.Copy(bgr, 3 * i, this.data, 3 * i, 3);
			}
		}

		public int Width { get; private set; }
		public int Height { get; private set; }

		/// <summary>
		/// The pixels here are managed memory, so there is nothing to release early.
		/// </summary>
		public void Dispose()
		{
		}

		/// <summary>
		/// This image in grey (weights 0.299 red, 0.587 green, 0.114 blue).
		/// </summary>
		public Image<TOtherColor, TOtherDepth> Convert<TOtherColor, TOtherDepth>()
			where TOtherColor : struct, IColor where TOtherDepth : new()
		{
			var result = new Image<TOtherColor, TOtherDepth>(this.Width, this.Height);
			if (result.channels != 1)
				throw new NotSupportedException("Only the conversion to grey is replaced.");
			for (int i = 0; i < result.data.Length; i++)
				result.data[i] = this.channels == 1 ? this.data[i] : luminance(this.data, 3 * i);
			return result;
		}

		/// <summary>
		/// Spreads the grey levels evenly over 0 to 255, in place.
		/// </summary>
		public void _EqualizeHist()
		{
			var histogram = new int[256];
			foreach (byte value in this.data)
				histogram[value]++;
			int first = 0;
			while (first < 255 && histogram[first] == 0)
				first++;
			int rest = this.data.Length - histogram[first];
			var map = new byte[256];
			int cumulative = 0;
			for (int level = first + 1; level < 256 && rest > 0; level++)
			{
				cumulative += histogram[level];
				map[level] = (byte)Math.Round(255.0 * cumulative / rest);
			}
			for (int i = 0; i < this.data.Length; i++)
				this.data[i] = map[this.data[i]];
		}

		public Image<TColor, TDepth> Copy(Rectangle roi)
		{
			var result = new Image<TColor, TDepth>(roi.Width, roi.Height);
			for (int y = 0; y < roi.Height; y++)
				Array.Copy(this.data, ((roi.Y + y) * this.Width + roi.X) * this.channels,
					result.data, y * roi.Width * this.channels, roi.Width * this.channels);
			return result;
		}

		/// <summary>
		/// Scales the image with bicubic interpolation, rows first, then columns.
		/// </summary>
		public Image<TColor, TDepth> Resize(int width, int height, INTER interpolationType)
		{
			int[] xIndex, yIndex;
			double[] xWeight, yWeight;
			cubicTaps(this.Width, width, out xIndex, out xWeight);
			cubicTaps(this.Height, height, out yIndex, out yWeight);
			int c = this.channels;
			var rows = new double[this.Height * width * c];
			for (int y = 0; y < this.Height; y++)
				for (int x = 0; x < width; x++)
					for (int k = 0; k < 4; k++)
						for (int channel = 0; channel < c; channel++)
							rows[(y * width + x) * c + channel] += xWeight[4 * x + k]
								* this.data[(y * this.Width + xIndex[4 * x + k]) * c + channel];
			var result = new Image<TColor, TDepth>(width, height);
			for (int y = 0; y < height; y++)
				for (int i = 0; i < width * c; i++)
				{
					double value = 0;
					for (int k = 0; k < 4; k++)
						value += yWeight[4 * y + k] * rows[yIndex[4 * y + k] * width * c + i];
					result.data[y * width * c + i] = (byte)Math.Max(0, Math.Min(255, Math.Round(value)));
				}
			return result;
		}

		public Bitmap ToBitmap()
		{
			var bgr = new byte[this.Width * this.Height * 3];
			for (int i = 0; i < bgr.Length; i++)
				bgr[i] = this.data[this.channels == 1 ? i / 3 : i];
			var bitmap = new Bitmap(this.Width, this.Height, PixelFormat.Format24bppRgb);
			BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, this.Width, this.Height),
				ImageLockMode.WriteOnly, PixelFormat.Format24bppRgb);
			for (int y = 0; y < this.Height; y++)
				Marshal.Copy(bgr, y * this.Width * 3, bits.Scan0 + y * bits.Stride, this.Width * 3);
			bitmap.UnlockBits(bits);
			return bitmap;
		}

		private static byte luminance(byte[] bgr, int offset)
		{
			return (byte)Math.Round(0.114 * bgr[offset] + 0.587 * bgr[offset + 1] + 0.299 * bgr[offset + 2]);
		}

		private static byte[] readPixels(Bitmap bitmap)
		{
			var bgr = new byte[bitmap.Width * bitmap.Height * 3];
			BitmapData bits = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
				ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
			for (int y = 0; y < bitmap.Height; y++)
				Marshal.Copy(bits.Scan0 + y * bits.Stride, bgr, y * bitmap.Width * 3, bitmap.Width * 3);
			bitmap.UnlockBits(bits);
			return bgr;
		}

		/// <summary>
		/// For each target position the four source positions around it and their weights, by
		/// the cubic convolution kernel with a = -0.75; positions past an edge take the edge.
		/// </summary>
		private static void cubicTaps(int sourceLength, int targetLength, out int[] index, out double[] weight)
		{
			const double a = -0.75;
			index = new int[4 * targetLength];
			weight = new double[4 * targetLength];
			double scale = (double)sourceLength / targetLength;
			for (int t = 0; t < targetLength; t++)
			{
				double position = (t + 0.5) * scale - 0.5;
				int start = (int)Math.Floor(position);
				for (int k = 0; k < 4; k++)
				{
					double d = Math.Abs(position - (start - 1 + k));
					weight[4 * t + k] = d <= 1 ? ((a + 2) * d - (a + 3)) * d * d + 1
						: d < 2 ? ((a * d - 5 * a) * d + 8 * a) * d - 4 * a : 0;
					index[4 * t + k] = Math.Max(0, Math.Min(sourceLength - 1, start - 1 + k));
				}
			}
		}
	}
}
