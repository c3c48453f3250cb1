/*
 * Supplies the vertex and fragment sources for a program that draws 2D points or lines in one
 * uniform colour.
 */
using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;

namespace SylaNor.Maps.OTK
    {
    public sealed class ShaderPointsLinesPlain : IShaders
        {
        List<Shader> _shaders;
        public List<Shader> Shaders
            {
            get { return _shaders; }
            private set { _shaders = value; }
            }


        public ShaderPointsLinesPlain ()
            {
            this.Shaders = new List<Shader> { GetVertexShader (), GetFragmentShader () };
            // These names must match the uniform declarations in the vertex source, since GL looks
            // up uniform locations by name.
            this.Uniforms = new List<string> { "ModelViewMatrix", "Projection", "ViewMatrix", "TransformMatrix", "vertexColour", "vertexColourEx" };
            }

        List<string> _uniforms;
        public List<string> Uniforms
            {
            get { return _uniforms; }
            private set { _uniforms = value; }
            }

        private Shader GetVertexShader ()
            {
            // Each position gets z = 0 and w = 1 so that the translation part of the 4x4 matrices
            // applies. It is multiplied by TransformMatrix first, then ModelViewMatrix, then
            // Projection.
            return new Shader (ShaderType.VertexShader, @"
uniform mat4 ModelViewMatrix;
uniform mat4 Projection;
uniform mat4 ViewMatrix;
uniform mat4 TransformMatrix;
uniform vec4 vertexColour;
uniform vec4 vertexColourEx;

attribute vec2 in_position;
varying vec4 outColor;

void main() {
    outColor = vertexColour;

    //if (in_position.x == 0.0)
    //    outColor = vertexColourEx;

    vec4 pos = vec4 (in_position.x, in_position.y, 0.0, 1.0);
    gl_Position = Projection* ModelViewMatrix *TransformMatrix* pos;
    }
");
            }


        /// <summary>
        /// Every vertex carries vertexColour, so each fragment receives that colour unchanged.
        /// </summary>
        private Shader GetFragmentShader ()
            {
            return new Shader (ShaderType.FragmentShader, @"
varying vec4 outColor;

void main() {
    gl_FragColor = outColor;
    }
");
            }
        }
    }
