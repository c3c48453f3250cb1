/*
 * Describes the smallest program here, a vertex and a fragment shader with no geometry stage.
 */
using System.Collections.Generic;
using OpenTK.Graphics.OpenGL;

namespace SylaNor.Maps.OTK
{
    /// <summary>
    /// The getters point to the ShaderNoTex_*.glsl files.
    /// </summary>
    public sealed class ShaderSimpleColorWorld : IShaders
    {
        public List<Shader> Shaders { get; private set; }
        public List<string> Uniforms { get; private set; }

        public ShaderSimpleColorWorld()
        {
            Shaders = new List<Shader> { GetVertexShader(), GetFragmentShader() };
            // Only the two vertex inputs are listed; no matrix or other uniform names are
            // requested.
            Uniforms = new List<string> { "in_Position", "in_Color" };
        }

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
