using System;
using System.Collections.Generic;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System.Runtime.CompilerServices;
using SylaNor.Maps.World.Shape;
using Imaging;

namespace SylaNor.Maps.OTK
{
	// An array of VertexAttribute
	// --> element in array = Vertex of VertexBuffer<TVertex>
	// A VertexArray wraps VertexBuffer with a set of VertexAttributes and can render the buffer.
	// Binds Vertexes that have been declared in the VertexArray to an OpenGL Vertex Array Object
	// that encapsulates a vertex buffer object (VBO)
	// ie. Various forms of association between shader source and a VBO
	// [a BufferObject is memory that can be made available to the rendering pipeline]
	// This class does the binding
	// The VAO is then bound - render - unbound
	//
	// A VAO stores a set of VBO’s, not just one (An array of VBOs)
	//
	// The VBO needs to be bound, unless a VAO is bound.
	// While a VAO is bound you can still render the VBO, but not write to it 
	// objects are manipulated through function calls made by the client OpenGL application. 
	// Encapsulated within each VAO are the states that define:element array buffer bindings;array buffer bindings;
	// vertex attribute array enable states (*Enabled);vertex attribute array pointer 
	// states (*Type *Size *Stride Pointer *Normalized)
	//
	// VAO
	// - Vertex buffer object (VBO) + Vertexbuffers
	// - Index arrays
	//
	// Vertex array specifications specified for draw operations are stored by the VAO using VertexAttrib

	internal sealed class VertexArray<TVertex> : IVertexArray, IDisposable
		where TVertex : struct, IUpdate
	{
		#region --- Fields ---

		int _handle;
		VertexBuffer<TVertex> _vertexBuffer;
		VertexAttribute[] _attributes;
		Type _shaderType;

		#endregion

		public Type IShaderType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _shaderType;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => _shaderType = value;
		}

		#region --- Constructors ---

		/// <summary>
		/// The constructor makes no GL calls; the attributes reach GL state only in Bind.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public VertexArray(VertexBuffer<TVertex> vertexBuffer, params VertexAttribute[] attributes)
		{
			_vertexBuffer = vertexBuffer;
			_attributes = attributes;
		}

		#endregion

		#region --- Properties ---

