// Stand-in for the host CAD/CAM program's API, which can't be had here: only the members that
// the plug-in and the host's part (example/, tests/) call. The geometry is computed for real;
// drawing on screen is the host's renderer and is not rebuilt.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CamBam.CAD;
using CamBam.Geom;

namespace CamBam
{
	public static class ThisApplication
	{
		// The host's message log: one line on standard output.
		public static void AddLogMessage(string message)
		{
			Console.WriteLine(message);
		}
	}
}

namespace CamBam.UI
{
	public class CamBamUI
	{
		public static CamBamUI MainUI;
		public Menus Menus = new Menus();
		public ICADView ActiveView = new CADView();

		public CamBamUI()
		{
			MainUI = this;
		}
	}

	public class Menus
	{
		public ToolStripMenuItem mnuPlugins = new ToolStripMenuItem("Plugins");
	}

	public interface ICADView
	{
		CADFile CADFile { get; }
		Entity[] SelectedEntities { get; }
		DrawingTree DrawingTree { get; }
		void RefreshView();
	}

	public class CADView : ICADView
	{
		public CADFile CADFile { get; set; } = new CADFile();
		public Entity[] SelectedEntities { get; set; } = new Entity[0];
		public DrawingTree DrawingTree { get; } = new DrawingTree();

		public void RefreshView()
		{
		}
	}

	public class DrawingTree
	{
		public void ReloadTree()
		{
		}
	}
}

namespace CamBam.CAD
{
	public class CADFile
	{
		public List<Layer> Layers = new List<Layer>();
		public Layer ActiveLayer;
		private int lastID;

		public void Add(Entity entity, Layer layer)
		{
			entity.ID = ++lastID;
			layer.Entities.Add(entity);
		}

		public bool HasLayer(string name)
		{
			return Layers.Exists(l => l.Name == name);
		}

		public Layer CreateLayer(string name)
		{
			Layer layer = new Layer { Name = name };
			Layers.Add(layer);
			return layer;
		}

		public void SetActiveLayer(string name)
		{
			ActiveLayer = Layers.Find(l => l.Name == name);
		}
	}

	public class Layer
	{
		public string Name;
		public Color Color;
		public List<Entity> Entities = new List<Entity>();
	}

	public class Entity
	{
		public int ID;

		public virtual Entity Clone()
		{
			return (Entity)MemberwiseClone();
		}
	}

	public enum TextAlignmentV { Bottom }

	public class MText : Entity
	{
		public double Height;
		public int TextAlignmentH;
		public TextAlignmentV TextAlignmentV;
		public string Font;
		public string Text;
		public Point3F P1;
	}

	public class PointList : Entity
	{
		public List<Point3F> Points = new List<Point3F>();

		public void Add(Point3F point)
		{
			Points.Add(point);
		}

		public override Entity Clone()
		{
			return new PointList { Points = new List<Point3F>(Points) };
		}
	}

	public class Polyline : Entity
	{
		public bool Closed;
		// x, y and the bulge of the segment that starts at the vertex
		private List<double[]> vertices = new List<double[]>();

		public void Add(double x, double y, double bulge)
		{
			vertices.Add(new[] { x, y, bulge });
		}

		public void CloneFrom(Entity entity)
		{
			Polyline other = (Polyline)entity;
			Closed = other.Closed;
			vertices = new List<double[]>(other.vertices);
		}

		public int NumSegments
		{
			get { return Closed ? vertices.Count : vertices.Count - 1; }
		}

		// An Arc2F where the bulge is not 0, else a Line2F.
		public object GetSegment(int k)
		{
			double[] a = vertices[k], b = vertices[(k + 1) % vertices.Count];
			double dx = b[0] - a[0], dy = b[1] - a[1], bulge = a[2];
			if (bulge == 0)
			{
				return new Line2F();
			}
			// bulge = tan(angle / 4); the centre lies on the chord's perpendicular bisector
			double offset = (1 - bulge * bulge) / (4 * bulge);
			return new Arc2F
			{
				Bulge = bulge,
				Radius = Math.Sqrt(dx * dx + dy * dy) * (1 + bulge * bulge) / (4 * Math.Abs(bulge)),
				Center = new Point3F { X = (a[0] + b[0]) / 2 - dy * offset, Y = (a[1] + b[1]) / 2 + dx * offset }
			};
		}

		// From the sign of the enclosed area, the area between each arc and its chord included.
		public RotationDirection Direction
		{
			get
			{
				if (!Closed)
				{
					return RotationDirection.None;
				}
				double area = 0;
				for (int k = 0; k < vertices.Count; k++)
				{
					double[] a = vertices[k], b = vertices[(k + 1) % vertices.Count];
					area += a[0] * b[1] - b[0] * a[1];
					Arc2F arc = GetSegment(k) as Arc2F;
					if (arc != null)
					{
						double angle = 4 * Math.Atan(arc.Bulge);
						area += arc.Radius * arc.Radius * (angle - Math.Sin(angle));
					}
				}
				return area > 0 ? RotationDirection.CounterClockwise : RotationDirection.Clockwise;
			}
		}
	}
}

namespace CamBam.Geom
{
	public struct Point3F
	{
		public double X;
		public double Y;
	}

	public class Arc2F
	{
		public double Bulge;
		public double Radius;
		public Point3F Center;
	}

	// A straight segment; nothing reads its ends.
	public class Line2F
	{
	}

	public enum RotationDirection { Clockwise = -1, None, CounterClockwise }
}
