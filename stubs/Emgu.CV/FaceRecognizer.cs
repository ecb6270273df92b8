// Replacement for Emgu CV, which is not served for Mono on Linux: the face recognizers that
// FaceSpeaker's src/OcvFaceEngine.cs trains and asks, written from what it needs. The eigen
// problems are solved by MathNet.Numerics.
using System;
using System.Linq;
using Emgu.CV.Structure;
using MathNet.Numerics.LinearAlgebra;

namespace Emgu.CV
{
	/// <summary>
	/// Nearest neighbour over the descriptions of the training images.
	/// </summary>
	public abstract class FaceRecognizer
	{
		public struct PredictionResult
		{
			/// <summary>The label of the nearest training image, -1 when it is farther than the threshold.</summary>
			public int Label;
			public double Distance;
		}

		private readonly double threshold;
		private double[][] descriptions;
		private int[] labels;

		protected FaceRecognizer(double threshold)
		{
			this.threshold = threshold;
		}

		public void Train(Image<Gray, byte>[] images, int[] labels)
		{
			this.learn(images, labels);
			this.descriptions = images.Select(this.describe).ToArray();
			this.labels = labels;
		}

		public PredictionResult Predict(Image<Gray, byte> image)
		{
			double[] query = this.describe(image);
			var result = new PredictionResult { Label = -1, Distance = double.MaxValue };
			for (int i = 0; i < this.descriptions.Length; i++)
			{
				double distance = this.distance(this.descriptions[i], query);
				if (distance < result.Distance)
				{
					result.Distance = distance;
					result.Label = this.labels[i];
				}
			}
			if (result.Distance > this.threshold)
				result.Label = -1;
			return result;
		}

		protected virtual void learn(Image<Gray, byte>[] images, int[] labels)
		{
		}

		protected abstract double[] describe(Image<Gray, byte> image);

		protected abstract double distance(double[] a, double[] b);
	}

	/// <summary>
	/// Fisherfaces: principal components down to N - C dimensions (N images, C persons), then
	/// Fisher's linear discriminant down to C - 1; distances are Euclidean.
	/// </summary>
	public class FisherFaceRecognizer : FaceRecognizer
	{
		private readonly int numComponents;
		private Vector<double> mean;
		/// <summary>One unit-length discriminant direction in pixel space a row.</summary>
		private Matrix<double> projection;

		public FisherFaceRecognizer(int numComponents, double threshold) : base(threshold)
		{
			this.numComponents = numComponents;
		}

		protected override void learn(Image<Gray, byte>[] images, int[] labels)
		{
			int[] persons = labels.Distinct().ToArray();
			Matrix<double> samples = Matrix<double>.Build.DenseOfRows(images.Select(pixels));
			this.mean = samples.ColumnSums() / images.Length;
			Matrix<double> centred = samples - Matrix<double>.Build.DenseOfRows(Enumerable.Repeat(this.mean, images.Length));

			// The principal components from the small N x N problem; a direction whose eigenvalue
			// is nil (repeated images) is left out, so nothing is divided by zero.
			var gram = (centred * centred.Transpose()).Evd(Symmetricity.Symmetric);
			double largest = gram.EigenValues.Max(v => v.Real);
			int[] kept = Enumerable.Range(0, images.Length).OrderByDescending(i => gram.EigenValues[i].Real)
				.Take(images.Length - persons.Length).Where(i => gram.EigenValues[i].Real > largest * 1e-10).ToArray();
			if (kept.Length == 0)
			{
				this.projection = Matrix<double>.Build.Dense(0, this.mean.Count);
				return;
			}
			Matrix<double> principal = Matrix<double>.Build.DenseOfRows(kept.Select(i =>
				centred.TransposeThisAndMultiply(gram.EigenVectors.Column(i)) / Math.Sqrt(gram.EigenValues[i].Real)));

			// Fisher's discriminant in that space: the within-class scatter is whitened (a tiny
			// ridge keeps it invertible), the between-class scatter's main axes taken there.
			Matrix<double> projected = centred * principal.Transpose();
			int dimensions = kept.Length;
			Matrix<double> within = Matrix<double>.Build.Dense(dimensions, dimensions);
			Matrix<double> between = Matrix<double>.Build.Dense(dimensions, dimensions);
			foreach (int person in persons)
			{
				int[] rows = Enumerable.Range(0, labels.Length).Where(i => labels[i] == person).ToArray();
				Vector<double> personMean = rows.Select(projected.Row).Aggregate((a, b) => a + b) / rows.Length;
				between += rows.Length * personMean.OuterProduct(personMean);
				foreach (int row in rows)
				{
					Vector<double> deviation = projected.Row(row) - personMean;
					within += deviation.OuterProduct(deviation);
				}
			}
			double ridge = 1e-9 * ((within + between).Trace() / dimensions) + 1e-12;
			var withinEvd = (within + ridge * Matrix<double>.Build.DenseIdentity(dimensions)).Evd(Symmetricity.Symmetric);
			Matrix<double> whitening = withinEvd.EigenVectors
				* Matrix<double>.Build.DiagonalOfDiagonalVector(withinEvd.EigenValues.Map(v => 1 / Math.Sqrt(v.Real)));
			var betweenEvd = (whitening.Transpose() * between * whitening).Evd(Symmetricity.Symmetric);
			int components = this.numComponents > 0 ? Math.Min(this.numComponents, persons.Length - 1) : persons.Length - 1;
			int[] axes = Enumerable.Range(0, dimensions).OrderByDescending(i => betweenEvd.EigenValues[i].Real)
				.Take(Math.Min(components, dimensions)).ToArray();
			this.projection = Matrix<double>.Build.DenseOfRows(axes.Select(i =>
			{
				Vector<double> direction = principal.TransposeThisAndMultiply(whitening * betweenEvd.EigenVectors.Column(i));
				return direction / direction.L2Norm();
			}));
		}

