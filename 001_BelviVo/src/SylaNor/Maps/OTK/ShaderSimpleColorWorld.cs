using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;

namespace SylaNor.Maps.OTK
{
    /// <summary>
    /// No constructor assigns Shaders or Uniforms. The getters point to the ShaderNoTex_*.glsl
    /// files.
    /// </summary>
    public sealed class ShaderSimpleColorWorld : IShaders
    {
        public List<Shader> Shaders { get; private set; }
        public List<string> Uniforms { get; private set; }

        private Shader GetVertexShader()
        {
            return new Shader(ShaderType.VertexShader, $"ShaderNoTex_vs.glsl");
        }

        private Shader GetFragmentShader()
        {
            return new Shader(ShaderType.FragmentShader, $"ShaderNoTex_fs.glsl");
        }
    }

}
