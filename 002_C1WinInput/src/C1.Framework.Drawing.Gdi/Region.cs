using System;
using C1.Framework.Mathematics;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using C1.Framework.Drawing.Gdi.DeviceContexts;
using System.Runtime.InteropServices;

namespace C1.Framework.Drawing.Gdi
{
	/// <summary>
	/// Wraps a native GDI region handle. A matrix stored in Transformation is not applied at once.
	/// It is applied the next time Handle is read, which rebuilds the region from its scan
	/// rectangles.
	/// </summary>
	[CLSCompliant(false)]
	public sealed class Region : GdiObject
	{
		#region Fields

		#region Transform

		/// <summary>
		/// Pending transform; null means none. Assigning a new handle through the Handle setter
		/// clears it.
		/// </summary>
		private TransformMatrix _generatedTransform;
		#endregion

		#endregion
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Region"/> class that 
		/// is empty.
		/// </summary>
		public Region() : this(Rectangle.Empty)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Region"/> class with 
		/// the specified <see cref="Rectangle"/> structure.
		/// </summary>
		/// <param name="rectangle">The <see cref="Rectangle"/> structure from 
		/// which to create the new region.</param>
		public Region(Rectangle rectangle)
		{
			IntPtr handle = Create(rectangle);
			if (handle == IntPtr.Zero)
			{
				throw new SystemErrorException();
			}

			Handle = handle;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Region"/> class from 
		/// the specified <see cref="RegionData"/> structure.
		/// </summary>
		/// <param name="data">The <see cref="RegionData"/> from which to 
		/// initialize this region.</param>
		/// <exception cref="System.ArgumentNullException"><paramref name="data"/> 
		/// is null.</exception> <exception cref="SystemErrorException">Failed to 
		/// create the region.</exception>
		public Region(RegionData data)
		{
			if (data == null)
			{
				throw new ArgumentNullException();
			}

			// The buffer stays pinned only for the ExtCreateRegion call. A zero transform pointer
			// means the data is used as it is.
			GCHandle pin = GCHandle.Alloc(data._data, GCHandleType.Pinned);
			var pData = pin.AddrOfPinnedObject();
			IntPtr handle = NativeMethods.ExtCreateRegion(
				IntPtr.Zero, data._data.Length, pData);
			pin.Free();

			if (handle == IntPtr.Zero)
			{
				throw new SystemErrorException();
			}

			Handle = handle;
		}
		#endregion

		#region NonPublic Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="Region"/> class from 
		/// the existing native GDI region handle.
		/// </summary>
		/// <param name="handle">The handle to an existing native GDI region.
		/// </param>
		/// <remarks>The construtor takes ownership of <paramref name="handle"/>.
		/// </remarks>
		internal Region(IntPtr handle)
		{
			Handle = handle;
		}
		#endregion

		#region Create Method
		/// <summary>
		/// Rectangle.Empty gives a 0,0,0,0 rectangle, which GDI turns into an empty region. Failure
		/// throws here, so callers always get a nonzero handle.
		/// </summary>
		private IntPtr Create(Rectangle rectangle)
		{
			IntPtr handle = NativeMethods.CreateRectRgn(
				rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);

			if (handle == IntPtr.Zero)
			{
				throw new SystemErrorException();
			}
			return handle;
		}
		#endregion

		#region GetData Method
		/// <summary>
		/// Gets the data that describes this region.
		/// </summary>
		/// <returns>A <see cref="RegionData"/> that describes this region.</returns>
		/// <exception cref="OutOfMemoryException">Failed to retrieve the 
		/// region data.</exception>
		public RegionData GetData()
		{
			// The first call, with a null buffer, only returns the byte count needed; the second
			// call fills the buffer. Any result other than that size is reported as
			// OutOfMemoryException.
			int size = NativeMethods.GetRegionData(Handle, 0, null);
			byte[] buffer = new byte[size];
			if (size != NativeMethods.GetRegionData(Handle, size, buffer))
			{
				throw new OutOfMemoryException();
			}

			return new RegionData(buffer);
		}
		#endregion

		#region GetBounds Method
		/// <summary>
		/// Gets the size and location of this region.
		/// </summary>
		/// <returns>The bounding rectangle of this region, or an empty 
		/// rectangle if the region is empty.</returns>
		public Rectangle GetBounds()
		{
			NativeRect nativeRect = new NativeRect();

			// GetRgnBox returns 1 (NULLREGION) for an empty region; simple and complex regions
			// fall through to the box.
			if (1 == NativeMethods.GetRgnBox(Handle, ref nativeRect))
			{
				// The region is empty.
				return Rectangle.Empty;
			}

			return Rectangle.FromLTRB(nativeRect.left, nativeRect.top, 
				nativeRect.right, nativeRect.bottom);
		}
		#endregion

		#region Modification Methods

		#region Modification nonpublic methods
		/// <summary>
		/// RGN_COPY is ignored. Otherwise a temporary rectangular region is built, combined and
		/// deleted in finally; the exception is held and rethrown only after that handle is
		/// released.
		/// </summary>
		private void CombineRegion(Rectangle rectangle, int combineMode)
		{
			if (combineMode == NativeMethods.RGN_COPY)
			{
				return;
			}

			IntPtr handle = Create(rectangle);
			Exception exception = null;

			try
			{
				CombineRegion(handle, combineMode);
			}
			catch (Exception ex)
			{
				exception = ex;
			}
			finally
			{
				// There are no possibilities that handle is zero.
				if (handle != IntPtr.Zero)
				{
					NativeMethods.DeleteObject(handle);
				}
			}

			if (exception != null)
			{
				throw exception;
			}
		}

		/// <summary>
		/// Combines in place, with this region as both destination and first source. Reading Handle
		/// applies any pending transform on either region before GDI sees it.
		/// </summary>
		private void CombineRegion(IntPtr handle, int combineMode)
		{
			if (combineMode == NativeMethods.RGN_COPY)
			{
				return;
			}

			if (!Equals(handle))
			{
				if (NativeMethods.CombineRgn(
					Handle, Handle, handle, combineMode) == NativeMethods.ERROR)
				{
					throw new SystemErrorException();
				}
			}
		}
		#endregion

		/// <summary>
		/// Updates this region to the part of the current region that does not 
		/// intersect the given rectangle.
		/// </summary>
		/// <param name="rectangle"></param>
		public void Complement(Rectangle rectangle)
		{
			// Same operation as Exclude(Rectangle): both use RGN_DIFF.
			CombineRegion(rectangle, NativeMethods.RGN_DIFF);
		}

		/// <summary>
		/// Updates this region to the part of the current region that does not 
		/// intersect the given region.
		/// </summary>
		/// <param name="region"></param>
		public void Complement(Region region)
		{
			// A null region throws NullReferenceException when its Handle is read.
			CombineRegion(region.Handle, NativeMethods.RGN_DIFF);
		}

		/// <summary>
		/// Updates this region to the intersection of itself with the given rectangle.
		/// </summary>
		/// <param name="rectangle"></param>
		public void Intersect(Rectangle rectangle)
		{
			CombineRegion(rectangle, NativeMethods.RGN_AND);
		}

		/// <summary>
		/// Updates this region to the intersection of itself with the given region.
		/// </summary>
		/// <param name="region"></param>
		public void Intersect(Region region)
		{
			CombineRegion(region.Handle, NativeMethods.RGN_AND);
		}

		/// <summary>
		/// Updates this region to the part of itself that does not intersect 
		/// the given rectangle.
		/// </summary>
		/// <param name="rectangle"></param>
		public void Exclude(Rectangle rectangle)
		{
			CombineRegion(rectangle, NativeMethods.RGN_DIFF);
		}

		/// <summary>
		/// Updates this region to the part of itself that does not intersect 
		/// the given region.
		/// </summary>
		/// <param name="region"></param>
		public void Exclude(Region region)
		{
			CombineRegion(region.Handle, NativeMethods.RGN_DIFF);
		}

		/// <summary>
		/// Updates this region to the union of itself and the given rectangle.
		/// </summary>
		/// <param name="rectangle"></param>
		public void Union(Rectangle rectangle)
		{
			CombineRegion(rectangle, NativeMethods.RGN_OR);
		}

		/// <summary>
		/// Updates this region to the union of itself and the given region.
		/// </summary>
		/// <param name="region"></param>
		public void Union(Region region)
		{
			CombineRegion(region.Handle, NativeMethods.RGN_OR);
		}

		/// <summary>
		/// Updates this region to the union minus the intersection of itself 
		/// with the given rectangle.
		/// </summary>
		/// <param name="rectangle"></param>
		public void Xor(Rectangle rectangle)
		{
			CombineRegion(rectangle, NativeMethods.RGN_XOR);
		}

		/// <summary>
		/// Updates this region to the union minus the intersection of itself 
		/// with the given region.
		/// </summary>
		/// <param name="region"></param>
		public void Xor(Region region)
		{
			CombineRegion(region.Handle, NativeMethods.RGN_XOR);
		}

		#endregion

		#region IsVisible Methods

		/// <summary>
		/// Tests whether the given point is inside this region.
		/// </summary>
		/// <param name="point"></param>
		/// <returns></returns>
		public bool IsVisible(Point point)
		{
			return NativeMethods.PtInRegion(
				Handle, point.X, point.Y);
		}

		/// <summary>
		/// Tests whether any point in the given rectangle intersects this region
		/// </summary>
		/// <param name="rectangle"></param>
		/// <returns></returns>
		public bool IsVisible(Rectangle rectangle)
		{
			NativeRect nativeRect = new NativeRect(rectangle);
			return NativeMethods.RectInRegion(Handle, ref nativeRect);
		}
		#endregion

		#region IsEmpty Method
		/// <summary>
		/// Determines whether the interior of this region is empty.
		/// </summary>
		/// <returns>true if the region is empty; false otherwise.</returns>
		public bool IsEmpty()
		{
			return GetBounds() == Rectangle.Empty;
		}

		/// <summary>
		/// Makes this region empty.
		/// </summary>
		public void MakeEmpty()
		{
			// Going through the Handle setter also drops any pending transform, so the new empty
			// region is not transformed later.
			Handle = Create(Rectangle.Empty);
		}
		#endregion

		#region Translate Method
		/// <summary>
		/// Translates this region by the specified amount.
		/// </summary>
		/// <param name="dx">The value to translate this region horizontally.</param>
		/// <param name="dy">The value to translate this region vertically.</param>
		/// <exception cref="SystemErrorException">Failed to translate this region.
		/// </exception>
		public void Translate(int dx, int dy)
		{
			// OffsetRgn returns the region type, with 0 meaning ERROR.
			if (NativeMethods.OffsetRgn(Handle, dx, dy) == 0)
			{
				throw new SystemErrorException();
			}
		}
		#endregion

		#region Equals Method
		/// <summary>
		/// Determines whether two Region instances are equal by examining the 
		/// GDI-internal region handles. Note that even spatially-identical 
		/// regions can give this function a "not equal" return if the handles
		/// recorded within them are internally different.
		/// </summary>
		/// <param name="region"></param>
		/// <returns></returns>
		public bool Equals(Region region)
		{
			// A null argument throws rather than returning false.
			if (region == null)
			{
				throw new NullReferenceException();
			}

			return NativeMethods.EqualRgn(region.Handle, Handle);
		}
		#endregion

		#region Clone method
		/// <summary>
		/// Creates a copy of the current <see cref="Region"/> object.
		/// </summary>
		/// <returns>An object that is a copy of the current instance.</returns>
		public override object Clone()
		{
			// CombineRgn with RGN_COPY ignores the second source, so IntPtr.Zero is passed for it.
			// Reading Handle first applies any pending transform, so the clone carries none.
			IntPtr result = NativeMethods.CreateRectRgn(0, 0, 0, 0);
			NativeMethods.CombineRgn(result, Handle, IntPtr.Zero, NativeMethods.RGN_COPY);

			return new Region(result);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Setting this only records the matrix; the region changes on the next Handle read.
		/// </summary>
		internal TransformMatrix Transformation
		{
			get { return _generatedTransform; }
			set { _generatedTransform = value; }
		}

		/// <summary>
		/// Gets a native GDI region handle of the region.
		/// </summary>
		public override IntPtr Handle
		{
			get
			{
				if (_generatedTransform != null)
				{
					if (_generatedTransform != TransformMatrix.Unit)
					{
						TransformMatrix transform = _generatedTransform;
						// The field must be cleared before Scan(this). Scan reads Handle through
						// GetData, and a non-null field would start this rebuild again without
						// end.
						_generatedTransform = null;
						Rectangle[] rects = Scan(this);

						// Scan has already copied the rectangles, so the region can be reset.
						// MakeEmpty goes through the setter, which keeps the field null during the
						// Union calls below.
						this.MakeEmpty();

						foreach (Rectangle r in rects)
						{
							// Corners in order top-left, bottom-left, bottom-right, top-right.
							// Each is mapped through the inverse transform, so under rotation or
							// shear a rectangle becomes a quadrilateral. Example: with only a
							// translation Dx = 10, the corner (15, 5) becomes (5, 5).
							Point[] points = new Point[4];
							points[0] = r.Location;
							points[1] = new Point(r.Left, r.Bottom);
							points[2] = new Point(r.Right, r.Bottom);
							points[3] = new Point(r.Right, r.Top);
							for (int i = 0; i < 4; ++i)
							{
								Coordinate c = points[i];
								points[i] = transform.InverseTransform(c);
							}
							
						using (Region tempRegion = CreatePolygonRegion(points))
						{
							this.Union(tempRegion);
						}
					}
					}
					else
					{
						// Otherwise the transform is dropped and the region is left as it is.
						_generatedTransform = null;
					}
				}

				return base.Handle;
			}
			// A new handle must not pick up a transform meant for the old one.
			protected set
			{
				_generatedTransform = null;
				base.Handle = value;
			}
		}

		/// <summary>
		/// Returns the stored handle without applying the pending transform.
		/// </summary>
		internal IntPtr BaseHandle
		{
			get { return base.Handle; }
		}
		#endregion

		#region Static Methods

		/// <summary>
		/// Retrieves the rectangles that make up the given region.
		/// </summary>
		/// <param name="region"><see cref="Region"/> object for which the rectangles are retrieved.</param>
		/// <returns>The rectangles that make up the given region.</returns>
		/// <exception cref="System.ArgumentNullException"><paramref name="region"/> 
		/// is null.</exception>
		public static Rectangle[] Scan(Region region)
		{
			if (region == null)
			{
				throw new ArgumentNullException();
			}

			// GetData reads region.Handle, so any pending transform is applied before the
			// rectangles are read.
			RegionData data = region.GetData();

			GCHandle pin = GCHandle.Alloc(data._data, GCHandleType.Pinned);
			var pData = pin.AddrOfPinnedObject();

			// The buffer is an RGNDATAHEADER followed by nCount RECTs in left, top, right, bottom
			// form; each is turned into x, y, width, height. An empty region gives nCount 0 and an
			// empty array.
			NativeRegionHeader header = new NativeRegionHeader();
			header = (NativeRegionHeader)Marshal.PtrToStructure(
				pData, typeof(NativeRegionHeader));
			Rectangle[] rects = new Rectangle[header.nCount];
			var rAddr = IntPtr.Add(pData, Marshal.SizeOf(typeof(NativeRegionHeader)));
			for (int i = 0; i < header.nCount; ++i)
			{
				NativeRect rect = new NativeRect();
				rect = (NativeRect)Marshal.PtrToStructure(rAddr, typeof(NativeRect));
				rects[i] = new Rectangle(
					rect.left, rect.top, rect.right - rect.left, rect.bottom - rect.top);
				rAddr += Marshal.SizeOf(typeof(NativeRect));
			}

			pin.Free();

			return rects;
		}

		/// <summary>
		/// Converts the given System.Drawing.Region object to a 
		/// <see cref="Region"/> object.
		/// </summary>
		/// <param name="gdiplusRegion">The <see cref="System.Drawing.Region"/> object.</param>
		/// <returns>The <see cref="Region"/> converted from 
		/// System.Drawing.Region object.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="gdiplusRegion"/> is null.</exception>
		public static Region FromGdiplusRegion(System.Drawing.Region gdiplusRegion)
		{
			if (gdiplusRegion == null)
			{
				throw new ArgumentNullException();
			}

			// Since Bitmap occupies no GDI handles, we are free from leak of 
			// GDI handles.
			using (Bitmap bmp = new Bitmap(1, 1))
			{
				// GetHrgn requires a Graphics; a 1×1 bitmap provides one without a window.
				using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
				{
					// The HRGN from GetHrgn belongs to the caller; the new Region takes ownership
					// of it.
					return new Region(gdiplusRegion.GetHrgn(g));
				}
			}
		}

		/// <summary>
		/// Converts the given native <see cref="Region"/> object to 
		/// the System.Drawing.Region object.
		/// </summary>
		/// <param name="region">The <see cref="Region"/> object.</param>
		/// <returns>The System.Drawing.Region object converted from 
		/// <see cref="Region"/> object.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="region"/> 
		/// is null.</exception>
		public static System.Drawing.Region ToGdiplusRegion(Region region)
		{
			if (region == null)
			{
				throw new ArgumentNullException();
			}

			// Reading Handle applies any pending transform first.
			return System.Drawing.Region.FromHrgn(region.Handle);
		}

		/// <summary>
		/// Creates a round-cornered region from a match rectangle.
		/// </summary>
		/// <param name="rectangle">The <see cref="Rectangle"/> structure that represents 
		/// the bounding rectangle for the round-cornered region.</param>
		/// <param name="ellipseWidth">The width of the ellipse used to make 
		/// each corner. The ellipse forms the rounded corner of the round-cornered
		/// region.</param>
		/// <param name="ellipseHeight">The height of the ellipse forming each corner.</param>
		/// <returns>If the function succeeds, the return value is the handle to 
		/// round-cornered region.</returns>
		public static Region CreateRoundedRectangleRegion(
			Rectangle rectangle, int ellipseWidth, int ellipseHeight)
		{
			IntPtr handle = NativeMethods.CreateRoundRectRgn(
				rectangle.X, rectangle.Y, rectangle.Right,
				rectangle.Bottom, ellipseWidth, ellipseHeight);

			if (handle == IntPtr.Zero)
			{
				throw new SystemErrorException();
			}

			return new Region(handle);
		}

		/// <summary>
		/// Creates an elliptical region based on the rectangle.
		/// </summary>
		/// <param name="rectangle">The bounding rectangle that defines the 
		/// ellipse's center point and major and minor axes.</param>
		/// <returns>If the function succeeds, the return value is the handle to 
		/// elliptical region.</returns>
		public static Region CreateEllipseRegion(Rectangle rectangle)
		{
			NativeRect nativeRect = new NativeRect(rectangle);
			IntPtr handle = NativeMethods.CreateEllipticRgnIndirect(ref nativeRect);

			if (handle == IntPtr.Zero)
			{
				throw new SystemErrorException();
			}

			return new Region(handle);
		}

		/// <summary>
		/// Creates a pie-shaped region from the rectangle.
		/// </summary>
		/// <param name="rectangle">The bounding rectangle that defines the ellipse's 
		/// center point and major and minor axes.</param>
		/// <param name="startAngle">The starting angle, in degrees, of the pie-shaped 
		/// region.</param>
		/// <param name="sweepAngle">The sweep angle, in degrees, of the pie-shaped region</param>
		/// <returns>If the function succeeds, the return value is the handle to 
		/// pie-shaped region.</returns>
		/// <exception cref="SystemErrorException">Failed to create the 
		/// region.</exception>
		public static Region CreatePieRegion(
			Rectangle rectangle, float startAngle, float sweepAngle)
		{
			return Region.CreateRegion(rectangle, startAngle, sweepAngle, true);
		}

		/// <summary>
		/// Builds the full ellipse and, unless the sweep covers a whole turn, intersects it with a
		/// polygon through the two arc endpoints and every bounding-box corner between them. With
		/// isPie the polygon starts at the center, giving a wedge; without it the endpoints are
		/// joined by a straight line, giving a chord. Angles are degrees from the positive x axis,
		/// and since y grows downward, positive angles turn clockwise on screen.
		/// </summary>
		private static Region CreateRegion(
			Rectangle bounds, float angleStart, float angleSwept, bool isPie)
		{
			Region region = CreateEllipseRegion(bounds);
			angleStart = (float)(angleStart * Math.PI / 180);
			angleSwept = (float)(angleSwept * Math.PI / 180);

			float doublePi = (float)(2 * Math.PI);

			// A sweep of 360° or more in either direction returns the whole ellipse.
			if (Math.Abs(angleSwept) >= doublePi)
			{
				return region;
			}

			// Brings the start into [0, 2π): −90° becomes −π/2, then 3π/2.
			angleStart %= doublePi;
			if (angleStart < 0)
			{
				angleStart += doublePi;
			}

			float angleEnd = (angleStart + angleSwept) % doublePi;

			if (angleEnd < 0)
			{
				angleEnd += doublePi;
			}

			// Center of the rectangle
			float rx = bounds.Width / 2f;
			float ry = bounds.Height / 2f;
			PointF center = new PointF(bounds.X + rx, bounds.Y + ry);

			List<PointF> points = new List<PointF>();
			if (isPie)
			{
				points.Add(center);
			}

			// Odd entries are box corners (1 bottom-right, 3 bottom-left, 5 top-left, 7
			// top-right). Even entries are placeholders for the sides and are never added. The
			// indexes match the parts from GetPartOfEllipse.
			PointF[] points2 = new PointF[]
			{
				PointF.Empty,
				new PointF(center.X + rx, center.Y + ry),
				PointF.Empty,
				new PointF(center.X - rx, center.Y + ry),
				PointF.Empty,
				new PointF(center.X - rx, center.Y - ry),
				PointF.Empty,
				new PointF(center.X + rx, center.Y - ry)
			};

			int start = GetPartOfEllipse(bounds, angleStart);
			int end = GetPartOfEllipse(bounds, angleEnd);

			// A negative sweep runs backward; swapping the ends lets the walk below always go in
			// increasing angle.
			if (angleSwept < 0)
			{
				int tempPart = start;
				start = end;
				end = tempPart;

				float temp = angleStart;
				angleStart = angleEnd;
				angleEnd = temp;
			}

			// Add the first intersect ellipse point.
			switch (start)
			{
				// The ray meets the right side (0) at x = cx + rx with y from tan, and the bottom
				// (2) at y = cy + ry with x from cot; the left (4) and top (6) mirror these. An
				// odd part lies exactly on a corner, which the corner walk adds instead.
				case 0:
					points.Add(new PointF(
						center.X + rx,
						center.Y + rx*(float)Math.Tan(angleStart)));
					break;
				case 2:
					points.Add(new PointF(
						center.X + ry*(float)(Math.Cos(angleStart) / Math.Sin(angleStart)),
						center.Y + ry));
					break;
				case 4:
					points.Add(new PointF(
						center.X - rx,
						center.Y - rx*(float)Math.Tan(angleStart)));
					break;
				case 6:
					points.Add(new PointF(
						center.X - ry*(float)(Math.Cos(angleStart) / Math.Sin(angleStart)),
						center.Y - ry));
					break;
			}

			// Both ends lie on the same side or corner. A sweep under π stays there, so at most
			// that corner is added; a larger sweep goes round the whole box.
			if (start == end)
			{
				if (angleSwept < (float)Math.PI)
				{
					if (start % 2 != 0)
					{
						// Add only real point.
						points.Add(points2[start]);
					}
				}
				else
				{
					// Add all the virtual and real points.
					for (int i = start; i < points2.Length; ++i)
					{
						if (i % 2 != 0)
						{
							points.Add(points2[i]);
						}
					}
					for (int i = 0; i < end; ++i)
					{
						if (i % 2 != 0)
						{
							points.Add(points2[i]);
						}
					}
				}
			}
			else if (start < end)
			{
				for (int i = start; i <= end; ++i)
				{
					if (i % 2 != 0)
					{
						// Add virtual and real points.
						points.Add(points2[i]);
					}
				}
			}
			else
			{
				// The arc passes 0°, so the walk wraps from the end of points2 back to index 0.
				for (int i = start; i < points2.Length; ++i)
				{
					if (i % 2 != 0)
					{
						// Add virtual and real points.
						points.Add(points2[i]);
					}
				}
				for (int i = 0; i <= end; ++i)
				{
					if (i % 2 != 0)
					{
						// Add virtual and real points.
						points.Add(points2[i]);
					}
				}
			}

			// Add the last ellispe intersect point.
			switch (end)
			{
				case 0:
					points.Add(new PointF(
						center.X + rx,
						center.Y + rx*(float)Math.Tan(angleEnd)));
					break;
				case 2:
					points.Add(new PointF(
						center.X + ry*(float)(Math.Cos(angleEnd) / Math.Sin(angleEnd)),
						center.Y + ry));
					break;
				case 4:
					points.Add(new PointF(
						center.X - rx,
						center.Y - rx*(float)Math.Tan(angleEnd)));
					break;
				case 6:
					points.Add(new PointF(
						center.X - ry*(float)(Math.Cos(angleEnd) / Math.Sin(angleEnd)),
						center.Y - ry));
					break;
			}

			// The int cast truncates vertices toward zero.
			Point[] polygon = new Point[points.Count];
			for (int i = 0; i < points.Count; ++i)
			{
				polygon[i] = new Point((int)points[i].X, (int)points[i].Y);
			}

			// Example: bounds 0,0,100,100 with start 0 and sweep 90 give the pie polygon (50,50),
			// (100,50), (100,100), about (50,100), which is the lower-right quarter.
			using (Region polyRegion = Region.CreatePolygonRegion(polygon, PolyFillMode.Alternate))
			{
				region.Intersect(polyRegion);
			}

			return region;
		}

		/// <summary>
		/// Returns where the ray at angle meets the bounding box. Even parts 0, 2, 4 and 6 are the
		/// right, bottom, left and top sides. Odd parts 1, 3, 5 and 7 are exactly the bottom-right,
		/// bottom-left, top-left and top-right corners, and they need exact float equality. Angles
		/// above 2π minus the corner angle reach the final return, so part 0 covers the whole right
		/// side.
		/// </summary>
		private static int GetPartOfEllipse(Rectangle rect, float angle)
		{
			float doublePi = (float)(2 * Math.PI);
			float pi = (float)Math.PI;

			angle %= doublePi;
			if (angle < 0)
			{
				angle += doublePi;
			}

			float rx = rect.Width / 2f;
			float ry = rect.Height / 2f;

			// Corner angle of the box. Example: 200×100 gives rx 100, ry 50 and atan(0.5) ≈ 0.4636
			// rad, so 90° (1.5708) falls in part 2. A zero width gives 0.
			float startAngle = rx == 0 ? 0 : (float)Math.Atan(ry / rx);
			if (angle < startAngle)
			{
				return 0;
			}
			else if (angle == startAngle)
			{
				return 1;
			}
			else if (angle > startAngle && angle < pi - startAngle)
			{
				return 2;
			}
			else if (angle == pi - startAngle)
			{
				return 3;
			}
			else if (angle > pi - startAngle && angle < pi + startAngle)
			{
				return 4;
			}
			else if (angle == pi + startAngle)
			{
				return 5;
			}
			else if (angle > pi + startAngle && angle < doublePi - startAngle)
			{
				return 6;
			}
			else if (angle == doublePi - startAngle)
			{
				return 7;
			}

			// there are no possibilies.
			return 0;
		}

		/// <summary>
		/// Creates an arc of an ellipse completedly bounded by a line.
		/// </summary>
		/// <param name="rectangle">The bounding rectangle that defines the 
		/// ellipse's center point and major and minor axes.</param>
		/// <param name="startAngle">The starting angle, in degrees, of the chord arc.</param>
		/// <param name="sweepAngle">The sweep angle, in degrees, of the chord arc.</param>
		/// <returns>The chord-shaped region.</returns>
		public static Region CreateChordRegion(
			Rectangle rectangle, float startAngle, float sweepAngle)
		{
			return Region.CreateRegion(rectangle, startAngle, sweepAngle, false);
		}

		/// <summary>
		/// Creates a polygonal region.
		/// </summary>
		/// <param name="polygonPoints">An array of the points that define the polygon's vertices.</param>
		/// <returns>If the function succeeds, the return value is the handle to 
		/// polygonal-shaped region.</returns>
		public static Region CreatePolygonRegion(Point[] polygonPoints)
		{
			// The default fill mode is Winding; CreateRegion passes Alternate explicitly.
			return CreatePolygonRegion(polygonPoints, PolyFillMode.Winding);
		}

		/// <summary>
		/// Creates a polygonal region by using the specified polygon and polyfill mode.
		/// </summary>
		/// <param name="polygonPoints">An array of the points that define the polygon's vertices.</param>
		/// <param name="polyFillMode">The <see cref="PolyFillMode"/> object that 
		/// determines how this polygon region is filled.</param>
		/// <returns>If the function succeeds, the return value is the handle to 
		/// polygonal-shaped region.</returns>
		public static Region CreatePolygonRegion(Point[] polygonPoints, PolyFillMode polyFillMode)
		{
			return new Region(CreatePolygonHandle(polygonPoints, polyFillMode));
		}
		internal static IntPtr CreatePolygonHandle(Point[] polygonPoints, PolyFillMode polyFillMode)
		{
			// A null array throws NullReferenceException here.
			NativePoint[] points = new NativePoint[polygonPoints.Length];

			for (int i = 0; i < polygonPoints.Length; ++i)
			{
				points[i] = new NativePoint(
					polygonPoints[i].X, polygonPoints[i].Y);
			}

			// Failure throws, so the returned handle is never zero.
			IntPtr handle = NativeMethods.CreatePolygonRgn(
				points, points.Length, (int)polyFillMode);

			if (handle == IntPtr.Zero)
			{
				throw new SystemErrorException();
			}
			
			return handle;
		}
		#endregion
	}
}
