// Plain stand-in for Poly2Tri (what src/Poly2Tri/P2T.cs calls), not a Delaunay sweep: DTSweep.Triangulate ear-clips the
// points in their given order as one simple polygon (holes and constraint edges are ignored), giving n-2 CCW triangles.
using System.Collections.Generic;

namespace Poly2Tri
{
	public enum TriangulationAlgorithm
	{
		DTSweep,
	}

	public class TriangulationPoint
	{
		public double X;
		public double Y;

		public TriangulationPoint(double x, double y)
		{
			X = x;
			Y = y;
		}

		public float Xf { get { return (float)X; } }
		public float Yf { get { return (float)Y; } }
	}

	public class PolygonPoint : TriangulationPoint
	{
		public PolygonPoint(double x, double y) : base(x, y)
		{
		}
	}

	/// <summary>
	/// Holds its three points only; Poly2Tri's triangle also keeps its neighbours and flags for
	/// which edges are constrained or Delaunay.
	/// </summary>
	public class DelaunayTriangle
	{
		public readonly TriangulationPoint[] Points;

		public DelaunayTriangle(TriangulationPoint p1, TriangulationPoint p2, TriangulationPoint p3)
		{
			Points = new TriangulationPoint[] { p1, p2, p3 };
		}
	}

	public interface ITriangulatable
	{
		IList<TriangulationPoint> Points { get; }
		IList<DelaunayTriangle> Triangles { get; }
		void AddTriangle(DelaunayTriangle t);
		void ClearTriangles();
	}

	public class PointSet : ITriangulatable
	{
		private readonly List<TriangulationPoint> m_points;
		private readonly List<DelaunayTriangle> m_triangles = new List<DelaunayTriangle>();

		public PointSet(List<TriangulationPoint> points)
		{
			m_points = new List<TriangulationPoint>(points);
		}

		public IList<TriangulationPoint> Points { get { return m_points; } }
		public IList<DelaunayTriangle> Triangles { get { return m_triangles; } }
		public void AddTriangle(DelaunayTriangle t) { m_triangles.Add(t); }
		public void ClearTriangles() { m_triangles.Clear(); }
	}

	/// <summary>A point set with constraint edges (pairs of indices); the edges are kept but not used here.</summary>
	public class ConstrainedPointSet : PointSet
	{
		public readonly int[] EdgeIndex;

		public ConstrainedPointSet(List<TriangulationPoint> points, int[] index) : base(points)
		{
			EdgeIndex = index;
		}
	}

	public class Polygon : ITriangulatable
	{
		private readonly List<TriangulationPoint> m_points = new List<TriangulationPoint>();
		private readonly List<DelaunayTriangle> m_triangles = new List<DelaunayTriangle>();

		public Polygon(IList<PolygonPoint> points)
		{
			for (int i = 0; i < points.Count; i++)
				m_points.Add(points[i]);
		}

		public Polygon(params PolygonPoint[] points) : this((IList<PolygonPoint>)points)
		{
		}

		public IList<TriangulationPoint> Points { get { return m_points; } }
		public IList<DelaunayTriangle> Triangles { get { return m_triangles; } }
		public void AddTriangle(DelaunayTriangle t) { m_triangles.Add(t); }
		public void ClearTriangles() { m_triangles.Clear(); }
	}

	public class PolygonSet
	{
		private readonly List<Polygon> m_polygons = new List<Polygon>();

		public PolygonSet()
		{
		}

		public PolygonSet(Polygon poly)
		{
			m_polygons.Add(poly);
		}

		public IEnumerable<Polygon> Polygons { get { return m_polygons; } }

		public void Add(Polygon p)
		{
			m_polygons.Add(p);
		}
	}

	public abstract class TriangulationContext
	{
		public abstract TriangulationAlgorithm Algorithm { get; }

		public ITriangulatable Triangulatable { get; private set; }

		/// <summary>
		/// Only records the shape and empties its triangles, whereas Poly2Tri's context also has
		/// the shape load its points into the context here.
		/// </summary>
		public virtual void PrepareTriangulation(ITriangulatable t)
		{
			Triangulatable = t;
			t.ClearTriangles();
		}
	}

	public class DTSweepContext : TriangulationContext
	{
		public override TriangulationAlgorithm Algorithm { get { return TriangulationAlgorithm.DTSweep; } }
	}

	public static class DTSweep
	{
		/// <summary>Ear clipping: writes the triangles into the context's triangulatable. Stops early on a degenerate outline.</summary>
		public static void Triangulate(DTSweepContext tcx)
		{
			ITriangulatable t = tcx.Triangulatable;
			IList<TriangulationPoint> p = t.Points;
			List<int> ring = new List<int>();
			double area = 0;
			for (int i = 0; i < p.Count; i++)
			{
				TriangulationPoint a = p[i], b = p[(i + 1) % p.Count];
				area += a.X * b.Y - b.X * a.Y;
				ring.Add(i);
			}
			if (area < 0)
				ring.Reverse();
			while (ring.Count > 3)
			{
				bool clipped = false;
				for (int i = 0; i < ring.Count && !clipped; i++)
				{
					int ia = ring[(i + ring.Count - 1) % ring.Count], ib = ring[i], ic = ring[(i + 1) % ring.Count];
					if (Cross(p[ia], p[ib], p[ic]) <= 0)
						continue;
					bool inside = false;
					for (int j = 0; j < ring.Count && !inside; j++)
					{
						int k = ring[j];
						inside = k != ia && k != ib && k != ic && InTriangle(p[k], p[ia], p[ib], p[ic]);
					}
					if (inside)
						continue;
					t.AddTriangle(new DelaunayTriangle(p[ia], p[ib], p[ic]));
					ring.RemoveAt(i);
					clipped = true;
				}
				if (!clipped)
					return;
			}
			if (ring.Count == 3)
				t.AddTriangle(new DelaunayTriangle(p[ring[0]], p[ring[1]], p[ring[2]]));
		}

		private static double Cross(TriangulationPoint a, TriangulationPoint b, TriangulationPoint c)
		{
			return (b.X - a.X) * (c.Y - a.Y) - (b.Y - a.Y) * (c.X - a.X);
		}

		private static bool InTriangle(TriangulationPoint q, TriangulationPoint a, TriangulationPoint b, TriangulationPoint c)
		{
			return Cross(a, b, q) >= 0 && Cross(b, c, q) >= 0 && Cross(c, a, q) >= 0;
		}
	}
}
