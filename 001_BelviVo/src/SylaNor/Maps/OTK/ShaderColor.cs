using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;

namespace SylaNor.Maps.OTK
{
    /// <summary>
    /// Vertex and fragment stage for lines whose vertices carry their own colour (ColouredVertex).
    /// </summary>
    public sealed class ShaderColor : IShaders
    {
        public const string mVertexLocationName = "vert";
        public const string mColorLocationName = "col";

        public List<Shader> Shaders { get; private set; }
        public List<string> Uniforms { get; private set; }

        public ShaderColor()
        {
            Shaders = new List<Shader>
            {
                new Shader(ShaderType.VertexShader, @"
uniform mat4 ModelViewMatrix;
uniform mat4 Projection;
attribute vec3 vert;
attribute vec4 col;
varying vec4 outColor;
void main() {
    outColor = col;
    gl_Position = Projection * ModelViewMatrix * vec4(vert, 1.0);
}
"),
                new Shader(ShaderType.FragmentShader, @"
varying vec4 outColor;
void main() {
    gl_FragColor = outColor;
}
"),
            };
            Uniforms = new List<string> { "ModelViewMatrix", "Projection" };
        }
    }
}