		protected override double[] describe(Image<Gray, byte> image)
		{
			return (this.projection * (Vector<double>.Build.DenseOfArray(pixels(image)) - this.mean)).ToArray();
		}

		protected override double distance(double[] a, double[] b)
		{
			return Math.Sqrt(a.Zip(b, (x, y) => (x - y) * (x - y)).Sum());
		}

		private static double[] pixels(Image<Gray, byte> image)
		{
			return image.data.Select(p => (double)p).ToArray();
		}
	}

	/// <summary>
	/// Local binary patterns histograms: each pixel gets the code of its circle of neighbours
	/// brighter or not, the codes are counted in a grid of cells, and the histograms compared by
	/// chi-square.
	/// </summary>
	public class LBPHFaceRecognizer : FaceRecognizer
	{
		private readonly int radius, neighbors, gridX, gridY;

		public LBPHFaceRecognizer(int radius, int neighbors, int gridX, int gridY, double threshold) : base(threshold)
		{
			this.radius = radius;
			this.neighbors = neighbors;
			this.gridX = gridX;
			this.gridY = gridY;
		}

		protected override double[] describe(Image<Gray, byte> image)
		{
			// The circular LBP codes, neighbours sampled bilinearly.
			int width = image.Width - 2 * this.radius, height = image.Height - 2 * this.radius;
			var codes = new int[width * height];
			for (int n = 0; n < this.neighbors; n++)
			{
				double sampleX = this.radius * Math.Cos(2 * Math.PI * n / this.neighbors);
				double sampleY = -this.radius * Math.Sin(2 * Math.PI * n / this.neighbors);
				int x0 = (int)Math.Floor(sampleX), y0 = (int)Math.Floor(sampleY);
				double fx = sampleX - x0, fy = sampleY - y0;
				for (int y = 0; y < height; y++)
					for (int x = 0; x < width; x++)
					{
						int cx = x + this.radius + x0, cy = y + this.radius + y0;
						double value = (1 - fx) * (1 - fy) * pixel(image, cx, cy) + fx * (1 - fy) * pixel(image, cx + 1, cy)
							+ (1 - fx) * fy * pixel(image, cx, cy + 1) + fx * fy * pixel(image, cx + 1, cy + 1);
						if (value >= pixel(image, x + this.radius, y + this.radius) - 1e-9)
							codes[y * width + x] |= 1 << n;
					}
			}

			// One histogram a cell, each summing to one.
			int bins = 1 << this.neighbors;
			int cellWidth = width / this.gridX, cellHeight = height / this.gridY;
			var histograms = new double[this.gridX * this.gridY * bins];
			for (int row = 0; row < this.gridY; row++)
				for (int column = 0; column < this.gridX; column++)
				{
					int offset = (row * this.gridX + column) * bins;
					for (int y = row * cellHeight; y < (row + 1) * cellHeight; y++)
						for (int x = column * cellWidth; x < (column + 1) * cellWidth; x++)
							histograms[offset + codes[y * width + x]] += 1.0 / (cellWidth * cellHeight);
				}
			return histograms;
		}

		/// <summary>
		/// The pixel at (x, y), the edge for a place past it (whose weight is then nil).
		/// </summary>
		private static double pixel(Image<Gray, byte> image, int x, int y)
		{
			return image.data[Math.Min(y, image.Height - 1) * image.Width + Math.Min(x, image.Width - 1)];
		}

		/// <summary>
		/// Chi-square of the query b against the trained histograms a: the sum of (a - b)² / a over
		/// the bins where a is not empty.
		/// </summary>
		protected override double distance(double[] a, double[] b)
		{
			double sum = 0;
			for (int i = 0; i < a.Length; i++)
				if (a[i] > 0)
					sum += (a[i] - b[i]) * (a[i] - b[i]) / a[i];
			return sum;
		}
	}
}
