/*
 * Supplies a three-stage GLSL program that draws each polyline segment as a thin quad. The vertex
 * stage moves positions into clip space and passes on factor, which is x divided by deltaU. The
 * geometry stage reads the first two vertices of each lines-with-adjacency primitive. It emits a
 * four-vertex triangle strip around that segment, with a half-width scaled by inscale, coloured
 * from the first vertex's factor. The fragment stage writes that colour.
 */
using System.Collections.Generic;
using System.Linq;
using OpenTK.Graphics.OpenGL;

namespace SylaNor.Maps.OTK
    {
    public sealed class ShaderPolylineDots : IShaders
        {
        List<Shader> _shaders;
        public List<Shader> Shaders
            {
            get { return _shaders; }
            private set { _shaders = value; }
            }


        /// <summary>
        /// Vertex shader, with uniforms:
        /// 
        /// 48990	uniform ModelViewMatrix
        /// 49340	uniform Projection
        /// 48984	uniform ViewMatrix
        /// 49116	uniform TransformMatrix
        /// 49302	uniform vertexColour
        /// 26974	uniform a
        /// 54412	uniform deltaU
        /// 
        /// 65771	attribute vPosition
        /// </summary>
        private Shader GetVertexShaderDotted ()
            {
            // deltaU must be non-zero, since it divides x. For example, x = 4 with deltaU = 8
            // gives u = 0.5 and alpha |0.5 − 0.5| = 0, while x = 0 or x = 8 gives alpha 0.5.
            return new Shader (ShaderType.VertexShader, @"
uniform mat4 ModelViewMatrix;
uniform mat4 Projection;
uniform mat4 ViewMatrix;
uniform mat4 TransformMatrix;
uniform vec4 vertexColour;
uniform float a;
uniform float deltaU;		// length of polyline in pixels


attribute vec2 vPosition;
varying float factor;
varying vec4 outColor;				// pass to fragment shader

void main() {
	outColor = vertexColour;

	// vertex and bar colors are hand-overridden for debugging a problem
	float u = vPosition.x / deltaU;		// 1.0 = one line segment or 8 pixles long

	// test anti-aliasing	

	outColor = vec4 (outColor.r, outColor.g, outColor.b, abs(0.5 - u));
     factor = u;

	vec4 pos = vec4 (vPosition.x, vPosition.y, 0.0, 1.0);

	//vec4 pos = vec4 (5.0 + iteration, vPosition.y, 0.0, 1.0);

	// determine vertex position on canvas
	//gl_Position = Projection* ModelViewMatrix *TransformMatrix* pos;
	gl_Position = Projection* ModelViewMatrix * TransformMatrix * pos;
    }
");
            }

            
        /// <summary>
        /// Geometry shader
        /// 
        /// </summary>
        private Shader GetGeometryShaderDotted ()
            {
            // The half-width is 0.00000625 × inscale, added to clip-space x and y with z forced to
            // 0 and w to 1. avec is the unit direction from vertex 0 to vertex 1, turned by −90
            // degrees; for coincident points that direction is zero, and GLSL leaves its normalize
            // result undefined. The strip places vertices on alternate sides of p1 and then of p2,
            // forming two triangles. A factor of 0.25 colours them (0.8, 0.25, 0.75, 0.7).
            return new Shader (ShaderType.GeometryShader, @"
		#version 150

		layout (lines_adjacency)    in;
		layout (triangle_strip, max_vertices = 4) out;
		//layout (points, max_vertices = 1) out;

		uniform float inscale;

		in float factor[];

		// outgoing color (HACK)
		out vec4 outColor;


		void main() {

			outColor = vec4(0.8, 0.2, 0.2, 0.7);


			// TEST
			float lineRadWorld = 0.00000625;
			float lineRadScaled = lineRadWorld * inscale;


		    float fac = factor[ 0];



			outColor = vec4(0.8, fac , 1.0 - fac, 0.7);



		    vec4 p1 = gl_in[0].gl_Position;
		    vec4 p2 = gl_in[1].gl_Position;
		    //vec4 p3 = gl_in[2].gl_Position;
		    //vec4 p4 = gl_in[3].gl_Position;

		    vec2 nvec = p2.xy - p1.xy;

		    vec2 rvec;
		    rvec = normalize (nvec);

		    // left turning adjustment vector
		    vec2 avec = vec2 (rvec.y, -rvec.x);

		    gl_Position = vec4(p1.x - avec.x * lineRadScaled, p1.y - avec.y * lineRadScaled, 0.0, 1.0);
		    EmitVertex();
		    gl_Position = vec4(p1.x + avec.x * lineRadScaled, p1.y + avec.y * lineRadScaled, 0.0, 1.0);
		    EmitVertex();
		    gl_Position = vec4(p2.x - avec.x * lineRadScaled, p2.y - avec.y * lineRadScaled, 0.0, 1.0);
		    EmitVertex();
		    gl_Position = vec4(p2.x + avec.x * lineRadScaled, p2.y + avec.y * lineRadScaled, 0.0, 1.0);
		    EmitVertex();

		    //EndPrimitive();
			}
");
            }


        /// <summary>
        /// Fragment shader
        /// </summary>
        private Shader GetFragmentShaderDotted ()
            {
            // outColor is the value written by the geometry stage.
            return new Shader (ShaderType.FragmentShader, @"
varying vec4 outColor;		// received from inbetween vertext and fragment shader

void main() {
    gl_FragColor = outColor;
    }
");
            }


        public ShaderPolylineDots ()
            {
            this.Shaders = new List<Shader> { GetVertexShaderDotted (), GetGeometryShaderDotted (), GetFragmentShaderDotted () };
            // inscale sets the line width in the geometry stage; every name must match a GLSL
            // declaration, since GL looks uniforms up by name.
            this.Uniforms = new List<string> { "ModelViewMatrix", "Projection", "ViewMatrix", "TransformMatrix", "vertexColour", "a", "inscale" };
            }

        List<string> _uniforms;
        public List<string> Uniforms
            {
            get { return _uniforms; }
            private set { _uniforms = value; }
            }
        }
    }
