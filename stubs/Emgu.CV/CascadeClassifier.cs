// Replacement for Emgu CV, which is not served for Mono on Linux: the Viola-Jones face detector
// that FaceSpeaker's src/OcvFaceEngine.cs calls, reading OpenCV's cascade XML.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;

namespace Emgu.CV
{
	public class CascadeClassifier
	{
		/// <summary>A rectangle of a feature in the base window, with its weight.</summary>
		private struct WeightedRectangle
		{
			public int X, Y, Width, Height;
			public double Weight;
		}

		/// <summary>A node of a weak classifier's tree: a child of 0 or less is the leaf -child.</summary>
		private struct Node
		{
			public int Left, Right, Feature;
			public double Threshold;
		}

		private class WeakClassifier
		{
			public Node[] Nodes;
			public double[] Leaves;
		}

		private class Stage
		{
			public double Threshold;
			public WeakClassifier[] Classifiers;
		}

		private readonly int windowWidth, windowHeight;
		private readonly Stage[] stages;
		private readonly WeightedRectangle[][] features;

		/// <summary>
		/// Reads a cascade of boosted Haar classifiers in OpenCV's XML format.
		/// </summary>
		public CascadeClassifier(string fileName)
		{
			XElement cascade = XDocument.Load(fileName).Root.Element("cascade");
			this.windowWidth = (int)cascade.Element("width");
			this.windowHeight = (int)cascade.Element("height");
			this.stages = cascade.Element("stages").Elements("_").Select(stage => new Stage
			{
				Threshold = (double)stage.Element("stageThreshold"),
				Classifiers = stage.Element("weakClassifiers").Elements("_").Select(weak =>
				{
					double[] nodes = numbers(weak.Element("internalNodes"));
					return new WeakClassifier
					{
						Nodes = Enumerable.Range(0, nodes.Length / 4).Select(i => new Node
						{
							Left = (int)nodes[4 * i],
							Right = (int)nodes[4 * i + 1],
							Feature = (int)nodes[4 * i + 2],
							Threshold = nodes[4 * i + 3],
						}).ToArray(),
						Leaves = numbers(weak.Element("leafValues")),
					};
				}).ToArray(),
			}).ToArray();
			this.features = cascade.Element("features").Elements("_").Select(feature =>
				feature.Element("rects").Elements("_").Select(rectangle =>
				{
					double[] r = numbers(rectangle);
					return new WeightedRectangle { X = (int)r[0], Y = (int)r[1], Width = (int)r[2], Height = (int)r[3], Weight = r[4] };
				}).ToArray()).ToArray();
		}

		private static double[] numbers(XElement element)
		{
			return element.Value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)
				.Select(n => double.Parse(n, CultureInfo.InvariantCulture)).ToArray();
		}

		/// <summary>
		/// Finds the objects of the cascade in a grey image: the image is scaled down by
		/// scaleFactor again and again, the base window slid over each scale, and the windows that
		/// pass every stage grouped; a group stands where more than minNeighbors windows agree.
		/// </summary>
		public Rectangle[] DetectMultiScale(Image<Gray, byte> image, double scaleFactor, int minNeighbors, Size minSize, Size maxSize)
		{
			var hits = new List<Rectangle>();
			for (double factor = 1; ; factor *= scaleFactor)
			{
				var window = new Size((int)Math.Round(this.windowWidth * factor), (int)Math.Round(this.windowHeight * factor));
				int width = (int)Math.Round(image.Width / factor), height = (int)Math.Round(image.Height / factor);
				if (width < this.windowWidth || height < this.windowHeight)
					break;
				if (!maxSize.IsEmpty && (window.Width > maxSize.Width || window.Height > maxSize.Height))
					break;
				if (window.Width < minSize.Width || window.Height < minSize.Height)
					continue;

				Image<Gray, byte> scaled = image.Resize(width, height, INTER.CV_INTER_CUBIC);
				double[] sum = new double[(width + 1) * (height + 1)], squares = new double[sum.Length];
				for (int y = 0; y < height; y++)
					for (int x = 0; x < width; x++)
					{
						double value = scaled.data[y * width + x];
						int i = (y + 1) * (width + 1) + x + 1;
						sum[i] = value + sum[i - 1] + sum[i - width - 1] - sum[i - width - 2];
						squares[i] = value * value + squares[i - 1] + squares[i - width - 1] - squares[i - width - 2];
					}

				int step = factor > 2 ? 1 : 2;
				for (int y = 0; y + this.windowHeight <= height; y += step)
					for (int x = 0; x + this.windowWidth <= width; x += step)
						if (this.passes(sum, squares, width + 1, x, y))
							hits.Add(new Rectangle((int)Math.Round(x * factor), (int)Math.Round(y * factor), window.Width, window.Height));
			}
			return group(hits, minNeighbors);
		}

