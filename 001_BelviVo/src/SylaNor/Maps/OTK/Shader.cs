using System;
using System.IO;
using OpenTK.Graphics.OpenGL;

namespace SylaNor.Maps.OTK
{
    /// <summary>
    /// One compiled OpenGL shader stage. The source is the GLSL text itself, or the name of a
    /// .glsl file in the Shaders folder beside the program.
    /// </summary>
    public sealed class Shader
    {
        public int Handle { get; private set; }

        public Shader(ShaderType type, string source)
        {
            if (source.EndsWith(".glsl", StringComparison.OrdinalIgnoreCase))
                source = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Shaders", source));

            Handle = GL.CreateShader(type);
            GL.ShaderSource(Handle, source);
            GL.CompileShader(Handle);
        }
    }
}