		public bool IsDisposed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		public int CountVertex
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _vertexBuffer.CountVertex;
		}

		public VertexesBoundingBox BoundingBox
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _vertexBuffer.BoundingBox;
		}

		#endregion

		#region --- Methods ---

		// Bind VertexBuffer- VertexAttribute-ShaderProgram to this VertexArray
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Bind(ShaderProgram program)
		{
			// delete previous vertex array object if it exists
			DeleteVertexArrayObject();

			// create and bind vertex array object
			_handle = GL.GenVertexArray();
			HelperOGL.DoNothing();

			// The VAO records attribute pointers only while it is bound, so binding must come
			// before the pointer setup and unbinding after it.
			CreateBuffers();

			_vertexBuffer.BindBuffers();

			// set the vertex attribute pointers for each shader parameter
			for (int i = 0; i < _attributes.Length; i++)
			{
				_attributes[i].Set(program);
			}

			// Unbinding keeps later GL calls from changing the state this VAO recorded.
			UpdateBuffers();
		}

		// Render this vertexArray (only VertexArray must be bound, no VertexBuffer or VertexAttribute is needed)
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Render()
		{
			// Binds, draws, then unbinds; Bind must have run first so the draw uses the recorded
			// attributes.
			CreateBuffers();

			_vertexBuffer.Render();

			UpdateBuffers();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DeleteBuffers()
		{
			_vertexBuffer.Render();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CreateBuffers()
		{
			// Before the first Bind the handle is 0, which unbinds any VAO rather than binding
			// this one.
			GL.BindVertexArray((uint)_handle);
			HelperOGL.DoNothing();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateBuffers()
		{
			GL.BindVertexArray(0);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void DeleteVertexArrayObject()
		{
			// A handle of 0 means no VAO exists; resetting it lets repeated calls from Bind or
			// Dispose skip the GL delete.
			if (_handle != 0)
			{
				GL.DeleteVertexArray((uint)_handle);
				HelperOGL.DoNothing();
				_handle = 0;
			}

			_vertexBuffer.DeleteBuffers();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// A second Dispose skips the GL delete because the handle is already 0.
			DeleteVertexArrayObject();
			IsDisposed = true;
		}
		
		#endregion

	} // VertexArray


	// A VertexArray uses a given VertexAttribute that is bound to a VertexBuffer to store it.
	// A VertexAttribute represents a shader parameter
	// VertexAttribute defines a Layout to the VertexBuffer element. For example it says that the 4 elements shall be vec4 (4 elements of 2 bytes as Half floats)

	internal sealed class VertexAttribute
	{
		readonly string name;
		readonly int size;
		readonly VertexAttribPointerType type;
		readonly bool normalize;
		readonly int stride;
		readonly int offset;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public VertexAttribute(string name, int count, VertexAttribPointerType type, int strideSize, int offset, bool normalize = false)
		{
			this.name = name;
			size = count;
			this.type = type;
			stride = strideSize;
			this.offset = offset;
			this.normalize = normalize;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Set(ShaderProgram program)
		{
			int location = program.GetAttribLocation(name);
			GL.EnableVertexAttribArray(location);
			// Size is the component count (1 to 4); stride and offset are in bytes, e.g. three
			// floats at offset 0 followed by two floats at offset 12 give a stride of 20.
			// Normalize affects only integer types.
			GL.VertexAttribPointer(location, size, type, normalize, stride, offset);
			HelperOGL.DoNothing();
		}
	}


	public class VertexesBoundingBox
	{
		public float MinX;
		public float MinY;
		public float MinZ;
		public float MaxX;
		float MaxY;
		float MaxZ;

		private bool _hasZ;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void IncludePoint(Vector3 vertexPosition)
		{
			if (vertexPosition.X < MinX)
			{
				MinX = vertexPosition.X;
			}

			if (vertexPosition.X > MaxX)
			{
				MaxX = vertexPosition.X;
			}

			if (vertexPosition.Y < MinY)
			{
				MinY = vertexPosition.Y;
			}

			if (vertexPosition.Y > MaxY)
			{
				MaxY = vertexPosition.Y;
			}

			if (vertexPosition.Z < MinZ)
			{
				MinZ = vertexPosition.Z;
			}

			if (vertexPosition.Z > MaxZ)
			{
				MaxZ = vertexPosition.Z;
			}

			// Z still widens the box, but _hasZ stays false while every Z is 0, so Corners then
			// gives the 4 corners of the flat box instead of 8.
			if (vertexPosition.Z == 0)
			{
				return;
			}

			_hasZ = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void IncludePoint2D(Vector2 screenPoint)
		{
			if (screenPoint.X < MinX)
			{
				MinX = screenPoint.X;
			}

			if (screenPoint.X > MaxX)
			{
				MaxX = screenPoint.X;
			}

			if (screenPoint.Y < MinY)
			{
				MinY = screenPoint.Y;
			}

			if (screenPoint.Y > MaxY)
			{
				MaxY = screenPoint.Y;
			}
		}

		public List<Vector3> Corners
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				List<Vector3> corners = new List<Vector3>();
				corners.Add(new Vector3(MinX, MinY, MinZ));
				corners.Add(new Vector3(MaxX, MinY, MinZ));
				corners.Add(new Vector3(MinX, MaxY, MinZ));
				corners.Add(new Vector3(MaxX, MaxY, MinZ));

				if (_hasZ)
				{
					corners.Add(new Vector3(MinX, MinY, MaxZ));
					corners.Add(new Vector3(MaxX, MinY, MaxZ));
					corners.Add(new Vector3(MinX, MaxY, MaxZ));
					corners.Add(new Vector3(MaxX, MaxY, MaxZ));
				}

				return corners;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public VertexesBoundingBox()
		{
			MinX = float.MaxValue;
			MinY = float.MaxValue;
			MinZ = float.MaxValue;

			MaxX = float.MinValue;
			MaxY = float.MinValue;
			MaxZ = float.MinValue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IntersectsView(IMapControlQvx1 mapControl, IntRect tileBounds)
		{
			Vector3 offset = mapControl.WorldShape.Offset;

			List<Vector3> corners = Corners;

			// A fresh box collects the projected corners in screen space; IncludePoint2D leaves
			// its Z range and _hasZ untouched.
			VertexesBoundingBox tmpHBox = new VertexesBoundingBox();

			foreach (var tempPos in corners)
			{
				tmpHBox.IncludePoint2D(mapControl.WorldToScreen(tempPos - offset));
			}

			// The view is missed only when the screen box lies wholly to one side on X or Y; the
			// strict comparisons mean a box whose edge just touches a bound still counts as
			// intersecting.
			if (tmpHBox.MaxX < tileBounds.Left())
			{
				return false;
			}

			if (tmpHBox.MinX > tileBounds.Right())
			{
				return false;
			}

			if (tmpHBox.MaxY < tileBounds.Top())
			{
				return false;
			}

			if (tmpHBox.MinY > tileBounds.Bottom())
			{
				return false;
			}

			return true;
		}
	} // VertexesBoundingBox ..
}
