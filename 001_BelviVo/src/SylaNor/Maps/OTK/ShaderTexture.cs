using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;

namespace SylaNor.Maps.OTK
{
    /// <summary>
    /// Vertex and fragment stage that draws a texture on a mesh of TextureVertex.
    /// </summary>
    public sealed class ShaderTexture : IShaders
    {
        public List<Shader> Shaders { get; private set; }
        public List<string> Uniforms { get; private set; }

        public ShaderTexture()
        {
            Shaders = new List<Shader>
            {
                new Shader(ShaderType.VertexShader, @"
uniform mat4 ModelViewMatrix;
uniform mat4 Projection;
attribute vec3 vPosition;
attribute vec2 vTexCoord;
varying vec2 texCoord;
void main() {
    texCoord = vTexCoord;
    gl_Position = Projection * ModelViewMatrix * vec4(vPosition, 1.0);
}
"),
                new Shader(ShaderType.FragmentShader, @"
uniform sampler2D tex;
varying vec2 texCoord;
void main() {
    gl_FragColor = texture2D(tex, texCoord);
}
"),
            };
            Uniforms = new List<string> { "ModelViewMatrix", "Projection" };
        }
    }
}
