using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;

namespace SylaNor.Maps.OTK
{
    /// <summary>
    /// Vertex and fragment stage that draws the textures of map marks (icons and labels) upright
    /// on the screen: a unit quad of TextureVertex (corners at ±0.5) is scaled by u_size, turned
    /// by u_rotation and moved by u_align (both as parts of the viewport), around the projected
    /// world position u_offset.
    /// </summary>
    public sealed class ShaderMapmarks : IShaders
    {
        public List<Shader> Shaders { get; private set; }
        public List<string> Uniforms { get; private set; }

        public ShaderMapmarks()
        {
            Shaders = new List<Shader>
            {
                new Shader(ShaderType.VertexShader, @"
uniform mat4 ModelViewMatrix;
uniform mat4 Projection;
uniform vec3 u_offset;
uniform vec2 u_size;
uniform vec2 u_align;
uniform mat2 u_rotation;
attribute vec3 vPosition;
attribute vec2 vTexCoord;
varying vec2 texCoord;
void main() {
    texCoord = vTexCoord;
    vec4 center = Projection * ModelViewMatrix * vec4(u_offset, 1.0);
    vec2 corner = (u_rotation * (vPosition.xy * u_size) + u_align) * 2.0;
    gl_Position = vec4(center.xy / center.w + corner, center.z / center.w, 1.0);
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
            Uniforms = new List<string> { "ModelViewMatrix", "Projection", "u_offset", "u_size", "u_align", "u_rotation" };
        }
    }
}
