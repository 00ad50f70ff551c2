/*
 * Finds the smallest arc radii of each selected polyline and labels every arc with its radius.
 * main first ensures three coloured layers exist. For each selected polyline it collects the arc
 * segments and tracks the minimum radius, split into inner and outer by bulge sign against the
 * winding direction. It logs these minima and passes the arcs to labelArcs, which files each label
 * on a layer by the same rule.
 */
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
		/// Read from the static view below, which is captured once when the type is first used, so
		/// later view changes are not followed.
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
		Color incolor = Color.Red;
		Color outcolor = Color.Cyan;
		Color othercolor = Color.White;
		private static ICADView myview = CamBamUI.MainUI.ActiveView;

		public void main()
		{
			Polyline poly = new Polyline();
			List<Arc2F> listArc = new List<Arc2F>();
			Arc2F arc;
			// Zero means no arc of that kind has been seen yet; a polyline with none logs 0.
			double rmin = 0;
			double rminOuter = 0;
			object segment;

			addLayers();

			foreach (Entity ent in myview.SelectedEntities)
				if (ent is Polyline)
				{
					poly.CloneFrom(ent);
					for (int k = 0; k < poly.NumSegments; k++)
					{
						segment = poly.GetSegment(k);
						// Only arc segments are kept, matched by runtime type name; straight
						// segments are skipped.
						if (segment.GetType().ToString() == "CamBam.Geom.Arc2F")
						{
							arc = (Arc2F)segment;
							listArc.Add(arc);

							// On a closed polyline an arc counts as inner when its bulge sign
							// matches the winding (negative for clockwise, positive for
							// counter-clockwise), else outer; radii 5 and 3 with clockwise bulges
							// -0.4 and -0.2 give rmin 3.
							switch (poly.Direction)
							{
								case RotationDirection.Clockwise:
									if (arc.Bulge < 0)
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
										if (rminOuter != 0)
										{
											if (arc.Radius < rminOuter)
											{
												rminOuter = arc.Radius;
											}
										}
										else
										{
											rminOuter = arc.Radius;
										}
									}
									break;
								// Catches every other direction, including None for open
								// polylines, where all arcs feed rmin whatever their bulge.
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
										if (rminOuter != 0)
										{
											if (arc.Radius < rminOuter)
											{
												rminOuter = arc.Radius;
											}
										}
										else
										{
											rminOuter = arc.Radius;
										}
									}
									break;
							}
						}

					}
					if (poly.Direction != RotationDirection.None)
					{
						ThisApplication.AddLogMessage("The minimum inner radius of the polyline #: " + ent.ID + " is: " + string.Format("{0:0.00##}", rmin));
						ThisApplication.AddLogMessage("The minimum outer radius of the polyline #: " + ent.ID + " is: " + string.Format("{0:0.00##}", rminOuter));
						ThisApplication.AddLogMessage("");
					}
					else
					{
						ThisApplication.AddLogMessage("The minimum radius of the open polyline #: " + ent.ID + " is: " + string.Format("{0:0.00##}", rmin));
					}
					labelArcs(listArc, rmin, rminOuter, poly.Direction);
					// Reset per polyline so minima and arcs do not carry over to the next selected
					// entity.
					rmin = 0;
					rminOuter = 0;
					listArc.Clear();
					ThisApplication.AddLogMessage("");
				}
		}
		/// <summary>
		/// One label object is reused and cloned on each add. Centres are gathered into one point
		/// list, added after the loop.
		/// </summary>
		private void labelArcs(List<Arc2F> arcs, double rmin, double rminOuter, RotationDirection direction)
		{
			Point3F cen = new Point3F();
			MText label =new MText();
			PointList centres = new PointList();
			double innersign;
			bool set = false;

			label.Height = TXT_SIZE;
			label.TextAlignmentH=0;
			label.TextAlignmentV=TextAlignmentV.Bottom;
			label.Font = TXT_FONT;

			foreach (Arc2F arc in arcs)
			{
				label.Text = TXT_LEAD + string.Format("{0:0.0###}", arc.Radius);
				cen.X = arc.Center.X;
				cen.Y = arc.Center.Y;
				label.P1 = cen;
				// Flips which bulge sign counts as inner, mirroring main's clockwise and
				// counter-clockwise cases.
				if (direction < RotationDirection.None)
				{
					innersign = -1;
				}
				else
				{
					innersign = 1;
				}
				if (direction != RotationDirection.None)
				{
					if (arc.Bulge * innersign > 0)
					{
						// rmin is the minimum of these arcs, so the difference is never negative;
						// below 1e-7 counts as equal, so radius 3.00000001 with rmin 3 matches.
						if((arc.Radius - rmin) < 1e-7)
						{
							myfile.Add(label.Clone(), inlayer);
							set = true;
						}
					}
					else
					{
						if((arc.Radius - rminOuter) < 1e-7)
						{
							myfile.Add(label.Clone(), outlayer);
							set = true;
						}
					}
				}
				else
				{
					if ((arc.Radius - rmin) < 1e-7)
					{
						myfile.Add(label.Clone(), inlayer);
						set = true;
					}
				}
				// Arcs matching no minimum go to the other layer; set is cleared for the next arc.
				if(!set)
				{
					myfile.Add(label.Clone(),otherlayer);
				}
				else
				{
					set = false;
				}
				centres.Add(cen);
			}
			myfile.Add(centres.Clone(), otherlayer);
			myview.RefreshView();
		}

		/// <summary>
		/// Creates each missing layer, else fetches it by making it active, which leaves the last
		/// existing one active; colours are reapplied on every run.
		/// </summary>
		private void addLayers()
		{
			if(!myfile.HasLayer(IN_LAYER))
			{
				inlayer = myfile.CreateLayer(IN_LAYER);
				inlayer.Color = incolor;

			}
			else
			{
				myfile.SetActiveLayer(IN_LAYER);
				inlayer =myfile.ActiveLayer;
				inlayer.Color = incolor;
			}
			if(!myfile.HasLayer(OUT_LAYER))
			{

				outlayer = myfile.CreateLayer(OUT_LAYER);
				outlayer.Color = outcolor;
			}
			else
			{
				myfile.SetActiveLayer(OUT_LAYER);
				outlayer = myfile.ActiveLayer;
				outlayer.Color = outcolor;
			}
			if(!myfile.HasLayer(OTHER_LAYER))
			{
				otherlayer = myfile.CreateLayer(OTHER_LAYER);
				otherlayer.Color = othercolor;
			}
			else
			{
				myfile.SetActiveLayer(OTHER_LAYER);
				otherlayer =myfile.ActiveLayer;
				otherlayer.Color = othercolor;
			}
			myview.DrawingTree.ReloadTree();
		}
	}
}
