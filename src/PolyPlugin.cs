using System;
using CamBam.UI;
using System.Collections.Generic;
using CamBam.Geom;
using CamBam.CAD;
using CamBam;
using System.Drawing;


namespace PolyRadius
{
	public class PolyPlugin
	{
		/// <summary>
		/// Static myview is initialised before this instance field, so the file is that of the view
		/// active when the class was first used.
		/// </summary>
		private CADFile myfile = myview.CADFile;
		private string IN_LAYER = "Min internal Arcs" ;
		private string OUT_LAYER = "Min external Arcs";
		private string OTHER_LAYER = "Other Arcs";
		private const int TXT_SIZE = 4;
		private const string TXT_FONT = "Arial";
		private const string TXT_LEAD = " R=";
		private const string TXT_END = "";
		private Layer inlayer;
		private Layer outlayer;
		private Layer otherlayer;
		Color c1 = System.Drawing.Color.Red;
		Color c2 = System.Drawing.Color.Cyan;
		Color c3 = System.Drawing.Color.White;
		private static ICADView myview = CamBam.UI.CamBamUI.MainUI.ActiveView;

		public void main()
		{
			Polyline poly = new Polyline();
			int k = 0;
			int i;
			List<Arc2F> listArc = new List<Arc2F>();
			Arc2F arc = new Arc2F();
			double rmin = 0;
			double Rmax = 0;
			object temp = new object();

			addLayers();

			foreach (Entity ent in myview.SelectedEntities)
				if (ent is Polyline)
				{
					poly.CloneFrom(ent);
					// Segments are visited in index order, so labels and centre points are added
					// in the order the arcs appear along the polyline.
					for (k = 0, i = poly.NumSegments; k <= i - 1; k++)
					{
						temp = poly.GetSegment(k);
						if (temp.GetType().ToString() == "CamBam.Geom.Arc2F")
						{
							arc = (Arc2F)temp;
							listArc.Add(arc);

							// On a clockwise polyline negative-bulge arcs count as inner, on a
							// counter-clockwise one positive-bulge arcs do; open polylines have no
							// direction and every arc counts as inner.
							switch (poly.Direction)
							{
								case RotationDirection.Clockwise:
									if (arc.Bulge < 0)
									{
										// Zero means no arc seen yet, so the first arc seeds the
										// minimum; a polyline with no arcs logs 0.
										if (rmin != 0)
										{
											if (arc.Radius < rmin)
											{
												rmin = arc.Radius;
											}
										}
										else
										{
											rmin = arc.Radius;
										}
									}
									else
									{
										if (Rmax != 0)
										{
											if (arc.Radius < Rmax)
											{
												Rmax = arc.Radius;
											}
										}
										else
										{
											Rmax = arc.Radius;
										}
									}
									break;
								default:
									if (rmin != 0)
									{
										if (arc.Radius < rmin)
										{
											rmin = arc.Radius;
										}
									}
									else
									{
										rmin = arc.Radius;
									}
									break;
								case RotationDirection.CounterClockwise:
									if (arc.Bulge > 0)
									{
										if (rmin != 0)
										{
											if (arc.Radius < rmin)
											{
												rmin = arc.Radius;
											}
										}
										else
										{
											rmin = arc.Radius;
										}
									}
									else
									{
										if (Rmax != 0)
										{
											if (arc.Radius < Rmax)
											{
												Rmax = arc.Radius;
											}
										}
										else
										{
											Rmax = arc.Radius;
										}
									}
									break;
							}
						}

					}
					if (poly.Direction != RotationDirection.None)
					{
						ThisApplication.AddLogMessage("The minimum inner radius of the polyline #: " + ent.ID + " is: " + string.Format("{0:0.00##}", rmin));
						ThisApplication.AddLogMessage("The minimum outer radius of the polyline #: " + ent.ID + " is: " + string.Format("{0:0.00##}", Rmax));
						ThisApplication.AddLogMessage("");
					}
					else
					{
						ThisApplication.AddLogMessage("The minimum radius of the open polyline #: " + ent.ID + " is: " + string.Format("{0:0.00##}", rmin));
					}
					// Minima must be final before labelling, since each label is placed by
					// comparing against them; they are reset afterwards so one polyline cannot
					// affect the next.
					Read_list(listArc, rmin, Rmax, poly.Direction);
					rmin = 0;
					Rmax = 0;
					listArc.Clear();
					ThisApplication.AddLogMessage("");
				}
		}
		private void Read_list(List<Arc2F> aa, double ri, double re, RotationDirection d)
		{
			Point3F cen = new Point3F();
			// One MText is reused for all labels; only clones are added, so each arc keeps its own
			// text and position.
			MText T =new MText();
			PointList p = new PointList();
			double bulge;
			bool set = false;

			T.Height = TXT_SIZE;
			T.TextAlignmentH=0;
			T.TextAlignmentV=TextAlignmentV.Bottom;
			T.Font = TXT_FONT;

			foreach (Arc2F a in aa)
			{
				Arc2F arc = a;
				T.Text = TXT_LEAD + string.Format("{0:0.0###}", arc.Radius);
				cen.X = arc.Center.X;
				cen.Y = arc.Center.Y;
				T.P1 = cen;
				// Maps the direction to the bulge sign that marks an inner arc, matching the
				// classification in main.
				if (d < RotationDirection.None)
				{
					bulge = -1;
				}
				else
				{
					bulge = 1;
				}
				if (d != RotationDirection.None)
				{
					if (arc.Bulge * bulge > 0)
					{
						// An arc goes on the minimum layer when its radius exceeds the minimum by
						// less than 1e-7, e.g. 2.00000005 against 2.
						if((arc.Radius - ri) < Math.Abs(1e-7))
						{
							myfile.Add(T.Clone(), inlayer);
							set = true;
						}
					}
					else
					{
						if((arc.Radius - re) < Math.Abs(1e-7))
						{
							myfile.Add(T.Clone(), outlayer);
							set = true;
						}
					}
				}
				else
				{
					if ((arc.Radius - ri) < Math.Abs(1e-7))
					{
						myfile.Add(T.Clone(), inlayer);
						set = true;
					}
				}
				if(!set)
				{
					myfile.Add(T.Clone(),otherlayer);
				}
				else
				{
					// Cleared so the next arc starts unassigned.
					set = false;
				}
				p.Add(cen);
			}
			// All arc centres of this polyline become one point list on the other-arcs layer.
			myfile.Add(p.Clone(), otherlayer);
			myview.RefreshView();
		}

		private void addLayers()
		{
			// An existing layer is reused and recoloured instead of being created again.
			if(!myfile.HasLayer(IN_LAYER))
			{
				inlayer = myfile.CreateLayer(IN_LAYER);
				inlayer.Color = c1;

			}
			else
			{
				myfile.SetActiveLayer(IN_LAYER);
				inlayer =myfile.ActiveLayer;
				inlayer.Color = c1;
			}
			if(!myfile.HasLayer(OUT_LAYER))
			{

				outlayer = myfile.CreateLayer(OUT_LAYER);
				outlayer.Color = c2;
			}
			else
			{
				myfile.SetActiveLayer(OUT_LAYER);
				outlayer = myfile.ActiveLayer;
				outlayer.Color = c2;
			}
			if(!myfile.HasLayer(OTHER_LAYER))
			{
				otherlayer = myfile.CreateLayer(OTHER_LAYER);
				otherlayer.Color = c3;
			}
			else
			{
				myfile.SetActiveLayer(OTHER_LAYER);
				otherlayer =myfile.ActiveLayer;
				otherlayer.Color = c3;
			}
			myview.DrawingTree.ReloadTree();
		}
	}
}
