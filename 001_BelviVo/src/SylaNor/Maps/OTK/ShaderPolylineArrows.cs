/*
 * Supplies a three-stage GLSL program for polylines, with vertex, geometry and fragment sources
 * listed in pipeline order. The vertex stage moves each 2D position into clip space. From the
 * transformed position and a float u it also derives two perpendicular vectors, p1 and p2, which
 * it hands to the geometry stage in the GS_OUT block. The geometry stage takes lines with
 * adjacency and emits one point per primitive. The fragment stage writes a colour taken from a
 * uniform.
 */
using System.Collections.Generic;
using System.Linq;
using OpenTK.Graphics.OpenGL;

namespace SylaNor.Maps.OTK
    {
    public sealed class ShaderPolylineArrows : IShaders
        {
        List<Shader> _shaders;
        public List<Shader> Shaders
            {
            get { return _shaders; }
            private set { _shaders = value; }
            }


        public ShaderPolylineArrows ()
            {
            Shaders = new List<Shader> { GetVertexShaderDotted (), GetGeometryShaderDotted (), GetFragmentShaderDotted () };
            Uniforms = new List<string> { "ModelViewMatrix", "Projection", "ViewMatrix", "TransformMatrix", "vertexColour", "a", "deltaU" };
            }


        List<string> _uniforms;
        public List<string> Uniforms
            {
            get { return _uniforms; }
            private set { _uniforms = value; }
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
            // The loop runs once, so pt_ is just the clip-space xy, and dx works out to
            // length(pt_) − 1. For example, a length of 1.5 gives dx = 0.5. With u = 0.5, tanv =
            // normalize(0, 1, 0, 1) = (0, 0.707, 0, 0.707), so p1 = (−0.707, 0, 0, 1) and p2 =
            // (0.707, 0, 0, 1). These are tanv's xy turned by +90 and −90 degrees, with w set back
            // to 1.
            return new Shader (ShaderType.VertexShader, @"
#version 150

uniform mat4 ModelViewMatrix;
uniform mat4 Projection;
uniform mat4 ViewMatrix;
uniform mat4 TransformMatrix;
uniform vec4 vertexColour;
uniform float u;		// length of polyline up to this segment

in vec2 vPosition;		// https://tutorial.math.lamar.edu/classes/calcii/VectorFunctions.aspx
out GS_OUT {
    column_major vec4 p1;
    column_major vec4 p2;
} gs_out;

void main() {
    // determine vertex position on canvas
    //gl_Position = Projection* ModelViewMatrix *TransformMatrix* pos;
    gl_Position = Projection * ModelViewMatrix * TransformMatrix * vec4 (vPosition.x, vPosition.y, 0.0, 1.0);

    vec2 pt_ = vec2 (0.0, 0.0);
    for (int i = 0; i < 1; ++i)
        {
        pt_ += gl_Position.xy;
        }
    float dx = ((length (pt_) / (2.0)) - 0.5) * 2.0;

    vec4 tanv = normalize (vec4 ((dx - u), (dx + u), 0.0, 1.0));
	gs_out.p1 = vec4 (-tanv.y, tanv.x, 0.0, 1.0);
    gs_out.p2 = vec4 (tanv.y, -tanv.x, 0.0, 1.0);
    } 
");
            }


        /// <summary>
        /// Geometry shader
        /// 
        /// </summary>
        private Shader GetGeometryShaderDotted ()
            {
            // Input must come from a draw that uses lines with adjacency, since GL rejects a
            // geometry shader whose input type does not fit the draw mode. Each four-vertex
            // primitive yields a single point at the first vertex's position, which the vertex
            // stage has already transformed, so no matrix is applied here.
            return new Shader (ShaderType.GeometryShader, @"
#version 330

uniform mat4 Projection;
uniform mat4 ModelViewMatrix;
uniform mat4 TransformMatrix;

uniform vec4 vertexColour;

//layout (lines_adjacency)    in;		// latest
//layout (triangle_strip, max_vertices = 12) out;	
layout (lines_adjacency)    in;		// latest
//layout (triangle_strip, max_vertices = 4) out;
layout (points, max_vertices = 1) out;


/*
in vec2 vPosition[];
//flat in float vIndex[];
flat out vec2  startpt[];
flat out vec2  endpt[];
*/


in GS_OUT {
    column_major vec4 p1;
    column_major vec4 p2;
} gs_in[];


void main() 
{

gl_Position = gl_in[0].gl_Position;
EmitVertex();

return;

/*
vec4 p = ( gs_in[0].p1 + gs_in[0].p2 ) / 2.0;

//p = gl_in[0].gl_Position;
//p = ( gl_in[3].gl_Position + gl_in[0].gl_Position ) / 2.0;

gl_Position = Projection  * ModelViewMatrix* TransformMatrix * p;
gl_PointSize = 30.0;
EmitVertex();
//EndPrimitive();
*/
}
");
            }


        /// <summary>
        /// Fragment shader
        /// </summary>
        private Shader GetFragmentShaderDotted ()
            {
            // The colour comes from the outColor uniform and not from an earlier stage, so every
            // fragment of a draw gets the same value.
            return new Shader (ShaderType.FragmentShader, @"
uniform vec4 outColor;		// received from inbetween vertext and fragment shader
varying float factor;
varying vec2 streamoutTC;

void main() {
    gl_FragColor = outColor;
    }
");
            }


        internal static ShaderPolylineArrows instance;

        }
    }