		/// <summary>
		/// Runs the stages on the window at (x, y); feature sums are compared with the node
		/// thresholds times the window's standard deviation (inside a one pixel border).
		/// </summary>
		private bool passes(double[] sum, double[] squares, int stride, int x, int y)
		{
			int area = (this.windowWidth - 2) * (this.windowHeight - 2);
			double total = rectangleSum(sum, stride, x + 1, y + 1, this.windowWidth - 2, this.windowHeight - 2);
			double norm = area * rectangleSum(squares, stride, x + 1, y + 1, this.windowWidth - 2, this.windowHeight - 2) - total * total;
			norm = norm > 0 ? Math.Sqrt(norm) : 1;

			foreach (Stage stage in this.stages)
			{
				double stageSum = 0;
				foreach (WeakClassifier weak in stage.Classifiers)
				{
					int child = 0;
					do
					{
						Node node = weak.Nodes[child];
						double value = 0;
						foreach (WeightedRectangle r in this.features[node.Feature])
							value += r.Weight * rectangleSum(sum, stride, x + r.X, y + r.Y, r.Width, r.Height);
						child = value < node.Threshold * norm ? node.Left : node.Right;
					}
					while (child > 0);
					stageSum += weak.Leaves[-child];
				}
				if (stageSum < stage.Threshold)
					return false;
			}
			return true;
		}

		private static double rectangleSum(double[] integral, int stride, int x, int y, int width, int height)
		{
			int topLeft = y * stride + x, bottomLeft = (y + height) * stride + x;
			return integral[bottomLeft + width] - integral[bottomLeft] - integral[topLeft + width] + integral[topLeft];
		}

		/// <summary>
		/// Puts windows of about the same place and size into one group (they differ by at most
		/// a fifth of their mean size on each side), averages each group that has more than
		/// minNeighbors windows, and drops a group lying inside a stronger one.
		/// </summary>
		private static Rectangle[] group(List<Rectangle> hits, int minNeighbors)
		{
			const double eps = 0.2;
			var groupOf = Enumerable.Range(0, hits.Count).ToArray();
			Func<int, int> root = null;
			root = i => groupOf[i] == i ? i : (groupOf[i] = root(groupOf[i]));
			for (int i = 0; i < hits.Count; i++)
				for (int j = i + 1; j < hits.Count; j++)
				{
					Rectangle a = hits[i], b = hits[j];
					double delta = eps * (Math.Min(a.Width, b.Width) + Math.Min(a.Height, b.Height)) * 0.5;
					if (Math.Abs(a.X - b.X) <= delta && Math.Abs(a.Y - b.Y) <= delta
						&& Math.Abs(a.Right - b.Right) <= delta && Math.Abs(a.Bottom - b.Bottom) <= delta)
						groupOf[root(i)] = root(j);
				}

			var groups = Enumerable.Range(0, hits.Count).GroupBy(root)
				.Where(g => g.Count() > minNeighbors)
				.Select(g => new
				{
					Count = g.Count(),
					Box = new Rectangle(
						(int)Math.Round(g.Average(i => hits[i].X)), (int)Math.Round(g.Average(i => hits[i].Y)),
						(int)Math.Round(g.Average(i => hits[i].Width)), (int)Math.Round(g.Average(i => hits[i].Height))),
				}).ToList();

			return groups.Where(inner => !groups.Any(outer =>
			{
				int dx = (int)Math.Round(outer.Box.Width * eps), dy = (int)Math.Round(outer.Box.Height * eps);
				return outer != inner && (outer.Count > Math.Max(3, inner.Count) || inner.Count < 3)
					&& inner.Box.X >= outer.Box.X - dx && inner.Box.Y >= outer.Box.Y - dy
					&& inner.Box.Right <= outer.Box.Right + dx && inner.Box.Bottom <= outer.Box.Bottom + dy;
			})).Select(g => g.Box).ToArray();
		}
	}
}
