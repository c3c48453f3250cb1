using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;

namespace SylaNor.Maps.OTK
{
    /// <summary>
    /// Vertex and fragment stage that draws a texture on a mesh of TextureVertexNormal, lit by a
    /// light from the camera. The attributes carry the names of the vertex's properties.
    /// </summary>
    public sealed class ShaderTextureLight : IShaders
    {
        public List<Shader> Shaders { get; private set; }
        public List<string> Uniforms { get; private set; }

        public ShaderTextureLight()
        {
            Shaders = new List<Shader>
            {
                new Shader(ShaderType.VertexShader, @"
uniform mat4 ModelViewMatrix;
uniform mat4 Projection;
attribute vec3 Position;
attribute vec3 Normal;
attribute vec2 TextureCoordinate;
varying vec2 texCoord;
varying float light;
void main() {
    texCoord = TextureCoordinate;
    vec3 n = normalize(mat3(ModelViewMatrix) * Normal);
    light = length(Normal) > 0.0 ? max(0.3, abs(n.z)) : 1.0;
    gl_Position = Projection * ModelViewMatrix * vec4(Position, 1.0);
}
"),
                new Shader(ShaderType.FragmentShader, @"
uniform sampler2D tex;
varying vec2 texCoord;
varying float light;
void main() {
    vec4 c = texture2D(tex, texCoord);
    gl_FragColor = vec4(c.rgb * light, c.a);
}
"),
            };
            Uniforms = new List<string> { "ModelViewMatrix", "Projection" };
        }
    }
}
